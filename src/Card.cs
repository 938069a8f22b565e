/*
 * Represents one playing card as a suit counted from 1 and a number from 1 to 13, plus a single
 * index from 1 to 52 that encodes both; each constructor derives the missing form from the given
 * one.
 */
namespace _52Pickup
{
	/// <summary>
	/// Summary description for Card.
	/// </summary>
	public class Card
	{
		private const int m_iWidth = 66;
		private const int m_iHeight = 91;

		private int m_iSuit;
		private int m_iNumber;

		private int m_iIndex;

		public Card( int p_iSuit , int p_iNumber )
		{
			m_iSuit = p_iSuit;
			m_iNumber = p_iNumber;
			// Suit and number are packed into one index, for example suit 2, number 5 gives
			// (2-1)*13+5 = 18.
			m_iIndex = ( p_iSuit -1 ) * 13  + p_iNumber;
		}

        public Card( Card c )
        {
            m_iSuit = c.m_iSuit;
            m_iNumber = c.m_iNumber;
            m_iIndex = c.m_iIndex;
        }

		public Card( int p_iIndex )
		{
			// Suits increase in value 1,2,3,etc...
			m_iSuit = (p_iIndex - 1) / 13 + 1;

			// Numbers increase in value 1-k
			m_iNumber = (p_iIndex - 1) % 13 + 1; 

			m_iIndex = p_iIndex;
		}

		static public int width
		{
			get
			{
				return m_iWidth;
			}
		}

		static public int height
		{
			get
			{
				return m_iHeight;
			}
		}
		public int index
		{
			get
			{
				return m_iIndex;
			}
		}

		public int suit
		{
			get
			{
				return m_iSuit;
			}
		}
		public int number
		{
			get
			{
				return m_iNumber;
			}
		}
	}
}
