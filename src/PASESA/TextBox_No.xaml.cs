using System.Windows;
using System.Windows.Controls;

namespace PASESA
{
    /// <summary>
    /// TextBox_No.xaml の相互作用ロジック
    /// </summary>
    public partial class TextBox_No : UserControl
    {
        /// <summary>
        /// 空欄の時に表示する説明（識別Noは半角数字、MaxLengthの19桁までUInt64に収まる）
        /// </summary>
        static string setumei = "識別No(数字)";

        private string TextBox_No_Backup;

        public TextBox_No()
        {
            InitializeComponent();
            Init(); //初期化
        }

        public void Init()
        {
            TextBoxNo_No.Text = "";
            TextBoxNo_setumei.Content = setumei;
            TextBox_No_Backup = "";
        }

        /// <summary>
        /// 空欄のまま離れた時に、入る前の値を戻す
        /// </summary>
        public void Recovery()
        {
            if (TextBoxNo_No.Text == "")
            {
                TextBoxNo_No.Text = TextBox_No_Backup;
            }
        }

        /// <summary>
        /// 入ると空欄から入力する。空でない値はバックアップを取り、説明の位置に薄く表示する
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            if (TextBoxNo_No.Text != "")
            {
                TextBox_No_Backup = TextBoxNo_No.Text; //ユーザによって入力された値が空白でないならばバックアップを取る
            }
            TextBoxNo_setumei.Content = TextBox_No_Backup != "" ? TextBox_No_Backup : setumei;
            TextBoxNo_No.Text = "";
        }

        private void TextBoxNo_No_TextChanged(object sender, TextChangedEventArgs e)
        {
            // 説明は空欄の時だけ見せる
            TextBoxNo_setumei.Visibility = TextBoxNo_No.Text == "" ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
