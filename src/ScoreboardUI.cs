/*
 * Owner-draws a WinForms ListBox as a score table. Each list item is just its row number, and the
 * DrawItem handler Event looks up the matching Hashtable row. It draws a right-aligned place
 * number followed by one cell per named column. Rows come either from a ScoreBoard's boardRows or
 * from a bare array, and setScoreboard swaps in new rows later by refilling the list.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace _52Pickup
{
	// -----------------------------------------------------------------------
	internal class ScoreboardUI
	{
		public void	setScoreboard( ref ScoreBoard p_pSB )
		{
			m_pSb = p_pSB;
			boardRows = m_pSb.boardRows;
			// Clearing before reloading keeps the item count equal to boardRows.Length. The
			// ListBox must already be set by a constructor.
			m_pListBox.Items.Clear();

			LoadScoresToListBox();
		}
		//---------------------------------------------------------------
		public void	setScoreboard( Hashtable[] p_boardRows )
		{
			m_pSb = null;
			boardRows = p_boardRows;
			m_pListBox.Items.Clear();

			LoadScoresToListBox();
		}
		//---------------------------------------------------------------
		public ScoreboardUI(
			Hashtable[] p_boardRows, 
			ref ListBox		p_listBox, 
			Font			p_font, 
			Brush[]		p_brushes, 
			string[]		p_columnNames, 
			int[]			p_columnWidths )
		{
			m_pSb = null;
			boardRows = p_boardRows;
			Setup( ref p_listBox, p_font, p_brushes, p_columnNames, p_columnWidths );
		}
		//---------------------------------------------------------------
		public ScoreboardUI(
			ref ScoreBoard		p_sb, 
			ref ListBox		p_listBox, 
			Font			p_font, 
			Brush[]		p_brushes, 
			string[]		p_columnNames, 
			int[]			p_columnWidths )
		{
			m_pSb = p_sb;
			boardRows = p_sb.boardRows;
			Setup( ref p_listBox, p_font, p_brushes, p_columnNames, p_columnWidths );
		}
		//---------------------------------------------------------------
		public enum brushTypes
		{
			/// <summary>
			/// These are positions in the caller's brush array, which must hold BRUSH_COUNT (4)
			/// brushes in this order.
			/// </summary>
			TEXT = 0,
			SELECTED_HILIGHT,
			SCORE_TEXT,
			PLAIN_BACKGROUND,
			BRUSH_COUNT,
		}
		//---------------------------------------------------------------
		private void Setup(
			ref ListBox		p_listBox, 
			Font			p_font, 
			Brush[]		p_brushes, 
			string[]		p_columnNames, 
			int[]			p_columnWidths )
		{
			m_pListBox		= p_listBox;
			m_font			= p_font;
			m_brushes		= p_brushes;
			m_columnNames	= p_columnNames;
			m_columnWidths	= p_columnWidths;
			m_numColumns = p_columnWidths.Length;
			m_colItemBounds = new Rectangle[m_numColumns];
			// Rows are 1.5 times the font height, so a 20-pixel font gives 30-pixel items.
			// SetColumnItemBounds reads this height, so it is set first.
			p_listBox.ItemHeight = (int)(m_font.Height * 1.5);

			LoadScoresToListBox();
			SetColumnItemBounds();
		}
		//---------------------------------------------------------------
		private void LoadScoresToListBox()
		{
			for( int i = 0; i < boardRows.Length; ++i )
			{
				// Each item is only its row index; the text is fetched from boardRows when the
				// item is drawn.
				m_pListBox.Items.Add( i );
			}
		}
		//---------------------------------------------------------------
		private void SetColumnItemBounds()
		{
			int startX = 0;
			for( int i = 0; i < m_numColumns; ++i )
			{
				// Columns sit side by side from X 0, so widths 40, 120 and 60 give X 0, 40 and
				// 160. When drawn they are shifted by the item bounds and the place column.
				m_colItemBounds[i].X = startX;
				m_colItemBounds[i].Y = 0;
				m_colItemBounds[i].Width = m_columnWidths[i];
				m_colItemBounds[i].Height = m_pListBox.ItemHeight;
				startX += m_columnWidths[i];
			}
		}
		//---------------------------------------------------------------
		public void Event( object sender, DrawItemEventArgs args )
		{
			// an item has been selected for drawing
			args.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

			Brush rBackBrush	 = m_brushes[(int)brushTypes.PLAIN_BACKGROUND];

			// Draw the background of the ListBox control for each item.
			args.DrawBackground();

			// Check to see if the item is selected
			if ((args.State & DrawItemState.Selected) == DrawItemState.Selected )
			{
				// A selected item swaps the plain background brush for the highlight brush.
				rBackBrush = m_brushes[(int)brushTypes.SELECTED_HILIGHT];
			}

			// index cannot be bigger than boardRows.Length
			if( args.Index >= boardRows.Length )
				return;
			
			StringFormat format = new StringFormat();

			// The width of "100" reserves room for place numbers up to three digits, and every
			// column is shifted right by it.
			int offsetPlace = TextRenderer.MeasureText( "100", m_font ).Width;

			// Copies a strip of the parent's background image behind the item, so the parent must
			// have a BackgroundImage. The source Y shifts by Index % 10, so rows 0 and 10 sample
			// the same strip.
			args.Graphics.DrawImage( 
				m_pListBox.Parent.BackgroundImage,
				args.Bounds, 
				new Rectangle(30, 310 + args.Index % 10, args.Bounds.Width, args.Bounds.Height),
				GraphicsUnit.Pixel
				);
				
			args.Graphics.FillRectangle(
				rBackBrush, 
				args.Bounds );		

			// setup column place format
			format.Alignment = StringAlignment.Far;

			// draw column Place
			args.Graphics.DrawString(	
				Convert.ToString(args.Index + 1 ),
				m_font,
				m_brushes[(int)brushTypes.TEXT],
				new Rectangle( 
					args.Bounds.X, 
					args.Bounds.Y + 4,
					offsetPlace,
					args.Bounds.Height - 4 ),
				format );
			format.Dispose();


			// draw other columns w.o. place
			for(int i = 0; i < m_numColumns; ++i )
			{
				if( boardRows[args.Index].ContainsKey(m_columnNames[i] ) )
				{
					// A row without a column's key leaves that cell blank. Values are cast to
					// string, so they must be strings, and only the score column uses the
					// SCORE_TEXT brush.
					if( m_columnNames[i] == "score" )
					{
						args.Graphics.DrawString(	
							(string)boardRows[args.Index][m_columnNames[i]],
							m_font,
							m_brushes[(int)brushTypes.SCORE_TEXT],
							new Rectangle( 
								m_colItemBounds[i].X + args.Bounds.X + offsetPlace, 
								m_colItemBounds[i].Y + args.Bounds.Y + 4,
								m_colItemBounds[i].Width,
								m_colItemBounds[i].Height - 4 ) );
					}
					else
						args.Graphics.DrawString(	
							(string)boardRows[args.Index][m_columnNames[i]],
							m_font,
							m_brushes[(int)brushTypes.TEXT],
							new Rectangle( 
								m_colItemBounds[i].X + args.Bounds.X + offsetPlace, 
								m_colItemBounds[i].Y + args.Bounds.Y + 4,
								m_colItemBounds[i].Width,
								m_colItemBounds[i].Height - 4 ) );
				}
			}
		}
		
		//---------------------------------------------------------------

		// -----------------------------------------------------------------------
		
		private ScoreBoard		m_pSb;
		private Font			m_font;
		private Brush[]			m_brushes;
		private string[]		m_columnNames;
		private int[]			m_columnWidths;
		private ListBox	m_pListBox;
		private Rectangle[]		m_colItemBounds;
		private int				m_numColumns;
		Hashtable[]				boardRows;

	}
}
