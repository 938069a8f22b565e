/*
 * Keeps a deck of cards on a stack. Construction fills it with all 52 cards in index order,
 * Shuffle reorders whatever cards remain, and Pop deals from the top until the deck is empty.
 */
using System;
using System.Collections;

namespace _52Pickup
{
	/// <summary>
	/// Summary description for CardDeck.
	/// </summary>
	public class CardDeck
	{
        private Stack Deck = new Stack(52);

        public int Count
        {
            get
            {
                return Deck.Count;
            }
        }
        
        public CardDeck()
        {
            CreateDeck();
        }
        
       
        public void CreateDeck()
        {
            Deck.Clear();
            
			for( int i = 1; i <= 52; i++ )
			{
				// Multiples of 13 are number 13, and i/13 already equals their suit, so i = 26
				// gives suit 2, number 13. i = 27 takes the else branch as suit 3, number 1.
				if( ( i % 13 ) == 0 )
				{
					Deck.Push( new Card(i/13, 13) );
				}
				else
				{
					Deck.Push( new Card((i/13)+1, i - (i/13)*13) );
				}
			}
        }
        
        public void Shuffle(Random p_random)
        {
            // move the elements of the deck into an array                              
            int iCount = Deck.Count;
            Card[] acArry = new Card[iCount];      
            int i;

            for( i = 0; i < iCount; ++i )
            {
                acArry[i] = (Card)Deck.Pop();
            }

            // do an in place randomization of the array        
            for( i = iCount-1; i >= 0; --i )
            {
                // Next(i + 1) picks from 0 to i inclusive, so each slot is swapped only with
                // itself or an earlier slot that has not been fixed yet.
                int iRand = p_random.Next(i + 1);
                Card cTmp = acArry[i];
                acArry[i] = acArry[iRand];
                acArry[iRand] = cTmp;
            }

            // push the randomized array back onto the stack   
            for( i = 0; i < iCount; ++i )
            {
                Deck.Push(acArry[i]);
            }
        }
        
        
        public Card Pop()
        {
            try
            {
                // Popping an empty Stack throws, and that is turned into a null return, so callers
                // detect an exhausted deck by null.
                return (Card)Deck.Pop();
            }
            catch
            {
                return null;
            }
        }
	}
}
