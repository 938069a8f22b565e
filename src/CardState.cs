namespace _52Pickup
{
	/// <summary>
	/// The states of a place on the table; ints, as PlaceDesc.state is compared with plain ints.
	/// </summary>
	public struct CardState
	{
		public const int NO_FILL=0;
		public const int FILLED=1;
	}
}
