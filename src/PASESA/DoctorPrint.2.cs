/*
 * Produces the doctor report for one analysis result, either sent to a printer or saved as a
 * one-page PDF, with a private helper that fills an HTML page. Each path first redraws the AVI and
 * API level charts from embedded images, marking the result on them, and writes them as PNG files
 * in the current directory. The cPrintOutMgr made in the constructor is given the result through
 * SetParam and then draws the page onto whatever Graphics it is handed, using the layout held in
 * pDrawIf2. Print and PrintPDF turn any exception into a false result instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Documents;
using General_Data;
using Xml_Data;
using PrinterInfo;
using General;
using Professional;
using MessageDisplay;
using PASESA_Data;
using PASESA.Properties;
using System.Reflection;

namespace PASESA
{
	//==========================================
	// 医用写真プリントクラス
	//==========================================
	public class DoctorPrint
	{

		#region 変数
		/// <summary>
		/// Both layout structs are filled by reference in Print through CalcDrawInfo.
		/// </summary>
		private PrinterInfo.sDrawInfo1 pDrawIf1;
		/// <summary>
		/// The layout passed to PrintOut; PrintPDF overwrites its LogPixelH and LogPixelW, and the
		/// field keeps those values after it returns.
		/// </summary>
		private PrinterInfo.sDrawInfo2 pDrawIf2;

		//印刷管理クラスポインタ
		private cPrintOutMgr PrintOutMgr;

		//--- for Ole Test ---
		[DllImport("ole32.dll")]
		static extern int OleDraw(IntPtr pUnk, Int32 dwAspect, IntPtr hdcDraw, ref System.Drawing.Rectangle lprcBounds);
		#endregion
		/// <summary>
		/// Finds an embedded resource by a slash-separated path: slashes become dots, and the first
		/// manifest name that contains the result is opened, so "img/a.png" matches any name
		/// containing "img.a.png". Throws FileNotFoundException when nothing matches.
		/// </summary>
		protected static Stream GetResourceStream(string resourcePath)
		{
			var assembly = Assembly.GetExecutingAssembly();
			var names = new List<string>(assembly.GetManifestResourceNames());

			// 指定されたリソースパスをドット区切りに変換
			resourcePath = resourcePath.Replace("/", ".");

			// リソースパスに一致する最初のリソース名を取得
			resourcePath = names.FirstOrDefault(r => r.Contains(resourcePath));

			if (resourcePath == null)
			{
				throw new FileNotFoundException("Resource not found");
			}

			return assembly.GetManifestResourceStream(resourcePath);
		}

		#region コンストラクタ
		//==========================================
		// Function    : コンストラクタ
		//------------------------------------------
		// Description : コンストラクタ
		// Parameter   : 
		// Return      : N/A
		//==========================================
		public DoctorPrint()
		{
			//描画位置
			pDrawIf1 = new PrinterInfo.sDrawInfo1();
			pDrawIf2 = new PrinterInfo.sDrawInfo2();

			//指導書管理クラスの実態生成 
			PrintOutMgr = new cPrintOutMgr(cPrintOutMgr._Kind.Doctor);
		}
		#endregion

		#region private CreateAviGraphImage
		//==========================================
		// Function    : CreateAviGraphImage
		//------------------------------------------
		// Description : AVIグラフイメージファイル作成
		// Parameter   : <src> 解析結果データ
		// Return      : N/A
		//==========================================
		private void CreateAviGraphImage(PASESA_ViewModel src)
		{
			Bitmap imgGraph = PASESA.Properties.Resources.AVIlevel2;
			Graphics g = Graphics.FromImage(imgGraph);
			// 健康年齢によってマーカーのx位置を変える
			float x = 96 + src.GetAge * 6.61f;
			// y falls as Avi rises; for example GetAge 40 and Avi 20 give x = 96 + 264.4 = 360.4
			// and y = 484 - 141.64 = 342.36.
			float y = 484 - src.Avi * 7.0819674f;
			// With GetAge zero there is no age position, so a horizontal line at the AVI height is
			// drawn from x 106 to 767 instead of a marker.
			if (src.GetAge != 0)
			{
				// Three filled circles of radius 13, 12 and 10 at one centre leave a 1-pixel black
				// rim and a 2-pixel white ring around the coloured dot.
				FillCircle(g, Brushes.Black, x, y, 13);
				FillCircle(g, Brushes.White, x, y, 12);
				FillCircle(g, Brushes.Orange, x, y, 10);
			}
			else
			{
				Pen p = new Pen(Color.Orange, 3);
				float paddingX = (float)106;
				float endX = (float)(106 + 661);
				g.DrawLine(p, new PointF(paddingX, y), new PointF(endX, y));
				p.Dispose();
			}
			g.Dispose();
			// A fixed name in the current directory, so each call replaces the previous chart.
			string fileName = "AVIlevel.png";
			fileName = Path.Combine(Directory.GetCurrentDirectory(), fileName);
			imgGraph.Save(fileName, System.Drawing.Imaging.ImageFormat.Png);
			imgGraph.Dispose();
		}
		#endregion
		#region private CreateApiGraphImage
		//==========================================
		// Function    : CreateApiGraphImage
		//------------------------------------------
		// Description : API用グラフイメージファイル作成
		// Parameter   : <src> 解析結果データ
		// Return      : N/A
		//==========================================
		private void CreateApiGraphImage(PASESA_ViewModel src)
		{
			// Same drawing as CreateAviGraphImage but with the Api value, purple and a y base of
			// 482; for example Api 30 gives y = 482 - 212.46 = 269.54.
			Bitmap imgGraph = PASESA.Properties.Resources.APIlevel2;
			Graphics g = Graphics.FromImage(imgGraph);
			// 健康年齢によってマーカーのx位置を変える
			float x = 96 + src.GetAge * 6.61f;
			float y = 482 - src.Api * 7.0819674f;
			if (src.GetAge != 0)
			{
				FillCircle(g, Brushes.Black, x, y, 13);
				FillCircle(g, Brushes.White, x, y, 12);
				FillCircle(g, Brushes.Purple, x, y, 10);
			}
			else
			{
				Pen p = new Pen(Color.Purple, 3);
				float paddingX = (float)106;
				float endX = (float)(106 + 661);
				g.DrawLine(p, new PointF(paddingX, y), new PointF(endX, y));
				p.Dispose();
			}
			g.Dispose();
			string fileName = "APIlevel.png";
			fileName = Path.Combine(Directory.GetCurrentDirectory(), fileName);
			imgGraph.Save(fileName, System.Drawing.Imaging.ImageFormat.Png);
			imgGraph.Dispose();
		}
		#endregion

		#region private FillCircle
		//==========================================
		// Function    : FillCircle
		//------------------------------------------
		// Description : 指定座標に、指定色で円を描画
		// Parameter   : <g> グラフィックス
		// Parameter   : <brush> ブラシ
		// Parameter   : <x>... <x>座標
		// Parameter   : <y>... <y>座標
		// Parameter   : <r>... 半径
		// Return      : N/A
		//==========================================
		private void FillCircle(Graphics g, Brush brush, float x, float y, float r)
		{
			// The centre and radius become a bounding box: x 100, y 200, r 10 gives the square at
			// (90, 190) with side 20.
			g.FillEllipse(brush, x - r, y - r, r * 2, r * 2);
		}
		#endregion

		#region public Print
		//==========================================
		// Function    : Print
		//------------------------------------------
		// Description : 医用写真印刷処理
		// Parameter   : <src> 解析結果データ
		// Return      : 処理結果. TRUE:成功 FALSE:失敗
		//==========================================
		public bool Print(PASESA_ViewModel src)
		{
			// Both chart files are written before anything is printed.
			CreateAviGraphImage(src);
			CreateApiGraphImage(src);

			bool ret = true;

			try
			{
				using (var pd = new PrintDocument())
				{
					PrintOutMgr.SetParam(src, pd);

					// Fills pDrawIf1 and pDrawIf2 by reference from the printer behind pd; this
					// has to happen before pd.Print, since the page handler reads pDrawIf2.
					General.cGeneralFunctions.CalcDrawInfo( new cPrinterInfo(pd), 0, 0, 0, 0, ref pDrawIf1, ref pDrawIf2);

					// StandardPrintController prints without the progress dialog.
					pd.PrintController = new StandardPrintController();
					// The handler only passes e.Graphics on and never sets HasMorePages, so
					// exactly one page is printed.
					pd.PrintPage += new PrintPageEventHandler(pd_PrintPage2);
					pd.Print();
				}
			}
			catch
			{
				// Any failure, from setting the parameters to spooling, is reported only as false.
				ret = false;
			}

			return ret;
		}
		#endregion
		#region private pd_PrintPage2
		//==========================================
		// Function    : pd_PrintPage2
		//------------------------------------------
		// Description : 印刷オブジェクトの描画
		// Parameter   : 
		// Return      : N/A
		//==========================================
		private void pd_PrintPage2(object sender, PrintPageEventArgs e)
		{
			//指導書印刷
			PrintOutMgr.PrintOut(e.Graphics, pDrawIf2);

		}
		#endregion

		#region public PrintPDF
		//==========================================
		// Function    : PrintPDF
		//------------------------------------------
		// Description : 印刷オブジェクトの描画
		// Parameter   : <src> 指導書データ
		// Return      : 処理結果. TRUE:成功 FALSE:失敗
		//==========================================
		public bool PrintPDF(PASESA_ViewModel src)
		{
			// The report is drawn into a bitmap first and that bitmap is placed on a single PDF
			// page, so the PDF holds a raster image.
			CreateAviGraphImage(src);
            CreateApiGraphImage(src);

            //PDF出力

            try
			{ 
				string DirPath = Support.CreateDir("Report");
                using (PdfSharp.Pdf.PdfDocument document = new PdfSharp.Pdf.PdfDocument())
                {
                    PdfSharp.Pdf.PdfPage page = document.AddPage();

                    // Null is passed where Print passes its PrintDocument; the page is drawn into
                    // a bitmap instead.
                    PrintOutMgr.SetParam(src, null);

                    using (PdfSharp.Drawing.XGraphics gfx = PdfSharp.Drawing.XGraphics.FromPdfPage(page))
                    {
                        int nBmpWidth = 992; int nBmpHeight = 1403;
                        Bitmap bitmap = new Bitmap(nBmpWidth, nBmpHeight);  //Bitmapのサイズを指定
                        Graphics graph = Graphics.FromImage(bitmap);

                        // Pixels per unit come from the bitmap size: 1403 / 297 and 992 / 210 both
                        // come to about 4.72, so the horizontal and vertical scales match.
                        pDrawIf2.LogPixelH = nBmpHeight / 297.0;	//Log Pixel
                        pDrawIf2.LogPixelW = nBmpWidth / 210.0;	//Log Pixel

                        PrintOutMgr.PrintOut(graph, pDrawIf2);

                        graph.Dispose();

                        // The whole bitmap is stretched to the page's full width and height in
                        // points.
                        Rectangle inRct = new Rectangle(0, 0, nBmpWidth, nBmpHeight);
                        Rectangle rectDest = new Rectangle(0, 0, (int)page.Width, (int)page.Height);

                        gfx.DrawImage(bitmap, rectDest, inRct, PdfSharp.Drawing.XGraphicsUnit.Point);

                        bitmap.Dispose();
                    }//using (PdfSharp.Drawing.XGraphics gfx = PdfSharp.Drawing.XGraphics.FromPdfPage(page))

                    // A fixed name in the folder returned by Support.CreateDir, so each call
                    // replaces the earlier report.
                    document.Save(DirPath + "Report_Doctor.pdf");

                }//using (PdfSharp.Pdf.PdfDocument document = new PdfSharp.Pdf.PdfDocument())

            }
            catch
			{
				return false;
			}
			return true;
		}
		#endregion

		#region private CreateHTML
		//==========================================
		// Function    : CreateHTML
		//------------------------------------------
		// Description : HTMLファイル作成
		// Parameter   : 
		// Return      : 処理結果 TRUE:正常／FALSE:異常
		//==========================================
		private bool CreateHTML(PASESA_ViewModel src)
		{
			// Fills a template held as a string resource: each method from getMethodInfoVariable
			// is invoked on src, and its text goes into the SPAN whose id equals the method name.
			// The page is then saved as DoctorPage.html in the current directory.
			CreateAviGraphImage(src);
			CreateApiGraphImage(src);

			//タグ置き換え
			//フィールド取得
			string TargetStr = string.Empty;
			string ConvertStr = string.Empty;
			System.Xml.Linq.XDocument p_htmlEnv = null;
			System.Xml.Linq.XElement TargetElm;

			using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(PASESA.Properties.Resources.DoctorPage)))
			{
				p_htmlEnv = System.Xml.Linq.XDocument.Load(stream);
			}

			//フィールド取得_ここから
			{
				foreach (System.Reflection.MethodInfo temp in src.getMethodInfoVariable())
				{
					try
					{
						// Single throws when no SPAN, or more than one, carries the id, and a SPAN
						// without an id makes the filter throw. Each such case, and a null result
						// from Invoke, is caught below, so that value is left out and the loop
						// goes on.
						TargetElm = p_htmlEnv.Descendants("SPAN").Where(item => (item.Attribute("id")).Value == temp.Name).Single();
						if (TargetElm != null)
						{
							TargetElm.Value = temp.Invoke(src, null).ToString();
						}
					}
					catch
					{
						;
					}

				}

				//HTML出力する文字列生成
				var XMLDocSettings = new System.Xml.XmlWriterSettings()
				{
					NewLineChars = Environment.NewLine, //改行コード設定
					Indent = true,              //改行・インデント指定
					NewLineOnAttributes = true, //属性改行有効指定
					OmitXmlDeclaration = false, //XML宣言省略設定
				};

				//HtmlファイルオブジェクトをHtml出力
				using (var writer = System.Xml.XmlWriter.Create(
									System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "DoctorPage.html"), XMLDocSettings))
				{
					// Written with indentation, each attribute on its own line and the XML
					// declaration kept, replacing any earlier file.
					p_htmlEnv.Save(writer);
				}

				// Returns true whenever it gets this far; a template that fails to load throws out
				// of the method instead.
				return true;
			}

		}
		#endregion
	}//class DoctorPrint
}
