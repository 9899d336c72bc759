using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PASESA
{
    /// <summary>
    /// SoftwareKeyboradKana.xaml の相互作用ロジック
    /// </summary>
    public partial class SoftwareKeyboradKana : UserControl
    {
        public TextBox FocusedTextBox { get; set; }
        public Control NextFocusedControl { get; set; }

        public SoftwareKeyboradKana()
        {
            InitializeComponent();
        }

        /// <summary>
        /// nextFocuse may be null; Enter then clears keyboard focus.
        /// </summary>
        public void SetTextBoxFocuse(TextBox src, Control nextFocuse)
        {
            FocusedTextBox = src;
            NextFocusedControl = nextFocuse;
        }

        /// <summary>
        /// Every key shares this handler and tells the keys apart by their Content text; any key
        /// other than 空白, Back and Enter types its own katakana.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button buttonSrc = e.Source as Button;

            //処理しているテキストボックスや値が無かったら抜ける
            if (FocusedTextBox == null || buttonSrc == null)
            {
                return;
            }

            string ProcessingValue = (string)buttonSrc.Content;

            switch (ProcessingValue)
            {
                // Back removes the last character and never moves focus.
                case "Back":

                    if (string.IsNullOrEmpty(FocusedTextBox.Text) == false)
                    {
                        // 行頭から文字数-1を切り取る
                        FocusedTextBox.Text = FocusedTextBox.Text.Substring(0, FocusedTextBox.Text.Length - 1);
                    }

                    break;

                // Enterボタンが押されたら次へ遷移
                case "Enter":
                    if (NextFocusedControl != null)
                    {
                        NextFocusedControl.Focus();
                    }
                    else
                    {
                        FocusedTextBox = null;
                        Keyboard.ClearFocus();
                    }
                    break;

                default:

                    // 空白は全角スペースで入れる
                    if (ProcessingValue == "空白")
                    {
                        ProcessingValue = "\u3000";
                    }

                    // MaxLength 0 means no limit, as on TextBox_Kana.
                    if (FocusedTextBox.MaxLength == 0 || FocusedTextBox.Text.Length < FocusedTextBox.MaxLength)
                    {
                        FocusedTextBox.Text += ProcessingValue;
                    }

                    break;
            }
        }
    }
}
