using System.IO;
using Xunit;
using PASESA;

// 設定ローダーは静的な状態を持つため、テストは順に実行する
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PASESA.Tests
{
    /// <summary>
    /// テストが作るプログラムフォルダ内のデータを前後で消す
    /// </summary>
    public static class TestFolder
    {
        public static void Clean()
        {
            Support.DeleteDir(Support.CreateDir("DATA"));
            Support.DeleteFile(Support.CreateRelativePath("DeviceSetting.bin"));
            Support.pasesa_file_delete();
        }
    }
}
