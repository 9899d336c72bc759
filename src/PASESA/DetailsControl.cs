using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace PASESA
{
    public class DetailsControl : UserControl
    {
        bool visibleABV;
        bool visiblePWV;

        string sbp;     // 最高血圧
        string dbp;     // 最低血圧
        string hbp;     // 脈圧
        string hbr;     // 心拍数
        string avr;     // AVI
        string acr;     // Api
        string abv;     // ABV
        string pwv;     // PWV

        readonly PointF pointFDetails = new PointF(5, 0);
        readonly SizeF sizeFDetails = new SizeF(100, 88.6f);
        readonly PointF pointFDetailsPosi = new PointF(25, 20);

        Draw draw;
        double defWidth;     // デフォルトのパネルサイズ
        double defHeight;    // デフォルトのパネルサイズ

        #region 
        /// <summary>
        /// サイズの最大値を指定する
        /// </summary>
        public override Size MaximumSize
        {
            get
            {
                return new Size((int)MAXIMUM_DETAILS.Width, (int)MAXIMUM_DETAILS.Height);
            }
        }
        /// <summary>
        /// サイズの最小値を指定する
        /// </summary>
        public override Size MinimumSize
        {
            get
            {
                return new Size((int)MINIMUM_DETAILS.Width, (int)MINIMUM_DETAILS.Height);
            }
        }
        #endregion

        #region
        /// <summary>
        /// ABVを表示する。
        /// </summary>
        public bool VisibleABV
        {
            get
            {
                return visibleABV;
            }

            set
            {
                visibleABV = value;
            }
        }

        /// <summary>
        /// PWVを表示する。
        /// </summary>
        public bool VisiblePWV
        {
            get
            {
                return visiblePWV;
            }

            set
            {
                visiblePWV = value;
            }
        }
        #endregion

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public DetailsControl()
        {
            InitializeComponent();
            draw = new Draw();
            defWidth = Width;
            defHeight = Height;
        }


        #region
        /// <summary>
        /// 詳細データ部 0400
        /// </summary>
        /// <param name="sbp">最高血圧</param>
        /// <param name="dbp">最低血圧</param>
        /// <param name="hbr">心拍数</param>
        /// <param name="avr">AVI</param>
        /// <param name="acr">API</param>
        /// <param name="pwv">PWV</param>
        /// <param name="abv">血管年齢</param>
        public void SetData(
            int sbp,
            int dbp,
            int hbr,
            int avr,
            int acr,
            int abv,
            int pwv
            )
        {
            this.sbp = (sbp == 0) ? "---" : sbp.ToString();
            this.dbp = (dbp == 0) ? "---" : dbp.ToString();
            this.hbp = (sbp == 0 || dbp == 0) ? "---" : Convert.ToString(sbp - dbp);
            this.hbr = (hbr == 0) ? "---" : hbr.ToString();
            this.avr = (avr == 0) ? "---" : avr.ToString();
            this.acr = (acr == 0) ? "---" : acr.ToString();
            this.abv = (abv == 0) ? "---" : abv.ToString();
            this.pwv = (pwv == 0) ? "---" : pwv.ToString();

        }
        #endregion

        /// <summary>
        /// 空データで初期化
        /// </summary>
        public void Clear()
        {
            sbp = "";
            dbp = "";
            hbp = "";
            hbr = "";
            avr = "";
            acr = "";
            abv = "";
            pwv = "";

            Refresh();
        }

        /// <summary>
        /// パネルの描画
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {


            base.OnPaint(e);
            Graphics g = e.Graphics;

            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            draw.WidthRatio = Math.Round(this.Width / defWidth, 3);
            draw.HeightRatio = Math.Round(this.Height / defHeight, 3);

            DrawItem(g, 0, "最高血圧", sbp, true);
            DrawItem(g, 1, "最低血圧", dbp, true);
            DrawItem(g, 2, "脈圧", hbp);
            DrawItem(g, 3, "脈拍", hbr);

            DrawItem(g, 4, "AVI", avr);

            DrawItem(g, 5, "API", acr);

            if (visiblePWV)
                DrawItem(g, 6, "指標C", pwv);

            if (visibleABV)
                DrawItem(g, 7, "血管年齢", abv);
            return;
        }

        // 項目を表示
        void DrawItem(Graphics g, int index, string name, string data)
        {
            DrawItem(g, index, name, data, false);
        }

        /// <summary>
        /// 項目の描画
        /// </summary>
        /// <param name="g"></param>
        /// <param name="index"></param>
        /// <param name="name">項目名</param>
        /// <param name="data">値</param>
        /// <param name="withUnit">単位付き</param>
        void DrawItem(Graphics g, int index, string name, string data, bool withUnit)
        {
            PointF ptfDetails = new PointF(pointFDetails.X, pointFDetails.Y);
            ptfDetails.X += (sizeFDetails.Width + pointFDetailsPosi.X) * (index % 2);
            ptfDetails.Y += (sizeFDetails.Height + pointFDetailsPosi.Y) * (index / 2);

            RectangleF rectF = new RectangleF(ptfDetails, sizeFDetails);

            if (withUnit)
                draw.DrawingWithUnit(g, DRAW_ITEM.Details, rectF, data, name);
            else
                draw.Drawing(g, DRAW_ITEM.Details, rectF, data, name);
        }

        /// <summary>
        /// リソースを破棄
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DetailsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.DoubleBuffered = true;
            this.Name = "DetailsControl";
            this.Size = new System.Drawing.Size(230, 425);
            this.ResumeLayout(false);

        }

        #endregion
    }


}
