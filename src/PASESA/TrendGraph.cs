/*
 * Holds seven rectangles, one per named trend area, as read/write properties; the constructor sets
 * each one to an empty rectangle at the origin.
 */
using System.Drawing;

namespace PASESA
{
	public class TrendGraph
	{
		private RectangleF rectFSBP;
		private RectangleF rectFDBP;
		private RectangleF rectFPP;
		private RectangleF rectFHBR;
		private RectangleF rectFAVR;
		private RectangleF rectFACR;
		private RectangleF rectFABV;

		#region プロパティ
		/// <summary>
		/// RectangleF is a struct, so each property returns a copy. To change an area, assign a
		/// whole new rectangle, because setting a member such as RectFSBP.Width through the
		/// property does not compile.
		/// </summary>
		public RectangleF RectFSBP
		{
			get{return rectFSBP;}
			set{rectFSBP = value;}
		}
		public RectangleF RectFDBP
		{
			get{return rectFDBP;}
			set{rectFDBP = value;}
		}
		public RectangleF RectFPP
		{
			get{return rectFPP;}
			set{rectFPP = value;}
		}
		public RectangleF RectFHBR
		{
			get{return rectFHBR;}
			set{rectFHBR = value;}
		}
		public RectangleF RectFAVR
		{
			get{return rectFAVR;}
			set{rectFAVR = value;}
		}
		public RectangleF RectFACR
		{
			get{return rectFACR;}
			set{rectFACR = value;}
		}
		public RectangleF RectFABV
		{		
			get{return rectFABV;}
			set{rectFABV = value;}
		}

		#endregion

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
}
