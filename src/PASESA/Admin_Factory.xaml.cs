/*
 * Runs the factory setup page. It installs an ID file the operator picks into C:\PASESA3\DATA\ID,
 * appends a text log of the install next to the source file, copies C:\PASESA3\DATA into
 * C:\PASESA3\FactoryRecovery and schedules a Windows restart. Its OK button saves the shared view
 * data's device settings to DeviceSetting.bin and returns to root sequence (0, 0). The page and
 * its owner share one view-data object, which is also the page's binding source. Touch handlers
 * turn taps into the click or double-click path, and the keyboard handlers set desktop-mode
 * auto-invoke before showing the touch keyboard.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using PdfSharp.Pdf;
using System.IO;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Drawing;

using System.Collections.Immutable;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using Application = System.Windows.Application;
using MessageBox = System.Windows.Forms.MessageBox;
using File = System.IO.File;
using Image = System.Windows.Controls.Image;
using TextBox = System.Windows.Controls.TextBox;
using Control = System.Windows.Controls.Control;
using Button = System.Windows.Controls.Button;
using System.Runtime.InteropServices;
using SYLADEX;

namespace PASESA
{
    /// <summary>
    /// admin_hostregimenu.xaml の相互作用ロジック
    /// </summary>
    public partial class ADMIN_Factory : PageQualatra, INotifyPropertyChanged
    {
        /// <summary>
        /// Supplies the desktop window handle that Softkey_Click passes to the keyboard toggle.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetDesktopWindow")]
        private static extern IntPtr GetDesktopWindow();

        /// <summary>
        /// Owner page list; every handler checks it for null before using it for navigation or the
        /// shared view data.
        /// </summary>
        public GroupPageList groupPageList = null;

        private bool isTextBoxVisible = true;
        /// <summary>
        /// Raises PropertyChanged on every set, even when the new value equals the old one.
        /// </summary>
        public bool IsTextBoxVisible
        {
            get { return isTextBoxVisible; }
            set { isTextBoxVisible = value; OnPropertyChanged("IsTextBoxVisible"); }
        }


        /// <summary>
        /// Owner must be non-null, since its view data is read here at once and becomes the
        /// DataContext for all bindings on the page.
        /// </summary>
        public ADMIN_Factory(GroupPageList Owner)
        {
            this.InitializeComponent();
            this.groupPageList = Owner;
            this.DataContext = this.groupPageList.rootSelectCurrViewData;
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The handler is copied to a local so that an unsubscribe between the null check and the
        /// call cannot leave it null.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;

            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Clears the serial box on each Init and gives it logical focus within its focus scope, so
        /// every visit starts with an empty serial.
        /// </summary>
        public override void Init()
        {
            base.Init();
            SERIAL_TEXTBOX.Text = "";
            System.Windows.Input.FocusManager.SetFocusedElement(System.Windows.Input.FocusManager.GetFocusScope(SERIAL_TEXTBOX), SERIAL_TEXTBOX);
        }

        /// <summary>
        /// Despite the button name, this installs the ID file. An empty serial does nothing. The
        /// steps run in a fixed order: copy the ID file, write the log, back up DATA, restart. A
        /// failing step shows a message and stops, and steps already done stay done.
        /// </summary>
        private void HOME_button_Click(object sender, RoutedEventArgs e)
        {
            if (this.groupPageList != null)
            {
                // Checked before the file dialog opens, so no dialog appears without a serial; a
                // serial of only spaces still passes.
                if (SERIAL_TEXTBOX.Text == "")
                {
                    return;
                }

                string File1_Path = "";
                string File2_Path = "";
                string File2_Path2 = "";
                using (OpenFileDialog f = new OpenFileDialog())
                {
                    string errStr = "";
                    // The first filter shows only .ID19V1BIN files, and the second lets any file
                    // be picked.
                    f.Filter = "ID割り当てファイル (*.ID19V1BIN)|*.ID19V1BIN|全てのファイル (*.*)|*.*";
                    // Cancelling the dialog leaves the method with nothing created or changed.
                    if (f.ShowDialog() == DialogResult.OK)
                    {
                        //DATA/ID、DATA/RESULT
                        try
                        {
                            // Folders are created parent first, and any error is ignored, so a
                            // folder that still does not exist only shows up when a later step
                            // fails.
                            Support.CreateDir("DATA");
                            Support.CreateDir("DATA\\ID");
                            Support.CreateDir("DATA\\RESULT");
                        }
                        catch
                        {

                        }

                        // The log goes to the folder of the chosen source file, not under DATA.
                        File1_Path = System.IO.Path.GetDirectoryName(f.FileName);
                        // File.Copy does not overwrite, so if an ID file of the same name is
                        // already under DATA\ID, the copy error message is shown and nothing
                        // further runs.
                        File2_Path = "C:\\PASESA3\\DATA\\ID\\" + System.IO.Path.GetFileName(f.FileName);

                        System.Text.Encoding enc = System.Text.Encoding.GetEncoding("Shift_JIS");
                        // Opened in append mode before the copy, so the log file is created or
                        // reopened even when the copy then fails. Example: a source named
                        // X.ID19V1BIN gives a log whose name contains (X) and also ends in
                        // .ID19V1BIN, in the same folder, so the dialog filter lists it too.
                        using (StreamWriter sw = new StreamWriter($"{File1_Path}\\割り当て済みテキストログ({System.IO.Path.GetFileNameWithoutExtension(f.FileName)}).ID19V1BIN", true, enc))
                        {
                            try
                            {
                                // A failed copy returns from inside the using block, so the log
                                // writer is still disposed on the way out.
                                File.Copy(f.FileName, File2_Path);
                            }
                            catch
                            {
                                errStr = string.Format("正常に登録が完了しませんでした。再度やり直してください。(マスターキーからのコピーエラー)");
                                WpfMessageBox.Show("確認", errStr, MessageBoxButton.OK, MessageBoxImage.Warning);
                                return;
                            }

                            // Read once, so the logged date and time fields all come from the same
                            // moment.
                            var datetime = DateTime.Now;

                            try
                            {


                                // Any exception in this block shows the parameter error and stops,
                                // but the ID file has already been copied by then.
                                FileVersionInfo version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                                sw.WriteLine("出荷時のPASESA3ソフトウェアバージョン：{0}", version.ProductVersion.ToString());
                                sw.WriteLine("出荷用シリアル記号　：{0}", SERIAL_TEXTBOX.Text);
                                sw.WriteLine("");
                                // Each field is zero-padded, so month 3 prints as 03 and 9 seconds
                                // as 09.
                                sw.WriteLine("割り当て日時：{0:D4}/{1:D2}/{2:D2} {3:D2}:{4:D2}:{5:D2}", datetime.Year, datetime.Month, datetime.Day, datetime.Hour, datetime.Minute, datetime.Second);
                                sw.WriteLine("割り当て元IDファイル：{0}", f.FileName);
                                sw.WriteLine("割り当て先IDファイル：{0}", File2_Path);

                            }
                            catch
                            {
                                errStr = string.Format("正常に登録が完了しませんでした。再度やり直してください。(マスターキーからパラメータ取得エラー)");
                                WpfMessageBox.Show("確認", errStr, MessageBoxButton.OK, MessageBoxImage.Warning);
                                return;
                            }
                                try
                                {

                                // Reads each public property of Support.EnvInfo with no instance
                                // and writes it as "Name: value"; a null value leaves the text
                                // after the colon empty. An exception ends the listing early with
                                // no message, and the install goes on.
                                foreach (PropertyInfo p in typeof(Support.EnvInfo).GetProperties())
                                {
                                    sw.WriteLine(p.Name + ": " + p.GetValue(null)?.ToString());
                                }
                            }
                            catch
                            {

                            }
                            //工場出荷時状態を記録する。

                            var File2_Dir = @"C:\PASESA3\DATA";
                            // The backup folder is first passed to DeleteDir, and any error from
                            // that call is ignored.
                            File2_Path2 = @"C:\PASESA3\FactoryRecovery";
                            try
                            {
                                Support.DeleteDir(File2_Path2);
                            }
                            catch
                            {

                            }
                            try
                            {
                                // Unlike the DATA folders, a failure to create this folder stops
                                // the install with the recording error, and the copied ID file and
                                // log remain.
                                Support.CreateDir(@"FactoryRecovery");


                            }
                            catch
                            {
                                errStr = string.Format("正常に登録が完了しませんでした。再度やり直してください。(工場出荷情報の記録エラー)");
                                WpfMessageBox.Show("確認", errStr, MessageBoxButton.OK, MessageBoxImage.Warning);
                                return;
                            }

                            // The backup is taken after the copy and the log, so it holds the
                            // newly installed ID file along with the rest of DATA.
                            if (Support.ViewDirectoryCopy(File2_Dir, File2_Path2) == false)
                            {
                                errStr = string.Format("「{0}」工場出荷状態をバックアップ作成できませんでした。", File2_Path2);
                                WpfMessageBox.Show("確認", errStr, MessageBoxButton.OK, MessageBoxImage.Warning);
                                return;
                            }

                            errStr = string.Format("書き換えが完了しました。後ほど割り当て済みログを確認してください。20秒後Windowsを再起動します");
                            WpfMessageBox.Show("確認", errStr, MessageBoxButton.OK, MessageBoxImage.Warning);

                            // shutdown /r /t 20 restarts Windows after 20 seconds; it is started
                            // without a shell or a console window.
                            Process.Start(new ProcessStartInfo
                            {
                                FileName = "shutdown.exe",
                                Arguments = "/r /t 20",
                                UseShellExecute = false,
                                CreateNoWindow = true
                            });
                            return;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Navigates to root sequence (3, 1) through the owner; nothing on this page is saved
        /// first.
        /// </summary>
        private void DispRegChange_Click(object sender, RoutedEventArgs e)
        {
            if (this.groupPageList != null)
            {
                this.groupPageList.SetRootSequence(3, 1);
            }
        }
        /// <summary>
        /// Marking the touch as handled and capturing it to the box keeps the press on this text
        /// box. Raising MouseDoubleClick then sends a tap down the same path as a double-click.
        /// </summary>
        private void Text_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            e.Handled = true;
            e.TouchDevice.Capture((TextBox)sender);
            TextBox btn = (TextBox)sender;
            // The handler takes MouseButtonEventArgs, so the event is raised with them.
            MouseButtonEventArgs routedEventArgs = new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left);
            routedEventArgs.RoutedEvent = Control.MouseDoubleClickEvent;
            btn.RaiseEvent(routedEventArgs);
        }
        /// <summary>
        /// Makes sure EnableDesktopModeAutoInvoke is 1 under the current user's TabletTip key, then
        /// starts TabTip.exe from its fixed path.
        /// </summary>
        private void TextBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // GetValue returns null when the key is missing and the -1 default when only the value
            // is missing; both end as -1 and lead to the write below.
            int isDesktopModeEnabled = (int)(Microsoft.Win32.Registry.GetValue("HKEY_CURRENT_USER\\Software\\Microsoft\\TabletTip\\1.7",
                                                                   "EnableDesktopModeAutoInvoke", -1) ?? -1);
            if (isDesktopModeEnabled != 1)
            {
                Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\Software\\Microsoft\\TabletTip\\1.7",
                                                            "EnableDesktopModeAutoInvoke", 1);
            }
            System.Diagnostics.Process.Start(@"C:\Program Files\Common Files\microsoft shared\ink\TabTip.exe");
        }

        /// <summary>
        /// Marks the touch as handled and raises Click on the RippleButton directly, so a tap runs
        /// the button's click handlers at touch-down.
        /// </summary>
        private void Button_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            e.Handled = true;
            e.TouchDevice.Capture((RippleButton)sender);
            RippleButton btn = (RippleButton)sender;
            RoutedEventArgs routedEventArgs = new RoutedEventArgs(Button.ClickEvent);
            btn.RaiseEvent(routedEventArgs);
        }

        /// <summary>
        /// The serial text becomes OriginalPasswordText only while that password is enabled. These
        /// settings go to DeviceSetting.bin and the app keeps running; the view data is cleared
        /// after leaving.
        /// </summary>
        private void RegOk_Click(object sender, RoutedEventArgs e)
        {
            // Both the owner and its view data must be present; otherwise nothing is saved.
            if (this.groupPageList != null)
            {
                if (groupPageList.rootSelectCurrViewData != null)
                {
                    // Example: with the password enabled and the serial "A1", OriginalPasswordText
                    // becomes "A1"; with an empty box, the stored password is kept.
                    if (this.groupPageList.rootSelectCurrViewData.OriginalPasswordEnable && this.SERIAL_TEXTBOX.Text != "")
                    {
                        this.groupPageList.rootSelectCurrViewData.OriginalPasswordText = this.SERIAL_TEXTBOX.Text;
                    }
                    // If Save returns false, no message appears and the page stays open with the
                    // edits still in memory.
                    if (SettingLoader.SettingLoader_DeviceSetting.Save(SettingLoader.SettingLoader_Base.CAKEY, "DeviceSetting.bin", this.groupPageList.rootSelectCurrViewData.curr_DeviceSetting) == true)
                    {
                        string errStr = string.Format("次回起動時も上記の設定で反映されます。");
                        WpfMessageBox.Show("確認", errStr, MessageBoxButton.OK, MessageBoxImage.Warning);
                        this.groupPageList.SetRootSequence(0, 0);
                        this.groupPageList.rootSelectCurrViewData.Clear();
                    }
                }
            }
        }


        private void Softkey_Click(object sender, RoutedEventArgs e)
        {
            int isDesktopModeEnabled = (int)(Microsoft.Win32.Registry.GetValue("HKEY_CURRENT_USER\\Software\\Microsoft\\TabletTip\\1.7",
                                                                   "EnableDesktopModeAutoInvoke", -1) ?? -1);
            if (isDesktopModeEnabled != 1)
            {
                Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\Software\\Microsoft\\TabletTip\\1.7",
                                                            "EnableDesktopModeAutoInvoke", 1);
            }

            // Each click creates its own COM object, uses it for one Toggle, and releases it right
            // after.
            UIHostNoLaunch tipInvocation = new UIHostNoLaunch();
            (tipInvocation as ITipInvocation).Toggle(GetDesktopWindow());
            Marshal.ReleaseComObject(tipInvocation);
        }

        /// <summary>
        /// COM interface found by its GUID with an IUnknown layout; only Toggle is used, and it is
        /// given the desktop window handle.
        /// </summary>
        [ComImport, Guid("37c994e7-432b-4834-a2f7-dce1f13b834b")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        interface ITipInvocation
        {
            void Toggle(IntPtr hwnd);
        }
    }
}
