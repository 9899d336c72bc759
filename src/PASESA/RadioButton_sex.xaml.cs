/*
 * A user control with two radio buttons that starts with RadioButton_sex_Man checked, through Init
 * called from the constructor. GetIsMan and GetIsWoman each report whether their own button is
 * checked.
 */
using System.Windows;
using System.Windows.Controls;

namespace PASESA
{
    /// <summary>
    /// RadioButton_sex.xaml の相互作用ロジック
    /// </summary>
    public partial class RadioButton_sex : UserControl
    {
        public RadioButton_sex()
        {
            InitializeComponent();
            Init(); //初期化
        }

        public void Init()
        {
            RadioButton_sex_Man.IsChecked = true;
        }

        public bool GetIsMan()
        {
            // IsChecked is a nullable bool, so comparing it with true treats both unchecked
            // (false) and indeterminate (null) as false.
            if (RadioButton_sex_Man.IsChecked == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool GetIsWoman()
        {
            if (RadioButton_sex_Woman.IsChecked == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void RadioButton_sex_Control_GotFocus(object sender, RoutedEventArgs e)
        {
        }
    }
}
