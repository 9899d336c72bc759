/*
 * A loading window whose instance methods manage one shared window held in a static field. ExShow
 * creates that window on first use and shows it; ExClose closes it and clears the field, so the
 * next ExShow builds a fresh one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace PASESA
{
    /// <summary>
    /// WpfLoading.xaml の相互作用ロジック
    /// </summary>
    public partial class WpfLoading : Window
    {
        private static WpfLoading _loadingWindow;

        public WpfLoading()
        {
            this.InitializeComponent();
        }

        public void ExShow()
        {
            if (_loadingWindow == null)
            {
                _loadingWindow = new WpfLoading();
            }

            if (_loadingWindow != null)
            {
                _loadingWindow.Show();
            }
        }

        public void ExClose()
        {
            if (_loadingWindow != null)
            {
                _loadingWindow.Close();
                // Clearing the field is required because a closed WPF Window cannot be shown
                // again.
                _loadingWindow = null;
            }
        }
    }
}
