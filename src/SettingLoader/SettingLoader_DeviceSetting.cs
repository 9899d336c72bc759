/*
 * Keeps one static DeviceSetting that GetInstance hands out; Load and RawLoad replace it from a
 * file, while Save and RawSave write a caller-supplied object. Save and Load use Rijndael with a
 * key and IV derived from CKEY, and the Raw variants use plain UTF-8 XML. Every path is the result
 * of PASESA.Support.CreateDir() with the given path appended. Failures are caught and reported as
 * false, and a failed load resets the shared object to defaults.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace SettingLoader
{
    internal class SettingLoader_DeviceSetting : SettingLoader_Base
    {
        /// <summary>
        /// このクラスのインスタンスを返す。
        /// </summary>
        /// <returns></returns>
        public static PASESA.DeviceSetting GetInstance()
        {
            // Returns the shared reference itself, so a later Load or RawLoad that assigns a new
            // object is not seen by callers still holding the old one.
            return BaseDeviceSetting;
        }
        public SettingLoader_DeviceSetting() : base()
        {
        }

        public static bool RawSave(string path, PASESA.DeviceSetting src)
        {
            string ps = path;
            // Plain string concatenation with no separator added, computed before the null check.
            ps = PASESA.Support.CreateDir() + path;
            //出力するSettingデータのポインタがNULLの場合は起動時の状態なので、出力する必要がない。
            if (src == null)
            {
                // Returns the same false as a failed write, so callers cannot tell the two cases
                // apart.
                return false;
            }

            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(PASESA.DeviceSetting));
                // XMLファイルに保存する
                using (StreamWriter sw = new StreamWriter(ps, false, Encoding.UTF8))
                {
                    // Encoding.UTF8 writes a byte order mark, which RawLoad's StreamReader still
                    // detects by default.
                    xmlSerializer.Serialize(sw, src);
                }
                return true;
            }
            catch
            {
            }
            return false;
        }

        public static bool Save(string key, string path, PASESA.DeviceSetting src)
        {
            //ファイルパスの生成
            string ps = path;
            ps = PASESA.Support.CreateDir() + path;

            //キーの確認
            if (key != CAKEY)
            {
                return false;
            }

            //出力するSettingデータのポインタがNULLの場合は起動時の状態なので、出力する必要がない。
            if (src == null)
            {
                return false;
            }

            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(PASESA.DeviceSetting));
                using (SymmetricAlgorithm cryptAlgorithm = new RijndaelManaged())
                {
                    byte[] bKey;
                    byte[] bIv;

                    //暗号化のキー・暗号化のiV値を生成(Rijndael)
                    GenerateKeyFromPassword(CKEY, cryptAlgorithm.KeySize, out bKey, cryptAlgorithm.BlockSize, out bIv);
                    cryptAlgorithm.Key = bKey;
                    cryptAlgorithm.IV = bIv;
                    ICryptoTransform encryptor = cryptAlgorithm.CreateEncryptor();
                    // FileMode.Create truncates any existing file at this path.
                    using (FileStream fs = new FileStream(ps, FileMode.Create))
                    using (CryptoStream cs = new CryptoStream(fs, encryptor, CryptoStreamMode.Write))
                    {
                        // XML に変換して、暗号化してファイルに保存
                        xmlSerializer.Serialize(cs, src);
                    }
                }
                return true;
            }
            catch
            {
            }
            return false;

        }
        public static bool RawLoad(string path)
        {
            //ファイルパスの生成
            string ps = path;
            ps = PASESA.Support.CreateDir() + path;

            //暗号化されていないSettingファイルを取得する
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(PASESA.DeviceSetting));
                using (StreamReader sr = new StreamReader(ps, new UTF8Encoding(false)))
                {
                    //読み込んだ際にPointerを初期化して、内容をゼロにしておく
                    BaseDeviceSetting = null;
                    BaseDeviceSetting = new PASESA.DeviceSetting();
                    BaseDeviceSetting = (PASESA.DeviceSetting)xmlSerializer.Deserialize(sr);
                }
                return true;
            }
            catch
            {
                //読み込み失敗の場合は、初期化しておく
                BaseDeviceSetting = new PASESA.DeviceSetting();
                // A missing file or bad XML leaves GetInstance returning a fresh DeviceSetting
                // with these four strings set empty.
                BaseDeviceSetting.HospitalName = "";
                BaseDeviceSetting.DepartmentName = "";
                BaseDeviceSetting.DoctorName = "";
                BaseDeviceSetting.OriginalPasswordText = "";
            }
            return false;
        }
        public static bool Load(string path)
        {
            //ファイルパスの生成
            string ps = path;
            ps = PASESA.Support.CreateDir() + path;

            //暗号化されたSettingファイルを取得する(ver3.8までのもの)
            try
            {
                using (SymmetricAlgorithm cryptAlgorithm = new RijndaelManaged())
                {
                    byte[] bKey;
                    byte[] bIv;
                    //暗号化のキー・暗号化のiV値を生成(Rijndael)
                    GenerateKeyFromPassword(CKEY, cryptAlgorithm.KeySize, out bKey, cryptAlgorithm.BlockSize, out bIv);
                    cryptAlgorithm.Key = bKey;
                    cryptAlgorithm.IV = bIv;
                    ICryptoTransform decryptor = cryptAlgorithm.CreateDecryptor();


                    // FileMode.Open throws when the file is absent. A wrong key, or a file that is
                    // not encrypted, fails in decryption or XML parsing, and both cases end in the
                    // catch.
                    using (FileStream fs = new FileStream(ps, FileMode.Open))
                    {
                        XmlSerializer xmlSerializer = new XmlSerializer(typeof(PASESA.DeviceSetting));
                        using (CryptoStream cs = new CryptoStream(fs, decryptor, CryptoStreamMode.Read))
                        {
                            //読み込んだ際にPointerを初期化して、内容をゼロにしておく
                            BaseDeviceSetting = null;
                            BaseDeviceSetting = new PASESA.DeviceSetting();
                            // The CryptoStream decrypts as the serializer reads, so no plaintext
                            // copy is kept.
                            BaseDeviceSetting = (PASESA.DeviceSetting)xmlSerializer.Deserialize(cs);
                        }
                    }
                }
                return true;
            }
            catch
            {
                //読み込み失敗の場合は、初期化しておく
                BaseDeviceSetting = new PASESA.DeviceSetting();
                BaseDeviceSetting.HospitalName = "";
                BaseDeviceSetting.DepartmentName = "";
                BaseDeviceSetting.DoctorName = "";
                BaseDeviceSetting.OriginalPasswordText = "";
            }

            return false;
        }

        /// <summary>
        /// Initialized at type load, so GetInstance returns a non-null object before any load has
        /// run.
        /// </summary>
        private static PASESA.DeviceSetting BaseDeviceSetting = new PASESA.DeviceSetting();
    }
}
