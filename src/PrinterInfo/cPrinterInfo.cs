/*
 * Collects paper and printable-area geometry for a PrintDocument's default page settings. It
 * converts the framework's hundredths of an inch into millimetres, pixels per millimetre and dot
 * counts. All the work happens once in the constructor: resolution is read first, with fallbacks,
 * then the margins and printable size, and last the dot counts and right and bottom hard margins
 * derived from them. In landscape the printable area, hard margins and resolution are swapped so
 * that width and X follow the rotated page, while Bounds is used as reported. The read-only
 * properties are consumed by cGeneralFunctions.CalcDrawInfo.
 */
using System;
using System.Runtime.InteropServices;

namespace PrinterInfo
{
    /// <summary>
    /// プリンタ情報取得クラス
    /// </summary>
    public class cPrinterInfo
    {
        // 用紙情報
        private double PaperWidth;
        private double PaperHeight;
        /// <summary>
        /// Dot counts are millimetres times pixels per millimetre, rounded to the nearest integer.
        /// </summary>
        private int PaperResW;
        private int PaperResH;

        // 印刷可能領域情報
        private double PrintRangeWidth;
        private double PrintRangeHeight;
        private int PrintRangeResW;
        private int PrintRangeResH;

        // 補正値
        private double HardMarginX;
        private double HardMarginY;
        /// <summary>
        /// Resolution_X and Resolution_Y hold pixels per millimetre, not dots per inch.
        /// </summary>
        private double Resolution_X;
        private double Resolution_Y;
        private double HardRightMargin;
        private double HardBottomMargine;

        /// <summary>
        /// Native GDI query, used only when the page settings report no usable resolution.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(IntPtr hDC, int nIndex);

