using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms.ComponentModel;
using System.Windows.Forms;

namespace PASESA
{
    public class APILevelControl : UserControl
    {
        private PASESA_ViewModel pasesa_currview;

        //初期化
        public APILevelControl()
        {
            InitializeComponent();
        }

        //コンストラクタ
        public APILevelControl(PASESA_ViewModel src)
        {
            InitializeComponent();

            //データーの入っているクラスを保有
            pasesa_currview = src;

            OnPaint2();

        }

        protected void OnPaint2()
        {
            //APIlevelグラフの作成
            Bitmap bitmap = new Bitmap(Properties.Resources.APIlevel);
            Graphics g = Graphics.FromImage(bitmap);

            //使用するバツマークを読み込む
            Bitmap bitmapDot = new Bitmap(Properties.Resources.Dotmark);

            float x;
            float age;
            age = pasesa_currview.GetAge;

            //基本点を求める
            x = age * 7f + 67;

            if (x > 769)
            {
                x = 769;
            }
            if (x < 107)
            {
                x = 107;
            }
            //×の中心座標にする
            x = x - (bitmapDot.Width / 2);

            if (pasesa_currview.Api != 0)
            {
                float j;
                j = pasesa_currview.Api * (float)-7.2 + 487f;
                
                if(j > 488)
                {
                    j = 488;
                }

                if (j < 60)
                {
                    j = 60;
                }
                //グラフを作る
                if (age == 0)
                {
                    System.Drawing.Pen blackPen = new System.Drawing.Pen(Color.Black, 3);
                    //線を引くために場所補正する
                    j = j - 2;
                    // フォームに線を引く
                    g.DrawLine(blackPen, new PointF(67,j),new PointF(765,j));
                }
                //バツマーク位置を調整する
                else
                {
                    j = j - (bitmapDot.Height / 2f);
                    //グラフにバツを書く
                    g.DrawImage(bitmapDot, new PointF(x, j));
                }
                


            }

            #region グラフ保存
            try
            {
                if (bitmap != null)
                {
                    string filename = "APIlevel.png";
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
