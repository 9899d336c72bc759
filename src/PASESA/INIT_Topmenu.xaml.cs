using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Text.RegularExpressions;
using System.Threading;
using System.Collections;
using Microsoft.VisualBasic;
using System.IO;
using System.Management;
using System.Windows.Threading;
using SYLADEX;


namespace PASESA
{
    /// <summary>
    /// INIT_Topmenu.xaml の相互作用ロジック
    /// </summary>
    public partial class INIT_Topmenu : PageQualatra
    {
        private readonly object BlinkLock = new object();

        private DispatcherTimer _timer;
        private int Blink;


        //親(GrouopPageList)を口伝するためのポインタ
        public GroupPageList groupPageList;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="Owner">親のポインタ（データ交換（共有）するため）</param>
        public INIT_Topmenu(GroupPageList Owner) : base()
        {
            // 親(GroupPageList)の保存
            groupPageList = Owner;

            //*****************************************
            // 表示用の初期化
            //*****************************************
            InitializeComponent();

            // 表示内容表示
            this.DataContext = groupPageList.rootSelectCurrViewData;

            //*****************************************
            // タイマーの初期化
            //*****************************************
            _timer = new DispatcherTimer();
            // Interval：Tick が行われる間隔
            _timer.Interval = TimeSpan.FromSeconds(10);
            // Tick：Intervalで指定した間隔で発生する
            _timer.Tick += async (s, a) =>
            {
                lock (BlinkLock)
                {
                    if (Blink == 0)
                    {
                        if(groupPageList.rootSelectCurrViewData.curr_DeviceSetting != null)
                        {
                            if(groupPageList.rootSelectCurrViewData.curr_DeviceSetting.GuestMeasurementOnlyMode)
                            {
                                this.DescriptionLabel.Content = "ゲスト測定が行えます。ご自由に測定ください。";
                            }
                            else
                            {
                                this.DescriptionLabel.Content = "ID未選択でもゲスト測定が行えます。";
                            }
                        }
                        else
                        {
                            this.DescriptionLabel.Content = "ID未選択でもゲスト測定が行えます。";
                        }
                    }
                    else if (Blink == 1)
                    {
                        this.DescriptionLabel.Content = "ID選択してから測定すると過去の履歴も確認可能です。";
                    }
                    else if (Blink == 2)
                    {
                        this.DescriptionLabel.Content = "血圧計の開始/停止を押して測定を開始して下さい。";
                    }
                    else if (Blink == 3)
                    {
                        this.DescriptionLabel.Content = "測定中は会話せず静かにしていてください。";
                    }
                    else if (Blink == 4)
                    {
                        this.DescriptionLabel.Content = "AVIは大動脈含む全身的な血行動態を示す指標です。";
                    }
                    else if (Blink == 5)
                    {
                        this.DescriptionLabel.Content = "APIは上腕動脈の硬さを示す指標です。";
                    }
                    else
                    {
                        Blink = 0;
                    }

                    Blink = (Blink + 1) % 6;

                }

            };
            _timer.Start(); // ← これで　Interval　幅でハンドラーが実行される

        }

        //*********************************************
        // ＩＤ　選択画面へ
        //*********************************************
        private void ID_Button_Click(object sender, RoutedEventArgs e)
        {
            //画面を表示する（Stack[1]　に　ID選択ボタンが選択されたぞ、という情報を渡す）
            if (groupPageList != null)
            {
                groupPageList.SetRootSequence(1, 0);
            }
        }

