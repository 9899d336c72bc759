/*
 * Keeps one shared Result_Collector in a static field and moves it between memory and disk.
 * RecoveryCache rebuilds it from DATA\RESULT files loaded through SettingLoader_Result_Datas.
 * Save, Load, RawSave and RawLoad write or read the whole collector as encrypted or plain XML
 * under DATA. Loads replace the static instance, so earlier GetInstance results refer to the old
 * object. RawLoad logs its failures, but a failed Load returns false without writing to the error
 * log.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Xml.Linq;     //XDocument
using System.Xml;
using SYLADEX;
using PASESA;

namespace SettingLoader
{
    internal class SettingLoader_Result_Collector : SettingLoader_Base
    {
        // Settingsファイルを格納するディレクトリ名を定義します。
        private static string basedir = "DATA";
        private static string base_childdir = "DATA\\RESULT";

        // データの実体となるクラスのCollectionを初期化します。
        static Result_Collector BaseResult_Collector = new Result_Collector();

        // コンストラクタはpublicにします。staticではありません。
        public SettingLoader_Result_Collector()
        {
            // なし。
        }

        // データの実体のインスタンスを取得できるようにします。
        public static Result_Collector GetInstance()
        {
            // 実体を返します。
            return BaseResult_Collector;
        }

        /// <summary>
        /// Counts the DATA\RESULT files with the DATA19V1BIN extension without opening them, and
        /// gives 0 when there are none.
        /// </summary>
        public static uint GetResultBoxCnt()
        {

            uint cnt = 0;
            //  ディレクトリ内ファイル列挙 
            string dir = Support.CreateDir(base_childdir);
            IEnumerable<string> file_list;
            
            file_list = System.IO.Directory.EnumerateFiles(dir + "\\", "*.DATA19V1BIN");
            foreach (string file in file_list)
            {
                cnt += 1;
            }

            return cnt;
        }

        public static Result_Collector RecoveryCache()
        {
            IEnumerable<string> file_list;
            
            file_list = System.IO.Directory.EnumerateFiles(Support.CreateDir(base_childdir) + "\\", "*.DATA19V1BIN");
            // CloseList and Init run on the same shared object before any file is read. The object
            // is refilled in place, so earlier GetInstance references see the new entries.
            BaseResult_Collector.CloseList();
            BaseResult_Collector.Init();
            foreach (string file in file_list)
            {
                // The bare file name is passed because SettingLoader_Result_Datas prepends
                // DATA\RESULT itself. Files that fail all three load attempts are skipped.
                if (SettingLoader_Result_Datas.Load(Path.GetFileName(file)))
                {
                    Result_Datas wk = SettingLoader_Result_Datas.GetInstance();
                    if (wk != null)
                    {
                        // CloseList is called on each loaded item before it is added. The ID
                        // collector's rebuild has no such step.
                        wk.CloseList();

                        // Load places a newly deserialized object in the item loader's field each
                        // time, so each entry added here is a separate object.
                        BaseResult_Collector.Datas.Add(wk);
                    }
                }
            }

            return BaseResult_Collector;
        }

        /// <summary>
        /// Writes plain UTF-8 XML with a byte order mark, overwriting the target. The null check
        /// comes before the file is opened.
        /// </summary>
        public static bool RawSave(string path, Result_Collector src)
        {
            // 指定したファイルのパスを取得します。
            string savepath = path;
            
            // Settingsファイルが格納されているディレクトリを確認します。
            savepath = Support.CreateDir(basedir) + path;
            
            if (src == null)
            {
                return false;
            }

            try
            {
                XmlSerializer seriaizer = new XmlSerializer(typeof(Result_Collector));
                using (StreamWriter writer = new StreamWriter(savepath, false, System.Text.Encoding.UTF8))
                {
                    seriaizer.Serialize(writer, src);
                }

                return true;
            }
            catch
            {
                // 例外エラー
            }

            return false;
        }

        // 暗号化したデータのSaveメソッドです。
        // 引数はcaKeyと保存するファイル名、対象のデータの３つです。
        public static bool Save(string key, string path, Result_Collector src)
        {
            // 指定したファイルのパスを取得します。
            string savepath = path;
            // Settingsファイルが格納されているディレクトリを確認します。
            savepath = Support.CreateDir(basedir) + path;  //'--20200107

            // Only CAKEY is accepted. The check runs before the file is created, so a wrong key
            // leaves any existing file intact.
            if (key != CAKEY)
            {
                return false;
            }

            if (src == null)
            {
                return false;
            }

            try
            {
                byte[] bKey;
                byte[] bIv;

                XmlSerializer seriaizer = new XmlSerializer(typeof(Result_Collector));
                using (SymmetricAlgorithm sa = new RijndaelManaged())
                {
                    // Key and IV come from CKEY at the algorithm's default sizes, the same call
                    // Load makes.
                    GenerateKeyFromPassword(CKEY, sa.KeySize, out bKey, sa.BlockSize, out bIv);

                    sa.Key = bKey;  //'--20200107
                    sa.IV = bIv;    //'--20200107
                    ICryptoTransform encryptor = sa.CreateEncryptor();


                    // FileMode.Create truncates the old file. The inner using closes the
                    // CryptoStream first, so the final encrypted block is written before the file
                    // closes.
                    using (System.IO.FileStream sw = new System.IO.FileStream(savepath, System.IO.FileMode.Create))
                    {
                        using (CryptoStream cs = new CryptoStream(sw, encryptor, CryptoStreamMode.Write))
                        {
                                seriaizer.Serialize(cs, src);
                        }
                    }
                }

                return true;
            }
            catch
            {
            }


            return false;
        }

        // 暗号化していないデータを読み込むLoadメソッドです。
        // 戻り値は読込んだCollectionのデータの実体を示すクラスのインスタンスを返します。
        // 引数は読み込むファイル名です。
        public static bool RawLoad(string path)
        {

            string loadpath = path;
            // Settingsファイルが格納されているディレクトリを確認します。
            loadpath = Support.CreateDir(basedir) + loadpath;

            try
            {
                XmlSerializer seriaizer = new XmlSerializer(typeof(Result_Collector));

                // The reader detects the byte order mark that RawSave writes and skips it.
                using (StreamReader sw = new StreamReader(loadpath, new System.Text.UTF8Encoding(false)))
                {
                    // After the file opens, the field is reset to an empty collector. If
                    // deserialization throws, it stays empty instead of keeping the previous data.
                    BaseResult_Collector = null;
                    BaseResult_Collector = new Result_Collector();
                    BaseResult_Collector = (Result_Collector)seriaizer.Deserialize(sw);

                }

                return true;
            }
            catch (Exception ex)
            {
                string errwk;
                // The log line is the current time and the exception message, appended to the log
                // file.
                errwk = String.Format("{0}:{1}\r\n", DateTime.Now.ToString(), ex.Message);
                // ログが書けなくても、読み込みの失敗（false）として返す
                try
                {
                    File.AppendAllText("C:\\QUASALIO\\err_log.txt", errwk);
                }
                catch
                {
                }
            }

            return false;
        }

        // 暗号化したデータを読み込むLoadメソッドです。
        public static bool Load(string path)
        {
            string loadpath = path;
            // Settingsファイルが格納されているディレクトリを確認します。
            loadpath = Support.CreateDir(basedir) + path;  //'--20200107

            try
            {
                byte[] bKey;
                byte[] bIv;

                using (SymmetricAlgorithm sa = new RijndaelManaged())
                {
                    GenerateKeyFromPassword(CKEY, sa.KeySize, out bKey, sa.BlockSize, out bIv);

                    sa.Key = bKey;  //'--20200107
                    sa.IV = bIv;    //'--20200107
                    ICryptoTransform decryptor = sa.CreateDecryptor();

                    // A missing file throws here, before the shared field is changed.
                    using (System.IO.FileStream rd = new System.IO.FileStream(loadpath, System.IO.FileMode.Open))
                    {
                        XmlSerializer seriaizer = new XmlSerializer(typeof(Result_Collector));
                        using (CryptoStream cs = new CryptoStream(rd, decryptor, CryptoStreamMode.Read))
                        {
                            // Any error from this point on leaves an empty collector in the field.
                            BaseResult_Collector = null;
                            BaseResult_Collector = new Result_Collector();
                            BaseResult_Collector = (Result_Collector)seriaizer.Deserialize(cs);
                        }
                    }
                }

                return true;
            }
            catch (Exception) 
            {
            }

            // Every exception, including a wrong key or damaged data, ends as false with nothing
            // logged.
            return false;
        } // public static bool Load(string path)

    } // internal class SettingLoader_Result_Collector

} // namespace SettingLoader
