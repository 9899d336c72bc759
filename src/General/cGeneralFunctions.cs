/*
 * Static helpers for printing: rounding half away from zero, turning requested page margins plus a
 * cPrinterInfo's hard margins into a frame size in millimetres and device pixels, and converting
 * millimetres to screen pixels. CalcDrawInfo reads only getters of an already built cPrinterInfo.
 * It writes into the two structs the caller passes by ref, so it keeps no state of its own and can
 * be called again whenever the margins change.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;

namespace General
{
    /// <summary>
    /// 汎用関数　クラス
    /// </summary>
    public static class cGeneralFunctions
    {
        /// <summary>
        /// 四捨五入
        /// </summary>
        /// <param name="dValue"></param>
        /// <param name="digit"></param>
        /// <returns></returns>
        [System.Diagnostics.DebuggerHidden]
        public static double Round45(double dValue, int digit)
        {
            //
            //　1.5 ⇒　2      2.5 ⇒　3
            //　-1.5 ⇒　-2.    -2.5 ⇒　-3
            //
            return Math.Round(dValue, digit, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 座標調整
        /// </summary>
        /// <param name="PrintIf">プリンタ印刷範囲情報</param>
        /// <param name="LeftMargin">左マージン</param>
        /// <param name="RightMargin">右マージン</param>
        /// <param name="TopMargin">上マージン</param>
        /// <param name="BottomMargin">下マージン</param>
        /// <param name="DrawIf">描画情報</param>
        /// <param name="pDif">プリンタ解像度情報</param>
        [System.Diagnostics.DebuggerHidden]
        public static void CalcDrawInfo(PrinterInfo.cPrinterInfo PrintIf,
                                        double LeftMargin, double RightMargin,
                                        double TopMargin, double BottomMargin,
                                        ref PrinterInfo.sDrawInfo1 DrawIf,
                                        ref PrinterInfo.sDrawInfo2 pDif)
        {
            //
            //              PrintIf.OffsetX
            //              ↓
            //  ┌──────────────┐
            //  │           ↓            │
            //  │     ┌─[C]───┐      │PrintableArea.Width
            //  │     │     FLAMEW     │      │
            //  │     │           │      ↓    用紙Bounds.Width ⇒ PaperWidth
            //  │     └────────┘      │
            //  │                     │
            //  └─────────────┘
            //  [A]  ↑
            //      Frame X Point
            //  [A] = FlameToEdgeX
            //  [B] = pPrtRange.Width - ([A] + [C])
            //  [C] = FlameWidth


            // 枠～用紙端Left[mm]
            DrawIf.FlameToEdgeLeft = LeftMargin - PrintIf.OffsetX;
            // The requested margin is measured from the paper edge, but drawing starts at the
            // printable area, so the hard offset is subtracted. A margin smaller than that offset
            // would fall in the unprintable strip, so it is clamped to 0. Example: LeftMargin 10
            // with OffsetX 4.318 gives 5.682 mm.
            if (DrawIf.FlameToEdgeLeft < 0)
            {
                DrawIf.FlameToEdgeLeft = 0;
            }
            // 枠～用紙端Right[mm]
            DrawIf.FlameToEdgeRight = RightMargin - PrintIf.RightMargin;
            // Right, top and bottom follow the same rule, against the hard right margin, top
            // offset and hard bottom margin taken from cPrinterInfo.
            if (DrawIf.FlameToEdgeRight < 0)
            {
                DrawIf.FlameToEdgeRight = 0;
            }
            // 枠～用紙端Top[mm]
            DrawIf.FlameToEdgeTop = TopMargin - PrintIf.OffsetY;
            if (DrawIf.FlameToEdgeTop < 0)
            {
                DrawIf.FlameToEdgeTop = 0;
            }
            // 枠～用紙端Bottom[mm]
            DrawIf.FlameToEdgeBottom = BottomMargin - PrintIf.BottomMargin;
            if (DrawIf.FlameToEdgeBottom < 0)
            {
                DrawIf.FlameToEdgeBottom = 0;
            }

            // The frame is the printable area less both clamped distances. It is not clamped, so
            // margins wider than the printable area give a negative size. Example: pvWidth 203.2,
            // left 5.682 and right 7.518 give 190 mm.
            DrawIf.sdWidth = PrintIf.pvWidth - (DrawIf.FlameToEdgeLeft + DrawIf.FlameToEdgeRight);
            DrawIf.sdHeight = PrintIf.pvHeight - (DrawIf.FlameToEdgeTop + DrawIf.FlameToEdgeBottom);

            //1mmあたりのピクセルPPMM ⇒ (Resolution_X, Resolution_Y)
            //ピクセルへ変換  0～pixelPerMilliMeterに対応
            //印刷(左(Margin)からのスタートポイント

            pDif.LogPixelW = PrintIf.LogPixelW;
            pDif.LogPixelH = PrintIf.LogPixelH;

            // LogPixelW and LogPixelH are pixels per millimetre, so the product is a dot count,
            // rounded to whole dots. Example: 600 dpi is 23.622 px/mm, so 190 mm becomes 4488
            // dots.
            pDif.sdResW = (int)Math.Round(DrawIf.sdWidth * pDif.LogPixelW);
            pDif.sdResH = (int)Math.Round(DrawIf.sdHeight * pDif.LogPixelH);

            // The start point stays fractional and is measured from the printable area's origin,
            // not from the paper corner.
            pDif.sx = DrawIf.FlameToEdgeLeft * pDif.LogPixelW;
            pDif.sy = DrawIf.FlameToEdgeTop * pDif.LogPixelH;

            pDif.pvResW = PrintIf.pvResW;
            pDif.pvResH = PrintIf.pvResH;
        }

        /// <summary>
        /// The horizontal DPI is used for both axes, at 25.4 mm per inch. Example: 10 mm at 96 DPI
        /// gives 37.8. For 0.1 mm the result of 0.378 is raised to 1, so the value is never below
        /// one pixel.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        public static float MillimeterToPixel(Graphics g, float mm)
        {
            //現在のスケール
            float h = (float)(mm * g.DpiX / 25.4);

            //何故か小さくすると、表示が小さくならないので再調整。２０１６
            if (h < 1f)
            {
                h = 1f;
            }

            return h;
        }
    } //public static class cGeneralFunctions

} //namespace General
