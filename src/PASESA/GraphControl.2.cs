/*
 * Draws pulse-wave analysis graphs in a WinForms control and saves enlarged copies of them as PNG
 * files. GetList picks the points for the current graphType: either lists from the
 * PASESA_ViewModel result, or cuff-pressure samples added one at a time. OnPaintProc scales the
 * base rectangles, the font and a DetailsControl child panel by the ratio of the target size to
 * baseWidth and baseHeight, then Graph draws the plot and the labels. OnPaint uses the control's
 * own size, while OnPaint2, OnPaint3 and OnPaint4 loop over the Main, Speed and Wave types,
 * drawing each into a bitmap and saving it. OnPaint3 and OnPaint4 enlarge the shared base fields
 * for that drawing and put the screen values back afterwards.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PASESA_Data;

namespace PASESA
{
	/// <summary>
	/// グラフ表示コントロールです。
	/// </summary>
	public class GraphControl : UserControl
	{
		GRAPH_TYPE graphType;
		/// <summary>
		/// Setting the type clears the collected measurement samples and restarts their count, then
		/// redraws.
		/// </summary>
		public GRAPH_TYPE GraphType
		{
			get
			{
				return graphType;
			}
			set
			{
				graphType = value;
				GraphInit();
			}
		}

		PRESS_TYPE rangeType;
		public PRESS_TYPE RangeType
		{
			get
			{
				return rangeType;
			}
			set
			{
				rangeType = value;
				this.Refresh();
			}
		}

		/// <summary>
		/// Both bounds are fixed by MAXIMUM_GRAPH and MINIMUM_GRAPH, truncated to whole pixels.
		/// </summary>
		public override Size MaximumSize
		{
			get
			{
				return new Size((int)MAXIMUM_GRAPH.Width, (int)MAXIMUM_GRAPH.Height);
			}
		}

		public override Size MinimumSize
		{
			get
			{
				return new Size((int)MINIMUM_GRAPH.Width, (int)MINIMUM_GRAPH.Height);
			}
		}

		#region 変数

		/// <summary>
		/// Left edge of the details panel at base scale; OnPaintProc multiplies it by the width
		/// ratio, so a ratio of 1.5 puts it at 810.
		/// </summary>
		const int baseDetailsPos = 540;

		/// <summary>
		/// Size of the details panel as created. OnPaintProc scales it by the ratios.
		/// </summary>
		Size baseDetailsSize;

		DetailsControl detailsControl;

		/// <summary>
		/// Reference size that the target size is divided by. These start at 2560 by 1183, but
		/// OnPaint4, called from the constructor, leaves them at 770 by 420, the designer size, so
		/// the screen ratio is 1.0 at that size.
		/// </summary>
		float baseHeight = 1183;
		float baseWidth = 2560;
		/// <summary>
		/// Label font size in pixels at base scale.
		/// </summary>
		float font = 14.25f;

		/// <summary>
		/// The narrower background leaves room for the details panel; the Measure one spans the
		/// whole 770 width while the panel is hidden.
		/// </summary>
		RectangleF baseRectFBack = new RectangleF(0, 0, 530, 420);
		RectangleF baseRectFBackMeasure = new RectangleF(0, 0, 770, 420);

		/// <summary>
		/// Plot areas inside those backgrounds, used for the other types and for Measure
		/// respectively.
		/// </summary>
		RectangleF baseRectFResult = new RectangleF(60, 20, 410, 340);
		RectangleF baseRectFMeasure = new RectangleF(60, 20, 650, 340);

		private PASESA_ViewModel resultData;
		/// <summary>
		/// Whatever list GetList last returned: for Main, Speed and Wave it comes from resultData,
		/// otherwise it is listMeasure.
		/// </summary>
		private List<CPil> listGraph;
		/// <summary>
		/// Cuff-pressure samples added through SetData(uint, int).
		/// </summary>
		private List<CPil> listMeasure;
		/// <summary>
		/// Number of samples added so far, which sets each new sample's timestamp.
		/// </summary>
		private int cnt;

		/// <summary>
		/// 必要なデザイン変数です。
		/// </summary>
		private IContainer components;

		#endregion

		#region コンストラクタ
		//---------------------------------
		// Name	: GraphControl
		// Function	: コンストラクタ
		// Parameter
		//	<in>	isABV, isPWV : 詳細表示の有無, src : 解析結果データ
		//---------------------------------
		public GraphControl(bool isABV, bool isPWV, PASESA_ViewModel src, bool flgOutput = false)
		{
			//
			// Windows フォーム デザイナで必要です。
			//
			InitializeComponent();

			resultData = new PASESA_ViewModel(0);
			resultData = src;

			detailsControl = new DetailsControl();
			// Taken before any scaling, so repeated paints scale from the original size rather
			// than compounding.
			baseDetailsSize = detailsControl.Size;
			detailsControl.Location = new Point(baseDetailsPos, 0);
			detailsControl.VisibleABV = isABV;
			detailsControl.VisiblePWV = isPWV;
			this.Controls.Add(detailsControl);

			listGraph = new List<CPil>();
			listMeasure = new List<CPil>();

			Clear();

			// Writes Main.png, Speed.png and Wave.png into the current directory during
			// construction and leaves graphType at Wave, so the control shows the wave graph until
			// GraphType is set.
			OnPaint4();
		}
		#endregion

		//---------------------------------
		// Name	: GraphInit
		// Function	: 初期化
		// Parameter
		//	<in>	なし
		//---------------------------------
		private void GraphInit()
		{
			listMeasure.Clear();
			cnt = 0;

			this.Refresh();
		}

		//---------------------------------
		// Name	: SetData
		// Function	: グラフデータセット
		// Parameter
		//	<in>	press : カフ圧, timeSpan : 計測時間間隔
		//---------------------------------
		public void SetData(uint press, int timeSpan)
		{
			CPil pil = new CPil();
			// Timestamps step by timeSpan from zero: with timeSpan 100 the first three samples get
			// 0, 100 and 200.
			pil.Timestamp = (uint)(cnt++ * timeSpan);
			// Pressure is stored times ten, so 150 becomes 1500; the product is truncated to
			// ushort, so inputs above 6553 wrap.
			pil.CPbase = (ushort)(press * 10);

			listMeasure.Add(pil);

			this.Refresh();
		}

		//---------------------------------
		// Name	: SetData
		// Function	: 解析結果データセット
		// Parameter
		//	<in>	resultData : 解析結果データ
		//---------------------------------
		public void SetData(PASESA_ViewModel resultData)
		{
			// A null result is replaced with an empty model for drawing, but SetDetails gets the
			// original argument and leaves the panel unchanged for null.
			this.resultData = resultData != null ? resultData : new PASESA_ViewModel(0);

			SetDetails(resultData);

			this.Refresh();
		}

		//---------------------------------
		// Name	: SetDetails
		// Function	: 詳細データをセットする
		// Parameter
		//	<in>	resultData : 解析結果データ
		//---------------------------------
		private void SetDetails(PASESA_ViewModel resultData)
		{
			if (resultData != null)
			{
				// The seventh value is passed as 0.
				detailsControl.SetData(resultData.SystolicBloodPressure,
								resultData.DiastolicPressure,
								resultData.Pulse,
								resultData.Avi,
								resultData.Api,
								resultData.VascularAge,
								0);
			}
		}

		//---------------------------------
		// Name	: Clear
		// Function	: グラフを消去する
		// Parameter
		//	なし
		//---------------------------------
		public void Clear()
		{
			listGraph.Clear();
			listMeasure.Clear();
			detailsControl.Clear();
			this.Refresh();
		}

		//---------------------------------
		// Name	: ConvertShortToCPil
		// Function	: List<short>をList<CPil>に変換する
		// Parameter
		//	<in>	list : 変換元のリスト
		// Return	: 変換後のリスト
		//---------------------------------
		private List<CPil> ConvertShortToCPil(List<short> list)
		{
			List<CPil> listCPil = new List<CPil>();
			for (int i = 0; i < list.Count; i++)
			{
				CPil pil = new CPil();
				// Samples are placed 1000 apart in order: values 5 and 7 become (0, 5) and (1000,
				// 7).
				pil.Timestamp = (uint)(i * 1000);
				pil.Cpp = list[i];
				listCPil.Add(pil);
			}

			return listCPil;
		}

		//---------------------------------
		// Name	: GetList
		// Function	: グラフタイプによって変換対象のリストを返す
		// Parameter
		//	なし
		// Return	: 変換対象のリスト
		//---------------------------------
		private List<CPil> GetList()
		{
			List<CPil> list = new List<CPil>();
			// Measure and any other type fall through to the collected samples; the empty list
			// made above is replaced in every case.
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
				default:
					list = listMeasure;
					break;
			}

			return list;
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}


		#region Windows フォーム デザイナで生成されたコード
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

		/// <summary>
		/// Redraws at the new size so OnPaintProc recomputes the ratios.
		/// </summary>
		private void GraphControl_Resize(object sender, EventArgs e)
		{
			this.Refresh();
		}

		///---------------------------------
		/// <summary>
		/// 描画されるとき発行されます
		/// (実機表示)
		/// </summary>
		/// <param name="pe">描画情報</param>
		///---------------------------------
		protected override void OnPaint(PaintEventArgs pe)
		{
			// 描画用メソッドの呼び出し
			// 基本クラスの OnPaint メソッドを呼び出します
			base.OnPaint(pe);
			listGraph = GetList();
			Graphics g = pe.Graphics;

			g.PageUnit = GraphicsUnit.Pixel;

			// Screen drawing uses the control's size, so a 1155 by 630 control gives ratios of 1.5
			// against the 770 by 420 base.
			OnPaintProc(g, false, this.Size);
		}
		///---------------------------------
		/// <summary>
		/// 描画されるとき発行されます
		/// (結果印刷)
		/// </summary>
		///---------------------------------
		protected void OnPaint2()
		{
			// Only steps 0, 2 and 5 draw; the others continue, so three bitmaps are made.
			for (int i = 0; i <= 5; i++)
			{
				switch (i)
				{
					case 0:	// main
						graphType = GRAPH_TYPE.Main;
						break;
					case 2:	// speed
						graphType = GRAPH_TYPE.Speed;
						break;
					case 5:	// wave
						graphType = GRAPH_TYPE.Wave;
						break;
					default:
						continue;
				}

				this.SetData(resultData);

				float width = 577;
				// The height keeps the background's proportions: 420 times 577 / 530 is about
				// 457.25, truncated to 457.
				float height = baseRectFBack.Height * (width / baseRectFBack.Width);
				Bitmap bmp = new Bitmap((int)width, (int)height);
				if (bmp != null)
				{
					Graphics g = Graphics.FromImage(bmp);
					if (g != null)
					{
						listGraph = GetList();

						g.PageUnit = GraphicsUnit.Pixel;
						// The size passed equals the base size, so both ratios are 1.0 and the
						// base rectangles are used unchanged.
						OnPaintProc(g, true, new Size((int)baseWidth, (int)baseHeight));

						try
						{

							if (bmp != null)
							{
								var id = resultData.GetID;
								var fileName = this.graphType + ".png";

								// Saved by relative path as Main.png, Speed.png or Wave.png, the
								// same names OnPaint4 writes; a failed save is printed to the
								// console and the loop goes on.
								bmp.Save(fileName, System.Drawing.Imaging.ImageFormat.Png);
							}
						}
						catch (Exception ex)
						{
							Console.WriteLine(ex.ToString());
						}
						g.Dispose();
						g = null;
					}
					bmp.Dispose();
					bmp = null;
				}
			}
		}

		protected void OnPaint3()
		{
			for (int i = 1; i <= 3; i++)
			{
				switch (i)
				{
					case 1:	// main
						graphType = GRAPH_TYPE.Main;
						break;
					case 2:	// speed
						graphType = GRAPH_TYPE.Speed;
						break;
					case 3:	// wave
						graphType = GRAPH_TYPE.Wave;
						break;
					default:
						continue;
				}

				this.SetData(resultData);
				// With the base set to the size passed below, both ratios are 1.0, so the larger
				// rectangles and a font of 14.25 times 3486 / 770, about 64.5, carry the
				// enlargement.
				baseHeight = 1920;
				baseWidth = 3486;
				float width = 2400;
				float height = 1920;

				baseRectFBack.Width = width;
				baseRectFBack.Height = height;
				baseRectFResult.Width = 1845;
				baseRectFResult.Height = 1540;
				baseRectFResult.X = 271;
				baseRectFResult.Y = 90;
				float ratio = 3486.00f / 770.00f;
				font = 14.25f * ratio;
				Bitmap bmp = new Bitmap((int)width, (int)height);
				if (bmp != null)
				{
					Graphics g = Graphics.FromImage(bmp);
					if (g != null)
					{
						listGraph = GetList();

						g.PageUnit = GraphicsUnit.Pixel;
						// raito reaches Graph as RatioFont and drawExplain as the legend scale.
						OnPaintProc(g, false, new Size((int)baseWidth, (int)baseHeight), ratio);

						// Screen values are restored right after drawing, before the save, so a
						// failed save does not leave the enlarged layout behind.
						baseHeight = 420;
						baseWidth = 770;
						font = 14.25f;

						baseRectFBack = new RectangleF(0, 0, 530, 420);
						baseRectFBackMeasure = new RectangleF(0, 0, 770, 420);
						baseRectFResult = new RectangleF(60, 20, 410, 340);
						baseRectFMeasure = new RectangleF(60, 20, 650, 340);

						try
						{
							if (bmp != null)
							{
								var id = resultData.GetID;
								// Named PulseGraph1.png to PulseGraph3.png by loop step.
								string fileName = string.Format("PulseGraph{0}.png", i.ToString());

								bmp.Save(fileName, System.Drawing.Imaging.ImageFormat.Png);
							}
						}
						catch (Exception ex)
						{
							Console.WriteLine(ex.ToString());
						}
						g.Dispose();
						g = null;
					}
					bmp.Dispose();
					bmp = null;
				}
			}
		}

		protected void OnPaint4()
		{
			for (int i = 0; i <= 5; i++)
			{
				switch (i)
				{
					case 0:	// main
						graphType = GRAPH_TYPE.Main;
						break;
					case 2:	// speed
						graphType = GRAPH_TYPE.Speed;
						break;
					case 5:	// wave
						graphType = GRAPH_TYPE.Wave;
						break;
					default:
						continue;
				}

				this.SetData(resultData);
				// The ratio is 2560 / 770, about 3.32, so the font becomes about 47.4. The screen's
				// values are put back after drawing, as OnPaint3 does.
				baseHeight = 1183;
				baseWidth = 2560;
				float width = 2560;
				float height = 1183;

				baseRectFBack.Width = width;
				baseRectFBack.Height = height;
				baseRectFResult.Width = 2200;
				baseRectFResult.Height = 900;
				baseRectFResult.X = 200;
				baseRectFResult.Y = 30;
				float ratio = 2560.00f / 770.00f;
				font = 14.25f * ratio;
				Bitmap bmp = new Bitmap((int)width, (int)height);
				if (bmp != null)
				{
					Graphics g = Graphics.FromImage(bmp);
					if (g != null)
					{
						listGraph = GetList();

						g.PageUnit = GraphicsUnit.Pixel;
						// Unlike OnPaint3, this draws in printing mode, which leaves out the title
						// and enlarges the axis labels.
						OnPaintProc(g, true, new Size((int)baseWidth, (int)baseHeight), ratio);

						baseHeight = 420;
						baseWidth = 770;
						font = 14.25f;

						// Only the two rectangles changed above are reset; the Measure rectangles
						// are left as they were.
						baseRectFBack = new RectangleF(0, 0, 530, 420);
						baseRectFResult = new RectangleF(60, 20, 410, 340);

						try
						{
							if (bmp != null)
							{
								var id = resultData.GetID;
								var fileName = this.graphType + ".png";

								bmp.Save(fileName, System.Drawing.Imaging.ImageFormat.Png);	// png
							}
						}
						catch (Exception ex)
						{
							Console.WriteLine(ex.ToString());
						}

						g.Dispose();
						g = null;
					}
					bmp.Dispose();
					bmp = null;
				}
			}
		}

		protected void OnPaintProc(Graphics graphics, bool isPrinting, Size sz, double raito = 1.0)
		{
			listGraph = GetList();

			// Ratios compare the target size to the base: 1540 by 420 against 770 by 420 gives 2.0
			// across and 1.0 down.
			double ratioWidth = sz.Width / baseWidth;
			double ratioHeight = sz.Height / baseHeight;

			if (graphType != GRAPH_TYPE.Measure)
			{
				// Only the child panel's bounds and visibility change here; nothing in this method
				// draws it onto graphics.
				detailsControl.Location = new Point((int)(baseDetailsPos * ratioWidth), 0);
				// Height and Width are scaled from the panel's size as created.
				detailsControl.Height = (int)(baseDetailsSize.Height * ratioHeight);
				detailsControl.Width = (int)(baseDetailsSize.Width * ratioWidth);
				detailsControl.Visible = true;
			}
			else
			{
				detailsControl.Visible = false;
			}

			Graph grp = new Graph();

			grp.RatioWidth = ratioWidth;
			grp.RatioHeight = ratioHeight;

			// Measure swaps in the wider background and plot rectangles, since its details panel
			// is hidden.
			RectangleF viewRectFBack = baseRectFBack;
			if (graphType == GRAPH_TYPE.Measure)
			{
				viewRectFBack = baseRectFBackMeasure;
			}
			viewRectFBack = grp.CalcRectF(viewRectFBack);

			RectangleF viewRectFResult = baseRectFResult;
			if (graphType == GRAPH_TYPE.Measure)
			{
				viewRectFResult = baseRectFMeasure;
			}
			viewRectFResult = grp.CalcRectF(viewRectFResult);

			grp.RatioFont = raito;
			// Pressure values are truncated to int before drawing.
			grp.DrawGraph(graphics, graphType, rangeType, viewRectFBack, viewRectFResult, listGraph,
						(int)resultData.SystolicBloodPressure,
						(int)resultData.DiastolicPressure);

			// The font follows the height and shrinks with the width: ratios of 1.5 and 1.5 keep
			// 14.25, while 2.0 and 1.0 give about 7.1.
			float viewFont = (float)(font / ratioWidth * ratioHeight);

			//指定位置の描画
			drawRangeUnit(graphics, grp, viewFont, isPrinting);
			drawExplain(graphics, grp, viewFont, (float)raito);
		}

		private void drawRangeUnit(Graphics graphics, Graph grp, float fontSize, bool isPrinting)
		{
			// Measure matches no case, so it keeps an empty title and level label with the default
			// time and pressure labels; Wave swaps the pressure label and has no level label.
			string title = "";
			string strTime = "経過時間[秒]";
			string strPress = "カフ圧[mmHg]";
			string strLevel = "";

			switch (graphType)
			{
				case GRAPH_TYPE.Main:
					title = "脈波振幅グラフ";
					strLevel = "脈波振幅[mmHg]";
					break;
				case GRAPH_TYPE.Speed:
					title = "速度脈波振幅グラフ";
					strLevel = "速度脈波振幅[％]";
					break;
				case GRAPH_TYPE.Wave:
					title = "脈波グラフ";
					strPress = "脈波[mmHg]";
					break;
			}

			double ratioWidth = grp.RatioWidth;
			double ratioHeight = grp.RatioHeight;

			Font font = new Font("MS UI Gothic", fontSize, GraphicsUnit.Pixel);
			// Size of one square glyph, used as the margin for the title and as the row height for
			// the Measure time label.
			Size size = TextRenderer.MeasureText(graphics, "■", font);
			font.Dispose(); font = null;
			// When printing, the title is not drawn.
			if (isPrinting == true)
			{
				float fontSizeRaito = fontSize * 1.20f;
				font = new Font("MS UI Gothic", fontSizeRaito, GraphicsUnit.Pixel);
				Size converted = TextRenderer.MeasureText(graphics, "■", font);
				font.Dispose(); font = null;
			}
			else
			{
				font = new Font("MS UI Gothic", fontSize, GraphicsUnit.Pixel);
				// 左下にタイトルを表示する
				graphics.DrawString(title, font, Brushes.Black, size.Width * (float)ratioWidth, (baseRectFBack.Bottom - size.Height) * (float)ratioHeight);
				font.Dispose(); font = null;
			}

			Graph grh = new Graph();

			// Axis labels are 1.4 times the font size when printing and 0.9 times on screen.
			float fontScale = (isPrinting == true) ? 1.40f : 0.90f;

			font = new Font("MS UI Gothic", fontSize * fontScale, GraphicsUnit.Pixel);
			// グラフ左端にカフ圧を表示する

			SolidBrush brush = new SolidBrush(Color.Blue);
			// Vertical labels sit a third of the plot height above its bottom, in base coordinates
			// without the ratios: for the plot at (60, 20, 410, 340) that is y 360 - 113.3 =
			// 246.7.
			grh.DrawVerticalString(graphics, 0, baseRectFResult.Bottom - baseRectFResult.Height / 3, strPress, font, brush);

			Size sz = TextRenderer.MeasureText(graphics, strLevel, font);

			// The right-hand label is inset from the background's right edge by the label's
			// measured height.
			grh.DrawVerticalString(graphics, baseRectFBack.Right - sz.Height, baseRectFResult.Bottom - baseRectFResult.Height / 3, strLevel, font, brush);

			if (graphType != GRAPH_TYPE.Measure)
			{
				// グラフ下部に経過時間を表示する
				sz = TextRenderer.MeasureText(graphics, strTime, font);
				// The time label starts a third of the plot width in from its left edge, two text
				// heights above the background bottom: at ratio 1 that is x 60 + 136.7 = 196.7.
				if (graphType == GRAPH_TYPE.Wave)
				{
					graphics.DrawString(strTime, font, brush,
						baseRectFResult.Left + (baseRectFResult.Width / 3) * (float)ratioWidth,
						baseRectFBack.Bottom - sz.Height*2 * (float)ratioHeight);
				}
				else
				{
					graphics.DrawString(strTime, font, brush,
						baseRectFResult.Left + (baseRectFResult.Width / 3) * (float)ratioWidth,
						baseRectFBack.Bottom - sz.Height*2 * (float)ratioHeight);
				}
			}
			else
			{
				// measureのときは、センタリングする
				graphics.DrawString(strTime, font, brush,
					baseRectFBackMeasure.Left + (baseRectFBackMeasure.Width / 3) * (float)ratioWidth,
					baseRectFBackMeasure.Bottom - (size.Height * 2) * (float)ratioHeight);
			}

			font.Dispose(); font = null;
			brush.Dispose(); brush = null;
		}

		private void drawExplain(Graphics graphics, Graph grp, float fontSize, float raito)
		{
			string title = "";
			string part = "";

			switch (graphType)
			{
				case GRAPH_TYPE.Main:
					title = "脈波振幅";
					part = "最高・最低";
					break;
				case GRAPH_TYPE.Speed:
					title = "速度脈波振幅";
					part = "最高・最低";
					break;
				case GRAPH_TYPE.Wave:
					title = "脈波";
					part = "";
					break;
				case GRAPH_TYPE.Measure:
					title = "カフ圧";
					part = "";
					break;
			}

			double ratioWidth = grp.RatioWidth;
			double ratioHeight = grp.RatioHeight;

			// 説明表示 周囲を白く塗りつぶす
			float viewLeft = this.baseRectFResult.Left + 10;
			float viewTop = this.baseRectFResult.Top + 10;
			// The legend starts 10 units inside the plot's top-left corner, and its sample line is
			// 16 units times raito, about 53 with OnPaint4's ratio.
			float vieWidth = 16 * raito;
			float space = 3;
			// Alpha 116 of 255, so the white behind the legend is partly see-through.
			int alpha = 116;

			Font font = new Font("MS UI Gothic", fontSize, GraphicsUnit.Pixel);
			SolidBrush brush = new SolidBrush(Color.Black);
			Size sz = TextRenderer.MeasureText(graphics, title, font);
			Size pt = TextRenderer.MeasureText(graphics, "速度脈波振幅", font);

			// The box fits the sample line, the gap and the title, and is three text rows high.
			RectangleF rct = new RectangleF(viewLeft, viewTop, sz.Width + vieWidth + space + 2, sz.Height * 3);
			viewLeft = rct.X;

			// The hint stays set on graphics after this method returns.
			graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

			if (graphType != GRAPH_TYPE.Measure)
			{
				// Grown by 3 on every side before filling.
				rct.Inflate(new Size(3, 3));
				SolidBrush brushBak = new SolidBrush(Color.FromArgb(alpha, Color.White));
				// 全般
				graphics.FillRectangle(brushBak, rct);
				brushBak.Dispose(); brushBak = null;

				float viewPlusTop = viewTop;
				// The sample line sits at the middle of the first text row.
				float wavePoint = viewTop + sz.Height / 2;

				// The shared pen's width is changed only for this line and put back afterwards, so
				// later drawing with grp.penWave is unaffected.
				float posW = grp.penWave.Width;
				grp.penWave.Width = 1.75f * raito;
				graphics.DrawLine(grp.penWave, viewLeft * (float)ratioWidth,
											   wavePoint * (float)ratioHeight,
											   (viewLeft + vieWidth) * (float)ratioWidth,
											   wavePoint * (float)ratioHeight);
				graphics.DrawString(title, font, brush, (viewLeft + vieWidth + space) * (float)ratioWidth, viewPlusTop);
				grp.penWave.Width = posW;

				if (graphType == GRAPH_TYPE.Main || graphType == GRAPH_TYPE.Speed)
				{
					viewPlusTop = viewPlusTop + sz.Height;
					wavePoint = wavePoint + sz.Height;
				}
			}
			else
			{
				// measureのときは右寄せで
				viewLeft = this.baseRectFMeasure.Right - (sz.Width + vieWidth + space + 5 + 30 + 2);

				SolidBrush brushBak = new SolidBrush(Color.FromArgb(alpha, Color.White));
				// 全般
				graphics.FillRectangle(brushBak, viewLeft * (float)ratioWidth, 30 * (float)ratioHeight, 110 * (float)ratioWidth, 60 * (float)ratioHeight);
				brushBak.Dispose(); brushBak = null;

				// The title starts after a 5-unit margin, the 30-unit pressure line and a 3-unit
				// gap; its y of 36 is not scaled.
				graphics.DrawString(title, font, brush,
					(viewLeft + 5 + 30 + 3) * (float)ratioWidth,
					36);

				graphics.DrawLine(grp.penPress, (viewLeft + 5) * (float)ratioWidth,
												40 * (float)ratioHeight,
												(viewLeft + 5 + 30) * (float)ratioWidth,
												40 * (float)ratioHeight);
			}

			font.Dispose(); font = null;
			brush.Dispose(); brush = null;
		}

	}
}
