/*
 * Loads and saves one Result_Datas item file in DATA\RESULT and keeps the last item loaded in a
 * static field returned by GetInstance. SettingLoader_Result_Collector.RecoveryCache calls Load
 * for each file and reads GetInstance straight after, so no other load may come between the two
 * calls. Save and RawSave write encrypted or plain XML. Load and RawLoad retry up to three times,
 * log each failure, and return false only after the last attempt.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Xml.Linq;     //XDocument
using System.Xml;
using SYLADEX;
using PASESA;

namespace SettingLoader
{
    internal class SettingLoader_Result_Datas : SettingLoader_Base
    {
        // Settingsファイルを格納するディレクトリ名を定義します。
        private static string basedir = "DATA\\RESULT";

        // データの実体となるクラスのインスタンスを初期化します。
        static Result_Datas BaseResult_Datas = new Result_Datas();

        // コンストラクタはpublicにします。staticではありません。
        public SettingLoader_Result_Datas()
        {
            // なし。
        }

        // データの実体のインスタンスを取得できるようにします。
        public static Result_Datas GetInstance()
        {
            // 実体を返します。
            return BaseResult_Datas;
        }

        /// <summary>
        /// Writes plain UTF-8 XML with a byte order mark, overwriting any file of that name. Null
        /// is rejected first.
        /// </summary>
        public static bool RawSave(string path, Result_Datas src)
        {
            // 指定したファイルのパスを取得します。
            string savepath = path;
            // Settingsファイルが格納されているディレクトリを確認します。
            savepath = Support.CreateDir(basedir) + path;  //'--20200107
            if(src == null)
            {
                return false;
            }

            try
            {
                XmlSerializer seriaizer = new XmlSerializer(typeof(Result_Datas));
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
        public static bool Save(string key, string path, Result_Datas src)
        {
            // 指定したファイルのパスを取得します。
            string savepath = path;
            // Settingsファイルが格納されているディレクトリを確認します。
            savepath = Support.CreateDir(basedir) + path;  //'--20200107

            // A key other than CAKEY returns false before the file is created.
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

                XmlSerializer seriaizer = new XmlSerializer(typeof(Result_Datas));
                using (SymmetricAlgorithm sa = new RijndaelManaged())
                {
                    // The key and IV are derived the same way as in Load, so files saved here
                    // decrypt only while both use this call.
                    GenerateKeyFromPassword(CKEY, sa.KeySize, out bKey, sa.BlockSize, out bIv);

                    sa.Key = bKey;  //'--20200107
                    sa.IV = bIv;    //'--20200107
                    ICryptoTransform encryptor = sa.CreateEncryptor();

                    using (System.IO.FileStream sw = new System.IO.FileStream(savepath, System.IO.FileMode.Create))
                    {
                        // Closing the CryptoStream first writes its padded final block to the
                        // file.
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


            // Three immediate attempts are made. Any success returns at once, and each failure
            // appends one log line, so a persistent error writes three lines per call.
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    XmlSerializer seriaizer = new XmlSerializer(typeof(Result_Datas));

                    using (StreamReader sw = new StreamReader(loadpath, new System.Text.UTF8Encoding(false)))
                    {
                        // The shared field is reset only after the file opens. A deserialization
                        // failure leaves the empty new item there until a later attempt succeeds.
                        BaseResult_Datas = null;
                        BaseResult_Datas = new Result_Datas();

                        BaseResult_Datas = (Result_Datas)seriaizer.Deserialize(sw);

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
                        // A failed log write is ignored, and the loop goes on to the next attempt.
                        File.AppendAllText("C:\\QUASALIO\\err_log.txt", errwk);
                    }
                    catch
                    {
                    }

                    continue;
                }
            }

            // 一定回数試行しましたが、読み込みは失敗したため、falseで返します。

            return false;
        }

        // 暗号化したデータを読み込むLoadメソッドです。
        public static bool Load(string path)
        {
            string loadpath = path;
            // Settingsファイルが格納されているディレクトリを確認します。
            loadpath = Support.CreateDir(basedir) + loadpath;  //'--20200107

            // Each attempt builds a new algorithm, key, IV and decryptor, so a failed read does
            // not carry a half-used transform into the next try.
            for (int i = 0; i < 3; i++)
            {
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

                        // A missing file throws before the field is touched, keeping the previous
                        // item for that attempt.
                        using (System.IO.FileStream rd = new System.IO.FileStream(loadpath, System.IO.FileMode.Open))
                        {
                            XmlSerializer seriaizer = new XmlSerializer(typeof(Result_Datas));
                            using (CryptoStream cs = new CryptoStream(rd, decryptor, CryptoStreamMode.Read))
                            {
                                BaseResult_Datas = null;
                                BaseResult_Datas = new Result_Datas();
                                // A wrong key or corrupt data throws here and triggers the next
                                // attempt.
                                BaseResult_Datas = (Result_Datas)seriaizer.Deserialize(cs);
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

                    // After the third failure the loop ends and false is returned.
                    continue;
                }
            }

            // 一定回数試行しましたが、読み込みは失敗したため、falseで返します。
            return false;
        }

    } // internal class SettingLoader_Result_Datas : SettingLoader_Base
} // namespace SettingLoader
