/*
 * A per-phone component holding one PlayerData, plus the shapes exchanged as JSON through LitJson:
 * PlayerData with its Puzzle score and rank, and ScoreItem entries gathered in a ScoreCard.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class playerInfo : MonoBehaviour
{
	public class Puzzle
	{
		public int rank;
		public int score;
	}

	public class PlayerData
	{
		public string gamename;
		public string playername;
		public int id;
		public NetworkPlayer player;
		public bool turn;
		public int type;
		public int answer;
		public string equation;
		public string prev_equation;
		public string target;
		public int hints;
		public int MaxHint;
		public int MasterTimeOut;
		public int DetectiveTimeOut;
		public int round;
		public int maxRound;
		public string ScoreDir;
		/// <summary>
		/// Built with each PlayerData, so a new one starts with rank and score 0 rather than null.
		/// </summary>
		public Puzzle puz = new Puzzle();
		public int level;
		public int maxnumber;

		public string Serialize()
		{
			return JsonMapper.ToJson(this);
		}

		public static PlayerData Deserialize(string xml)
		{
			return JsonMapper.ToObject<PlayerData>(xml);
		}
	}

	public class ScoreItem
	{
		public int status;
		public int time;
		public int attempts;
		public int drawable;
		public string equation;
	}

	public class ScoreCard
	{
		public List<ScoreItem> score;
	}

	public PlayerData data = new PlayerData();
	public string xml;

	/// <summary>
	/// Gives the JSON of data only; the xml field is not part of it.
	/// </summary>
	public string Serialize()
	{
		return data.Serialize();
	}
}
