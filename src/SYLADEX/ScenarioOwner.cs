using System;
using System.Collections.Generic;
using System.Windows;
using PASESA;

namespace SYLADEX
{
    /// <summary>
    /// ルートシナリオ（グループとページの切り替え）
    /// </summary>
    public class ScenarioOwner : IDisposable
    {
        private bool disposedValue;

        /// <summary>
        /// 画面を表示するウィンドウ
        /// </summary>
        private readonly MainWindow mainWindow;

        /// <summary>
        /// 選択中のデータ
        /// </summary>
        public PASESA_ViewModel SelectCurrViewData;

        public ID_DataOwner ID_DataOw;

        public Result_DataOwner Result_DataOw;

        /// <summary>
        /// ローディング画面
        /// </summary>
        private WpfLoading loading;

        /// <summary>
        /// グループ一覧（0:トップ,1:ID,2:結果,3:管理）
        /// </summary>
        private readonly List<GroupPageList> groups = new List<GroupPageList>();

        /// <summary>
        /// 測定装置からの受信
        /// </summary>
        private DeviceReceiver deviceReceiver;

        public ScenarioOwner(MainWindow owner)
        {
            mainWindow = owner;
            SelectCurrViewData = new PASESA_ViewModel(0);
            ID_DataOw = new ID_DataOwner();
            ID_DataOw.LoadAll();
            Result_DataOw = new Result_DataOwner();
            Result_DataOw.LoadAll();
            loading = new WpfLoading();

            for (int group = 0; group < 4; group++)
            {
                groups.Add(new GroupPageList(this, group, loading));
            }
            groups[0].AddPage(new INIT_Topmenu(groups[0]));
            groups[1].AddPage(new ID_Searchmenu(groups[1]));
            groups[1].AddPage(new ID_Regimenu(groups[1]));
            groups[2].AddPage(new RESULT_Topmenu(groups[2]));
            groups[2].AddPage(new RESULT_TrendGraphMenu(groups[2]));
            groups[2].AddPage(new RESULT_HistoryListMenu(groups[2]));
            groups[2].AddPage(new RESULT_PulseGraphMenu(groups[2]));
            groups[3].AddPage(new ADMIN_HostRegimenu(groups[3]));
            groups[3].AddPage(new ADMIN_CSVmenu(groups[3]));
            groups[3].AddPage(new ADMIN_Factory(groups[3]));

            StartDeviceReceiver();
        }

        /// <summary>
        /// 測定装置の受信を開始する
        /// </summary>
        private void StartDeviceReceiver()
        {
            deviceReceiver = new DeviceReceiver(DeviceReceived);
            try
            {
                deviceReceiver.Start();
            }
            catch (Exception)
            {
                string message = string.Format("測定装置のポート（{0}）を開けません。測定結果を受信できません。", DeviceReceiver.PortName);
                WpfMessageBox.Show("警告", message, MessageBoxButton.OK, PASESA.MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// 測定を受信した（受信スレッドで実行）：選択中のIDで保存し、結果画面を表示して、設定に従いPDF出力と印刷を行う
        /// </summary>
        private void DeviceReceived(RawData raw)
        {
            if (DeviceReceiver.Store(Result_DataOw, SelectCurrViewData, raw) != 0)
            {
                mainWindow.Dispatcher.Invoke(() =>
                {
                    WpfMessageBox.Show("エラー", "測定結果を保存できませんでした。", MessageBoxButton.OK, PASESA.MessageBoxImage.Error);
                });
                return;
            }

            // INIT_Topmenu.ChangeAsync と同じ手順で結果画面へ
            groups[0].ShowLoadingWindowAsync();
            if (!SelectCurrViewData.SetAVE_2000PLUS_Data(Result_DataOw.GetItem(SelectCurrViewData.curr_ID.ServerPrimaryKey), SelectCurrViewData.listlimit))
            {
                groups[0].CloseLoadingWindowAsync();
                mainWindow.Dispatcher.Invoke(() =>
                {
                    WpfMessageBox.Show("エラー", "測定結果を表示できませんでした。", MessageBoxButton.OK, PASESA.MessageBoxImage.Error);
                });
                return;
            }
            while (!SelectCurrViewData.GetSetAVE_2000PLUS_DataComplete())
            {
                System.Threading.Thread.Sleep(10);
            }
            SelectCurrViewData.OutputTrend();
            SelectCurrViewData.PrintInit();
            groups[0].CloseLoadingWindowAsync();
            SetRootSequence(2, 0, 0);

            if (SelectCurrViewData.PDF_ReportEnable)
            {
                SelectCurrViewData.PrintDocPDF();
            }
            if (SelectCurrViewData.AutoPrintDoctor)
            {
                SelectCurrViewData.Print();
            }
            if (SelectCurrViewData.AutoPrintPeople)
            {
                SelectCurrViewData.PrintUser();
            }
        }

        /// <summary>
        /// グループとページを表示する（UIスレッドで実行）
        /// </summary>
        public void SetRootSequence(int group, int page, int op_param)
        {
            mainWindow.Dispatcher.Invoke(() =>
            {
                if (0 <= group && group < groups.Count)
                {
                    groups[group].Disp(page, op_param);
                }
            });
        }

        /// <summary>
        /// お知らせ文字列の表示・非表示
        /// </summary>
        public void AnnounceChange(string src, bool Visibility)
        {
            mainWindow.Dispatcher.Invoke(() =>
            {
                mainWindow.AnnounceText.Text = src;
                mainWindow.AnnounceText.Visibility = Visibility ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            });
        }

        /// <summary>
        /// ページ切り替え
        /// </summary>
        public void ChangePage(PageQualatra src, int op_param)
        {
            src.print(op_param);
            src.Init();
            mainWindow.MainFrame.Content = src;
        }

        public void Dispose()
        {
            if (disposedValue)
            {
                return;
            }
            disposedValue = true;
            if (deviceReceiver != null)
            {
                deviceReceiver.Dispose();
                deviceReceiver = null;
            }
            foreach (GroupPageList group in groups)
            {
                group.Dispose();
            }
            groups.Clear();
            if (loading != null)
            {
                loading.ExClose();
                loading.Close();
                loading = null;
            }
        }
    }
}
