/*
 * Runs a WPF application that permits one running instance, gives windows a default font, and
 * reads start-up switches. The constructor tries to take a named system mutex; if another process
 * holds it, it shows an error and shuts down. Application_Startup moves the working directory to a
 * folder from Support.CreateDir, then turns the /admin and /factory switches into StartGroup and
 * StartPage. Application_Exit releases and closes the mutex only if it is still held.
 */
using System.Threading;
using System.Windows;

namespace PASESA
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>

    public partial class App : Application
    {
        /// <summary>
        /// The mutex is named, so every process using the same name shares it. It starts unowned
        /// and is only taken by WaitOne.
        /// </summary>
        private Mutex mutex = new Mutex(false, "PASESA3");

        /// <summary>
        /// 起動時に開くグループとページ（/admin は設定(3,0)、/factory は工場出荷(3,2)）
        /// </summary>
        public static int StartGroup = 0;
        public static int StartPage = 0;

        public App()
        {
            //デフォルトのフォントを変更
            System.Windows.Media.FontFamily fontFamily = new System.Windows.Media.FontFamily("メイリオ");
            try
            {
                // A zero timeout returns at once, and false means another process owns the mutex.
                if (!mutex.WaitOne(0, false))
                {
                    MessageBox.Show("PASESA3 は既に起動しています。二重で起動することはできません。", "エラー", MessageBoxButton.OK);
                    mutex.Close();
                    // Clearing the field makes Application_Exit skip ReleaseMutex, which would
                    // fail on a mutex this thread never owned.
                    mutex = null;
                    Application.Current.Shutdown();
                }
            }
            catch
            {
            }
            Style style = new Style(typeof(Window));
            style.Setters.Add(new Setter(Window.FontFamilyProperty, fontFamily));
            // Overriding the Style metadata for Window applies the font setter without each window
            // declaring it.
            FrameworkElement.StyleProperty.OverrideMetadata(typeof(Window), new FrameworkPropertyMetadata(style));
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // 画像の出力先はカレントディレクトリ
            System.IO.Directory.SetCurrentDirectory(Support.CreateDir());
            // Later switches win, so "/admin /factory" leaves group 3, page 2. Unknown arguments
            // are ignored.
            foreach (string arg in e.Args)
            {
                if (arg == "/admin")
                {
                    StartGroup = 3;
                    StartPage = 0;
                }
                else if (arg == "/factory")
                {
                    StartGroup = 3;
                    StartPage = 2;
                }
            }
        }
        
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            try
            {
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                }
            }
            catch
            {
            }

        }
    }
}
