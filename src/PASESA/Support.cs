using System;
using System.IO;

namespace PASESA
{
    /// <summary>
    /// プログラムフォルダとファイル操作の共通処理
    /// </summary>
    public static class Support
    {
        /// <summary>
        /// 結果表示のたびに作り直す画像とレポート
        /// </summary>
        private static readonly string[] pasesa_files =
        {
            "Trend1.png", "Trend2.png", "Trend3.png", "Trend4.png", "Trend5.png", "Trend.png",
            "Main.png", "Speed.png", "Wave.png", "BPlevel.png", "AVIlevel.png", "APIlevel.png",
            "Report\\Report_Doctor.pdf", "Report\\Report_Patient.pdf",
        };

        /// <summary>
        /// プログラムのフォルダ（末尾に区切り文字付き）
        /// </summary>
        public static string CreateDir()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            if (!dir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                dir += Path.DirectorySeparatorChar;
            }
            return dir;
        }

        /// <summary>
        /// プログラムのフォルダ下にフォルダを作成して返す（末尾に区切り文字付き）
        /// </summary>
        public static string CreateDir(string sub)
        {
            string dir = Path.Combine(CreateDir(), sub.Replace('\\', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(dir);
            return dir.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// プログラムのフォルダからのパス
        /// </summary>
        public static string CreateRelativePath(string name)
        {
            return CreateDir() + name;
        }

        public static void DeleteFile(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        public static void DeleteDir(string path)
        {
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }

        /// <summary>
        /// フォルダをサブフォルダごとコピーする（失敗時はfalse）
        /// </summary>
        public static bool ViewDirectoryCopy(string src, string dst)
        {
            try
            {
                Directory.CreateDirectory(dst);
                foreach (string file in Directory.GetFiles(src))
                {
                    File.Copy(file, Path.Combine(dst, Path.GetFileName(file)), true);
                }
                foreach (string dir in Directory.GetDirectories(src))
                {
                    if (!ViewDirectoryCopy(dir, Path.Combine(dst, Path.GetFileName(dir))))
                    {
                        return false;
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 前回の結果画像とレポートを削除する（開かれているファイルは残す）
        /// </summary>
        public static void pasesa_file_delete()
        {
            foreach (string name in pasesa_files)
            {
                try
                {
                    DeleteFile(CreateRelativePath(name.Replace('\\', Path.DirectorySeparatorChar)));
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 工場出荷ログ用の端末情報
        /// </summary>
        public static class EnvInfo
        {
            public static string MachineName { get { return Environment.MachineName; } }
            public static string OSVersion { get { return Environment.OSVersion.ToString(); } }
            public static string CLRVersion { get { return Environment.Version.ToString(); } }
            public static string ProgramFolder { get { return CreateDir(); } }
        }
    }
}
