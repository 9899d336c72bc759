using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;
using PASESA;

namespace PASESA.Tests
{
    public class GraphControlTests : IDisposable
    {
        public GraphControlTests()
        {
            TestFolder.Clean();
            // 作成時に Main.png などをカレントフォルダに書くので、プログラムフォルダにする
            Directory.SetCurrentDirectory(Support.CreateDir());
        }

        public void Dispose()
        {
            TestFolder.Clean();
        }

        [Fact]
        public void ScreenPaintAfterConstructionUsesTheScreenLayoutAndKeepsTheDetailsSize()
        {
            // PrintInit と同じく作成時に画像を書き出したあと、画面の大きさで描く
            using (var graph = new GraphControl(true, true, new PASESA_ViewModel(0), false))
            using (var bitmap = new Bitmap(700, 400))
            {
                graph.Size = new Size(700, 400);
                Control details = graph.Controls[0];

                graph.DrawToBitmap(bitmap, new Rectangle(0, 0, 700, 400));
                Size first = details.Size;
                graph.DrawToBitmap(bitmap, new Rectangle(0, 0, 700, 400));

                // 詳細欄は 770x420 の画面基準で 540 の位置
                Assert.Equal((int)(540 * 700 / 770f), details.Left);
                Assert.Equal(first, details.Size);

                // 印刷用の OnPaint5 のあとも画面の基準のまま
                using (var report = new Bitmap(1000, 600))
                {
                    graph.OnPaint5(GRAPH_TYPE.Main, report, 28.5f);
                }
                graph.DrawToBitmap(bitmap, new Rectangle(0, 0, 700, 400));
                Assert.Equal((int)(540 * 700 / 770f), details.Left);
            }
        }
    }
}
