/*
 * Renders a measurement history as a two-panel trend chart and saves it as a PNG. The upper panel
 * plots systolic, diastolic and pulse values as lines with triangle and circle markers, and the
 * lower panel plots AVI and API with diamond and square markers. The layout is designed on a 600 ×
 * 480 grid and scaled by RateX and RateY to the requested bitmap size. CreateGraphBmpTrend stores
 * its arguments in fields that DrawBase, DrawTitle and DrawGraph read, so these three work only
 * after it has set them. The list is read oldest first, and its last entry fixes the right edge of
 * the time axis.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using General;

namespace PASESA
{
    //Ver6.0.0.0 グラフのカラーを設定ファイル化したかったものの、簡単にはできそうもないので断念（ｗ
    public struct ColorType
    {
        /// <summary>
        /// Fixed colours for each series, exposed as static properties; TrendGraphBmp sets its own
        /// colour fields separately in CreateGraphBmpTrend.
        /// </summary>
        public static Color Sbp { get { return Color.Red; } }
        public static Color Dbp { get { return Color.Blue; } }
        public static Color Pp { get { return Color.DarkGreen; } }
        public static Color Hbr { get { return Color.Brown; } }
        public static Color Avr { get { return Color.DarkOrange; } }
        public static Color Acr { get { return Color.Purple; } }
        public static Color Pwv { get { return Color.CadetBlue; } }
        public static Color Abv { get { return Color.DeepPink; } }
    }

    public class TrendGraphBmp
    {
        /// <summary>
        /// These scale the 600 × 480 design grid to the target bitmap. A 1200 × 960 bitmap gives
        /// 2.0 on both axes, which doubles every offset, marker size, pen width and font size.
        /// </summary>
        float RateX, RateY;   //表示比率計算用

        const int ORGWIDTH = 600;
        const int ORGHEIGHT = 480;

        //Graph表示座標、形状
        float GraphWidth, GraphHeight1, GraphHeight2;
        /// <summary>
        /// Top-left corners of the upper and lower plot areas, in bitmap pixels after scaling.
        /// </summary>
        float StartX, StartY1, StartY2;
        /// <summary>
        /// Value ranges for the two panels and the time-span selector, copied from
        /// CreateGraphBmpTrend's arguments for use by DrawBase and DrawGraph.
        /// </summary>
        int BloodPressureMAX, BloodPressureMIN, ApiAviMAX, ApiAviMIN, RangeKind;
        int BmpWidth, BmpHeight;

        public Color colorSystolicBloodPressure;
        public Color colorDiastolicPressure;
        public Color colorPulse;
        public Color colorAVI;
        public Color colorAPI;

        /// <summary>
        /// Returns false only for a null list. An empty list still produces a chart with frames,
        /// grid and title, but without dates or data. The parameters shadow the fields of the same
        /// names, which is why the assignments below use this.
        /// </summary>
        public bool CreateGraphBmpTrend(List<UserResult_Data> srcDataLast, int BmpWidth, int BmpHeight, int BloodPressureMAX, int BloodPressureMIN, int ApiAviMAX, int ApiAviMIN, int RangeKind, string title, string dstRelativePath)
        {
            string dstPath;
            Bitmap acTarget;
            Graphics g;

            if (srcDataLast == null)
            {
                return false;
            }
            dstPath = Support.CreateRelativePath(dstRelativePath);

            this.BmpWidth = BmpWidth;
            this.BmpHeight = BmpHeight;

            RateX = (float)BmpWidth / ORGWIDTH;
            RateY = (float)BmpHeight / ORGHEIGHT;

            this.BloodPressureMAX = BloodPressureMAX;
            this.BloodPressureMIN = BloodPressureMIN;
            this.ApiAviMAX = ApiAviMAX;
            this.ApiAviMIN = ApiAviMIN;
            this.RangeKind = RangeKind;

            // On the design grid, the upper plot area sits at (49, 23) and measures 510 × 275, and
            // the lower one sits at (49, 300) and measures 510 × 115. This leaves room on the left
            // for the blood-pressure labels and on the right for the AVI/API labels.
            GraphWidth = 510 * RateX;
            GraphHeight1 = 275 * RateY;
            GraphHeight2 = 115 * RateY;
            StartX = 49 * RateX;
            StartY1 = 23 * RateY;
            StartY2 = 300 * RateY;

            // These public colours are reassigned on every call, so any values set on the instance
            // beforehand are replaced before drawing.
            colorSystolicBloodPressure = Color.Red;
            colorDiastolicPressure = Color.Blue;
            colorPulse = Color.FromArgb(255, 186, 72, 72);
            colorAVI = Color.FromArgb(255, 255, 150, 23);
            colorAPI = Color.FromArgb(255, 128, 0, 128);

            acTarget = new Bitmap(BmpWidth, BmpHeight);
            g = Graphics.FromImage(acTarget);

            //塗りつぶし
            g.FillRectangle(Brushes.White, g.VisibleClipBounds);

            string LastDate;
            // The newest entry is the last one. An empty list yields an empty date string, which
            // makes DrawBase skip the date labels.
            if (0 < srcDataLast.Count)
            {
                LastDate = srcDataLast[(srcDataLast.Count - 1)].GetSec;
            }
            else
            {
                LastDate = "";
            }
            // The order matters: the background fills and grid are drawn first so that the data
            // lines and markers appear on top of them.
            DrawBase(g, BmpWidth, BmpHeight, LastDate);
            DrawTitle(g, title);
            DrawGraph(g, srcDataLast);
            acTarget.Save(dstPath, ImageFormat.Png);
            g.Dispose();
            acTarget.Dispose();
            return true;
        }

        /// <summary>
        /// 円形を描画
        /// </summary>
        /// <param name="g"></param>
        /// <param name="px"></param>
        /// <param name="py"></param>
        /// <param name="r"></param>
        /// <param name="color"></param>
        /// <param name="PenWidth"></param>
        private void DrawCircle(Graphics g, float px, float py, float r, Color color, float PenWidth, bool FillMode, int Transmittance)
        {
            RectangleF Circle;
            Circle = new RectangleF();
            Circle.X = px - r;
            Circle.Y = py - r;
            Circle.Width = r * 2;
            Circle.Height = r * 2;
            // Transmittance is a percentage: alpha = (100 − T) / 100 × 255, so 0 gives an opaque
            // fill (255), 40 gives 153, and 100 or more skips the fill. The outline is always
            // drawn at full opacity in the same colour.
            if (FillMode == true && Transmittance < 100)
            {
                SolidBrush MyForeGroundColor = new SolidBrush(Color.FromArgb((int)(((100.0 - Transmittance) / 100.0) * 255), color));
                g.FillEllipse(MyForeGroundColor, Circle);
                MyForeGroundColor.Dispose();
            }
            Pen p = new Pen(color, PenWidth);
            g.DrawEllipse(p, Circle);
            p.Dispose();
        }

        /// <summary>
        /// 三角形を描画
        /// </summary>
        /// <param name="g"></param>
        /// <param name="px"></param>
        /// <param name="py"></param>
        /// <param name="r"></param>
        /// <param name="color"></param>
        /// <param name="PenWidth"></param>
        private void DrawTriangle(Graphics g, float px, float py, float r, Color color, float PenWidth, bool FillMode, int Transmittance, bool Up)
        {
            PointF[] pf = new PointF[3];
            double degree = System.Math.PI / 6;//30度

            // The three corners lie on a circle of radius r around (px, py). With r = 3, the apex
            // is 3 above the centre and the base corners are 3 × cos 30° ≈ 2.6 to each side and 3
            // × sin 30° = 1.5 below, which gives an equilateral triangle.
            double A = r * System.Math.Cos(degree);
            if (Up == true)
            {
                pf[0].X = px;
                pf[0].Y = py - r;
                pf[1].X = px + (float)A;
                pf[1].Y = py + (float)(r * System.Math.Sin(degree));
                pf[2].X = px - (float)A;
                pf[2].Y = pf[1].Y;
            }
            else
            {
                // When Up is false the triangle is mirrored: the apex points down and the base
                // sits above the centre, as used for the diastolic marker.
                pf[0].X = px;
                pf[0].Y = py + r;
                pf[1].X = px + (float)A;
                pf[1].Y = py - (float)(r * System.Math.Sin(degree));
                pf[2].X = px - (float)A;
                pf[2].Y = pf[1].Y;
            }
            // The fill follows the same opacity rule as DrawCircle.
            if (FillMode == true && Transmittance < 100)
            {
                SolidBrush MyForeGroundColor = new SolidBrush(Color.FromArgb((int)(((100.0 - Transmittance) / 100.0) * 255), color));
                g.FillPolygon(MyForeGroundColor, pf);
                MyForeGroundColor.Dispose();
            }
            Pen p = new Pen(color, PenWidth);

            g.DrawPolygon(p, pf);
            p.Dispose();
        }

        /// <summary>
        /// 回転テキスト
        /// </summary>
        /// <param name="g"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="font"></param>
        /// <param name="brush"></param>
        /// <param name="text"></param>
        /// <param name="angle"></param>
        private void DrawRotateText(Graphics g, float x, float y,
            Font font, Brush brush, string text, float angle)
        {
            // Matrixオブジェクトを作成しない

            // 回転の中心を指定する
            g.TranslateTransform(x, y);

            // 拡大率を指定する
            g.ScaleTransform(1f, 1f);

            // 回転角度を指定する
            g.RotateTransform(angle);
            // The text is drawn at the local origin, which the translation moved to (x, y), and
            // turned clockwise by angle degrees, so 270 makes it read from bottom to top.
            // ResetTransform then clears every transform on g, not only these.
            g.DrawString(text, font, brush, 0, 0);
            g.ResetTransform();

        }

        /// <summary>
        /// Each time is mapped between limit and the newest time across GraphWidth, and each value
        /// is mapped between its panel's MIN and MAX upward from the panel's bottom edge.
        /// </summary>
        private void DrawGraph(Graphics g, List<UserResult_Data> srcDataLast)
        {
            // An empty list draws nothing; the parse of the last entry below needs at least one
            // item.
            if (srcDataLast.Count == 0)
            {
                return;
            }
            int iElapsed;
            // RangeKind selects the number of days shown across the width: 1 → 7, 2 → 30, 3 → 180,
            // 4 → 365 and 5 → 730, while 0 and any other value give 0.
            switch (RangeKind)
            {
                case 0: iElapsed = 0; break;
                case 1: iElapsed = 7; break;
                case 2: iElapsed = 30; break;
                case 3: iElapsed = 180; break;
                case 4: iElapsed = 365; break;
                case 5: iElapsed = 730; break;
                default: iElapsed = 0; break;
            }

            float PenWidth = 1 * RateX;
            Pen SysPen = new Pen(colorSystolicBloodPressure, PenWidth);
            Pen DiaPen = new Pen(colorDiastolicPressure, PenWidth);
            Pen PulPen = new Pen(colorPulse, PenWidth);
            Pen AviPen = new Pen(colorAVI, PenWidth);
            Pen ApiPen = new Pen(colorAPI, PenWidth);

            // The newest entry's time sits at the right edge and limit at the left. With RangeKind
            // 1, a reading taken 3.5 days before the newest lands (7 − 3.5) / 7 = 0.5 of
            // GraphWidth to the right of StartX.
            DateTime dt = System.DateTime.Parse(srcDataLast[(srcDataLast.Count - 1)].GetSec);
            TimeSpan ts = new TimeSpan(iElapsed, 0, 0, 0);
            DateTime limit = dt - ts;

            //Clip対象の記憶
            Region oldRegion = g.Clip;

            //Clip領域の作成
            GraphicsPath path1 = new GraphicsPath();
            // The clip rectangles start at StartX and span BmpWidth. Anything older than limit,
            // which falls left of the panel, or outside the panel's height is cut off, while the
            // clip on the right runs to the bitmap's edge.
            path1.AddRectangle(new RectangleF(StartX, StartY1, BmpWidth, GraphHeight1));
            GraphicsPath path2 = new GraphicsPath();
            path2.AddRectangle(new RectangleF(StartX, StartY2, BmpWidth, GraphHeight2));

            // A single reading has no neighbour to join, so it gets markers only.
            if (1 == srcDataLast.Count)
            {
                UserResult_Data item = srcDataLast[0];
                TimeSpan timeSpan = System.DateTime.Parse(item.GetSec) - limit;
                float x, y;

                #region 上段グラフ
                g.SetClip(path1);
                x = (float)(timeSpan.TotalMilliseconds / ts.TotalMilliseconds) * GraphWidth;
                x += StartX;
                // Example with MIN 40, MAX 200 and GraphHeight1 275: a systolic value of 120 gives
                // (80 / 160) × 275 = 137.5 from the bottom, which puts it at 23 + 275 − 137.5 =
                // 160.5 when StartY1 is 23.
                y = (float)(item.GetSystolicBloodPressure - BloodPressureMIN) / (float)(BloodPressureMAX - BloodPressureMIN) * GraphHeight1;
                y = StartY1 + GraphHeight1 - y;
                DrawTriangle(g, x, y, 3 * RateX, colorSystolicBloodPressure, PenWidth, false, 0, true);

                y = (float)(item.GetDiastolicPressure - BloodPressureMIN) / (float)(BloodPressureMAX - BloodPressureMIN) * GraphHeight1;
                y = StartY1 + GraphHeight1 - y;
                DrawTriangle(g, x, y, 3 * RateX, colorDiastolicPressure, PenWidth, true, 0, false);

                y = (float)(item.GetPulse - BloodPressureMIN) / (float)(BloodPressureMAX - BloodPressureMIN) * GraphHeight1;
                y = StartY1 + GraphHeight1 - y;
                DrawCircle(g, x, y, 3 * RateX, colorPulse, PenWidth, false, 0);
                #endregion 上段グラフ

                #region 下段グラフ
                g.SetClip(path2);

                y = (float)(item.GetAVI - ApiAviMIN) / (float)(ApiAviMAX - ApiAviMIN) * GraphHeight2;
                y = StartY2 + GraphHeight2 - y;
                // The AVI marker is an outlined diamond whose corners sit 3 × RateX above, left
                // of, below and right of the point.
                PointF[] pf = new PointF[4];
                pf[0].X = x;
                pf[0].Y = y - 3 * RateX;
                pf[1].X = x - 3 * RateX;
                pf[1].Y = y;
                pf[2].X = x;
                pf[2].Y = y + 3 * RateX;
                pf[3].X = x + 3 * RateX;
                pf[3].Y = y;
                g.DrawPolygon(AviPen, pf);

                y = (float)(item.GetAPI - ApiAviMIN) / (float)(ApiAviMAX - ApiAviMIN) * GraphHeight2;
                y = StartY2 + GraphHeight2 - y;
                SolidBrush MySolidBrush = new SolidBrush(colorAPI);
                // The API marker is a filled square with sides of 6 × RateX, centred on the point.
                g.FillRectangle(MySolidBrush, x - 3 * RateX, y - 3 * RateX, 6 * RateX, 6 * RateX);
                MySolidBrush.Dispose();
                #endregion 下段グラフ
            }
            else
            {
                // Walks the pairs from the newest back to the oldest. Each pass joins entry i to
                // entry i + 1 and marks the newer end, and only the pass with i = 0 also marks
                // entry 0, so every point gets exactly one marker.
                for (int i = (srcDataLast.Count - 2); 0 <= i; --i)
                {
                    UserResult_Data Data1 = srcDataLast[i];
                    UserResult_Data Data2 = srcDataLast[(i + 1)];
                    TimeSpan timeSpan1 = System.DateTime.Parse(Data1.GetSec) - limit;
                    TimeSpan timeSpan2 = System.DateTime.Parse(Data2.GetSec) - limit;
                    // A pair whose newer entry is at or before limit lies wholly left of the panel
                    // and is skipped. A pair that straddles limit is drawn, and its left part is
                    // clipped.
                    if (limit < System.DateTime.Parse(Data2.GetSec))
                    {
                        #region 上段グラフ
                        float x1, x2, y1, y2;

                        g.SetClip(path1);
                        x1 = (float)(timeSpan1.TotalMilliseconds / ts.TotalMilliseconds) * GraphWidth;
                        x2 = (float)(timeSpan2.TotalMilliseconds / ts.TotalMilliseconds) * GraphWidth;
                        x1 += StartX;
                        x2 += StartX;

                        y1 = (float)(Data1.GetSystolicBloodPressure - BloodPressureMIN) / (float)(BloodPressureMAX - BloodPressureMIN) * GraphHeight1;
                        y2 = (float)(Data2.GetSystolicBloodPressure - BloodPressureMIN) / (float)(BloodPressureMAX - BloodPressureMIN) * GraphHeight1;
                        y1 = StartY1 + GraphHeight1 - y1;
                        y2 = StartY1 + GraphHeight1 - y2;
                        g.DrawLine(SysPen, x1, y1, x2, y2);
                        DrawTriangle(g, x2, y2, 3 * RateX, colorSystolicBloodPressure, PenWidth, false, 0, true);
                        if (i == 0)
                        {
                            DrawTriangle(g, x1, y1, 3 * RateX, colorSystolicBloodPressure, PenWidth, false, 0, true);
                        }

                        y1 = (float)(Data1.GetDiastolicPressure - BloodPressureMIN) / (float)(BloodPressureMAX - BloodPressureMIN) * GraphHeight1;
                        y2 = (float)(Data2.GetDiastolicPressure - BloodPressureMIN) / (float)(BloodPressureMAX - BloodPressureMIN) * GraphHeight1;
                        y1 = StartY1 + GraphHeight1 - y1;
                        y2 = StartY1 + GraphHeight1 - y2;
                        g.DrawLine(DiaPen, x1, y1, x2, y2);
                        DrawTriangle(g, x2, y2, 3 * RateX, colorDiastolicPressure, PenWidth, true, 0, false);
                        if (i == 0)
                        {
                            DrawTriangle(g, x1, y1, 3 * RateX, colorDiastolicPressure, PenWidth, true, 0, false);
                        }

                        y1 = (float)(Data1.GetPulse - BloodPressureMIN) / (float)(BloodPressureMAX - BloodPressureMIN) * GraphHeight1;
                        y2 = (float)(Data2.GetPulse - BloodPressureMIN) / (float)(BloodPressureMAX - BloodPressureMIN) * GraphHeight1;
                        y1 = StartY1 + GraphHeight1 - y1;
                        y2 = StartY1 + GraphHeight1 - y2;
                        g.DrawLine(PulPen, x1, y1, x2, y2);
                        DrawCircle(g, x2, y2, 3 * RateX, colorPulse, PenWidth, false, 0);
                        if (i == 0)
                        {
                            DrawCircle(g, x1, y1, 3 * RateX, colorPulse, PenWidth, false, 0);
                        }
                        #endregion 上段グラフ

                        #region 下段グラフ
                        g.SetClip(path2);

                        y1 = (float)(Data1.GetAVI - ApiAviMIN) / (float)(ApiAviMAX - ApiAviMIN) * GraphHeight2;
                        y2 = (float)(Data2.GetAVI - ApiAviMIN) / (float)(ApiAviMAX - ApiAviMIN) * GraphHeight2;
                        y1 = StartY2 + GraphHeight2 - y1;
                        y2 = StartY2 + GraphHeight2 - y2;

                        g.DrawLine(AviPen, x1, y1, x2, y2);
                        PointF[] pf = new PointF[4];
                        pf[0].X = x2;
                        pf[0].Y = y2 - 3 * RateX;
                        pf[1].X = x2 - 3 * RateX;
                        pf[1].Y = y2;
                        pf[2].X = x2;
                        pf[2].Y = y2 + 3 * RateX;
                        pf[3].X = x2 + 3 * RateX;
                        pf[3].Y = y2;
                        g.DrawPolygon(AviPen, pf);
                        if (i == 0)
                        {
                            pf[0].X = x1;
                            pf[0].Y = y1 - 3 * RateX;
                            pf[1].X = x1 - 3 * RateX;
                            pf[1].Y = y1;
                            pf[2].X = x1;
                            pf[2].Y = y1 + 3 * RateX;
                            pf[3].X = x1 + 3 * RateX;
                            pf[3].Y = y1;
                            g.DrawPolygon(AviPen, pf);
                        }

                        y1 = (float)(Data1.GetAPI - ApiAviMIN) / (float)(ApiAviMAX - ApiAviMIN) * GraphHeight2;
                        y2 = (float)(Data2.GetAPI - ApiAviMIN) / (float)(ApiAviMAX - ApiAviMIN) * GraphHeight2;
                        y1 = StartY2 + GraphHeight2 - y1;
                        y2 = StartY2 + GraphHeight2 - y2;
                        g.DrawLine(ApiPen, x1, y1, x2, y2);
                        SolidBrush MySolidBrush = new SolidBrush(colorAPI);
                        g.FillRectangle(MySolidBrush, x2 - 3 * RateX, y2 - 3 * RateX, 6 * RateX, 6 * RateX);
                        if (i == 0)
                        {
                            g.FillRectangle(MySolidBrush, x1 - 3 * RateX, y1 - 3 * RateX, 6 * RateX, 6 * RateX);
                        }
                        MySolidBrush.Dispose();

                        #endregion 下段グラフ
                    }
                }
            }
            // Restores the clip saved before drawing, so later drawing on g is not confined to the
            // lower panel.
            g.Clip = oldRegion;

            SysPen.Dispose();
            DiaPen.Dispose();
            PulPen.Dispose();
            ApiPen.Dispose();
            AviPen.Dispose();
            path1.Dispose();
            path2.Dispose();
            oldRegion.Dispose();
        }

        /// <summary>
        /// Everything here is positioned from the scaled layout fields, so CreateGraphBmpTrend must
        /// set them first. LastDate is the newest entry's time string, or empty when there is no
        /// data.
        /// </summary>
        private void DrawBase(Graphics g, int BmpWidth, int BmpHeight, string LastDate)
        {
            SolidBrush b = new SolidBrush(Color.FromArgb(255, 245, 245, 245));

            //塗りつぶし
            g.FillRectangle(b, StartX, StartY1, GraphWidth, GraphHeight1);
            g.FillRectangle(b, StartX, StartY2, GraphWidth, GraphHeight2);
            b.Dispose();

            float PenWidth = 1 * RateX;
            Pen p = new Pen(Color.Black, PenWidth);
            g.DrawRectangle(p, StartX, StartY1, GraphWidth, GraphHeight1);
            g.DrawRectangle(p, StartX, StartY2, GraphWidth, GraphHeight2);

            // From here on lines are dashed, so the grid looks different from the solid frames
            // drawn above.
            p.DashStyle = DashStyle.Dash;

            //12目盛り垂直線
            string LastTime = LastDate;
            int Divisor = 0;
            // Number of time divisions for each RangeKind, matching DrawGraph's spans: 7 daily
            // steps over 7 days, 3 ten-day steps over 30 days, 6 monthly steps over 180 days, 12
            // monthly steps over 365 days, and 12 two-month steps over 730 days.
            switch (RangeKind)
            {
                case 0: Divisor = 0; break;
                case 1: Divisor = 7; break;
                case 2: Divisor = 3; break;
                case 3: Divisor = 6; break;
                case 4: Divisor = 12; break;
                case 5: Divisor = 12; break;
                default: break;
            }

            // Ticks run leftward from the right edge. With RangeKind 0 the divisor is 0, so the
            // float division gives infinity and the loop runs once, labelling only the right edge.
            float div = GraphWidth / Divisor;
            float X = StartX + GraphWidth;
            float fontSize = 14 * RateX;
            // The font size is given in pixels and scaled by RateX, so the text grows with the
            // bitmap's width.
            Font font = new Font("ＭＳ ゴシック", fontSize, GraphicsUnit.Pixel);
            StringFormat format = new StringFormat();
            format.LineAlignment = StringAlignment.Near;
            format.Alignment = StringAlignment.Center;
            string dateString = "";
            for (int i = 0; i <= Divisor; i++)
            {
                // The first and last ticks coincide with the right and left sides of the frame, so
                // only the interior ticks get dashed lines.
                if (i != 0 && i != Divisor)
                {
                    g.DrawLine(p, X, StartY1, X, StartY1 + GraphHeight1);
                    g.DrawLine(p, X, StartY2, X, StartY2 + GraphHeight2);
                }
                // Each pass prints month/day centred under its tick, then steps the date back,
                // turning it into a string that is parsed again on the next pass. For RangeKind 3
                // to 5 the steps are calendar months, so the labels sit at even divisions and not
                // at each date's exact x.
                if ("" != LastTime)
                {
                    DateTime dt = System.DateTime.Parse(LastTime);
                    dateString = string.Format("{0}/{1}", dt.Month, dt.Day);
                    g.DrawString(dateString, font, Brushes.Blue, X, StartY2 + GraphHeight2 + 8 * RateY, format);
                    switch (RangeKind)
                    {
                        case 0:
                            LastTime = "";
                            break;
                        case 1:
                            dt = dt.AddDays(-1); LastTime = dt.ToString();
                            break;
                        case 2:
                            dt = dt.AddDays(-10); LastTime = dt.ToString();
                            break;
                        case 3:
                            dt = dt.AddMonths(-1); LastTime = dt.ToString();
                            break;
                        case 4:
                            dt = dt.AddMonths(-1); LastTime = dt.ToString();
                            break;
                        case 5:
                            dt = dt.AddMonths(-2); LastTime = dt.ToString();
                            break;
                        default: break;
                    }
                }
                X -= div;
            }

            //血圧
            Divisor = (BloodPressureMAX / 10) - (BloodPressureMIN / 10);
            // Each row covers 10 units. MAX 200 and MIN 40 give 20 − 4 = 16 rows, each 275 / 16 ≈
            // 17.2 high at RateY 1; integer division drops any remainder below 10.
            div = GraphHeight1 / Divisor;
            float Y = StartY1;
            format.LineAlignment = StringAlignment.Center;
            format.Alignment = StringAlignment.Far;
            for (int i = 0; i < Divisor; i++)
            {
                // Every sixth row gets a full dashed line and a value right-aligned to the left of
                // the panel, giving 200, 140 and 80 in that example; the other rows get short 4 ×
                // RateX ticks on both sides. The loop stops before the bottom edge, so MIN itself
                // is not labelled.
                if ((i % 6) == 0)
                {
                    g.DrawLine(p, StartX, Y, StartX + GraphWidth, Y);
                    dateString = string.Format("{0}", (BloodPressureMAX - i * 10));
                    g.DrawString(dateString, font, Brushes.Blue, StartX - 3 * RateX, Y, format);
                }
                else
                {
                    float domainLenght = 4 * RateX;
                    g.DrawLine(p, StartX, Y, StartX + domainLenght, Y);
                    g.DrawLine(p, StartX + GraphWidth, Y, StartX + GraphWidth - domainLenght, Y);
                }
                Y += div;
            }

            //AVI API
            Divisor = (ApiAviMAX / 10) - (ApiAviMIN / 10);
            // The lower panel uses the same 10-unit rows, but every row gets a line and a label to
            // the right of the panel.
            div = GraphHeight2 / Divisor;
            format.LineAlignment = StringAlignment.Center;
            format.Alignment = StringAlignment.Near;

            Y = StartY2;
            for (int i = 0; i < Divisor; i++)
            {
                g.DrawLine(p, StartX, Y, StartX + GraphWidth, Y);
                dateString = string.Format("{0}", (ApiAviMAX - i * 10));
                g.DrawString(dateString, font, Brushes.Blue, StartX + GraphWidth + 3 * RateX, Y, format);
                Y += div;

                // After the last row, Y has reached the bottom edge, so the last pass also labels
                // the minimum; MAX 100 and MIN 0 give labels from 100 down to 0.
                if (i == (Divisor - 1))
                {
                    dateString = string.Format("{0}", (ApiAviMAX - (i + 1) * 10));
                    g.DrawString(dateString, font, Brushes.Blue, StartX + GraphWidth + 3 * RateX, Y, format);
                }
            }
            // Full-width spaces (U+3000) pad these strings so that characters fall at fixed
            // positions in the monospaced font.
            dateString = "血圧\u3000\u3000[mmHg]、脈拍\u3000[回/分]";
            DrawRotateText(g, 3 * RateX, 261 * RateY, font, Brushes.Blue, dateString, 270);
            // The legend is built by overlaying text. The blue label is drawn first, then each
            // marker symbol is drawn at the same point and rotation, after enough spaces to land
            // in the gap left for it, in its series colour.
            dateString = "\u3000\u3000△";
            SolidBrush brush = new SolidBrush(colorSystolicBloodPressure);
            DrawRotateText(g, 3 * RateX, 261 * RateY, font, brush, dateString, 270);
            dateString = "\u3000\u3000\u3000▼";
            brush.Color = colorDiastolicPressure;
            DrawRotateText(g, 3 * RateX, 261 * RateY, font, brush, dateString, 270);
            dateString = "\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000〇";
            brush.Color = colorPulse;
            DrawRotateText(g, 3 * RateX, 261 * RateY, font, brush, dateString, 270);

            // The right-hand legend for the lower panel is built the same way, with half-width
            // spaces padding the diamond and the square.
            dateString = "A.V.I\u3000A.P.I\u3000";
            DrawRotateText(g, 583 * RateX, 415 * RateY, font, Brushes.Blue, dateString, 270);
            dateString = "     ◇";
            brush.Color = colorAVI;
            DrawRotateText(g, 583 * RateX, 415 * RateY, font, brush, dateString, 270);
            dateString = "            ■";
            brush.Color = colorAPI;
            DrawRotateText(g, 583 * RateX, 415 * RateY, font, brush, dateString, 270);

            brush.Dispose();
            p.Dispose();
            font.Dispose();
            format.Dispose();
        }

        /// <summary>
        /// Writes the title in black near the bottom-left corner, at (25, 450) on the design grid,
        /// in the same scaled 14-unit font as the axis labels.
        /// </summary>
        private void DrawTitle(Graphics g, string title)
        {
            float fontSize = 14 * RateX;
            Font font = new Font("ＭＳ ゴシック", fontSize, GraphicsUnit.Pixel);
            StringFormat format = new StringFormat();
            format.LineAlignment = StringAlignment.Near;
            format.Alignment = StringAlignment.Near;

            g.DrawString(title, font, Brushes.Black, 25 * RateX, 450 * RateY, format);

            font.Dispose();
            format.Dispose();
        }
    }
}
