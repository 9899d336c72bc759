/*
 * Lays out a one-page measurement report from the values held in a PASESA_ViewModel and renders it
 * three ways: a full GDI+ page (PrintOut), the same page through PDFsharp (PrintOutPdf), and a
 * narrower receipt (ReceiptPrintOut). A caller constructs the manager with a _Kind, passes the
 * view model through SetParam or SetData, and then calls one output method with a drawing surface
 * and a PrinterInfo.sDrawInfo2. Every position is a layout number multiplied by dif2.LogPixelW or
 * LogPixelH, so the same numbers fit any device resolution. Each output method draws the patient
 * block and a two-column grid of current and previous readings, then branches on Kind. Normal
 * reports get coloured marks beside the labels and level charts. Doctor reports get waveform
 * graphs, loaded from image files on full pages and painted through GraphControl on receipts;
 * CalcDrawArea, GetTitleLinePos, DecorationLine and ToXImage are the shared helpers.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;

namespace PASESA {

    /// <summary>
    /// Holds the report kind and the view model between calls. All three output methods read
    /// PASESA_ViewModel directly, so SetParam or SetData must run first, or the first property
    /// access throws a NullReferenceException.
    /// </summary>
    public class cPrintOutMgr
    {
        /// <summary>
        /// Chooses each output method's branch. Normal adds coloured marks and level charts. Doctor
        /// adds waveform graphs and, when a title line is present, moves the patient block down.
        /// </summary>
        public enum _Kind
        {
            Normal = 0, //受診者用
            Doctor = 1  //医師用
        }

        /// <summary>
        /// Source of every printed value. It is read afresh on each output call, so replacing it
        /// between calls changes the next page.
        /// </summary>
        private PASESA_ViewModel PASESA_ViewModel = null;
        private PrintDocument PrintDocument = null;
        /// <summary>
        /// Set only by the constructor, so a report of the other kind needs its own instance.
        /// </summary>
        private _Kind Kind = _Kind.Normal;

        public cPrintOutMgr(_Kind kind)
        {
            Kind = kind;
        }

        /// <summary>
        /// Stores the view model together with a PrintDocument, which defaults to null. Either this
        /// or SetData has to be called before any output method.
        /// </summary>
        public void SetParam(PASESA_ViewModel src, PrintDocument pd = null)
        {
            this.PASESA_ViewModel = src;
            this.PrintDocument = pd;
        }

        /// <summary>
        /// Replaces only the view model and leaves the stored PrintDocument as it was.
        /// </summary>
        public void SetData(PASESA_ViewModel src)
        {
            PASESA_ViewModel = src;
        }

        /// <summary>
        /// Draws the full report onto g. Each coordinate is a layout number times LogPixelW across
        /// or LogPixelH down, cast to int; with both at 10 the frame starts at (80, 100) and
        /// measures 1900 × 2640 pixels. The base font, thin pen and StringFormat live for the whole
        /// call and are disposed at its end. Every other font, brush and bitmap is disposed right
        /// after its last use.
        /// </summary>
        public void PrintOut(System.Drawing.Graphics g, PrinterInfo.sDrawInfo2 dif2)
        {
            // 描画単位が指定していないと小さい
            g.PageUnit = System.Drawing.GraphicsUnit.Pixel;
            // Bicubic interpolation governs the later DrawImage calls, which stretch the chart
            // bitmaps to their boxes.
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

            // Stays true unless a department or doctor name exists; a hospital name alone keeps it
            // true. Many y positions further down pick a smaller offset while it is true.
            bool flgNoneTitle = true;
            // Pen width scales with resolution but never drops under one pixel: LogPixelH = 3
            // gives 0.6, which is raised to 1.
            float tPenW = (float)(0.2 * dif2.LogPixelH);
            if (1.0 > tPenW) tPenW = 1;
            Pen thinPen = new Pen(System.Drawing.Brushes.Black, tPenW);
            StringFormat sf = new StringFormat();
            float fontsize = (float)(4 * dif2.LogPixelH);
            // Size is in pixels, matching the Pixel page unit set above. Most labels use this font
            // or a bold or underlined copy of it.
            System.Drawing.Font f = new System.Drawing.Font("ＭＳ ゴシック", fontsize, System.Drawing.GraphicsUnit.Pixel);
            int px;
            int py;
            int bw;
            int bh;
            // The outer frame starts 8 layout units in and 10 down, and is 190 wide by 264 high.
            px = (int)(8 * dif2.LogPixelW);
            py = (int)(10 * dif2.LogPixelH);
            bw = (int)(190 * dif2.LogPixelW);
            bh = (int)(264 * dif2.LogPixelH);

            int cx;
            // Horizontal centre of the frame, used by the centred header lines and, on Doctor
            // reports, by the section headings.
            cx = px + bw / 2;

            g.DrawRectangle(thinPen, new System.Drawing.Rectangle(px, py, bw, bh));

            // 医療機関名、診療科名、主治医名
            int y = py + (int)(5 * dif2.LogPixelH);
            int x = cx;
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;
            string str = "";
            // An empty hospital name skips the line. A null one would throw here, because Length
            // is read.
            if (this.PASESA_ViewModel.HospitalName.Length != 0)
            {
                // Bold copy of the base font, disposed straight after its single use.
                System.Drawing.Font fontB = new System.Drawing.Font(f, f.Style | System.Drawing.FontStyle.Bold);
                g.DrawString(this.PASESA_ViewModel.HospitalName, fontB, System.Drawing.Brushes.Black, x, y, sf);
                fontB.Dispose();
            }
            // Either name switches the header to two-line mode. Department and doctor names are
            // joined with no separator on a second line, 13.5 units down, and flgNoneTitle is
            // cleared.
            if ((this.PASESA_ViewModel.DoctorName.Length != 0) || (this.PASESA_ViewModel.DepartmentName.Length != 0))
            {
                flgNoneTitle = false;
                fontsize = (float)(4 * dif2.LogPixelH);
                System.Drawing.Font font = new System.Drawing.Font("ＭＳ ゴシック", fontsize, System.Drawing.GraphicsUnit.Pixel);
                str = string.Format("{0}{1}", this.PASESA_ViewModel.DepartmentName, this.PASESA_ViewModel.DoctorName);
                y = py + (int)(13.5 * dif2.LogPixelH);
                g.DrawString(str, font, System.Drawing.Brushes.Black, x, y, sf);
                font.Dispose();
            }

            // The rule below the header sits 10 units down in single-line mode and 19 in two-line
            // mode.
            y = GetTitleLinePos(py, flgNoneTitle, dif2.LogPixelH);
            g.DrawLine(thinPen, new System.Drawing.Point(px, y), new System.Drawing.Point(px + bw, y));


            //通常印刷		受診者用
            //上記以外		医師用
            sf.Alignment = StringAlignment.Near;
            sf.LineAlignment = StringAlignment.Center;
            // The title starts 3 units inside the left edge. It is placed 5 units down without
            // names or 13 with them, which is the row of the centred names line.
            x = px + (int)(3 * dif2.LogPixelW);
            if (flgNoneTitle)
            {
                y = py + (int)(5 * dif2.LogPixelH);
            }
            else
            {
                y = py + (int)(13 * dif2.LogPixelH);
            }
            str = "測定結果報告書";
            // Only the suffix depends on Kind; the rest of the title is shared.
            if (Kind == _Kind.Normal)
            {
                str += "(受診者用)";
            }
            else
            {
                str += "(医師用)";
            }
            g.DrawString(str, f, System.Drawing.Brushes.Black, x, y, sf);

            // Far alignment makes x the right end of the text, so RealTime ends 3 units inside the
            // right edge of the frame, on the title's row.
            sf.Alignment = StringAlignment.Far;
            x = px + bw - (int)(3 * dif2.LogPixelW);
            g.DrawString(this.PASESA_ViewModel.RealTime, f, System.Drawing.Brushes.Black, x, y, sf);


            // The accent pen is 0.3 units wide, with the same one-pixel floor as the thin pen.
            tPenW = (float)(0.3 * dif2.LogPixelH);
            if (1.0 > tPenW) tPenW = 1;
            Pen colorPen = new Pen(System.Drawing.Color.FromArgb(0x41, 0x69, 0xe1), tPenW);

            int lx;
            int lx2;

            // ロイヤルブルー
            lx = px + (int)(57 * dif2.LogPixelW);
            // Both accent lines run from 57 to 135 units across. The first sits 1 unit below the
            // frame top; the second sits under the header at 8 units, or at 17.5 units when the
            // names line is shown.
            lx2 = px + (int)(135 * dif2.LogPixelW);
            y = py + (int)(1 * dif2.LogPixelH);
            g.DrawLine(colorPen, lx, y, lx2, y);

            if (flgNoneTitle)
            {
                y = py + (int)(8 * dif2.LogPixelH);
            }
            else
            {
                y = py + (int)((17.5) * dif2.LogPixelH);
            }
            g.DrawLine(colorPen, lx, y, lx2, y);


            colorPen.Dispose();

            sf.Alignment = StringAlignment.Near;

            // The patient block sits on the right half of the frame, 105 units across and 25 down.
            y = py + (int)(25 * dif2.LogPixelH);
            x = px + (int)(105 * dif2.LogPixelW);

            // フォント拡張サイズ
            int font_inc_size = (int)(9 * dif2.LogPixelH);

            // 医師用
            bool enaInfoIncl = (Kind == _Kind.Doctor);
            // Only a Doctor report with a names line moves the block 4 units down and shortens the
            // step by 0.4 units: with LogPixelH = 10 the step falls from 90 to 86 pixels. Because
            // the cast truncates, any LogPixelH below 2.5 leaves the step unchanged.
            if (enaInfoIncl && !flgNoneTitle)
            {
                y += (int)(4 * dif2.LogPixelH);
                font_inc_size -= (int)(0.4 * dif2.LogPixelH);
            }

            // Each patient line is underlined and moves y down by one step. After the last line, y
            // holds the measurement-time row, and the grid below is anchored to it.
            System.Drawing.Font fontU = new System.Drawing.Font(f, f.Style | System.Drawing.FontStyle.Underline);
            str = string.Format("氏名：{0}様", this.PASESA_ViewModel.GetUserName);
            g.DrawString(str, fontU, System.Drawing.Brushes.Black, x, y, sf);
            y += font_inc_size;

            str = string.Format("識別番号：{0}", this.PASESA_ViewModel.GetNO);
            g.DrawString(str, fontU, System.Drawing.Brushes.Black, x, y, sf);
            y += font_inc_size;

            str = string.Format("ID：{0}", this.PASESA_ViewModel.GetID);
            g.DrawString(str, fontU, System.Drawing.Brushes.Black, x, y, sf);
            y += font_inc_size; ;

            str = string.Format("年齢：{0}{1}", this.PASESA_ViewModel.GetAgeString,"歳");
            g.DrawString(str, fontU, System.Drawing.Brushes.Black, x, y, sf);
            y += font_inc_size; ;

            str = string.Format("性別：{0}{1}", this.PASESA_ViewModel.GetSex, "性");
            g.DrawString(str, fontU, System.Drawing.Brushes.Black, x, y, sf);
            y += font_inc_size; ;

            str = string.Format("測定日時：{0}", this.PASESA_ViewModel.InspectionTime);
            g.DrawString(str, fontU, System.Drawing.Brushes.Black, x, y, sf);

            fontU.Dispose();

            // The grid starts 7 units under the measurement-time row, aligned with the patient
            // block's left edge. Each cell is 40 units wide and 28 high.
            int bx = x;
            int by = y + (int)(7 * dif2.LogPixelH);
            bw = (int)(40 * dif2.LogPixelW);
            bh = (int)(28 * dif2.LogPixelH);

            // Area[i, j] is the top-left corner of column i, row j. Columns 0 and 1 are the two
            // cell columns, and column 2 only records the right edge. Rows 0 to 2 are the cells,
            // and row 3 is the thin strip below them.
            System.Drawing.Point[,] Area = new System.Drawing.Point[3, 4];

            y = by;
            // Draws five horizontal lines: four spaced bh apart, then one 7 units lower that
            // closes the strip. With by = 1000, bh = 280 and LogPixelH = 10 they fall at 1000,
            // 1280, 1560, 1840 and 1910, and the first four become the row tops.
            for (int j = 0; j < 5; j++)
            {
                if (j < 4)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        Area[i, j].Y = y;
                    }
                }
                g.DrawLine(thinPen, bx, y, bx + bw * 2, y);
                if (j < 3)
                {
                    y += bh;
                }
                else
                {
                    y += (int)(7 * dif2.LogPixelH);
                }
            }

            x = bx;
            // Draws three vertical lines, at bx, bx + bw and bx + 2bw. The outer two reach down
            // into the strip; the middle one stops at the bottom of the grid, so the strip reads
            // as a single merged cell.
            for(int i = 0; i<3; i++)
            {
                int ey;

                for(int j = 0; j < 4; j++)
                {
                    Area[i, j].X = x;
                }

                ey = (by + bh * 3);
                if (i != 1) ey += (int)(7 * dif2.LogPixelH);

                g.DrawLine(thinPen, x, by, x, ey);
                x += bw;
            }

            // Current values are centred half a cell across and 7 units below each row top.
            int vx;
            int vy;
            vy = (int)(7 * dif2.LogPixelH);
            vx = (int)(bw / 2.0);
            sf.LineAlignment = StringAlignment.Center;
            sf.Alignment = StringAlignment.Center;
            fontsize = (float)(6 * dif2.LogPixelH);
            System.Drawing.Font font2 = new System.Drawing.Font("ＭＳ 明朝", fontsize, System.Drawing.GraphicsUnit.Pixel);
            // Column 0 holds systolic pressure, pulse and API, and column 1 holds diastolic
            // pressure, vascular age and AVI, from top row to bottom.
            g.DrawString(this.PASESA_ViewModel.SystolicBloodPressureString, font2, System.Drawing.Brushes.Black, Area[0, 0].X + vx, Area[0, 0].Y + vy, sf);
            g.DrawString(this.PASESA_ViewModel.DiastolicPressureString, font2, System.Drawing.Brushes.Black, Area[1, 0].X + vx, Area[1, 0].Y + vy, sf);
            g.DrawString(this.PASESA_ViewModel.PulseString, font2, System.Drawing.Brushes.Black, Area[0, 1].X + vx, Area[0, 1].Y + vy, sf);
            g.DrawString(this.PASESA_ViewModel.VascularAgeString, font2, System.Drawing.Brushes.Black, Area[1, 1].X + vx, Area[1, 1].Y + vy, sf);
            g.DrawString(this.PASESA_ViewModel.ApiString, font2, System.Drawing.Brushes.Black, Area[0, 2].X + vx, Area[0, 2].Y + vy, sf);
            g.DrawString(this.PASESA_ViewModel.AviString, font2, System.Drawing.Brushes.Black, Area[1, 2].X + vx, Area[1, 2].Y + vy, sf);
            font2.Dispose();

            // Previous values are left aligned, 8 units in and 14 down. Blood pressure, pulse and
            // vascular age get a unit suffix; API and AVI get none.
            vy = (int)(14 * dif2.LogPixelH);
            vx = (int)(8 * dif2.LogPixelW);
            sf.Alignment = StringAlignment.Near;
            fontsize = (float)(4 * dif2.LogPixelH);
            System.Drawing.Font font3 = new System.Drawing.Font("ＭＳ 明朝", fontsize, System.Drawing.GraphicsUnit.Pixel);
            str = string.Format("({0})  mmHg", this.PASESA_ViewModel.SystolicBloodPressurePrevString);
            g.DrawString(str, font3, System.Drawing.Brushes.Black, Area[0, 0].X + vx, Area[0, 0].Y + vy, sf);

            str = string.Format("({0})  mmHg", PASESA_ViewModel.DiastolicPressurePrevString);
            g.DrawString(str, font3, System.Drawing.Brushes.Black, Area[1, 0].X + vx, Area[1, 0].Y + vy, sf);

            str = string.Format("({0})  回/分", PASESA_ViewModel.PulsePrevString);
            g.DrawString(str, font3, System.Drawing.Brushes.Black, Area[0, 1].X + vx, Area[0, 1].Y + vy, sf);

            str = string.Format("({0})  歳", PASESA_ViewModel.VascularAgePrevString);
            g.DrawString(str, font3, System.Drawing.Brushes.Black, Area[1, 1].X + vx, Area[1, 1].Y + vy, sf);

            str = string.Format("({0})", PASESA_ViewModel.ApiPrevString);
            g.DrawString(str, font3, System.Drawing.Brushes.Black, Area[0, 2].X + vx, Area[0, 2].Y + vy, sf);

            str = string.Format("({0})", PASESA_ViewModel.AviPrevString);
            g.DrawString(str, font3, System.Drawing.Brushes.Black, Area[1, 2].X + vx, Area[1, 2].Y + vy, sf);
            font3.Dispose();


            //ラベルの表示
            int lw;
            int lh;
            // Each cell gets a 38 × 8 band, 18 units below the row top, filled with the label
            // colour and holding the label text.
            lw = (int)(38 * dif2.LogPixelW);
            lh = (int)(8 * dif2.LogPixelH);
            vy = (int)(18 * dif2.LogPixelH);
            vx = (int)(1 * dif2.LogPixelW);
            // label, LabelColor, WaveMark and WaveColor are all indexed [column, row], which
            // matches Area[iy, ix] in the loop below.
            string[,] label =
            {
                {"最高血圧","脈拍","ＡＰＩ" },
                {"最低血圧","血管年齢","ＡＶＩ" }
            };

            System.Drawing.Color[,] LabelColor =
            {
                { System.Drawing.Color.PaleTurquoise, System.Drawing.Color.PaleTurquoise, System.Drawing.Color.PaleTurquoise },
                { System.Drawing.Color.PaleTurquoise, System.Drawing.Color.PaleTurquoise, System.Drawing.Color.PaleTurquoise }
            };

            // The entry for column 1, row 1 is empty, so vascular age never gets a mark.
            String[,] WaveMark =
            {
                { "△","〇","■" },
                { "▼","","◇" }
            };

            //判定レベルに沿った表示色テーブル
            System.Drawing.Color[,] WaveColor =
            {
                { this.PASESA_ViewModel.trendOutput.colorSystolicBloodPressure,this.PASESA_ViewModel.trendOutput.colorPulse,this.PASESA_ViewModel.trendOutput.colorAPI },
                { this.PASESA_ViewModel.trendOutput.colorDiastolicPressure,System.Drawing.Color.PaleTurquoise,this.PASESA_ViewModel.trendOutput.colorAVI}
            };

            System.Drawing.Font font4 = new System.Drawing.Font(f, f.Style | System.Drawing.FontStyle.Bold);
            // ix walks the rows and iy the columns. The two brushes are created and disposed for
            // each cell.
            for (int ix = 0; ix < 3; ix++)
            {
                for (int iy = 0; iy < 2; iy++)
                {
                    System.Drawing.SolidBrush brush1 = new System.Drawing.SolidBrush(LabelColor[iy, ix]);
                    System.Drawing.SolidBrush brush2 = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
                    // The label starts 1 unit right of the band corner. LineAlignment is still
                    // Center from the value text, so the 4-unit drop lands on the middle of the
                    // 8-unit band.
                    System.Drawing.RectangleF rect = new System.Drawing.RectangleF(Area[iy, ix].X + vx, Area[iy, ix].Y + vy, lw, lh);
                    g.FillRectangle(brush1, rect);
                    g.DrawString(label[iy, ix], font4, brush2, (float)(Area[iy, ix].X + vx + 1 * dif2.LogPixelW), (float)(Area[iy, ix].Y + vy + 4 * dif2.LogPixelH), sf);

                    //波形記号の表示
                    //医師用ではないとき
                    if (Kind == _Kind.Normal)
                    {
                        // On Normal reports a mark coloured from trendOutput is drawn 33 units
                        // right of the band corner, near the band's right end.
                        System.Drawing.SolidBrush brush3 = new System.Drawing.SolidBrush(WaveColor[iy, ix]);
                        g.DrawString(WaveMark[iy, ix], f, brush3, (float)(Area[iy, ix].X + vx + 33 * dif2.LogPixelW), (float)(Area[iy, ix].Y + vy + 4 * dif2.LogPixelH), sf);
                        brush3.Dispose();
                    }
                    brush1.Dispose();
                    brush2.Dispose();
                }
            }

            font4.Dispose();




            // The previous measurement time is centred at bx + bw, the middle of the two columns,
            // and 3.5 units down, halfway through the 7-unit strip.
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;

            str = string.Format("前回測定日時：({0})", this.PASESA_ViewModel.InspectionTimePrev);
            x = bx + bw;
            y = Area[0, 3].Y + (int)(3.5 * dif2.LogPixelH);

            g.DrawString(str, f, System.Drawing.Brushes.Black, x, y, sf);

            sf.Alignment = StringAlignment.Center;
            // Near line alignment hangs the note from the strip's bottom line, 7 units below the
            // strip top.
            sf.LineAlignment = StringAlignment.Near;
            x = bx + bw;
            y = Area[0, 3].Y + (int)(7 * dif2.LogPixelH);

            fontsize = (float)(3 * dif2.LogPixelH);
            System.Drawing.Font fontNOTE = new System.Drawing.Font("ＭＳ ゴシック", fontsize, System.Drawing.GraphicsUnit.Pixel);
            g.DrawString("※カッコ内は前回測定結果です※", fontNOTE, System.Drawing.Brushes.Black, x, y, sf);
            fontNOTE.Dispose();
            fontNOTE = null;


            sf.Alignment = StringAlignment.Near;
            sf.LineAlignment = StringAlignment.Near;

            string ver_devId;

            // Both branches print this string in their footers.
            ver_devId = "version:  1.0.0.0  device id:  PASESA3";

            //受診者用
            if (Kind == _Kind.Normal)
            {
                //「JSH2019高血圧治療ガイドラインより作図」
                y = py + (int)(178 * dif2.LogPixelH);
                // On Normal reports a source caption sits at 178 units. Two grey rules, at 181 or
                // 182 and at 257 or 258 units, bound the lower chart area.
                x = px + (int)(30 * dif2.LogPixelW);
                str = "JSH2019高血圧治療ガイドラインより作図";
                g.DrawString(str, f, System.Drawing.Brushes.Black, x, y, sf);

                lx = px + (int)(20 * dif2.LogPixelW);
                lx2 = px + (int)(173 * dif2.LogPixelW);
                // The grey pen reuses tPenW, which still holds the 0.3-unit accent width.
                Pen colorPen2 = new Pen(System.Drawing.Brushes.Gray, tPenW);

                if (flgNoneTitle)
                {
                    y = py + (int)(181 * dif2.LogPixelH);
                }
                else
                {
                    y = py + (int)(182 * dif2.LogPixelH);
                }

                g.DrawLine(colorPen2, lx, y, lx2, y);


                if (flgNoneTitle)
                {
                    y = py + (int)(257 * dif2.LogPixelH);
                }
                else
                {
                    y = py + (int)(258 * dif2.LogPixelH);
                }
                g.DrawLine(colorPen2, lx, y, lx2, y);
                colorPen2.Dispose();

                // Footer text uses a 3-unit font, at 131 and 126 units across, near the bottom of
                // the frame.
                fontsize = (float)(3 * dif2.LogPixelH);
                System.Drawing.Font font7 = new System.Drawing.Font("ＭＳ ゴシック", fontsize, System.Drawing.GraphicsUnit.Pixel);
                x = px + (int)(131 * dif2.LogPixelW);
                y = py + (int)(254 * dif2.LogPixelH);
                str = "株式会社エグザンプル Example Instruments Co.";
                g.DrawString(str, font7, System.Drawing.Brushes.Black, x, y, sf);
                x = px + (int)(126 * dif2.LogPixelW);
                y = py + (int)(261 * dif2.LogPixelH);
                str = ver_devId;
                g.DrawString(str, font7, System.Drawing.Brushes.Black, x, y, sf);
                font7.Dispose();

                // Each chart is loaded from a fixed file path, drawn, and disposed at once. If the
                // file cannot be opened, the Bitmap constructor throws and nothing after it is
                // drawn.
                Bitmap bmpTrend;

                // 問診表左上のグラフ
                bmpTrend = new Bitmap("C:\\PASESA3\\Trend.png");

                // The trend chart fills an 80-unit-wide box at the upper left. It starts at 12
                // units and is 70 high without the names line, or starts at 20 and is 67 high with
                // it.
                x = px + (int)(15 * dif2.LogPixelW);
                if (flgNoneTitle)
                {
                    y = py + (int)(12 * dif2.LogPixelH);
                    bh = (int)(70 * dif2.LogPixelH);
                }
                else
                {
                    y = py + (int)(20 * dif2.LogPixelH);
                    bh = (int)(67 * dif2.LogPixelH);
                }

                bw = (int)(80 * dif2.LogPixelW);

                // The source rectangle is the whole bitmap and the destination box is fixed, so
                // the image is stretched to the box and its aspect ratio is not kept.
                Rectangle srcBP = new Rectangle(0, 0, bmpTrend.Width, bmpTrend.Height);
                Rectangle dstBP = new Rectangle(x, y, bw, bh);
                g.DrawImage(bmpTrend, dstBP, srcBP, GraphicsUnit.Pixel);
                bmpTrend.Dispose();
                bmpTrend = null;

                Bitmap bmpBPLevel;
                bmpBPLevel = new Bitmap("C:\\PASESA3\\BPlevel.png");

                // The pressure-level chart ends at 175 units in both modes (87 + 88 or 93 + 82),
                // just above the caption at 178.
                x = px + (int)(6 * dif2.LogPixelW);
                if (flgNoneTitle)
                {
                    y = py + (int)(87 * dif2.LogPixelH);
                    bh = (int)(88 * dif2.LogPixelH);
                }
                else
                {
                    y = py + (int)(93 * dif2.LogPixelH);
                    bh = (int)(82 * dif2.LogPixelH);
                }
                bw = (int)(77 * dif2.LogPixelW);

                srcBP = new Rectangle(0, 0, bmpBPLevel.Width, bmpBPLevel.Height);
                dstBP = new Rectangle(x, y, bw, bh);
                g.DrawImage(bmpBPLevel, dstBP, srcBP, GraphicsUnit.Pixel);
                bmpBPLevel.Dispose();
                bmpBPLevel = null;

                Bitmap bmpAPILevel;
                bmpAPILevel = new Bitmap("C:\\PASESA3\\APIlevel.png");

                // The API chart starts at 184 units and is 67 high, so it ends at 251, between the
                // two grey rules.
                x = px + (int)(8 * dif2.LogPixelW);
                y = py + (int)(184 * dif2.LogPixelH);
                bw = (int)(80 * dif2.LogPixelW);
                bh = (int)(67 * dif2.LogPixelH);

                srcBP = new Rectangle(0, 0, bmpAPILevel.Width, bmpAPILevel.Height);
                dstBP = new Rectangle(x, y, bw, bh);
                g.DrawImage(bmpAPILevel, dstBP, srcBP, GraphicsUnit.Pixel);
                bmpAPILevel.Dispose();
                bmpAPILevel = null;

                Bitmap bmpAVILevel;
                bmpAVILevel = new Bitmap("C:\\PASESA3\\AVIlevel.png");


                // The AVI chart keeps the API chart's y, width and height, and only moves x to 101
                // units, so the two charts sit side by side.
                x = px + (int)(101 * dif2.LogPixelW);
                srcBP = new Rectangle(0, 0, bmpAVILevel.Width, bmpAVILevel.Height);
                dstBP = new Rectangle(x, y, bw, bh);
                g.DrawImage(bmpAVILevel, dstBP, srcBP, GraphicsUnit.Pixel);
                bmpAVILevel.Dispose();
                bmpAVILevel = null;
            }
            else //医師用
            {
                // Doctor branch: two headed sections, with waveform graphs above and the API and
                // AVI charts below.
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Near;

                //脈波図
                y = GetTitleLinePos(py, flgNoneTitle, dif2.LogPixelH);
                // The first heading hangs 1 unit below the header rule, centred at cx.
                y += (int)(1 * dif2.LogPixelH);
                x = cx;
                System.Drawing.Font font6 = new System.Drawing.Font(f, f.Style | System.Drawing.FontStyle.Bold);
                str = "〈〈脈波図〉〉";
                g.DrawString(str, font6, System.Drawing.Brushes.Black, x, y, sf);
                // TextRenderer measures the heading so the decoration strokes match its height.
                // The second heading reuses the same height.
                Size sz = System.Windows.Forms.TextRenderer.MeasureText(g, str, font6);
                float textH = sz.Height;
                // Stroke runs start at 1 and at 111 units across. Thirty strokes 2.7 units apart
                // span about 78 units, so the runs flank the centred heading.
                x = px + (int)(1 * dif2.LogPixelW);
                DecorationLine(g, dif2, new System.Drawing.Point(x, y), textH);
                x = px + (int)(111 * dif2.LogPixelW);
                DecorationLine(g, dif2, new System.Drawing.Point(x, y), textH);

                lx = px + (int)(20 * dif2.LogPixelW);
                lx2 = px + (int)(173 * dif2.LogPixelW);
                Pen colorPen2 = new Pen(System.Drawing.Brushes.Gray, tPenW);

                // The rule between the sections sits at 186 or 187 units, and the second heading
                // hangs 1 unit below it.
                if (flgNoneTitle)
                {
                    y = py + (int)(186 * dif2.LogPixelH);
                }
                else
                {
                    y = py + (int)(187 * dif2.LogPixelH);
                }

                g.DrawLine(colorPen2, lx, y, lx2, y);

                y += (int)(1 * dif2.LogPixelH);
                x = cx;
                g.DrawString("〈〈血管指標〉〉", font6, System.Drawing.Brushes.Black, x, y, sf);
                x = px + (int)(1 * dif2.LogPixelW);
                DecorationLine(g, dif2, new System.Drawing.Point(x, y), textH);
                x = px + (int)(111 * dif2.LogPixelW);
                DecorationLine(g, dif2, new System.Drawing.Point(x, y), textH);

                // The rule that closes the lower section sits at 255 or 256 units.
                if (flgNoneTitle)
                {
                    y = py + (int)(255 * dif2.LogPixelH);
                }
                else
                {
                    y = py + (int)(256 * dif2.LogPixelH);
                }
                g.DrawLine(colorPen2, lx, y, lx2, y);
                colorPen2.Dispose();
                font6.Dispose();

                // With Far line alignment, each caption's bottom lands on the top of its graph
                // box, so captions sit just above the graphs, centred at 50 units across.
                sf.LineAlignment = StringAlignment.Far;
                sf.Alignment = StringAlignment.Center;

                vx = px + (int)(50 * dif2.LogPixelW);
                Bitmap bmpMain;
                bmpMain = new Bitmap("C:\\PASESA3\\Main.png");

                // Each waveform image is fitted into a box 95 units wide. CalcDrawArea keeps its
                // aspect ratio: loc is the offset inside the box and dstsz is the drawn size.
                x = px + (int)(2 * dif2.LogPixelW);
                if (flgNoneTitle)
                {
                    y = py + (int)(24 * dif2.LogPixelH);
                    bh = (int)(47 * dif2.LogPixelH);
                }
                else
                {
                    y = py + (int)(32 * dif2.LogPixelH);
                    bh = (int)(46 * dif2.LogPixelH);
                }
                bw = (int)(95 * dif2.LogPixelW);

                System.Drawing.Point loc = new System.Drawing.Point();
                System.Drawing.Size dstsz = new System.Drawing.Size();
                CalcDrawArea(new System.Drawing.Size(bw, bh), new System.Drawing.Size(bmpMain.Width, bmpMain.Height), ref loc, ref dstsz);

                Rectangle srcBP = new Rectangle(0, 0, bmpMain.Width, bmpMain.Height);
                // The fitted image is shifted by loc, so a wide image is centred vertically and a
                // tall one horizontally.
                Rectangle dstBP = new Rectangle(x + loc.X, y + loc.Y, dstsz.Width, dstsz.Height);
                g.DrawImage(bmpMain, dstBP, srcBP, GraphicsUnit.Pixel);
                bmpMain.Dispose();
                bmpMain = null;

                g.DrawString("脈波振幅グラフ", f, System.Drawing.Brushes.Black, vx, y, sf);

                Bitmap bmpSpeed = new Bitmap("C:\\PASESA3\\Speed.png");
                // Graph boxes start at 24, 79 and 134 units without the names line, or at 32, 86
                // and 139 with it. bw and bh stay as set for the first box.
                if (flgNoneTitle)
                {
                    y = py + (int)(79 * dif2.LogPixelH);
                }
                else
                {
                    y = py + (int)(86 * dif2.LogPixelH);
                }
                CalcDrawArea(new System.Drawing.Size(bw, bh), new System.Drawing.Size(bmpSpeed.Width, bmpSpeed.Height), ref loc, ref dstsz);
                srcBP = new Rectangle(0, 0, bmpSpeed.Width, bmpSpeed.Height);
                dstBP = new Rectangle(x + loc.X, y + loc.Y, dstsz.Width, dstsz.Height);
                g.DrawImage(bmpSpeed, dstBP, srcBP, GraphicsUnit.Pixel);
                bmpSpeed.Dispose();
                bmpSpeed = null;

                g.DrawString("速度脈波振幅グラフ", f, System.Drawing.Brushes.Black, vx, y, sf);


                Bitmap bmpWave;
                bmpWave = new Bitmap("C:\\PASESA3\\Wave.png");

                if (flgNoneTitle)
                {
                    y = py + (int)(134 * dif2.LogPixelH);
                }
                else
                {
                    y = py + (int)(139 * dif2.LogPixelH);
                }
                CalcDrawArea(new System.Drawing.Size(bw, bh), new System.Drawing.Size(bmpWave.Width, bmpWave.Height), ref loc, ref dstsz);
                srcBP = new Rectangle(0, 0, bmpWave.Width, bmpWave.Height);
                dstBP = new Rectangle(x + loc.X, y + loc.Y, dstsz.Width, dstsz.Height);
                g.DrawImage(bmpWave, dstBP, srcBP, GraphicsUnit.Pixel);
                bmpWave.Dispose();
                bmpWave = null;

                g.DrawString("脈波グラフ", f, System.Drawing.Brushes.Black, vx, y, sf);


                Bitmap bmpAPILevel;
                bmpAPILevel = new Bitmap("C:\\PASESA3\\APIlevel.png");

                // The doctor-layout API and AVI charts are 55 units high from 195, so they end at
                // 250, where the footer note starts.
                x = px + (int)(8 * dif2.LogPixelW);
                y = py + (int)(195 * dif2.LogPixelH);
                bw = (int)(80 * dif2.LogPixelW);
                bh = (int)(55 * dif2.LogPixelH);

                srcBP = new Rectangle(0, 0, bmpAPILevel.Width, bmpAPILevel.Height);
                dstBP = new Rectangle(x, y, bw, bh);
                g.DrawImage(bmpAPILevel, dstBP, srcBP, GraphicsUnit.Pixel);
                bmpAPILevel.Dispose();
                bmpAPILevel = null;

                Bitmap bmpAVILevel;
                bmpAVILevel = new Bitmap("C:\\PASESA3\\AVIlevel.png");

                x = px + (int)(101 * dif2.LogPixelW);
                srcBP = new Rectangle(0, 0, bmpAVILevel.Width, bmpAVILevel.Height);
                dstBP = new Rectangle(x, y, bw, bh);
                g.DrawImage(bmpAVILevel, dstBP, srcBP, GraphicsUnit.Pixel);
                bmpAVILevel.Dispose();
                bmpAVILevel = null;

                y = py + (int)(250 * dif2.LogPixelH);
                x = px + (int)(14 * dif2.LogPixelW);
                fontsize = (float)(3 * dif2.LogPixelH);
                System.Drawing.Font font8 = new System.Drawing.Font("ＭＳ ゴシック", fontsize, System.Drawing.GraphicsUnit.Pixel);
                str = "指標ＡＶＩ、ＡＰＩの解説は右記のＷＥＢサイトにあります。 株式会社エグザンプル";
                // The note is drawn without a StringFormat, so x and y are its top-left corner.
                g.DrawString(str, font8, System.Drawing.Brushes.Black, x, y);
                // The measured width places the underlined text that follows 2 units past the
                // note's end.
                sz = System.Windows.Forms.TextRenderer.MeasureText(g, str, font8);

                System.Drawing.Font font11 = new System.Drawing.Font("ＭＳ 明朝", fontsize, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Pixel);
                g.DrawString("http://www.example-instruments.example/", font11, System.Drawing.Brushes.Black, x + sz.Width + (int)(2 * dif2.LogPixelW), y);
                font11.Dispose();

                // sf still holds Center and Far from the caption setup, so x is the centre of the
                // version line and y is its bottom.
                x = px + (int)(155 * dif2.LogPixelW);
                y = py + (int)(262 * dif2.LogPixelH);
                str = ver_devId;
                g.DrawString(str, font8, System.Drawing.Brushes.Black, x, y, sf);
                font8.Dispose();
            }
            // The base font, thin pen and StringFormat are shared by both branches, so they are
            // released only after the branch ends.
            f.Dispose();
            thinPen.Dispose();
            sf.Dispose();

        }



        /// <summary>
        /// Draws the same page through PDFsharp, using the same layout numbers and the same
        /// flgNoneTitle and Kind branching as PrintOut. Fonts use Unicode encoding with default
        /// embedding, colours come from System.Drawing ARGB values, and bitmaps pass through
        /// ToXImage. The doctor headings carry their decoration inside the heading text, and the
        /// footer has only the note. Layout changes must be made here as well as in PrintOut to
        /// keep the two outputs alike.
        /// </summary>
        public void PrintOutPdf(PdfSharp.Drawing.XGraphics g, PrinterInfo.sDrawInfo2 dif2)
        {
            // Unicode encoding lets PDFsharp write the Japanese labels, which a single-byte
            // encoding cannot represent.
            PdfSharp.Pdf.PdfFontEncoding pdfFontEncoding = PdfSharp.Pdf.PdfFontEncoding.Unicode;
            PdfSharp.Pdf.PdfFontEmbedding pdfFontEmbedding = PdfSharp.Pdf.PdfFontEmbedding.Default;
            PdfSharp.Drawing.XPdfFontOptions xPdfFontOptions = new PdfSharp.Drawing.XPdfFontOptions(pdfFontEncoding, pdfFontEmbedding);

            bool flgNoneTitle = true;
            float tPenW = (float)(0.2 * dif2.LogPixelH);
            if (1.0 > tPenW) tPenW = 1;
            // The colour is carried over as the packed ARGB int from Color.ToArgb, which keeps
            // alpha and RGB.
            PdfSharp.Drawing.XPen thinPen = new PdfSharp.Drawing.XPen(PdfSharp.Drawing.XColor.FromArgb(System.Drawing.Color.Black.ToArgb()), tPenW);
            PdfSharp.Drawing.XStringFormat sf = new PdfSharp.Drawing.XStringFormat();
            float fontsize = (float)(4 * dif2.LogPixelH);
            // Every text style on this page is a separate XFont. Bold and underline are chosen
            // through XFontStyleEx, not derived from this one.
            PdfSharp.Drawing.XFont f = new PdfSharp.Drawing.XFont("Arial Unicode MS", fontsize, PdfSharp.Drawing.XFontStyleEx.Regular, xPdfFontOptions);
            int px;
            int py;
            int bw;
            int bh;
            px = (int)(8 * dif2.LogPixelW);
            py = (int)(10 * dif2.LogPixelH);
            bw = (int)(190 * dif2.LogPixelW);
            bh = (int)(264 * dif2.LogPixelH);

            int cx;
            cx = px + bw / 2;

            // Frame at the same 8, 10, 190 × 264 units as the GDI+ page.
            g.DrawRectangle(thinPen, new PdfSharp.Drawing.XRect(px, py, bw, bh));

            // 医療機関名、診療科名、主治医名
            int y = py + (int)(5 * dif2.LogPixelH);
            int x = cx;
            sf.Alignment = PdfSharp.Drawing.XStringAlignment.Center;
            sf.LineAlignment = PdfSharp.Drawing.XLineAlignment.Center;
            string str = "";
            if (this.PASESA_ViewModel.HospitalName.Length != 0)
            {
                fontsize = (float)(4 * dif2.LogPixelH);
                PdfSharp.Drawing.XFont fontB = new PdfSharp.Drawing.XFont("Arial Unicode MS", fontsize, PdfSharp.Drawing.XFontStyleEx.Bold, xPdfFontOptions);

                g.DrawString(this.PASESA_ViewModel.HospitalName, fontB, PdfSharp.Drawing.XBrushes.Black, x, y, sf);
            }
            // Same two-line rule as PrintOut: either name clears flgNoneTitle and adds the
            // 13.5-unit line.
            if ((this.PASESA_ViewModel.DoctorName.Length != 0) || (this.PASESA_ViewModel.DepartmentName.Length != 0))
            {
                flgNoneTitle = false;
                fontsize = (float)(4 * dif2.LogPixelH);
                PdfSharp.Drawing.XFont font = new PdfSharp.Drawing.XFont("Arial Unicode MS", fontsize, PdfSharp.Drawing.XFontStyleEx.Regular, xPdfFontOptions);

                str = string.Format("{0}{1}", this.PASESA_ViewModel.DepartmentName, this.PASESA_ViewModel.DoctorName);
                y = py + (int)(13.5 * dif2.LogPixelH);
                g.DrawString(str, font, PdfSharp.Drawing.XBrushes.Black, x, y, sf);
            }

            // GetTitleLinePos is shared with PrintOut, so both outputs place the rule identically.
            y = GetTitleLinePos(py, flgNoneTitle, dif2.LogPixelH);
            g.DrawLine(thinPen, new PdfSharp.Drawing.XPoint(px, y), new PdfSharp.Drawing.XPoint(px + bw, y));


            //通常印刷		受診者用
            //上記以外		医師用
            sf.Alignment = PdfSharp.Drawing.XStringAlignment.Near;
            sf.LineAlignment = PdfSharp.Drawing.XLineAlignment.Center;
            x = px + (int)(3 * dif2.LogPixelW);
            if (flgNoneTitle)
            {
                y = py + (int)(5 * dif2.LogPixelH);
            }
            else
            {
                y = py + (int)(13 * dif2.LogPixelH);
            }
            str = "測定結果報告書";
            if (Kind == _Kind.Normal)
            {
                str += "(受診者用)";
            }
            else
            {
                str += "(医師用)";
            }
            g.DrawString(str, f, PdfSharp.Drawing.XBrushes.Black, x, y, sf);

            sf.Alignment = PdfSharp.Drawing.XStringAlignment.Far;
            x = px + bw - (int)(3 * dif2.LogPixelW);
            g.DrawString(this.PASESA_ViewModel.RealTime, f, PdfSharp.Drawing.XBrushes.Black, x, y, sf);


            tPenW = (float)(0.3 * dif2.LogPixelH);
            if (1.0 > tPenW) tPenW = 1;
            // The accent colour goes through System.Drawing.Color so that both outputs use the
            // same value.
            PdfSharp.Drawing.XPen colorPen = new PdfSharp.Drawing.XPen(PdfSharp.Drawing.XColor.FromArgb(System.Drawing.Color.FromArgb(0x41, 0x69, 0xe1).ToArgb()), tPenW);

            int lx;
            int lx2;

            // ロイヤルブルー
            lx = px + (int)(57 * dif2.LogPixelW);
            lx2 = px + (int)(135 * dif2.LogPixelW);
            y = py + (int)(1 * dif2.LogPixelH);
            g.DrawLine(colorPen, lx, y, lx2, y);

            if (flgNoneTitle)
            {
                y = py + (int)(8 * dif2.LogPixelH);
            }
            else
            {
                y = py + (int)((17.5) * dif2.LogPixelH);
            }
            g.DrawLine(colorPen, lx, y, lx2, y);

            sf.Alignment = PdfSharp.Drawing.XStringAlignment.Near;

            y = py + (int)(25 * dif2.LogPixelH);
            x = px + (int)(105 * dif2.LogPixelW);

            // フォント拡張サイズ
            int font_inc_size = (int)(9 * dif2.LogPixelH);

            // 医師用
            bool enaInfoIncl = (Kind == _Kind.Doctor);
            if (enaInfoIncl && !flgNoneTitle)
            {
                y += (int)(4 * dif2.LogPixelH);
                font_inc_size -= (int)(0.4 * dif2.LogPixelH);
            }

            // The underlined font is built directly from the style flag, because XFont has no
            // copy-with-style constructor here.
            fontsize = (float)(4 * dif2.LogPixelH);
            PdfSharp.Drawing.XFont fontU = new PdfSharp.Drawing.XFont("Arial Unicode MS", fontsize, PdfSharp.Drawing.XFontStyleEx.Underline, xPdfFontOptions);

            str = string.Format("氏名：{0}様", this.PASESA_ViewModel.GetUserName);
            g.DrawString(str, fontU, PdfSharp.Drawing.XBrushes.Black, x, y, sf);
            y += font_inc_size;

            str = string.Format("識別番号：{0}", this.PASESA_ViewModel.GetNO);
            g.DrawString(str, fontU, PdfSharp.Drawing.XBrushes.Black, x, y, sf);
            y += font_inc_size;

            str = string.Format("ID：{0}", this.PASESA_ViewModel.GetID);
            g.DrawString(str, fontU, PdfSharp.Drawing.XBrushes.Black, x, y, sf);
            y += font_inc_size; ;

            // 年齢形式は"歳！"
            str = string.Format("年齢：{0}歳", this.PASESA_ViewModel.GetAgeString);
            g.DrawString(str, fontU, PdfSharp.Drawing.XBrushes.Black, x, y, sf);
            y += font_inc_size; ;

            str = string.Format("性別：{0}性", this.PASESA_ViewModel.GetSex);
            g.DrawString(str, fontU, PdfSharp.Drawing.XBrushes.Black, x, y, sf);
            y += font_inc_size; ;

            str = string.Format("測定日時：{0}", this.PASESA_ViewModel.InspectionTime);
            g.DrawString(str, fontU, PdfSharp.Drawing.XBrushes.Black, x, y, sf);

            int bx = x;
            int by = y + (int)(7 * dif2.LogPixelH);
            bw = (int)(40 * dif2.LogPixelW);
            bh = (int)(28 * dif2.LogPixelH);

            // The grid geometry and the Area indexing are identical to PrintOut's.
            System.Drawing.Point[,] Area = new System.Drawing.Point[3, 4];

            y = by;
            for (int j = 0; j < 5; j++)
            {
                if (j < 4)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        Area[i, j].Y = y;
                    }
                }
                g.DrawLine(thinPen, bx, y, bx + bw * 2, y);
                if (j < 3)
                {
                    y += bh;
                }
                else
                {
                    y += (int)(7 * dif2.LogPixelH);
                }
            }

            x = bx;
            for (int i = 0; i < 3; i++)
            {
                int ey;

                for (int j = 0; j < 4; j++)
                {
                    Area[i, j].X = x;
                }

                ey = (by + bh * 3);
                if (i != 1) ey += (int)(7 * dif2.LogPixelH);

                g.DrawLine(thinPen, x, by, x, ey);
                x += bw;
            }

            int vx;
            int vy;
            vy = (int)(7 * dif2.LogPixelH);
            vx = (int)(bw / 2.0);
            sf.LineAlignment = PdfSharp.Drawing.XLineAlignment.Center;
            sf.Alignment = PdfSharp.Drawing.XStringAlignment.Center;
            fontsize = (float)(6 * dif2.LogPixelH);
            PdfSharp.Drawing.XFont font2 = new PdfSharp.Drawing.XFont("Arial Unicode MS", fontsize, PdfSharp.Drawing.XFontStyleEx.Regular, xPdfFontOptions);
            g.DrawString(this.PASESA_ViewModel.SystolicBloodPressureString, font2, PdfSharp.Drawing.XBrushes.Black, Area[0, 0].X + vx, Area[0, 0].Y + vy, sf);
            g.DrawString(this.PASESA_ViewModel.DiastolicPressureString, font2, PdfSharp.Drawing.XBrushes.Black, Area[1, 0].X + vx, Area[1, 0].Y + vy, sf);
            g.DrawString(this.PASESA_ViewModel.PulseString, font2, PdfSharp.Drawing.XBrushes.Black, Area[0, 1].X + vx, Area[0, 1].Y + vy, sf);
            g.DrawString(this.PASESA_ViewModel.VascularAgeString, font2, PdfSharp.Drawing.XBrushes.Black, Area[1, 1].X + vx, Area[1, 1].Y + vy, sf);
            g.DrawString(this.PASESA_ViewModel.ApiString, font2, PdfSharp.Drawing.XBrushes.Black, Area[0, 2].X + vx, Area[0, 2].Y + vy, sf);
            g.DrawString(this.PASESA_ViewModel.AviString, font2, PdfSharp.Drawing.XBrushes.Black, Area[1, 2].X + vx, Area[1, 2].Y + vy, sf);

            vy = (int)(14 * dif2.LogPixelH);
            vx = (int)(8 * dif2.LogPixelW);
            sf.Alignment = PdfSharp.Drawing.XStringAlignment.Near;
            fontsize = (float)(4 * dif2.LogPixelH);
            PdfSharp.Drawing.XFont font3 = new PdfSharp.Drawing.XFont("Arial Unicode MS", fontsize, PdfSharp.Drawing.XFontStyleEx.Regular, xPdfFontOptions);
            str = string.Format("({0})  mmHg", this.PASESA_ViewModel.SystolicBloodPressurePrevString);
            g.DrawString(str, font3, PdfSharp.Drawing.XBrushes.Black, Area[0, 0].X + vx, Area[0, 0].Y + vy, sf);

            str = string.Format("({0})  mmHg", PASESA_ViewModel.DiastolicPressurePrevString);
            g.DrawString(str, font3, PdfSharp.Drawing.XBrushes.Black, Area[1, 0].X + vx, Area[1, 0].Y + vy, sf);

            str = string.Format("({0})  回/分", PASESA_ViewModel.PulsePrevString);
            g.DrawString(str, font3, PdfSharp.Drawing.XBrushes.Black, Area[0, 1].X + vx, Area[0, 1].Y + vy, sf);

            str = string.Format("({0})  歳", PASESA_ViewModel.VascularAgePrevString);
            g.DrawString(str, font3, PdfSharp.Drawing.XBrushes.Black, Area[1, 1].X + vx, Area[1, 1].Y + vy, sf);

            str = string.Format("({0})", PASESA_ViewModel.ApiPrevString);
            g.DrawString(str, font3, PdfSharp.Drawing.XBrushes.Black, Area[0, 2].X + vx, Area[0, 2].Y + vy, sf);

            str = string.Format("({0})", PASESA_ViewModel.AviPrevString);
            g.DrawString(str, font3, PdfSharp.Drawing.XBrushes.Black, Area[1, 2].X + vx, Area[1, 2].Y + vy, sf);


            //ラベルの表示
            int lw;
            int lh;
            lw = (int)(38 * dif2.LogPixelW);
            lh = (int)(8 * dif2.LogPixelH);
            vy = (int)(18 * dif2.LogPixelH);
            vx = (int)(1 * dif2.LogPixelW);
            string[,] label =
            {
                {"最高血圧","脈拍","ＡＰＩ" },
                {"最低血圧","血管年齢","ＡＶＩ" }
            };

            System.Drawing.Color[,] LabelColor =
            {
                { System.Drawing.Color.PaleTurquoise, System.Drawing.Color.PaleTurquoise, System.Drawing.Color.PaleTurquoise },
                { System.Drawing.Color.PaleTurquoise, System.Drawing.Color.PaleTurquoise, System.Drawing.Color.PaleTurquoise }
            };

            String[,] WaveMark =
            {
                { "△","〇","■" },
                { "▼","","◇" }
            };

            //判定レベルに沿った表示色テーブル
            System.Drawing.Color[,] WaveColor =
            {
                { this.PASESA_ViewModel.trendOutput.colorSystolicBloodPressure,this.PASESA_ViewModel.trendOutput.colorPulse,this.PASESA_ViewModel.trendOutput.colorAPI },
                { this.PASESA_ViewModel.trendOutput.colorDiastolicPressure,System.Drawing.Color.PaleTurquoise,this.PASESA_ViewModel.trendOutput.colorAVI}
            };

            // font4 takes the 4-unit size last assigned for the previous-value font and adds bold.
            PdfSharp.Drawing.XFont font4 = new PdfSharp.Drawing.XFont("Arial Unicode MS", fontsize, PdfSharp.Drawing.XFontStyleEx.Bold, xPdfFontOptions);
            for (int ix = 0; ix < 3; ix++)
            {
                for (int iy = 0; iy < 2; iy++)
                {
                    PdfSharp.Drawing.XSolidBrush brush1 = new PdfSharp.Drawing.XSolidBrush(PdfSharp.Drawing.XColor.FromArgb(LabelColor[iy, ix].ToArgb()));
                    PdfSharp.Drawing.XSolidBrush brush2 = new PdfSharp.Drawing.XSolidBrush(PdfSharp.Drawing.XColor.FromArgb(System.Drawing.Color.Black.ToArgb()));
                    PdfSharp.Drawing.XRect rect = new PdfSharp.Drawing.XRect(Area[iy, ix].X + vx, Area[iy, ix].Y + vy, lw, lh);
                    // DrawRectangle with a brush fills the band, which is the PDF counterpart of
                    // FillRectangle.
                    g.DrawRectangle(brush1, rect);
                    g.DrawString(label[iy, ix], font4, brush2, (float)(Area[iy, ix].X + vx + 1 * dif2.LogPixelW),
                        (float)(Area[iy, ix].Y + vy + 4 * dif2.LogPixelH), sf);

                    //波形記号の表示
                    //医師用ではないとき
                    if (Kind == _Kind.Normal)
                    {
                        // Marks are drawn in the regular base font, as on the GDI+ page.
                        PdfSharp.Drawing.XSolidBrush brush3 = new PdfSharp.Drawing.XSolidBrush(PdfSharp.Drawing.XColor.FromArgb(WaveColor[iy, ix].ToArgb()));
                        g.DrawString(WaveMark[iy, ix], f, brush3, (float)(Area[iy, ix].X + vx + 33 * dif2.LogPixelW),
                            (float)(Area[iy, ix].Y + vy + 4 * dif2.LogPixelH), sf);
                    }
                }
            }

            sf.Alignment = PdfSharp.Drawing.XStringAlignment.Center;
            sf.LineAlignment = PdfSharp.Drawing.XLineAlignment.Center;

            str = string.Format("前回測定日時：({0})", this.PASESA_ViewModel.InspectionTimePrev);
            x = bx + bw;
            y = Area[0, 3].Y + (int)(3.5 * dif2.LogPixelH);
            g.DrawString(str, f, PdfSharp.Drawing.XBrushes.Black, x, y, sf);

            sf.Alignment = PdfSharp.Drawing.XStringAlignment.Center;
            sf.LineAlignment = PdfSharp.Drawing.XLineAlignment.Near;
            x = bx + bw;
            y = Area[0, 3].Y + (int)(7 * dif2.LogPixelH);

            fontsize = (float)(3 * dif2.LogPixelH);
            PdfSharp.Drawing.XFont fontNOTE = new PdfSharp.Drawing.XFont("Arial Unicode MS", fontsize, PdfSharp.Drawing.XFontStyleEx.Regular, xPdfFontOptions);
            g.DrawString("※カッコ内は前回測定結果です※", fontNOTE, PdfSharp.Drawing.XBrushes.Black, x, y, sf);


            sf.Alignment = PdfSharp.Drawing.XStringAlignment.Near;
            sf.LineAlignment = PdfSharp.Drawing.XLineAlignment.Near;

            string ver_devId;

            ver_devId = "version:  1.0.0.0  device id:  PASESA3";

            //受診者用
            if (Kind == _Kind.Normal)
            {
                //「JSH2019高血圧治療ガイドラインより作図」
                y = py + (int)(178 * dif2.LogPixelH);
                x = px + (int)(30 * dif2.LogPixelW);
                str = "JSH2019高血圧治療ガイドラインより作図";
                // The Normal section repeats PrintOut's caption, rules, footer and chart boxes at
                // the same positions.
                g.DrawString(str, f, PdfSharp.Drawing.XBrushes.Black, x, y, sf);

                lx = px + (int)(20 * dif2.LogPixelW);
                lx2 = px + (int)(173 * dif2.LogPixelW);
                PdfSharp.Drawing.XPen colorPen2 = new PdfSharp.Drawing.XPen(PdfSharp.Drawing.XColor.FromArgb(System.Drawing.Color.Gray.ToArgb()), tPenW);

                if (flgNoneTitle)
                {
                    y = py + (int)(181 * dif2.LogPixelH);
                }
                else
                {
                    y = py + (int)(182 * dif2.LogPixelH);
                }

                g.DrawLine(colorPen2, lx, y, lx2, y);


                if (flgNoneTitle)
                {
                    y = py + (int)(257 * dif2.LogPixelH);
                }
                else
                {
                    y = py + (int)(258 * dif2.LogPixelH);
                }
                g.DrawLine(colorPen2, lx, y, lx2, y);

                fontsize = (float)(3 * dif2.LogPixelH);
                PdfSharp.Drawing.XFont font7 = new PdfSharp.Drawing.XFont("Arial Unicode MS", fontsize, PdfSharp.Drawing.XFontStyleEx.Regular, xPdfFontOptions);
                x = px + (int)(131 * dif2.LogPixelW);
                y = py + (int)(254 * dif2.LogPixelH);
                str = "株式会社エグザンプル Example Instruments Co.";
                g.DrawString(str, font7, PdfSharp.Drawing.XBrushes.Black, x, y, sf);
                x = px + (int)(126 * dif2.LogPixelW);
                y = py + (int)(261 * dif2.LogPixelH);
                str = ver_devId;
                g.DrawString(str, font7, PdfSharp.Drawing.XBrushes.Black, x, y, sf);

                Bitmap bmpTrend;
                bmpTrend = new Bitmap("C:\\PASESA3\\Trend.png");

                x = px + (int)(15 * dif2.LogPixelW);
                if (flgNoneTitle)
                {
                    y = py + (int)(12 * dif2.LogPixelH);
                    bh = (int)(70 * dif2.LogPixelH);
                }
                else
                {
                    y = py + (int)(20 * dif2.LogPixelH);
                    bh = (int)(67 * dif2.LogPixelH);
                }
                bw = (int)(80 * dif2.LogPixelW);

                PdfSharp.Drawing.XRect srcBP = new PdfSharp.Drawing.XRect(0, 0, bmpTrend.Width, bmpTrend.Height);
                PdfSharp.Drawing.XRect dstBP = new PdfSharp.Drawing.XRect(x, y, bw, bh);
                // Each bitmap is re-encoded through ToXImage before it is placed, stretched to its
                // fixed box as on the GDI+ page.
                g.DrawImage(ToXImage(bmpTrend), dstBP, srcBP, PdfSharp.Drawing.XGraphicsUnit.Point);
                bmpTrend.Dispose();
                bmpTrend = null;

                Bitmap bmpBPLevel;
                bmpBPLevel = new Bitmap("C:\\PASESA3\\BPlevel.png");

                x = px + (int)(6 * dif2.LogPixelW);
                if (flgNoneTitle)
                {
                    y = py + (int)(87 * dif2.LogPixelH);
                    bh = (int)(88 * dif2.LogPixelH);
                }
                else
                {
                    y = py + (int)(93 * dif2.LogPixelH);
                    bh = (int)(82 * dif2.LogPixelH);
                }
                bw = (int)(77 * dif2.LogPixelW);

                srcBP = new PdfSharp.Drawing.XRect(0, 0, bmpBPLevel.Width, bmpBPLevel.Height);
                dstBP = new PdfSharp.Drawing.XRect(x, y, bw, bh);
                g.DrawImage(ToXImage(bmpBPLevel), dstBP, srcBP, PdfSharp.Drawing.XGraphicsUnit.Point);
                bmpBPLevel.Dispose();
                bmpBPLevel = null;


                Bitmap bmpAPILevel;
                bmpAPILevel = new Bitmap("C:\\PASESA3\\APIlevel.png");


                x = px + (int)(8 * dif2.LogPixelW);
                y = py + (int)(184 * dif2.LogPixelH);
                bw = (int)(80 * dif2.LogPixelW);
                bh = (int)(67 * dif2.LogPixelH);

                srcBP = new PdfSharp.Drawing.XRect(0, 0, bmpAPILevel.Width, bmpAPILevel.Height);
                dstBP = new PdfSharp.Drawing.XRect(x, y, bw, bh);
                g.DrawImage(ToXImage(bmpAPILevel), dstBP, srcBP, PdfSharp.Drawing.XGraphicsUnit.Point);
                bmpAPILevel.Dispose();
                bmpAPILevel = null;

                Bitmap bmpAVILevel;
                bmpAVILevel = new Bitmap("C:\\PASESA3\\AVIlevel.png");


                x = px + (int)(101 * dif2.LogPixelW);
                srcBP = new PdfSharp.Drawing.XRect(0, 0, bmpAVILevel.Width, bmpAVILevel.Height);
                dstBP = new PdfSharp.Drawing.XRect(x, y, bw, bh);
                g.DrawImage(ToXImage(bmpAVILevel), dstBP, srcBP, PdfSharp.Drawing.XGraphicsUnit.Point);
                bmpAVILevel.Dispose();
                bmpAVILevel = null;

            }
            else //医師用
            {
                sf.Alignment = PdfSharp.Drawing.XStringAlignment.Center;
                sf.LineAlignment = PdfSharp.Drawing.XLineAlignment.Near;

                //脈波図
                y = GetTitleLinePos(py, flgNoneTitle, dif2.LogPixelH);
                y += (int)(1 * dif2.LogPixelH);
                x = cx;
                fontsize = (float)(4 * dif2.LogPixelH);
                PdfSharp.Drawing.XFont font6 = new PdfSharp.Drawing.XFont("Arial Unicode MS", fontsize, PdfSharp.Drawing.XFontStyleEx.Bold, xPdfFontOptions);

                // Here the flanking strokes are vertical bars typed into the heading string
                // itself, so they are centred together with the text rather than drawn by
                // DecorationLine.
                str = "||||||||||||||||||||||||||||||〈〈脈波図〉〉||||||||||||||||||||||||||||||";
                g.DrawString(str, font6, PdfSharp.Drawing.XBrushes.Black, x, y, sf);


                lx = px + (int)(20 * dif2.LogPixelW);
                lx2 = px + (int)(173 * dif2.LogPixelW);
                PdfSharp.Drawing.XPen colorPen2 = new PdfSharp.Drawing.XPen(PdfSharp.Drawing.XColor.FromArgb(System.Drawing.Color.Gray.ToArgb()), tPenW);

                if (flgNoneTitle)
                {
                    y = py + (int)(186 * dif2.LogPixelH);
                }
                else
                {
                    y = py + (int)(187 * dif2.LogPixelH);
                }

                g.DrawLine(colorPen2, lx, y, lx2, y);

                y += (int)(1 * dif2.LogPixelH);
                x = cx;
                // The second heading has the same bar decoration, centred at cx one unit below the
                // section rule.
                g.DrawString("||||||||||||||||||||||||||||〈〈血管指標〉〉||||||||||||||||||||||||||||", font6, PdfSharp.Drawing.XBrushes.Black, x, y, sf);

                if (flgNoneTitle)
                {
                    y = py + (int)(255 * dif2.LogPixelH);
                }
                else
                {
                    y = py + (int)(256 * dif2.LogPixelH);
                }
                g.DrawLine(colorPen2, lx, y, lx2, y);

                sf.LineAlignment = PdfSharp.Drawing.XLineAlignment.Far;
                sf.Alignment = PdfSharp.Drawing.XStringAlignment.Center;

                vx = px + (int)(50 * dif2.LogPixelW);
                Bitmap bmpMain;
                bmpMain = new Bitmap("C:\\PASESA3\\Main.png");

                x = px + (int)(2 * dif2.LogPixelW);
                if (flgNoneTitle)
                {
                    y = py + (int)(24 * dif2.LogPixelH);
                    bh = (int)(47 * dif2.LogPixelH);
                }
                else
                {
                    y = py + (int)(32 * dif2.LogPixelH);
                    bh = (int)(46 * dif2.LogPixelH);
                }
                bw = (int)(95 * dif2.LogPixelW);

                System.Drawing.Point loc = new System.Drawing.Point();
                System.Drawing.Size dstsz = new System.Drawing.Size();
                // Waveform images are fitted with CalcDrawArea, exactly as in PrintOut.
                CalcDrawArea(new System.Drawing.Size(bw, bh), new System.Drawing.Size(bmpMain.Width, bmpMain.Height), ref loc, ref dstsz);

                PdfSharp.Drawing.XRect srcBP = new PdfSharp.Drawing.XRect(0, 0, bmpMain.Width, bmpMain.Height);
                PdfSharp.Drawing.XRect dstBP = new PdfSharp.Drawing.XRect(x + loc.X, y + loc.Y, dstsz.Width, dstsz.Height);
                g.DrawImage(ToXImage(bmpMain), dstBP, srcBP, PdfSharp.Drawing.XGraphicsUnit.Point);
                bmpMain.Dispose();
                bmpMain = null;

                g.DrawString("脈波振幅グラフ", f, PdfSharp.Drawing.XBrushes.Black, vx, y, sf);

                Bitmap bmpSpeed = new Bitmap("C:\\PASESA3\\Speed.png");

                if (flgNoneTitle)
                {
                    y = py + (int)(79 * dif2.LogPixelH);
                }
                else
                {
                    y = py + (int)(86 * dif2.LogPixelH);
                }
                CalcDrawArea(new System.Drawing.Size(bw, bh), new System.Drawing.Size(bmpSpeed.Width, bmpSpeed.Height), ref loc, ref dstsz);
                srcBP = new PdfSharp.Drawing.XRect(0, 0, bmpSpeed.Width, bmpSpeed.Height);
                dstBP = new PdfSharp.Drawing.XRect(x + loc.X, y + loc.Y, dstsz.Width, dstsz.Height);
                g.DrawImage(ToXImage(bmpSpeed), dstBP, srcBP, PdfSharp.Drawing.XGraphicsUnit.Point);
                bmpSpeed.Dispose();
                bmpSpeed = null;

                g.DrawString("速度脈波振幅グラフ", f, PdfSharp.Drawing.XBrushes.Black, vx, y, sf);


                Bitmap bmpWave;
                bmpWave = new Bitmap("C:\\PASESA3\\Wave.png");

                if (flgNoneTitle)
                {
                    y = py + (int)(134 * dif2.LogPixelH);
                }
                else
                {
                    y = py + (int)(139 * dif2.LogPixelH);
                }
                CalcDrawArea(new System.Drawing.Size(bw, bh), new System.Drawing.Size(bmpWave.Width, bmpWave.Height), ref loc, ref dstsz);
                srcBP = new PdfSharp.Drawing.XRect(0, 0, bmpWave.Width, bmpWave.Height);
                dstBP = new PdfSharp.Drawing.XRect(x + loc.X, y + loc.Y, dstsz.Width, dstsz.Height);
                g.DrawImage(ToXImage(bmpWave), dstBP, srcBP, PdfSharp.Drawing.XGraphicsUnit.Point);
                bmpWave.Dispose();
                bmpWave = null;

                g.DrawString("脈波グラフ", f, PdfSharp.Drawing.XBrushes.Black, vx, y, sf);


                Bitmap bmpAPILevel;
                bmpAPILevel = new Bitmap("C:\\PASESA3\\APIlevel.png");

                x = px + (int)(8 * dif2.LogPixelW);
                y = py + (int)(195 * dif2.LogPixelH);
                bw = (int)(80 * dif2.LogPixelW);
                bh = (int)(55 * dif2.LogPixelH);
                srcBP = new PdfSharp.Drawing.XRect(0, 0, bmpAPILevel.Width, bmpAPILevel.Height);
                dstBP = new PdfSharp.Drawing.XRect(x, y, bw, bh);
                g.DrawImage(ToXImage(bmpAPILevel), dstBP, srcBP, PdfSharp.Drawing.XGraphicsUnit.Point);
                bmpAPILevel.Dispose();
                bmpAPILevel = null;

                Bitmap bmpAVILevel;
                bmpAVILevel = new Bitmap("C:\\PASESA3\\AVIlevel.png");

                x = px + (int)(101 * dif2.LogPixelW);
                srcBP = new PdfSharp.Drawing.XRect(0, 0, bmpAVILevel.Width, bmpAVILevel.Height);
                dstBP = new PdfSharp.Drawing.XRect(x, y, bw, bh);
                g.DrawImage(ToXImage(bmpAVILevel), dstBP, srcBP, PdfSharp.Drawing.XGraphicsUnit.Point);

                // The footer note is drawn at the same place as on the GDI+ page. No underlined
                // text follows it in the PDF.
                y = py + (int)(250 * dif2.LogPixelH);
                x = px + (int)(14 * dif2.LogPixelW);

                fontsize = (float)(3 * dif2.LogPixelH);
                PdfSharp.Drawing.XFont font8 = new PdfSharp.Drawing.XFont("Arial Unicode MS", fontsize, PdfSharp.Drawing.XFontStyleEx.Regular, xPdfFontOptions);
                str = "指標ＡＶＩ、ＡＰＩの解説は右記のＷＥＢサイトにあります。 株式会社エグザンプル";
                g.DrawString(str, font8, PdfSharp.Drawing.XBrushes.Black, x, y);

                x = px + (int)(155 * dif2.LogPixelW);
                y = py + (int)(262 * dif2.LogPixelH);
                str = ver_devId;
                g.DrawString(str, font8, PdfSharp.Drawing.XBrushes.Black, x, y, sf);

                // The AVI bitmap is not read after its DrawImage call, so releasing it here
                // changes nothing on the page.
                bmpAVILevel.Dispose();
                bmpAVILevel = null;
            }
        }


        /// <summary>
        /// GDI+ のビットマップを PNG に保存し直して PDFsharp の XImage にする
        /// </summary>
        internal static PdfSharp.Drawing.XImage ToXImage(Bitmap bmp)
        {
            // Save leaves the stream positioned at its end. Resetting Position to 0 lets
            // FromStream read the PNG from its first byte. The stream is handed to XImage and is
            // not closed here.
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            ms.Position = 0;
            return PdfSharp.Drawing.XImage.FromStream(ms);
        }

        /// <summary>
        /// Draws 30 vertical strokes of height h from st, stepping right by 2.7 units. With
        /// LogPixelW = 10 the strokes fall 27 pixels apart and the run spans 783 pixels. Unlike the
        /// page pens, the width here scales with LogPixelW, with the same one-pixel floor.
        /// </summary>
        private void DecorationLine(Graphics g, PrinterInfo.sDrawInfo2 dif2, System.Drawing.Point st, float h)
        {
            float tPenW = (float)(0.2 * dif2.LogPixelW);
            if (1.0 > tPenW) tPenW = 1;
            Pen thinPen = new Pen(Brushes.Black, tPenW);
            float sx = (float)st.X;
            float sy = (float)st.Y;
            float sey = st.Y + h;
            float dx = (float)(2.7f * dif2.LogPixelW);
            // The stroke count and step are fixed, so a run's length depends only on LogPixelW,
            // never on the heading's width.
            for (int i = 0; i < 30; ++i)
            {
                g.DrawLine(thinPen, sx, sy, sx, sey);
                sx += dx;
            }
            thinPen.Dispose();
        }

        /// <summary>
        /// Draws the receipt variant onto g. There is no frame, header or title: the patient block
        /// starts at the top-left margin with 7-unit steps, and the same readings grid follows with
        /// 35-unit cells. Normal receipts end with two footer lines under the grid. Doctor receipts
        /// paint three waveform graphs through GraphControl rather than loading image files.
        /// </summary>
        public void ReceiptPrintOut(System.Drawing.Graphics g, PrinterInfo.sDrawInfo2 dif2)
        {
            // 描画単位が指定していないと小さい
            g.PageUnit = System.Drawing.GraphicsUnit.Pixel;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

            float tPenW = (float)(0.2 * dif2.LogPixelH);
            if (1.0 > tPenW) tPenW = 1;
            Pen thinPen = new Pen(System.Drawing.Brushes.Black, tPenW);
            StringFormat sf = new StringFormat();
            float fontsize = (float)(4 * dif2.LogPixelH);
            System.Drawing.Font f = new System.Drawing.Font("ＭＳ ゴシック", fontsize, System.Drawing.GraphicsUnit.Pixel);
            int px;
            int py;
            int bw;
            int bh;
            // Margins are 1 unit across and 10 down. bw and bh first take the printable size from
            // pvResW and pvResH, and are reassigned to cell sizes before the grid is drawn.
            px = (int)(1 * dif2.LogPixelW);
            py = (int)(10 * dif2.LogPixelH);
            bw = dif2.pvResW;
            bh = dif2.pvResH;

            int cx;
            cx = px + bw / 2;

            int y = py + (int)(5 * dif2.LogPixelH);
            int x = cx;
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;
            string str = "";

            sf.Alignment = StringAlignment.Near;
            sf.LineAlignment = StringAlignment.Center;
            x = px + (int)(3 * dif2.LogPixelW);

            sf.Alignment = StringAlignment.Near;

            // The patient lines start right at the margin corner, left aligned.
            y = py;
            x = px;

            // フォント拡張サイズ
            int font_inc_size = (int)(7 * dif2.LogPixelH);

            // Patient lines are underlined, as on the full page, but step 7 units rather than 9.
            System.Drawing.Font fontU = new System.Drawing.Font(f, f.Style | System.Drawing.FontStyle.Underline);
            str = string.Format("氏名：{0}様", this.PASESA_ViewModel.GetUserName);
            g.DrawString(str, fontU, System.Drawing.Brushes.Black, x, y, sf);
            y += font_inc_size;

            str = string.Format("識別番号：{0}", this.PASESA_ViewModel.GetNO);
            g.DrawString(str, fontU, System.Drawing.Brushes.Black, x, y, sf);
            y += font_inc_size;

            str = string.Format("ID：{0}", this.PASESA_ViewModel.GetID);
            g.DrawString(str, fontU, System.Drawing.Brushes.Black, x, y, sf);
            y += font_inc_size; ;

            str = string.Format("年齢：{0}歳", this.PASESA_ViewModel.GetAgeString);
            g.DrawString(str, fontU, System.Drawing.Brushes.Black, x, y, sf);
            y += font_inc_size; ;

            str = string.Format("性別：{0}性", this.PASESA_ViewModel.GetSex);
            g.DrawString(str, fontU, System.Drawing.Brushes.Black, x, y, sf);
            y += font_inc_size; ;

            str = string.Format("測定日時：{0}", this.PASESA_ViewModel.InspectionTime);
            g.DrawString(str, fontU, System.Drawing.Brushes.Black, x, y, sf);

            fontU.Dispose();

            // The grid hangs 7 units under the measurement-time row, at the left margin.
            int bx = x;
            int by = y + (int)(7 * dif2.LogPixelH);
            // Cells are 35 units wide here instead of 40, so labels shrink to 33 units and marks
            // move in to 28 units to stay inside the cells.
            bw = (int)(35 * dif2.LogPixelW);
            bh = (int)(28 * dif2.LogPixelH);

            System.Drawing.Point[,] Area = new System.Drawing.Point[3, 4];

            y = by;
            for (int j = 0; j < 5; j++)
            {
                if (j < 4)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        Area[i, j].Y = y;
                    }
                }
                g.DrawLine(thinPen, bx, y, bx + bw * 2, y);
                if (j < 3)
                {
                    y += bh;
                }
                else
                {
                    y += (int)(7 * dif2.LogPixelH);
                }
            }

            x = bx;
            for (int i = 0; i < 3; i++)
            {
                int ey;

                for (int j = 0; j < 4; j++)
                {
                    Area[i, j].X = x;
                }

                ey = (by + bh * 3);
                if (i != 1) ey += (int)(7 * dif2.LogPixelH);

                g.DrawLine(thinPen, x, by, x, ey);
                x += bw;
            }

            int vx;
            int vy;
            vy = (int)(7 * dif2.LogPixelH);
            vx = (int)(bw / 2.0);
            sf.LineAlignment = StringAlignment.Center;
            sf.Alignment = StringAlignment.Center;
            fontsize = (float)(6 * dif2.LogPixelH);
            System.Drawing.Font font2 = new System.Drawing.Font("ＭＳ 明朝", fontsize, System.Drawing.GraphicsUnit.Pixel);
            g.DrawString(this.PASESA_ViewModel.SystolicBloodPressureString, font2, System.Drawing.Brushes.Black, Area[0, 0].X + vx, Area[0, 0].Y + vy, sf);
            g.DrawString(this.PASESA_ViewModel.DiastolicPressureString, font2, System.Drawing.Brushes.Black, Area[1, 0].X + vx, Area[1, 0].Y + vy, sf);
            g.DrawString(this.PASESA_ViewModel.PulseString, font2, System.Drawing.Brushes.Black, Area[0, 1].X + vx, Area[0, 1].Y + vy, sf);
            g.DrawString(this.PASESA_ViewModel.VascularAgeString, font2, System.Drawing.Brushes.Black, Area[1, 1].X + vx, Area[1, 1].Y + vy, sf);
            g.DrawString(this.PASESA_ViewModel.ApiString, font2, System.Drawing.Brushes.Black, Area[0, 2].X + vx, Area[0, 2].Y + vy, sf);
            g.DrawString(this.PASESA_ViewModel.AviString, font2, System.Drawing.Brushes.Black, Area[1, 2].X + vx, Area[1, 2].Y + vy, sf);
            font2.Dispose();

            vy = (int)(14 * dif2.LogPixelH);
            vx = (int)(8 * dif2.LogPixelW);
            sf.Alignment = StringAlignment.Near;
            fontsize = (float)(4 * dif2.LogPixelH);
            System.Drawing.Font font3 = new System.Drawing.Font("ＭＳ 明朝", fontsize, System.Drawing.GraphicsUnit.Pixel);
            str = string.Format("({0})  mmHg", this.PASESA_ViewModel.SystolicBloodPressurePrevString);
            g.DrawString(str, font3, System.Drawing.Brushes.Black, Area[0, 0].X + vx, Area[0, 0].Y + vy, sf);

            str = string.Format("({0})  mmHg", PASESA_ViewModel.DiastolicPressurePrevString);
            g.DrawString(str, font3, System.Drawing.Brushes.Black, Area[1, 0].X + vx, Area[1, 0].Y + vy, sf);

            str = string.Format("({0})  回/分", PASESA_ViewModel.PulsePrevString);
            g.DrawString(str, font3, System.Drawing.Brushes.Black, Area[0, 1].X + vx, Area[0, 1].Y + vy, sf);

            str = string.Format("({0})  歳", PASESA_ViewModel.VascularAgePrevString);
            g.DrawString(str, font3, System.Drawing.Brushes.Black, Area[1, 1].X + vx, Area[1, 1].Y + vy, sf);

            str = string.Format("({0})", PASESA_ViewModel.ApiPrevString);
            g.DrawString(str, font3, System.Drawing.Brushes.Black, Area[0, 2].X + vx, Area[0, 2].Y + vy, sf);

            str = string.Format("({0})", PASESA_ViewModel.AviPrevString);
            g.DrawString(str, font3, System.Drawing.Brushes.Black, Area[1, 2].X + vx, Area[1, 2].Y + vy, sf);
            font3.Dispose();


            //ラベルの表示
            int lw;
            int lh;
            // Label bands are 33 × 8 units, 18 units below each row top.
            lw = (int)(33 * dif2.LogPixelW);
            lh = (int)(8 * dif2.LogPixelH);
            vy = (int)(18 * dif2.LogPixelH);
            vx = (int)(1 * dif2.LogPixelW);
            string[,] label =
            {
                {"最高血圧","脈拍","ＡＰＩ" },
                {"最低血圧","血管年齢","ＡＶＩ" }
            };

            System.Drawing.Color[,] LabelColor =
            {
                { System.Drawing.Color.PaleTurquoise, System.Drawing.Color.PaleTurquoise, System.Drawing.Color.PaleTurquoise },
                { System.Drawing.Color.PaleTurquoise, System.Drawing.Color.PaleTurquoise, System.Drawing.Color.PaleTurquoise }
            };

            String[,] WaveMark =
            {
                { "△","〇","■" },
                { "▼","","◇" }
            };

            //判定レベルに沿った表示色テーブル
            System.Drawing.Color[,] WaveColor =
            {
                { this.PASESA_ViewModel.trendOutput.colorSystolicBloodPressure,this.PASESA_ViewModel.trendOutput.colorPulse,this.PASESA_ViewModel.trendOutput.colorAPI },
                { this.PASESA_ViewModel.trendOutput.colorDiastolicPressure,System.Drawing.Color.PaleTurquoise,this.PASESA_ViewModel.trendOutput.colorAVI}
            };

            System.Drawing.Font font4 = new System.Drawing.Font(f, f.Style | System.Drawing.FontStyle.Bold);
            for (int ix = 0; ix < 3; ix++)
            {
                for (int iy = 0; iy < 2; iy++)
                {
                    System.Drawing.SolidBrush brush1 = new System.Drawing.SolidBrush(LabelColor[iy, ix]);
                    System.Drawing.SolidBrush brush2 = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
                    System.Drawing.RectangleF rect = new System.Drawing.RectangleF(Area[iy, ix].X + vx, Area[iy, ix].Y + vy, lw, lh);
                    g.FillRectangle(brush1, rect);
                    g.DrawString(label[iy, ix], font4, brush2, (float)(Area[iy, ix].X + vx + 1 * dif2.LogPixelW), (float)(Area[iy, ix].Y + vy + 4 * dif2.LogPixelH), sf);

                    //波形記号の表示
                    //医師用ではないとき
                    if (Kind == _Kind.Normal)
                    {
                        System.Drawing.SolidBrush brush3 = new System.Drawing.SolidBrush(WaveColor[iy, ix]);
                        // On Normal receipts marks sit 28 units right of the band corner, inside
                        // the narrower band.
                        g.DrawString(WaveMark[iy, ix], f, brush3, (float)(Area[iy, ix].X + vx + 28 * dif2.LogPixelW), (float)(Area[iy, ix].Y + vy + 4 * dif2.LogPixelH), sf);
                        brush3.Dispose();
                    }
                    brush1.Dispose();
                    brush2.Dispose();
                }
            }

            font4.Dispose();




            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;

            // The previous time is centred at bx + bw in the strip, as on the full page.
            str = string.Format("前回測定日時：({0})", this.PASESA_ViewModel.InspectionTimePrev);
            x = bx + bw;
            y = Area[0, 3].Y + (int)(3.5 * dif2.LogPixelH);

            g.DrawString(str, f, System.Drawing.Brushes.Black, x, y, sf);

            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Near;
            x = bx + bw;
            y = Area[0, 3].Y + (int)(7 * dif2.LogPixelH);

            fontsize = (float)(3 * dif2.LogPixelH);
            System.Drawing.Font fontNOTE = new System.Drawing.Font("ＭＳ ゴシック", fontsize, System.Drawing.GraphicsUnit.Pixel);
            g.DrawString("※カッコ内は前回測定結果です※", fontNOTE, System.Drawing.Brushes.Black, x, y, sf);
            fontNOTE.Dispose();
            fontNOTE = null;


            sf.Alignment = StringAlignment.Near;
            sf.LineAlignment = StringAlignment.Near;

            string ver_devId;

            ver_devId = "version:  1.0.0.0  device id:  PASESA3";

            //受診者用
            if (Kind == _Kind.Normal)
            {
                // The footer steps down from the note's y, which is the strip's bottom line. The
                // two lines land 7 and 14 units below it.
                fontsize = (float)(3 * dif2.LogPixelH);
                System.Drawing.Font font7 = new System.Drawing.Font("ＭＳ ゴシック", fontsize, System.Drawing.GraphicsUnit.Pixel);
                x = px + (int)(10 * dif2.LogPixelW);
                y += font_inc_size;
                str = "株式会社エグザンプル Example Instruments Co.";
                g.DrawString(str, font7, System.Drawing.Brushes.Black, x, y, sf);
                x = px + (int)(10 * dif2.LogPixelW);
                y += font_inc_size;
                g.DrawString(ver_devId, font7, System.Drawing.Brushes.Black, x, y, sf);
                font7.Dispose();
            }
            else //医師用
            {
                sf.LineAlignment = StringAlignment.Far;
                sf.Alignment = StringAlignment.Center;
                // x still holds bx + bw from the previous-time text, about 36 units across, close
                // to the 35.5-unit centre of the graphs drawn below.
                vx = x;

                // GraphControl is built from the same view model. The using block disposes it once
                // the three graphs are drawn.
                using (GraphControl oPS = new GraphControl(false, false, this.PASESA_ViewModel, false))
                {
                    x = px + (int)(2 * dif2.LogPixelW);
                    y = py + (int)(145 * dif2.LogPixelH);
                    bw = (int)(65 * dif2.LogPixelW);
                    bh = (int)(40 * dif2.LogPixelH);
                    Bitmap wbmpTemp;
                    // One 65 × 40-unit bitmap serves all three graphs. Each OnPaint5 result is
                    // drawn onto the page before the next call paints into the bitmap, so these
                    // steps must stay in this order.
                    wbmpTemp = new Bitmap(bw, bh);
                    // The graph font scales with LogPixelW: 1.5 units, or 15 pixels at LogPixelW =
                    // 10.
                    fontsize = 1.5f * (float)dif2.LogPixelW;

                    oPS.OnPaint5(GRAPH_TYPE.Main, wbmpTemp, fontsize);
                    g.DrawImage(wbmpTemp, x, y, bw, bh);
                    g.DrawString("脈波振幅グラフ", f, System.Drawing.Brushes.Black, vx, y, sf);

                    // Graphs start at 145, 190 and 235 units, 45 apart and 40 high. That leaves
                    // 5-unit gaps, where the Far-aligned captions sit just above each graph.
                    y = py + (int)(190 * dif2.LogPixelH);
                    oPS.OnPaint5(GRAPH_TYPE.Speed, wbmpTemp, fontsize);
                    g.DrawImage(wbmpTemp, x, y, bw, bh);
                    g.DrawString("速度脈波振幅グラフ", f, System.Drawing.Brushes.Black, vx, y, sf);

                    y = py + (int)(235 * dif2.LogPixelH);
                    oPS.OnPaint5(GRAPH_TYPE.Wave, wbmpTemp, fontsize);
                    g.DrawImage(wbmpTemp, x, y, bw, bh);
                    wbmpTemp.Dispose();
                    wbmpTemp = null;
                    g.DrawString("脈波グラフ", f, System.Drawing.Brushes.Black, vx, y, sf);
                }

                sf.LineAlignment = StringAlignment.Near;
                sf.Alignment = StringAlignment.Near;

                // The Doctor footer starts at 275 units, with the version line one 7-unit step
                // below it.
                fontsize = (float)(3 * dif2.LogPixelH);
                System.Drawing.Font font10 = new System.Drawing.Font("ＭＳ ゴシック", fontsize, System.Drawing.GraphicsUnit.Pixel);

                x = px + (int)(10 * dif2.LogPixelW);
                y = py + (int)(275 * dif2.LogPixelH);
                str = "株式会社エグザンプル Example Instruments Co.";
                g.DrawString(str, font10, System.Drawing.Brushes.Black, x, y, sf);
                x = px + (int)(10 * dif2.LogPixelW);
                y += font_inc_size;
                g.DrawString(ver_devId, font10, System.Drawing.Brushes.Black, x, y, sf);
                font10.Dispose();
            }
            f.Dispose();
            thinPen.Dispose();
            sf.Dispose();
        }

        /// <summary>
        /// Fits src inside area, keeps its aspect ratio and centres it on the other axis. An image
        /// wider in proportion than the area is scaled to the full area width; any other is scaled
        /// to the full area height. Example: area 950 × 460 and image 1200 × 400 give rate 0.7917,
        /// dst 950 × 316 and location (0, 72). The src width and height must be nonzero.
        /// </summary>
        private void CalcDrawArea(System.Drawing.Size area, System.Drawing.Size src, ref System.Drawing.Point location, ref System.Drawing.Size dst)
        {
            // Comparing the two width-to-height ratios picks the side that limits the fit. Equal
            // ratios take the else branch, which then fills the area.
            if ((float)src.Width / src.Height > (float)area.Width / area.Height) //横
            {
                float rate = (float)area.Width / (float)src.Width;
                dst.Width = area.Width;
                dst.Height = (int)(src.Height * rate);
                location.X = 0;
                // Half of the unused height goes above the image. The int casts truncate, so the
                // offset can be one pixel short of exact centring.
                location.Y = area.Height / 2 - (int)(src.Height * rate / 2);
            }
            else
            {
                float rate = (float)area.Height / (float)src.Height;
                dst.Width = (int)(src.Width * rate);
                dst.Height = area.Height;
                // Same centring on the horizontal axis when height is the limiting side.
                location.X = area.Width / 2 - (int)(src.Width * rate / 2);
                location.Y = 0;
            }
        }

        /// <summary>
        /// Returns the y of the rule under the header: marginT plus 10 units without the names
        /// line, or plus 19 with it. With marginT = 100 and LogPixelH = 10 it returns 200 or 290.
        /// Both page methods and the doctor heading position call it, so changing an offset moves
        /// all of them together.
        /// </summary>
        private int GetTitleLinePos(int marginT, bool flgNoneTitle, double LogPixelH)
        {
            int t;

            if (flgNoneTitle)
            {
                t = marginT + (int)(10 * LogPixelH);
            }
            else
            {
                t = marginT + (int)(19 * LogPixelH);
            }

            return t;
        }
    }
}
