using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace _52Pickup
{
	/// <summary>
	/// Controls the drawing of the score list on the flash.
	/// </summary>
	class DrawScoreBoard
	{
		#region Constants
		private const int m_fontHeaderSize = 14;
		private const GraphicsUnit m_fontHeaderUnit = GraphicsUnit.Pixel;

		private const int m_fontRowSize = 10;
		private const GraphicsUnit m_fontRowUnit = GraphicsUnit.Pixel;

		private const int m_headerHeight = 20;

		private const int m_rowHeight = 14;
		#endregion Constants

		#region Constructors
		/// <summary>
		/// Don't instantiate this class -- use the static Draw method.
		/// </summary>
		public DrawScoreBoard() {}
		#endregion Constructors

		#region Static Methods
		/// <summary>
		/// Used to draw the scoreboard.  Call from MenuForm's OnPaint event.
		/// </summary>
		/// <param name="p_sb">A loaded ScoreBoard object.</param>
		/// <param name="p_g">A graphics object for drawing.</param>
		public static void Draw( ScoreBoard p_sb, Graphics p_g )
		{
			// The font and brushes are created on every paint call and disposed at its end.
			Font fontRow = new Font("arial", 11, FontStyle.Bold, GraphicsUnit.Point);

			SolidBrush whiteBrush = new SolidBrush(Color.White);
			SolidBrush yellowBrush = new SolidBrush(Color.Yellow);

			// This setting stays on the caller's Graphics after Draw returns.
			p_g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

			Hashtable[] htBoardRows = p_sb.boardRows;

			System.Collections.IEnumerator en = htBoardRows.GetEnumerator();
			int pos = 0;
			// Init fills every slot, so all MaxRank rows are drawn, empty ones included. Rows are
			// 26 px apart starting at y = 80, so row 0 is at y 80 and row 9 at y 314.
			while(en.MoveNext())
			{
				if (en.Current != null)
				{
					// Columns start at fixed x positions: rank 165, nickname 188, location 385,
					// score 572 (yellow), seed 600.
					p_g.DrawString(Convert.ToString(pos+1), fontRow, whiteBrush, new Rectangle(165, ((pos*26)+80), 30, 18));
					p_g.DrawString((string)((Hashtable)(en.Current))["nickname"], fontRow, whiteBrush, new Rectangle(188, ((pos*26)+80), 186, 18));
					p_g.DrawString((string)((Hashtable)(en.Current))["location"], fontRow, whiteBrush, new Rectangle(385, ((pos*26)+80), 186, 18));
					p_g.DrawString((string)((Hashtable)(en.Current))["score"], fontRow, yellowBrush, new Rectangle(572, ((pos*26)+80), 37, 18));
					p_g.DrawString((string)((Hashtable)(en.Current))["seed"], fontRow, whiteBrush, new Rectangle(600, ((pos*26)+80), 89, 18));
					pos++;
				}
			}
			fontRow.Dispose();
			whiteBrush.Dispose();
			yellowBrush.Dispose();
		}

		/// <summary>
		/// Determine which row, if any, the given coordinates "hit."
		/// Used for the mouse click events.
		/// </summary>
		/// <returns>Zero-based currently displayed row.</returns>
		public static int RowHit( int p_x, int p_y )
		{
			return(0);
		}
		#endregion Static Methods
	}
}
