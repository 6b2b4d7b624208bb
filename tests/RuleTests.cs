/*
 * Checks game rules through Phones: how round moves with answers and TurnEnds, how scores give
 * ranks, and that empty foul data changes nothing.
 */
using System.Collections.Generic;
using Xunit;

public class RuleTests
{
	[Fact]
	public void AfterARightAnswerTheRoundGoesUpByTwoFromTheFirstPlayerUpToMaxRound()
	{
		Phones phones = Phones.Started("ann", "bob");
		phones.Send("ann", "Attempt", "{\"id\":0,\"answer\":1}");
		// After a right answer, bob's TurnEnd leaves round 0 and ann's brings it to 2. With
		// maxRound lowered to 2 on ann's local data, a second cycle leaves round at 2.
		phones.Send("bob", "TurnEnd");
		Assert.Equal(0, phones.Players(2, "ann")[0].round);
		phones.Send("ann", "TurnEnd");
		Assert.Equal(2, phones.Players(2, "ann")[0].round);
		phones.Script("ann").local.maxRound = 2;
		phones.Send("ann", "Attempt", "{\"id\":0,\"answer\":1}");
		phones.Send("bob", "TurnEnd");
		phones.Send("ann", "TurnEnd");
		Assert.Equal(2, phones.Players(2, "ann")[0].round);
	}

	[Fact]
	public void TheHigherScoreRanksFirstAndTiedScoresShareARank()
	{
		Phones phones = Phones.Started("ann", "bob", "cat");
		phones.Send("ann", "Attempt", "{\"id\":0,\"answer\":1}");
		// ann and cat each score once while bob scores nothing, so ann and cat both rank 1 and bob
		// ranks 2.
		phones.Send("cat", "Attempt", "{\"id\":2,\"answer\":1}");
		List<playerInfo.PlayerData> players = phones.Players(5, "cat");
		Assert.Equal(1, players[0].puz.rank);
		Assert.Equal(2, players[1].puz.rank);
		Assert.Equal(1, players[2].puz.rank);
	}

	[Fact]
	public void EmptyFoulDataChangesNoEquationOrTarget()
	{
		Phones phones = Phones.Started("ann", "bob");
		phones.Send("bob", "FoulRaised", "5");
		// The code-13 list still carries the 5 from FoulRaised in the first entry. Its target
		// stays null because nothing ever set it.
		phones.Send("bob", "FoulRaisedForNoPawn", "");
		Assert.Equal("5", phones.Players(13, "ann")[0].equation);
		Assert.Null(phones.Players(13, "ann")[0].target);
	}
}
