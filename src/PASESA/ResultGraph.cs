/*
 * Holds the values for one result graph: two positions, two pressures, wave and pressure point
 * arrays and a line height, all read and written through plain properties.
 */
using System.Drawing;

namespace PASESA
{
	public class ResultGraph 
	{
		private float posMax;
		private float posMin;
		private int maxPress;
		private int minPress;
		private PointF[] pointWave;
		private PointF[] pointPress;
		private float lineY;

		#region プロパティ

		public float PosMax
		{
			get{return posMax;}
			set{posMax = value;}
		}
		public float PosMin
		{
			get{return posMin;}
			set{posMin = value;}
		}
		public int MaxPress
		{
			get{return maxPress;}
			set{maxPress = value;}
		}
		public int MinPress
		{
			get{return minPress;}
			set{minPress = value;}
		}
		public PointF[] PointWave
		{
			get{return pointWave;}
			set{pointWave = value;}
		}
		/// <summary>
		/// Array.Resize keeps the points below cnt, fills any new slots with (0, 0), creates the
		/// array when it is null and throws for a negative cnt.
		/// </summary>
		public void ResizePointWave(int cnt)
		{
			System.Array.Resize(ref pointWave, cnt);
		}

		public PointF[] PointPress
		{
			get{return pointPress;}
			set{pointPress = value;}
		}
		public void ResizePointPress(int cnt)
		{
			System.Array.Resize(ref pointPress, cnt);
		}

		public float LineY
		{
			get{return lineY;}
			set{lineY=value;}
		}
		#endregion

		public ResultGraph()
		{
			// Until they are set, PosMax starts below PosMin, at -99999 against 99999.
			posMax = -99999;
			posMin = 99999;
		}

	}
}
