/*
 * Holds an ordered list of players and turns the whole object into JSON text and back with
 * LitJson.
 */
using System.Collections.Generic;
using LitJson;

public class PlayerHash
{
	public List<playerInfo.PlayerData> players = new List<playerInfo.PlayerData>();

	public void addPlayer(playerInfo.PlayerData p)
	{
		players.Add(p);
	}

	public string Serialize()
	{
		return JsonMapper.ToJson(this);
	}

	public static PlayerHash Deserialize(string xml)
	{
		return JsonMapper.ToObject<PlayerHash>(xml);
	}
}
