/*
 * Holds the pages of one group under a root scenario and tracks which page of the group is
 * current. Sequence changes, announcement text and page switches are forwarded to that root
 * scenario. The constructor caches the root's view data, ID owner and result owner. The loading
 * window and root scenario are static, so every instance shares whatever the latest constructor
 * stored. Pages are appended with AddPage, and their list position is the index used by
 * SetSequenceAuto and Disp. A separate extension method deep-copies an object by serializing it to
 * memory with BinaryFormatter and reading it back.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using PASESA;

namespace SYLADEX
{
    #region Group Page List

    /// <summary>
    /// パレット一覧
    /// </summary>
    public class GroupPageList : PageQualatra, IDisposable
    {
        /// <summary>
        /// Set once Dispose(bool) has run, so any later call does nothing.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// ローディング画面
        /// </summary>
        public static WpfLoading loadPage;

        /// <summary>
        /// ルートシナリオ
        /// </summary>
        public static ScenarioOwner rootScenario;

        /// <summary>
        /// ルートセレクトデータ
        /// </summary>
        public PASESA_ViewModel rootSelectCurrViewData;

        /// <summary>
        /// ルートID_DataOwner
        /// </summary>
        public ID_DataOwner rootID_DataOwner;

        /// <summary>
        /// ルートResult_DataOwner
        /// </summary>
        public Result_DataOwner rootResult_DataOwner;

        /// <summary>
        /// list上限
        /// </summary>
        public uint list_limit = 5000;

        /// <summary>
        /// パレット一覧
        /// </summary>
        public List<PageQualatra> Pages;

        /// <summary>
        /// ルートノードページ番号
        /// </summary>
        int g_rootPageNo;

        /// <summary>
        /// 表示用のカレントシーケンス
        /// </summary>
        private int g_sequence;

        /// <summary>
        /// シーケンスのロックオブジェクト
        /// </summary>
        private readonly object sequenceLock = new object();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="root"></param>
        /// <param name="rootPageNo"></param>
        public GroupPageList(ScenarioOwner root, int rootPageNo, WpfLoading loadding)
        {
            // These two fields are static, so each new instance overwrites them for all instances,
            // including ones already built.
            loadPage = loadding;
            rootScenario = root;
            rootSelectCurrViewData = root.SelectCurrViewData;
            rootID_DataOwner = root.ID_DataOw;
            rootResult_DataOwner = root.Result_DataOw;
            g_rootPageNo = rootPageNo;
            // A new group starts at its first page.
            g_sequence = 0;
            Pages = new List<PageQualatra>();
        }

        /// <summary>
        /// Disposeパターンの設定
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Managed cleanup runs only when disposing is true: the shared root scenario is
                // disposed first, then the view data is cleared, then every page is disposed.
                if (disposing)
                {
                    // Because rootScenario is static, disposing any one instance disposes the
                    // scenario that every other instance forwards to.
                    rootScenario.Dispose();
                    rootSelectCurrViewData.Clear();
                    //List<PageQualatra>をDispose
                    foreach (var item in Pages)
                    {
                        //PageCavをDispose
                        item.Dispose();
                    }
                }

                // The flag is set even when disposing is false, so cleanup cannot run later for
                // this instance.
                disposedValue = true;
            }
        }

        /// <summary>
        /// Disposeパターンの設定
        /// </summary>
        public void Dispose()
        {
            // このコードを変更しないでください。クリーンアップ コードを 'Dispose(bool disposing)' メソッドに記述します
            Dispose(disposing: true);
        }

        /// <summary>
        /// ローディング画面表示（非同期で呼び出し元へ戻す）
        /// </summary>
        public async void ShowLoadingWindowAsync()
        {
            // The work is queued to the thread pool and then marshalled back onto the UI
            // dispatcher; as an async void method, the caller gets control back at once and cannot
            // await the window actually appearing.
            await Task.Run(() =>
            {
                //並列処理で描画処理
                Dispatcher.Invoke(() =>
                {
                    // loadPage is static and comes straight from the constructor argument, so it
                    // may be null; in that case nothing is shown.
                    if (loadPage != null)
                    {
                        loadPage.ExShow();
                    }
                });
            });
        }

        /// <summary>
        /// ローディング画面クローズ（非同期で呼び出し元へ戻す）
        /// </summary>
        public async void CloseLoadingWindowAsync()
        {
            await Task.Run(() =>
            {
                //並列処理で描画処理
                Dispatcher.Invoke(() =>
                {
                    if (loadPage != null)
                    {
                        loadPage.ExClose();
                    }
                });
            });
        }

        /// <summary>
        /// Csv出力制御
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool OutPutCsv(string path)
        {
            // With no result owner there is nothing to export, so the method reports failure.
            if (rootResult_DataOwner == null)
            {
                return false;
            }
            var Ucount = rootResult_DataOwner.GetItemUserCount();
            // Reads each user index from 0 up to the count minus one; the method returns false on
            // every path.
            for (int i = 0; i < Ucount; i++)
            {
                rootResult_DataOwner.GetItemUserIndex(i);
            }
            return false;
        }

        /// <summary>
        /// 各レベルのPage属性を設定する。
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        public void AddPage(PageQualatra src)
        {
            // No null or duplicate check; each page's position in the list becomes its sequence
            // index.
            Pages.Add(src);
        }

        /// <summary>
        /// シーケンス制御位置
        /// </summary>
        public void Init()
        {
            // Resets to the first page without telling the root scenario.
            g_sequence = 0;
        }

        /// <summary>
        /// 現在シーケンス設定
        /// </summary>
        /// <param name="sequence"></param>
        public void SetSequence(int sequence)
        {
            // Only the field write is locked; the call to the root scenario runs outside the lock.
            lock (sequenceLock)
            {
                g_sequence = sequence;
            }
            // Forwards this group's own root page number with the chosen child position, and 0 as
            // the third argument.
            rootScenario.SetRootSequence(g_rootPageNo, sequence, 0);
        }

        /// <summary>
        /// 現在シーケンス加算設定
        /// </summary>
        public void SetSequenceAuto()
        {
            if (Pages == null)
            {
                return;
            }

            int index;

            lock (sequenceLock)
            {
                index = g_sequence;  // 現在のシーケンスを取得

                // Example: with 3 pages and g_sequence 2, index becomes 3, and since 3 <= 3 it
                // wraps to 0. With an empty list the result is always 0.
                index++;

                // パレットのページ数を超えた場合は0に戻す
                if (Pages.Count <= index)
                {
                    index = 0;
                }

                // インデックスを更新
                g_sequence = index;
            }

            // シーケンスを設定
            rootScenario.SetRootSequence(g_rootPageNo, index, 0);
        }


        /// <summary>
        /// 現在シーケンス設定
        /// </summary>
        /// <param name="sequence"></param>
        /// <param name="children_sequence"></param>
        public void SetRootSequence(int sequence, int children_sequence)
        {
            // Moving to sequence 0 clears the announcement text and hides it.
            if (sequence == 0)
            {
                AnnounceChange("", false);
            }

            // Example: with g_rootPageNo 2, SetRootSequence(2, 4) stores 4, while
            // SetRootSequence(1, 4) stores 0.
            lock (sequenceLock)
            {
                // The local counter takes the requested page when it is this group's own, and
                // restarts at 0 when another group is shown.
                g_sequence = (sequence == g_rootPageNo) ? children_sequence : 0;
            }


            // Requests the loading window to close without waiting for it.
            this.CloseLoadingWindowAsync();

            // Unlike SetSequence, the caller's sequence is passed through as given rather than
            // this group's root page number.
            rootScenario.SetRootSequence(sequence, children_sequence, 0);
        }

        /// <summary>
        /// グループシーケンス文字列変更通知
        /// </summary>
        /// <param name="src"></param>
        /// <param name="Visibility"></param>
        public void AnnounceChange(string src, bool Visibility)
        {
            rootScenario.AnnounceChange(src, Visibility);
        }

        /// <summary>
        /// 現在シーケンス固定表示
        /// </summary>
        /// <param name="sequence_no"></param>
        /// <param name="op_param"></param>
        public void Disp(int sequence_no, int op_param)
        {
            // -1 means no page, and indices at or past Pages.Count are ignored without error.
            if (sequence_no != -1 && Pages.Count > sequence_no)
            {
                ChangePage(Pages[sequence_no], op_param);
            }
        }

        /// <summary>
        /// 現在シーケンス取得
        /// </summary>
        /// <returns></returns>
        private int GetSequence()
        {
            int sequence;
            // Reads under the same lock the writers use, so a value set on another thread is read
            // whole.
            lock (sequenceLock)
            {
                sequence = g_sequence;
            }
            return sequence;
        }

        /// <summary>
        /// ページ切り替え
        /// </summary>
        /// <param name="src"></param>
        /// <param name="op_param"></param>
        private void ChangePage(PageQualatra src, int op_param)
        {
            // Any exception from the root scenario's page switch is swallowed, so Disp returns
            // normally even if the switch failed.
            try
            {
                rootScenario.ChangePage(src, op_param);
            }
            catch { }

        }
    }
    #endregion
    /// <summary>
    /// DeepCopy用
    /// </summary>
    static class DeepCopySupport
    {
        /// <summary>
        /// Extension on any object: the whole object graph is serialized into memory and read back
        /// as a new graph, which is returned as object for the caller to cast. Types in the graph
        /// that are not serializable make Serialize throw.
        /// </summary>
        public static object DeepCopy(this object target)
        {
            object result;

            using (var memoryStream = new MemoryStream())
            {
                var formatter
                    = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                formatter.Serialize(memoryStream, target);
                // Rewinds the stream so deserialization reads from the first byte written.
                memoryStream.Position = 0;
                result = formatter.Deserialize(memoryStream);
            }

            return result;
        }
    }
}
