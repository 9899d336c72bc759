/*
 * Builds the patient-facing report and sends it either to a printer or to a PDF file. Both output
 * paths first redraw the AVI and API chart images from embedded bitmaps, marking the patient's
 * value, and save them as PNGs in the working directory. The shared cPrintOutMgr then receives the
 * view model through SetParam and draws the page with PrintOut, using pDrawIf2 as the page
 * geometry. When printing, CalcDrawInfo fills pDrawIf2 from the printer; for the PDF, its two
 * density fields are set to a fixed A4 pixel density instead.
 */
using General;
using PASESA.Properties;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PrinterInfo;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace PASESA
{
    public class NormalPrint
    {
        /// <summary>
        /// Print fills this together with pDrawIf2 through CalcDrawInfo, but only pDrawIf2 is
        /// passed to PrintOut.
        /// </summary>
        private sDrawInfo1 pDrawIf1;
        private sDrawInfo2 pDrawIf2;
        private cPrintOutMgr PrintOutMgr;

        [DllImport("ole32.dll")]
        static extern int OleDraw(IntPtr pUnk, int dwAspect, IntPtr hdcDraw, ref Rectangle lprcBounds);

        /// <summary>
        /// 現在の実行用アセンブリから、リソースストリームを取得します
        /// </summary>
        /// <param name="resourcePath">リソースのパスを指定</param>
        /// <returns>リソースへのストリーム</returns>
        protected static Stream GetResourceStream(string resourcePath)
        {
            var assembly = Assembly.GetExecutingAssembly();
            var res = new List<string>(assembly.GetManifestResourceNames());
            //プロパティ名からリソース名を取得
            resourcePath = resourcePath.Replace("/", ".");
            // The match is by substring, so "Images/logo.png" becomes "Images.logo.png" and
            // matches a manifest name such as "PASESA.Images.logo.png"; when several names contain
            // it, the first in the list wins.
            resourcePath = res.FirstOrDefault(r => r.Contains(resourcePath));

            if (resourcePath == null)
            {
                throw new FileNotFoundException("Resource not found");
            }
            return assembly.GetManifestResourceStream(resourcePath);
        }

        public NormalPrint()
        {
            pDrawIf1 = new sDrawInfo1();
            pDrawIf2 = new sDrawInfo2();
            PrintOutMgr = new cPrintOutMgr(cPrintOutMgr._Kind.Normal);
        }

        /// <summary>
        /// AVIのグラフ作成する
        /// </summary>
        /// <param name="src"></param>
        private void CreateAviGraphImage(PASESA_ViewModel src)
        {
            Bitmap img = Resources.AVIlevel2;
            Graphics g = Graphics.FromImage(img);
            // Worked example: age 50 and AVI 20 give px = 96 + 50 × 6.61 = 426.5 and py = 484 − 20
            // × 7.0819674 ≈ 342.4, so larger values move the mark right and up.
            float px = 96.0f + src.GetAge * 6.61f;
            float py = 484.0f - src.Avi * 7.0819674f;
            // An age of zero gives no x position, so the value is drawn as a horizontal line at py
            // from x 106 to 767. Otherwise three nested circles of radius 13, 12 and 10 form a
            // black rim, a white ring and an orange centre.
            if (src.GetAge != 0)
            {
                FillCircle(g, Brushes.Black, px, py, 13);
                FillCircle(g, Brushes.White, px, py, 12);
                FillCircle(g, Brushes.Orange, px, py, 10);
            }
            else
            {
                Pen p = new Pen(Color.Orange, 3.0f);
                float PX1 = 106.0f;
                float PX2 = 767.0f;
                g.DrawLine(p, new PointF(PX1, py), new PointF(PX2, py));
                p.Dispose();
            }
            g.Dispose();
            // The file name is fixed in the current directory, so each call replaces the previous
            // image.
            string imgPath = Path.Combine(Directory.GetCurrentDirectory(), "AVIlevel.png");
            img.Save(imgPath, ImageFormat.Png);
            img.Dispose();

        }
        /// <summary>
        /// APIのグラフ作成する
        /// </summary>
        /// <param name="src"></param>
        private void CreateApiGraphImage(PASESA_ViewModel src)
        {
            Bitmap img = Resources.APIlevel2;
            Graphics g = Graphics.FromImage(img);
            float px = 96.0f + src.GetAge * 6.61f;
            // This uses the same mapping as the AVI chart, but with a baseline of 482 instead of
            // 484 and purple instead of orange.
            float py = 482.0f - src.Api * 7.0819674f;
            if (src.GetAge != 0)
            {
                FillCircle(g, Brushes.Black, px, py, 13);
                FillCircle(g, Brushes.White, px, py, 12);
                FillCircle(g, Brushes.Purple, px, py, 10);
            }
            else
            {
                Pen p = new Pen(Color.Purple, 3.0f);
                float PX1 = 106.0f;
                float PX2 = 767.0f;
                g.DrawLine(p, new PointF(PX1, py), new PointF(PX2, py));
                p.Dispose();
            }
            g.Dispose();
            string imgPath = Path.Combine(Directory.GetCurrentDirectory(), "APIlevel.png");
            img.Save(imgPath, ImageFormat.Png);
            img.Dispose();
        }
        /// <summary>
        /// 円状グラフを作成する
        /// </summary>
        /// <param name="g"></param>
        /// <param name="brush"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="r"></param>
        private void FillCircle(Graphics g, Brush brush, float x, float y, float r)
        {
            g.FillEllipse(brush, x - r, y - r, r * 2, r * 2);
        }

        /// <summary>
        /// Returns false when setting up or printing the document throws. Exceptions from writing
        /// the two chart images occur before the try block and reach the caller.
        /// </summary>
        public bool Print(PASESA_ViewModel src)
        {
            bool ret = true;

            CreateAviGraphImage(src);
            CreateApiGraphImage(src);

            try
            {
                using (PrintDocument pd = new PrintDocument())
                {
                    // SetParam must run before PrintOut, which is called later from pd_PrintPage2
                    // while pd.Print is running.
                    PrintOutMgr.SetParam(src, pd);

                    cGeneralFunctions.CalcDrawInfo(new cPrinterInfo(pd),
                      0, 0, 0, 0,
                      ref pDrawIf1, ref pDrawIf2);

                    // StandardPrintController prints without the status dialog that the default
                    // controller shows.
                    pd.PrintController = new System.Drawing.Printing.StandardPrintController();
                    pd.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(pd_PrintPage2);

                    pd.Print();
                }
            }
            catch
            {
                ret = false;
            }
            return ret;
        }
        private void pd_PrintPage2(object sender,
        System.Drawing.Printing.PrintPageEventArgs e)
        {
            
            // HasMorePages stays false, so the job ends after this single page.
            PrintOutMgr.PrintOut(e.Graphics, pDrawIf2);
                                    
        }

        /// <summary>
        /// PDFのレポートファイルを作成する
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        public bool PrintPDF(PASESA_ViewModel src)
        {
            CreateAviGraphImage(src);
            CreateApiGraphImage(src);
            try
            {
                string ReportDir = Support.CreateDir("Report");

                using (PdfDocument document = new PdfDocument())
                {
                    PdfPage page = document.AddPage();
                    // Output goes to a bitmap instead of a printer, so no PrintDocument is passed.
                    PrintOutMgr.SetParam(src, null);
     
                    // ページの描画オブジェクトを取得
                    using (XGraphics gfx = XGraphics.FromPdfPage(page))
                    {
                        // 992 × 1403 pixels keeps the A4 ratio of 210 × 297 mm, so both density
                        // fields below come to about 4.72 pixels per millimetre (992 / 210 ≈ 1403
                        // / 297).
                        int Width = 992;
                        int Height = 1403;
                        Bitmap bmp = new Bitmap(Width, Height);
                        Graphics g = Graphics.FromImage(bmp);

                        pDrawIf2.LogPixelH = Height / 297.0d;
                        pDrawIf2.LogPixelW = Width / 210.0d;

                        PrintOutMgr.PrintOut(g, pDrawIf2);
                        g.Dispose();

                        //PDFへ転写する時、 GDI+とPDFsharp/XGraphicsの描画エリアのスケールが異なる模様
                        //そもそも、dpiの処理系が違うように思える・・・
                        //その補正を行なう
                        XRect src_wr = new XRect(0, 0, Width, Height);
                        XRect src_dr = new XRect(0, 0, (int)(page.Width.Point), (int)(page.Height.Point));
                        // The whole bitmap rectangle src_wr is scaled into src_dr, which is the
                        // page size in points truncated to integers. The image therefore fills the
                        // page whatever its pixel count.
                        gfx.DrawImage(cPrintOutMgr.ToXImage(bmp), src_dr, src_wr, XGraphicsUnit.Point);
                        bmp.Dispose();
                    }

                    // The folder from CreateDir is joined by plain concatenation, so it must end
                    // with a path separator for the file to land inside the Report folder.
                    document.Save(ReportDir + "Report_Patient.pdf");
                }
            }
            catch
            {
                // Any failure, including creating the folder or saving the file, is reported as
                // false instead of being thrown.
                return false;
            }
            return true;

        }

        /// <summary>
        /// 患者向けレポートのHTMLファイルを作成する
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        private bool CreateHTML(PASESA_ViewModel src)
        {
            XDocument xmlDoc = null;
            XElement item;

            CreateAviGraphImage(src);
            CreateApiGraphImage(src);

            // The template text must be well-formed XML, because XDocument.Load throws otherwise
            // and that exception is not caught here.
            using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(Resources.PatientPaper)))
            {
                xmlDoc = XDocument.Load(ms);
            }

            // Each method's result fills the one SPAN whose id equals the method's name. Single
            // throws when there is no such SPAN or more than one, and a SPAN without an id also
            // throws; the empty catch skips these cases, as well as a method that returns null.
            foreach (var temp in src.getMethodInfoVariable())
            {
                try
                {
                    item = (from x in xmlDoc.Descendants("SPAN")
                            where x.Attribute("id").Value == temp.Name
                            select x).Single();
                    if (item != null)
                        item.Value = temp.Invoke(src, null).ToString();
                }
                catch { /* no invoke something */}
            }

            // The output is indented, puts each attribute on its own line, and keeps the XML
            // declaration.
            var setting = new XmlWriterSettings
            {
                NewLineChars = Environment.NewLine,
                Indent = true,
                NewLineOnAttributes = true,
                OmitXmlDeclaration = false,
            };

            // The file name is fixed in the current directory, so any earlier file is replaced.
            using (var writer = XmlWriter.Create(System.IO.Path.Combine(Directory.GetCurrentDirectory(), "PatientPaper.html"), setting))
            {
                xmlDoc.Save(writer);
            }
            return true;
        }
    }
}
