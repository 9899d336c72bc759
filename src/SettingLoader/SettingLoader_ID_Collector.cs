/*
 * Keeps one shared ID_Collector in a static field and moves it between memory and disk.
 * RecoveryCache rebuilds it from the per-item files handled by SettingLoader_ID_Datas. Save, Load,
 * RawSave and RawLoad write or read the whole collector as encrypted or plain XML under DATA. Load
 * and RawLoad replace the static instance, so references taken earlier from GetInstance keep
 * pointing at the old object. The save and load methods turn exceptions inside their try blocks
 * into a false result.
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
    /// <summary>
    /// CAKEY, CKEY and GenerateKeyFromPassword are used unqualified below, so they come from
    /// SettingLoader_Base.
    /// </summary>
    internal class SettingLoader_ID_Collector : SettingLoader_Base
    {
        // Settingsファイルを格納するディレクトリ名を定義します。
        private static string basedir = "DATA";
        private static string base_childdir = "DATA\\ID";

        // データの実体となるクラスのCollectionを初期化します。
        static ID_Collector BaseID_Collector = new ID_Collector();

        // コンストラクタはpublicにします。staticではありません。
        public SettingLoader_ID_Collector()
        {
            // なし。
        }

        // データの実体のインスタンスを取得できるようにします。
        public static ID_Collector GetInstance()
        {
            // 実体を返します。
            return BaseID_Collector;
        }

        /// <summary>
        /// Counts the files in DATA\ID with the ID19V1BIN extension without opening any of them. An
        /// empty directory gives 0.
        /// </summary>
        public static uint GetIDBoxCnt()
        {
            uint cnt = 0;
            //  ディレクトリ内ファイル列挙 
            string dir = Support.CreateDir(base_childdir);
            IEnumerable<string> file_list;
            
            file_list = System.IO.Directory.EnumerateFiles(dir + "\\", "*.ID19V1BIN");
            foreach (string file in file_list)
            {
                cnt += 1;
            }

            return cnt;
        }

        public static ID_Collector RecoveryCache()
        {
            IEnumerable<string> file_list;
            
            file_list = System.IO.Directory.EnumerateFiles(Support.CreateDir(base_childdir) + "\\", "*.ID19V1BIN");
            // CloseList and Init run on the existing shared object before any file is read. That
            // same object is then refilled, so references obtained from GetInstance see the
            // rebuilt entries.
            BaseID_Collector.CloseList();
            BaseID_Collector.Init();
            foreach (string file in file_list)
            {
                // Only the file name is passed, because SettingLoader_ID_Datas prepends its own
                // DATA\ID directory. Each successful load leaves a newly deserialized object in
                // that loader's field, so every entry added is a distinct object. Files that fail
                // every attempt are skipped.
                if (SettingLoader_ID_Datas.Load(Path.GetFileName(file)))
                {
                    ID_Datas wk = SettingLoader_ID_Datas.GetInstance();
                    if (wk != null)
                    {
                        BaseID_Collector.Datas.Add(wk);
                    }
                }
            }

            return BaseID_Collector;
        }

        /// <summary>
        /// Writes the collector as plain UTF-8 XML with a byte order mark, overwriting any existing
        /// file. The path is appended to what Support.CreateDir returns, with no separator added
        /// here.
        /// </summary>
        public static bool RawSave(string path, ID_Collector src)
        {
            // 指定したファイルのパスを取得します。
            string savepath = path;

            // Settingsファイルが格納されているディレクトリを確認します。
            savepath = Support.CreateDir(basedir) + path;

            // A null source is refused before the file is created, so an existing file stays
            // untouched.
            if(src == null)
            {
                return false;
            }

            try
            {
                XmlSerializer seriaizer = new XmlSerializer(typeof(ID_Collector));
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
        public static bool Save(string key, string path, ID_Collector src)
        {
            // 指定したファイルのパスを取得します。
            string savepath = path;
            // Settingsファイルが格納されているディレクトリを確認します。
            savepath = Support.CreateDir(basedir) + path;  //'--20200107

            // Any key other than CAKEY returns false before the file is opened, so nothing is
            // overwritten.
            if (key != CAKEY)
            {
                return false;
            }

            if(src == null)
            {
                return false;
            }

            try
            {
                byte[] bKey;
                byte[] bIv;

                XmlSerializer seriaizer = new XmlSerializer(typeof(ID_Collector));
                using (SymmetricAlgorithm sa = new RijndaelManaged())
                {
                    // Key and IV are derived from CKEY at the algorithm's default sizes. Load
                    // makes the same call, so the two must stay in step for saved files to remain
                    // readable.
                    GenerateKeyFromPassword(CKEY, sa.KeySize, out bKey, sa.BlockSize, out bIv);

                    sa.Key = bKey;  //'--20200107
                    sa.IV = bIv;    //'--20200107
                    ICryptoTransform encryptor = sa.CreateEncryptor();

                    // FileMode.Create truncates an existing file. The inner using closes the
                    // CryptoStream before the FileStream, which writes the final padded block into
                    // the file.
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
                // Reads the plain XML that RawSave writes. The StreamReader detects the byte order
                // mark and skips it.
                XmlSerializer seriaizer = new XmlSerializer(typeof(ID_Collector));

                using (StreamReader sw = new StreamReader(loadpath, new System.Text.UTF8Encoding(false)))
                {
                    // The field is reset only after the file has opened. If deserialization then
                    // throws, the field is left holding this fresh empty ID_Collector rather than
                    // the earlier data.
                    BaseID_Collector = null;
                    BaseID_Collector = new ID_Collector();
                    BaseID_Collector = (ID_Collector)seriaizer.Deserialize(sw);

                }

                return true;
            }
            catch (Exception ex)
            {
                string errwk;
                // The entry is the current time and the exception message on one line. It is
                // appended, so the log grows with each failure.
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

                    // A missing file throws here, before the shared field is touched, so the
                    // current collector is kept.
                    using (System.IO.FileStream rd = new System.IO.FileStream(loadpath, System.IO.FileMode.Open))
                    {
                        XmlSerializer seriaizer = new XmlSerializer(typeof(ID_Collector));
                        using (CryptoStream cs = new CryptoStream(rd, decryptor, CryptoStreamMode.Read))
                        {
                            // As in RawLoad, a decryption or XML error after this point leaves an
                            // empty new collector in the field.
                            BaseID_Collector = null;
                            BaseID_Collector = new ID_Collector();
                            BaseID_Collector = (ID_Collector)seriaizer.Deserialize(cs);
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                string errwk;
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
        } // public static bool Load(string path)

    } // internal class SettingLoader_ID_Collector

} // namespace SettingLoader
