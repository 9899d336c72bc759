/*
 * Exports the results of the people selected in the list view to Shift-JIS CSV files with at most
 * 32765 data rows each, and handles touch on the list and the buttons. RegOk_Click calls
 * CreateFile again and again, each call writing one numbered file, and passes a shared resume
 * position (person index and row index) until CreateFile reports the export finished or cancelled.
 * For each person, CreateFile fetches the result list from the owner's result store. It takes the
 * age at each measurement's time from the birthday and writes one row per result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using SYLADEX;

namespace PASESA
{
    /// <summary>
    /// Interaction logic for ADMIN_CSVmenu.xaml
    /// </summary>
    public partial class ADMIN_CSVmenu : PageQualatra
    {
        /// <summary>
        /// Owner page, set in the constructor; it supplies the view data, the ID and result stores
        /// and the list limit used below.
        /// </summary>
        public GroupPageList groupPageList = null;

        public TextBox FocusedTextBox { get; set; }

        public ADMIN_CSVmenu(GroupPageList Owner)
        {
            groupPageList = Owner;

            InitializeComponent();

            // The page binds to the owner's view data and the list view binds to the ID data view
            // inside it, so both must exist before the constructor runs.
            this.DataContext = groupPageList.rootSelectCurrViewData;
            listview.DataContext = groupPageList.rootSelectCurrViewData.curr_IDListView.idDataView;

        }
        public override void Init()
        {
            base.Init();
            // Rebuilds the limited view of ID data from the owner's ID store each time the page is
            // initialised, capped at list_limit.
            groupPageList.rootSelectCurrViewData.GetLimitView(groupPageList.rootID_DataOwner.DataCon.Datas, groupPageList.list_limit);

            if (groupPageList != null)
            {
                // The birthday and name column widths are taken from the view data.
                disp_Birthday.Width = groupPageList.rootSelectCurrViewData.ID_ListBirthdayNotDispWidth;
                disp_Name.Width = groupPageList.rootSelectCurrViewData.ID_ListNameNotDispWidth;
            }
        }

        // ボタンが押された時の実行メソッド
        private void HOME_button_Click(object sender, RoutedEventArgs e)
        {
            if (groupPageList != null)
            {
                groupPageList.SetRootSequence(0, 0);
                groupPageList.rootSelectCurrViewData.Clear();
            }
        }
        private void Recovery_GotFocus(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Reads the first eight characters as yyyyMMdd and keeps the current time of day. A
        /// shorter string gives the current date and time. Non-digits, or an invalid month or day,
        /// throw, and that ends the export in RegOk_Click's catch.
        /// </summary>
        private DateTime String2DateTime(string strBirthDay)
        {
            DateTime dt = DateTime.Now;

            if (strBirthDay.Length >= 8)
            {
                int y = int.Parse(strBirthDay.Substring(0, 4));
                int m = int.Parse(strBirthDay.Substring(4, 2));
                int d = int.Parse(strBirthDay.Substring(6, 2));

                return new DateTime(y, m, d, dt.Hour, dt.Minute, dt.Second);
            }

            return dt;
        }

        private void RegOk_Click(object sender, RoutedEventArgs e)
        {
            // 32 × 1024 − 3 = 32765 data rows per file, not counting the header.
            int max = (1024 * 32) -3;
            int fileNo = 1;

            // Captured once, so every file of one export shares this timestamp and differs only in
            // the four-digit counter, which starts at 0001.
            DateTime n = DateTime.Now;

            string fileName;

            bool ret = false;

            // プログレスバー開始
            WpfProgressBar wp;
            wp = new WpfProgressBar(listview.SelectedItems.Count);
            wp.Show();
            wp.Init(listview.SelectedItems.Count);

            try
            {
                // 出力先フォルダ（C:\PASESA3\CSV）を作成
                Support.CreateDir("CSV");
                // Resume position shared with CreateFile by ref: the selected-item index and the
                // row within that person's results where the next file starts.
                int userIndex = 0, dataIndex =0;
                // A false return means the row limit was reached and another file is needed; true
                // means every selected person was written or the user cancelled.
                while (true)
                {
                    fileName = String.Format(@"C:\PASESA3\CSV\{0}_{1}.csv", n.ToString("yyyy_MM_dd_HH_mm_ss"), fileNo.ToString("0000"));
                    ret = CreateFile(fileName, max, wp, ref userIndex, ref dataIndex);
                    fileNo++;
                    if (ret == true)
                        break;
                }
            }
            catch
            {
                //ファイルオープンに失敗しました。
                string msg = string.Format("CSVファイルの出力が出来ません。");
                // Any exception from creating the folder, writing a file or parsing a birthday
                // ends up here. Files already written stay on disk and the remaining people are
                // not exported.
                WpfMessageBox.Show("警告", msg, MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            // Reached after success and after failure alike, so the progress window closes either
            // way.
            wp.Close();
            wp = null;
        }

        /// <summary>
        /// Counts whole years, less one if the birthday has not yet come that year. Born on the
        /// 15th of a month and checked on the 14th of the same month forty years later gives 40 − 1
        /// = 39.
        /// </summary>
        public static int GetAge(DateTime birthDate, DateTime today)
        {
            int age = today.Year - birthDate.Year;
            if ((today.Month < birthDate.Month) || ((today.Month == birthDate.Month) && (today.Day < birthDate.Day)))
            {
                age--;
            }
            return age;
        }

        /// <summary>
        /// Takes the age as of the following day, so the extra year counts from the day before the
        /// birthday.
        /// </summary>
        public static int GetMannenrei(DateTime birthDate, DateTime today)
        {
            DateTime tmr = today.AddDays(1);
            return GetAge(birthDate, tmr);
        }


        /// <summary>
        /// Writes one file with its header line. On a false return, ui and di hold where the next
        /// file must resume.
        /// </summary>
        private bool CreateFile(string fname, int max, WpfProgressBar pb, ref int ui, ref int di)
        {
            int cnt = 0;
            using (StreamWriter sw = new StreamWriter(fname, false, System.Text.Encoding.GetEncoding("shift-jis")))
            {
                sw.WriteLine("ID,識別番号,名前,性別,年齢,生年月日,測定日時,最高血圧,最低血圧,脈拍,AVI,API,血管年齢");

                // Starting at ui lets a continued file skip the people already written.
                for(int iLoop = ui; iLoop <listview.SelectedItems.Count; iLoop++)
                {
                    // idデータ
                    ID_Data data = (ID_Data)listview.SelectedItems[iLoop];

                    // 結果データ
                    List<AVE_2000PLUS_Data> rd = groupPageList.rootResult_DataOwner.GetItem(data.ServerPrimaryKey);
                    // A person whose results cannot be loaded is skipped without a progress step.
                    if (rd == null)
                        continue;

                    pb.SetTitle(data.UserName);
                    // A person's whole result list is moved to the next file if it would not fit
                    // here. A file that is still empty takes the list as it stands, and a list
                    // larger than a whole file is split below.
                    if (cnt > 0 && cnt + rd.Count >= max)
                    {
                        // Example: with 32000 rows already in this file, a person with 800 results
                        // gives 32800 ≥ 32765, so the next file starts with that person's first
                        // row. A sum of exactly 32765 also moves the person.
                        ui = iLoop;
                        di = 0;
                        return false;
                    }

                    // di is non-zero only for the first person of a file that continues a split
                    // list.
                    for(int j = di; j<rd.Count; j++)
                    {
                        AVE_2000PLUS_Data r = rd[j];

                        string id = data.GetID;
                        string gender = data.GetSex;
                        string opIdentifiNo = data.OpIdentifiNo.ToString();
                        int age = 0;
                        // The measurement time is _UpdateRegSec seconds after 2000-01-01 00:00,
                        // and the age is taken at that moment, not today.
                        DateTime td = new DateTime(2000, 1, 1).AddSeconds(r.StandardData._UpdateRegSec);
                        age = GetAge(String2DateTime(data.Birthday), td);
                        string bday = data.GetBirthday;
                        // The name is quoted, so a comma or quote in it keeps the columns.
                        string name = "\"" + data.UserName.Replace("\"", "\"\"") + "\"";
                        string regsec = td.ToString("yyyy/MM/dd HH:mm");
                        ushort dispSystolic = r.StandardData.SystolicBloodPressure;   //最高血圧
                        ushort dispDiastolic = r.StandardData.DiastolicPressure;   //最低血圧
                        ushort dispPulse = r.StandardData.Pulse;    //脈拍
                        ushort dispAvi = r.StandardData.Avi;        //avi
                        ushort dispApi = r.StandardData.Api;    //api


                        // Vascular age from this age, the systolic pressure and AVI, passed as
                        // strings; CalcVascularAge clamps it to 12–99.
                        short dispVasc = r.StandardData.CalcVascularAge(age.ToString(), r.StandardData.SystolicBloodPressure.ToString(), r.StandardData.Avi.ToString());

                        // Thirteen fields in the header's order; only the name is quoted.
                        string s = string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},{12}", id, opIdentifiNo, name, gender,
                            age, bday, regsec, dispSystolic, dispDiastolic, dispPulse, dispAvi, dispApi, dispVasc);

                        sw.WriteLine(s);

                        // Cancelling ends the whole export; no further person or file is
                        // written.
                        if (pb.FlagCancel == true)
                            return true;

                        // cnt counts data rows in this file only and starts at zero on each call.
                        cnt++;
                        // Row limit reached in mid-list; the next file resumes from the row after
                        // this one.
                        if (cnt >= max)
                        {
                            pb.Update();
                            ui = iLoop;
                            // Example: a person with 40000 results starts an empty file and fills
                            // rows 0–32764, so di becomes 32765. The next file writes the
                            // remaining 7235 rows from there.
                            di = j + 1;
                            return false;
                        }

                    }

                    // The next person starts from their first row.
                    di = 0;
                    pb.Update();
                }
            }

            // Reached once every selected person has been written, which ends RegOk_Click's loop.
            return true;
        }
        /// <summary>
        /// Swallows one touch move on the control it is attached to, then detaches itself.
        /// </summary>
        private void control_PreviewTouchMove(object sender, TouchEventArgs e)
        {
            ((Control)sender).PreviewTouchMove -= new EventHandler<TouchEventArgs>(this.control_PreviewTouchMove);
            e.Handled = true;
        }
        /// <summary>
        /// Every touch move over the list is marked handled, so it routes no further.
        /// </summary>
        private void Listview_PreviewTouchMove(object sender, TouchEventArgs e)
        {
            e.Handled = true;
        }

        private void Listview_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            // Capturing the touch device to the list sends its TouchUp here even when the finger
            // is lifted outside the list.
            e.TouchDevice.Capture((ListView)sender);
            ListView control = (ListView)sender;
            // Attached on each touch-down and removed again in Button_TouchUp, so handlers do not
            // pile up across taps.
            control.TouchUp += new EventHandler<TouchEventArgs>(this.Button_TouchUp);
            e.Handled = true;

            // A parent control swallows touch moves until its first move, after which the handler
            // removes itself. One left from a tap without a move is taken off first.
            Control parentControl = FindParent<Control>(control);
            if (parentControl != null)
            {
                parentControl.PreviewTouchMove -= new EventHandler<TouchEventArgs>(this.control_PreviewTouchMove);
                parentControl.PreviewTouchMove += new EventHandler<TouchEventArgs>(this.control_PreviewTouchMove);
            }
        }

        private void Button_TouchUp(object sender, TouchEventArgs e)
        {
            ListView control = (ListView)sender;
            control.TouchUp -= new EventHandler<TouchEventArgs>(this.Button_TouchUp);
            e.TouchDevice.Capture(null);

            // After capture is released, the Selected routed event is raised on the list itself.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(System.Windows.Controls.ListView.SelectedEvent);
            control.RaiseEvent(newEventArgs);
            e.Handled = true;
        }

        /// <summary>
        /// Walks up the visual tree from the parent of d, never d itself, and returns null once the
        /// root is passed without a match.
        /// </summary>
        private T FindParent<T>(DependencyObject d) where T : DependencyObject
        {
            while (d != null)
            {
                d = VisualTreeHelper.GetParent(d);

                if (d is T)
                    return (T)d;
            }

            return default(T);
        }


        private void Button_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            e.Handled = true;
            // Click is raised on touch-down rather than on release, and the handled flag stops the
            // touch from routing further.
            e.TouchDevice.Capture((RippleButton)sender);
            RippleButton b = (RippleButton)sender;
            RoutedEventArgs c = new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent);
            b.RaiseEvent(c);
        }
        private void SelectAllButton_Click(object sender, RoutedEventArgs e)
        {
            listview.SelectAll();
        }

        private void DeselectAllButton_Click(object sender, RoutedEventArgs e)
        {
            listview.UnselectAll();
        }
        private void FolderOpen_Click(object sender, RoutedEventArgs e)
        {
            // The folder is created first so that Process.Start has an existing path to open
            // through the shell.
            Support.CreateDir("CSV");
            Process.Start(@"C:\PASESA3\CSV\");
        }
    }
}
