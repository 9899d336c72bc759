using System;
using System.IO;
using Xunit;
using PASESA;

namespace PASESA.Tests
{
    public class PdfReportTests : IDisposable
    {
        private static readonly string[] images = { "Trend.png", "Main.png", "Speed.png", "Wave.png", "BPlevel.png", "AVIlevel.png", "APIlevel.png" };

        public PdfReportTests()
        {
            TestFolder.Clean();
            // プログラムと同じく画像はプログラムフォルダに書く
            Directory.SetCurrentDirectory(Support.CreateDir());
        }

        public void Dispose()
        {
            TestFolder.Clean();
            foreach (string name in images)
            {
                Support.DeleteFile(@"C:\PASESA3\" + name);
            }
        }

        [Fact]
        public void PdfReportsAreWrittenFromTheResultImages()
        {
            var vm = new PASESA_ViewModel(0);
            var data = new AVE_2000PLUS_Data();
            data.StandardData = new PasesaMeasurementData();
            data.StandardData.Set(1, 0, 1, 1, 130, 85, 72, 24, 30, PasesaMeasurementData.ConvertDateTimeToTotalSeconds(DateTime.Now));
            data.gPILs = new System.Collections.Generic.List<CPil>();
            data.gdPLs = new System.Collections.Generic.List<CPil>();
            data.g2PIL = new System.Collections.Generic.List<CPil>();
            for (uint i = 0; i < 200; i++)
            {
                data.gPILs.Add(new CPil { Timestamp = i, Cpp = (int)(100 * Math.Sin(i / 10.0)), CPbase = 80 });
                data.gdPLs.Add(new CPil { Timestamp = i, Cpp = (int)(50 * Math.Cos(i / 10.0)), CPbase = 80 });
                data.g2PIL.Add(new CPil { Timestamp = i, Cpp = (int)(30 * Math.Sin(i / 5.0)), CPbase = 80 });
            }
            var reading = new UserResult_Data(data, "19700101");
            vm.curr_DataView.DataBase.Add(reading);
            vm.curr_DataView.DataLast.Add(reading);

            vm.OutputTrend();
            // PrintInit は4つを並列に描くが、Mono の libgdiplus は並列の文字描画で落ちるので順に作る
            ((System.IDisposable)new GraphControl(true, true, vm, false)).Dispose();
            ((System.IDisposable)new BPLevelControl(vm)).Dispose();
            ((System.IDisposable)new AVILevelControl(vm)).Dispose();
            ((System.IDisposable)new APILevelControl(vm)).Dispose();
            foreach (string name in images)
            {
                Assert.True(File.Exists(Support.CreateRelativePath(name)), name);
                if (Path.DirectorySeparatorChar != '\\')
                {
                    using (var image = new System.Drawing.Bitmap(Support.CreateRelativePath(name)))
                    {
                        image.Save(@"C:\PASESA3\" + name);
                    }
                }
            }

            Assert.True(vm.PrintDocPDF());
            Assert.True(new FileInfo(Support.CreateRelativePath("Report/Report_Doctor.pdf")).Length > 0);
            Assert.True(new FileInfo(Support.CreateRelativePath("Report/Report_Patient.pdf")).Length > 0);
        }
    }
}