        /// <summary>
        /// Paper size is rounded to whole millimetres. For example, a Bounds width of 827 becomes
        /// 210.058 and then 210.
        /// </summary>
        public cPrinterInfo(System.Drawing.Printing.PrintDocument pd)
        {
            //用紙
            PaperWidth = General.cGeneralFunctions.Round45(pd.DefaultPageSettings.Bounds.Width * 0.254d, 0);   // bounds Value Unit[Inch] : 0.01inch　⇒mm :× 0.254
            PaperHeight = General.cGeneralFunctions.Round45(pd.DefaultPageSettings.Bounds.Height * 0.254d, 0);  // bounds Value Unit[Inch] : 0.01inch　⇒mm :× 0.254

            // Both branches test the value taken from PrinterResolution.Y. When only one axis is
            // usable it is copied to the other, and when neither is, the printer device is
            // queried.
            if (pd.DefaultPageSettings.Landscape == false)
            {

                // 印刷可能領域
                Resolution_X = pd.DefaultPageSettings.PrinterResolution.X / 25.4d;
                Resolution_Y = pd.DefaultPageSettings.PrinterResolution.Y / 25.4d;

                // 解像度がうまく取得できていない場合は　・・・・
                if (Resolution_Y <= 0)
                {
                    // 解像度がうまく取得できていない場合でX解像度が取得できている場合は　＜通常ここにはこない・・・とは思うが~不測の場合を考慮＞
                    if (Resolution_X > 0)
                    {
                        Resolution_Y = Resolution_X;
                    }else{

                        System.Drawing.Graphics g;
                        IntPtr hDC;

                        // 解像度がうまく取得できていない場合は デバイスから取得
                        g = pd.DefaultPageSettings.PrinterSettings.CreateMeasurementGraphics();
                        // A measurement Graphics for the printer supplies the device context to
                        // query. The landscape branch passes the same two capability indices in
                        // swapped order.
                        hDC = g.GetHdc();

                        double x = GetDeviceCaps(hDC, 88);
                        double y = GetDeviceCaps(hDC, 90);

                        Resolution_X = x / 25.4d;
                        Resolution_Y = y / 25.4d;

                        g.Dispose();
                    }
                }


                HardMarginX = pd.DefaultPageSettings.HardMarginX * 0.254d;       //HardMarginX * 0.254 : [InchUnit]⇒[mmUnit]
                HardMarginY = pd.DefaultPageSettings.HardMarginY * 0.254d;       //HardMarginY * 0.254 : [InchUnit]⇒[mmUnit]

                // 可能領域 : InchUnit ⇒  mm Unit
                PrintRangeWidth = pd.DefaultPageSettings.PrintableArea.Width * 0.254d;
                PrintRangeHeight = pd.DefaultPageSettings.PrintableArea.Height * 0.254d;
            }
            else
            {
                // Landscape swaps the device resolution axes so that Resolution_X follows the
                // rotated page width.
                Resolution_X = pd.DefaultPageSettings.PrinterResolution.Y / 25.4d;
                Resolution_Y = pd.DefaultPageSettings.PrinterResolution.X / 25.4d;

                // 解像度がうまく取得できていない場合は
                if (Resolution_X <= 0)
                {
                    // 解像度がうまく取得できていない場合でY解像度が取得できている場合は　＜通常ここにはこない・・・とは思うが~不測の場合を考慮＞
                    if (Resolution_Y > 0)
                    {
                        Resolution_X = Resolution_Y;
                    }else{
                        System.Drawing.Graphics g;
                        IntPtr hDC;

                        // 解像度がうまく取得できていない場合は デバイスから取得
                        g = pd.DefaultPageSettings.PrinterSettings.CreateMeasurementGraphics();
                        hDC = g.GetHdc();

                        double x = GetDeviceCaps(hDC, 90);
                        double y = GetDeviceCaps(hDC, 88);

                        Resolution_X = x / 25.4d;
                        Resolution_Y = y / 25.4d;

                        g.Dispose();
                    }
                }

                // PrintableArea is treated as portrait-oriented and swapped, like the resolution.
                PrintRangeWidth = pd.DefaultPageSettings.PrintableArea.Height * 0.254d;
                PrintRangeHeight = pd.DefaultPageSettings.PrintableArea.Width * 0.254d;

                HardMarginX = pd.DefaultPageSettings.HardMarginY * 0.254d;
                // In landscape the top offset is whatever remains of the paper height after the X
                // hard margin and the printable height. Example: PaperHeight 210, HardMarginX 17
                // (4.318 mm) and printable height 198.12 give 7.562 mm.
                HardMarginY = PaperHeight - pd.DefaultPageSettings.HardMarginX * 0.254d - PrintRangeHeight;
            }
 
            // 用紙ドット(bounds : Inchunit : 0.01inch)
            PaperResW = (int)Math.Round(PaperWidth * Resolution_X);
            // 用紙ドット(bounds : Inchunit : 0.01inch)
            PaperResH = (int)Math.Round(PaperHeight * Resolution_Y);

            //印刷可能領域ドット数ドット(printableArea : Inchunit : 0.01inch)
            PrintRangeResW = (int)Math.Round(PrintRangeWidth * Resolution_X);
            //印刷可能領域ドット数ドット(printableArea : Inchunit : 0.01inch)
            PrintRangeResH = (int)Math.Round(PrintRangeHeight * Resolution_Y);

            //右ハードマージン
            HardRightMargin = PaperWidth - PrintRangeWidth - HardMarginX;

            //下ハードマージン
            HardBottomMargine = PaperHeight - PrintRangeHeight - HardMarginY;
        }
        /// <summary>
        /// The properties expose millimetres (paper, printable area, offsets, margins), pixels per
        /// millimetre (LogPixelW/H) and dot counts (pResW, pvResW and so on). Example: 210 mm at
        /// 23.622 px/mm gives pResW 4961. RightMargin is paper width minus printable width minus
        /// left offset, for example 210 - 203.2 - 4.318 = 2.482 mm; BottomMargin is computed the
        /// same way.
        /// </summary>
        public double pWidth { get { return PaperWidth; } }
        public double pHeight { get {  return PaperHeight; } }
        public int pResW { get { return PaperResW; } }
        public int pResH { get { return PaperResH; } }
        public double pvWidth { get { return PrintRangeWidth; } }
        public double pvHeight { get { return PrintRangeHeight; } }
        public double OffsetX { get { return HardMarginX;} }
        public double OffsetY { get { return HardMarginY;} }
        public double LogPixelW { get { return Resolution_X;} }
        public double LogPixelH { get { return Resolution_Y;} }
        public int pvResW { get { return PrintRangeResW; } }
        public int pvResH { get { return PrintRangeResH; } }
        public double RightMargin{ get { return HardRightMargin;} }
        public double BottomMargin { get { return HardBottomMargine; } }

    }  //public class cPrinterInfo

} //namespace PrinterInfo
