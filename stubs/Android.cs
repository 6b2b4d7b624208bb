// Stand-in for the Android app that hosts the game (its Java side is not here): getMessage answers
// only what the host set, and every event the game sends to the app is recorded for the host to read.
using System.Collections.Generic;
using LitJson;

public class AndroidUnityInterface
{
	public class Event
	{
		public string player;
		public int code;
		public string players;
	}

	private static AndroidUnityInterface instance = new AndroidUnityInterface();
	public Dictionary<int, string> messages = new Dictionary<int, string>();
	public List<Event> events = new List<Event>();

	public static AndroidUnityInterface getInstance()
	{
		return instance;
	}

	public string getMessage(int n)
	{
		string text;
		messages.TryGetValue(n, out text);
		return text;
	}

	public void sendMessage(List<playerInfo.PlayerData> players, playerInfo.PlayerData local, int code)
	{
		Event e = new Event();
		e.player = local.playername;
		e.code = code;
		e.players = JsonMapper.ToJson(players);
		events.Add(e);
	}

	public void send(int code)
	{
		Event e = new Event();
		e.code = code;
		events.Add(e);
	}
}

public class toastExample
{
	public static string settingsDir;

	public static string getSettingsDir()
	{
		return settingsDir;
	}
}
