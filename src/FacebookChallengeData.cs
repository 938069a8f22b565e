namespace _52Pickup
{
	/// <summary>
	/// A challenge received by the player: whose it is, the score to beat, and the deal.
	/// </summary>
	public class FacebookChallengeData
	{
		public bool active;
		public int score;
		public string challengerName = "";
		public string seed = "";
		public string layout = "";
	}
}
