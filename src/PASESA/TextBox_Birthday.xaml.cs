/*
 * A date-of-birth control made of year, month and day text boxes, each paired with a setumei
 * element that shows hints and messages. Each box's TextChanged handler calls TextCheck once that
 * box holds its full width (4 characters for year, 2 for month and day). TextCheck then
 * revalidates all three boxes together: it pads or clamps month and day, shows or hides each
 * setumei element, and sets the public IsYear, IsMonth, IsDay and IsOK flags. On focus, a
 * non-empty box copies its text into its setumei element in silver and is then emptied for
 * retyping. Init, run from the constructor, resets the boxes, the saved values and the flags.
 */
using System;
using PdfSharp.Pdf;
using PdfSharp.Pdf.AcroForms;
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Threading;

namespace PASESA
{
    /// <summary>
    /// TextBox_Birthday.xaml の相互作用ロジック
    /// </summary>
    public partial class TextBox_Birthday : UserControl
    {
        static String setumei_year = "西暦(4桁)";
        static String setumei_month = "月(2桁)";
        static String setumei_day = "日(2桁)";

        /// <summary>
        /// Last non-empty value each box held when it gained focus, captured just before the box is
        /// cleared and shown in silver in its setumei element.
        /// </summary>
        private String TextBox_Birthday_Backup_year;
        private String TextBox_Birthday_Backup_month,TextBox_Birthday_Backup_day;
        /// <summary>
        /// Public result flags: one per date part, plus IsOK for the whole date, all written by
        /// TextCheck; the TextChanged handlers also write IsOK from TextCheck's return value.
        /// </summary>
        public Boolean IsYear;
        public Boolean IsMonth;
        public Boolean IsDay;
        public Boolean IsOK;

        public TextBox_Birthday()
        {
            InitializeComponent();
            Init(); //初期化
        }

        public void Init()
        {
            TextBoxBirthday_Year.Text = "";
            TextBoxBirthday_Month.Text = "";
            TextBoxBirthday_Day.Text = "";
            TextBox_Birthday_Backup_year = "";
            TextBox_Birthday_Backup_month = "";
            TextBox_Birthday_Backup_day = "";
            IsYear = false;
            IsMonth = false;
            IsDay = false;
            IsOK = false;
        }

        //処理待ち
        private void DoEvents()
        {
            DispatcherFrame frame = new DispatcherFrame();
            DispatcherOperationCallback callback = new DispatcherOperationCallback((obj) =>
            {
                ((DispatcherFrame)obj).Continue = false;
                return null;
            });

            // The callback queued at Background priority ends the frame, so PushFrame returns only
            // after queued dispatcher work at higher priorities has run.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, callback, frame);
            Dispatcher.PushFrame(frame);
        }

        private void TextBoxLostKeyboardFocusBirthday(object sender, KeyboardFocusChangedEventArgs e)
        {
        }

        private void TextBox_GotFocus(object sender, EventArgs e)

        {

            // One handler serves all three boxes and tells them apart by element Name. An empty
            // box skips the switch, so its saved value and setumei element stay as they were.
            if (sender is TextBox target)
            {
                if (target.Text != "")
                {
                    switch (target.Name)
                    {
                        case "TextBoxBirthday_Year":
                            TextBox_Birthday_Backup_year = target.Text; //ユーザによって入力された値が空白でないならばバックアップを取る
                            TextBox_Birthday_setumei_Year.Foreground = new SolidColorBrush(Colors.Silver);
                            TextBox_Birthday_setumei_Year.Content = TextBox_Birthday_Backup_year;
                            TextBox_Birthday_setumei_Year.Visibility = Visibility.Visible;
                            break;
                        case "TextBoxBirthday_Month":
                            TextBox_Birthday_Backup_month = target.Text; //ユーザによって入力された値が空白でないならばバックアップを取る
                            TextBox_Birthday_setumei_Month.Foreground = new SolidColorBrush(Colors.Silver);
                            TextBox_Birthday_setumei_Month.Content = TextBox_Birthday_Backup_month;
                            TextBox_Birthday_setumei_Month.Visibility = Visibility.Visible;
            break;
                        case "TextBoxBirthday_Day":
                            TextBox_Birthday_Backup_day = target.Text; //ユーザによって入力された値が空白でないならばバックアップを取る
                            TextBox_Birthday_setumei_Day.Foreground = new SolidColorBrush(Colors.Silver);
                            TextBox_Birthday_setumei_Day.Content = TextBox_Birthday_Backup_day;
                            TextBox_Birthday_setumei_Day.Visibility = Visibility.Visible;
                            break;
                    }
                }
                // Clearing raises TextChanged, but the length guards in the handlers keep
                // TextCheck from running on the emptied box, so the flags keep their previous
                // values.
                target.Text = "";
            }
        }
        

