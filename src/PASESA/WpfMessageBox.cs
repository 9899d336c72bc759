using System.Windows;

namespace PASESA
{
    /// <summary>
    /// 画面共通のメッセージボックス
    /// </summary>
    public static class WpfMessageBox
    {
        public static MessageBoxResult Show(string caption, string text, MessageBoxButton button, MessageBoxImage image)
        {
            System.Windows.MessageBoxImage icon = System.Windows.MessageBoxImage.None;
            switch (image)
            {
                case MessageBoxImage.Warning:
                    icon = System.Windows.MessageBoxImage.Warning;
                    break;
                case MessageBoxImage.Question:
                    icon = System.Windows.MessageBoxImage.Question;
                    break;
                case MessageBoxImage.Information:
                    icon = System.Windows.MessageBoxImage.Information;
                    break;
                case MessageBoxImage.Error:
                    icon = System.Windows.MessageBoxImage.Error;
                    break;
            }
            return MessageBox.Show(text, caption, button, icon);
        }
    }
}
