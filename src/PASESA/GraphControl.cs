/*
 * Draws pressure and pulse-wave graphs from a PASESA_ViewModel, either on screen through OnPaint
 * or into bitmaps and PNG files through OnPaint2 to OnPaint5. Every path ends in OnPaintProc. It
 * picks the point list for the current graph type with GetList, scales fixed base rectangles by
 * the ratio of the target size to baseWidth and baseHeight, lets Graph draw the plot, and then
 * adds axis labels and a legend. The bitmap methods overwrite the shared base size, rectangles and
 * font for the drawing, set them back afterwards, and leave graphType changed. The Measure type
 * instead plots live samples fed one at a time through SetData(uint, int) and hides the details
 * panel.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.Collections.Generic;

namespace PASESA
{
    public class GraphControl : UserControl
    {

        /// <summary>
        /// Selects which list GetList returns and which labels are drawn. The GraphType property
        /// also discards live samples, but the bitmap methods assign this field directly and skip
        /// that.
        /// </summary>
        private GRAPH_TYPE graphType;
        /// <summary>
        /// Only passed on to Graph.DrawGraph; the property repaints when it changes.
        /// </summary>
        private PRESS_TYPE rangeType;
        /// <summary>
        /// Reference size that every drawing target is compared with: OnPaintProc divides the
        /// target size by these values to get its scale ratios. The constructor's OnPaint4 run
        /// leaves them at 770 by 420, the designer size, so a control of that size paints at ratio
        /// 1.
        /// </summary>
        float baseHeight = 1183;
        float baseWidth = 2560;
        /// <summary>
        /// Base label font size in pixels; OnPaintProc rescales it by the height ratio over the
        /// width ratio before use.
        /// </summary>
        float font = 14.25F;

        /// <summary>
        /// The result graphs' background is 530 wide so the details panel at x 540 fits beside it;
        /// the Measure rectangles span the full 770 width because the panel is hidden then.
        /// </summary>
        RectangleF baseRectFBack = new RectangleF(0, 0, 530, 420);
        RectangleF baseRectFBackMeasure = new RectangleF(0, 0, 770, 420);
        RectangleF baseRectFResult = new RectangleF(60, 20, 410, 340);  // グラフの表示領域
        RectangleF baseRectFMeasure = new RectangleF(60, 20, 650, 340);  // グラフの表示領域
        /// <summary>
        /// Base x position of the details panel, multiplied by the width ratio in OnPaintProc.
        /// </summary>
        private const int baseDetailsPos = 540;
        /// <summary>
        /// Size of the details panel as created. OnPaintProc scales it by the ratios.
        /// </summary>
        private Size baseDetailsSize;

        private DetailsControl detailsControl;
        private PASESA_ViewModel resultData;

        /// <summary>
        /// Setting the type goes through GraphInit, which drops live samples and restarts their
        /// numbering before repainting.
        /// </summary>
        public GRAPH_TYPE GraphType
        {
            get { return graphType; }
            set
            {
                graphType = value;
                GraphInit();
            }
        }
        public PRESS_TYPE RangeType
        {
            get { return rangeType; }
            set
            {
                rangeType = value;
                Refresh();
            }
        }

        /// <summary>
        /// Both limits come from MAXIMUM_GRAPH and MINIMUM_GRAPH, with any fraction cut off by the
        /// int casts.
        /// </summary>
        public override System.Drawing.Size MaximumSize
        {
            get { return new System.Drawing.Size((int)MAXIMUM_GRAPH.Width, (int)MAXIMUM_GRAPH.Height); }
        }
        public override System.Drawing.Size MinimumSize
        {
            get { return new System.Drawing.Size((int)MINIMUM_GRAPH.Width, (int)MINIMUM_GRAPH.Height); }
        }
        private List<CPil> listGraph;           // グラフ表示用リスト
        private List<CPil> listMeasure;         // 計測表示時に利用するリスト

        /// <summary>
        /// Index of the next live sample; SetData(uint, int) multiplies it by the interval to get
        /// the timestamp.
        /// </summary>
        int cnt = 0;

        public GraphControl(bool isABV, bool isPWV, PASESA_ViewModel src, bool flgOutput = false )
        {
            InitializeComponent();

            resultData = new PASESA_ViewModel(0);
            resultData = src;

            // The panel is a child control, so Windows Forms paints it; OnPaintProc only moves,
            // sizes and shows or hides it.
            detailsControl = new DetailsControl();
            baseDetailsSize = detailsControl.Size;
            detailsControl.Location = new Point(baseDetailsPos, 0);
            detailsControl.VisibleABV = isABV;
            detailsControl.VisiblePWV = isPWV;
            Controls.Add(detailsControl);

            listGraph = new List<CPil>();
            listMeasure = new List<CPil>();
            // Clear runs before OnPaint4 so both lists start empty and the panel is reset before
            // the first images are drawn.
            Clear();

            // Runs OnPaint4, so each construction writes Main.png, Speed.png and Wave.png at
            // 2560x1183 into the working directory. Because that loop ends on Wave, graphType is
            // Wave on return; the base size, rectangles and font are put back to the screen's.
            OnPaint4();
        }

        private void GraphInit()
        {
            listMeasure.Clear();
            cnt = 0;

            Refresh();
        }

        /// <summary>
        /// Appends one live sample for the Measure graph and repaints. Timestamp is the sample
        /// index times timeSpan and CPbase is the pressure times ten: press 120 with timeSpan 50 as
        /// the third sample (cnt 2) gives Timestamp 100 and CPbase 1200. Pressures above 6553
        /// exceed the ushort range after the multiply and wrap.
        /// </summary>
        public void SetData(uint press, int timeSpan)
        {
            CPil pil = new CPil();

            pil.Timestamp = (uint)( cnt * timeSpan);
            pil.CPbase = (ushort)(press * 10);
            listMeasure.Add(pil);

            cnt++;

            Refresh();

        }

        /// <summary>
        /// データをセット
        /// </summary>
        /// <param name="resultData"></param>

        public void SetData(PASESA_ViewModel resultData)
        {
            // Null is replaced by an empty view model so painting can still read pressures, but
            // SetDetails gets the original argument and leaves the panel as it was for null.
            this.resultData = (resultData != null ? resultData : new PASESA_ViewModel(0));

            SetDetails(resultData);

            Refresh();
        }

        /// <summary>
        /// グラフの解析結果を設定
        /// </summary>
        /// <param name="resultData"></param>
        private void SetDetails(PASESA_ViewModel resultData)
        {
            if (resultData != null)
            {
                detailsControl.SetData(resultData.SystolicBloodPressure, resultData.DiastolicPressure, resultData.Pulse, resultData.Avi, resultData.Api, resultData.VascularAge, 0);
            }
        }

        /// <summary>
        /// listGraph holds whatever GetList last returned, so after a paint this clears that list
        /// object, which for Main, Speed and Wave is the one taken from the view model.
        /// </summary>
        public void Clear()
        {
            listGraph.Clear();
            listMeasure.Clear();
            detailsControl.Clear();
            Refresh();
        }

        /// <summary>
        /// Wraps each value as a point spaced 1000 apart in time: the values 5 and -3 become (0, 5)
        /// and (1000, -3). An empty input gives an empty list.
        /// </summary>
        private List<CPil> ConvertShortToCPil(List<short> list)
        {
            List<CPil> ret = new List<CPil>();

            for (int i = 0; i < list.Count; i++)
            {
                CPil pil = new CPil();

                pil.Timestamp = (uint)(i * 1000);
                pil.Cpp = list[i];

                ret.Add(pil);

            }

            return ret;
        }
        /// <summary>
        /// グラフ種類に合わせたリストを取得
        /// </summary>
        /// <returns></returns>
        private List<CPil> GetList()
        {
            List<CPil> list = new List<CPil>();

            // Measure and any type not listed fall back to the live sample list.
            switch (graphType)
            {
                case GRAPH_TYPE.Main:
                    list = resultData.gPILs;
                    break;
                case GRAPH_TYPE.Speed:
                    list = resultData.gdPLs;
                    break;
                case GRAPH_TYPE.Wave:
                    list = resultData.g2PIL;
                    break;
                case GRAPH_TYPE.Measure:
                default:
                    list = listMeasure;
                    break;
            }

            return list;
        }

        /// <summary>
        /// Repainting on resize makes OnPaintProc recompute the ratios from the new Size.
        /// </summary>
        private void GraphControl_Resize(object sender, EventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// 画面描画メソッド
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            listGraph = GetList();

            Graphics graphics = e.Graphics;
            graphics.PageUnit = GraphicsUnit.Pixel;
            // Drawn at the control's current Size with isPrinting false, so the graph title
            // appears and the axis labels use the 0.9 font scale.
            OnPaintProc(graphics, false, Size);
        }

        /// <summary>
        /// サンプル出力用についお
        /// </summary>
        protected void OnPaint2()
        {
            // Only i = 0, 2 and 5 reach the drawing; the other values continue, so Main, Speed and
            // Wave are drawn in that order.
            for (int i = 0; i <= 5; i++)
            {
                switch(i)
                {
                    case 0:
                        graphType = GRAPH_TYPE.Main;
                        break;
                    case 2:
                        graphType = GRAPH_TYPE.Speed;
                        break;
                    case 5:
                        graphType = GRAPH_TYPE.Wave;
                        break;
                    default:
                        continue;
                }
                // Sends the analysis numbers to the details panel and repaints the control before
                // each image.
                SetData(resultData);

                float newWidth = 577;
                // Keeps the 530:420 background aspect: 420 * 577 / 530 is about 457.3, cut to 457
                // by the Bitmap size.
                float newHeight = baseRectFBack.Height * (newWidth / baseRectFBack.Width);

                Bitmap bitmap = new Bitmap((int)newWidth, (int)newHeight);
                if (bitmap != null)
                {
                    Graphics graphics = Graphics.FromImage(bitmap);
                    if (graphics != null)
                    {
                        listGraph = GetList();

                        graphics.PageUnit = GraphicsUnit.Pixel;
                        // The size passed is the base size itself, so both ratios are 1 when the
                        // base values are whole numbers and the graph is drawn at base
                        // coordinates.
                        OnPaintProc(graphics, true, new Size((int)baseWidth, (int)baseHeight));

                        // サンプル画像を出力
                        try
                        {
                            if (bitmap != null)
                            {
                                _ = resultData.GetID;
                                // Written to the working directory as Main.png, Speed.png or
                                // Wave.png, replacing any earlier file; a save failure is only
                                // written to the console.
                                string fileName = graphType.ToString() + ".png";
                                bitmap.Save(fileName, System.Drawing.Imaging.ImageFormat.Png);
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.ToString());
                        }
                        graphics.Dispose();
                        graphics = null;
                    }
                    bitmap.Dispose();
                    bitmap = null;
                }
            }
        }
        

        /// <summary>
        /// Draws Main, Speed and Wave into 2400 by 1920 bitmaps saved as PulseGraph1.png to
        /// PulseGraph3.png.
        /// </summary>
        protected void OnPaint3()
        {
            for (int i = 1; i <= 3; i++)
            {
                switch (i)
                {
                    case 1:
                        graphType = GRAPH_TYPE.Main;
                        break;
                    case 2:
                        graphType = GRAPH_TYPE.Speed;
                        break;
                    case 3:
                        graphType = GRAPH_TYPE.Wave;
                        break;
                    default:
                        continue;
                }
                SetData(resultData);

                // The base size equals the size handed to OnPaintProc below, so both ratios are 1
                // and the enlarged rectangles are used as given; fonts and the legend grow through
                // the ratio instead.
                baseHeight = 1920;
                baseWidth = 3486;
                float newWidth = 2400;
                float newHeight = 1920;

                baseRectFBack = new RectangleF(0, 0, newWidth, newHeight);
                baseRectFResult = new RectangleF(271, 90, 1845, 1540);  // グラフの表示領域

                float ratio = 4.5272727F;

                // 14.25 * 4.5272727 gives a base font of about 64.5 px.
                font = 14.25F * (ratio);


                Bitmap bitmap = new Bitmap((int)newWidth, (int)newHeight);
                if (bitmap != null)
                {
                    Graphics graphics = Graphics.FromImage(bitmap);
                    if (graphics != null)
                    {
                        listGraph = GetList();

                        graphics.PageUnit = GraphicsUnit.Pixel;
                        // isPrinting is false here, so the title is drawn and the labels use the
                        // 0.9 scale.
                        OnPaintProc(graphics, false, new Size((int)baseWidth, (int)baseHeight), ratio);

                        // 操作画面用のパラメータに再設定
                        baseHeight = 420;
                        // Put back right after drawing so a later screen paint uses the 770 by 420
                        // layout; the Measure rectangles were not changed here and are rewritten
                        // with their same values.
                        baseWidth = 770;
                        font = 14.25F;

                        baseRectFBack = new RectangleF(0, 0, 530, 420);
                        baseRectFBackMeasure = new RectangleF(0, 0, 770, 420);
                        baseRectFResult = new RectangleF(60, 20, 410, 340);  // グラフの表示領域
                        baseRectFMeasure = new RectangleF(60, 20, 650, 340);  // グラフの表示領域

                        // サンプル画像を出力
                        try
                        {
                            if (bitmap != null)
                            {
                                _ = resultData.GetID;
                                // i is 1, 2 or 3, giving PulseGraph1.png for Main, PulseGraph2.png
                                // for Speed and PulseGraph3.png for Wave.
                                string fileName = string.Format("PulseGraph{0}.png", i.ToString());
                                bitmap.Save(fileName, System.Drawing.Imaging.ImageFormat.Png);
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.ToString());
                        }
                        graphics.Dispose();
                        graphics = null;
                    }
                    bitmap.Dispose();
                    bitmap = null;
                }
            }
        }

        /// <summary>
        /// Same type loop as OnPaint2, but at 2560 by 1183 with enlarged fonts.
        /// </summary>
        protected void OnPaint4()
        {
            for (int i = 0; i <= 5; i++)
            {
                switch (i)
                {
                    case 0:
                        graphType = GRAPH_TYPE.Main;
                        break;
                    case 2:
                        graphType = GRAPH_TYPE.Speed;
                        break;
                    case 5:
                        graphType = GRAPH_TYPE.Wave;
                        break;
                    default:
                        continue;
                }
                SetData(resultData);

                baseHeight = 1183;
                baseWidth = 2560;
                float newWidth = 2560;
                float newHeight = 1183;

                baseRectFBack = new RectangleF(0, 0, newWidth, newHeight);
                baseRectFResult = new RectangleF(200, 30, 2200, 900);  // グラフの表示領域

                // 2560 / 770 is about 3.325, so the base font becomes about 47.4 px and Graph
                // receives 3.325 as its font ratio.
                float ratio = newWidth / 770;

                font = 14.25F * (ratio);


                Bitmap bitmap = new Bitmap((int)newWidth, (int)newHeight);
                if (bitmap != null)
                {
                    Graphics graphics = Graphics.FromImage(bitmap);
                    if (graphics != null)
                    {
                        listGraph = GetList();

                        graphics.PageUnit = GraphicsUnit.Pixel;
                        // isPrinting is true, so the title is skipped and labels use the 1.4
                        // scale, while isReport stays false, so the legend keeps 0.9 and the label
                        // brush stays blue.
                        OnPaintProc(graphics, true, new Size((int)baseWidth, (int)baseHeight), ratio);

                        // 操作画面用のパラメータに再設定
                        baseHeight = 420;
                        // Unlike OnPaint3, the Measure rectangles are not rewritten here; they
                        // keep their field values.
                        baseWidth = 770;
                        font = 14.25F;

                        baseRectFBack = new RectangleF(0, 0, 530, 420);
                        baseRectFResult = new RectangleF(60, 20, 410, 340);  // グラフの表示領域

                        // サンプル画像を出力
                        try
                        {
                            if (bitmap != null)
                            {
                                _ = resultData.GetID;
                                string fileName = graphType.ToString() + ".png";
                                bitmap.Save(fileName, System.Drawing.Imaging.ImageFormat.Png);
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.ToString());
                        }
                        graphics.Dispose();
                        graphics = null;
                    }
                    bitmap.Dispose();
                    bitmap = null;
                }
            }
        }
        /// <summary>
        /// ファイル出力用のグラフを作る
        /// </summary>
        /// <param name="gt">グラフ種類</param>
        /// <param name="bmp">印刷先ビットマップ</param>
        /// <param name="fh">フォントサイズ</param>
        public void OnPaint5(GRAPH_TYPE gt, Bitmap bmp, float fh)
        {
            graphType = gt;
            SetData(resultData);

            // The screen's base size and rectangles are kept and put back after drawing.
            float svHeight = baseHeight;
            float svWidth = baseWidth;
            RectangleF svRectFBack = baseRectFBack;
            RectangleF svRectFResult = baseRectFResult;

            baseHeight = bmp.Height;
            baseWidth = bmp.Width;

            baseRectFBack = new RectangleF(0, 0, baseWidth, baseHeight);
            // The plot takes 80 percent of each side: a 1000 by 500 bitmap gives a plot at (100,
            // 25) of 800 by 400.
            baseRectFResult = new RectangleF((float)(baseWidth * 0.1), (float)(baseHeight * 0.05), (float)(baseWidth * 0.8), (float)(baseHeight * 0.8));  // グラフの表示領域

            float svsize = font;
            font = fh;
            // Scales Graph's fonts against the 14.25 base, so fh 28.5 gives 2.0; line widths are
            // doubled separately by the 2.0 passed below.
            float raito = (fh / 14.25f);

            if (bmp != null)
            {
                Graphics graphics = Graphics.FromImage(bmp);
                if (graphics != null)
                {
                    // The bitmap is cleared to white first so earlier content does not show
                    // through the semi-transparent legend backing.
                    graphics.Clear(Color.White);

                    listGraph = GetList();

                    graphics.PageUnit = GraphicsUnit.Pixel;

                    graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
                    // sz equals the base size, so both ratios are 1; isReport true makes the
                    // legend font scale 1.4 and the label brush black.
                    OnPaintProc(graphics, true, new Size((int)baseWidth, (int)baseHeight), raito, 2.0, true);
                    graphics.Dispose();
                    graphics = null;
                }
            }
            // Restores the screen font, size and rectangles saved above, so the next screen paint
            // is unaffected.
            font = svsize;
            baseHeight = svHeight;
            baseWidth = svWidth;
            baseRectFBack = svRectFBack;
            baseRectFResult = svRectFResult;
        }

        /// <summary>
        /// 描画処理を行うメソッド
        /// プレビューと印刷で呼ばれる。
        /// </summary>
        /// <param name="graphics">描画対象クラスのグラフィックス</param>
        protected void OnPaintProc(Graphics graphics, bool isPrinting, System.Drawing.Size sz, double raito = 1.0, double lineraito = 1.0, bool isReport = false)
        {
            // Called again here so every caller plots the list for the graphType current at
            // drawing time.
            listGraph = GetList();

            // 描画先のサイズと、本来のサイズの比率を算出
            double rateWidth = sz.Width / baseWidth;
            // A 1155 by 630 control with base 770 by 420 gives ratios 1.5 and 1.5, which puts the
            // details panel at x 810.
            double rateHeight = sz.Height / baseHeight;

            // 血圧表示欄の描画エリア設定
            if (graphType != GRAPH_TYPE.Measure)
            {
                // This moves the live panel even when drawing into a bitmap; the next screen paint
                // sizes it again for the control.
                detailsControl.Location = new Point((int)(baseDetailsPos * rateWidth), 0);
                detailsControl.Height = (int)(baseDetailsSize.Height * rateHeight);
                detailsControl.Width = (int)(baseDetailsSize.Width * rateWidth);
                detailsControl.Visible = true;
            }
            else
            {
                detailsControl.Visible = false;
            }

            Graph grp = new Graph(isReport);

            grp.RatioWidth = rateWidth;
            grp.RatioHeight = rateHeight;

            RectangleF workRect = baseRectFBack;
            if (graphType == GRAPH_TYPE.Measure)
            {
                workRect = baseRectFBackMeasure;
            }
            // Measure uses the full-width background and plot rectangles because its details panel
            // is hidden.
            RectangleF rectFBack = grp.CalcRectF(workRect);

            workRect = baseRectFResult;
            if (graphType == GRAPH_TYPE.Measure)
            {
                workRect = baseRectFMeasure;
            }
            RectangleF rectFResult = grp.CalcRectF(workRect);

            grp.RatioFont = raito;
            grp.RatioLineWidth = lineraito;

            // グラフ描画
            grp.DrawGraph(graphics, graphType, rangeType, rectFBack, rectFResult, listGraph, (int)resultData.SystolicBloodPressure, (int)resultData.DiastolicPressure);

            // The base font is multiplied by height ratio over width ratio: ratios 1.5 and 1.5
            // keep 14.25, while 2.0 wide and 1.0 high give 7.125.
            float fontSize = (float)(font / rateWidth * rateHeight);
            // 各グラフの単位
            drawRangeUnit(graphics, grp, fontSize, isPrinting);
            // 各グラフの説明欄
            float fontScale = grp.Report ? 1.4F : 0.9F;
            // The legend scale depends on grp.Report, while drawRangeUnit picks its label scale
            // from isPrinting.
            drawExplain(graphics, grp, fontSize * fontScale, (float)raito);


        }

        /// <summary>
        ///  横軸、縦軸の単位を表示
        /// </summary>
        /// <param name="graphics">描画先グラフィックス</param>
        /// <param name="grp">グラフ描画クラス</param>
        /// <param name="fontSize">フォントサイズ</param>
        /// <param name="isPrinting">印刷時</param>
        private void drawRangeUnit(Graphics graphics, Graph grp, float fontSize, bool isPrinting)
        {
            string graphName = "";
            string xName = "経過時間[秒]";
            string yName = "カフ圧[mmHg]";
            string yName2 = "";

            // Measure matches no case, so it keeps the cuff-pressure left label with no title and
            // no right label; Wave changes the left label and has no right label.
            switch (graphType)
            {
                case GRAPH_TYPE.Main:
                    graphName = "脈波振幅グラフ";
                    yName2 = "脈波振幅[mmHg]";
                    break;
                case GRAPH_TYPE.Speed:
                    graphName = "速度脈波振幅グラフ";
                    yName2 = "速度脈波振幅[％]";
                    break;
                case GRAPH_TYPE.Wave:
                    graphName = "脈波グラフ";
                    yName = "脈波[mmHg]";
                    break;
            }
            double rateWidth = grp.RatioWidth;
            double rateHeight = grp.RatioHeight;

            Font font = new Font("MS UI Gothic", fontSize, GraphicsUnit.Pixel);
            // The size of one square sets the title's x offset and, for Measure, how far the time
            // label sits above the bottom.
            Size sizeText = TextRenderer.MeasureText(graphics, "■", font);

            font.Dispose();
            font = null;

            // When printing, no title is drawn; the enlarged font is only measured and then
            // disposed.
            if (isPrinting)
            {
                font = new Font("MS UI Gothic", fontSize * 1.2F, GraphicsUnit.Pixel);
                TextRenderer.MeasureText(graphics, "■", font);
                font.Dispose();
                font = null;
            }
            else
            {
                font = new Font("MS UI Gothic", fontSize, GraphicsUnit.Pixel);
                // The title sits one square width from the left and one text height above the
                // background's bottom, in base units scaled by the ratios.
                graphics.DrawString(graphName, font, Brushes.Black, sizeText.Width * (float)rateWidth, (baseRectFBack.Bottom - sizeText.Height) * (float)rateHeight);
                font.Dispose();
                font = null;
            }

            Graph bs = new Graph();

            float fontScale = isPrinting ? 1.4F : 0.9F;
            font = new Font("MS UI Gothic", fontSize * fontScale, GraphicsUnit.Pixel);

            // Blue on screen, black in report bitmaps.
            SolidBrush brush = new SolidBrush(grp.Report ? Color.Black : Color.Blue);
            // The vertical cuff pressure label starts at the left edge, one third of the plot
            // height above its bottom, scaled like the graph.
            bs.DrawVerticalString(graphics, 0, (baseRectFResult.Bottom - baseRectFResult.Height / 3) * (float)rateHeight, yName, font, brush);
            Size sizeVerticalText = TextRenderer.MeasureText(graphics, yName2, font);
            // Shifted left by the measured text height so the vertical right-hand label ends at
            // the background's right edge.
            bs.DrawVerticalString(graphics, baseRectFBack.Right * (float)rateWidth - sizeVerticalText.Height, (baseRectFResult.Bottom - baseRectFResult.Height / 3) * (float)rateHeight, yName2, font, brush);


            if (graphType != GRAPH_TYPE.Measure)
            {

                    // 時間文字サイズ取得
                sizeVerticalText = TextRenderer.MeasureText(graphics, xName, font);

                // Wave and the other result graphs share this placement: one third into the plot
                // from its left, two label heights above the background's bottom.
                if (graphType == GRAPH_TYPE.Wave)
                {
                    graphics.DrawString(xName, font, brush, (baseRectFResult.Left + baseRectFResult.Width / 3) * (float)rateWidth, (baseRectFBack.Bottom - sizeVerticalText.Height * 2) * (float)rateHeight);
                }
                else
                {
                    graphics.DrawString(xName, font, brush, (baseRectFResult.Left + baseRectFResult.Width / 3) * (float)rateWidth, (baseRectFBack.Bottom - sizeVerticalText.Height * 2) * (float)rateHeight);
                }
                
            }
            else
            {
                // Measure places the time label against the full-width background, using the
                // square's height rather than the label's.
                graphics.DrawString(xName, font, brush, (baseRectFBackMeasure.Left + baseRectFBackMeasure.Width / 3) * (float)rateWidth, (baseRectFBackMeasure.Bottom - sizeText.Height * 2) * (float)rateHeight);
            }
            font.Dispose();
            font = null;
            brush.Dispose();
            brush = null;
        }

        // ◆◆◆結果レポートに表示されている脈波の
        // ◆◆◆横軸は時間（秒）という指定
        // ◆◆◆

        /// <summary>
        /// 録画データやトレンドデータに関してグラフの説明を表示
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="fontSize"></param>
        private void drawExplain(Graphics graphics, Graph grp, float fontSize, float raito)
        {
            string targetStr = "";
            string bottomStr = "";

            // targetStr is the legend text; Measure uses the cuff-pressure legend drawn in the
            // else branch below.
            switch (graphType)
            {
                case GRAPH_TYPE.Main:
                    targetStr = "脈波振幅";
                    bottomStr = "最高・最低";
                    break;
                case GRAPH_TYPE.Speed:
                    targetStr = "速度脈波振幅";
                    bottomStr = "最高・最低";
                    break;
                case GRAPH_TYPE.Wave:
                    targetStr = "脈波";
                    break;
                case GRAPH_TYPE.Measure:
                    targetStr = "カフ圧";
                    break;
            }

            double rateWidth = grp.RatioWidth;
            double rateHeight = grp.RatioHeight;

            // The legend starts 10 base units inside the plot's top-left corner.
            float minX = baseRectFResult.Left + 10;
            float minY = baseRectFResult.Top + 10;

            // The legend's sample line is 16 units at ratio 1 and 32 at ratio 2; spaceExp is the
            // gap before the text and offset pads the box.
            float width = 16f * raito;
            float spaceExp = 3;

            // Alpha of the white legend backing, 116 out of 255, so plot lines stay partly visible
            // behind it.
            int back = 116;
            int offset = 2;

            Font font = new Font("MS UI Gothic", fontSize, GraphicsUnit.Pixel);
            SolidBrush brush = new SolidBrush(Color.Black);
            Size targetSize = TextRenderer.MeasureText(graphics, targetStr, font);
            Size bottomTargetSize = TextRenderer.MeasureText(graphics, "速度脈波振幅", font);

            // For text 60 wide at ratio 1 the box is 60 + 16 + 3 + 2 = 81 wide.
            RectangleF rectFExp = new RectangleF(minX, minY, targetSize.Width + width + spaceExp + offset, targetSize.Height);

            minX = rectFExp.X;
            graphics.TextRenderingHint =System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

            if (graphType != GRAPH_TYPE.Measure)
            {
                RectangleF inflatedRectFExp = rectFExp;
                // Inflate grows the box by 3 on each side.
                inflatedRectFExp.Inflate(new Size(3, 3));

                SolidBrush bgBrush = new SolidBrush(Color.FromArgb(back, Color.White));
                graphics.FillRectangle(bgBrush, inflatedRectFExp);
                bgBrush.Dispose();
                bgBrush = null;

                {
                    // 途中のグラフの説明
                    float minY2 = minY;
                    float lineY = minY2 + targetSize.Height / 2;
                    float strokeWidth = grp.penWave.Width;
                    // The shared pen is widened only for the legend sample and restored right
                    // after, so Graph's own plot width is unchanged.
                    grp.penWave.Width = 1.75f * raito;
                    graphics.DrawLine(grp.penWave, minX * (float)rateWidth, lineY * (float)rateHeight, (minX + width) * (float)rateWidth, lineY * (float)rateHeight);
                    graphics.DrawString(targetStr, font, brush, (minX + width + spaceExp) * (float)rateWidth, minY2 * (float)rateHeight);
                    grp.penWave.Width = strokeWidth;
                    if (graphType == GRAPH_TYPE.Main || graphType == GRAPH_TYPE.Speed)
                    {
                        minY2 += targetSize.Height;
                        lineY += targetSize.Height;
                    }
                }

            }
            else
            {

                // The Measure legend is aligned to the plot's right edge: text 40 wide at ratio 1
                // gives 710 - (40 + 16 + 3 + 5 + 30 + 2) = 614.
                minX = baseRectFMeasure.Right - (targetSize.Width + width + spaceExp + 5f + 30f + offset);

                SolidBrush bgBrush = new SolidBrush(Color.FromArgb(back, Color.White));

                // A fixed 110 by 60 backing at y 30, in base units scaled by the ratios.
                graphics.FillRectangle(bgBrush, minX * (float)rateWidth, 30 * (float)rateHeight, 110 * (float)rateWidth, 60 * (float)rateHeight);
                bgBrush.Dispose();
                bgBrush = null;

                // 計測画面
                graphics.DrawString(targetStr, font, brush, (minX + 5f + 30f + 3) * (float)rateWidth, 36 * (float)rateHeight);
                // A 30-unit sample line at y 40 drawn with the pressure pen, starting 5 units in,
                // with the text 3 units after its end.
                graphics.DrawLine(grp.penPress, (minX + 5f) * (float)rateWidth, 40 * (float)rateHeight, (minX + 5f + 30f) * (float)rateWidth, 40 * (float)rateHeight);
            }


            font.Dispose();
            font = null;
            brush.Dispose();
            brush = null;

        }

        /// <summary> 
        /// 使用されているリソースをすべてクリーンアップします。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; fonts and brushes in the drawing
            // methods are disposed where they are made.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // GraphControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.DoubleBuffered = true;
            this.Name = "GraphControl";
            this.Size = new System.Drawing.Size(770, 420);
            this.Resize += new System.EventHandler(this.GraphControl_Resize);
            this.ResumeLayout(false);

        }

        #endregion

    }

}
