namespace _52Pickup
{
	/// <summary>
	/// One place on the table: where it is, and the card lying there, if any.
	/// </summary>
	public class PlaceDesc
	{
		public int state;
		public Card card;
		public int xposit;
		public int yposit;
		public int index;

		public PlaceDesc(int p_index, int p_x, int p_y)
		{
			index = p_index;
			xposit = p_x;
			yposit = p_y;
			state = CardState.NO_FILL;
			card = null;
		}
	}
}
