namespace _52Pickup
{
	public interface ISocialNetwork
	{
		// Read only
		string Name { get; }
		bool LoggedIn { get; }

		// Read/Write
		string Id { get; set; }

		// constructor not included

		void Login( string p_gameNickname );
	}
}