        //西暦のチェック
        private void TextBoxBirthday_Year_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox item = e.Source as TextBox;
            if (item != null)
            {
                // Partial year input neither validates nor changes IsOK. Because TextCheck checks
                // all three boxes, IsOK becomes true here only if month and day are valid too.
                if (item.Text.Length >= 4)
                {
                    if (TextCheck())
                    {
                        //OKボタンを非活性解除
                        IsOK = true;
                    }
                    else
                    {
                        IsOK = false;
                    }
                }
            }
        }

        //月のチェック
        private void TextBoxBirthday_Month_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox item = e.Source as TextBox;
            if (item != null)
            {
                // A single digit does not trigger a check here, so padding "3" to "03" happens
                // only when another box reaches its width or TextCheck is called directly. Because
                // TextCheck may rewrite the month text, this handler can re-enter TextCheck; the
                // second pass finds an already normalised value and changes nothing.
                if (item.Text.Length >= 2)
                {
                    if (TextCheck())
                    {
                        //OKボタンを非活性解除
                        IsOK = true;
                    }
                    else
                    {
                        IsOK = false;
                    }
                }
            }
        }

        //日のチェック
        private void TextBoxBirthday_Day_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox item = e.Source as TextBox;
            if (item != null)
            {
                // Same two-character trigger as the month. A clamp or pad inside TextCheck
                // re-raises this handler once, with no further change.
                if (item.Text.Length >= 2)
                {
                    if (TextCheck())
                    {
                        //OKボタンを非活性解除
                        IsOK = true;
                    }
                    else
                    {
                        IsOK = false;
                    }
                }
            }
        }

        public Boolean TextCheck()
        {
            // All flags start false, so any early return leaves them false. Each part then sets
            // its own flag, and IsOK is set true only by the final existence check.
            IsYear = false;
            IsMonth = false;
            IsDay = false;
            IsOK = false;

            Int16 TextToInt16 = 0;

            // If any box field is not yet assigned, TextCheck returns false with every flag false
            // and leaves the setumei elements untouched.
            if ((TextBoxBirthday_Year == null) || (TextBoxBirthday_Month == null) || (TextBoxBirthday_Day == null))
            {
                return false;
            }

            //西暦の正規表現チェック
            if (Regex.IsMatch(TextBoxBirthday_Year.Text, "^[0-9]{4}$"))
            {
                // Year must be exactly four ASCII digits. Any other content, including empty or
                // partial input, leaves IsYear false and shows the year element.
                TextBox_Birthday_setumei_Year.Visibility = Visibility.Hidden;
                IsYear = true;
            }
            else
            {
                TextBox_Birthday_setumei_Year.Visibility = Visibility.Visible;
            }


            //月の微調整
            if (Regex.IsMatch(TextBoxBirthday_Month.Text, "^[0-9]{2}$")) //2桁なら適用
            {
                // A two-digit month is clamped into 1 to 12, so "00" becomes "01" and "15" becomes
                // "12". The rewrite re-raises the month TextChanged handler.
                if (Int16.TryParse(TextBoxBirthday_Month.Text, out TextToInt16)) //テキストのValueを数値のValueに変換
                {
                    if (TextToInt16 < 1) //1月よりも小さいなら以下を適用
                    {
                        TextBoxBirthday_Month.Text = "01";
                    }
                    else if (TextToInt16 > 12) //12月よりも大きいなら以下を適用
                    {
                        TextBoxBirthday_Month.Text = "12";
                    }
                }

                TextBox_Birthday_setumei_Month.Visibility = Visibility.Hidden;
                IsMonth = true;
            }
            else if (Regex.IsMatch(TextBoxBirthday_Month.Text, "^[0-9]$") && TextBoxBirthday_Month.Text.Length == 1) //1桁ならば0を補う
            {
                // A single digit is zero-padded, so "7" becomes "07". "0" becomes "00" and then
                // "01". No upper clamp is needed, since one digit is at most 9.
                TextBoxBirthday_Month.Text = "0" + TextBoxBirthday_Month.Text;
                TextBox_Birthday_setumei_Month.Visibility = Visibility.Hidden;
                if (Int16.TryParse(TextBoxBirthday_Month.Text, out TextToInt16)) //テキストのValueを数値のValueに変換
                {
                    if (TextToInt16 < 1) //1月よりも小さいなら以下を適用
                    {
                        TextBoxBirthday_Month.Text = "01";
                    }
                }
                IsMonth = true;
            }
            else
            {
                // Empty, three-digit or non-digit month text leaves IsMonth false and shows the
                // month element.
                TextBox_Birthday_setumei_Month.Visibility = Visibility.Visible;
            }



            //日の微調整
            if (Regex.IsMatch(TextBoxBirthday_Day.Text, "^[0-9]{2}$")) //2桁なら適用
            {
                // The day is clamped only to 1 to 31 here, so "45" becomes "31". Whether that day
                // exists in the given month is decided by the date parse below.
                if (Int16.TryParse(TextBoxBirthday_Day.Text, out TextToInt16)) //テキストのValueを数値のValueに変換
                {
                    if (TextToInt16 < 1) //1日よりも小さいなら以下を適用
                    {
                        TextBoxBirthday_Day.Text = "01";
                    }
                    else if (TextToInt16 > 31) //31日よりも大きいなら以下を適用
                    {
                        TextBoxBirthday_Day.Text = "31";
                    }
                }
                TextBox_Birthday_setumei_Day.Visibility = Visibility.Hidden;
                IsDay = true;
            }
            else if (Regex.IsMatch(TextBoxBirthday_Day.Text, "^[0-9]$") && TextBoxBirthday_Day.Text.Length == 1) //1桁ならば0を補う
            {
                // Padded like the month: "5" becomes "05", and "0" becomes "00" and then "01".
                TextBoxBirthday_Day.Text = "0" + TextBoxBirthday_Day.Text;
                TextBox_Birthday_setumei_Day.Visibility = Visibility.Hidden;
                if (Int16.TryParse(TextBoxBirthday_Day.Text, out TextToInt16)) //テキストのValueを数値のValueに変換
                {
                    if (TextToInt16 < 1) //1日よりも小さいなら以下を適用
                    {
                        TextBoxBirthday_Day.Text = "01";
                    }
                }
                IsDay = true;
            }
            else
            {
                TextBox_Birthday_setumei_Day.Visibility = Visibility.Visible;
            }



            //存在チェック
            if (IsYear == true && IsMonth == true && IsDay == true)
            {
                DateTime converted_value;

                // The parts are joined as year/month/day and given to DateTime.TryParse. A day the
                // month lacks, such as day 30 of month 02, fails the parse and puts the
                // non-existent-date message on the year element.
                if (DateTime.TryParse(TextBoxBirthday_Year.Text + "/" + TextBoxBirthday_Month.Text + "/" + TextBoxBirthday_Day.Text, out converted_value))
                {
                    // Future dates are rejected in three steps: a later year, then a later month
                    // within the current year, then a later day within the current month. For
                    // example, if the current month is 5, month 6 of this year fails at the month
                    // step, while day 31 of month 5 fails at the day step only if today is earlier
                    // in the month.
                    if (converted_value.Year > DateTime.Now.Year) //生年が現在の年より後ならば
                    {
                        TextBox_Birthday_setumei_Year.Content = "未来の年月日";
                        TextBox_Birthday_setumei_Year.Visibility = Visibility.Visible;
                        IsOK = false;
                        return false;
                    }
                    else if (converted_value.Year == DateTime.Now.Year)
                    {
                        if (converted_value.Month > DateTime.Now.Month)
                        {
                            TextBox_Birthday_setumei_Year.Content = "未来の年月日";
                            TextBox_Birthday_setumei_Year.Visibility = Visibility.Visible;
                            IsOK = false;
                            return false;
                        }
                    }

                    // Reached only when neither the year nor the month is later than now, so this
                    // block only has to catch a later day in the current month.
                    if (converted_value.Year == DateTime.Now.Year && converted_value.Month == DateTime.Now.Month)
                    {
                        if (converted_value.Day > DateTime.Now.Day)
                        {
                            TextBox_Birthday_setumei_Year.Content = "未来の年月日";
                            TextBox_Birthday_setumei_Year.Visibility = Visibility.Visible;
                            IsOK = false;
                            return false;
                        }
                    }

                    // Only a parsed date that is not in the future sets IsOK. The year element
                    // stays hidden from the regex step, unless an earlier message is still showing
                    // there.
                    IsOK = true;
                    return true;
                }
                else
                {
                    TextBox_Birthday_setumei_Year.Content = "実在しない年月日";
                    TextBox_Birthday_setumei_Year.Visibility = Visibility.Visible;
                    IsOK = false;
                    return false;
                }
            }
            else
            {
                // An incomplete or malformed part returns false without a message, because that
                // part's own element was already made visible above.
                IsOK = false;
                return false;
            }
        }
    }
}