        //*********************************************
        // グラフ更新
        //*********************************************
        private async void ChangeAsync() {

            // グラフ更新中ウィンドウの表示
            if (groupPageList != null) {
                groupPageList.ShowLoadingWindowAsync();
            }

            // ローディングウィンドウのアニメーションを終わらせるまで待つ
            await Task.Delay(380);

            bool bRes = false;
            await Task.Run(()=> {

                if (groupPageList != null) {

                    bRes = groupPageList.rootSelectCurrViewData.SetAVE_2000PLUS_Data(groupPageList.rootResult_DataOwner.GetItem(groupPageList.rootSelectCurrViewData.curr_ID.ServerPrimaryKey), groupPageList.rootSelectCurrViewData.listlimit);
                    if (bRes) {

                        while (true) {

                            if (groupPageList.rootSelectCurrViewData.GetSetAVE_2000PLUS_DataComplete()) {

                                groupPageList.rootSelectCurrViewData.OutputTrend();

                                groupPageList.rootSelectCurrViewData.PrintInit();

                                if (groupPageList.rootSelectCurrViewData.curr_DataView.Status != 1) {

                                    // ローディングウィンドウ終了
                                    groupPageList.CloseLoadingWindowAsync();
                                    Dispatcher.Invoke(() => {

                                        string message = string.Format("測定履歴がありません。測定後ご確認ください。");

                                        WpfMessageBox.Show("確認", message, MessageBoxButton.OK, MessageBoxImage.Warning);
                                    });

                                    groupPageList.SetRootSequence(0, 0);

                                    // 未測定のゲストの可能性があるためrootSelectCurrViewDataクリア
                                    groupPageList.rootSelectCurrViewData.Clear();

                                    return;

                                }

                                // ローディングウィンドウ終了
                                groupPageList.CloseLoadingWindowAsync();

                                //画面を表示する（Stack[2]　に　トレンド結果が選択されたぞ、という情報を渡す）
                                groupPageList.SetRootSequence(2, 0);

                                break;
                            }
                            else {
                                System.Threading.Thread.Sleep(10);
                            }
                        }

                    } else {
                        // ローディングウィンドウ終了
                        groupPageList.CloseLoadingWindowAsync();
                        Dispatcher.Invoke(() => {

                            string message = string.Format("測定履歴がありません。測定後ご確認ください。");

                            WpfMessageBox.Show("確認", message, MessageBoxButton.OK, MessageBoxImage.Warning);
                        });


                    }

                }

            });

        }

        //*********************************************
        // グラフ更新
        //*********************************************
        private void DispChange_Click(object sender, RoutedEventArgs e)
        {
            ChangeAsync();
        }


        //*********************************************
        // 戻る（ホームボタンを押したぞ）
        //*********************************************
        private void HOME_button_Click(object sender, RoutedEventArgs e)
        {
            if (groupPageList != null)
            {
                //画面を表示する（Stack[0]　にボタンが選択されたぞ、という情報を渡す）
                groupPageList.SetRootSequence(0, 0);

                // 未測定のゲストの可能性があるためrootSelectCurrViewDataクリア
                groupPageList.rootSelectCurrViewData.Clear();
            }

        }

        private void Button_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            //イベントの記憶
            e.Handled = true;
            //イベントを保有する権利の取得
            e.TouchDevice.Capture((IInputElement)sender);

            //押下したObjectの取得
            RippleButton button = (RippleButton)sender;

            //イベントの取得
            RoutedEventArgs args = new RoutedEventArgs(ButtonBase.ClickEvent);

            //イベントの実行
            button.RaiseEvent(args);

        }


        /// <summary>
        /// 値を読み込んだものにして描画変更
        /// </summary>
        public override void Init()
        {
            base.Init();

            //ゲスト測定可能かどうか
            Dispatcher.Invoke(() => {

                if (groupPageList.rootSelectCurrViewData.curr_DeviceSetting != null)
                {
                    if(groupPageList.rootSelectCurrViewData.curr_DeviceSetting.GuestMeasurementOnlyMode)
                    {
                        this.ID_Button.Visibility = Visibility.Collapsed;
                        this.History_Button.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        this.ID_Button.Visibility = Visibility.Visible;
                        this.History_Button.Visibility = Visibility.Visible;
                    }
                }

            });

            //ファイル整理
            Support.pasesa_file_delete();

            if (File.Exists(@"C:\PASESA3\Report\Report_Doctor.pdf") == true)
            {
                //削除処理を試みる
                try
                {
                    Support.DeleteFile(@"C:\PASESA3\Report\Report_Doctor.pdf");
                }
                //エラーなら内容を表示
                catch
                {
                    string message = string.Format("医師向けPDFレポートが開かれており削除できません。結果表示が正常に表示できない可能性があります。PDFレポートを閉じてから測定ください。");
                    WpfMessageBox.Show("警告", message, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            if (File.Exists(@"C:\PASESA3\Report\Report_Patient.pdf") == true)
            {
                //削除処理を試みる
                try
                {
                    Support.DeleteFile(@"C:\PASESA3\Report\Report_Patient.pdf");
                }
                //エラーなら内容を表示
                catch
                {
                    string message = string.Format("一般向けPDFレポートが開かれており削除できません。結果表示が正常に表示できない可能性があります。PDFレポートを閉じてから測定ください。");
                    WpfMessageBox.Show("警告", message, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }

            // 点滅開始
            lock (BlinkLock)
            {
                Blink = 0;
            }


        }

    }
}
