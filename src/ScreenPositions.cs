using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace _52Pickup
{
	/// <summary>
	/// The places of one stack of cards on the table (the pile, a trick, the discard pile, the
	/// source). GetEnumerator walks the places in their own order (SearchOrder.PlaceOrder);
	/// GetPileEnumerator walks the filled places in the order their cards were thrown
	/// (SearchOrder.ThrowOrder), so later cards lie on top.
	/// </summary>
	public class ScreenPositions : IEnumerable
	{
		private List<PlaceDesc> m_places = new List<PlaceDesc>();
		private List<PlaceDesc> m_throwOrder = new List<PlaceDesc>();
		private int m_pileId;

		public ScreenPositions(int p_pileId)
		{
			m_pileId = p_pileId;
		}

		public int pileId
		{
			get { return m_pileId; }
		}

		public int Count
		{
			get { return m_places.Count; }
		}

		/// <summary>
		/// Number of places that hold a card.
		/// </summary>
		public int FilledCount
		{
			get { return m_throwOrder.Count; }
		}

		public void Clear()
		{
			m_places.Clear();
			m_throwOrder.Clear();
		}

		public int AddPlace(int p_x, int p_y)
		{
			m_places.Add(new PlaceDesc(m_places.Count, p_x, p_y));
			return m_places.Count - 1;
		}

		public PlaceDesc GetPlace(int p_index)
		{
			return m_places[p_index];
		}

		public void PutCard(int p_index, Card p_card)
		{
			PlaceDesc place = m_places[p_index];
			m_throwOrder.Remove(place);
			place.card = p_card;
			place.state = CardState.FILLED;
			m_throwOrder.Add(place);
		}

		public Card TakeCard(int p_index)
		{
			PlaceDesc place = m_places[p_index];
			Card card = place.card;
			place.card = null;
			place.state = CardState.NO_FILL;
			m_throwOrder.Remove(place);
			return card;
		}

		/// <summary>
		/// The filled place thrown last whose card covers the point, or -1.
		/// </summary>
		public int PlaceAt(Point p_point)
		{
			for (int i = m_throwOrder.Count - 1; i >= 0; i--)
			{
				if (CardRectangle(m_throwOrder[i]).Contains(p_point))
				{
					return m_throwOrder[i].index;
				}
			}
			return -1;
		}

		/// <summary>
		/// True when a card thrown after the one at p_index lies over part of it.
		/// </summary>
		public bool IsCardOverlapped(int p_index)
		{
			PlaceDesc place = m_places[p_index];
			int order = m_throwOrder.IndexOf(place);
			if (order < 0)
			{
				return false;
			}
			Rectangle r = CardRectangle(place);
			for (int i = order + 1; i < m_throwOrder.Count; i++)
			{
				if (r.IntersectsWith(CardRectangle(m_throwOrder[i])))
				{
					return true;
				}
			}
			return false;
		}

		private static Rectangle CardRectangle(PlaceDesc p_place)
		{
			return new Rectangle(p_place.xposit, p_place.yposit, GameSetup.cardWidth, GameSetup.cardHeight);
		}

		public IEnumerator GetEnumerator()
		{
			return m_places.GetEnumerator();
		}

		public IEnumerator GetPileEnumerator()
		{
			return m_throwOrder.GetEnumerator();
		}
	}
}
