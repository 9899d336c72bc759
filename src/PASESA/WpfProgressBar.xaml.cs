/*
 * Shows a progress window whose label reads "current/maximum:message" and whose cancel button
 * raises a flag. The caller creates it with a maximum and calls Init. For each item it calls
 * SetTitle then Update, polling FlagCancel between items. Every call runs DoEvents so the window
 * repaints and the cancel click is handled while the caller's loop keeps the thread busy.
 */
using System.Windows;
using System.Windows.Controls;

namespace PASESA
{
    /// <summary>
    /// WpfProgressBar.xaml の相互作用ロジック
    /// </summary>
    public partial class WpfProgressBar : Window
    {
        /// <summary>
        /// 中止フラグ
        /// </summary>
        public bool FlagCancel = false;

        public WpfProgressBar(int max)
        {
            InitializeComponent();
            this.ProgressBar.Maximum = max;
            this.ProgressBar.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// プログレスバーの初期化
        /// </summary>
        /// <param name="max"></param>
        public void Init(int max)
        {
            this.ProgressBar.Maximum = max;
            this.ProgressBar.Value = 0;
            string msg = string.Format("{0}/{1}:{2}", ProgressBar.Value, ProgressBar.Maximum, "準備中");
            this.lblProgress.Content = msg;
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// プログレスバーおよびメッセージ更新
        /// </summary>
        /// <param name="msg">表示メッセージ</param>
        public void SetTitle(string msg)
        {
            // Adding 1 shows a 1-based item number, so with Value 0 and Maximum 5 the label reads
            // "1/5:".
            string lblMsg = string.Format("{0}/{1}:{2}様データ出力中", ProgressBar.Value + 1, ProgressBar.Maximum, msg);
            this.lblProgress.Content = lblMsg;
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// プログレスバー更新
        /// </summary>
        public void Update()
        {
            //1回り戻ることでプログレスバーに動きが出ている動きを見せる
            double tmp = this.ProgressBar.Value;
            // Normal case: a step that stays at least one below Maximum simply adds 1.
            if (tmp < this.ProgressBar.Maximum - 1)
            {
                this.ProgressBar.Value += 1;
            }
            else
            {
                // With Maximum 5 and Value 4, Maximum goes up to 6, Value is set to 5, and Maximum
                // returns to 5.
                this.ProgressBar.Maximum += 1;
                this.ProgressBar.Value = tmp + 1;
                this.ProgressBar.Maximum -= 1;
            }
            System.Windows.Forms.Application.DoEvents();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // This only sets the flag and stops nothing by itself. The caller must check
            // FlagCancel.
            this.FlagCancel = true;
        }

    }
}
