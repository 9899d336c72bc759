/*
 * Builds the doctor report from a PASESA_ViewModel. It first marks the patient's AVI and API
 * values on two embedded chart bitmaps and saves them as PNG files in the current directory. It
 * then either prints a page, renders a PDF, or fills an HTML template. Print and PrintPDF both
 * pass the view model to cPrintOutMgr through SetParam before any drawing, and the page drawers
 * read their scaling from pDrawIf2. Print fills pDrawIf2 from the printer, while PrintPDF sets
 * fixed pixel densities. ResultGraph and TrendGraph are plain holders for waveform points and
 * trend chart rectangles.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Runtime.InteropServices;
using System.Management;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Drawing.Imaging;
using General;
using PrinterInfo;
using PdfSharp.Pdf;
using PdfSharp.Drawing;

namespace PASESA
{
    public class ResultGraph
    {

        private float posMax;
        /// <summary>脈波波形最大位置を取得／設定します。</summary>
        public float PosMax { get { return posMax; } set { posMax = value; } }
        private float posMin;
        /// <summary>脈波波形最小位置を取得／設定します。</summary>
        public float PosMin { get { return posMin; } set { posMin = value; } }
        private int maxPress;
        /// <summary>緩めながら加圧最大値を取得／設定します。</summary>
        public int MaxPress { get { return maxPress; } set { maxPress = value; } }
        private int minPress;
        /// <summary>締めながら減圧最小値を取得／設定します。</summary>
        public int MinPress { get { return minPress; } set { minPress = value; } }
        private PointF[] pointWave;
        /// <summary>脈波波形を取得／設定します。</summary>
        public PointF[] PointWave
        {
            get { return pointWave; }
            set { pointWave = value; }
        }
        /// <summary>脈波波形を再設定します。</summary>
        public void ResizePointWave(int cnt)
        {
            // Array.Resize keeps the first cnt points and drops the rest, or pads with (0,0)
            // points. When pointWave is null it creates a new array of length cnt.
            Array.Resize(ref pointWave, cnt);
        }

        private PointF[] pointPress;
        /// <summary>血圧グラフ用ポイント data を取得／設定します。</summary>
        public PointF[] PointPress
        {
            get { return pointPress; }
            set { pointPress = value; }
        }
        /// <summary>血圧グラフ用ポイント data を再設定します。</summary>
        public void ResizePointPress(int cnt)
        {
            Array.Resize(ref pointPress, cnt);
        }
        private float lineY;
        /// <summary>position 描画ラインの Y座標を取得／設定します。</summary>
        public float LineY { get { return lineY; } set { lineY = value; } }

        public ResultGraph()
        {
            // The maximum starts far below and the minimum far above any plausible coordinate
            // (-99999 and 99999), so any value compared against them replaces them.
            posMax = -99999.0f;
            posMin = 99999.0f;
        }
    }

    public class TrendGraph
    {
        private RectangleF rectFSBP;
        /// <summary>収縮期血圧グラフ描画範囲を取得／設定します。</summary>
        public RectangleF RectFSBP { get { return rectFSBP; } set { rectFSBP = value; } }
        private RectangleF rectFDBP;
        /// <summary>拡張期血圧グラフ描画範囲を取得／設定します。</summary>
        public RectangleF RectFDBP { get { return rectFDBP; } set { rectFDBP = value; } }
        private RectangleF rectFPP;
        /// <summary>PP グラフ描画範囲を取得／設定します。</summary>
        public RectangleF RectFPP { get { return rectFPP; } set { rectFPP = value; } }
        private RectangleF rectFHBR;
        /// <summary>心拍数グラフ描画範囲を取得／設定します。</summary>
        public RectangleF RectFHBR { get { return rectFHBR; } set { rectFHBR = value; } }
        private RectangleF rectFAVR;
        /// <summary>AVR グラフ描画範囲を取得／設定します。</summary>
        public RectangleF RectFAVR { get { return rectFAVR; } set { rectFAVR = value; } }
        private RectangleF rectFACR;
        /// <summary>ACR グラフ描画範囲を取得／設定します。</summary>
        public RectangleF RectFACR { get { return rectFACR; } set { rectFACR = value; } }
        private RectangleF rectFABV;
        /// <summary>ABV グラフ描画範囲を取得／設定します。</summary>
        public RectangleF RectFABV { get { return rectFABV; } set { rectFABV = value; } }

        public TrendGraph()
        {
            rectFSBP = new RectangleF();
            rectFDBP = new RectangleF();
            rectFPP = new RectangleF();
            rectFHBR = new RectangleF();
            rectFAVR = new RectangleF();
            rectFACR = new RectangleF();
            rectFABV = new RectangleF();
        }
    }

    #region Public Classes

    public class DoctorPrint
    {

        private sDrawInfo1 pDrawIf1;
        private sDrawInfo2 pDrawIf2;
        [DllImport("ole32.dll")]
        private static extern int OleDraw(IntPtr pUnk, int dwAspect, IntPtr hdcDraw, ref Rectangle lprcBounds);

        /// <summary>
        /// Created once for the Doctor kind and reused. SetParam must give it the view model before
        /// PrintOut or ReceiptPrintOut draws.
        /// </summary>
        private cPrintOutMgr PrintOutMgr;

        /// <summary>
        /// 静的
        /// </summary>
        protected static System.IO.Stream GetResourceStream(string resourcePath)
        {
            // Manifest resource names use dots as separators, so slashes in the path are replaced
            // before matching.
            System.Reflection.Assembly a = System.Reflection.Assembly.GetExecutingAssembly();
            List<string> names = new List<string>(a.GetManifestResourceNames());

            resourcePath = resourcePath.Replace("/", ".");
            // This is a substring match, so the first manifest name containing the path wins. For
            // example, "Images/a.png" becomes "Images.a.png" and matches "PASESA.Images.a.png". No
            // match leaves null and throws.
            resourcePath = names.FirstOrDefault(r => r.Contains(resourcePath));

            if (resourcePath == null)
            {
                throw new System.IO.FileNotFoundException("Resource not found");
            }

            return a.GetManifestResourceStream(resourcePath);
        }

        public DoctorPrint()
        {
            pDrawIf1 = new sDrawInfo1();
            pDrawIf2 = new sDrawInfo2();
            PrintOutMgr = new cPrintOutMgr(cPrintOutMgr._Kind.Doctor);
        }

        private void CreateAviGraphImage(PASESA_ViewModel src)
        {
            Bitmap img = Properties.Resources.AVIlevel2;

            Graphics g = Graphics.FromImage(img);

            // Age maps to x and AVI to y, with y falling as the value rises. Example: age 50 gives
            // cX = 96 + 50 × 6.61 = 426.5, and Avi 20 gives cY = 484 − 20 × 7.0819674 ≈ 342.36.
            float scale = 6.61f;

            float cX = 96.0f + (src.GetAge * scale);
            float cY = 484.0f - (src.Avi * 7.0819674f);

            // With a known age, three concentric circles are drawn largest first, so each later
            // one paints over the previous: a 1-unit black rim, a 2-unit white ring, then the
            // orange dot. With age 0 there is no x position, so the value is drawn as a horizontal
            // line across x 106 to 767 at height cY.
            if (src.GetAge != 0)
            {
                FillCircle(g, Brushes.Black, cX, cY, 13);
                FillCircle(g, Brushes.White, cX, cY, 12);
                FillCircle(g, Brushes.Orange, cX, cY, 10);
            }
            else
            {
                Pen oPen = new Pen(Color.Orange,3.0f);
                float sX = 106.0f;
                float eX = 767.0f;
                g.DrawLine(oPen, new PointF(sX,cY),new PointF(eX,cY));
                oPen.Dispose();
            }

            g.Dispose();

            // The PNG goes to the current working directory under a fixed name, so each call
            // overwrites the previous chart.
            string filepath = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "AVIlevel.png");
            img.Save(filepath, System.Drawing.Imaging.ImageFormat.Png);
            img.Dispose();
        }

        /// <summary>
        /// Same procedure as the AVI chart, but it uses the API value, a base y of 482 instead of
        /// 484, purple marks and the APIlevel.png output file.
        /// </summary>
        private void CreateApiGraphImage(PASESA_ViewModel src)
        {
            Bitmap img = Properties.Resources.APIlevel2;

            Graphics g = Graphics.FromImage(img);

            float scale = 6.61f;

            float cX = 96.0f + (src.GetAge * scale);
            float cY = 482.0f - (src.Api * 7.0819674f);

            if (src.GetAge != 0)
            {
                FillCircle(g, Brushes.Black, cX, cY, 13);
                FillCircle(g, Brushes.White, cX, cY, 12);
                FillCircle(g, Brushes.Purple, cX, cY, 10);
            }
            else
            {
                Pen oPen = new Pen(Color.Purple, 3.0f);
                float sX = 106.0f;
                float eX = 767.0f;
                g.DrawLine(oPen, new PointF(sX, cY), new PointF(eX, cY));
                oPen.Dispose();
            }

            g.Dispose();

            string filepath = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "APIlevel.png");
            img.Save(filepath, System.Drawing.Imaging.ImageFormat.Png);
            img.Dispose();
        }

        private void FillCircle(Graphics g, Brush brush, float x, float y, float r)
        {
            // Converts centre and radius to the bounding box FillEllipse needs. With r = 13 at
            // (426.5, 342.36), the box starts at (413.5, 329.36) and is 26 × 26.
            g.FillEllipse(brush, x - r, y - r, r * 2, r * 2);
        }

        public bool Print(PASESA_ViewModel src)
        {
            // The chart images are made outside the try block, so an error there propagates to the
            // caller instead of returning false.
            CreateAviGraphImage(src);
            CreateApiGraphImage(src);

            bool resValue = true;

            try
            {
                using (System.Drawing.Printing.PrintDocument pd = new System.Drawing.Printing.PrintDocument())
                {
                    PrintOutMgr.SetParam(src, pd);
                    // Fills both draw-info structures by reference from the printer's settings.
                    // The page handler reads pDrawIf2, so this has to run before pd.Print().
                    cGeneralFunctions.CalcDrawInfo(new cPrinterInfo(pd), 0, 0, 0, 0, ref pDrawIf1, ref pDrawIf2);
                    // StandardPrintController prints without the progress dialog that
                    // PrintDocument shows by default.
                    pd.PrintController = new System.Drawing.Printing.StandardPrintController();
                    // The handler is attached to a fresh PrintDocument on each call, so
                    // subscriptions never accumulate across prints.
                    pd.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.pd_PrintPage2);
                    pd.Print();
                }
            }
            catch
            {
                resValue = false;
            }

            return resValue;
        }

        /// <summary>
        /// HasMorePages is never set, so each print job produces exactly one page drawn by
        /// ReceiptPrintOut.
        /// </summary>
        private  void pd_PrintPage2(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            PrintOutMgr.ReceiptPrintOut(e.Graphics, pDrawIf2);
        }

        /// <summary>
        /// プリント処理
        /// </summary>
        /// <param name="src">印刷するデータ</param>
        public bool PrintPDF(PASESA_ViewModel src)
        {
            // As in Print, chart creation sits outside the try block and its exceptions are not
            // turned into false.
            CreateAviGraphImage(src);
            CreateApiGraphImage(src);

            try
            {
                // The output name is appended directly to the string CreateDir returns. A fixed
                // name means each export overwrites Report_Doctor.pdf.
                string pdfFilename = Support.CreateDir("Report");

                using (PdfDocument document = new PdfDocument())
                {
                    PdfPage page = document.AddPage();
                    // There is no printer here, so a null PrintDocument is passed and the scaling
                    // comes from the fixed bitmap size instead.
                    PrintOutMgr.SetParam(src, null);

                    using (XGraphics xg = XGraphics.FromPdfPage(page))
                    {

                        int width = 992;
                        int height = 1403;

                        Bitmap bitmap = new Bitmap(width, height);

                        Graphics g = Graphics.FromImage(bitmap);

                        // The densities are pixels per millimetre of a 210 × 297 mm A4 sheet: 1403
                        // / 297 ≈ 4.724 and 992 / 210 ≈ 4.724. Because they are equal, drawings
                        // keep their proportions.
                        pDrawIf2.LogPixelH = height / 297d;        // 論理Ｙピクセル（全て縦の画素数：1403 に固定）
                        pDrawIf2.LogPixelW = width / 210d;        // 論理Ｘピクセル（全て横の画素数：992 に固定）

                        PrintOutMgr.PrintOut(g, pDrawIf2);

                        g.Dispose();

                        // The whole bitmap is the source and the page size in points is the
                        // destination, truncated to whole points. The 992 × 1403 image is
                        // therefore scaled to fill the page.
                        XRect rtSrc = new XRect(0, 0, width, height);
                        XRect rtDest = new XRect(0, 0,
                                                        (int)page.Width.Point,
                                                        (int)page.Height.Point);
                        xg.DrawImage(cPrintOutMgr.ToXImage(bitmap), rtDest, rtSrc, XGraphicsUnit.Point);
                        // The bitmap is only disposed after DrawImage has consumed the converted
                        // image.
                        bitmap.Dispose();
                    }
                    document.Save(pdfFilename + "Report_Doctor" + ".pdf");
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        private bool CreateHTML(PASESA_ViewModel src)
        {
            CreateAviGraphImage(src);
            CreateApiGraphImage(src);
            XDocument htmlXDocument = null;
            // The template resource is parsed as XML, so it must be well-formed markup; otherwise
            // Load throws out of this method.
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(Properties.Resources.DoctorPage)))
            {
                htmlXDocument = XDocument.Load(ms);
            }

            System.Reflection.MethodInfo[] cMemberInfo = src.getMethodInfoVariable();
            //情報文取得
            foreach (var temp in cMemberInfo)
            {
                try
                {
                    // Each reflected method fills the SPAN whose id equals the method's name, and
                    // the text becomes the method's return value. The element name match is
                    // case-sensitive, so only uppercase SPAN elements are found. Single throws
                    // when zero or several SPANs match. A SPAN without an id, or a method
                    // returning null, also throws. The empty catch skips just that method and
                    // continues with the rest.
                    XElement oSpan = htmlXDocument.Descendants("SPAN").Where(item => item.Attribute("id").Value == temp.Name).Single();
                    if (oSpan != null)
                    {
                        oSpan.Value = temp.Invoke(src, null).ToString();
                    }
                }
                catch { }
            }

            //見やすくするために整形

            XmlWriterSettings settings = new XmlWriterSettings();
            // Each attribute is written on its own indented line, and the XML declaration is kept.
            settings.NewLineChars = Environment.NewLine;
            settings.Indent = true;
            settings.NewLineOnAttributes = true;
            settings.OmitXmlDeclaration = false;

            // DoctorPage.html is written to the current working directory and replaced on each
            // call. The method returns true unless loading or saving throws.
            using (System.Xml.XmlWriter w = System.Xml.XmlWriter.Create(System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "DoctorPage.html"), settings))
            {
                htmlXDocument.Save(w);
            }

            return true;

        }

    }
}
#endregion Public Classes 
