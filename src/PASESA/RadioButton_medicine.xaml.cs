/*
 * Wraps two radio buttons, one named maru and one named batu, and reports which is checked through
 * two boolean getters that read state without changing it.
 */
using System.Windows;
using System.Windows.Controls;

namespace PASESA
{
    /// <summary>
    /// RadioButton_medicine.xaml の相互作用ロジック
    /// </summary>
    public partial class RadioButton_medicine : UserControl
    {
        public RadioButton_medicine()
        {
            InitializeComponent();
            // The first option is preselected, so GetIsMaru is true until the other is chosen.
            RadioButton_medicine_maru.IsChecked = true;
        }
        /// <summary>
        /// Converts the nullable IsChecked to a plain bool, treating null the same as unchecked.
        /// GetIsBatu applies the same rule to the other button.
        /// </summary>
        public bool GetIsMaru()
        {
            bool? check = RadioButton_medicine_maru.IsChecked;
            if( check == true )
            {
                return true;
            }
            return false;
        }
        public bool GetIsBatu()
        {
            bool? check = RadioButton_medicine_batu.IsChecked;
            if( check == true)
            {
                return true;
            }
            return false;
        }
        private void RadioButton_medicine_Control_GotFocus(object sender, RoutedEventArgs e)
        {

        }
    }
}
