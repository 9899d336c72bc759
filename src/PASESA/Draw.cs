/*
 * Renders labelled information panels onto a GDI+ Graphics: a filled background, value text, and a
 * title tab with a clipped corner along the panel's lower-left edge. Callers pass rectangles in
 * design units, which CalcRectF and GetRectFTitle multiply by WidthRatio and HeightRatio, while
 * FontCalc scales base pixel font sizes by the ratio between the two scales. Each Drawing overload
 * records the item kind in drawItem, then DrawSetting builds the brushes, fonts and formats that
 * GraphicsBack, GraphicsTitle and GraphicsValue read, so DrawSetting has to run before any of
 * them. An exception inside a Drawing overload is swallowed by its empty catch, and drawing stops
 * at the failing step.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace PASESA
{
    class Draw
    {
        /// <summary>
        /// Scale factors from design units to device pixels, both 0 until set. With zero ratios
        /// every scaled rectangle is empty and FontCalc computes 0/0.
        /// </summary>
        private double widthRatio = 0;
        private double heightRatio = 0;

        public double WidthRatio
        {
            get { return widthRatio; }
            set { widthRatio = value; }
        }

        public double HeightRatio
        {
            get { return heightRatio; }
            set { heightRatio = value; }
        }

        /// <summary>
        /// Base font sizes in pixels, chosen by drawItem in DrawSetting and passed through FontCalc
        /// before use.
        /// </summary>
        const float fontSizeTitle = 13;
        const float fontSizePc = 25;
        const float fontSizeUserInfo = 14;
        const float fontSizeStartTime = 14;
        const float fontSizeNowTime = 14;
        const float fontSizeDetails = 30;

        Color colorBackUserInfo = Color.FromArgb(100, 190, 255);
        Color colorBackNowTime = Color.WhiteSmoke;
        Color colorBackStartTime = Color.FromArgb(200, 175, 175);
        Color colorTitleStartTime = Color.FromArgb(180, 130, 130);

        /// <summary>
        /// Title tab height in design units, and the fraction of the panel width the tab spans.
        /// </summary>
        const float titleHeight = 20;
        const double titleWidthRatio = 0.9;

        Color colorBacInfo = Color.FromArgb(100, 180, 255);
        Color colorTitleInfo = Color.FromArgb(80, 110, 255);

        Color colorBackFont = Color.MediumBlue;
        Color colorTimeFont = Color.Black;
        Color colorTitleFont = Color.White;

        /// <summary>
        /// These drawing objects are rebuilt by each DrawSetting call and shared by every drawing
        /// helper, so their contents always follow the latest drawItem.
        /// </summary>
        SolidBrush brushBack;
        SolidBrush brushBackString;
        Font fontBack;
        StringFormat formatBack;

        SolidBrush brushTitle;
        SolidBrush brushTitleString;
        Font fontTitle;
        StringFormat formatTitle;

        /// <summary>
        /// Set at the start of each Drawing overload; DrawSetting, GraphicsValue and GetRectFTitle
        /// choose colours, fonts, padding and tab placement from it.
        /// </summary>
        DRAW_ITEM drawItem;

        public Draw()
        {
        }

        // ---------------------
        //
        // 全体描画
        //
        // ---------------------
        /// <summary>
        /// 描画処理
        /// </summary>
        /// <param name="rectF">描画領域</param>
        /// <param name="valueBack">背景値</param>
        /// <param name="valueTitle">タイトル値</param>
        public void Drawing(Graphics graphics, DRAW_ITEM drawItem, RectangleF rectF, string valueBack, string valueTitle)
        {
            this.drawItem = drawItem;
            try
            {
                DrawSetting();

                GraphicsBack(graphics, rectF, valueBack);

                // The current-time panel is drawn with no title tab.
                if (drawItem != DRAW_ITEM.NowTime)
                    GraphicsTitle(graphics, rectF, valueTitle);
            }
            catch
            {

            }
        }

        /// <summary>
        /// 描画処理
        /// </summary>
        /// <param name="rectF">描画領域</param>
        /// <param name="valueBack">背景値</param>
        /// <param name="valueTitle">タイトル値</param>
        public void DrawingWithUnit(Graphics graphics, DRAW_ITEM drawItem, RectangleF rectF, string valueBack, string valueTitle)
        {
            // Drawing stores drawItem and runs DrawSetting, so GetRectFTitle and brushTitleString
            // below reflect this item.
            Drawing(graphics, drawItem, rectF, valueBack, valueTitle);

            rectF = GetRectFTitle(rectF);

            // Moves the unit label to the tab's right third and lifts it by two thirds of the tab
            // height. Example with both ratios 1 and a panel at (100,50,100,60): the tab is
            // (95,95,90,20), so the label starts at about (155,81.7).
            rectF.X += rectF.Width / 3f * 2f;
            rectF.Y -= rectF.Height / 3f * 2f;

            float fontSize = fontSizeTitle;
            fontSize *= 0.8f;

            // 80% of the title size, so 10.4 px when both ratios are equal.
            using (Font fontMin = new Font("MS UI Gothic", FontCalc(fontSize), FontStyle.Bold, GraphicsUnit.Pixel))
            {
                // Drawn at a point with no StringFormat, so the text's top-left corner sits at the
                // location.
                graphics.DrawString("mmHg", fontMin, brushTitleString, rectF.Location);
            }

        }

        /// <summary>
        /// 描画処理
        /// </summary>
        /// <param name="rectF">描画領域</param>
        /// <param name="rectFId">ＩＤ描画エリア</param>
        /// <param name="curr_view">名前､年齢､性別</param>
        public void Drawing(Graphics graphics,
            DRAW_ITEM drawItem,
            RectangleF rectF,
            RectangleF rectFId,
            RectangleF rectFAge,
            RectangleF rectFSex,
            PASESA_ViewModel curr_view)
        {
            this.drawItem = drawItem;

            try
            {
                DrawSetting();

                // RectangleF is a struct, so GraphicsBack scales its own copies and the label
                // rectangles here stay in design units for GraphicsTitle, which scales them
                // itself.
                GraphicsBack(graphics, rectF, rectFId, rectFAge, rectFSex, curr_view);

                string str = "";

                // Draws one title tab per label area: index 0 is ID, 1 is age, and any other index
                // is sex.
                for (int i = 0; i < 3; i++)
                {
                    switch (i)
                    {
                        case 0:
                            rectF = rectFId;
                            str = "ＩＤ";
                            break;

                        case 1:
                            rectF = rectFAge;
                            str = "年齢";
                            break;

                        default:
                            rectF = rectFSex;
                            str = "性別";
                            break;

                    }

                    GraphicsTitle(graphics, rectF, str);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 描画処理
        /// </summary>
        /// <param name="rectF">描画領域</param>
        /// <param name="rectName">名前描画エリアの座標</param>
        /// <param name="curr_view">名前描画</param>
        public void Drawing(Graphics graphics,
            DRAW_ITEM drawItem,
            RectangleF rectF,
            RectangleF rectName,
            PASESA_ViewModel curr_view)
        {
            this.drawItem = drawItem;

            try
            {
                // The panel is scaled here, but rectName is passed to GraphicsTitle unscaled
                // because GetRectFTitle applies the ratios itself.
                rectF = CalcRectF(rectF);

                DrawSetting();

                graphics.FillRectangle(brushBack, rectF);

                GraphicsTitle(graphics, rectName, "名前");

                // The right edge of the name label, in device pixels.
                rectF.X = (float)((rectName.X + rectName.Width) * widthRatio);
                // The value area starts just right of the name tab, scaled like the panel. Its
                // width is the measured name plus 10 px of padding.
                rectF.Width = graphics.MeasureString(curr_view.GetUserName, fontBack).Width + 10;

                // Only X and Width change, so the name keeps the panel's scaled Y and Height.
                GraphicsValue(graphics, rectF, curr_view.GetUserName, false);
            }
            catch
            {

            }
        }

        /// <summary>
        /// グラフィック情報の初期化
        /// </summary>
        private void DrawSetting()
        {
            // Defaults for the detail and PC panels; the branches below override only what differs
            // for their item.
            brushBack = new SolidBrush(colorBacInfo);
            brushBackString = new SolidBrush(colorBackFont);

            formatBack = new StringFormat();
            formatBack.Alignment = StringAlignment.Center;
            formatBack.LineAlignment = StringAlignment.Center;

            brushTitle = new SolidBrush(colorTitleInfo);
            brushTitleString = new SolidBrush(colorTitleFont);

            fontTitle = new Font("MS UI Gothic", FontCalc(fontSizeTitle), FontStyle.Regular, GraphicsUnit.Pixel);

            formatTitle = new StringFormat();
            formatTitle.Alignment = StringAlignment.Near;
            formatTitle.LineAlignment = StringAlignment.Center;

            if (drawItem == DRAW_ITEM.Pc)
            {
                // ＰＣ
                fontBack = new Font("MS UI Gothic", FontCalc(fontSizePc), FontStyle.Bold, GraphicsUnit.Pixel);

            }
            else if (drawItem == DRAW_ITEM.UserInfo)
            {
                // ユーザー情報
                brushBack = new SolidBrush(colorBackUserInfo);
                // User info values are drawn left-aligned; the other items keep them centered.
                formatBack.Alignment = StringAlignment.Near;
                fontBack = new Font("MS UI Gothic", FontCalc(fontSizeUserInfo), FontStyle.Bold, GraphicsUnit.Pixel);

            }
            else if (drawItem == DRAW_ITEM.NowTime)
            {
                // 現在時刻
                brushBack = new SolidBrush(colorBackNowTime);
                brushBackString = new SolidBrush(colorTimeFont);
                fontBack = new Font("MS UI Gothic", FontCalc(fontSizeNowTime), FontStyle.Bold, GraphicsUnit.Pixel);
            }
            else if (drawItem == DRAW_ITEM.StartTime)
            {
                // 計測開始日時
                brushBack = new SolidBrush(colorBackStartTime);
                brushBackString = new SolidBrush(colorTimeFont);
                fontBack = new Font("MS UI Gothic", FontCalc(fontSizeStartTime), FontStyle.Bold, GraphicsUnit.Pixel);
                // The start-time panel also gets its own title tab colour.
                brushTitle = new SolidBrush(colorTitleStartTime);
            }
            else
            {
                // その他の場合
                fontBack = new Font("MS UI Gothic", FontCalc(fontSizeDetails), FontStyle.Bold, GraphicsUnit.Pixel);
            }
        }

        /// <summary>
        /// フォントサイズの計算
        /// </summary>
        private float FontCalc(float fontSize)
        {
            double size1 = 0;
            double size2 = 0;

            // size1 holds the larger ratio and size2 the smaller, so the result is fontSize times
            // smaller/larger.
            if (heightRatio < widthRatio)
            {
                size1 = widthRatio;
                size2 = heightRatio;
            }
            else
            {
                size1 = heightRatio;
                size2 = widthRatio;
            }

            // Example: widthRatio 1.5 and heightRatio 1.0 turn 13 into 13 / 1.5 * 1.0 ≈ 8.67.
            // Equal ratios leave the size unchanged, so uniform scaling does not enlarge the text.
            return (float)(fontSize / size1 * size2);
        }

        // ---------------------
        //
        // 背景処理
        //
        // ---------------------
        /// <summary>
        /// 背景の描画
        /// </summary>
        public void GraphicsBack(Graphics graphics, RectangleF rectF, string value)
        {
            // rectF arrives in design units. The brushes and fonts used here come from the last
            // DrawSetting call.
            rectF = CalcRectF(rectF);

            graphics.FillRectangle(brushBack, rectF);
            GraphicsValue(graphics, rectF, value, false);
        }

        /// <summary>
        /// 背景の描画(ユーザー情報)
        /// </summary>
        public void GraphicsBack(Graphics graphics,
            RectangleF rectF,
            RectangleF rectFId,
            RectangleF rectFAge,
            RectangleF rectFSex,
            PASESA_ViewModel curr_view)
        {
            rectF = CalcRectF(rectF);

            graphics.FillRectangle(brushBack, rectF);

            // Each value area runs from the right edge of its label to the left edge of the next
            // label. Example: ID label (0,0,40,20) and age label (140,0,40,20) give an ID value
            // area from x 40 with width 100.
            rectFId = CalcRectF(rectFId);
            rectFAge = CalcRectF(rectFAge);
            rectFSex = CalcRectF(rectFSex);

            // ＩＤ情報
            rectF.X = rectFId.X + rectFId.Width;
            rectF.Width = rectFAge.X - rectF.X;

            GraphicsValue(graphics, rectF, curr_view.GetID, false);

            // 年齢情報
            rectF.X = rectFAge.X + rectFAge.Width;
            rectF.Width = rectFSex.X - rectF.X;

            GraphicsValue(graphics, rectF, curr_view.GetAge.ToString(), false);

            // 性別情報
            rectF.X = rectFSex.X + rectFSex.Width;

            // Width is not reset here, so the sex value reuses the width computed for the age
            // area.
            GraphicsValue(graphics, rectF, curr_view.GetSex, false);
        }

        // ---------------------
        //
        // タイトル処理
        //
        // ---------------------
        /// <summary>
        /// タイトルの描画
        /// </summary>
        private void GraphicsTitle(Graphics graphics, RectangleF rectF, string value)
        {
            // The scaled tab rectangle; for UserInfo it is the label area itself, otherwise a
            // strip along the panel's bottom.
            rectF = GetRectFTitle(rectF);

            // Points run clockwise from the top-left: the top-right corner is cut diagonally, 5
            // scaled units down the right edge and 5 in from it along the top.
            PointF[] point = new PointF[5];
            point[0].X = rectF.X;
            point[0].Y = rectF.Y;

            point[1].X = rectF.X;
            point[1].Y = rectF.Y + rectF.Height;

            point[2].X = rectF.X + rectF.Width;
            point[2].Y = rectF.Y + rectF.Height;

            point[3].X = rectF.X + rectF.Width;
            point[3].Y = rectF.Y + (float)(5 * heightRatio);

            point[4].X = rectF.X + rectF.Width - (float)(5 * widthRatio);
            point[4].Y = rectF.Y;

            graphics.FillPolygon(brushTitle, point);

            // Tab text uses the title font and near alignment, vertically centered inside the tab.
            GraphicsValue(graphics, rectF, value, true);
        }

        // ---------------------
        //
        // 値の描画処理
        //
        // ---------------------
        /// <summary>
        /// 値の描画
        /// </summary>
        /// <param name="rectF">描画領域</param>
        /// <param name="value">値</param>
        /// <param name="isTitle">タイトルかどうか</param>
        private void GraphicsValue(Graphics graphics, RectangleF rectF, string value, bool isTitle)
        {
            Font font;
            SolidBrush brush;
            StringFormat format;

            if (isTitle)
            {
                // タイトルの場合
                font = fontTitle;
                brush = brushTitleString;
                format = formatTitle;
            }
            else
            {
                font = fontBack;
                brush = brushBackString;
                format = formatBack;

                // Non-time values lose 5 device pixels of height at the bottom, which raises their
                // vertical center by 2.5 px.
                if(drawItem != DRAW_ITEM.NowTime)
                    rectF.Height -= 5;
            }

            graphics.DrawString(value, font, brush, rectF, format);
        }

        /// <summary>
        /// 比率の計算
        /// </summary>
        private RectangleF CalcRectF(RectangleF rectF)
        {
            // Example: (10,20,100,50) with widthRatio 2 and heightRatio 1.5 becomes
            // (20,30,200,75).
            return new RectangleF((float)(rectF.X * widthRatio),
                (float)(rectF.Y * heightRatio),
                (float)(rectF.Width * widthRatio),
                (float)(rectF.Height * heightRatio));
        }

        /// <summary>
        /// タイトルの描画座標の取得
        /// </summary>
        private RectangleF GetRectFTitle(RectangleF rectF)
        {
            RectangleF rectFTitle;

            // User info labels are drawn over their own given areas, only scaled.
            if (drawItem == DRAW_ITEM.UserInfo)
            {
                // ユーザー情報
                rectFTitle = new RectangleF((float)(rectF.X * widthRatio),
                        (float)(rectF.Y * heightRatio),
                        (float)(rectF.Width * widthRatio),
                        (float)(rectF.Height * heightRatio));

            }
            else
            {
                // The tab starts 5 units left of the panel, is 90% of its width and 20 units high,
                // and its top is 15 units above the panel bottom, so it hangs 5 units below.
                // Example at scale 1 with panel (100,50,100,60): (95,95,90,20).
                rectFTitle = new RectangleF((float)((rectF.X - 5) * widthRatio),
                        (float)((rectF.Y + rectF.Height - 15) * heightRatio),
                        (float)(rectF.Width * widthRatio * titleWidthRatio),
                        (float)(titleHeight * heightRatio));
            }

            return rectFTitle;
        }
    }
}
