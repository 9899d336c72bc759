/*
 * Shows one of five trend images loaded from numbered files, advancing one step per press of the
 * graph-change button. After the fifth it wraps back to the first without leaving the page. The
 * term field carries the position between calls, and G_bitmap holds the displayed copy until the
 * next image replaces it. Init restarts at the first image after setting the guest-mode visibility
 * of the trend and history buttons. The other buttons navigate through the owner's
 * SetRootSequence.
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
    public partial class RESULT_TrendGraphMenu : PageQualatra
    {
        /// <summary>
        /// Period lengths in days, each paired with the label at the same index: 7 is one week, 30
        /// one month, 180 six months, 365 one year and 730 two years.
        /// </summary>
        uint[] termDay = new uint[] { 7, 30, 180, 365, 730 };
        string[] termLabel = new string[] { "1週間分", "1ヶ月分", "6ヶ月分", "1年分", "2年分" };

        /// <summary>
        /// Number of the file the next GraphChange loads, from 1 to 5. Every call ends by adding
        /// one.
        /// </summary>
        int term = 0;

        /// <summary>
        /// Only this deep copy is kept. The file-loaded bitmap is disposed once it has been copied,
        /// which releases the file.
        /// </summary>
        private System.Drawing.Bitmap G_bitmap = null;


        public GroupPageList groupPageList;
        public RESULT_TrendGraphMenu(GroupPageList Owner)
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
        /// Goes to (2, 2), the same pair as the list button.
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
            if (groupPageList != null)
            {
                groupPageList.SetRootSequence(2, 0);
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


        private void GetData_OneMonth_Click(object sender, RoutedEventArgs e)
        {

        }

        private void GetData_GraphChange_Click(object sender, RoutedEventArgs e)
        {
            GraphChange();
        }

        /// <summary>
        /// Trace from Init: term 1 loads file 1 and leaves term at 2. Four presses load files 2 to
        /// 5. After file 5, term is set to 0 and then incremented to 1, so the next press shows
        /// file 1 again.
        /// </summary>
        public void GraphChange()
        {
            if (groupPageList != null)
            {
                if (G_bitmap != null)
                {
                    G_bitmap.Dispose();
                    G_bitmap = null;
                }
                System.Drawing.Bitmap bitmap2 = null;
                switch (term)
                {
                    case 1:
                        // The file name is built from term, so case n loads the file numbered n.
                        // The five cases differ only in that number.
                        bitmap2 = new System.Drawing.Bitmap("C:\\PASESA3\\Trend" + term.ToString() + ".png");
                        if (bitmap2 != null)
                        {
                            G_bitmap = (System.Drawing.Bitmap)DeepCopySupport.DeepCopy(bitmap2);
                            image.Source = BitmapConvert.BitmapToImageSource(G_bitmap);
                        }
                        break;
                    case 2:
                        bitmap2 = new System.Drawing.Bitmap("C:\\PASESA3\\Trend" + term.ToString() + ".png");
                        if (bitmap2 != null)
                        {
                            G_bitmap = (System.Drawing.Bitmap)DeepCopySupport.DeepCopy(bitmap2);
                            image.Source = BitmapConvert.BitmapToImageSource(G_bitmap);
                        }
                        break;
                    case 3:
                        bitmap2 = new System.Drawing.Bitmap("C:\\PASESA3\\Trend" + term.ToString() + ".png");
                        if (bitmap2 != null)
                        {
                            G_bitmap = (System.Drawing.Bitmap)DeepCopySupport.DeepCopy(bitmap2);
                            image.Source = BitmapConvert.BitmapToImageSource(G_bitmap);
                        }
                        break;
                    case 4:
                        bitmap2 = new System.Drawing.Bitmap("C:\\PASESA3\\Trend" + term.ToString() + ".png");
                        if (bitmap2 != null)
                        {
                            G_bitmap = (System.Drawing.Bitmap)DeepCopySupport.DeepCopy(bitmap2);
                            image.Source = BitmapConvert.BitmapToImageSource(G_bitmap);
                        }
                        break;
                    case 5:
                        bitmap2 = new System.Drawing.Bitmap("C:\\PASESA3\\Trend" + term.ToString() + ".png");
                        if (bitmap2 != null)
                        {
                            G_bitmap = (System.Drawing.Bitmap)DeepCopySupport.DeepCopy(bitmap2);
                            image.Source = BitmapConvert.BitmapToImageSource(G_bitmap);
                        }
                        // The increment below turns this 0 into 1. Unlike the pulse page, the last
                        // image wraps around here instead of navigating away.
                        term = 0;
                        break;
                    // Only term values outside 1 to 5 land here. No new image is loaded, the
                    // previous copy has already been disposed above, and the sequence restarts at
                    // 1.
                    default:
                        term = 0;
                        break;
                }
                // Disposed after the copy, so the file is released while G_bitmap stays alive for
                // the display until the next call.
                if (bitmap2 != null)
                {
                    bitmap2.Dispose();
                    bitmap2 = null;
                }
                term++;
            }
        }

        /// <summary>
        /// Must be called on the page's UI thread. Only the visibility update goes through Invoke,
        /// and GraphChange then assigns image.Source, which WPF allows only on the owning thread.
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
        /// Clicks on press like the other result pages: the preview is handled, the touch is
        /// captured to the RippleButton, and ClickEvent is raised directly.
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
