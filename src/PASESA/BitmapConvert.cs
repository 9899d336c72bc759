using System.IO;
using System.Windows.Media.Imaging;

namespace PASESA
{
    /// <summary>
    /// GDI+ の画像を WPF の Image に表示する形へ変換する
    /// </summary>
    public static class BitmapConvert
    {
        /// <summary>
        /// 画像の複製（Freeze 済み）を返す。元の Bitmap は呼び出し側で破棄できる
        /// </summary>
        public static BitmapSource BitmapToImageSource(System.Drawing.Bitmap src)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                src.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                stream.Position = 0;

                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
                image.Freeze();
                return image;
            }
        }
    }
}
