/*
 * Top result page. Most buttons navigate through the owning GroupPageList's SetRootSequence: the
 * report button goes to (2, 3), and both DispChange and the graph button go to (2, 1). Two print
 * buttons each ask for Yes/No confirmation before calling Print or PrintUser on the shared
 * rootSelectCurrViewData. Init sets the guest-mode visibility of the trend and history buttons
 * and, unlike the graph pages, loads no image.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Text.RegularExpressions;
using SYLADEX;

namespace PASESA
{
    public partial class RESULT_Topmenu : PageQualatra
    {
        private System.Windows.Threading.DispatcherTimer _timer;

        public GroupPageList groupPageList;
        public RESULT_Topmenu(GroupPageList Owner)
        {

            groupPageList = Owner;

            // Set before InitializeComponent, so bindings created while the XAML loads resolve
            // against the shared view data straight away.
            this.DataContext =groupPageList.rootSelectCurrViewData;

            InitializeComponent();

            
        }

        private int g_op_param;

        public override void print(int op_param)
        {
            base.print(op_param);

            g_op_param = op_param;
        }

        private bool Blink = true;
        private void ID_Button_Click(object sender, RoutedEventArgs e)
        {
            if (groupPageList != null)
                groupPageList.SetRootSequence(1, 0);
        }

        private void HOME_button_Click(object sender, RoutedEventArgs e)
        {
            if (groupPageList != null)
            {
                groupPageList.SetRootSequence(0, 0);
                groupPageList.rootSelectCurrViewData.Clear();
            }
        }

        private void DispChange_Click(object sender, RoutedEventArgs e)
        {
            if (groupPageList != null)
            {
                groupPageList.SetRootSequence(2, 1);
            }
        }

        private void DispReportChange_Click(object sender, RoutedEventArgs e)
        {
            if (groupPageList != null)
            {
                groupPageList.SetRootSequence(2, 3);
            }
        }

        private void DispGraphChange_Click(object sender, RoutedEventArgs e)
        {
            if (groupPageList != null)
            {
                groupPageList.SetRootSequence(2, 1);
            }
        }

        private void DispListChange_Click(object sender, RoutedEventArgs e)
        {
            if (groupPageList != null)
            {
                groupPageList.SetRootSequence(2, 2);
            }
        }

        /// <summary>
        /// Only a Yes answer prints; any other answer does nothing. This prompt asks to run a
        /// report print for doctors and calls Print. PrintUser_Click below asks a general print
        /// question and calls PrintUser.
        /// </summary>
        private void Print_Click(object sender, RoutedEventArgs e)
        {
            if (groupPageList != null)
            {
                string rows1 = string.Format("医師向けレポート印刷を実行します。よろしいですか？");

                if (WpfMessageBox.Show("印刷確認", rows1,
                    MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    groupPageList.rootSelectCurrViewData.Print();
                }
            }
        }
        private void PrintUser_Click(object sender, RoutedEventArgs e)
        {
            if (groupPageList != null)
            {
                string rows1 = string.Format("印刷を実行します。よろしいですか？");

                if (WpfMessageBox.Show("印刷確認", rows1,
                    MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    groupPageList.rootSelectCurrViewData.PrintUser();
                }
            }
        }
        #region TOUCH処理

        /// <summary>
        /// Same press-time click as in the other result pages. The preview is marked handled so the
        /// touch is not promoted to mouse input, the touch is captured to the button, and
        /// ClickEvent is raised directly.
        /// </summary>
        private void Button_PreviewTouchDown(object sender, TouchEventArgs e)
        {

            e.Handled = true;

            e.TouchDevice.Capture((RippleButton)sender);



            RippleButton button = (RippleButton)sender;
            RoutedEventArgs eventArgs = new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent);
            button.RaiseEvent(eventArgs);


        }
        #endregion


        private void PageQualatra_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }

        /// <summary>
        /// Invoke is synchronous, so the button visibility is set before Init returns. With no
        /// device setting, the buttons keep their current visibility. In guest-only mode the trend
        /// button is collapsed, while the history button is only hidden and keeps its layout slot.
        /// </summary>
        public override void Init()
        {
            base.Init();



            this.Dispatcher.Invoke(() =>
           {
               if (groupPageList.rootSelectCurrViewData.curr_DeviceSetting != null)
               {
                   if (groupPageList.rootSelectCurrViewData.curr_DeviceSetting.GuestMeasurementOnlyMode)
                   {
                       Trend_Button.Visibility = Visibility.Collapsed;
                       History_Button.Visibility = Visibility.Hidden;
                   }
                   else
                   {
                       Trend_Button.Visibility = Visibility.Visible;
                       History_Button.Visibility = Visibility.Visible;
                   }
               }
           });
        }

    }

}
