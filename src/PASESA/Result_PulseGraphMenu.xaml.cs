/*
 * Shows three image files in a fixed order, one per press of the graph-change button, and on the
 * press after the third switches to (2, 0). The term field carries the position between calls, and
 * G_bitmap holds the displayed copy until the next image replaces it. Init restarts the sequence
 * at the first image after setting the guest-mode visibility of the trend and history buttons. The
 * other buttons navigate through the owner's SetRootSequence.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Text.RegularExpressions;
using SYLADEX;

namespace PASESA
{
    public partial class RESULT_PulseGraphMenu : PageQualatra
    {
        /// <summary>
        /// Selects the image the next GraphChange shows: 1, 2 and 3 pick the three files, and any
        /// other value leaves the page. Every call ends by adding one.
        /// </summary>
        int term = 0;

        /// <summary>
        /// Only this deep copy is kept. The file-loaded bitmap is disposed at the end of
        /// GraphChange, because System.Drawing keeps a bitmap's source file open while the bitmap
        /// lives.
        /// </summary>
        private System.Drawing.Bitmap G_bitmap = null;


        public GroupPageList groupPageList;

        public RESULT_PulseGraphMenu(GroupPageList Owner)
        {
            groupPageList = Owner;

            this.DataContext = groupPageList.rootSelectCurrViewData;

            InitializeComponent();
        }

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

        /// <summary>
        /// Goes to (2, 2), the same pair as DispListChange_Click.
        /// </summary>
        private void DispChange_Click(object sender, RoutedEventArgs e)
        {
            if (groupPageList != null)
            {
                groupPageList.SetRootSequence(2, 2);
            }
        }

        private void DispReportChange_Click(object sender, RoutedEventArgs e)
        {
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


        private void GetData_OneMonth_Click(object sender, RoutedEventArgs e)
        {

        }

        private void GetData_GraphChange_Click(object sender, RoutedEventArgs e)
        {
            GraphChange();
        }

        /// <summary>
        /// Trace from Init: term 1 shows the first file and leaves term at 2. Two presses show the
        /// second and third files and leave term at 4. The next press hits default and navigates to
        /// (2, 0); after the reset and the increment, term ends at 1.
        /// </summary>
        public void GraphChange()
        {
            if (groupPageList != null)
            {
                // The previous copy is disposed before any case runs, including default.
                if (G_bitmap != null)
                {
                    G_bitmap.Dispose();
                    G_bitmap = null;
                }
                System.Drawing.Bitmap bitmap2 = null;
                switch (term)
                {
                    case 1:
                        bitmap2 = new System.Drawing.Bitmap("C:\\PASESA3\\Main.png");
                        if (bitmap2 != null)
                        {
                            G_bitmap = (System.Drawing.Bitmap)DeepCopySupport.DeepCopy(bitmap2);
                            image.Source = BitmapConvert.BitmapToImageSource(G_bitmap);
                        }
                        break;
                    case 2:
                        bitmap2 = new System.Drawing.Bitmap("C:\\PASESA3\\Speed.png");
                        if (bitmap2 != null)
                        {
                            G_bitmap = (System.Drawing.Bitmap)DeepCopySupport.DeepCopy(bitmap2);
                            image.Source = BitmapConvert.BitmapToImageSource(G_bitmap);
                        }
                        break;
                    case 3:
                        bitmap2 = new System.Drawing.Bitmap("C:\\PASESA3\\Wave.png");
                        if (bitmap2 != null)
                        {
                            G_bitmap = (System.Drawing.Bitmap)DeepCopySupport.DeepCopy(bitmap2);
                            image.Source = BitmapConvert.BitmapToImageSource(G_bitmap);
                        }
                        break;

                    // Reached when term is 0 or above 3.
                    default:
                        if (groupPageList != null)
                        {
                            groupPageList.SetRootSequence(2, 0);
                        }
                        term = 0;
                        break;
                }
                if (bitmap2 != null)
                {
                    bitmap2.Dispose();
                    bitmap2 = null;
                }
                term++;
            }
        }

        /// <summary>
        /// Init must run on the page's UI thread. The Invoke covers only the visibility update, and
        /// GraphChange then sets image.Source, which WPF allows only on the owning thread.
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

            if (groupPageList != null)
            {
                term = 1;
                GraphChange();
            }
        }

        #region TOUCH処理

        /// <summary>
        /// Clicks on press, as in the other result pages: the preview is handled, the touch is
        /// captured, and ClickEvent is raised on the RippleButton.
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


        private void PageQualatra_Initialized(object sender, EventArgs e)
        {

        }
    }

}
