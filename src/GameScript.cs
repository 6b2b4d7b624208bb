/*
 * Runs one networked multiplayer game session over Unity's legacy networking, with the server-type
 * peer holding the authoritative player list. Public methods take string arguments, apply them to
 * the shared `players` list and either handle them on the server through `manager.getRPC` or send
 * them to the server with `manager.RPC("getRPC", RPCMode.Server, ...)`. `serviceRPC` switches on
 * the numeric `rpcs` code: request codes make the server rebroadcast the serialized list under a
 * follow-up code, and broadcast codes replace the local list and report to the Android side
 * through `uinterface.sendMessage`. The expected order is `Start`, `initGame`, `onInit`, then
 * `joinPlayerList`, which starts the turn loop driven by `allocateNextTurn` and timers.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System.Linq;

public class GameScript : MonoBehaviour {
	
	
	/// <summary>
	/// The numeric values are compared against `stype` and `PlayerData.type`, so 0 marks the server
	/// peer and 1 a client.
	/// </summary>
	public enum type {server=0,client=1};
	
	/// <summary>
	/// These codes travel as plain ints inside every `getRPC` call, so every peer must use the same
	/// numbers. The declaration order does not follow the values, and no member has the value 17.
	/// </summary>
	private enum rpcs {join=0, join_reply=1, join_info=6, remove=2, update=3,turn=4,
		 turn_start=5, turn_end=7, turn_result=8,turn_change=9, disconnect=10, 
		 master_end=11,detective_start=12, detective_end=13, update_score=14, start_bot=15,
		 bot_complete=16,hint_update=18,game_won=19,update_puzzle=20,bot_music1  = 21,foul_raised = 22,state_foul=23,foul_raised_a=24,state_foul_a=25,foul_raised_b=30,state_foul_b=31,foul_reinitiate=26,state_reinitiate=27,
		turn_reset=28, reset = 29,turnchange = 32,exit_back = 33,exit = 34};
	

	/// <summary>
	/// Moves from `noinit` in `Start` to `init` in `initGame` and to `playing` in `startGame`.
	/// `JoinRequest` applies different admission rules once the state is `playing`.
	/// </summary>
	private enum Gamestate { noinit, init, playing };

	/// <summary>
	/// Plain data object that `Store` serializes to JSON.
	/// </summary>
	public class Settings
	{
		public	string GameName;
		public int max_players;
		public int level;
		public	int maxRound;
		public int maxNumber;
	}

	
	public NetworkManager manager;

	public int answer_count = 0;
	/// <summary>
	/// Assigned in `Start`. `initGame` and `JoinRequest` call `getMessage` on it without a null
	/// check, so a non-null instance must exist before they run.
	/// </summary>
	private static AndroidUnityInterface uinterface = null;
	/// <summary>
	/// Prefix for log lines, set to a server or client label by `initGame`.
	/// </summary>
	public static string TAG = "";
	
	
	
	/// <summary>
	/// Builds fixed settings, serializes them with LitJson and writes them to `game_settings.json`.
	/// The directory string is concatenated directly with the file name, so `getSettingsDir` must
	/// return a path ending in a separator. `CreateText` replaces any existing file.
	/// </summary>
	public  static void Store()
	{
		Settings settings = new Settings();
		settings.GameName = "DraviRia/GanitGuthi";
		settings.max_players = 4;
		settings.level = 2;
		settings.maxRound = 5;
		settings.maxNumber = 5;

		string JSON = LitJson.JsonMapper.ToJson(settings);
		Debug.LogError("settins are "+JSON);
		string settings_dir = toastExample.getSettingsDir();
		FileInfo settingsFile = new FileInfo(settings_dir+"game_settings.json");
		StreamWriter writer  = settingsFile.CreateText();
		writer.WriteLine(JSON);
		writer.Close();
		writer.Dispose();
	}

	/// <summary>
	/// `score` gains one `ScoreItem` on each `turn_start`. `DetectiveEnd` edits only the last item,
	/// and `WriteScoreCard` stores the whole list inside `card`.
	/// </summary>
	private playerInfo.ScoreCard card  = new playerInfo.ScoreCard();

	List <playerInfo.ScoreItem> score = new List<playerInfo.ScoreItem>();
	
	/// <summary>
	/// Set by `initGame`. It decides whether a request is handled on this peer (server) or sent to
	/// the server (client).
	/// </summary>
	public int stype;
	private Gamestate gstate;
	
	public PlayerHash players = new PlayerHash();
	/// <summary>
	/// Index into `players.players` of the current master, as computed by the last
	/// `allocateNextTurn`.
	/// </summary>
	private int turn = 0;
	
	/// <summary>
	/// Set by `DetectiveEnd` when a non-master scores. It is read and cleared only in
	/// `allocateNextTurn`, and only when the turn being replaced is at index 0.
	/// </summary>
	private bool increment_turn = false; // true means the round advances by 2
	/// <summary>
	/// Assigned the same list object as `players.players`, not a copy, in `joinPlayerList`. Later
	/// deserializations replace `players`, so this keeps the membership from game start. During
	/// play, `JoinRequest` readmits only names found here.
	/// </summary>
	public List<playerInfo.PlayerData> jplayers = new List<playerInfo.PlayerData>();
	//game control parameters
	public string gamename;
	
	public int ptype = 3;
	/// <summary>
	/// This peer's own record. It is replaced by the `join_info` message and refreshed from the
	/// list on `turn`.
	/// </summary>
	public playerInfo.PlayerData local = new playerInfo.PlayerData();

	/// <summary>
	/// Holds the three-second pre-turn timer or the detective timeout. `DetectiveEnd` reads its
	/// `stime` and `timeLeft` to record an answer time.
	/// </summary>
	private Timer wait;
	private Timer round;

	/// <summary>
	/// Player name of the current master, written by `allocateNextTurn` and matched by
	/// `allocateTurn`.
	/// </summary>
	private string masterName = string.Empty;
	
	/// <summary>
	/// Only notifies the Android side, passing the list, the local record and code 11. Nothing is
	/// sent over the network.
	/// </summary>
	public void exit()
	{
		if (uinterface != null) {
				uinterface.sendMessage (players.players, local, 11);
		} else {
				Debug.Log ("ZZuinterface is null");
		}
	}
	/// <summary>
	/// Writes the score list as JSON to the file path in `local.ScoreDir`. It writes only when that
	/// file's parent directory already exists and otherwise silently skips.
	/// </summary>
	public void WriteScoreCard()
	{
		card.score = score;
		string JSON = LitJson.JsonMapper.ToJson(card);
		FileInfo scoreFile = new FileInfo(local.ScoreDir);
		if (scoreFile.Directory.Exists)
		{
			StreamWriter writer  = scoreFile.CreateText();
			writer.WriteLine(JSON);
			writer.Close();
			writer.Dispose();
		}
	}
	
	/// <summary>
	/// `json` is expected to be a JSON array of player names. For example, with players [A, B, C]
	/// and the list ["A", "C"], B at index 1 is removed. `i--` makes the loop look at index 1
	/// again, which now holds C, because `removePlayer` shifts the list. Each removal also
	/// broadcasts an update.
	/// </summary>
	public void joinPlayerList(string json)
	{
		Debug.Log(TAG + "received call "+json);
		JsonData listed = LitJson.JsonMapper.ToObject(json);
		int len = listed.Count;
		for(int i = 0;i < players.players.Count;i++)
		{
			bool unlisted = true;
			for(int j =0; j < len;j++)
			{
				Debug.Log(TAG + listed[j].ToString());
				if(listed[j].ToString().Equals(players.players[i].playername))
				{
					unlisted  =false; //so no need to remove
					break;
				}
			}
			if(unlisted) //player hasn't been listed in the game's player list
			{
                   
					Debug.Log(TAG + "removing player "+players.players[i].playername);
					removePlayer(players.players[i],true);
					i--;
			}
		}
		// Snapshots the surviving membership for later rejoins, then starts the game through the
		// GUI event path.
		this.jplayers = players.players;	
		this.guievent(GameUI.guievent.start);
	}
	
	/// <summary>
	/// Returns the round of the first player whose type is server, or 0 when the list has none.
	/// </summary>
	public int getRound()
	{
		for(int i=0; i < players.players.Count; i++)
			if(players.players[i].type == (int)type.server)
			return players.players[i].round;
		return 0;
	}
	
	/// <summary>
	/// Re-marks the player named `masterName` as master and clears every player's equation and
	/// answer. Each player takes the server player's round. If that name is no longer in the list,
	/// a fresh master is chosen with `allocateNextTurn`.
	/// </summary>
	public void allocateTurn()
	{
		bool found = false;
		for(int i = 0; i < players.players.Count; i++)
		{
			if(players.players[i].playername.Equals(masterName) )
			{
				players.players[i].turn = true;
				found = true;
			}
			else
			{
				players.players[i].turn = false;
			}
			players.players[i].round = getRound();
			players.players[i].equation = string.Empty;
			players.players[i].answer = -1;
		}
		if(!found)
         {
			allocateNextTurn();
		}
		
	}
	
	/// <summary>
	/// Picks the player after the current master, using the index from
	/// `PlayerUtils.getCurrentTurn`, and wraps modulo the player count. The round changes only when
	/// the outgoing master is at index 0. For example, with round 1, `maxRound` 11 and
	/// `increment_turn` true, every player moves to round 3 and the flag clears. A round at or
	/// above `maxRound` is clamped to it. The count check keeps the modulo from dividing by zero on
	/// an empty list.
	/// </summary>
	public void allocateNextTurn()
	{
		Debug.Log("XXAllocate next turn");
		//setup turn
		int turn_level =0;
		turn = PlayerUtils.getCurrentTurn(players);
		
		if(players.players.Count > 0)
		{
			if(turn == 0)
			{
			turn_level = players.players[0].round;
				if(turn_level < local.maxRound)
				{
					if(this.increment_turn)
					{
						turn_level = players.players[0].round +2;
						this.increment_turn = false;
					}
					else
					{
						this.increment_turn = false;
					}
				}
				else
				{
					turn_level = local.maxRound;
				}
					
			}	
			else
			{
				turn_level = players.players[0].round;
			}
			
			turn =  (turn+1) % players.players.Count;
			Debug.Log("TIMEOUTprevous "+turn + ":" +turn_level +":"+local.maxRound + ":"+players.players[0].round);
			//clear answers from the previous round
			for(int i =0; i < players.players.Count; i++) 
			{
				//each person gets a chance to be a master
				if(i == turn )
				{
					players.players[i].turn = true;
					this.masterName = players.players[i].playername;
					// The master's answer is set to 3 and everyone else's to -1. `DetectiveEnd`
					// credits only a non-master whose answer is 1, so a new turn starts with
					// nobody credited.
					players.players[i].answer = 3;
				}
				else
				{
					players.players[i].turn = false;
					players.players[i].answer = -1 ;
				}
				
				players.players[i].round = turn_level;
				// The outgoing equation is kept in `prev_equation` before being cleared.
				players.players[i].prev_equation = players.players[i].equation;
				players.players[i].equation = string.Empty;
			}
		}
		Debug.Log("TIMEOUT changing turn "+ turn);
	}
	
	
	
	/*------------------------ANDROID INTERFACE---------------------------------------*/
	
	public void CreateAndroid()
	{
	
		
	}
	
	/// <summary>
	/// Marks only the named winner with `turn` true and broadcasts `game_won`. The receiving case
	/// stops all coroutines on `manager`, which cancels any pending turn timer.
	/// </summary>
	public void gameWon(string playername)
	{
		for(int i = 0; i < players.players.Count; i++)
				{
					if(players.players[i].playername.Equals(playername))
					{
						players.players[i].turn = true;
					}
					else
					{
						players.players[i].turn = false;
					}
				}
		manager.RPC("getRPC", RPCMode.All, players.Serialize(), (int)rpcs.game_won);
	}
	/// <summary>
	/// `args` is broadcast as-is. The `bot_music1` case parses it as an int player id, so it must
	/// be an integer string.
	/// </summary>
	public void BotMusic1(string args)
	{
		manager.RPC("getRPC", RPCMode.All, args, (int)rpcs.bot_music1);
		
	}
	
	/// <summary>
	/// Unity calls this once before any update. It leaves the game uninitialised and caches the
	/// Android bridge used by the notification paths.
	/// </summary>
	public void Start()
	{
		gstate = Gamestate.noinit;
		uinterface = AndroidUnityInterface.getInstance ();
		if(uinterface != null)
		{
			Debug.Log(TAG + "ZZ uinterface is not null");
		}
		else
		{
			Debug.Log(TAG + "ZZ uinterface null");
		}
	}
	
	/// <summary>
	/// Zeroes each player's puzzle rank and score, then broadcasts the list with `turn`. On the
	/// server peer, that case starts the pre-turn timer.
	/// </summary>
	public void startGame()
	{
		Debug.Log(TAG + ": starting game " + players.players.Count);
		for(int i = 0; i < players.players.Count; i++)
		{
			Debug.Log("ZZ starting generating puzzle" + i);
			players.players[i].puz.rank = 0;
			players.players[i].puz.score = 0;
		}
		manager.RPC("getRPC", RPCMode.All, players.Serialize(), (int)rpcs.turn );
		gstate = Gamestate.playing;
	}
	
	/// <summary>
	/// Appends `data` to every player's equation, so repeated calls accumulate. An empty string
	/// changes nothing.
	/// </summary>
	public void FoulData(String data)
	{
		if (data.Length <= 0)
			return;
		//send this to all players
		
		for(int i = 0; i < players.players.Count; i++)
		{
			players.players[i].equation += data;
		
		}
	}
	/// <summary>
	/// Clears every equation and sets every player's `target` to `data`. An empty string changes
	/// nothing.
	/// </summary>
	public void FoulDataA(String data)
	{
		if (data.Length <= 0)
			return;
		//send this to all players
		
		for(int i = 0; i < players.players.Count; i++)
		{
			players.players[i].equation = string.Empty;
			players.players[i].target = data ;
			
		}
	}
	
	
	/// <summary>
	/// Expects a JSON array of tokens; a one-element array is parsed directly as the int answer.
	/// Non-numeric operand tokens make `int.Parse` throw. The computed answer is only logged. What
	/// persists is the raw JSON string, which is copied into every player's equation.
	/// </summary>
	public void updateEquation(String equation)
	{
		if (equation.Length <= 0)
			return;
		JsonData expression = LitJson.JsonMapper.ToObject(equation);
		
		int expr_cnt = expression.Count;
		int answer = 0;
		int operand1 =0;
		string operation = string.Empty;
		Debug.Log("starting updatequation "+expr_cnt);
		if(expr_cnt == 1)
		{
			answer = int.Parse(expression[0].ToString());
		}
		else
		{
			for(int i = 0;i < expr_cnt-1; i++)
			{
				string current_string = expression[i].ToString();
				if(i%2 == 0)
				{
					operand1 = int.Parse(current_string);
					if(i == 0)
					{
						answer =operand1;
					}
				}
				else
				{
					Debug.Log("operation is "+ operation+ ":"+answer+ ":"+expression[i+1].ToString());
					if(operation.Equals("+"))
					{
						answer += int.Parse(expression[i+1].ToString());
					}
					if(operation.Equals("-"))
					{
						answer -= int.Parse(expression[i+1].ToString());
					}
					if(operation.Equals("*"))
					{
						answer *= int.Parse(expression[i+1].ToString());
					}
					if(operation.Equals("/"))
					{
						answer /= int.Parse(expression[i+1].ToString());
					}
				}
				operand1 = answer;
			}
		}
		Debug.Log("Answer is "+ answer);
		for(int i = 0; i < players.players.Count; i++)
		{
			players.players[i].equation = equation;
		}
		return;
	}
	
	
	/// <summary>
	/// The argument is ignored. The current list is broadcast with `detective_start`, and each peer
	/// then notifies Android with code 3.
	/// </summary>
	public void DetectiveStart(string s)
	{
		Debug.Log(  TAG +" DetectiveStart turn is ending" );

		
		manager.RPC("getRPC", RPCMode.All, players.Serialize(), (int)rpcs.detective_start );
		
	}

	/// <summary>
	/// Decodes a `PlayerData` JSON and copies only its `answer` onto the player with the same id.
	/// The record is then routed as `detective_end`: handled directly on the server, or sent to the
	/// server from a client. There it is merged again and scored by `DetectiveEnd`.
	/// </summary>
	public void Attempt(string json)
	{
		playerInfo.PlayerData p1 = LitJson.JsonMapper.ToObject<playerInfo.PlayerData>(json);
		for(int i = 0; i < players.players.Count; i++)
				{
					if(p1.id == players.players[i].id)
					{
						players.players[i].answer = p1.answer;
					}
				}

		if(stype == (int)type.server)
		{
			manager.getRPC(p1.Serialize(), (int)rpcs.detective_end,new NetworkMessageInfo());
			
			
		}
		
		
		else
		{
			Debug.Log(  TAG +"answer is ending" );

			manager.RPC("getRPC",RPCMode.Server,p1.Serialize(),(int)rpcs.detective_end);
		}
		
	}
	
	//maintains state if gstate = playing
	//maintains minimal state if gstate = init
	
	
	
	public void puzzleDrop(string json)
	{
		// Copies only the `puz` field onto the matching id, then routes the record as
		// `hint_update`. The server-side case copies both `hints` and `puz` and rebroadcasts the
		// list as `update`.
		playerInfo.PlayerData p1 = LitJson.JsonMapper.ToObject<playerInfo.PlayerData>(json);
		for(int i = 0; i < players.players.Count; i++)
				{
					if(p1.id == players.players[i].id)
					{
						players.players[i].puz = p1.puz;
					}
				}
		Debug.Log("puzzleDrop update us"+json);
		if(stype == (int)type.server)
		{
			manager.getRPC(p1.Serialize(), (int)rpcs.hint_update,new NetworkMessageInfo());
			
			
		}
		
		
		else
		{
			Debug.Log(  TAG +"puzzleDrop is ending" );

			manager.RPC("getRPC",RPCMode.Server,p1.Serialize(),(int)rpcs.hint_update);
		}
		
		
	}

	public void HintUpdate(string json)
	{
		// Same routing as `puzzleDrop`, but only `hints` is copied locally before sending.
		playerInfo.PlayerData p1 = LitJson.JsonMapper.ToObject<playerInfo.PlayerData>(json);
		for(int i = 0; i < players.players.Count; i++)
				{
					if(p1.id == players.players[i].id)
					{
						players.players[i].hints = p1.hints;
					}
				}
		Debug.Log("hint update us"+json);
		if(stype == (int)type.server)
		{
			manager.getRPC(p1.Serialize(), (int)rpcs.hint_update,new NetworkMessageInfo());
			
			
		}
		
		
		else
		{
			Debug.Log(  TAG +"HintUpdate is ending" );

			manager.RPC("getRPC",RPCMode.Server,p1.Serialize(),(int)rpcs.hint_update);
		}
		
		
	}
	
	
	/// <summary>
	/// Appends `data` to every equation before serializing, so the list the server receives already
	/// carries it. The server answers `foul_raised` by broadcasting `state_foul`.
	/// </summary>
	public void SendAnswer(string data)
	{
		FoulData(data);
		Debug.Log("Send Answer "+ data);
		if(stype == (int)type.server)
		{
			manager.getRPC(players.Serialize(), (int)rpcs.foul_raised,new NetworkMessageInfo());
			
			
		}
		else
		{
			manager.RPC("getRPC",RPCMode.Server,players.Serialize(),(int)rpcs.foul_raised);
		}
	}
	
	
	/// <summary>
	/// Clears the equations and sets the target before serializing, then reuses the same
	/// `foul_raised` route as `SendAnswer`.
	/// </summary>
	public void SendTarget(string data)
	{
		FoulDataA(data);
		Debug.Log("Send target "+ data);
		if(stype == (int)type.server)
		{
			manager.getRPC(players.Serialize(), (int)rpcs.foul_raised,new NetworkMessageInfo());
			
			
		}
		else
		{
			manager.RPC("getRPC",RPCMode.Server,players.Serialize(),(int)rpcs.foul_raised);
		}
	}


	/// <summary>
	/// Gives dense ranks by descending puzzle score: equal scores share a rank and the next
	/// distinct score takes the next integer. For scores A=5, B=5, C=3, the ranks are 1, 1 and 2.
	/// Because `prevval` starts at 0, a top score of 0 yields rank 0. Ids must be unique, or
	/// `Dictionary.Add` throws.
	/// </summary>
	public void updateRank()
	{
	
		Dictionary<int,int> dict = new Dictionary<int,int>();
		for(int i = 0; i < players.players.Count; i++)
			dict.Add(players.players[i].id,players.players[i].puz.score);
		int rank = 0;
		int prevval = 0;
		foreach(KeyValuePair<int,int>pair in dict.OrderByDescending(pair => pair.Value))
		{
			rank++;
			for(int i = 0; i < players.players.Count; i++)
			{
				if(pair.Key == players.players[i].id)
				{
					if(prevval != players.players[i].puz.score)
					{
						players.players[i].puz.rank = rank;
					}
					else 
					{
						rank--;
						players.players[i].puz.rank = rank;
					}
					prevval = players.players[i].puz.score;

				}
			}
		}
	}
	/// <summary>
	/// Acts only when `status` is 0. `score` must hold at least one item, which on this peer
	/// requires at least one `turn_start`. For the player matching `pp.id`, a non-master answer of
	/// 1 becomes 2. That player's puzzle score rises, attempts are counted, and `increment_turn` is
	/// set so the next wrap advances the round. Ranks are then recomputed and broadcast as
	/// `update_puzzle`.
	/// </summary>
	public void DetectiveEnd(int status, playerInfo.PlayerData pp)
	{
		
		if(status == 0)
		{
			Debug.Log(TAG + "answer count is "+answer_count+":"+players.players.Count);
			int player_count = 0;
			for(int i = 0;i < players.players.Count; i++)
			{
				if(players.players[i].id == pp.id)
				{

					Debug.Log(TAG + "player count is "+players.players[i].id+":"+pp.id+":"+score.Count);
					int size = score.Count;
					score[size-1].status  = 1;
					if(wait!=null)
					{
						// Elapsed time is `stime` minus `timeLeft` on the current timer, truncated
						// to an int. When no timer exists, the time is left unchanged.
						score[size-1].time = (int)(wait.stime - wait.timeLeft);
					}
					if((players.players[i].answer == 1) && !players.players[i].turn)
					{
						score[size-1].attempts++;
						this.answer_count ++;
						players.players[i].answer = 2;
						this.increment_turn = true; // increment the count for the round
						
						players.players[i].puz.score++;
						score[size-1].drawable = players.players[i].puz.score;
						score[size-1].equation = players.players[i].equation;
						
						Debug.Log(TAG + "player are is " +this.answer_count);
						
						
					}
					if((players.players[i].answer == 1) && !players.players[i].turn)
					{
						score[size-1].attempts++;
					}
				}
				if(players.players[i].answer == 2)
				{
					player_count ++;
				}
			}
			updateRank();

			Debug.Log(TAG +"after ");
			Debug.Log("EEupdating puzzle" );
			manager.RPC("getRPC",RPCMode.All,players.Serialize(),(int)rpcs.update_puzzle);
		}
		
	}
	
	/// <summary>
	/// The argument is ignored. The server turns `foul_reinitiate` into a `state_reinitiate`
	/// broadcast.
	/// </summary>
	public void FoulReinitiate(string equation)
	{
		Debug.Log("Unity GameScriptFoulReinitiate");
	
		if(stype == (int)type.server)
		{
			manager.getRPC(players.Serialize(), (int)rpcs.foul_reinitiate,new NetworkMessageInfo());
			
			
		}
		
		
		else
		{
			
			manager.RPC("getRPC",RPCMode.Server,players.Serialize(),(int)rpcs.foul_reinitiate);
		}
	}
	
	
	/// <summary>
	/// Only calls the Android bridge's `send` with 1. Nothing is sent to other peers.
	/// </summary>
	public void ExitOnBack()
	{
		Debug.Log("Unity GameScriptExit on Back");
		Debug.Log("ZZrunning exit on back");
		if (uinterface != null) {
						uinterface.send (1);
				} else {
						Debug.Log ("ZZuinterface is null");
				}
		Debug.Log("ZZexit");
		
	}
	
	/// <summary>
	/// Identical in effect to `SendAnswer`: the equation is appended to every player and routed as
	/// `foul_raised`.
	/// </summary>
	public void FoulRaised(string equation)
	{
		Debug.Log("Unity GameScriptFoulRaised");
		FoulData(equation);
		if(stype == (int)type.server)
		{
			manager.getRPC(players.Serialize(), (int)rpcs.foul_raised,new NetworkMessageInfo());
			
			
		}
		
		
		else
		{
			
			manager.RPC("getRPC",RPCMode.Server,players.Serialize(),(int)rpcs.foul_raised);
		}
		
		
	}
	
	/// <summary>
	/// Sends the list unchanged as `foul_raised_b`; the server rebroadcasts it as `state_foul_b`.
	/// </summary>
	public void FoulOutsideArena(string equation)
	{
		Debug.Log("Unity GameScriptFoulRaisedForOutsideArena");
		if(stype == (int)type.server)
		{
			manager.getRPC(players.Serialize(), (int)rpcs.foul_raised_b,new NetworkMessageInfo());
			
			
		}
		
		
		else
		{

			manager.RPC("getRPC",RPCMode.Server,players.Serialize(),(int)rpcs.foul_raised_b);
		}
		
		
	}
	/// <summary>
	/// Clears equations and sets the target through `FoulDataA`, then routes as `foul_raised_a`,
	/// which the server rebroadcasts as `state_foul_a`.
	/// </summary>
	public void FoulRaisedForNoPawn(string equation)
	{
		Debug.Log("Unity GameScriptFoulRaisedForNoPawn");
		FoulDataA(equation);

		if(stype == (int)type.server)
		{
			manager.getRPC(players.Serialize(), (int)rpcs.foul_raised_a,new NetworkMessageInfo());
			
			
		}
		
		
		else
		{
			
			manager.RPC("getRPC",RPCMode.Server,players.Serialize(),(int)rpcs.foul_raised_a);
		}
		
		
	}
	
	
	public void MasterEnd(string equation)
	{
		// Must run before serializing so that the list sent carries the master's equation in every
		// player. The server then broadcasts `start_bot`.
		updateEquation(equation);
		if(stype == (int)type.server)
		{
			manager.getRPC(players.Serialize(), (int)rpcs.master_end,new NetworkMessageInfo());
			
			
		}
		
		
		else
		{
			manager.RPC("getRPC",RPCMode.Server,players.Serialize(),(int)rpcs.master_end);
		}
	}
	
	
	
	
	/// <summary>
	/// The server handles `turn_end` by choosing the next master and broadcasting `turn_change`.
	/// `answer_count` is reset on this peer only, after the send.
	/// </summary>
	public void TurnEnd(string equation)
	{

		Debug.Log("GAMETurnEnd called----->");

		if(stype == (int)type.server)
		{
			manager.getRPC(players.Serialize(), (int)rpcs.turn_end,new NetworkMessageInfo());
			
			
		}
		
		
		else
		{
			manager.RPC("getRPC",RPCMode.Server,players.Serialize(),(int)rpcs.turn_end);
		}
		answer_count = 0;

	}
	
	/// <summary>
	/// Routes `turn_reset`; the server rebroadcasts `reset` without choosing a new master.
	/// </summary>
	public void Reset(string equation)
	{
		
		Debug.Log("GAMEReset called----->");
		
		if(stype == (int)type.server)
		{
			manager.getRPC(players.Serialize(), (int)rpcs.turn_reset,new NetworkMessageInfo());
			
			
		}
		
		
		else
		{
			manager.RPC("getRPC",RPCMode.Server,players.Serialize(),(int)rpcs.turn_reset);
		}
		answer_count = 0;
		
	}
	/// <summary>
	/// Routes `turnchange`; the server broadcasts `turn_change` without calling `allocateNextTurn`,
	/// so the master stays the same.
	/// </summary>
	public void TurnChange(string equation)
	{
		
		Debug.Log("GAMEturnchange called----->");
		
		if(stype == (int)type.server)
		{
			manager.getRPC(players.Serialize(), (int)rpcs.turnchange,new NetworkMessageInfo());
			
			
		}
		
		
		else
		{
			manager.RPC("getRPC",RPCMode.Server,players.Serialize(),(int)rpcs.turnchange);
		}
		
	}
	
	/// <summary>
	/// Looks up the `playerInfo` component on the manager's object on every call.
	/// </summary>
	public playerInfo getPlayerInfo()
	{
		return manager.GetComponent<playerInfo>();
	}
	
	public void updatePlayerInfo(playerInfo p)
	{
		getPlayerInfo().data = p.data;
		getPlayerInfo().xml = p.xml;
	}
	
	public void setGameName(string name)
	{
		this.gamename = name;
	}
	
	
	/// <summary>
	/// Resets all session state and reads the game name, user name and base path from the Android
	/// bridge. `gamepath` is concatenated directly with `username`, so it needs a trailing
	/// separator. If the user folder holds subfolders 0, 1 and 2, folder 3 is created and the score
	/// path becomes `3/0.json`. Any non-numeric subfolder or `.json` name makes `int.Parse` throw.
	/// </summary>
	public void initGame(int _stype)
	{
		players = new PlayerHash();
		answer_count = 0;
		jplayers = new List<playerInfo.PlayerData>();
		local = new playerInfo.PlayerData();
		
		stype = _stype;
		string game_name = uinterface.getMessage (3);
		string username = uinterface.getMessage (4);
		string gamepath = uinterface.getMessage (2);
		int last = -1;
		DirectoryInfo userFolder = new DirectoryInfo(gamepath+username);
		if(!userFolder.Exists)
		{
			userFolder.Create();
		}
		foreach (DirectoryInfo dir in userFolder.GetDirectories()) 
		{
			int number = int.Parse(dir.Name);
			if(number > last)
			{
				last = number;
			}
		}
		DirectoryInfo gameFolder = new DirectoryInfo(userFolder.FullName+"/"+ (last+1));
		if(!gameFolder.Exists)
		{
			gameFolder.Create();
		}
		last  = -1;
			
		foreach (FileInfo scoreFile in gameFolder.GetFiles("*.json")) 
		{
			
			int number = int.Parse(Path.GetFileNameWithoutExtension(scoreFile.Name));
			if(number > last)
			{
				last = number;
			}
		}
		string scorepath = gameFolder.FullName + "/" +(last+1)+".json";
		
		
		Debug.LogError ("aaaaaaaaaaaaa :"+ userFolder.FullName+":"+ gameFolder.FullName+":"+scorepath);
		Debug.LogError("Gam,e name is "+ game_name + ":"+username );
		// Only types 0 and 1 set an identity. The server starts with `turn` true and a client with
		// `turn` false. Any other value leaves `getPlayerInfo().data` and `TAG` unchanged.
		if(stype == (int)type.server)
		{
			getPlayerInfo().data.gamename = game_name;
			getPlayerInfo().data.playername =username;
			getPlayerInfo().data.turn = true;
			getPlayerInfo().data.type = (int)type.server;
			getPlayerInfo().data.ScoreDir = scorepath;
			TAG = "Server->";
		}
		else if(stype == (int)type.client)
		{
			getPlayerInfo().data.gamename =game_name;
			getPlayerInfo().data.playername =username;
			getPlayerInfo().data.turn = false;
			getPlayerInfo().data.type = (int)type.client;
			getPlayerInfo().data.ScoreDir = scorepath;
			TAG = "Client->";
		}
		gstate = Gamestate.init;
		Debug.Log(TAG + ":initGame:"+stype);
		
	}
	
	/// <summary>
	/// Must follow `initGame`. The server feeds its own join straight into `serviceRPC` with an
	/// empty message info, while a client sends `join` to the server.
	/// </summary>
	public void onInit()
	{
		Debug.Log(TAG + "onInit");
		if(stype == (int)type.server)
		{
			serviceRPC (getPlayerInfo ().Serialize (), (int)rpcs.join, new NetworkMessageInfo ());
		}
		if(stype == (int)type.client)
		{
			manager.RPC("getRPC", RPCMode.Server, getPlayerInfo().Serialize(),(int)rpcs.join);
		}

	}
		
	/// <summary>
	/// Runs on the server for each join. The player id comes from the sender's `NetworkPlayer`
	/// string; an id of 0 is treated as this server itself, so no connection is closed for it.
	/// Fixed timeouts, hint and round limits are applied. Level and max number are parsed from
	/// bridge messages and throw if they are not integers.
	/// </summary>
	private void JoinRequest(string xml, int code, NetworkMessageInfo info)
	{
		Debug.Log(TAG + "in RPC");
		NetworkPlayer sender = info.sender;
		playerInfo.PlayerData p1  = playerInfo.PlayerData.Deserialize(xml);
		p1.player = sender;
		p1.id = int.Parse (sender.ToString ());
		string res_level = uinterface.getMessage(7);
		string num_max = uinterface.getMessage(8);
		Debug.Log(TAG + "sender is "+ sender + ":"+p1.id+":"+res_level+":"+num_max);
		p1.MasterTimeOut  = 30000;
		p1.DetectiveTimeOut  = 30000;
		p1.MaxHint = 3;
		p1.maxRound =11;
		
		
		
		p1.level= int.Parse(res_level);
		p1.maxnumber = int.Parse(num_max);


		// Once playing, only a name already in `jplayers` with a matching game name is re-added.
		// It is sent `turn` and then `turn_start` directly. A joiner whose name is not in
		// `jplayers` gets no reply at all.
		if (gstate == Gamestate.playing) {

				Debug.Log (TAG + "game has started");

				/*verify a list of join players which is present in thr server's player list
				 * reasons for the list being out of sync is when the players join before the server
				 * has completed starting the server
				 */

				if (jplayers != null) {

						for (int i = 0; i < jplayers.Count; i++) {
				
								if (p1.playername.Equals (jplayers [i].playername)) {

										Debug.Log (TAG + "existing user ,adding to game");

										if (validateUser (p1)) {
												Debug.Log (TAG + "validating user");
												JoinPlayer (p1);
												manager.RPC ("getRPC", p1.player, players.Serialize (), (int)rpcs.turn);
												manager.RPC ("getRPC", p1.player, players.Serialize (), (int)rpcs.turn_start);
												if (p1.type != (int)type.server) {
														manager.RPC ("getRPC", RPCMode.Server, players.Serialize (), (int)rpcs.turn_end);
												}
										} else {
												Debug.Log (TAG + "invalid user,disconnecting");
												if (p1.id != 0) {
														Network.CloseConnection (p1.player, true);
												}

										}
								}

						}
				}
		} else {	
				Debug.Log (TAG + "game is yet to start");
				// Before play starts, any joiner whose game name matches the server's is admitted.
				// A mismatch closes a remote connection.
				if (validateUser (p1)) {
						Debug.Log (TAG + "validating user");
						JoinPlayer (p1);
				} else {
						Debug.Log (TAG + "invalid user,disconnecting");
						if (p1.id != 0) {
								Network.CloseConnection (p1.player, true);
						}

				}


		}

	}
	
	
	
	
	/// <summary>
	/// Adds the player to the authoritative list, then sends the joiner its own record as
	/// `join_info`. For id 0 this is handled locally. Finally, the full list is broadcast as
	/// `join_reply` so each peer can learn its id.
	/// </summary>
	private void JoinPlayer(playerInfo.PlayerData p1)
	{
		players.addPlayer(p1); // server specific players which exists on every phone
		
		Debug.Log(TAG + "completed adding players");

		if(p1.id != 0)
		{
			manager.RPC("getRPC", p1.player, p1.Serialize(),(int)rpcs.join_info);
		}
		else
		{
			serviceRPC (p1.Serialize (), (int)rpcs.join_info, new NetworkMessageInfo ());
		}		
		
		manager.RPC("getRPC",RPCMode.All,players.Serialize(),(int)rpcs.join_reply);
	}
	
	
	
	/// <summary>
	/// Only a non-server peer sends this. `s` must be the player id as an integer string, because
	/// the server parses it with `int.Parse`.
	/// </summary>
	public void DisconnectPlayer(string s)
	{
		Debug.Log("calling disconnect for " +s);
		if(local.type != (int)type.server)
		{
			manager.RPC("getRPC", RPCMode.Server,s, (int)rpcs.disconnect);
		}		
	}
	
	//tell everyone that the message is disconnected the msg
	public void onDisconnectedPlayer(NetworkPlayer p1)
	{
		Debug.Log("disconnecting player "+p1.ToString());
		for(int i = 0; i < players.players.Count; i++)
		{
			if(PlayerUtils.checkId(p1.ToString(),players.players[i]) )
			{
				removePlayer(players.players[i],true);
				break;
			}
		}
		manager.RPC("getRPC", RPCMode.All,players.Serialize(), (int)rpcs.join_reply);
	}
	
	/// <summary>
	/// Removes only the first list entry with the same id. For a non-zero id it also drops that
	/// connection's buffered RPCs and closes the connection, passing `disconnect` as the flag.
	/// Removal ends with an `update` broadcast of the shortened list.
	/// </summary>
	public void removePlayer(playerInfo.PlayerData p1, bool disconnect)
	{
		for(int i = 0; i < players.players.Count; i++)
		{
			if(PlayerUtils.checkId(p1.id,players.players[i]))
			{
				if(p1.id != 0)
				{
					foreach(NetworkPlayer p in Network.connections)
					{
						Debug.Log(TAG +"closing network connection to" + p1.player +":"+p);
						if(PlayerUtils.checkId(p.ToString(),p1) )
						{
							
							Debug.Log(TAG +"closed network connection to" + p1.id);
							Network.RemoveRPCs(p);
							Network.CloseConnection(p,disconnect);
							
							break;
						}
					}
				}
				Debug.Log(TAG + "Player " + p1.id + " disconnected.");
				players.players.RemoveAt(i);
				Debug.Log(TAG + "There are now " + players.players.Count + " players.");
				Debug.Log (TAG + "OnPlayerDisconnected "+ p1.id);
				this.updateList();
				break;
			}
		}
	}
	
	/// <summary>
	/// Only the `start` event is handled; any other code does nothing.
	/// </summary>
	public void guievent(GameUI.guievent code)
	{
		
		switch(code)
		{
			case GameUI.guievent.start:
			Debug.Log(TAG + "Starting the game");
			this.startGame();
			break;
		}
	}
	
	public void updateList()
	{
		manager.RPC("getRPC",RPCMode.All, players.Serialize(), (int)rpcs.update);
	}
	
	
	/*----------------------GAME FLOW CONTROL-----------------------------------*/

	
	public void waitturnStart()
	{
		// The three-second timer runs as a coroutine on `manager`, so `StopAllCoroutines` in
		// `game_won` cancels it before `turnStart` fires.
		wait = new Timer(TAG,3f);
		wait.function += new Timer.onTimer(turnStart);
		manager.StartCoroutine(wait.run());
		
	}


	/// <summary>
	/// Broadcasts `detective_start` and arms a timeout of (`DetectiveTimeOut` + 1000) / 1000
	/// seconds using integer division, so 30000 ms gives 31. With a single player, `TimeOut` runs
	/// at once and the timer is never started. It is still created, so `DetectiveEnd` can read it.
	/// </summary>
	public void botDone()
	{
		Debug.Log("TIMEOUT completed moving bot"+local.DetectiveTimeOut+":"+local.MasterTimeOut);
		manager.RPC("getRPC",RPCMode.All,players.Serialize(),(int)rpcs.detective_start);
		wait = new Timer("TIMEOUT ",(local.DetectiveTimeOut+1000)/1000);
		wait.function += new Timer.onTimer(TimeOut);
		if(players.players.Count == 1)
		{
			TimeOut();
		}
		else
		{
			manager.StartCoroutine(wait.run());
		}
	}
	
	/// <summary>
	/// Re-ranks, picks the next master and broadcasts `turn_change`. No new score item is added,
	/// because only `turn_start` adds one.
	/// </summary>
	public void TimeOut()
	{

		Debug.Log("TIMEOUT Detective Timeout Turn Change");
		updateRank();
		//next turn for other members
		Debug.Log("TIMEOUT 1 starting aturn ");
		allocateNextTurn();
		Debug.Log("TIMEOUT 2 starting aturn ");
		manager.RPC("getRPC",RPCMode.All,players.Serialize(),(int)rpcs.turn_change);
		
	}
	/// <summary>
	/// Same sequence as `TimeOut`, but it broadcasts `turn_start`, which appends a new `ScoreItem`
	/// on every peer.
	/// </summary>
	public void turnStart()
	{
		updateRank();
		//next turn for other members
		Debug.Log("TIMEOUT starting aturn ");
		allocateNextTurn();
		Debug.Log("TIMEOUT starting eturn ");
		manager.RPC("getRPC",RPCMode.All,players.Serialize(),(int)rpcs.turn_start);
		
	}
	
	
	
	
	/*----------------------RPC FOR THE GAME-----------------------------------*/
	
	public void serviceRPC(string xml, int code, NetworkMessageInfo m)
	{
		switch(code)
		{
            case (int)rpcs.bot_music1:
				// The `&&` short-circuit means the id is parsed only when the bridge exists. The
				// peer whose `local.id` equals the broadcast id skips the notification.
				if (uinterface != null && local.id != int.Parse(xml)) {
						uinterface.sendMessage (players.players, local, 10);
				} else {
						Debug.Log ("ZZuinterface is null");
				}
			break;
		case (int)rpcs.join:
			Debug.Log(TAG + "received rpcs.join");
			JoinRequest(xml,code,m);
			break; 
		
		case (int)rpcs.join_info:
			Debug.Log(TAG + "received join_info");
			// `local` and the component's data become the same object, so later changes through
			// either reference are shared.
			local = playerInfo.PlayerData.Deserialize(xml);
				getPlayerInfo().data = local;
				Debug.Log(TAG + "local id is"+local.id);
			break;
		case (int)rpcs.join_reply:
			Debug.Log(TAG + "received join_reply");
			// `validateJoin` copies the server-assigned id onto this peer's record by name, before
			// Android is told about the new list.
			players = PlayerHash.Deserialize(xml);
			validateJoin(players);
			
			if (uinterface != null) {
					uinterface.sendMessage (players.players, local, 0);
				} else {
					Debug.Log ("ZZuinterface is null");
				}
				
			break;
				
		case (int)rpcs.remove:
			removePlayer(playerInfo.PlayerData.Deserialize(xml),true);
			break;
			
		case (int)rpcs.update:
			players =  PlayerHash.Deserialize(xml);
			if (uinterface != null) {
					uinterface.sendMessage (players.players, local, 0);
				} else {
					Debug.Log ("ZZuinterface is null");
				}
			

			break;
			
		// `local` is refreshed from the entry with its id. Only the peer whose own record has
		// server type starts the pre-turn timer, which keeps the turn loop driven from one place.
		case (int)rpcs.turn: //just players, no turns yet
			//setup state
			players =  PlayerHash.Deserialize(xml);
			GameUI.GameState = GameUI.state.waiturn;
			for(int i =0 ; i < players.players.Count; i++)
			{
				if(players.players[i].id == local.id)
				{
					local = players.players[i];
				}
			}
			if (uinterface != null) {
					uinterface.sendMessage (players.players, local, -1);
				} else {
					Debug.Log ("ZZuinterface is null");
				}
			if(local.type == (int)type.server)
			{
				waitturnStart();
			}
			break;
		case (int)rpcs.turn_start:
			players =  PlayerHash.Deserialize(xml);
			GameUI.GameState = GameUI.state.turn;
			Debug.Log("ZZrunning turn_start");
			
			// Adds this turn's score row; `DetectiveEnd` writes into the last row.
			score.Add(new playerInfo.ScoreItem());
			if (uinterface != null) {
					uinterface.sendMessage (players.players, local, 1);
				} else {
					Debug.Log ("ZZuinterface is null");
				}
		
			break;

		
		case (int)rpcs.hint_update:
			// Handled on the server: the hints and puzzle of the matching player are merged, and
			// the whole list is rebroadcast as `update`.
			playerInfo.PlayerData p4 = playerInfo.PlayerData.Deserialize(xml);
				for(int i = 0; i < players.players.Count; i++)
				{
					if(p4.id == players.players[i].id)
					{
						players.players[i].hints=p4.hints;
						players.players[i].puz = p4.puz;
					}
				}
				
				manager.RPC("getRPC",RPCMode.All,players.Serialize(),(int)rpcs.update);
			break;
			
		case (int)rpcs.detective_end:
			// The answer is merged and broadcast before `DetectiveEnd` runs, so peers first see
			// the raw answer and then the credited result in `update_puzzle`.
			playerInfo.PlayerData p1 = playerInfo.PlayerData.Deserialize(xml);
			
		 	for(int i = 0; i < players.players.Count; i++)
			{ 	 
				if(p1.id == players.players[i].id)
				{
					players.players[i].answer = p1.answer;
				}
			}
			manager.RPC("getRPC",RPCMode.All,players.Serialize(),(int)rpcs.update);
			
			DetectiveEnd(0,p1);
			break;
            
		case (int)rpcs.update_puzzle:
			players =  PlayerHash.Deserialize(xml);
			if (uinterface != null) {
					uinterface.sendMessage (players.players, local, 5);
				} else {
					Debug.Log ("ZZuinterface is null");
				}

			break;
			
		case (int)rpcs.turn_end:
			// Only the server should receive this. It advances the master on the list it was sent
			// and broadcasts the result.
			players =  PlayerHash.Deserialize(xml);
			Debug.Log("ZZrunning turn_end");
			Debug.Log("TIMEOUT 3running turn_end");
			//next turn for other members
			allocateNextTurn();
			Debug.Log("TIMEOUT 2 starting aturn ");
			manager.RPC("getRPC",RPCMode.All,players.Serialize(),(int)rpcs.turn_change);

			break;
			
		case (int)rpcs.turn_reset:
			players =  PlayerHash.Deserialize(xml);
			Debug.Log("ZZrunning turn_reset");
			Debug.Log("TIMEOUT 3running turn_reset");
			Debug.Log("TIMEOUT 2 reseting turn ");
			manager.RPC("getRPC",RPCMode.All,players.Serialize(),(int)rpcs.reset);
			break;
			
		case (int)rpcs.turnchange:
			players =  PlayerHash.Deserialize(xml);
			Debug.Log("ZZrunning turnchange");
			Debug.Log("TIMEOUT 3running turnchange");
			
			manager.RPC("getRPC",RPCMode.All,players.Serialize(),(int)rpcs.turn_change);
			
			break;
		
		case (int)rpcs.detective_start:
			players =  PlayerHash.Deserialize(xml);
			Debug.Log("ZZrunning detective_start");
			if (uinterface != null) {
					uinterface.sendMessage (players.players, local, 3);
				} else {
					Debug.Log ("ZZuinterface is null");
				}
			break;
			
		case (int)rpcs.master_end:
			//master can send the next equation
			players =  PlayerHash.Deserialize(xml);
			Debug.Log("ZZrunning master_end");
			manager.RPC("getRPC",RPCMode.All,players.Serialize(),(int)rpcs.start_bot);
			break;
		case (int)rpcs.foul_reinitiate:
			players =  PlayerHash.Deserialize(xml);
			Debug.Log("ZZrunning foul_reinitiate");
			manager.RPC("getRPC",RPCMode.All,players.Serialize(),(int)rpcs.state_reinitiate);
				
			break;
		case (int)rpcs.exit_back:
			players =  PlayerHash.Deserialize(xml);
			Debug.Log("ZZexitback");
			manager.RPC("getRPC",RPCMode.All,players.Serialize(),(int)rpcs.exit);
			
			break;
			
		case (int)rpcs.foul_raised:
			players =  PlayerHash.Deserialize(xml);
			Debug.Log("ZZrunning foul_raised");
			manager.RPC("getRPC",RPCMode.All,players.Serialize(),(int)rpcs.state_foul);

			break;
		case (int)rpcs.foul_raised_a:
			players =  PlayerHash.Deserialize(xml);
			Debug.Log("ZZrunning rpcs foul_raised_a");
			manager.RPC("getRPC",RPCMode.All,players.Serialize(),(int)rpcs.state_foul_a);
				
			break;
		case (int)rpcs.foul_raised_b:
			players =  PlayerHash.Deserialize(xml);
			Debug.Log("ZZrunning rpcs foul_raised_b");
			manager.RPC("getRPC",RPCMode.All,players.Serialize(),(int)rpcs.state_foul_b);
			
			break;
			
		case (int)rpcs.game_won:
			// Stops every coroutine on `manager` before notifying Android, so no pending timer can
			// start another turn.
			manager.StopAllCoroutines();
			players =  PlayerHash.Deserialize(xml);
			Debug.Log("ZZrunning start_bot");
			if (uinterface != null) {
					uinterface.sendMessage (players.players, local, 7);
				} else {
					Debug.Log ("ZZuinterface is null");
				}
			Debug.Log("ZZcompleted game_won");
			
			break;
	     
		case (int)rpcs.state_reinitiate:
			
			
			players =  PlayerHash.Deserialize(xml);
			Debug.Log("ZZrunning state_reinitiate");
			if (uinterface != null) {
					uinterface.sendMessage (players.players, local, 14);
				} else {
					Debug.Log ("ZZuinterface is null");
				}
			Debug.Log("ZZstate_reinitiate");
			break;
		
		case (int)rpcs.exit:
			
			
			players =  PlayerHash.Deserialize(xml);
			Debug.Log("ZZrunning exit on back");
			if (uinterface != null) {
					uinterface.sendMessage (players.players, local, 17);
				} else {
					Debug.Log ("ZZuinterface is null");
				}
			Debug.Log("ZZexit");
			break;
		
			
		case (int)rpcs.state_foul:
			
			
			players =  PlayerHash.Deserialize(xml);
			Debug.Log("ZZrunning state_foul");
			if (uinterface != null) {
					uinterface.sendMessage (players.players, local, 12);
				} else {
					Debug.Log ("ZZuinterface is null");
				}
			Debug.Log("ZZstate_foul");
			break;
			
		case (int)rpcs.state_foul_a:
			
			
			players =  PlayerHash.Deserialize(xml);
			Debug.Log("ZZrunning state_foul_a");
			if (uinterface != null) {
					uinterface.sendMessage (players.players, local, 13);
				} else {
					Debug.Log ("ZZuinterface is null");
				}
			Debug.Log("ZZstate_foul_a");
			break;
			
		case (int)rpcs.state_foul_b:
			
			
			players =  PlayerHash.Deserialize(xml);
			Debug.Log("ZZrunning state_foul_b");
			if (uinterface != null) {
					uinterface.sendMessage (players.players, local, 16);
				} else {
					Debug.Log ("ZZuinterface is null");
				}
			Debug.Log("ZZstate_foul_b");
			break;
			
		case (int)rpcs.start_bot:
			
			
			players =  PlayerHash.Deserialize(xml);
			Debug.Log("ZZrunning start_bot");
			if (uinterface != null) {
					uinterface.sendMessage (players.players, local, 4);
				} else {
					Debug.Log ("ZZuinterface is null");
				}
			Debug.Log("ZZstart_bot");
			break;
		
		case (int)rpcs.turn_change:
			players =  PlayerHash.Deserialize(xml);
			Debug.Log("ZZrunning turn_change " + local.playername);
                Debug.Log("ZZrunning turn_change " + local.playername);
			if (uinterface != null) {
					uinterface.sendMessage (players.players, local, 2);
				} else {
					Debug.Log ("ZZuinterface is null");
				}
			break;
			
		case (int)rpcs.reset:
			players =  PlayerHash.Deserialize(xml);
			Debug.Log("ZZrunning reset " + local.playername);
			Debug.Log("ZZrunning reset" + local.playername);
			if (uinterface != null) {
					uinterface.sendMessage (players.players, local, 15);
				} else {
					Debug.Log ("ZZuinterface is null");
				}
			break;
			
		case (int)rpcs.disconnect:
			// The id is parsed from `xml`, and only its first matching player is removed. The
			// follow-up `join_reply` sends the list to everyone.
			Debug.Log("ZZdisconnecting player " + int.Parse(xml));
			//the receiving player has to clear the disconnected player from its players
			for(int i = 0; i < players.players.Count; i++)
				{
					if(int.Parse(xml) == players.players[i].id)
					{
						removePlayer(players.players[i],true);
						break;
					}
			}
			manager.RPC("getRPC",RPCMode.All,players.Serialize(),(int)rpcs.join_reply);
			break;
		}
		updateCurrentPlayer();
	}
	
	//---------------------QUERTIES ON DATA
	public void validateJoin(PlayerHash players)
	{
		Debug.Log(TAG + "validateJoin-------------------------------");
		for(int i = 0; i < players.players.Count ; i++)
		{
			
			Debug.Log(TAG + ":player "+players.players[i].id+": joined the game:"+getPlayerInfo().data.playername);
			if(getPlayerInfo().data.playername.Equals(players.players[i].playername))
			{
				getPlayerInfo().data.id = players.players[i].id;
			}
		}
		Debug.Log(TAG + "-------------------------------");
	}
	
	/// <summary>
	/// Returns the list entry with this peer's id, or null when it is not in the list.
	/// </summary>
	public playerInfo.PlayerData getCurrentPlayer()
	{
		Debug.Log (TAG + "getCurrentPlayer data");
		for(int i = 0; i < players.players.Count ; i++)
		{
			if(PlayerUtils.checkId(getPlayerInfo().data.id,players.players[i]) )
			{
				return players.players[i];
			}
		}
		
		return null;

	}
	
	

	public void updateCurrentPlayer()
	{
		updateCurrentPlayer2();
	}
	
	/// <summary>
	/// Waits until the end of the current frame before syncing the current player.
	/// </summary>
	IEnumerator updatePlayers()
	{
		yield return new WaitForEndOfFrame();
		updateCurrentPlayer();
	}

	/// <summary>
	/// Points the component's data at the matching list entry itself, so later edits to that entry
	/// are visible through `getPlayerInfo().data`.
	/// </summary>
	public void updateCurrentPlayer2()
	{
		Debug.Log (TAG + "updateCurrentPlayer data");
		for(int i = 0; i < players.players.Count ; i++)
		{
			if(PlayerUtils.checkId(getPlayerInfo().data.id,players.players[i]) )
			{
				Debug.Log(TAG + "updateCurrentPlayer data "+getPlayerInfo().data.id +":"+players.players[i].id);
				getPlayerInfo().data = players.players[i];
				
			}
		}
		

	}
	
	/// <summary>
	/// Admits a joiner only when its game name exactly equals this peer's game name.
	/// </summary>
	public bool validateUser(playerInfo.PlayerData p1)
	{
		Debug.LogError("validating user "+ getPlayerInfo().data.gamename +":" +p1.gamename);
		if(getPlayerInfo().data.gamename.Equals(p1.gamename)) 
		{
			return true;
		}
		return false;
	}
}
