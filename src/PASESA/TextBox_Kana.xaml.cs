/*
 * An input control that accepts only full-width katakana and the ideographic space, and reports
 * the result through the public IsOK flag. Each text change rechecks the whole text and shows a
 * red requirement message in TextBoxKana_setumei when it fails. Gaining focus saves any non-empty
 * text and clears the box. Recovery puts the saved text back if the box was left empty.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PASESA
{
    /// <summary>
    /// TextBox_Kana.xaml の相互作用ロジック
    /// </summary>
    public partial class TextBox_Kana : UserControl
    {
        static string setumei = "全角カタカナで入力してください。(空白含む)";

        /// <summary>
        /// Last non-empty text the box held when it gained focus. Recovery restores from it, and
        /// Init empties it so that Recovery then leaves an empty box empty.
        /// </summary>
        private string TextBox_Kana_Backup;
        public Boolean IsOK;

        public TextBox_Kana()
        {
            InitializeComponent();
            Init(); //初期化
        }

        public void Init()
        {
            TextBoxKana.Text = "";
            TextBoxKana_setumei.Content = "";
            TextBox_Kana_Backup = "";
            IsOK = false;
        }

        public void Recovery()
        {
            // Only an empty box is restored, so text typed after focusing is never overwritten.
            if (TextBoxKana.Text == "")
            {
                TextBoxKana.Text = TextBox_Kana_Backup;
            }
        }

        private void TextBoxLostKeyboardFocusKana(object sender, KeyboardFocusChangedEventArgs e)
        {
        }

        private void TextBox_GotFocus(object sender, EventArgs e)

        {
            TextBox target = sender as TextBox;
            if (target != null)
            {
                switch (target.Name)
                {

                    case "TextBoxKana":
                        if (target.Text != "")
                        {
                            TextBox_Kana_Backup = target.Text; //ユーザによって入力された値が空白でないならばバックアップを取る
                        }
                        // When the box had text, clearing it below raises TextChanged. That
                        // handler overwrites this content with the red message and makes it
                        // visible, because empty text fails the pattern.
                        TextBoxKana_setumei.Foreground = new SolidColorBrush(Colors.Silver);
                        TextBoxKana_setumei.Content = TextBox_Kana_Backup;
                        TextBoxKana_setumei.Visibility = Visibility.Hidden;
                        target.Text = "";
                        break;
                }
            }
        }



        private void TextBoxKana_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox item = e.Source as TextBox;
            String ItemText = item.Text;
            if (item != null)
            {

                // The message text and red colour are reset on every change, replacing whatever
                // the focus handler put there.
                TextBoxKana_setumei.Content = setumei;
                TextBoxKana_setumei.Foreground = new SolidColorBrush(Colors.Red);


                // The range covers the katakana block up to the long-vowel mark, plus the
                // ideographic space. The + needs at least one character, so an empty box sets IsOK
                // false, and half-width katakana or an ASCII space also fails.
                if (Regex.IsMatch(ItemText, "^[\\u30A0-\\u30FC\\u3000]+$"))
                {
                    TextBoxKana_setumei.Visibility = Visibility.Hidden;
                    //OKボタンを非活性解除
                    IsOK = true;
                }
                else
                {
                    TextBoxKana_setumei.Visibility = Visibility.Visible;
                    //OKボタンを非活性化
                    IsOK = false;
                }
            }
        }
    }
}
