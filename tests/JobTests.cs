/*
 * Plays whole games through Phones and checks what the app receives, both as player:code pairs and
 * as the player lists sent with them. Each test starts a fresh game, and Started has already sent
 * joinPlayerList with every name. The assertions fix which message leads to which code, for
 * example MasterEnd to 4 and Reset to 15.
 */
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using Xunit;

public class JobTests
{
	[Fact]
	public void HostingListsTheHost()
	{
		Phones phones = new Phones("ann");
		Assert.Equal("ann:0", phones.Codes());
		Assert.Equal("ann", Phones.Names(phones.Players(0, "ann")));
	}

	[Fact]
	public void JoiningListsEveryPlayerAndRefusesAnotherGame()
	{
		Phones phones = new Phones("ann", "bob");
		Assert.Equal("ann:0 bob:0", phones.Codes());
		Assert.Equal("ann bob", Phones.Names(phones.Players(0, "bob")));
		Assert.Equal(1, phones.Players(0, "bob")[1].id);
		// Join clears the events first, so what follows comes from eve's attempt alone: ann and
		// bob receive code 0 again with the same two-player list, and eve gets nothing.
		phones.Join("eve", "other");
		Assert.Equal("ann:0 bob:0", phones.Codes());
		Assert.Equal("ann bob", Phones.Names(phones.Players(0, "ann")));
	}

	[Fact]
	public void StartingDropsPlayersNotListedAndChoosesTheNextMaster()
	{
		Phones phones = new Phones("ann", "bob", "cat", "dan");
		phones.Send("ann", "joinPlayerList", "[\"ann\",\"dan\"]");
		// Contains is used because other events come first. The last two events give code 1, and
		// in that list dan, the second entry, holds the turn.
		Assert.Contains("ann:-1 dan:-1", phones.Codes());
		Assert.EndsWith("ann:1 dan:1", phones.Codes());
		Assert.Equal("ann dan", Phones.Names(phones.Players(-1, "dan")));
		Assert.True(phones.Players(1, "ann")[1].turn);
	}

	[Fact]
	public void TheMastersPuzzleReachesEveryPlayer()
	{
		Phones phones = Phones.Started("ann", "bob");
		phones.Send("bob", "MasterEnd", "[3,\"+\",4]");
		Assert.Equal("ann:4 bob:4", phones.Codes());
		Assert.Equal("[3,\"+\",4]", phones.Players(4, "ann")[0].equation);
	}

	[Fact]
	public void DetectivesStartAndTheTimeoutMovesTheTurn()
	{
		Phones phones = Phones.Started("ann", "bob");
		phones.Send("bob", "DetectiveStart");
		Assert.Equal("ann:3 bob:3", phones.Codes());
		phones.Send("bob", "botDone");
		// Send clears the events first, so botDone alone gives each phone code 3 then code 2; a
		// one-player game receives the same pair.
		Assert.Equal("ann:3 bob:3 ann:2 bob:2", phones.Codes());
		Phones alone = Phones.Started("cat");
		alone.Send("cat", "botDone");
		Assert.Equal("cat:3 cat:2", alone.Codes());
	}

	[Fact]
	public void ARightAnswerScoresAndRanksButNotTheMasters()
	{
		Phones phones = Phones.Started("ann", "bob");
		phones.Send("ann", "Attempt", "{\"id\":0,\"answer\":1}");
		Assert.Equal("ann:0 bob:0 ann:5 bob:5", phones.Codes());
		List<playerInfo.PlayerData> players = phones.Players(5, "bob");
		Assert.Equal(1, players[0].puz.score);
		Assert.Equal(1, players[0].puz.rank);
		Assert.Equal(2, players[1].puz.rank);
		// After Started, bob, the second entry, holds the turn, and his own right answer leaves
		// his score at 0.
		phones.Send("bob", "Attempt", "{\"id\":1,\"answer\":1}");
		Assert.Equal(0, phones.Players(5, "bob")[1].puz.score);
	}

	[Fact]
	public void HintsAndPuzzleDropsReachEveryPlayer()
	{
		Phones phones = Phones.Started("ann", "bob");
		// bob's entry is edited locally and sent as JSON. HintUpdate gives everyone code 0 with
		// hints 2, and puzzleDrop from ann replaces his score.
		playerInfo.PlayerData bob = phones.Players(1, "bob")[1];
		bob.hints = 2;
		phones.Send("bob", "HintUpdate", bob.Serialize());
		Assert.Equal("ann:0 bob:0", phones.Codes());
		Assert.Equal(2, phones.Players(0, "ann")[1].hints);
		bob.puz.score = 4;
		phones.Send("ann", "puzzleDrop", bob.Serialize());
		Assert.Equal(4, phones.Players(0, "bob")[1].puz.score);
	}

