/*
 * Draws measurement graphs onto a caller-supplied Graphics. One kind is a time-based curve or bar
 * graph built from a CPil sample list; the other is a dated trend graph of symbols built from a
 * view model's DataLast entries. Each public DrawGraph overload first stores the graph type,
 * drawing area and data in fields. RangePainting then draws gridlines and scale labels, and a data
 * pass converts values into pixel coordinates and draws them: LinePainting with SeekData for
 * sample lists, EllipsePaint with SeekDataTrend for trend data. The range helpers take no
 * parameters and read graphType, period, rectF and listGraph directly, so those fields must be set
 * before either pass runs, and every DrawGraph call overwrites them. The ratio properties scale
 * fonts, line widths and CalcRectF's layout to the screen size.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

namespace PASESA
{
    /// <summary>
    /// グラフ描画クラス
    /// </summary>
    class Graph
    {
        #region メンバー
        #region フィールド

        //! 画面サイズの高さ比率
        private double ratioHeight;

        //! 画面サイズの幅比率
        private double ratioWidth;

        //! 文字サイズの比率
        private double ratioFont;

        //! 線幅の比率
        private double ratioLineWidth = 1.0;

        /// <summary>
        /// Base pixel size for scale text. The RatioFont setter multiplies it by ratioFont to get
        /// fontHeight, for example 17.5 * 1.2 = 21. RangeStringSetting multiplies it by ratioWidth
        /// * ratioHeight * ratioFont to get the label font size.
        /// </summary>
        const float baseFontSize = 17.5f;

        //! グラフ用の高さ行数範囲
        private const int rangeRowFasy = 280;

        //! グラフ用の高さ行数範囲
        private const int rangeRow = 20;

        //! グラフ用の幅列数範囲
        private const int rangeCol = 180;

        //! グラフ用の幅列数範囲
        private const int rangeColMain = 60;

        //! グラフ用の幅列数範囲
        private const int rangeColWave = 300;

        //! グラフ用の幅列数範囲
        private const int rangeColAdb = 10;

        //! レポートフラグ
        private bool isReport;

        //! グラフ表示領域
        private RectangleF rectF;

        //! グラフ描画結果
        private ResultGraph resultGraph;

        //! 処理結果
        private List<CPil> listGraph;

        //! 処理結果
        private PASESA_ViewModel pasesa_currview;

        //! グラフの種類
        private GRAPH_TYPE graphType;

        //! グラフの種類
        private PRESS_TYPE pressType;

        //! 期間
        private PERIOD period;



        /// <summary>
        /// 文字フォント
        /// </summary>
        private Font font;

        /// <summary>
        /// 文字フォーマット
        /// </summary>
        private StringFormat format;
        #endregion

        #region プロパティ

        /// <summary>
        /// Scales Y and Height in CalcRectF and is a factor of the label font size in
        /// RangeStringSetting. A zero ratio gives a zero font size there, so it must be set before
        /// drawing.
        /// </summary>
        public double RatioHeight { get => ratioHeight; set => ratioHeight = value; }

        /// <summary>
        /// Scales X and Width in CalcRectF and is also a factor of the label font size. Like
        /// RatioHeight, it must be non-zero before drawing.
        /// </summary>
        public double RatioWidth { get => ratioWidth; set => ratioWidth = value; }

        /// <summary>
        /// Multiplies the temporary penWave width in LinePainting and DrawSimpleBars, which is 1.75
        /// * RatioFont * RatioLineWidth.
        /// </summary>
        public double RatioLineWidth { get => ratioLineWidth; set => ratioLineWidth = value; }

        /// <summary>
        /// Read-only. Both constructors leave isReport false, so the screen paths (background fill,
        /// anti-aliasing, coloured symbols) are the ones taken.
        /// </summary>
        public bool Report { get => isReport; }

        /// <summary>
        /// Assigning this property also recalculates fontHeight. Assigning the ratioFont field
        /// directly would leave fontHeight stale.
        /// </summary>
        public double RatioFont
        {
            get => ratioFont;
            set
            {
                ratioFont = value;
                // fontHeight sizes the Y label rectangles and centres them vertically on each
                // gridline in RangeYPainting.
                fontHeight = (float)(baseFontSize * ratioFont);
            }
        }
        #endregion

        //! 文字フォントサイズ
        float fontHeight = 17f;
        #endregion

        #region 描画用ペン
        /// <summary>
        /// 脈波背景
        /// </summary>
        public readonly Pen penWave = new Pen(Color.Red, 0.1f);

        /// <summary>
        /// 血圧＆メインページ脈波描画
        /// </summary>
        public readonly Pen penPress = new Pen(Color.Blue);

        /// <summary>
        /// 最大・最小描画
        /// </summary>
        public readonly Pen penMaxMin = new Pen(Color.Green);

        /// <summary>
        /// 一般
        /// </summary>
        private readonly Pen penLine = new Pen(Color.Gray);

        /// <summary>
        /// 文字描画
        /// </summary>
        private readonly SolidBrush brushString = new SolidBrush(Color.Blue);
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Graph()
        {
            // Starts with an empty sample list, so helpers that read listGraph before the first
            // DrawGraph see a count of zero rather than null.
            listGraph = new List<CPil>();
            // Gives pasesa_currview an initial instance so the field is not null before the trend
            // overload of DrawGraph assigns real data.
            pasesa_currview = new PASESA_ViewModel(0);
            isReport = false;
            ratioFont = 1.0;
            // Replaces the 17f initializer with 17.5 * 1.0 = 17.5, keeping fontHeight consistent
            // with ratioFont.
            fontHeight = (float)(baseFontSize * ratioFont);
        }

        /// <summary>
        ///  コンストラクタ
        /// </summary>
        /// <param name="isReport">レポートフラグ</param>
        public Graph(bool isReport)
        {
            // This constructor does not set ratioFont, so the field stays 0 until RatioFont is
            // assigned. Until then the label font size and the line widths computed from it are
            // zero.
            listGraph = new List<CPil>();
            pasesa_currview = new PASESA_ViewModel(0);
            this.isReport = false;
            if (this.isReport)
            {
                penWave = new Pen(Color.Black);
                penPress = new Pen(Color.Black);
                penMaxMin = new Pen(Color.Black);
                penLine = new Pen(Color.Black);
                brushString = new SolidBrush(Color.Black);
            }
        }

        #region 画面・印刷描画
        /// <summary>
        /// メイン、グラフ物理量画面
        /// </summary>
        /// <param name="graphics">描画用Graphicsオブジェクト</param>
        /// <param name="graphType">グラフの種類</param>
        /// <param name="pressType">押圧の種類</param>
        /// <param name="rectFBack">グラフエリアの背景</param>
        /// <param name="rectF">グラフエリア</param>
        /// <param name="list">処理結果</param>
        /// <param name="maxPress">最高・最大の基準</param>
        /// <param name="minPress">最低・最小の基準</param>
        public void DrawGraph(Graphics graphics, GRAPH_TYPE graphType, PRESS_TYPE pressType, RectangleF rectFBack, RectangleF rectF, List<CPil> list, int maxPress, int minPress)
        {
            //結果初期化
            resultGraph = new ResultGraph();
            // Stored before the null check, so even a call that returns early changes the graph
            // type that the helpers read.
            this.graphType = graphType;
            this.pressType = pressType;

            // With a null list nothing is drawn: not even the background or frame. resultGraph has
            // already been replaced with a fresh instance, though.
            if (list == null)
            {
                return;
            }

            if (list.Count < 0 || list == null)
            {
                list = new List<CPil>();
            }

            // The helpers GetListCPilCount, SeekData and GetLineY read this field, not the list
            // parameter, so it must be set before RangePainting.
            listGraph = list;
            this.rectF = rectF;

            // Converts the pressure threshold to the ×10 units of CPbase and caps it. For example,
            // 120 gives 1200, while anything above 300 gives 300 * 10 = 3000. SeekData compares
            // each sample's CPbase with this value to find PosMax.
            resultGraph.MaxPress = (maxPress > rangeColWave) ? rangeColWave * rangeColAdb : maxPress * rangeColAdb;
            // Negative input becomes 0; otherwise the value is scaled by 10, for example 60 gives
            // 600. This is the threshold SeekData uses to find PosMin.
            resultGraph.MinPress = (minPress < 0) ? 0 : (minPress * rangeColAdb);

            try
            {
                // On screen the outer area is painted white and the plot area WhiteSmoke. Report
                // output keeps whatever background the target already has.
                if (!isReport)
                {
                    graphics.FillRectangle(Brushes.White, rectFBack);
                    graphics.FillRectangle(Brushes.WhiteSmoke, rectF);
                }

                // Text anti-aliasing is set before RangePainting so that the scale labels use it.
                if (!isReport)
                {
                    //文字描画の設定
                    graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                }

                //目盛り描画
                RangePainting(graphics);

                // Smoothing is switched on after the scale is drawn, so gridlines stay unsmoothed
                // and only the data curve is anti-aliased.
                if (!isReport)
                {
                    //曲線描画の設定
                    graphics.SmoothingMode = SmoothingMode.AntiAlias;
                }

                //曲線描画
                if (listGraph.Count > 1)
                {
                    // At least two samples are needed before any curve or bar is computed. With
                    // zero or one sample only the scale and frame appear.
                    LinePainting(graphics, listGraph);
                }

                // Smoothing is reset before the frame so the border is drawn unsmoothed and the
                // Graphics is left in its default mode.
                graphics.SmoothingMode = SmoothingMode.Default;
                // The frame width follows RatioFont, for example 1.2 px at a ratio of 1.0. The pen
                // is disposed by the using block.
                using (Pen framePen = new Pen(Color.Black, (float)(1.2f * RatioFont)))
                {
                    graphics.DrawRectangle(framePen, rectF.X, rectF.Y, rectF.Width, rectF.Height);
                }
            }
            catch (Exception e)
            {
                // Any exception thrown while drawing is only written to the console. The caller is
                // not told, and whatever was drawn before the exception stays on the canvas.
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// メイン、グラフ物理量画面
        /// </summary>
        /// <param name="graphics">描画用Graphicsオブジェクト</param>
        /// <param name="graphType">グラフの種類</param>
        /// <param name="period">期間</param>
        /// <param name="rectF">グラフエリア</param>
        /// <param name="resultData">処理結果</param>
        public void DrawGraph(Graphics graphics, GRAPH_TYPE graphType, PERIOD period, RectangleF rectF, PASESA_ViewModel resultData)
        {
            this.graphType = graphType;
            this.period = period;
            this.rectF = rectF;
            // The trend helpers SeekDataTrend and EllipsePaint read
            // pasesa_currview.curr_DataView.DataLast, so the view model must be stored before
            // RangePainting and EllipsePaint run.
            pasesa_currview = resultData;

            try
            {
                if (!isReport)
                {
                    // Only the plot area is filled here; this overload takes no outer background
                    // rectangle.
                    graphics.FillRectangle(Brushes.WhiteSmoke, rectF);
                }

                if (!isReport)
                {
                    //文字描画の設定
                    graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                }

                //目盛り描画
                RangePainting(graphics);

                if (!isReport)
                {
                    //曲線描画の設定
                    graphics.SmoothingMode = SmoothingMode.AntiAlias;
                }

                //曲線描画
                if (pasesa_currview.curr_DataView.DataLast.Count > 0)
                {
                    // Symbols are drawn only when DataLast has at least one entry. Otherwise only
                    // the scale and frame are drawn.
                    EllipsePaint(graphics);
                }

                graphics.SmoothingMode = SmoothingMode.Default;
                // Unlike the sample-list overload, this frame width is fixed at 1.2 px and does
                // not scale with RatioFont.
                using (Pen framePen = new Pen(Color.Black, 1.2f))
                {
                    graphics.DrawRectangle(framePen, rectF.X, rectF.Y, rectF.Width, rectF.Height);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
        #endregion

        #region 目盛り描画
        /// <summary>
        /// 目盛り描画
        /// </summary>
        /// <param name="graphics">描画用Graphicsオブジェクト</param>
        private void RangePainting(Graphics graphics)
        {
            // penLine is a shared field, so the dash style set here stays in effect for every
            // later gridline and tick drawn with it.
            penLine.DashStyle = DashStyle.Dash;

            //描画文字設定
            RangeStringSetting();

            //有効値取得用
            int maxRange = 0;
            int minRange = 0;


            /* 左右Y軸目盛り描画 */
            if (graphType == GRAPH_TYPE.TrendLeft || graphType == GRAPH_TYPE.TrendRight)
            {
                //Y軸の最大値、最小値を取得
                RangeSetting(ref maxRange, ref minRange);

                // For trends the number of 10-unit steps comes from RangeSetting. TrendLeft gives
                // 250/10 - 30/10 = 22 steps. TrendRight falls to the default range and gives 50/10
                // - 0 = 5 steps.
                int countY = maxRange / rangeColAdb - minRange / rangeColAdb;
                // Height / (countY * 10) * 10 reduces to Height / countY, the pixel spacing of one
                // step. For example, a 220 px TrendLeft area gives 10 px per step.
                float rangeRatioY = rectF.Height / (countY * rangeColAdb) * 10;
                // Labels count down from maxRange in steps of 10, for example 250, 240, and so on
                // for TrendLeft. isZero is true, so the bottom label is drawn as well.
                RangeYPainting(graphics, countY, rangeRatioY, maxRange, true, true);

                // For trends the X axis has GetPeriod() divisions, for example 6 for Weeks1. Their
                // width is rectF.Width / countY after the ×10 and /10 cancel.
                countY = GetPeriod();
                rangeRatioY = rectF.Width / (countY * rangeColAdb) * 10;
                RangeXPainting(graphics, countY, rangeRatioY);
            }
            else
            {
                int countY;
                float rangeRatioY;
                bool isZero;

                /* 左Y軸目盛り描画 */
                if (graphType == GRAPH_TYPE.Wave)
                {
                    // データ最大値/データ最小値
                    RangeSetting(ref maxRange, ref minRange);

                    // Wave spans 7500 / 100 - 0 = 75 steps, so a 300 px area gives rangeRatioY = 4
                    // px per step.
                    countY = (maxRange / 100 - minRange / 100);
                    // Every other non-trend type uses GetRangeRow() / 10 = 300 / 10 = 30 steps,
                    // with GetRangeUnit() = Height / 30 px per step.
                    rangeRatioY = rectF.Height / countY;
                    isZero = false;
                }
                else
                {
                    // X座標を目盛分割数で割る
                    countY = GetRangeRow() / rangeColAdb;

                    // 目盛幅を計算
                    rangeRatioY = GetRangeUnit();

                    // 値0の表示判定
                    // 表示時:0は表示しない、非表示時:0は表示する
                    isZero = false;
                }

                // The left-axis top value is GetRangeRow(): 750 for Wave and 300 for the other
                // non-trend types. RangeYPainting subtracts 10 per step to get each label.
                RangeYPainting(graphics, countY, rangeRatioY, GetRangeRow(), isZero, true);


                /* 右Y軸目盛り描画 */
                if (graphType == GRAPH_TYPE.Main || graphType == GRAPH_TYPE.Speed)
                {
                    // X座標を目盛分割数で割る
                    countY = GetRangeRowRight();

                    // 目盛幅を計算
                    rangeRatioY = rectF.Height / countY;
                    if (graphType == GRAPH_TYPE.Speed)
                    {
                        rangeRatioY = rectF.Height / countY;
                    }

                    // The right axis is drawn only for Main and Speed. Main uses 120 steps topped
                    // at 1200; Speed uses 150 steps topped at 100. The top value comes from
                    // GetRangeMaxRight.
                    RangeYPainting(graphics, countY, rangeRatioY, GetRangeMaxRight(), isZero, false);
                }


                /* X軸目盛り描画 */
                uint maxTime = 0;
                // The time span is taken from the last counted sample. Its Timestamp is in
                // milliseconds and becomes whole seconds here. With no counted samples, maxTime
                // stays 0 and GetRangeCol falls back to its fixed column counts.
                int posEnd = GetListCPilCount(listGraph);
                if (posEnd > 0 && listGraph != null)
                {
                    maxTime = listGraph[posEnd - 1].Timestamp / 1000;
                }

                // X座標を目盛分割数で割る
                countY = GetRangeCol(maxTime) / rangeColAdb;

                // 目盛幅を計算
                rangeRatioY = rectF.Width / (countY * rangeColAdb) * 10;

                // Example: Main with a last counted timestamp of 47000 ms gives 47 s. GetRangeCol
                // returns 64, which becomes 6 divisions, each Width / 6 wide, labelled 0 to 60 in
                // steps of 10.
                RangeXPainting(graphics, countY, rangeRatioY);
            }

            //描画文字破棄
            ReangeStringClear();
        }

        /// <summary>
        /// 描画文字設定
        /// </summary>
        private void RangeStringSetting()
        {
            float fontSize = (float)(baseFontSize * ratioWidth * ratioHeight * ratioFont);

            font = new Font("MS UI Gothic", fontSize, GraphicsUnit.Pixel);
            format = new StringFormat
            {
                LineAlignment = StringAlignment.Center,
            };
        }

        /// <summary>
        /// 描画文字破棄
        /// </summary>
        private void ReangeStringClear()
        {
            if (font != null)
            {
                font.Dispose();
                font = null;
            }

            if (format != null)
            {
                format.Dispose();
                format = null;
            }
        }

        /// <summary>
        /// Y軸目盛り
        /// </summary>
        /// <param name="graphics">描画用Graphicsオブジェクト</param>
        /// <param name="count">目盛り数</param>
        /// <param name="rangeRatio">目盛り間隔</param>
        /// <param name="maxRange"> 目盛り値の最大値</param>
        /// <param name="isZero">目盛り値看過</param>
        /// <param name="left">true:左目盛り描画 false:右目盛り描画</param>
        private void RangeYPainting(Graphics graphics, int count, float rangeRatio, int maxRange, bool isZero, bool left)
        {
            // The label box spans from the left edge to just left of the plot, so far-aligned text
            // ends 3 px before the axis. Its height is one text line plus 2 px.
            RectangleF rectFRange = new RectangleF(0f, 0f, rectF.X - 3f, fontHeight + 2f);
            if (graphType == GRAPH_TYPE.TrendRight || left == false)
            {
                // Right-side labels start at the plot's right edge instead.
                rectFRange.X = rectF.Right;
            }

            // The loop runs count + 1 times so both the top (cnt 0) and bottom (cnt count)
            // positions are visited. The skip-ahead steps further down mean only every few
            // positions get a label.
            for (int cnt = 0; cnt <= count; cnt++)
            {
                // Step 0 is the top of the plot, and Y grows downward by rangeRatio per step.
                float posY = cnt * rangeRatio + rectF.Y;

                // Full-width dashed gridlines are drawn only for interior steps on the left axis.
                // The top, the bottom and every right-axis step get only a 6 px tick at the right
                // edge.
                if (cnt != count && cnt != 0 && left != false)
                {
                    graphics.DrawLine(penLine, rectF.X, posY, rectF.Width + rectF.X, posY);
                }
                else
                {
                    graphics.DrawLine(penLine, rectF.Right - 6f, posY, rectF.Right, posY);
                }

                // The label value decreases by 10 per step, for example 300, 290, and so on for a
                // left axis topped at 300.
                float drawRange = maxRange - cnt * rangeColAdb;
                if (graphType == GRAPH_TYPE.Wave)
                {
                    // Wave never labels its top value (750). The loop jumps 4 steps plus the loop
                    // increment to step 5, where 750 - 50 = 700 is divided by 100 and shows as 7.
                    // Later labels show as 6, 5, and so on.
                    if ((int)drawRange == maxRange)
                    {
                        cnt += 4;
                        continue;
                    }
                    else
                    {
                        // Wave labels are shown in hundreds.
                        drawRange /= 100.0f;
                    }
                }

                // The Main right axis is also shown in hundreds: 1200 - 20 * 10 = 1000 becomes 10.
                if (graphType == GRAPH_TYPE.Main && left == false)
                {
                    drawRange /= 100.0f;
                }
                // The Speed right axis counts down by 1 per step instead of 10, so with the
                // 50-step skip below its labels are 100, 50, 0 and -50.
                if (graphType == GRAPH_TYPE.Speed && left == false)
                {
                    drawRange = maxRange - cnt;
                }

                // The label box is centred vertically on the gridline.
                rectFRange.Y = posY - (fontHeight / 2);

                // Left labels are right-aligned against the axis; right-axis and TrendRight labels
                // are left-aligned.
                format.Alignment = StringAlignment.Far;
                if (graphType == GRAPH_TYPE.TrendRight || left == false)
                {
                    format.Alignment = StringAlignment.Near;
                }


                // The bottom label on a left axis is drawn only when isZero is true. It is true
                // for trends and false for Main, Speed, Measure and Wave. Right-axis bottom labels
                // are always drawn.
                if (isZero || cnt != count || left == false)
                {
                    string rangeString;
                    if (left == true && graphType == GRAPH_TYPE.Wave)
                    {
                        rangeString = drawRange.ToString();
                    }
                    else if (left == false && graphType == GRAPH_TYPE.Main)
                    {
                        // The right axes pad their labels to three characters so one-digit and
                        // two-digit values line up.
                        rangeString = string.Format("{0,3}", drawRange);
                    }
                    else if (left == false && graphType == GRAPH_TYPE.Speed)
                    {
                        rangeString = string.Format("{0,3}", drawRange);
                    }
                    else
                    {
                        rangeString = drawRange.ToString();
                    }
                    graphics.DrawString(rangeString, font, brushString, rectFRange, format);
                }


                // TrendRight gets no short edge ticks and no skip-ahead, so every one of its steps
                // is labelled.
                if (graphType != GRAPH_TYPE.TrendRight)
                {
                    if (graphType == GRAPH_TYPE.Wave)
                    {
                        // Wave's first label is at step 5, so extra ticks are added at steps 5, 3
                        // and 1 to cover the unlabelled top.
                        if (cnt == 5)
                        {
                            for (int cnt2 = cnt; cnt2 >= cnt - 4; cnt2 -= 2)
                            {
                                posY = cnt2 * rangeRatio + rectF.Y;
                                graphics.DrawLine(penLine, rectF.X, posY, rectF.X + 5f, posY);
                                graphics.DrawLine(penLine, rectF.Width + rectF.X - 5f, posY, rectF.Width + rectF.X, posY);
                            }
                        }
                        // Between labels, Wave gets 5 px ticks on both edges at every second step,
                        // for example 5, 7, 9, 11 and 13. Ticks are skipped when fewer than 10
                        // steps remain.
                        if (cnt + 9 < count)
                        {
                            for (int cnt2 = cnt; cnt2 <= cnt + 9; cnt2 += 2)
                            {
                                posY = cnt2 * rangeRatio + rectF.Y;
                                graphics.DrawLine(penLine, rectF.X, posY, rectF.X + 5f, posY);
                                graphics.DrawLine(penLine, rectF.Width + rectF.X - 5f, posY, rectF.Width + rectF.X, posY);
                            }
                        }
                        // The step of 9 plus the loop increment puts Wave labels 10 steps apart,
                        // for example at 5, 15, 25 and so on up to 75.
                        cnt += 9;
                    }
                    else if (graphType == GRAPH_TYPE.TrendLeft)
                    {
                        // TrendLeft gets a tick on both edges at each of the next six steps. The
                        // loop stops early if a tick would fall below the plot.
                        for (int cnt2 = cnt; cnt2 <= cnt + 5; cnt2++)
                        {
                            posY = cnt2 * rangeRatio + rectF.Y;
                            if (posY > rectF.Bottom)
                            {
                                break;
                            }
                            graphics.DrawLine(penLine, rectF.X, posY, rectF.X + 5f, posY);
                            graphics.DrawLine(penLine, rectF.Width + rectF.X - 5f, posY, rectF.Width + rectF.X, posY);
                        }
                        // TrendLeft labels are 6 steps apart, for example 250, 190, 130 and 70
                        // when starting from 250.
                        cnt += 5;
                    }
                    else if (left == true)
                    {
                        // The other left axes get edge ticks at each of the next five steps and
                        // are labelled every 5 steps, for example 300, 250, ..., 50. The edge
                        // ticks are skipped when fewer than 5 steps remain.
                        if (cnt + 4 < count)
                        {
                            for (int cnt2 = cnt; cnt2 <= cnt + 4; cnt2++)
                            {
                                posY = cnt2 * rangeRatio + rectF.Y;
                                graphics.DrawLine(penLine, rectF.X, posY, rectF.X + 5f, posY);
                                graphics.DrawLine(penLine, rectF.Width + rectF.X - 5f, posY, rectF.Width + rectF.X, posY);
                            }
                        }
                        // The other left axes move on 5 steps per label, counting the loop
                        // increment.
                        cnt += 4;
                    }
                    else if (graphType == GRAPH_TYPE.Main)
                    {
                        // The Main right axis moves on 20 steps per label: 12, 10, 8 and so on
                        // down to 0.
                        cnt += 19;
                    }
                    else
                    {
                        // The Speed right axis moves on 50 steps per label.
                        cnt += 49;
                    }
                }
            }
        }

        /// <summary>
        /// X軸目盛り
        /// </summary>
        /// <param name="graphics">描画用Graphicsオブジェクト</param>
        /// <param name="count">目盛り数</param>
        /// <param name="rangeRatio">目盛り間隔</param>
        private void RangeXPainting(Graphics graphics, int count, float rangeRatio)
        {
            // This is the gap between the plot bottom and the X label row. Trends use the wider
            // gap.
            float space = 5;

            if (graphType == GRAPH_TYPE.TrendLeft || graphType == GRAPH_TYPE.TrendRight)
            {
                space = 10;
            }

            RectangleF rectFRange = new RectangleF(0f, rectF.Y + rectF.Height + space + 2, 45, fontHeight);

            if (graphType == GRAPH_TYPE.TrendRight)
            {
                rectFRange = new RectangleF(0f, rectF.Y + rectF.Height + space, 60, fontHeight + 2);
            }

            int start = 0;
            // For trends, the first date label is today minus seven days for each unit of the
            // period's integer value. Weeks1 then moves it 2 days later.
            DateTime dateTimeNow = new DateTime();
            if (graphType == GRAPH_TYPE.TrendLeft || graphType == GRAPH_TYPE.TrendRight)
            {
                dateTimeNow = DateTime.Today;
                dateTimeNow = dateTimeNow.AddDays(-(int)period * 7);
                if (period == PERIOD.Weeks1)
                {
                    dateTimeNow = dateTimeNow.AddDays(2);
                }
            }
            else if (graphType != GRAPH_TYPE.Wave)
            {
                start = 0;
            }
            
            for (int cnt = start; cnt <= count; cnt++)
            {
                float posX = cnt * rangeRatio + rectF.X;

                // Vertical dashed gridlines are drawn only at interior divisions. The frame drawn
                // later covers the two edges.
                if (cnt != count && cnt != 0)
                {
                    graphics.DrawLine(penLine, posX, rectF.Y, posX, rectF.Y + rectF.Height);
                }

                // TrendLeft draws gridlines but no X labels.
                if (graphType != GRAPH_TYPE.TrendLeft)
                {
                    string drawString = "";

                    if (graphType == GRAPH_TYPE.TrendLeft || graphType == GRAPH_TYPE.TrendRight)
                    {
                        // Each trend label shows month/day and then advances by GetDays(). For
                        // Weeks1 this gives 7 labels one day apart over the 6 divisions.
                        drawString = dateTimeNow.ToString("MM/dd");
                        dateTimeNow = dateTimeNow.AddDays(GetDays());
                    }
                    else
                    {
                        // Non-trend labels show elapsed seconds, 10 per division.
                        drawString = Convert.ToString(cnt * rangeColAdb);
                        if (graphType == GRAPH_TYPE.Wave)
                        {
                            // Wave labels show the division index divided by 10 with one decimal,
                            // for example 0.0, 0.3, 0.6 and so on up to 3.0 for 30 divisions.
                            drawString = (cnt / 10f).ToString("F1");
                            rectFRange.Width = TextRenderer.MeasureText(graphics, drawString, font).Width;
                        }
                    }

                    rectFRange.X = posX;

                    if (graphType == GRAPH_TYPE.Main || graphType == GRAPH_TYPE.Speed || graphType == GRAPH_TYPE.Measure)
                    {
                        if (cnt == 0)
                        {
                            rectFRange.X = rectFRange.X - 8;
                        }
                    }

                    // Labels are centred horizontally on their gridline and hang down from the
                    // plot's bottom edge.
                    format.Alignment = StringAlignment.Center;
                    format.LineAlignment = StringAlignment.Near;

                    // Text is positioned by point at the gridline's X and the plot's bottom edge,
                    // using the alignment set above.
                    graphics.DrawString(drawString, font, brushString, posX, rectF.Y + rectF.Height, format);

                    if (graphType == GRAPH_TYPE.Wave)
                    {
                        // Wave skips count / 10 - 1 divisions after each label, so 30 divisions
                        // are labelled every third division.
                        cnt += (count / rangeColAdb) - 1;
                    }
                }
            }
        }
        #endregion

        #region グラフ描画
        /// <summary>
        /// 線の描画
        /// </summary>
        /// <param name="graphics">描画用Graphicsオブジェクト</param>
        /// <param name="list">処理結果</param>
        private void LinePainting(Graphics graphics, List<CPil> list)
        {
            //Y軸の最大値、最小値を取得
            int maxRange = 0;
            // The Y range comes from RangeSetting, based on graphType.
            int minRange = 0;
            RangeSetting(ref maxRange, ref minRange);


            // Both point arrays are sized to the counted samples. For Main this excludes the last
            // sample and for Speed the last two. SeekData writes into them by sample index.
            int listCount = GetListCPilCount(listGraph);

            resultGraph.PointWave = new PointF[listCount];
            resultGraph.PointPress = new PointF[listCount];


            // 目盛り間隔の計算
            float rangeRatioY = (float)(maxRange - minRange);
            // When minRange is non-zero the span is divided by it. For Measure, (7500 - 250) / 250
            // = 29, so a 290 px area gives rangeRatio 10. For Speed, 150 / -50 = -3, which gives a
            // negative rangeRatio. Main and Wave keep the full span, 12000 and 7500.
            float rangeAll = (minRange != 0) ? (rangeRatioY / minRange) : rangeRatioY;
            // rangeRatio is passed to SeekData as the Y correction that GetWaveY adds back.
            float rangeRatio = rectF.Height / rangeAll;


            // X座標の目盛り数を計算
            uint maxTime = 0;
            if (listCount > 0 && listGraph != null)
            {
                maxTime = listGraph[listCount - 1].Timestamp / 1000;
            }
            // The column count comes from the same GetRangeCol rule the X scale uses, so points
            // line up with the gridlines.
            int rangeCount = GetRangeCol(maxTime);

            if (graphType == GRAPH_TYPE.Main || graphType == GRAPH_TYPE.Speed)
            {
                // Main and Speed round down to whole 10-second divisions, for example 64 to 60, to
                // match the labelled axis.
                rangeCount -= rangeCount % rangeColAdb;
            }

            if (graphType == GRAPH_TYPE.Wave)
            {
                // Wave gives each sample one column.
                rangeCount = listCount;
            }

            // 目盛間隔計算
            float rangeTime = rectF.Width / rangeCount;
            // rangeWave is pixels per value unit. For example, Wave on a 300 px area gives 300 /
            // 7500 = 0.04.
            float rangeWave = rectF.Height / rangeRatioY;


            // 脈波データ取り出しループ
            SeekData(list, rangeRatio, rangeTime, rangeWave);

            // Measure stops after the points are computed. Main draws bars from the wave points,
            // and Speed and Wave draw a polyline through them.
            if (graphType != GRAPH_TYPE.Measure)
            {
                if (graphType == GRAPH_TYPE.Main)
                {
                    DrawSimpleBars(graphics);
                }
                else
                {
                    // 脈波描画
                    float strokeWidth = penWave.Width;
                    // penWave is a shared public pen. Its width is widened only for this call and
                    // restored afterwards so other users of the pen see the original width.
                    penWave.Width = 1.75f * (float)(RatioFont * RatioLineWidth);
                    // An empty point array is skipped so DrawLines is never handed zero points.
                    if (resultGraph.PointWave.Length != 0)
                    {
                        graphics.DrawLines(penWave, resultGraph.PointWave);
                    }
                    penWave.Width = strokeWidth;
                }
            }
        }

        /// <summary>
        /// グラフ描画
        /// </summary>
        /// <param name="graphics">描画用Graphicsオブジェクト</param>
        private void DrawSimpleBars(Graphics graphics)
        {
            // The pen width is saved and restored around the loop, as in LinePainting.
            float strokeWidth = penWave.Width;
            penWave.Width = 1.75f * (float)(RatioFont * RatioLineWidth);
            PointF data;
            // Every bar starts at the plot's bottom edge. Only X changes per point.
            data = new PointF
            {
                Y = rectF.Bottom
            };
            for (int i = 0; i < resultGraph.PointWave.Length; ++i)
            {
                data.X = resultGraph.PointWave[i].X;
                // Each wave point becomes a vertical bar from the bottom up to its Y.
                graphics.DrawLine(penWave, data, resultGraph.PointWave[i]);
            }
            penWave.Width = strokeWidth;
        }

        /// <summary>
        /// リスト要素数取得
        /// </summary>
        /// <param name="list">処理結果</param>
        /// <returns>処理結果の数</returns>
        private int GetListCPilCount(List<CPil> list)
        {
            //描画データ数を計算
            int listCount = list.Count;
            // Main leaves out the last sample and Speed the last two. Every caller uses this
            // count, so the point arrays and the time span all ignore those samples.
            if (graphType == GRAPH_TYPE.Main)
            {
                listCount = list.Count - 1;
            }
            else if (graphType == GRAPH_TYPE.Speed)
            {
                listCount = list.Count - 2;
            }

            // Short lists would otherwise give a negative count. For example, Speed with one
            // sample would give -1, which becomes 0.
            if (listCount < 0)
            {
                listCount = 0;
            }

            return listCount;
        }

        /// <summary>
        /// 処理結果の配列化
        /// </summary>
        /// <param name="list">処理結果</param>
        /// <param name="regulationY">Y座標の補正値</param>
        /// <param name="timeRatio">目盛り間隔(X)</param>
        /// <param name="waveRatio">目盛り間隔(Y)</param>
        private void SeekData(List<CPil> list, float regulationY, float timeRatio, float waveRatio)
        {
            // The time span is taken from listGraph's last counted sample. The samples themselves
            // are read from the list parameter.
            uint beforeTime = 0;//最後の要素の経過時間(ms)
            float nextTime = 0;
            int cnt = 0;    //カウンタ

            //描画データ数を計算
            int listCount = GetListCPilCount(listGraph);
            if (listCount > 0 && listGraph != null)
            {
                beforeTime = listGraph[listCount - 1].Timestamp / 1000;//ms→s
            }

            //目盛り分割数を計算
            int allRange = GetRangeCol(beforeTime);

            //脈波の項目はすべてのデータを描画するように変更
            if (graphType == GRAPH_TYPE.Wave)
            {
                allRange = listCount;
            }
            // maxTime is the right edge in milliseconds. For example, 60 columns gives 60000 ms,
            // and later timestamps are clamped to it.
            float maxTime = allRange * 1000;    //最大秒数(ms)

            float index = 0;
            // nextTime holds the previous timestamp.
            for (int i = 0; i < listCount; i++)
            {
                float indexTime = list[i].Timestamp;
                // The loop stops at the first timestamp that goes backwards. Array entries past
                // that point keep their default value.
                if (indexTime < nextTime)
                {
                    break;
                }
                nextTime = indexTime;

                //脈波データの場合はデータが大きくならないように値を修正
                if (graphType == GRAPH_TYPE.Wave)
                {
                    // The last Wave sample is moved to listCount * 1000 ms, so it lands exactly on
                    // the right edge. For example, 300 samples give 300 s * Width / 300 = X +
                    // Width.
                    indexTime = (i == listCount - 1) ? (listCount * 1000) : list[i].Timestamp;
                }

                // index stays 0, so this clamps the timestamp to 0..maxTime. The X position is
                // then seconds * pixels per second + rectF.X. For example, 30000 ms at 10 px/s
                // gives X + 300.
                indexTime = (indexTime < index) ? index : ((indexTime > maxTime) ? maxTime : indexTime);

                //X座標の設定
                float posX = indexTime / 1000 * timeRatio + rectF.X;

                //脈波Y座標の設定
                if (graphType != GRAPH_TYPE.Measure)
                {
                    // The wave Y is computed for every type except Measure, which draws nothing in
                    // LinePainting.
                    float posYWave = GetWaveY(list[i].Cpp, regulationY, waveRatio);
                    resultGraph.PointWave[i] = new PointF(posX, posYWave);
                }

                //血圧Y座標の設定
                if (graphType != GRAPH_TYPE.Wave)
                {
                    // The pressure Y is kept for every type except Wave. GetMaxMin interpolates
                    // between these points.
                    float posYPress = GetPressY(list[i].CPbase, regulationY);
                    resultGraph.PointPress[i] = new PointF(posX, posYPress);
                }

                //脈波速度の最大最小位置設定
                if (graphType == GRAPH_TYPE.Main || graphType == GRAPH_TYPE.Speed)
                {
                    // The search starts at the third sample. Each position is filled only once, on
                    // the first sample whose CPbase is at or below its threshold, while the field
                    // still holds its starting value (-99999 for PosMax, 99999 for PosMin).
                    if (i > 1)
                    {
                        //posMax
                        if (resultGraph.MaxPress >= list[i].CPbase && resultGraph.PosMax == -99999f)
                        {
                            // PointPress[i] has just been written for this sample, so GetMaxMin
                            // can read both it and PointPress[i - 1].
                            resultGraph.PosMax = GetMaxMin(list, i, true);
                        }

                        //posMin
                        if (resultGraph.MinPress >= list[i].CPbase && resultGraph.PosMin == 99999f)
                        {
                            resultGraph.PosMin = GetMaxMin(list, i, false);
                        }
                    }
                }
                cnt++;
            }

            //脈波速度の線位置設定
            if (graphType == GRAPH_TYPE.Speed)
            {
                // LineY is computed only for Speed, from the first and last counted samples.
                resultGraph.LineY = GetLineY(list, regulationY);
            }
        }

        /// <summary>
        /// 脈波Y座標取得
        /// </summary>
        /// <param name="cppValue">脈波値</param>
        /// <param name="regulationY">Y座標の補正値</param>
        /// <param name="waveRatio">目盛り間隔(Y)</param>
        /// <returns>Y座標</returns>
        private float GetWaveY(float cppValue, float regulationY, float waveRatio)
        {
            float posY = 0;

            //基準値のMAX,MIN取得
            int maxRange = 0;
            int minRange = 0;
            // Values are clamped to the graph type's range, for example 0..7500 for Wave.
            RangeSetting(ref maxRange, ref minRange);

            float wave = cppValue;
            // Clamping keeps out-of-range samples on the top or bottom edge instead of outside the
            // plot.
            wave = (wave < minRange) ? minRange : ((wave > maxRange) ? maxRange : wave);     //0~7500

            posY = wave * waveRatio;    //X座標比率の計算

            //Y座標を計算
            posY = rectF.Y + rectF.Height - (posY - regulationY);

            // Example for Wave on a 300 px area: waveRatio and regulationY are both 0.04. A value
            // of 3750 gives 150, so Y = top + 300 - (150 - 0.04) = top + 150.04, near the middle.
            return posY;
        }

        /// <summary>
        /// 血圧Y座標取得
        /// </summary>
        /// <param name="cpBaseValue">血圧値</param>
        /// <param name="regurationY">Y座標の補正値</param>
        /// <returns>Y座標</returns>
        private float GetPressY(float cpBaseValue, float regurationY)
        {
            float posY = 0;

            //基準値のMAX,MIN取得
            float maxRange = GetRangeRow() * 10;
            float minRange = 0f;

            // The pressure range is 0 to GetRangeRow() * 10 = 3000 for non-Wave types.
            float press = cpBaseValue;
            press = (press < minRange) ? 0 : ((press > maxRange) ? maxRange : press);

            // press / 10 is in axis units and GetRangeUnit() / 10 is Height / 300 pixels per unit.
            // For example, 1500 on a 300 px area gives 150 px.
            posY = press / 10 * (GetRangeUnit() / 10);

            // Y is measured up from the bottom edge. The regurationY argument does not enter the
            // result.
            posY = rectF.Y + rectF.Height - posY;

            return posY;
        }

        /// <summary>
        /// 脈波速度の最大最小位置設定
        /// </summary>
        /// <param name="list">描画データ</param>
        /// <param name="cnt">表示数</param>
        /// <param name="isMax">最大=true 最小=false</param>
        /// <returns>X座標</returns>
        private float GetMaxMin(List<CPil> list, int cnt, bool isMax)
        {
            // Linearly interpolates the X where the pressure crosses the Max/Min threshold,
            // between samples cnt-1 and cnt. If the two CPbase values are equal there is nothing
            // to interpolate, and the X of sample cnt-1 is used.
            float subPressDivision10 = (list[cnt - 1].CPbase - list[cnt].CPbase) / (float)10.0;
            if (subPressDivision10 == 0)
            {
                return resultGraph.PointPress[cnt - 1].X;
            }
            // The threshold is the one stored by DrawGraph: maxPress * 10 or minPress * 10.
            int maxMinPress = (isMax) ? resultGraph.MaxPress : resultGraph.MinPress;
            float subRatio = (list[cnt - 1].CPbase - maxMinPress) / (float)10.0;
            float diffX = resultGraph.PointPress[cnt].X - resultGraph.PointPress[cnt - 1].X;

            // Example: CPbase drops from 1300 to 1100 across a 1200 threshold. 20 tenths fall and
            // 10 are needed to reach the threshold, so X is halfway between the two points.
            return resultGraph.PointPress[cnt - 1].X + (diffX / subPressDivision10 * subRatio);
        }

        /// <summary>
        /// 脈波速度の線位置設定
        /// </summary>
        /// <param name="list">描画データ</param>
        /// <param name="regulationY">Y座標の補正値</param>
        /// <returns>Y座標</returns>
        private float GetLineY(List<CPil> list, float regulationY)
        {
            float posLine = 0;

            //Y座標値最大値計算
            float maxLineTime = 0;
            uint maxTime = 0;
            // Uses the same sample count as SeekData: all samples but the last two for Speed.
            int posEnd = GetListCPilCount(listGraph);
            if (posEnd > 0 && listGraph != null)
            {
                maxTime = listGraph[posEnd - 1].Timestamp / 1000;//ms→s
            }
            // The X limit in milliseconds, from GetRangeCol. 983: The Y limit is 0..3000.
            float maxTimeMS = GetRangeCol(maxTime) * 1000;    //最大秒数(ms)

            //Y座標値最小値計算
            float minLineTime = 0;
            float maxLineWave = GetRangeRow() * 10;
            float minLineWave = 0;

            // With no counted samples the result stays 0.
            if (0 < posEnd)
            {
                //Y座標値変換
                //XYともに、2点間で長さを出して縦横の比で線の位置調整
                float minTime = (list[0].Timestamp < minLineTime) ? minLineTime : list[0].Timestamp;
                float maxTime2 = (list[posEnd - 1].Timestamp > maxTimeMS) ? maxTimeMS : list[posEnd - 1].Timestamp;
                //脈波値最小値変換
                float minWave = (list[0].CPbase < minLineWave) ? minLineWave : list[0].CPbase;
                float maxWave = (list[posEnd - 1].CPbase > maxLineWave) ? maxLineWave : list[posEnd - 1].CPbase;

                //傾きの計算
                // A single point has no slope.
                float grad = (minTime == maxTime2) ? 0 : ((minWave - maxWave) / (minTime - maxTime2)) * 100;
                // The slope between the first and last samples is scaled by 100 and made positive.
                // For example, (2000 - 1000) / (0 - 40000) * 100 = -2.5 becomes 2.5, which is
                // added to bottom + regulationY. For Speed on a 300 px area regulationY is -100,
                // so the line sits at bottom - 97.5.
                grad = Math.Abs(grad);

                //補正
                posLine = rectF.Y + rectF.Height + regulationY + grad;
            }

            return posLine;
        }
        #endregion

        #region 疎通情報グラフ描画
        /// <summary>
        /// Y軸方向文字描画
        /// </summary>
        /// <param name="graphics">描画用キャンバスオブジェクト</param>
        /// <param name="x">基点x座標</param>
        /// <param name="y">基点y座標</param>
        /// <param name="str">描画文字</param>
        /// <param name="fnt">描画文字フォント</param>
        /// <param name="brh">描画文字フォーマット</param>
        public void DrawVerticalString(Graphics graphics, float x, float y, string str, Font fnt, Brush brh)
        {
            // The origin moves to (x, y) and the axes turn 90° counter-clockwise, so the text
            // reads bottom-to-top from that point.
            graphics.TranslateTransform(x, y);
            graphics.RotateTransform(-90);
            graphics.DrawString(str, fnt, brh, 0, 0);
            // ResetTransform returns the Graphics to the identity transform, which also drops any
            // transform the caller had set before this call.
            graphics.ResetTransform();
        }


        /// <summary>
        /// 記号描画
        /// </summary>
        /// <param name="graphics">描画用キャンバスオブジェクト</param>
        /// <param name="type">色</param>
        /// <param name="data">描画座標</param>
        /// <param name="fnt">描画文字フォント</param>
        /// <param name="fmt">描画文字フォーマット</param>
        private void DrawSymbol(Graphics graphics, Color type, PointF data, Font fnt, StringFormat fmt)
        {
            // "×" is used for any colour that matches none of the ColorType members checked below.
            string symbol = "×";
            if (type == ColorType.Sbp)
            {
                symbol = "△";
            }
            else if (type == ColorType.Dbp)
            {
                symbol = "▼";
            }
            else if (type == ColorType.Hbr)
            {
                symbol = "○";
            }
            else if (type == ColorType.Avr)
            {
                symbol = "◇";
            }
            else if (type == ColorType.Acr)
            {
                symbol = "■";
            }

            // The symbol's measured width is used to centre it horizontally on the data point,
            // shifted 1 px right and down.
            SizeF dstr = TextRenderer.MeasureText(graphics, symbol, fnt);
            using (SolidBrush brush = new SolidBrush(type))
            {
                // The brush in the series colour is created per symbol and disposed right after
                // drawing.
                graphics.DrawString(symbol, fnt, brush, data.X - (dstr.Width / 2) + 1, data.Y + 1, fmt);
            }
        }

        /// <summary>
        /// 以下の場合、楕円を描く
        /// ①メインページ  血圧チェックON：最高血圧=最低血圧=脈拍0以外の時
        /// ②グラフ物理量 対象データ有りの時
        /// トレンドグラフは記号描画判定なので、別途処理
        /// </summary>
        /// <param name="graphics">描画用キャンバスオブジェクト</param>
        private void EllipsePaint(Graphics graphics)
        {
            //Y軸の最大値、最小値を取得
            int maxRange = 0;
            int minRange = 0;
            // The trend Y range comes from RangeSetting: 30..250 for TrendLeft and 0..50
            // otherwise.
            RangeSetting(ref maxRange, ref minRange);

            // allRange is 220 for TrendLeft and 50 for TrendRight.
            int allRange = maxRange - minRange;         //データ全体の大きさ
            // A minimum of 0 is raised to 1 so the division below never divides by zero.
            int range = minRange < 1 ? 1 : minRange;    //Y軸の目盛　１以下の場合は、1が間隔となる。

            // 目盛り間隔の計算
            float rangeRatio = rectF.Height / (allRange / range);


            // X座標の目盛り数を計算
            int rangeCount = 7;
            // Seven days per week unit, or six for Weeks1. rangeTime below is then pixels per day
            // across the whole period.
            if (period == PERIOD.Weeks1)
            {
                rangeCount -= 1;
            }

            // 目盛間隔計算
            float rangeTime = rectF.Width / ((int)period * rangeCount);
            // rangeWave is pixels per value unit. For example, a 220 px TrendLeft area gives 1 px
            // per unit.
            float rangeWave = rectF.Height / allRange;
            // Each TrendGraph entry carries one reading's symbol rectangles. A rectangle whose Y
            // is 0 marks a missing value.
            List<TrendGraph> listTrend = SeekDataTrend(rangeRatio, rangeTime, rangeWave);

            // The screen path draws coloured text symbols joined by lines. The report path below
            // draws black filled shapes instead.
            if (!isReport)
            {
                //文字描画設定
                Font fnt = new Font("MS UI Gothic", 8, GraphicsUnit.Pixel);        //文字フォント
                // The fonts are fixed pixel sizes, 8 and 5, and do not follow the ratio
                // properties. The smaller one is used for the ACR symbol.
                Font fnt2 = new Font("MS UI Gothic", 5, GraphicsUnit.Pixel);       //文字フォント
                StringFormat fmt = new StringFormat
                {
                    LineAlignment = StringAlignment.Center,
                };

                // TrendLeft shows SBP, DBP and HBR. TrendRight shows AVR and ACR.
                if (graphType == GRAPH_TYPE.TrendLeft)
                {
                    for (int cnt = 0; cnt < listTrend.Count; cnt++)
                    {
                        // A zero Y means the reading was 0 or absent, so no symbol is drawn for
                        // it.
                        if (listTrend[cnt].RectFSBP.Y != 0)
                        {
                            DrawSymbol(graphics, ColorType.Sbp, listTrend[cnt].RectFSBP.Location, fnt, fmt);
                        }
                        if (listTrend[cnt].RectFDBP.Y != 0)
                        {
                            DrawSymbol(graphics, ColorType.Dbp, listTrend[cnt].RectFDBP.Location, fnt, fmt);
                        }
                        if (listTrend[cnt].RectFHBR.Y != 0)
                        {
                            DrawSymbol(graphics, ColorType.Hbr, listTrend[cnt].RectFHBR.Location, fnt, fmt);
                        }
                    }
                }
                else
                {
                    for (int cnt = 0; cnt < listTrend.Count; cnt++)
                    {
                        if (listTrend[cnt].RectFAVR.Y != 0)
                        {
                            DrawSymbol(graphics, ColorType.Avr, listTrend[cnt].RectFAVR.Location, fnt, fmt);
                        }
                        if (listTrend[cnt].RectFACR.Y != 0)
                        {
                            DrawSymbol(graphics, ColorType.Acr, listTrend[cnt].RectFACR.Location, fnt2, fmt);
                        }
                    }
                }


                if (graphType == GRAPH_TYPE.TrendLeft)
                {
                    // rf holds the last drawn point of the series. A segment is drawn only once a
                    // previous point exists, and readings with a missing value are stepped over
                    // rather than breaking the line.
                    RectangleF rf = new RectangleF(0, 0, 0, 0);
                    Pen pen = new Pen(ColorType.Sbp);

                    for (int i = 0; i < listTrend.Count; i++)
                    {
                        if (listTrend[i].RectFSBP.Y != 0)
                        {
                            if (rf.Y != 0)
                            {
                                graphics.DrawLine(pen, rf.X, rf.Y, listTrend[i].RectFSBP.X, listTrend[i].RectFSBP.Y);
                            }

                            rf = listTrend[i].RectFSBP;
                        }
                    }

                    // Each series pen is disposed before the next colour's pen is created.
                    pen.Dispose();
                    pen = null;

                    rf = new RectangleF(0, 0, 0, 0);
                    pen = new Pen(ColorType.Dbp);

                    for (int i = 0; i < listTrend.Count; i++)
                    {
                        if (listTrend[i].RectFDBP.Y != 0)
                        {
                            if (rf.Y != 0)
                            {
                                graphics.DrawLine(pen, rf.X, rf.Y, listTrend[i].RectFDBP.X, listTrend[i].RectFDBP.Y);
                            }

                            rf = listTrend[i].RectFDBP;
                        }
                    }

                    pen.Dispose();
                    pen = null;

                    rf = new RectangleF(0, 0, 0, 0);
                    pen = new Pen(ColorType.Hbr);

                    for (int i = 0; i < listTrend.Count; i++)
                    {
                        if (listTrend[i].RectFHBR.Y != 0)
                        {
                            if (rf.Y != 0)
                            {
                                graphics.DrawLine(pen, rf.X, rf.Y, listTrend[i].RectFHBR.X, listTrend[i].RectFHBR.Y);
                            }

                            rf = listTrend[i].RectFHBR;
                        }
                    }

                    pen.Dispose();
                    pen = null;
                }
                else
                {
                    RectangleF rf = new RectangleF(0, 0, 0, 0);
                    Pen pen;

                    pen = new Pen(ColorType.Avr);

                    for (int i = 0; i < listTrend.Count; i++)
                    {
                        if (listTrend[i].RectFAVR.Y != 0)
                        {
                            if (rf.Y != 0)
                            {
                                graphics.DrawLine(pen, rf.X, rf.Y, listTrend[i].RectFAVR.X, listTrend[i].RectFAVR.Y);
                            }

                            rf = listTrend[i].RectFAVR;
                        }
                    }

                    pen.Dispose();
                    pen = null;

                    rf = new RectangleF(0, 0, 0, 0);
                    pen = new Pen(ColorType.Acr);

                    for (int i = 0; i < listTrend.Count; i++)
                    {
                        if (listTrend[i].RectFACR.Y != 0)
                        {
                            if (rf.Y != 0)
                            {
                                graphics.DrawLine(pen, rf.X, rf.Y, listTrend[i].RectFACR.X, listTrend[i].RectFACR.Y);
                            }

                            rf = listTrend[i].RectFACR;
                        }
                    }

                    pen.Dispose();
                    pen = null;
                }

                //文字フォント崩棄
                fnt.Dispose();
                fnt = null;

                fnt2.Dispose();
                fnt2 = null;

                fmt.Dispose();
                fmt = null;
            }
            else
            {
                // Report shapes are placed from each rectangle. SBP is a downward triangle with
                // its flat top at Y, DBP an upward triangle, and HBR an outlined circle.
                for (int i = 0; i < listTrend.Count; i++)
                {
                    if (graphType == GRAPH_TYPE.TrendLeft)
                    {
                        //SBP
                        PointF[] sbpArray = { new PointF(listTrend[i].RectFSBP.X, listTrend[i].RectFSBP.Y),
                                            new PointF(listTrend[i].RectFSBP.X + (listTrend[i].RectFSBP.Width / 2), listTrend[i].RectFSBP.Y + listTrend[i].RectFSBP.Height),
                                            new PointF(listTrend[i].RectFSBP.X + listTrend[i].RectFSBP.Width,listTrend[i].RectFSBP.Y) };

                        // The triangle points are built for every entry but filled only when the
                        // value is present.
                        if (listTrend[i].RectFSBP.Y != 0)
                        {
                            graphics.FillPolygon(Brushes.Black, sbpArray);
                        }
                        //DBP
                        PointF[] dbpArray = { new PointF(listTrend[i].RectFDBP.X + (listTrend[i].RectFDBP.Width / 2),listTrend[i].RectFDBP.Y),
                                            new PointF(listTrend[i].RectFDBP.X, listTrend[i].RectFDBP.Y + listTrend[i].RectFDBP.Height),
                                            new PointF(listTrend[i].RectFDBP.X + listTrend[i].RectFDBP.Width, listTrend[i].RectFDBP.Y + listTrend[i].RectFDBP.Height) };

                        if (listTrend[i].RectFDBP.Y != 0)
                        {
                            graphics.FillPolygon(Brushes.Black, dbpArray);
                        }
                        //HBR
                        if (listTrend[i].RectFHBR.Y != 0)
                        {
                            Pen pen = new Pen(Color.Black);
                            graphics.DrawEllipse(pen, listTrend[i].RectFHBR);

                            pen.Dispose();
                            pen = null;
                        }
                    }
                    else
                    {
                        if (listTrend[i].RectFAVR.Y != 0)
                        {
                            // AVR becomes a filled 5 px square.
                            graphics.FillRectangle(Brushes.Black, listTrend[i].RectFAVR);
                        }

                        if (listTrend[i].RectFACR.Y != 0)
                        {
                            Pen penl = new Pen(Color.Black);
                            // ACR is drawn as an X made of two diagonals across its rectangle.
                            graphics.DrawLine(penl, listTrend[i].RectFACR.X, listTrend[i].RectFACR.Y, listTrend[i].RectFACR.X + listTrend[i].RectFACR.Width, listTrend[i].RectFACR.Y + listTrend[i].RectFACR.Height);

                            penl.Dispose();
                            penl = null;
                        }

                        if (listTrend[i].RectFACR.Y != 0)
                        {
                            Pen penl = new Pen(Color.Black);
                            graphics.DrawLine(penl, listTrend[i].RectFACR.X + listTrend[i].RectFACR.Width, listTrend[i].RectFACR.Y, listTrend[i].RectFACR.X, listTrend[i].RectFACR.Y + listTrend[i].RectFACR.Height);

                            penl.Dispose();
                            penl = null;
                        }

                        if (listTrend[i].RectFABV.Y != 0)
                        {
                            // The vascular-age marker is filled only when SeekDataTrend created
                            // its rectangle.
                            graphics.FillEllipse(Brushes.Black, listTrend[i].RectFABV);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 2000/01/01からの経過秒数を日時に変換
        /// </summary>
        /// <param name="src">経過秒数</param>
        /// <returns>日時</returns>
        public static DateTime ConvetTotalSecondsToDateTime(ulong src)
        {
            // Adds the seconds to the fixed base date in the code. The result's Kind is
            // Unspecified.
            return new DateTime(2000, 1, 1).AddSeconds(src);
        }

        /// <summary>
        /// 記号描画用データ要素設定
        /// </summary>
        /// <param name="regulationY">Y座標の補正値</param>
        /// <param name="periodRatio">目盛り間隔(X)</param>
        /// <param name="valueRatio"> 目盛り間隔(Y)</param>
        /// <returns>グラフ用のデータ周辺</returns>
        private List<TrendGraph> SeekDataTrend(float regulationY, float periodRatio, float valueRatio)
        {
            List<TrendGraph> list = new List<TrendGraph>();
            // The window length in days is the period's integer value times seven, less one day
            // for Weeks1.
            int period = (int)this.period * 7;
            if (this.period == PERIOD.Weeks1)
            {
                period -= 1;
            }

            //現在日時
            DateTime date = DateTime.Today;

            //現日時取得
            for (int cnt = 0; cnt < pasesa_currview.curr_DataView.DataLast.Count; cnt++)
            {
                //データの取得日時情報取得
                DateTime date2 = ConvetTotalSecondsToDateTime(pasesa_currview.curr_DataView.DataLast[cnt].data.StandardData._Sec);

                //現日時と取得日時の日時情報の比較
                var nowDate = date.Date - date2.Date;

                // Outside Weeks1, hour stays 24, so the fraction below is 0 and each reading sits
                // on its day's gridline.
                int hour = 24;
                if (this.period == PERIOD.Weeks1)
                {
                    // For Weeks1 the reading's hour shifts it within the day.
                    hour = date2.Hour;
                }

                // Only readings dated from today back to the start of the window are kept.
                // Future-dated and older readings are skipped.
                if (nowDate.Days >= 0 && nowDate.Days <= period)
                {
                    // Example outside Weeks1 with a window of P days: a reading d days old gives d
                    // - P, so X = (P - d) * periodRatio + rectF.X. Today's reading lands P days
                    // right of the left edge, and older readings further left.
                    float curPos = nowDate.Days + ((24 - hour) / (float)24) - period;
                    // Positions past the left edge are pinned to it: a positive curPos becomes 0,
                    // which is X = rectF.X.
                    if (curPos > 0)
                    {
                        curPos = 0;
                    }
                    curPos = -curPos * periodRatio + rectF.X;

                    TrendGraph tmpTrend = new TrendGraph();

                    if (graphType == GRAPH_TYPE.TrendLeft)
                    {
                        //SBP
                        float curY = float.Parse(pasesa_currview.curr_DataView.DataLast[cnt].data.StandardData.SystolicBloodPressure.ToString()) == 0 ? 0 : GetY(float.Parse(pasesa_currview.curr_DataView.DataLast[cnt].data.StandardData.SystolicBloodPressure.ToString()), regulationY, valueRatio);
                        // Each reading's value is converted via its text form to a float. A zero
                        // value keeps Y 0 as the missing marker; otherwise GetY places it. The 5×5
                        // box starts at curPos and 2 px above the value's Y.
                        tmpTrend.RectFSBP = new RectangleF(curPos, (curY == 0) ? 0 : (curY - 2), 5, 5);

                        //DBP
                        float curY2 = float.Parse(pasesa_currview.curr_DataView.DataLast[cnt].data.StandardData.DiastolicPressure.ToString()) == 0 ? 0 : GetY(float.Parse(pasesa_currview.curr_DataView.DataLast[cnt].data.StandardData.DiastolicPressure.ToString()), regulationY, valueRatio);
                        tmpTrend.RectFDBP = new RectangleF(curPos, (curY2 == 0) ? 0 : (curY2 - 2), 5, 5);

                        //脈圧
                        float curWPV = (float.Parse(pasesa_currview.curr_DataView.DataLast[cnt].data.StandardData.SystolicBloodPressure.ToString()) - float.Parse(pasesa_currview.curr_DataView.DataLast[cnt].data.StandardData.DiastolicPressure.ToString()));
                        // The pulse-pressure point is left missing when either pressure is zero.
                        float curY3 = (float.Parse(pasesa_currview.curr_DataView.DataLast[cnt].data.StandardData.SystolicBloodPressure.ToString()) == 0 || float.Parse(pasesa_currview.curr_DataView.DataLast[cnt].data.StandardData.DiastolicPressure.ToString()) == 0) ? 0 : GetY(curWPV, regulationY, valueRatio);
                        tmpTrend.RectFPP = new RectangleF(curPos, (curY3 == 0) ? 0 : (curY3 - 2), 5, 5);

                        //脈拍数
                        float curY5 = float.Parse(pasesa_currview.curr_DataView.DataLast[cnt].data.StandardData.Pulse.ToString()) == 0 ? 0 : GetY(float.Parse(pasesa_currview.curr_DataView.DataLast[cnt].data.StandardData.Pulse.ToString()), regulationY, valueRatio);
                        tmpTrend.RectFHBR = new RectangleF(curPos, (curY5 == 0) ? 0 : (curY5 - 2), 5, 5);
                    }
                    else
                    {
                        float curY = float.Parse(pasesa_currview.curr_DataView.DataLast[cnt].data.StandardData.Avi.ToString()) == 0 ? 0 : GetY(float.Parse(pasesa_currview.curr_DataView.DataLast[cnt].data.StandardData.Avi.ToString()), regulationY, valueRatio);
                        // TrendRight plots the AVI and API values the same way as the TrendLeft
                        // series.
                        tmpTrend.RectFAVR = new RectangleF(curPos, (curY == 0) ? 0 : (curY - 2), 5, 5);

                        float curY2 = float.Parse(pasesa_currview.curr_DataView.DataLast[cnt].data.StandardData.Api.ToString()) == 0 ? 0 : GetY(float.Parse(pasesa_currview.curr_DataView.DataLast[cnt].data.StandardData.Api.ToString()), regulationY, valueRatio);
                        tmpTrend.RectFACR = new RectangleF(curPos, (curY2 == 0) ? 0 : (curY2 - 2), 5, 5);

                        // The measurement date is formatted as four-digit year, two-digit month
                        // and two-digit day. It is passed with the birthday so the age is computed
                        // at measurement time.
                        DateTime dateTime = PasesaMeasurementData.ConvetTotalSecondsToDateTime(pasesa_currview.curr_DataView.DataLast[cnt].data.StandardData._Sec);
                        int age = ID_Data.GetAge(string.Format("{0:D4}{1:D2}{2:D2}", dateTime.Year, dateTime.Month, dateTime.Day), pasesa_currview.curr_DataView.DataLast[cnt].Birthday);
                        // The vascular age is computed from that age, the systolic pressure and
                        // AVI, and is read back as text.
                        string vascularAge = pasesa_currview.curr_DataView.DataLast[cnt].data.StandardData.CalcVascularAge(age.ToString(), pasesa_currview.curr_DataView.DataLast[cnt].data.StandardData.SystolicBloodPressure.ToString(), pasesa_currview.curr_DataView.DataLast[cnt].data.StandardData.Avi.ToString()).ToString();

                        if (isReport)
                        {
                            // Only report output gets the vascular-age marker. Unlike the other
                            // boxes, it is centred on both curPos and the value's Y.
                            tmpTrend.RectFABV = new RectangleF(curPos - 2.5f, GetY(float.Parse(vascularAge), regulationY, valueRatio) - 2.5f, 5, 5);
                        }
                    }

                    list.Add(tmpTrend);
                }
            }

            // Entries follow DataLast order, which is also the order in which EllipsePaint joins
            // points.
            return list;
        }

        /// <summary>
        /// Y軸座標値の取得
        /// </summary>
        /// <param name="value">Y軸の値</param>
        /// <param name="regulationY">Y座標の補正値</param>
        /// <param name="valueRatio">目盛り間隔(Y)</param>
        /// <returns>Y座標位置</returns>
        private float GetY(float value, float regulationY, float valueRatio)
        {
            float posY = 0;

            //基準値のMAX,MIN取得
            int maxRange = 0;
            int minRange = 0;
            RangeSetting(ref maxRange, ref minRange);

            // Values are clamped to RangeSetting's range, so out-of-range readings sit on the top
            // or bottom edge.
            value = (value > maxRange) ? maxRange : ((value < minRange) ? minRange : value);		//値超過チェック

            posY = value * valueRatio;	//X座標比率の計算

            //Y座標を計算
            posY = rectF.Y + rectF.Height - (posY - regulationY);

            // Example for TrendLeft on a 220 px area: valueRatio is 1 and regulationY is 220 / 7 ≈
            // 31.43. A value of 120 gives Y = top + 220 - (120 - 31.43) ≈ top + 131.43.
            return posY;
        }
        #endregion

        #region 物理共通
        /// <summary>
        /// 描画領域設定
        /// </summary>
        /// <param name="maxRange">座標目盛り最大値</param>
        /// <param name="minRange">座標目盛り最小値</param>
        private void RangeSetting(ref int maxRange, ref int minRange)
        {
            // Every scale and coordinate helper uses these per-type limits. Changing one moves
            // both the axis labels and the plotted points.
            switch (graphType)
            {
                case GRAPH_TYPE.Main:
                    maxRange = 12000;
                    minRange = 0;
                    break;

                case GRAPH_TYPE.Measure:
                    maxRange = 7500;
                    minRange = 250;
                    break;

                case GRAPH_TYPE.Speed:
                    maxRange = 100;
                    minRange = -50;
                    break;

                case GRAPH_TYPE.Wave:
                    maxRange = 7500;
                    minRange = 0;
                    break;

                case GRAPH_TYPE.TrendLeft:
                    maxRange = 250;
                    minRange = 30;
                    break;

                // TrendRight and any other unlisted type share the 0..50 range.
                default:
                    maxRange = 50;
                    minRange = 0;
                    break;
            }
        }

        /// <summary>
        /// 画面サイズに合わせて、グラフ描画サイズを計算
        /// </summary>
        /// <param name="rectF">計算結果が格納される変数</param>
        /// <returns>計算結果</returns>
        public RectangleF CalcRectF(RectangleF rectF)
        {
            // Scales a design-size rectangle by the screen ratios without changing the argument.
            // For example, (10, 20, 300, 200) with a width ratio of 1.5 and a height ratio of 2
            // gives (15, 40, 450, 400).
            return new RectangleF
            {
                X = (float)(rectF.X * ratioWidth),
                Y = (float)(rectF.Y * ratioHeight),
                Width = (float)(rectF.Width * ratioWidth),
                Height = (float)(rectF.Height * ratioHeight),
            };
        }

        /// <summary>
        /// 列数を取得
        /// </summary>
        /// <returns>列数</returns>
        private int GetRangeRow()
        {
            // Non-Wave types get 280 + 20 = 300 rows.
            int row = rangeRowFasy;
            if (graphType == GRAPH_TYPE.Wave)
            {
                int maxRange = 0;
                int minRange = 0;
                RangeSetting(ref maxRange, ref minRange);

                // Wave gets 7500 / 10 = 750 rows.
                row = maxRange / rangeColAdb;
            }
            else
            {
                row += rangeRow;
            }

            return row;
        }

        /// <summary>
        /// 右側最大行数を取得
        /// </summary>
        /// <returns>最大行数</returns>
        private int GetRangeMaxRight()
        {
            // The right axis's top value: 12000 / 10 = 1200 for Main and 100 for Speed. Other
            // types get 0.
            int row = 0;
            if (graphType == GRAPH_TYPE.Main)
            {
                int maxRange = 0;
                int minRange = 0;
                RangeSetting(ref maxRange, ref minRange);

                row = maxRange / rangeColAdb;
            }
            else if (graphType == GRAPH_TYPE.Speed)
            {
                row = 100;
            }

            return row;
        }

        /// <summary>
        /// 右側行数を取得
        /// </summary>
        /// <returns>右側行数</returns>
        private int GetRangeRowRight()
        {
            // The right axis's step count: 120 for Main and 150 for Speed. RangePainting calls
            // this only for those two types.
            int row = 0;
            if (graphType == GRAPH_TYPE.Main)
            {
                row = 120;
            }
            else if (graphType == GRAPH_TYPE.Speed)
            {
                row = 150;
            }

            return row;
        }

        /// <summary>
        /// 行単位の取得
        /// </summary>
        /// <returns>行単位</returns>
        private float GetRangeUnit()
        {
            // Pixels per 10 rows: Height / 300 * 10. For example, a 600 px area gives 20 px.
            return rectF.Height / GetRangeRow() * 10;
        }

        /// <summary>
        /// 領域調整済みの列数を返す
        /// </summary>
        /// <param name="maxTime">演算時間</param>
        /// <returns>列数</returns>
        private int GetRangeCol(uint maxTime)
        {
            int range = 0;
            // Measure always gets 180 columns. Wave always gets 300. Main and Speed get 60 when
            // there is no sample time.
            if (graphType == GRAPH_TYPE.Measure)
            {
                range = rangeCol;
            }
            else if (maxTime == 0 || graphType == GRAPH_TYPE.Wave)
            {
                range = rangeCol;
                if (graphType == GRAPH_TYPE.Wave)
                {
                    range = rangeColWave;
                }
                else if (graphType == GRAPH_TYPE.Measure)
                {
                    range = rangeCol;
                }
                else
                {
                    range = rangeColMain;
                }
            }
            else
            {
                // With a known time, the range is the time plus the last digit of (time - 10) plus
                // 10. For example, 47 s gives 47 + 7 + 10 = 64. Below 10 s the uint subtraction
                // wraps: 5 gives 4294967291, whose last digit is 1, so the result is 16.
                string lastTime = Convert.ToString(maxTime - 10);
                range = Convert.ToInt32(maxTime + Convert.ToInt32(lastTime.Substring(lastTime.Length - 1, 1)) + 10);

                if (graphType == GRAPH_TYPE.Wave)
                {
                    range = rangeColWave;
                }
            }

            return range;
        }

        /// <summary>
        /// 期間設定による目盛りの期間取得
        /// </summary>
        /// <returns>目盛り単位</returns>
        private int GetPeriod()
        {
            // The number of X divisions for the trend scale. Combined with GetDays, Weeks4 gives 4
            // × 7 = 28 days and Weeks12 gives 6 × 14 = 84 days.
            int period = 0;
            switch (this.period)
            {
                case PERIOD.Weeks1:
                    period = 6;
                    break;

                case PERIOD.Weeks4:
                    period = 4;
                    break;

                case PERIOD.Weeks12:
                    period = 6;
                    break;

                case PERIOD.Weeks24:
                    period = 6;
                    break;

                case PERIOD.Weeks48:
                    period = 4;
                    break;

                default:
                    period = 6;
                    break;
            }

            return period;
        }

        /// <summary>
        /// 期間設定による目盛りの期間取得
        /// </summary>
        /// <returns>日数</returns>
        private int GetDays()
        {
            // The days between trend date labels. Multiplied by GetPeriod this gives the window: 6
            // × 1 for Weeks1, 6 × 28 for Weeks24 and 4 × 91 for Weeks48.
            int days = 0;
            switch (this.period)
            {
                case PERIOD.Weeks1:
                    days = 1;
                    break;
                case PERIOD.Weeks4:
                    days = 7;
                    break;
                case PERIOD.Weeks12:
                    days = 14;
                    break;
                case PERIOD.Weeks24:
                    days = 28;
                    break;
                case PERIOD.Weeks48:
                    days = 91;
                    break;

                default:
                    days = 182;
                    break;
            }

            return days;
        }


        /// <summary>
        /// 脈波データをCPil模擬データに変換
        /// </summary>
        /// <param name="list">short型脈波データ</param>
        /// <returns>CPil模擬データ</returns>
        public static List<CPil> ConvertShortToCPil(List<short> list)
        {
            List<CPil> cpilList = new List<CPil>();
            for (int i = 0; i < list.Count; ++i)
            {
                CPil cpil = new CPil();
                // Each value is stamped i * 1000 ms, so the time axis places one sample per
                // second. Only Timestamp and Cpp are set on each item.
                cpil.Timestamp = (uint)(i * 1000);
                cpil.Cpp = list[i];
                cpilList.Add(cpil);
            }
            return cpilList;
        }

        #endregion
    }
}
