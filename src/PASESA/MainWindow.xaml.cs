using System;
using System.Windows;
using SYLADEX;

namespace PASESA
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        // ルートシナリオ
        private ScenarioOwner scenarioOwner;

        public MainWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            scenarioOwner = new ScenarioOwner(this);
            scenarioOwner.SetRootSequence(App.StartGroup, App.StartPage, 0);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            if (scenarioOwner != null)
            {
                scenarioOwner.Dispose();
                scenarioOwner = null;
            }
        }
    }
}
