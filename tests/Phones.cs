using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// the phones of one game, made and started as the start makes them; the first one hosts
public class Phones
{
	private static int games = 0;
	public AndroidUnityInterface app = AndroidUnityInterface.getInstance();
	public string folder;
	private string game;
	private string[] names;

	public Phones(params string[] names)
	{
		this.names = names;
		game = "game" + (++games) + "/";
		folder = Path.Combine(Path.GetTempPath(), "puzzle-tests", Path.GetRandomFileName()) + "/";
		app.messages[2] = folder;
		app.messages[7] = "2";
		app.messages[8] = "9";
		foreach(string name in names)
		{
			Join(name, "puzzle");
		}
	}

	public static Phones Started(params string[] names)
	{
		Phones phones = new Phones(names);
		phones.Send(names[0], "joinPlayerList", JsonMapper.ToJson(names));
		return phones;
	}

	public void Join(string name, string gamename)
	{
		app.messages[3] = gamename;
		app.messages[4] = name;
		Send(name, name == names[0] ? "initServer" : "initClient", "127.0.0.1");
	}

	public void Message(string phone, string method, string arg = "")
	{
		Program.Phone(game + phone).SendMessage(method, arg);
	}

	// clears what the app received, sends the message and runs the frames
	public void Send(string phone, string method, string arg = "")
	{
		app.events.Clear();
		Message(phone, method, arg);
		Engine.Run();
	}

	public GameScript Script(string phone)
	{
		return Program.Phone(game + phone).GetComponent<GameScript>();
	}

	// each event received since the last Send: player:code
	public string Codes()
	{
		return string.Join(" ", app.events.Select(e => e.player + ":" + e.code));
	}

	// the players in the last event with that code that the player received
	public List<playerInfo.PlayerData> Players(int code, string player)
	{
		return JsonMapper.ToObject<List<playerInfo.PlayerData>>(app.events.Last(e => e.code == code && e.player == player).players);
	}

	public static string Names(List<playerInfo.PlayerData> players)
	{
		return string.Join(" ", players.Select(p => p.playername));
	}
}
