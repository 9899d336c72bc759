/*
 * An on-screen numeric keypad that types into whichever TextBox a caller registers through
 * SetTextBoxFocuse, together with an optional control to move to afterwards. Every key button is
 * routed to Button_Click, which reads the clicked button's Content as the key: a digit appends,
 * "Back" removes the last character and "Enter" moves focus. When a digit fills the box, or the
 * box is already full, focus moves to the next control. If no next control is set, the target is
 * dropped and keyboard focus is cleared, so a box must be registered again before further keys
 * take effect.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PASESA
{
    /// <summary>
    /// SoftwareKeyboradNum.xaml の相互作用ロジック
    /// </summary>
    public partial class SoftwareKeyboradNum : UserControl
    {
        public TextBox FocusedTextBox { get; set; }
        public Control NextFocusedControl { get; set; }

        public SoftwareKeyboradNum()
        {
            InitializeComponent();
        }

        public void SetTextBoxFocuse(TextBox src, Control nextFocuse)
        {
            FocusedTextBox = src;
            NextFocusedControl = nextFocuse;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The key's meaning comes from the clicked button's Content text, which is matched
            // against the labels in the switch below.
            Button buttonSrc = e.Source as Button;
            string ProcessingValue = (string)buttonSrc.Content;

            //処理しているテキストボックスや値が無かったら抜ける
            if (FocusedTextBox == null || buttonSrc == null)
            {
                return;
            }

            switch (ProcessingValue)
            {
                case "0":
                case "1":
                case "2":
                case "3":
                case "4":
                case "5":
                case "6":
                case "7":
                case "8":
                case "9":

                    // 1.3.3.14 国籍が3文字だと入らない問題を対策 (国籍の半角数は3文字)
                    if (FocusedTextBox.Text.Length < FocusedTextBox.MaxLength - 1)
                    {
                        // 現在の入力数がMaxLength-1未満のとき
                        FocusedTextBox.Text += ProcessingValue;
                        // Breaking here keeps focus on the box while room remains after this
                        // digit. For example, with MaxLength 3, "1" becomes "12" and stays. With
                        // "12" the first test fails and the second passes, so "123" is appended
                        // and execution falls through to the focus move. At MaxLength or more the
                        // digit is dropped but focus still moves. With MaxLength 0 neither branch
                        // appends, so a digit only moves focus.
                        break;
                    }
                    else if (FocusedTextBox.Text.Length < FocusedTextBox.MaxLength)
                    {
                        // 現在の入力数がMaxLengthよりも1小さいとき
                        FocusedTextBox.Text += ProcessingValue;
                    }

                    // 次のコントロールを設定していたら次へ遷移
                    if (NextFocusedControl != null)
                    {
                        // FocusedTextBox is left pointing at the old box here, so further key
                        // presses keep editing it until the caller registers another box.
                        NextFocusedControl.Focus();
                    }
                    else
                    {
                        // With no next control the target is cleared, so later key presses return
                        // at the null check until SetTextBoxFocuse is called again.
                        FocusedTextBox = null;
                        Keyboard.ClearFocus();
                    }

                    break;

                case "Back":

                    // Back on an empty box does nothing; otherwise the last character is removed,
                    // for example "123" becomes "12".
                    if (string.IsNullOrEmpty(FocusedTextBox.Text) == false)
                    {
                        // 行頭から文字数-1を切り取る
                        FocusedTextBox.Text = FocusedTextBox.Text.Substring(0, FocusedTextBox.Text.Length - 1);
                    }

                    break;

                // Enterボタンが押されたら次へ遷移
                case "Enter":
                    // Enter moves focus the same way a digit that fills the box does, without
                    // changing the text.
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
            }
        }
    }
}
