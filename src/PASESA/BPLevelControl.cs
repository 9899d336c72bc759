using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms.ComponentModel;
using System.Windows.Forms;

namespace PASESA
{
    public class BPLevelControl : UserControl
    {


        private PASESA_ViewModel pasesa_currview;

        //初期化
        public BPLevelControl()
        {
            InitializeComponent();
        }

        //コンストラクタ
        public BPLevelControl(PASESA_ViewModel src)
        {
            InitializeComponent();

            //データーの入っているクラスを保有
            pasesa_currview = src;

            OnPaint2();

        }

        protected void OnPaint2()
        {
            //BPlevelグラフの作成
            Bitmap bitmap = new Bitmap(Properties.Resources.BPlevel);
            Graphics g = Graphics.FromImage(bitmap);

            //使用するバツマークを読み込む
            Bitmap bitmapDot = new Bitmap(Properties.Resources.Hartmark);

            float x;
            float y;

            x = pasesa_currview.DiastolicPressure * (float)3.6 - 109;

            if (x > 299)
            {
                x = 299;
            }
            if (x < 64)
            {
                x = 64;
            }
            x = x - (bitmapDot.Width / 2);

            y = pasesa_currview.SystolicBloodPressure * (float)-3.5 + 737.5f;

            if (y > 421)
            {
                y = 421;
            }
            if (y < 39)
            {
                y = 39;
            }
            y = y - (bitmapDot.Height / 2);
            if (pasesa_currview.DiastolicPressure != 0 && pasesa_currview.SystolicBloodPressure != 0)
            {
                g.DrawImage(bitmapDot, new PointF(x, y));
            }

            #region グラフ保存 
            try
            {
                if (bitmap != null)
                {
                    string filename = "BPlevel.png";
                    bitmap.Save(filename, System.Drawing.Imaging.ImageFormat.Png);
                }
            }

            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }
            #endregion
            bitmapDot.Dispose();
            bitmap.Dispose();

        }



        #region IDisposable サポート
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
        #endregion

        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion
    }

}
