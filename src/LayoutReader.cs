/*
 * Turns a layout text or a point list into card positions held in one fixed 500-slot array. For
 * text, FillPointArray splits it into tokens, expands each ROW, COL, PLACE or BOX command into
 * consecutive points, then fills leftover slots with random coordinates. PrescribedPoints reports
 * how many leading slots the layout set, raised to at least 52. GetAllPoints and the enumerator
 * both expose this same array, filler slots included.
 */
using System;
using System.Collections;
using System.Drawing;

namespace _52Pickup
{
	/// <summary>
	/// Summary description for LayoutReader.
	/// </summary>
	/// 
	public class LayoutReader : IEnumerable
	{
		private int m_iPrescribedPoints;
		private const int MAX_POINT_ARRAY_SIZE = 500;
		private string m_strLayout;
		/// <summary>
		/// Every command writes straight into this array, so a layout making more than 500 points
		/// fails with an index error that surfaces as a FormatException.
		/// </summary>
		private Point[] m_ptPoints = new Point[MAX_POINT_ARRAY_SIZE];
		private Random m_random;

		public LayoutReader(string p_strLayout, Random p_random)
		{
			m_random = p_random;
			m_strLayout = p_strLayout;
			FillPointArray();
		}

		/// <summary>
		/// Copies the points into the front of the array and sets the count to its full 500 slots;
		/// no parsing or filler runs, so m_random stays null.
		/// </summary>
		public LayoutReader(Point[] p_ptPoints)
		{
			m_strLayout = "";
			p_ptPoints.CopyTo(m_ptPoints, 0);
			m_iPrescribedPoints = m_ptPoints.Length;
		}


		private class LayoutReaderEnumerator : System.Collections.IEnumerator
		{
			private int m_iCurPoint; // update state
			private Point[] m_ptPoints;

			#region Implement IEnumerator

			object IEnumerator.Current
			{
				get
				{
					return CurrentLayoutPosition();
				}
			}

			void IEnumerator.Reset()
			{
				ResetLayoutPosition();
			}

			bool IEnumerator.MoveNext()
			{
				return MoveNextLayoutPosition();
			}

			#endregion

			public LayoutReaderEnumerator(ref Point[] p_ptPoints)
			{
				m_ptPoints = p_ptPoints;
				ResetLayoutPosition();
			}

			public Point CurrentLayoutPosition()
			{
				return m_ptPoints[ m_iCurPoint ];
			}

			public void ResetLayoutPosition()
			{
				// position before the first point
				m_iCurPoint = -1;
			}

			public bool MoveNextLayoutPosition()
			{
				bool more = true;
				m_iCurPoint++;
				// Ends only after the last slot, so iteration yields all 500 points, not just the
				// prescribed ones.
				if (m_iCurPoint >= m_ptPoints.Length)
				{
					more = false;
				}
				return more;
			}
		}

		#region IEnumerable members

		public System.Collections.IEnumerator GetEnumerator()
		{
			return new LayoutReaderEnumerator(ref m_ptPoints);
		}
		#endregion

		public Point[] GetAllPoints()
		{
			return m_ptPoints;
		}

		public int PrescribedPoints
		{
			get { return m_iPrescribedPoints; }
		}

