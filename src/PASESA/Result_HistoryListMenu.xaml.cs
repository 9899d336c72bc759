/*
 * Lists the current ID's stored measurement results and lets the user open one or delete one. The
 * page's DataContext is the shared rootSelectCurrViewData held by the owning GroupPageList, and
 * the list view is bound to the current data view's DataListViewReverse. Every navigation is a
 * pair of numbers handed to the owner's SetRootSequence. A touch-down on the list captures the
 * touch and blocks drag scrolling, and the matching touch-up raises a selection event. A
 * touch-down on a RippleButton clicks it at once. Init shows or hides the trend and history
 * buttons according to the guest-only device setting.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Threading;
using System.Text.RegularExpressions;
using SYLADEX;

namespace PASESA
{
    public partial class RESULT_HistoryListMenu : PageQualatra
    {
        private System.Windows.Threading.DispatcherTimer _timer;
        private Boolean Blink = false;


        public GroupPageList groupPageList;
        public RESULT_HistoryListMenu(GroupPageList Owner)
        {
            groupPageList = Owner;
            this.DataContext = groupPageList.rootSelectCurrViewData;
            InitializeComponent();

            // The list's own DataContext can only be set after InitializeComponent has created the
            // named control. Within the list it overrides the page-level context set before
            // InitializeComponent.
            CurrUserDatalistview.DataContext = groupPageList.rootSelectCurrViewData.curr_DataView.DataListViewReverse;
        }

        /// <summary>
        /// Invoke is synchronous, so the visibility is in place before Init returns. With no device
        /// setting, the buttons keep whatever visibility they had. In guest-only mode the trend
        /// button is collapsed and takes no layout space, while the history button is only hidden
        /// and keeps its slot.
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
        /// DispChange and DispReportChange both go to (2, 0); the graph button goes to (2, 1) and
        /// the list button to (2, 2).
        /// </summary>
        private void DispChange_Click(object sender, RoutedEventArgs e)
        {
            if (groupPageList != null)
            {
                groupPageList.SetRootSequence(2, 0);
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

        /// <summary>
        /// Deletes one result after a Yes/No confirmation, then reloads the ID's results and waits
        /// for the reload before rebuilding trend and print output.
        /// </summary>
        private void RegDel_Click(object sender, RoutedEventArgs e)
        {
            // SelectedItem below is the first selected item, so if several are selected only that
            // one is deleted.
            if (CurrUserDatalistview.SelectedItems.Count == 0)
                return;


            UserResult_Data ResultData = (UserResult_Data)CurrUserDatalistview.SelectedItem;
            if (ResultData != null)
            {

                string rows1 = string.Format("[{0}]の測定データをを削除してよろしいですか？", ResultData.GetSec);

                if (WpfMessageBox.Show("削除確認", rows1,
                    MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {

                    // The record is deleted by the ID_Data ServerPrimaryKey together with the
                    // result's _Sec. The next line then refills the view from the owner's item for
                    // curr_ID's ServerPrimaryKey, capped by listlimit.
                    groupPageList.rootResult_DataOwner.DelSave(groupPageList.rootSelectCurrViewData.ID_Data.ServerPrimaryKey, ResultData.data.StandardData._Sec);
                    groupPageList.rootSelectCurrViewData.SetAVE_2000PLUS_Data(groupPageList.rootResult_DataOwner.GetItem(groupPageList.rootSelectCurrViewData.curr_ID.ServerPrimaryKey), groupPageList.rootSelectCurrViewData.listlimit);

                    // Polls every 10 ms until GetSetAVE_2000PLUS_DataComplete returns true. The
                    // sleep runs inside this click handler, so the page handles no other input
                    // while it waits.
                    while (true)
                    {
                        if (groupPageList.rootSelectCurrViewData.GetSetAVE_2000PLUS_DataComplete())
                        {
                            // Exceptions from trend output or print setup are swallowed so that
                            // the status check below still runs.
                            try
                            {
                                groupPageList.rootSelectCurrViewData.OutputTrend();
                                groupPageList.rootSelectCurrViewData.PrintInit();
                            }
                            catch
                            {

                            }



                            // Status 1 ends the wait and leaves the refreshed list on screen. Any
                            // other value is taken as nothing left to display.
                            if (groupPageList.rootSelectCurrViewData.curr_DataView.Status == 1)
                            {
                                break;
                            }
                            else
                            {
                                rows1 = string.Format("表示できるデータがありません。メインメニューに戻ります。");
                                // The box shows Yes and No buttons, but its result is not read, so
                                // either answer leads to (0, 0) and a cleared view.
                                WpfMessageBox.Show("警告", rows1, MessageBoxButton.YesNo, MessageBoxImage.Warning);

                                if (groupPageList != null)
                                    groupPageList.SetRootSequence(0, 0);



                                groupPageList.rootSelectCurrViewData.Clear();
                                return;
                            }
                        }
                        else
                        {
                            Thread.Sleep(10);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Opens the selected result. First pasesa_file_delete runs. Then BaseToLastView moves the
        /// current data view to the result's _Sec within its DataBase, with 0 as the last argument,
        /// and ResultPropertyChange follows. Trend and print output are rebuilt with any exception
        /// swallowed, and the page switches to (2, 0). With no selection nothing runs, not even the
        /// file call.
        /// </summary>
        private void RegOk_Click(object sender, RoutedEventArgs e)
        {
            if (CurrUserDatalistview.SelectedItems.Count == 0)
                return;


            Support.pasesa_file_delete();


            UserResult_Data ResultData = (UserResult_Data)CurrUserDatalistview.SelectedItem;
            if (ResultData != null)
            {

                groupPageList.rootSelectCurrViewData.curr_DataView.BaseToLastView(
                groupPageList.rootSelectCurrViewData.curr_DataView.DataBase,
                ResultData.data.StandardData._Sec, 0);
                groupPageList.rootSelectCurrViewData.ResultPropertyChange();
                {
                    try
                    {
                        groupPageList.rootSelectCurrViewData.OutputTrend();
                        groupPageList.rootSelectCurrViewData.PrintInit();
                    }
                    catch
                    {

                    }
                }

                if (groupPageList != null)
                    groupPageList.SetRootSequence(2, 0);
            }
        }

        /// <summary>
        /// Listview_PreviewTouchDown hooks this onto the list's ancestor control. It handles the
        /// first move that reaches it and then unsubscribes itself, so it stops at most one move
        /// per touch-down.
        /// </summary>
        private void control_PreviewTouchMove(object sender, TouchEventArgs e)
        {
            // 操作を殺す
            ((System.Windows.Controls.Control)sender).PreviewTouchMove -= new EventHandler<TouchEventArgs>(control_PreviewTouchMove);
            e.Handled = true;
        }
        private void Listview_PreviewTouchMove(object sender, TouchEventArgs e)
        {
            // 操作を殺す
            e.Handled = true;
        }
        /// <summary>
        /// Capturing the touch to the list makes the matching touch-up arrive at the list even if
        /// the finger has moved off it, and Button_TouchUp depends on that.
        /// </summary>
        private void Listview_PreviewTouchDown(object sender, TouchEventArgs e)
        {


            e.TouchDevice.Capture((System.Windows.Controls.ListView)sender);



            System.Windows.Controls.ListView listView = (System.Windows.Controls.ListView)sender;
            listView.TouchUp += new EventHandler<TouchEventArgs>(Button_TouchUp);

            // ドラッグタッチの操作を殺す
            e.Handled = true;

            // The move blocker goes on the nearest ancestor Control, such as the ListView's scroll
            // host, so a drag does not scroll. One left from a tap without a move is taken off
            // first, so they do not pile up.
            System.Windows.Controls.Control parent = FindParent<System.Windows.Controls.Control>(listView);
            if (parent != null)
            {
                parent.PreviewTouchMove -= new EventHandler<TouchEventArgs>(control_PreviewTouchMove);
                parent.PreviewTouchMove += new EventHandler<TouchEventArgs>(control_PreviewTouchMove);
            }
        }

        /// <summary>
        /// Ends a tap on the list. It unsubscribes itself, releases the capture taken on
        /// touch-down, and raises Selector.SelectedEvent on the list view itself.
        /// </summary>
        private void Button_TouchUp(object sender, TouchEventArgs e)
        {

            System.Windows.Controls.ListView listView = (System.Windows.Controls.ListView)sender;

            listView.TouchUp -= new EventHandler<TouchEventArgs>(Button_TouchUp);

            e.TouchDevice.Capture(null);


            RoutedEventArgs eventArgs = new RoutedEventArgs(System.Windows.Controls.Primitives.Selector.SelectedEvent);
            listView.RaiseEvent(eventArgs);

            e.Handled = true;
        }
        /// <summary>
        /// Starts from d's parent, so d itself is never returned, and climbs VisualTreeHelper
        /// parents until one is a T. Reaching the root gives null.
        /// </summary>
        T FindParent<T>(DependencyObject d) where T : DependencyObject
        {
            while (d != null)
            {
                d = System.Windows.Media.VisualTreeHelper.GetParent(d);
                if (d is T)
                {
                    return d as T;
                }
            }
            return null;
        }


        #region TOUCH処理

        /// <summary>
        /// Clicks on press, not on release. The preview is marked handled so WPF does not promote
        /// the touch to mouse input and produce a second click. The touch is then captured to the
        /// button and ClickEvent is raised directly, so a touch that slides off has already
        /// clicked.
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
