/*
 * Tests for dealing and flipping the deck through a Play harness, covering what each card rank
 * does, when a flip is refused, the windows, reset and the game-over table. Each test scripts
 * clicks, drags, waits and other players' "as" commands, then reads the screen dump, the "players"
 * listing, the TheLadyScript deck count and turn index, and the Statistics totals. Flips by the
 * player in turn announce the card, and after about four seconds apply its rule and pass the turn
 * on.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DeckTests
{
    // Ann hosts with Bob and Cy at the table, the deck dealt and the turn given to that player
    static Play Table(string turn)
    {
        Play play = new Play().Table("Bob", "Cy");
        play.Turn(turn);
        return play;
    }

    /// <summary>
    /// TheLadyScript holds the deck count and the turn index that the tests read and, for game
    /// over, overwrite.
    /// </summary>
    static TheLadyScript Lady(Play play) { return play.Find<TheLadyScript>(); }

    /// <summary>
    /// Returns null when the dump has no line for that card, which the tests read as the card not
    /// lying face up; the space after the name keeps one name from matching a longer one.
    /// </summary>
    static string Card(Play play, string name) { return play.Run("show").Split('\n').FirstOrDefault(l => l.StartsWith("card " + name + " ")); }

    [Fact]
    public void DealPutsFiftyTwoCardsFaceDownAndGivesSomeoneTheTurn()
    {
        Play play = new Play().Lobby("Bob", "Cy");
        // The 2.5 s wait lets the game start before the deal button is expected.
        play.Run("click StartGameButton", "wait 2.5");
        Assert.Contains("DealCardsButton", play.Show());

        string screen = play.Run("click DealCardsButton", "wait 0.1", "show");

        Assert.Contains("face-down cards: 52", screen);
        Assert.DoesNotContain("DealCardsButton", screen);
        // Exactly one seat in the listing is marked as being on turn after the deal.
        Assert.Single(play.Run("players").Split('\n'), l => l.EndsWith("<- turn"));
        Assert.Equal(52, Lady(play).cardsLeftInDeck);
    }

    [Fact]
    public void FlipAnnouncesTheCardThenPassesTheTurnAndLogsIt()
    {
        Play play = Table("Bob");

        // "@S2" names the card for Bob's flip command; a two means drink 3, and the flipped card
        // goes to the discard spot at (-27.05, 19.54).
        string screen = play.Run("as Bob CmdFlipCard @S2", "show");
        Assert.Contains("AnnouncementPopUp: Bob, Drink 3", screen);
        Assert.Contains("CardDisplay [S2]", screen);
        Assert.Contains("card S2 at (-27.05, 19.54)", screen);
        Assert.Contains("face-down cards: 51", screen);

        // After 4.1 s the rule is applied and logged and the turn moves from Bob to Cy.
        screen = play.Run("wait 4.1", "click EventLogButton", "show");
        Assert.Contains("AnnouncementPopUp: Bob gets to drink 3", screen);
        Assert.Contains("EventLogScrollView/CategoryText(Clone): Bob had to drink 3", screen);
        Assert.Contains("Cy netId 4 ready yes lady no slapper cards - <- turn", play.Run("players"));
        Assert.Equal(51, Lady(play).cardsLeftInDeck);

        // the host's click flips through DragNDrop; the discard pile stacks, the newest on top
        play.Run("click H2", "wait 4.1");
        // The newer card H2 has the smaller z, so a smaller z is what puts a card on top of the
        // pile.
        Assert.True(GameObject.Find("H2").transform.position.z < GameObject.Find("S2").transform.position.z);
        Assert.Contains("Ann netId 2 ready yes lady no slapper cards - <- turn", play.Run("players"));

        // a face-up card dragged moves for everyone
        play.Run("drag S2 -10 5");
        Assert.Equal("card S2 at (-10, 5)", Card(play, "S2").Trim());
        play.Run("as Cy CmdDragCard @S2 3,4");
        Assert.Equal("card S2 at (3, 4)", Card(play, "S2").Trim());
        play.Run("drag D3 0 0");
        // D3 is still face down and stays at the deck spot instead of going to (0, 0); the
        // comparison uses exact float Equals on the Vector2 cast, which drops z.
        Assert.Equal(new Vector2(-28.41f, 19.54f), (Vector2)GameObject.Find("D3").transform.position);
    }

    [Fact]
    public void NoFlipWhileAnEventOrASnitchVoteRuns()
    {
        Play play = Table("Ann");
        // S2's announcement is still running, so Cy's command and Ann's second click flip nothing.
        play.Run("click S2", "as Cy CmdFlipCard @D2", "click H2");
        Assert.Null(Card(play, "D2"));
        Assert.Null(Card(play, "H2"));

        play.Run("wait 4.1", "as Bob CmdSnitch @Cy 1 1");
        Assert.Contains("SnitchVoteWindow", play.Show());
        // Bob's snitch on Cy opened a vote window, and while it is open Cy's flip is refused too,
        // so the deck stays at 51.
        play.Run("as Cy CmdFlipCard @D2");
        Assert.Null(Card(play, "D2"));
        Assert.Equal(51, Lady(play).cardsLeftInDeck);

        // the vote over, flipping goes on
        play.Run("click YesButton", "as Bob CmdSnitchVote true", "as Cy CmdSnitchVote false", "as Cy CmdFlipCard @D2");
        Assert.NotNull(Card(play, "D2"));
    }

    [Fact]
    public void AceLetsThePlayerInTurnPickWhoDrinksThree()
    {
        Play play = Table("Ann");

        string screen = play.Run("click HA", "wait 4.1", "show");
        Assert.Contains("SelectPlayerWindow/HeaderText: Give 3 drinks to a player", screen);
        foreach (string name in new[] { "Ann", "Bob", "Cy", "Random" })
            Assert.Single(screen.Split('\n'), l => l == "EventCanvas/SelectPlayerWindow/PlayerButton(Clone)/Text: " + name);

        screen = play.Run("click Cy", "show");
        Assert.DoesNotContain("SelectPlayerWindow", screen);
        Assert.Contains("AnnouncementPopUp: Ann has given 3 drinks to Cy.\\nEnjoy!", screen);
        Assert.Contains("AnnouncementTextWindow: Ann gave you 3 drinks.", screen);
        screen = play.Run("click EventLogButton", "show");
        Assert.Contains("EventLogScrollView/CategoryText(Clone): Ann gave 3 drinks to Cy", screen);

        // Giving counts for the giver under drinksGiven, and for the receiver under both
        // drinksReceived and totalDrinks.
        var stats = play.Find<Statistics>().GetPlayerStatistics();
        Assert.Equal(3, stats.Single(s => s.playerName == "Ann").drinksGiven);
        Assert.Equal(3, stats.Single(s => s.playerName == "Cy").drinksReceived);
        Assert.Equal(3, stats.Single(s => s.playerName == "Cy").totalDrinks);

        // After Bob leaves, the next window has a button each for the players left, and none of the last window
        play.Turn("Ann");
        // Bob leaves before the second ace, so its window lists only Ann, Cy and Random, with no
        // buttons left over from the first window.
        screen = play.Run("leave Bob", "click SA", "wait 4.1", "show");
        Assert.Equal(new[] { "Ann", "Cy", "Random" }, screen.Split('\n').Where(l => l.StartsWith("EventCanvas/SelectPlayerWindow/PlayerButton(Clone)/Text: ")).Select(l => l.Substring(l.IndexOf(": ") + 2)));
    }

    [Fact]
    public void AceWithNoPickInTwentySecondsPicksAtRandom()
    {
        Play play = Table("Bob");

        play.Run("as Bob CmdFlipCard @CA", "wait 4.1");
        Assert.Contains("SelectPlayerWindow", play.Show());
        // With no pick after 20.5 s, a target is chosen at random, but the giver is still credited
        // with 3.
        string screen = play.Run("wait 20.5", "show");

        Assert.DoesNotContain("SelectPlayerWindow", screen);
        Assert.Contains("AnnouncementPopUp: Bob has given 3 drinks to", screen);
        Assert.Equal(3, play.Find<Statistics>().GetPlayerStatistics().Single(s => s.playerName == "Bob").drinksGiven);
        Assert.Equal(51, Lady(play).cardsLeftInDeck);
    }

    [Fact]
    public void PeerInTurnPicksThroughItsCommandEvenItself()
    {
        Play play = Table("Bob");

        string screen = play.Run("as Bob CmdFlipCard @HA", "wait 4.1", "as Bob CmdGiveDrinks @Bob 3", "show");

        // Bob picking himself gets its own wording and counts 3 under every one of his three
        // totals.
        Assert.Contains("AnnouncementPopUp: Bob has given 3 drinks to.. themselves?", screen);
        PlayerStats bob = play.Find<Statistics>().GetPlayerStatistics().Single(s => s.playerName == "Bob");
        Assert.Equal(new[] { 3, 3, 3 }, new[] { bob.drinksGiven, bob.drinksReceived, bob.totalDrinks });
        Assert.Contains("Cy netId 4 ready yes lady no slapper cards - <- turn", play.Run("players"));
    }

    [Fact]
    public void TwoMakesThePlayerInTurnDrinkThreeAndFiveByColour()
    {
        Play play = Table("Cy");
        // A red two still means drink 3 for the player in turn.
        Assert.Contains("AnnouncementTextWindow: Tough luck. Drink 3", play.Run("as Cy CmdFlipCard @D2", "wait 4.1", "show"));
        Assert.Equal(3, play.Find<Statistics>().GetPlayerStatistics().Single(s => s.playerName == "Cy").totalDrinks);

        // a black five: drink 5
        play.Turn("Cy");
        string screen = play.Run("click C5", "wait 4.1", "show");
        Assert.Contains("AnnouncementPopUp: Cy gets to drink 5", screen);
        Assert.Contains("AnnouncementTextWindow: Tough luck. Drink 5", screen);

        // a red five: give 5
        play.Turn("Cy");
        screen = play.Run("click H5", "show");
        Assert.Contains("AnnouncementPopUp: Cy, pick a player to drink 5.", screen);
        screen = play.Run("wait 4.1", "click Ann", "show");
        Assert.Contains("AnnouncementPopUp: Cy has given 5 drinks to Ann.\\nEnjoy!", screen);
        var stats = play.Find<Statistics>().GetPlayerStatistics();
        Assert.Equal(5, stats.Single(s => s.playerName == "Cy").drinksGiven);
        // Cy's total is 3 from D2 plus 5 from C5; giving 5 to Ann adds to drinksGiven but not to
        // Cy's own total.
        Assert.Equal(8, stats.Single(s => s.playerName == "Cy").totalDrinks);
    }

    [Fact]
    public void ThreeMakesThePlayerInTurnAndTheNextTwoDrinkWrappingRound()
    {
        Play play = Table("Bob");

        string screen = play.Run("click S3", "wait 4.1", "show");

        // Bob drinks 1 and the next two seats 2 and 3; stats come in seat order Ann, Bob, Cy,
        // hence 3, 1, 2.
        Assert.Contains("AnnouncementPopUp: Bob Drink 1,\\nCy Drink 2,\\nAnn Drink 3", screen);
        var stats = play.Find<Statistics>().GetPlayerStatistics();
        Assert.Equal(new[] { 3, 1, 2 }, stats.Select(s => s.totalDrinks));
        Assert.Contains("CategoryText(Clone): 1,2,3 drinks to Bob, Cy, Ann", play.Run("click EventLogButton", "show"));

        // from the last seat the next two are the first ones
        Assert.Equal(2, Lady(play).playerTurn);
        Assert.Contains("AnnouncementPopUp: Cy Drink 1,\\nAnn Drink 2,\\nBob Drink 3", play.Run("click D3", "wait 4.1", "show"));
    }

    [Fact]
    public void WindowsOpenCloseAndAnnounce()
    {
        Play play = Table("Ann");

        Assert.Contains("EventLogWindow", play.Run("click EventLogButton", "show"));
        Assert.DoesNotContain("EventLogWindow", play.Run("click CloseButton", "show"));
        Assert.Contains("KingRulesWindow", play.Run("click KingRulesButton", "show"));
        Assert.DoesNotContain("KingRulesWindow", play.Run("click CloseKingRulesButton", "show"));
        Assert.Contains("BasicRulesWindow", play.Run("click BasicRulesButton", "show"));
        Assert.DoesNotContain("BasicRulesWindow", play.Run("click CloseButton", "show"));

        play.Run("click S2", "wait 4.1");
        Assert.Contains("AnnouncementTextWindow", play.Show());
        Assert.DoesNotContain("AnnouncementTextWindow", play.Run("click CloseButton", "show"));

        // These two buttons are expected to show only this fixed popup text.
        Assert.Contains("AnnouncementPopUp: Player X drink Y", play.Run("click GiveDrinksButton", "show"));
        Assert.Contains("AnnouncementPopUp: Category", play.Run("click SubmitTextButton", "show"));
    }

    [Fact]
    public void ResetClearsTheTableAndDealsAFreshDeck()
    {
        Play play = Table("Ann");
        play.Run("click S2", "wait 4.1", "drag S2 -10 5");
        Assert.Equal(51, Lady(play).cardsLeftInDeck);

        string screen = play.Run("click ResetButton", "wait 0.1", "show");

        Assert.DoesNotContain("card S2", screen);
        Assert.Contains("face-down cards: 52", screen);
        // All 52 Card-tagged objects are back, so the reset leaves neither a flipped card over nor
        // one missing.
        Assert.Equal(52, GameObject.FindGameObjectsWithTag("Card").Length);
        Assert.Equal(52, Lady(play).cardsLeftInDeck);
        play.Run("click D2", "wait 4.1");
        Assert.Contains("card D2 at (-27.05, 19.54)", play.Show());
    }

    [Fact]
    public void GameOverAfterTheLastCardListsEveryPlayer()
    {
        Play play = Table("Ann");
        play.Run("click HA", "wait 4.1", "click Bob");
        // With the count forced to 1, the next flip is the last card and ends the game.
        Lady(play).cardsLeftInDeck = 1;
        Assert.DoesNotContain("GameOverScreen", play.Show());

        // After the ace the turn is Bob's, so Ann's click flips S2 for Bob, who then has 3 from
        // the ace plus 3 from the two, which is the 6 checked below.
        string screen = play.Run("click S2", "wait 4.1", "show");

        Assert.Contains("GameOverScreen", screen);
        string[] rows = screen.Split('\n').Where(l => l.Contains("GameOverPlayerRow(Clone)/")).ToArray();
        // Each player gets a row of 14 columns, in seat order: Ann in 0..13, Bob from 14, Cy from
        // 28.
        Assert.Equal(3 * 14, rows.Length);
        Assert.Equal(new[] { "Ann the Queen", "0", "3", "0" }, rows.Take(4).Select(l => l.Substring(l.IndexOf(": ") + 2)));
        Assert.EndsWith("Column10: Bob", rows[9]);
        Assert.EndsWith("Column1: Bob the Drunk", rows[14]);
        Assert.EndsWith("Column2: 6", rows[15]);
        Assert.EndsWith("Column9: Ann", rows[22]);
        Assert.EndsWith("Column1: Cy the Average Joe", rows[28]);
    }
}