		private void FillPointArray()
		{
			int iIndex = 0;
			int iArrayIndex = 0;
			string strToken;
			string[] strToks;

			// Empty entries are kept, so "10, 20" yields "10", "", "20" and reading the empty
			// token as a number throws; empty tokens between commands are stepped over because
			// they match no command.
			strToks = m_strLayout.Split(new char[]{' ',',','\n','\r'});
			try
			{
				while (iIndex <= strToks.GetUpperBound(0))
				{
					strToken = strToks[ iIndex ];

					// Reads fixed offsets: one token after ROW is skipped, then repeat, skip,
					// spacing, skip, x, y. Repeat 3 with spacing 20 from (10,5) writes (10,5),
					// (30,5), (50,5).
					if (strToken == "ROW")
					{
						// skip keyword
						iIndex++;
						iIndex++;
						// get the repeat value
						int iRepeat = Convert.ToInt32(strToks[ iIndex ]);
						iIndex++;
						iIndex++;
						// get the spacing value
						int iSpacing = Convert.ToInt32(strToks[ iIndex ]);
						iIndex++;
						iIndex++;
						// get the x coor
						int iXCoor = Convert.ToInt32(strToks[ iIndex ]);
						iIndex++;
						// get the y coor
						int iYCoor = Convert.ToInt32(strToks[ iIndex ]);

						// make some points
						int iXNextCoor = iXCoor;
						for (int cnt = 1; cnt <= iRepeat; cnt++)
						{
							m_ptPoints[ iArrayIndex ].X = iXNextCoor;
							m_ptPoints[ iArrayIndex ].Y = iYCoor;
							iArrayIndex++;
							
							iXNextCoor += iSpacing;
						}
					}
					else if (strToken == "COL")
					{
						// skip keyword
						iIndex++;
						iIndex++;
						// get the repeat value
						int iRepeat = Convert.ToInt32(strToks[ iIndex ]);
						iIndex++;
						iIndex++;
						// get the spacing value
						int iSpacing = Convert.ToInt32(strToks[ iIndex ]);
						iIndex++;
						iIndex++;
						// get the x coor
						int iXCoor = Convert.ToInt32(strToks[ iIndex ]);
						iIndex++;
						// get the y coor
						int iYCoor = Convert.ToInt32(strToks[ iIndex ]);

						// make some points
						int iYNextCoor = iYCoor;
						// Same token layout as ROW, but here the spacing steps Y while X stays
						// fixed.
						for (int cnt = 1; cnt <= iRepeat; cnt++)
						{
							m_ptPoints[ iArrayIndex ].X = iXCoor;
							m_ptPoints[ iArrayIndex ].Y = iYNextCoor;
							iArrayIndex++;

							iYNextCoor += iSpacing;
						}
					}
					else if (strToken == "PLACE")
					{
						// skip command
						iIndex++;
						
						// get the x corr
						int iXCoor = Convert.ToInt32(strToks[ iIndex ]);
						iIndex++;
						// get the y corr
						int iYCoor = Convert.ToInt32(strToks[ iIndex ]);
						// set it
						m_ptPoints[ iArrayIndex ].X = iXCoor;
						m_ptPoints[ iArrayIndex ].Y = iYCoor;
						iArrayIndex++;
					}
					else if (strToken == "BOX")
					{
						// skip command and keyword
						iIndex++;
						// After BOX and one skipped token come the x and y repeats, a skipped
						// token, the x and y spacings, another skipped token, then the start x and
						// y.
						iIndex++;
						
						// get the x repeat value
						int iXRepeat = Convert.ToInt32(strToks[ iIndex ]);
						iIndex++;
						// get the y repeat value
						int iYRepeat = Convert.ToInt32(strToks[ iIndex ]);
						iIndex++;
						iIndex++;
						// get the x spacing value
						int iXSpacing = Convert.ToInt32(strToks[ iIndex ]);
						iIndex++;
						// get the y spacing value
						int iYSpacing = Convert.ToInt32(strToks[ iIndex ]);
						iIndex++;
						iIndex++;
						// get the x corr
						int iXCoor = Convert.ToInt32(strToks[ iIndex ]);
						iIndex++;
						// get the y corr
						int iYCoor = Convert.ToInt32(strToks[ iIndex ]);

						// make some points
						int iXNextCoor;
						int iYNextCoor;
						iYNextCoor = iYCoor;
						// Fills row by row: 2 by 2 with spacing 10 and 20 from (0,0) gives (0,0),
						// (10,0), (0,20), (10,20).
						for (int cntY = 1; cntY <= iYRepeat; cntY++)
						{
							iXNextCoor = iXCoor;
							for (int cntX = 1; cntX <= iXRepeat; cntX++)
							{
								m_ptPoints[ iArrayIndex ].X = iXNextCoor;
								m_ptPoints[ iArrayIndex ].Y = iYNextCoor;
								iArrayIndex++;
							
								iXNextCoor += iXSpacing;
							}
							iYNextCoor += iYSpacing;
						}
					}
					
					iIndex++;
				}

				m_iPrescribedPoints = iArrayIndex;

				// Filler runs only when fewer than 499 points were laid out; X falls in 0..534 and
				// Y in 0..289.
				if (iArrayIndex < m_ptPoints.GetUpperBound(0))
				{
					// Scramble the rest
					for (int cnt = iArrayIndex; cnt <= m_ptPoints.GetUpperBound(0); cnt++)
					{
						m_ptPoints[cnt].X = m_random.Next(535);
						m_ptPoints[cnt].Y = m_random.Next(290);
					}

				}
			}
			catch (Exception e)
			{
				// Any parse or bounds failure becomes a FormatException that carries only the
				// inner message.
				throw new FormatException("Invalid Layout Format:" + e.Message);
			}
			// Runs after parsing, so fewer than 52 laid-out points still report 52, with filler
			// slots supplying the rest.
			if (m_iPrescribedPoints < 52)
			{
				m_iPrescribedPoints = 52;
			}

		}

	}
}
