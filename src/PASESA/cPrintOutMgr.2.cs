/*
 * Renders a one-page measurement report onto a supplied Graphics in a single PrintOut call, in the
 * patient (Normal) or doctor (Doctor) layout chosen at construction. The view model passed through
 * SetParam or SetData supplies every printed value and trend colour. It must be set before
 * PrintOut, which dereferences it without a null check. Every position and size is a constant
 * multiplied by LogPixelW or LogPixelH from the sDrawInfo2 argument, so the same layout scales to
 * any device resolution. PrintOut draws the shared header, patient block and value grid, then
 * branches on the kind, calling DecorationLine, CalcDrawArea and GetTitleLinePos for repeated
 * geometry.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace PASESA
{
	public class cPrintOutMgr
	{
		/// <summary>
		/// Selects the layout: Normal adds trend signs and the patient charts, Doctor adds waveform
		/// images and section headings.
		/// </summary>
		public enum _Kind
		{
			Normal,
			Doctor
		}

		/// <summary>
		/// Source of all printed values; the constructor leaves it null, so PrintOut throws
		/// NullReferenceException until SetParam or SetData has run.
		/// </summary>
		private PASESA_ViewModel PASESA_ViewModel = null;
		private PrintDocument PrintDocument = null;
		/// <summary>
		/// Fixed for the object's lifetime; there is no setter, so printing the other layout needs
		/// a second instance.
		/// </summary>
		private _Kind Kind;

		public cPrintOutMgr(_Kind kind)
		{
			Kind = kind;
		}

		/// <summary>
		/// Replaces both the view model and the stored document; calling it without a document
		/// stores null.
		/// </summary>
		public void SetParam(PASESA_ViewModel src, PrintDocument pd = null)
		{
			this.PASESA_ViewModel = src;
			this.PrintDocument = pd;
		}

		/// <summary>
		/// Swaps only the view model and keeps any document from SetParam, so one manager can print
		/// successive records.
		/// </summary>
		public void SetData(PASESA_ViewModel src)
		{
			this.PASESA_ViewModel = src;
		}

		/// <summary>
		/// Draws the whole page in one pass with absolute coordinates. The StringFormat sf is
		/// reused, and its alignments are reset before each block, so moving a block means checking
		/// which alignment it inherits. Pixel page unit is set first because every coordinate below
		/// is already in device pixels.
		/// </summary>
		public void PrintOut(Graphics g, PrinterInfo.sDrawInfo2 dif2)
		{
			g.PageUnit = GraphicsUnit.Pixel;
			g.InterpolationMode = InterpolationMode.HighQualityBicubic;

			// Stays true unless a department or doctor name is present; a hospital name alone does
			// not clear it. It selects the compact header variant everywhere below, e.g. the title
			// underline at 10 instead of 19 units.
			bool flgNoneTitle = true;

			// Scaled line width with a one-pixel floor: LogPixelH 3 gives 0.6, which is raised to
			// 1.0, so thin lines still print on low-resolution targets.
			float penWidth = (float)(0.2 * dif2.LogPixelH);
			if (1.0f > penWidth)
			{
				penWidth = 1.0f;
			}

			
			Pen pen = new Pen(Brushes.Black, penWidth);

			StringFormat sf = new StringFormat();

			float fontSize = (float)(4 * dif2.LogPixelH);

			Font font = new Font("ＭＳ ゴシック", fontSize, GraphicsUnit.Pixel);

			// Outer frame offset 8,10 and sized 190 by 264 units; with LogPixelW = LogPixelH = 10
			// that is a 1900 by 2640 pixel box starting at (80,100).
			int marginL = (int)(8 * dif2.LogPixelW);
			int marginT = (int)(10 * dif2.LogPixelH);

			int width = (int)(190 * dif2.LogPixelW);
			int height = (int)(264 * dif2.LogPixelH);

			// Horizontal centre used for the centred header texts and for the Doctor section
			// headings.
			int centerX = marginL + (width / 2);

			// 外枠
			{
				g.DrawRectangle(pen, new Rectangle(marginL, marginT, width, height));
			}

			// 病院名
			int y = marginT + (int)(5 * dif2.LogPixelH);
			int x = centerX;
			sf.Alignment = StringAlignment.Center;
			sf.LineAlignment = StringAlignment.Center;
			string sz = "";
			// Hospital name is centred 5 units below the frame top; when it is empty nothing is
			// drawn and nothing below moves.
			if (0 != this.PASESA_ViewModel.HospitalName.Length)
			{
				Font ft = new Font(font, font.Style | FontStyle.Bold);
				g.DrawString(this.PASESA_ViewModel.HospitalName, ft, Brushes.Black, x, y, sf);
				ft.Dispose();
			}
			// 部署、医師名
			if ((0 != this.PASESA_ViewModel.DoctorName.Length) ||
				(0 != this.PASESA_ViewModel.DepartmentName.Length))
			{
				flgNoneTitle = false;

				fontSize = (float)(4 * dif2.LogPixelH);
				Font ft = new Font("ＭＳ ゴシック", fontSize, GraphicsUnit.Pixel);

				sz = string.Format("{0}{1}", this.PASESA_ViewModel.DepartmentName, this.PASESA_ViewModel.DoctorName);
				y = marginT + (int)(13.5 * dif2.LogPixelH);
				g.DrawString(sz, ft, Brushes.Black, x, y, sf);
				ft.Dispose();
			}

			// タイトル下線(左右)
			y = GetTitleLinePos(marginT, flgNoneTitle, dif2.LogPixelH);
			g.DrawLine(pen, new Point(marginL, y), new Point(marginL + width, y));

			sf.Alignment = StringAlignment.Near;
			sf.LineAlignment = StringAlignment.Center;

			// Title goes at the left and the timestamp is right-aligned (Far) on the same y, which
			// depends on the header variant.
			x = marginL + (int)(3 * dif2.LogPixelW);
			if (flgNoneTitle)
			{
				y = marginT + (int)(5 * dif2.LogPixelH);
			}
			else
			{
				y = marginT + (int)(13 * dif2.LogPixelH);
			}
			sz = "測定結果報告書";
			if (this.Kind == _Kind.Normal)
			{
				sz += "(受診者用)";
			}
			else
			{
				sz += "(医師用)";
			}
			g.DrawString(sz, font, Brushes.Black, x, y, sf);

			sf.Alignment = StringAlignment.Far;
			x = marginL + width - (int)(3 * dif2.LogPixelW);
			g.DrawString(this.PASESA_ViewModel.RealTime, font, Brushes.Black, x, y, sf);

			// タイトル装飾線
			penWidth = (float)(0.3 * dif2.LogPixelH);
			if(1.0f > penWidth)
			{
				penWidth = 1.0f;
			}
			Pen pen2 = new Pen(Color.FromArgb(65, 105, 225), penWidth);

			int left = marginL + (int)(57 * dif2.LogPixelW);
			int right = marginL + (int)(135 * dif2.LogPixelW);
			y = marginT + (int)(1 * dif2.LogPixelH);
			g.DrawLine(pen2, left, y, right, y);
			if (flgNoneTitle)
			{
				y = marginT + (int)(8 * dif2.LogPixelH);
			}
			else
			{
				y = marginT + (int)(17.5 * dif2.LogPixelH);
			}
			g.DrawLine(pen2, left, y, right, y);

			pen2.Dispose();

			sf.Alignment = StringAlignment.Near;

			// Patient block: six underlined lines at x = 105 units, marginFont apart. For Doctor
			// with a title line it starts 4 units lower with tighter spacing; with LogPixelH 10, y
			// goes from 250 to 290 and the step from 90 to 86.
			y = marginT + (int)(25 * dif2.LogPixelH);
			x = marginL + (int)(105 * dif2.LogPixelW);
			int marginFont = (int)(9 * dif2.LogPixelH);
			if (Kind == _Kind.Doctor)
			{
				if (!flgNoneTitle)
				{
					y += (int)(4 * dif2.LogPixelH);
					marginFont -= (int)(0.4 * dif2.LogPixelH);
				}
			}
			Font ft2 = new Font(font, font.Style | FontStyle.Underline);
			sz = string.Format("氏名：{0}様", this.PASESA_ViewModel.GetUserName);
			g.DrawString(sz, ft2, Brushes.Black, x, y, sf);
			y += marginFont;
			sz = string.Format("識別番号：{0}", this.PASESA_ViewModel.GetNO);
			g.DrawString(sz, ft2, Brushes.Black, x, y, sf);
			y += marginFont;
			sz = string.Format("ID：{0}", this.PASESA_ViewModel.GetID);
			g.DrawString(sz, ft2, Brushes.Black, x, y, sf);
			y += marginFont;
			sz = string.Format("年齢：{0}歳", this.PASESA_ViewModel.GetAgeString);
			g.DrawString(sz, ft2, Brushes.Black, x, y, sf);
			y += marginFont;
			sz = string.Format("性別：{0}性", this.PASESA_ViewModel.GetSex);
			g.DrawString(sz, ft2, Brushes.Black, x, y, sf);
			y += marginFont;
			sz = string.Format("測定日時：{0}", this.PASESA_ViewModel.InspectionTime);
			g.DrawString(sz, ft2, Brushes.Black, x, y, sf);
			ft2.Dispose();

			// BV  上
			int baseX = x;
			int baseY = y + (int)(7 * dif2.LogPixelH);

			width = (int)(40 * dif2.LogPixelW);
			height = (int)(28 * dif2.LogPixelH);

			// Cell top-left corners indexed [column, row]: column 2 is only the right edge, and
			// row 3 is the footer strip under the three value rows.
			Point[,] pt = new Point[3, 4];

			y = baseY;
			// Five horizontal rules: rows 0 to 2 are 28 units tall, then a 7-unit footer strip.
			// Only the first four Ys are cell tops; the fifth rule closes the strip. With height
			// 280 and LogPixelH 10 the rules sit at baseY, +280, +560, +840 and +910.
			for (int iY = 0; iY < 5; iY++)
			{
				if (4 > iY)
				{
					for (int iX = 0; iX < 3; iX++)
					{
						pt[iX, iY].Y = y;
					}
				}

				g.DrawLine(pen, baseX, y, baseX + width * 2, y);
				if (3 > iY)
				{
					y += height;
				}
				else
				{
					y += (int)(7 * dif2.LogPixelH);
				}
			}

			x = baseX;
			// Three vertical rules at 0, 40 and 80 units. The middle one stops at the bottom of
			// row 2 and the outer ones run 7 units further, so the footer strip is one merged
			// cell.
			for (int iX = 0; iX < 3; iX++)
			{
				for (int iY = 0; iY < 4; iY++)
				{
					pt[iX, iY].X = x;
				}
				{
					int yy = baseY + height * 3;
					if (1 != iX)
					{
						yy += (int)(7 * dif2.LogPixelH);
					}
					
					g.DrawLine(pen, x, baseY, x, yy);
				}
				x += width;
			}

			// 文字の垂直位置、水平位置
			int gainY = (int)(7 * dif2.LogPixelH);
			int gainX = width / 2;

			sf.LineAlignment = StringAlignment.Center;
			sf.Alignment = StringAlignment.Center;

			fontSize = (float)(6 * dif2.LogPixelH);
			Font ft_val = new Font("ＭＳ 明朝", fontSize, GraphicsUnit.Pixel);
			// Column 0 holds systolic, pulse and API; column 1 holds diastolic, vascular age and
			// AVI, in rows 0 to 2. The previous values and the labels use the same mapping, so all
			// three must stay in step.
			g.DrawString(this.PASESA_ViewModel.SystolicBloodPressureString, ft_val, Brushes.Black,
				pt[0, 0].X + gainX, pt[0, 0].Y + gainY, sf);
			g.DrawString(this.PASESA_ViewModel.DiastolicPressureString, ft_val, Brushes.Black,
				pt[1, 0].X + gainX, pt[1, 0].Y + gainY, sf);
			g.DrawString(this.PASESA_ViewModel.PulseString, ft_val, Brushes.Black,
				pt[0, 1].X + gainX, pt[0, 1].Y + gainY, sf);
			g.DrawString(this.PASESA_ViewModel.VascularAgeString, ft_val, Brushes.Black,
				pt[1, 1].X + gainX, pt[1, 1].Y + gainY, sf);
			g.DrawString(this.PASESA_ViewModel.ApiString, ft_val, Brushes.Black,
				pt[0, 2].X + gainX, pt[0, 2].Y + gainY, sf);
			g.DrawString(this.PASESA_ViewModel.AviString, ft_val, Brushes.Black,
				pt[1, 2].X + gainX, pt[1, 2].Y + gainY, sf);
			ft_val.Dispose();

			// 前回測定の値
			int gainY2 = (int)(14 * dif2.LogPixelH);
			int gainX2 = (int)(8 * dif2.LogPixelW);
			sf.Alignment = StringAlignment.Near;

			fontSize = (float)(4 * dif2.LogPixelH);
			Font ft_val2 = new Font("ＭＳ 明朝", fontSize, GraphicsUnit.Pixel);
			sz = string.Format("({0})  mmHg", this.PASESA_ViewModel.SystolicBloodPressurePrevString);
			g.DrawString(sz, ft_val2, Brushes.Black,
				pt[0, 0].X + gainX2, pt[0, 0].Y + gainY2, sf);
			sz = string.Format("({0})  mmHg", this.PASESA_ViewModel.DiastolicPressurePrevString);
			g.DrawString(sz, ft_val2, Brushes.Black,
				pt[1, 0].X + gainX2, pt[1, 0].Y + gainY2, sf);
			sz = string.Format("({0})  回/分", this.PASESA_ViewModel.PulsePrevString);
			g.DrawString(sz, ft_val2, Brushes.Black,
				pt[0, 1].X + gainX2, pt[0, 1].Y + gainY2, sf);
			sz = string.Format("({0})  歳", this.PASESA_ViewModel.VascularAgePrevString);
			g.DrawString(sz, ft_val2, Brushes.Black,
				pt[1, 1].X + gainX2, pt[1, 1].Y + gainY2, sf);
			sz = string.Format("({0})", this.PASESA_ViewModel.ApiPrevString);
			g.DrawString(sz, ft_val2, Brushes.Black,
				pt[0, 2].X + gainX2, pt[0, 2].Y + gainY2, sf);
			sz = string.Format("({0})", this.PASESA_ViewModel.AviPrevString);
			g.DrawString(sz, ft_val2, Brushes.Black,
				pt[1, 2].X + gainX2, pt[1, 2].Y + gainY2, sf);
			ft_val2.Dispose();

			// サブステ部
			int subWidth = (int)(38 * dif2.LogPixelW);
			int subHeight = (int)(8 * dif2.LogPixelH);

			int gainY3 = (int)(18 * dif2.LogPixelH);
			int gainX3 = (int)(1 * dif2.LogPixelW);

			// szSub, colSub, sign and colSign are indexed [column, row] like pt. In the loop
			// below, iY is the column (0..1) and iX the row (0..2), so entry [iY, iX] pairs with
			// cell pt[iY, iX].
			string[,] szSub = {
				{ "最高血圧", "脈拍", "ＡＰＩ" },
				{ "最低血圧", "血管年齢", "ＡＶＩ" }
			};
			Color[,] colSub = {
				{ Color.FromArgb(100, 180, 255), Color.FromArgb(100, 180, 255), Color.FromArgb(100, 180, 255) },
				{ Color.FromArgb(100, 180, 255), Color.PaleTurquoise, Color.FromArgb(100, 180, 255) }
			};

			String[,] sign = {
				{ "△", "〇", "■" },
				{ "▼", "","◇" }
			};

			// Sign colours come from the view model's trendOutput; the vascular age cell has an
			// empty sign and a fixed colour.
			Color[,] colSign = {
				{ this.PASESA_ViewModel.trendOutput.colorSystolicBloodPressure,
				  this.PASESA_ViewModel.trendOutput.colorPulse,
				  this.PASESA_ViewModel.trendOutput.colorAPI },
				{ this.PASESA_ViewModel.trendOutput.colorDiastolicPressure,
				  Color.PaleTurquoise,
				  this.PASESA_ViewModel.trendOutput.colorAVI }
			};

			Font ftSign = new Font(font, font.Style | FontStyle.Bold);

			for (int iX = 0; iX < 3; iX++)
			{
				for (int iY = 0; iY < 2; iY++)
				{
					SolidBrush br = new SolidBrush(colSub[iY, iX]);
					SolidBrush br2 = new SolidBrush(Color.Black);

					RectangleF rc = new RectangleF(pt[iY, iX].X + gainX3,
						pt[iY, iX].Y + gainY3, subWidth, subHeight);
					g.FillRectangle(br, rc);

					g.DrawString(szSub[iY, iX], ftSign, br2, pt[iY, iX].X + gainX3 + (1 * dif2.LogPixelW),
						pt[iY, iX].Y + gainY3 + (4 * dif2.LogPixelH), sf);

					// Trend signs are drawn only in the Normal layout, 33 units into the bar and
					// in the trend colour.
					if (this.Kind == _Kind.Normal)
					{
						SolidBrush brSign = new SolidBrush(colSign[iY, iX]);

						g.DrawString(sign[iY, iX], font, brSign, pt[iY, iX].X + gainX3 + ((33) * dif2.LogPixelW),
							pt[iY, iX].Y + gainY3 + ((4) * dif2.LogPixelH), sf);

						brSign.Dispose();
					}

					br.Dispose();
					br2.Dispose();
				}
			}
			ftSign.Dispose();

			// 前回測定日時
			sf.Alignment = StringAlignment.Center;
			sf.LineAlignment = StringAlignment.Center;
			sz = string.Format("前回測定日時：({0})", this.PASESA_ViewModel.InspectionTimePrev);

			x = baseX + width;
			y = pt[0, 3].Y + (int)(3.5 * dif2.LogPixelH);
			g.DrawString(sz, font, Brushes.Black, x, y, sf);

			// Near line alignment makes the note's top start at the strip's bottom edge.
			sf.Alignment = StringAlignment.Center;
			sf.LineAlignment = StringAlignment.Near;

			x = baseX + width;
			y = pt[0, 3].Y + (int)(7 * dif2.LogPixelH);
			fontSize = (float)(3 * dif2.LogPixelH);
			var font2 = new Font("ＭＳ ゴシック", fontSize, GraphicsUnit.Pixel);
			g.DrawString("※カッコ内は前回測定結果です※", font2, Brushes.Black, x, y, sf);
			font2.Dispose();
			font2 = null;

			// 受診者用
			sf.Alignment = StringAlignment.Near;
			sf.LineAlignment = StringAlignment.Near;
			// Printed in both layouts, but at different positions and with different alignments.
			const string deviceId = "version:  1.0.0.0  device id:  PASESA3";

			if (Kind == _Kind.Normal)
			{
				// 出典
				x = marginL + (int)(30 * dif2.LogPixelW);
				y = marginT + (int)(178 * dif2.LogPixelH);
				sz = "JSH2019高血圧治療ガイドラインより作図";
				g.DrawString(sz, font, Brushes.Black, x, y, sf);

				// 区切り線
				left = marginL + (int)(20 * dif2.LogPixelW);
				right = marginL + (int)(173 * dif2.LogPixelW);
				var pen3 = new Pen(Brushes.Gray, penWidth);
				if (flgNoneTitle)
				{
					y = marginT + (int)(181 * dif2.LogPixelH);
				}
				else
				{
					y = marginT + (int)(182 * dif2.LogPixelH);
				}
				g.DrawLine(pen3, left, y, right, y);
				if (flgNoneTitle)
				{
					y = marginT + (int)(257 * dif2.LogPixelH);
				}
				else
				{
					y = marginT + (int)(258 * dif2.LogPixelH);
				}
				g.DrawLine(pen3, left, y, right, y);
				pen3.Dispose();

				// ２番目の行
				fontSize = (float)(3 * dif2.LogPixelH);
				var font3 = new Font("ＭＳ ゴシック", fontSize, GraphicsUnit.Pixel);
				x = marginL + (int)(131 * dif2.LogPixelW);
				y = marginT + (int)(254 * dif2.LogPixelH);
				sz = "株式会社サンプル医療 Example Medical Ltd.";
				g.DrawString(sz, font3, Brushes.Black, x, y, sf);
				x = marginL + (int)(126 * dif2.LogPixelW);
				y = marginT + (int)(261 * dif2.LogPixelH);
				sz = deviceId;
				g.DrawString(sz, font3, Brushes.Black, x, y, sf);
				font3.Dispose();

				// トレンド制御
				Bitmap bmp = new Bitmap(@"C:\PASESA3\Trend.png");

				x = marginL + (int)(15 * dif2.LogPixelW);
				// The chart height shrinks when there is a title line, so it ends at 82 or 87
				// units.
				if (flgNoneTitle)
				{
					y = marginT + (int)(12 * dif2.LogPixelH);
					height = (int) (70 * dif2.LogPixelH);
				}
				else
				{
					y = marginT + (int)(20 * dif2.LogPixelH);
					height = (int)(67 * dif2.LogPixelH);
				}
				width = (int)(80 * dif2.LogPixelW);

				Rectangle rcSrc = new Rectangle(0, 0, bmp.Width, bmp.Height);
				Rectangle rcDst = new Rectangle(x, y, width, height);
				g.DrawImage(bmp, rcDst, rcSrc, GraphicsUnit.Pixel);
				bmp.Dispose();
				bmp = null;

				// 血圧分布
				bmp = new Bitmap(@"C:\PASESA3\BPlevel.png");
				x = marginL + (int)(6 * dif2.LogPixelW);
				if (flgNoneTitle)
				{
					y = marginT + (int)(87 * dif2.LogPixelH);
					height = (int)(88 * dif2.LogPixelH);
				}
				else
				{
					y = marginT + (int)(93 * dif2.LogPixelH);
					height = (int)(82 * dif2.LogPixelH);
				}
				width = (int)(77 * dif2.LogPixelW);

				rcSrc = new Rectangle(0, 0, bmp.Width, bmp.Height);
				rcDst = new Rectangle(x, y, width, height);
				g.DrawImage(bmp, rcDst, rcSrc, GraphicsUnit.Pixel);
				bmp.Dispose();
				bmp = null;

				// API分布図
				bmp = new Bitmap(@"C:\PASESA3\APIlevel.png");
				x = marginL + (int)(8 * dif2.LogPixelW);
				y = marginT + (int)(184 * dif2.LogPixelH);
				width = (int)(80 * dif2.LogPixelW);
				height = (int)(67 * dif2.LogPixelH);
				rcSrc = new Rectangle(0, 0, bmp.Width, bmp.Height);
				rcDst = new Rectangle(x, y, width, height);
				g.DrawImage(bmp, rcDst, rcSrc, GraphicsUnit.Pixel);
				bmp.Dispose();
				bmp = null;

				// AVI分布図
				bmp = new Bitmap(@"C:\PASESA3\AVIlevel.png");
				x = marginL + (int)(101 * dif2.LogPixelW);
				rcSrc = new Rectangle(0, 0, bmp.Width, bmp.Height);
				rcDst = new Rectangle(x, y, width, height);
				g.DrawImage(bmp, rcDst, rcSrc, GraphicsUnit.Pixel);
				bmp.Dispose();
				bmp = null;
			}
			else // Kind == _Kind.Doctor
			{
				// Section headings are centred on centerX, with their tops just below the title
				// rule.
				sf.Alignment = StringAlignment.Center;
				sf.LineAlignment = StringAlignment.Near;
				y = GetTitleLinePos(marginT, flgNoneTitle, dif2.LogPixelH);
				// フォントサイズ４→３が確認されない不具合対応
				y += (int)(1 * dif2.LogPixelH);
				
				x = centerX;
				// ２行装飾
				Font ft3 = new Font(font, font.Style | FontStyle.Bold);
				sz = "〈〈脈波図〉〉";
				g.DrawString(sz, ft3, Brushes.Black, x, y, sf);

				// The measured heading height sets the length of the decoration strokes, so they
				// match the text height.
				Size size = TextRenderer.MeasureText(g, sz, ft3);
				float h = size.Height;

				// Two stroke groups at 1 and 111 units, each 81 units wide (30 strokes at 2.7),
				// flank the centred heading.
				x = marginL + (int)(1 * dif2.LogPixelW);
				DecorationLine(g, dif2, new Point(x, y), h);

				x = marginL + (int)(111 * dif2.LogPixelW);
				DecorationLine(g, dif2, new Point(x, y), h);

				// 区切り線
				left = marginL + (int)(20 * dif2.LogPixelW);
				right = marginL + (int)(173 * dif2.LogPixelW);
				var pen3 = new Pen(Brushes.Gray, penWidth);
				if (flgNoneTitle)
				{
					y = marginT + (int)(186 * dif2.LogPixelH);
				}
				else
				{
					y = marginT + (int)(187 * dif2.LogPixelH);
				}
				// The second heading starts 1 unit below this separator.
				g.DrawLine(pen3, left, y, right, y);
				y += (int)(1 * dif2.LogPixelH);

				// ２行装飾
				x = centerX;
				sz = "〈〈血管指標〉〉";
				g.DrawString(sz, ft3, Brushes.Black, x, y, sf);
				x = marginL + (int)(1 * dif2.LogPixelW);
				DecorationLine(g, dif2, new Point(x, y), h);
				x = marginL + (int)(111 * dif2.LogPixelW);
				DecorationLine(g, dif2, new Point(x, y), h);

				// 区切り線
				if (flgNoneTitle)
				{
					y = marginT + (int)(255 * dif2.LogPixelH);
				}
				else
				{
					y = marginT + (int)(256 * dif2.LogPixelH);
				}
				g.DrawLine(pen3, left, y, right, y);

				pen3.Dispose();
				ft3.Dispose();

				// 連係、写真
				sf.LineAlignment = StringAlignment.Far;
				sf.Alignment = StringAlignment.Center;
				int BvWidth = marginL + (int)(50 * dif2.LogPixelW);

				Bitmap bmp = new Bitmap(@"C:\PASESA3\Main.png");
				
				// All three images share this x and area; CalcDrawArea centres each one inside it.
				// pixelOffsetPoint and pixelOffsetSize are overwritten by each call.
				x = marginL + (int)(2 * dif2.LogPixelW);
				if (flgNoneTitle)
				{
					y = marginT + (int)(24 * dif2.LogPixelH);
					height = (int)(47 * dif2.LogPixelH);
				}
				else
				{
					y = marginT + (int)(32 * dif2.LogPixelH);
					height = (int)(46 * dif2.LogPixelH);
				}
				width = (int)(95 * dif2.LogPixelW);

				Point pixelOffsetPoint = new Point();
				Size pixelOffsetSize = new Size();
				Size areaSize = new Size(width, height);
				CalcDrawArea(areaSize, new Size(bmp.Width, bmp.Height), ref pixelOffsetPoint, ref pixelOffsetSize);
				Rectangle rcSrc = new Rectangle(0, 0, bmp.Width, bmp.Height);
				Rectangle rcDst = new Rectangle(x + pixelOffsetPoint.X, y + pixelOffsetPoint.Y, pixelOffsetSize.Width, pixelOffsetSize.Height);
				g.DrawImage(bmp, rcDst, rcSrc, GraphicsUnit.Pixel);
				bmp.Dispose();
				bmp = null;

				g.DrawString("脈波振幅グラフ", font, Brushes.Black, BvWidth, y, sf);

				bmp = new Bitmap(@"C:\PASESA3\Speed.png");
				if (flgNoneTitle)
				{
					y = marginT + (int)(79 * dif2.LogPixelH);
				}
				else
				{
					y = marginT + (int)(86 * dif2.LogPixelH);
				}
				CalcDrawArea(new Size(width, height), new Size(bmp.Width, bmp.Height), ref pixelOffsetPoint, ref pixelOffsetSize);
				rcSrc = new Rectangle(0, 0, bmp.Width, bmp.Height);
				rcDst = new Rectangle(x + pixelOffsetPoint.X, y + pixelOffsetPoint.Y, pixelOffsetSize.Width, pixelOffsetSize.Height);
				g.DrawImage(bmp, rcDst, rcSrc, GraphicsUnit.Pixel);
				bmp.Dispose();
				bmp = null;

				g.DrawString("速度脈波振幅グラフ", font, Brushes.Black, BvWidth, y, sf);

				bmp = new Bitmap(@"C:\PASESA3\Wave.png");
				if (flgNoneTitle)
				{
					y = marginT + (int)(134 * dif2.LogPixelH);
				}
				else
				{
					y = marginT + (int)(139 * dif2.LogPixelH);
				}
				CalcDrawArea(new Size(width, height), new Size(bmp.Width, bmp.Height), ref pixelOffsetPoint, ref pixelOffsetSize);
				rcSrc = new Rectangle(0, 0, bmp.Width, bmp.Height);
				rcDst = new Rectangle(x + pixelOffsetPoint.X, y + pixelOffsetPoint.Y, pixelOffsetSize.Width, pixelOffsetSize.Height);
				g.DrawImage(bmp, rcDst, rcSrc, GraphicsUnit.Pixel);
				bmp.Dispose();
				bmp = null;
				
				g.DrawString("脈波グラフ", font, Brushes.Black, BvWidth, y, sf);

				// API分布図
				bmp = new Bitmap(@"C:\PASESA3\APIlevel.png");
				x = marginL + (int)(8 * dif2.LogPixelW);
				// The API and AVI charts end at 250 units, where the explanatory text line begins.
				y = marginT + (int)(195 * dif2.LogPixelH);
				width = (int)(80 * dif2.LogPixelW);
				height = (int)(55 * dif2.LogPixelH);
				rcSrc = new Rectangle(0, 0, bmp.Width, bmp.Height);
				Rectangle rcDst2 = new Rectangle(x, y, width, height);
				g.DrawImage(bmp, rcDst2, rcSrc, GraphicsUnit.Pixel);
				bmp.Dispose();
				bmp = null;

				// AVI分布図
				bmp = new Bitmap(@"C:\PASESA3\AVIlevel.png");
				x = marginL + (int)(101 * dif2.LogPixelW);
				rcSrc = new Rectangle(0, 0, bmp.Width, bmp.Height);
				Rectangle rcDst3 = new Rectangle(x, y, width, height);
				g.DrawImage(bmp, rcDst3, rcSrc, GraphicsUnit.Pixel);

				// テキスト
				y = marginT + (int)(250 * dif2.LogPixelH);
				x = marginL + (int)(14 * dif2.LogPixelW);
				fontSize = (float)(3 * dif2.LogPixelH);
				Font ft4 = new Font("ＭＳ ゴシック", fontSize, GraphicsUnit.Pixel);
				sz = "指標ＡＶＩ、ＡＰＩの解説は右記のＷＥＢサイトにあります。 株式会社サンプル医療";
				g.DrawString(sz, ft4, Brushes.Black, x, y);
				// The measured sentence width places the underlined address 2 units after the
				// sentence.
				size = TextRenderer.MeasureText(g, sz, ft4);

				var font5 = new Font("ＭＳ 明朝", fontSize, FontStyle.Underline, GraphicsUnit.Pixel);
				g.DrawString("http://www.example-medical.example/", font5, Brushes.Black, x + size.Width + (int)(2 * dif2.LogPixelW), y);
				font5.Dispose();

				// sf is still Center/Far from the caption block, so x = 155 units is the text's
				// centre and y = 262 its bottom.
				x = marginL + (int)(155 * dif2.LogPixelW);
				y = marginT + (int)(262 * dif2.LogPixelH);
				sz = deviceId;
				g.DrawString(sz, ft4, Brushes.Black, x, y, sf);
				ft4.Dispose();

				// BMP解放
				bmp.Dispose();
				bmp = null;
			}

			// Shared objects created at the start are released here, after both branches.
			font.Dispose();
			pen.Dispose();
			sf.Dispose();
		}

		/// <summary>
		/// Draws 30 vertical strokes, each h pixels long, starting at st and spaced 2.7 × LogPixelW
		/// apart. The pen width follows LogPixelW with a one-pixel floor; with LogPixelW 10 the
		/// strokes fall at x, x+27, up to x+783.
		/// </summary>
		private void DecorationLine(Graphics g, PrinterInfo.sDrawInfo2 dif2, Point st, float h)
		{
			float penWidth = (float)(0.2 * dif2.LogPixelW);
			if (1.0f > penWidth)
			{
				penWidth = 1.0f;
			}

			Pen pen = new Pen(Color.Black, penWidth);

			float x = st.X;
			float y = st.Y;
			float tateH = st.Y + h;
			float interval = (float)(2.70f * dif2.LogPixelW);
			for (int i = 0; i < 30; i++)
			{
				g.DrawLine(pen, x, y, x, tateH);
				x += interval;
			}

			pen.Dispose();
		}

		/// <summary>
		/// Picks the fit axis from the source's orientation alone: landscape sources fit the area's
		/// width, portrait or square sources fit its height, and the result is centred along the
		/// other axis through the ref parameters. A 1000x200 source in a 950x460 area gives zoom
		/// 0.95, size 950x190 and location (0,135). A 200x400 source gives zoom 1.15, size 230x460
		/// and location (245,0).
		/// </summary>
		private void CalcDrawArea(Size area, Size src,
			ref Point location, ref Size dst)
		{
			float zoom = 0;

			if (src.Width > src.Height)
			{
				zoom = (float)area.Width / (float)(src.Width);
				dst.Width = area.Width;
				dst.Height = (int)(src.Height * zoom);
				location.X = 0;
				location.Y = area.Height / 2 - (int)(src.Height * zoom / 2);
			}
			else
			{
				zoom = (float)area.Height / (float)(src.Height);
				dst.Width = (int)(src.Width * zoom);
				dst.Height = area.Height;
				location.X = area.Width / 2 - (int)(src.Width * zoom / 2);
				location.Y = 0;
			}
		}

		/// <summary>
		/// Returns the title rule's y: 10 units below marginT with no doctor or department line,
		/// otherwise 19; with marginT 100 and LogPixelH 10 that is 200 or 290.
		/// </summary>
		private int GetTitleLinePos(int marginT, bool flgNoneTitle, double LogPixelH)
		{
			int titleLineT;
			if (flgNoneTitle)
			{
				titleLineT = marginT + (int)(10 * LogPixelH);
			}
			else
			{
				titleLineT = marginT + (int)(19 * LogPixelH);
			}

			return titleLineT;
		}
	}
}
