/// <summary>
/// Shares one static GameState, waiturn or turn, across the whole process.
/// </summary>
public class GameUI
{
	public enum guievent { start };
	public enum state { waiturn, turn };
	public static state GameState;
}
