/*
 * Holds the shared constants and static crypto helpers that the setting loaders build on. One
 * helper serializes a DataSet to XML and writes it through a Rijndael encrypting stream. The other
 * derives a key and an IV from a password using PBKDF2 (Rfc2898DeriveBytes). A subclass passes
 * CKEY to GenerateKeyFromPassword, sets the resulting bytes on its own Rijndael instance, and then
 * encrypts or decrypts the file.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

using System;
using System.Data;

namespace SettingLoader
{
    public class SettingLoader_Base
    {
        /// <summary>
        /// Save in the derived loader compares its key argument with this value and refuses to
        /// write on any mismatch.
        /// </summary>
        public const string CAKEY = "ACCESS_KEY_PLACEHOLDER";
        /// <summary>
        /// Password that both Save and Load hand to GenerateKeyFromPassword; changing it makes
        /// every file already written by Save undecryptable by Load.
        /// </summary>
        protected const string CKEY = "CRYPT_KEY_PLACEHOLDER";

        public SettingLoader_Base()
        {
        }


        /// <summary>
        /// The key and IV lengths must be ones Rijndael accepts. The CryptoStream is disposed
        /// before the FileStream, which writes the final padded block before the file closes, and
        /// FileMode.Create overwrites any existing file.
        /// </summary>
        protected static void Encrypt(string filePath, DataSet ds, Byte[] key, Byte[] IV)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(DataSet));
            using (SymmetricAlgorithm cryptAlgorithm = new RijndaelManaged())
            {
                ICryptoTransform encryptor = cryptAlgorithm.CreateEncryptor(key, IV);
                using (FileStream fs = new FileStream(filePath, FileMode.Create))
                using (CryptoStream cs = new CryptoStream(fs, encryptor, CryptoStreamMode.Write))
                {
                    // XML に変換して、暗号化してファイルに保存
                    xmlSerializer.Serialize(cs, ds);
                }
            }
        }
        /// <summary>
        /// 指定したパスワードからキーや iv (salt) のバイト配列を取得する
        /// </summary>
        /// <param name="password">パスワード</param>
        /// <param name="keySize">キーのサイズ(ビット)</param>
        /// <param name="key">キー (out)</param>
        /// <param name="blockSize">ブロックサイズ(ビット)</param>
        /// <param name="iv">iv / salt (out)</param>
        protected static void GenerateKeyFromPassword(string password, int keySize, out byte[] key, int blockSize, out byte[] iv)
        {
            // The fixed salt makes the same password always yield the same key and IV, which is
            // what lets separate Save and Load calls agree.
            byte[] salt = System.Text.Encoding.UTF8.GetBytes("SALT_PLACEHOLDER");

            var spec = new Rfc2898DeriveBytes(password, salt);
            spec.IterationCount = 1000;
            // GetBytes continues one output stream, so the IV is the bytes that follow the key.
            // With RijndaelManaged defaults (KeySize 256, BlockSize 128), the key is bytes 0–31
            // and the IV is bytes 32–47.
            key = spec.GetBytes(keySize / 8);
            iv = spec.GetBytes(blockSize / 8);
        }
    }
}