	[Fact]
	public void TurnEndMovesTheTurnAndWrapsTurnChangeKeepsItResetResets()
	{
		Phones phones = Phones.Started("ann", "bob");
		phones.Send("bob", "TurnEnd");
		Assert.Equal("ann:2 bob:2", phones.Codes());
		Assert.True(phones.Players(2, "bob")[0].turn);
		phones.Send("bob", "TurnChange");
		Assert.Equal("ann:2 bob:2", phones.Codes());
		Assert.True(phones.Players(2, "bob")[0].turn);
		phones.Send("ann", "Reset");
		Assert.Equal("ann:15 bob:15", phones.Codes());
	}

	[Fact]
	public void FoulsReachEveryPlayer()
	{
		Phones phones = Phones.Started("ann", "bob");
		phones.Send("bob", "FoulRaised", "5");
		Assert.Equal("ann:12 bob:12", phones.Codes());
		// SendAnswer also gives code 12, and bob's entry now has the foul data 5 followed by the
		// answer 6. SendTarget then sets ann's target and leaves her equation empty.
		phones.Send("ann", "SendAnswer", "6");
		Assert.Equal("56", phones.Players(12, "bob")[1].equation);
		phones.Send("bob", "SendTarget", "7");
		Assert.Equal("7", phones.Players(12, "ann")[0].target);
		Assert.Equal("", phones.Players(12, "ann")[0].equation);
		phones.Send("bob", "FoulRaisedForNoPawn", "8");
		Assert.Equal("ann:13 bob:13", phones.Codes());
		phones.Send("bob", "FoulOutsideArena");
		Assert.Equal("ann:16 bob:16", phones.Codes());
		phones.Send("bob", "FoulReinitiate");
		Assert.Equal("ann:14 bob:14", phones.Codes());
	}

	[Fact]
	public void GameWonGivesTheWinnerTheTurnAndStopsTheTimers()
	{
		Phones phones = new Phones("ann", "bob");
		// Message neither clears the events nor runs frames, so the events are cleared by hand and
		// both messages run in the one Engine.Run.
		phones.app.events.Clear();
		phones.Message("ann", "joinPlayerList", "[\"ann\",\"bob\"]");
		phones.Message("ann", "gameWon", "bob");
		Engine.Run();
		Assert.Equal("ann:-1 bob:-1 ann:7 bob:7", phones.Codes());
		Assert.True(phones.Players(7, "ann")[1].turn);
	}

	[Fact]
	public void BotMusicPlaysOnEveryPhoneButThePlayers()
	{
		Phones phones = new Phones("ann", "bob");
		phones.Send("bob", "BotMusic1", "0");
		Assert.Equal("bob:10", phones.Codes());
	}

	[Fact]
	public void ALeavingPlayerIsDroppedFromTheList()
	{
		Phones phones = new Phones("ann", "bob", "cat");
		// cat passes its own id 2; no event reaches cat, and bob receives code 0 with ann and bob
		// listed.
		phones.Send("cat", "DisconnectPlayer", "2");
		Assert.DoesNotContain("cat", phones.Codes());
		Assert.Equal("ann bob", Phones.Names(phones.Players(0, "bob")));
	}

	[Fact]
	public void ExitAndExitOnBackTellTheApp()
	{
		Phones phones = new Phones("ann");
		phones.Send("ann", "exit");
		Assert.Equal("ann:11", phones.Codes());
		phones.Send("ann", "ExitOnBack");
		// Codes turns a null player into an empty string, so :1 is an event from send, which
		// carries no player or list.
		Assert.Equal(":1", phones.Codes());
	}

	[Fact]
	public void StoreSavesTheDefaultSettings()
	{
		Phones phones = new Phones("ann");
		// Store writes game_settings.json under settingsDir. Pointing it at this game's temporary
		// folder keeps the file apart from other tests.
		toastExample.settingsDir = phones.folder;
		phones.Send("ann", "Store");
		GameScript.Settings settings = JsonMapper.ToObject<GameScript.Settings>(File.ReadAllText(phones.folder + "game_settings.json"));
		Assert.Equal(4, settings.max_players);
		Assert.Equal(5, settings.maxRound);
	}

	[Fact]
	public void TheScoreCardIsWrittenToTheNewScoreFile()
	{
		Phones phones = Phones.Started("ann", "bob");
		phones.Send("ann", "Attempt", "{\"id\":0,\"answer\":1}");
		// ScoreDir is taken from the code-5 list after the right answer, and WriteScoreCard then
		// writes a ScoreCard JSON file at that path.
		string file = phones.Players(5, "ann")[0].ScoreDir;
		phones.Send("ann", "WriteScoreCard");
		playerInfo.ScoreItem item = JsonMapper.ToObject<playerInfo.ScoreCard>(File.ReadAllText(file)).score[0];
		Assert.Equal(1, item.status);
		Assert.Equal(1, item.drawable);
	}
}
