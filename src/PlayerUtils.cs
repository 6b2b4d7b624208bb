public class PlayerUtils
{
	// index of the player whose turn it is, -1 when none
	public static int getCurrentTurn(PlayerHash hash)
	{
		return hash.players.FindIndex(p => p.turn);
	}

	public static bool checkId(string id, playerInfo.PlayerData p)
	{
		return id.Equals(p.id.ToString());
	}

	public static bool checkId(int id, playerInfo.PlayerData p)
	{
		return id == p.id;
	}
}
