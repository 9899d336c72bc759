using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms.ComponentModel;
using System.Windows.Forms;

namespace PASESA
{
    public class AVILevelControl : UserControl
    {
        private PASESA_ViewModel pasesa_currview;

        //初期化
        public AVILevelControl()
        {
            InitializeComponent();
        }

        //コンストラクタ
        public AVILevelControl(PASESA_ViewModel src)
        {
            InitializeComponent();

            //データーの入っているクラスを保有
            pasesa_currview = src;

            OnPaint2();

        }

        protected void OnPaint2()
        {
            //AVIlevelグラフの作成
            Bitmap bitmap = new Bitmap(Properties.Resources.AVIlevel);
            Graphics g = Graphics.FromImage(bitmap);

            //使用するバツマークを読み込む
            Bitmap bitmapDot = new Bitmap(Properties.Resources.Dotmark);

            float x;
            float age;
            age = pasesa_currview.GetAge;

            x = age * 7f + 68;


            if (x > 769)
            {
                x = 769;
            }
            if (x < 107)
            {
                x = 107;
            }
            x = x - (bitmapDot.Width / 2f);

            if (pasesa_currview.Avi != 0)
            {
                float j;
                j = pasesa_currview.Avi * (float)-7.2 + 489;

                if(j > 488)
                {
                    j = 488;
                }
                if (j < 58)
                {
                    j = 58;
                }
                if (age == 0)
                {
                    System.Drawing.Pen blackPen = new System.Drawing.Pen(Color.Black, 3);
                    j = j - 2;
                    // フォームに線を引く
                    g.DrawLine(blackPen, new PointF(68, j), new PointF(765, j));
                }
                else
                {
                    j = j - (bitmapDot.Height / 2f);
                    g.DrawImage(bitmapDot, new PointF(x, j));
                }
            }

            #region グラフ保存
            try
            {
                if (bitmap != null)
                {
                    string filename = "AVIlevel.png";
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

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }


    }
}
