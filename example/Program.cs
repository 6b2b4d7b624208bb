// The start: plays the Android app and the engine's main loop. Reads host actions from standard input,
// one a line, runs the frames, then prints each event the app received.
using System;
using UnityEngine;

public class Program
{
	// a phone: its game object, made on first use and started as on a phone
	public static GameObject Phone(string name)
	{
		GameObject phone = GameObject.Find(name);
		if(phone == null)
		{
			phone = new GameObject(name);
			phone.AddComponent<NetworkView>();
			phone.AddComponent<NetworkManager>();
			phone.AddComponent<playerInfo>();
			phone.AddComponent<GameScript>();
			Engine.Run();
		}
		return phone;
	}

	public static void Main()
	{
		AndroidUnityInterface app = AndroidUnityInterface.getInstance();
		string line;
		while((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', 2);
			string rest = words.Length > 1 ? words[1] : "";
			string[] args = rest.Split(' ', 2);
			if(words[0] == "android")
			{
				app.messages[int.Parse(args[0])] = args.Length > 1 ? args[1] : "";
			}
			else if(words[0] == "settings")
			{
				toastExample.settingsDir = rest;
			}
			else if(words[0] != "")
			{
				Phone(words[0]).SendMessage(args[0], args.Length > 1 ? args[1] : "");
			}
			Engine.Run();
			foreach(AndroidUnityInterface.Event e in app.events)
			{
				Console.WriteLine((e.player ?? "send") + " " + e.code + " " + e.players);
			}
			app.events.Clear();
		}
	}
}
