/*
 * Plays tables through Play to check the lady rules, asserting on screen text, player lines,
 * statistics and card places: a flipped queen makes its taker a lady, ladies drink with a slap's
 * slowest, a third lady stops the oldest, and a lady's second queen opens a pick of two ladies.
 * Places are compared as Vector2, so z is ignored.
 */
using System.Linq;
using Mirror;
using UnityEngine;
using Xunit;

public class LadyTests
{
    // That player flips that card and its event runs
    static string Flip(Play play, string player, string card)
    {
        // Setting the turn first lets any player flip whatever the deal chose, and the 4.5 s wait
        // lets the card's event finish before the output is read.
        play.Turn(player);
        return play.Run("click " + card, "wait 4.5");
    }

    static Vector3 LadyPlace(Play play, string player)
    {
        // The lobby playerId keys NetworkServer.spawned, and the player object's first child is
        // where that player's lady queen is placed.
        uint id = play.Find<UILobby>().playerList.First(p => p.playerName == player).playerId;
        return NetworkServer.spawned[id].transform.GetChild(0).position;
    }

    static Vector3 At(string card) { return GameObject.Find(card).transform.position; }

    static PlayerStats Stats(Play play, string player)
    {
        return play.Find<Statistics>().GetPlayerStatistics().First(s => s.playerName == player);
    }

    [Fact]
    public void QueenMakesTheTakerALady()
    {
        Play play = new Play().Table("Bob", "Cy");
        play.Turn("Bob");

        // After 1 s the generic announcement shows; by 4.5 s in all it has been replaced by one
        // naming Bob.
        Assert.Contains("AnnouncementPopUp: A new Lady is in the house!", play.Run("click HQ", "wait 1", "show"));
        string screen = play.Run("wait 3.5", "players", "click EventLogButton", "show");

        Assert.Contains("Bob netId 3 ready yes lady yes HQ", screen);
        Assert.Equal((Vector2)LadyPlace(play, "Bob"), (Vector2)At("HQ"));
        Assert.Contains("AnnouncementPopUp: Bob has become a Lady!", screen);
        Assert.Contains("EventLogScrollView/CategoryText(Clone): Bob has become a Lady!", screen);
    }

    [Fact]
    public void LadiesDrinkWhenALoserDrinks()
    {
        Play play = new Play().Table("Bob", "Cy");
        Flip(play, "Ann", "HQ");
        Flip(play, "Bob", "DQ");
        play.Turn("Cy");

        // Cy completes first, then the host by SlapButton, then Bob, so Bob is the slowest.
        string screen = play.Run("click H4", "wait 0.1", "as Cy CmdSlapperCompleted", "click SlapButton", "as Bob CmdSlapperCompleted", "show");

        Assert.Contains("AnnouncementPopUp: Bob was the slowest. Drink 3\\nAnd the ladies drink 2!", screen);
        PlayerStats ann = Stats(play, "Ann"), bob = Stats(play, "Bob");
        // Bob, both lady and loser, drinks 3 rather than 3 plus 2, while Ann drinks only the
        // ladies' 2.
        Assert.Equal((2, 2, 3), (ann.totalDrinks, ann.drinksAsLady, ann.roundsAsLady));
        Assert.Equal((3, 3, 2), (bob.totalDrinks, bob.drinksAsLady, bob.roundsAsLady));
        Assert.Equal(0, Stats(play, "Cy").totalDrinks);
    }

    [Fact]
    public void WithTwoLadiesOutTheNextQueenStopsTheOldest()
    {
        Play play = new Play().Table("Bob", "Cy");
        Flip(play, "Ann", "HQ");
        Flip(play, "Bob", "DQ");

        // The default count is two, so Cy's queen makes a third: Ann, the oldest, is stopped and
        // HQ goes to (-27.05, 19.54), the spot dropped queens go to in these tests.
        string screen = Flip(play, "Cy", "SQ") + play.Run("players", "show");

        Assert.Contains("Ann netId 2 ready yes lady no", screen);
        Assert.Contains("Bob netId 3 ready yes lady yes DQ", screen);
        Assert.Contains("Cy netId 4 ready yes lady yes SQ", screen);
        Assert.Contains("card HQ at (-27.05, 19.54)", screen);
        Assert.Equal((Vector2)LadyPlace(play, "Cy"), (Vector2)At("SQ"));
    }

    [Fact]
    public void LadyTakingAnotherQueenSplitsThemAsAPeerPicks()
    {
        Play play = new Play().Table("Bob", "Cy");
        Flip(play, "Cy", "HQ");

        Assert.Contains("SelectPlayerWindow/HeaderText: Pick the first lady!", Flip(play, "Cy", "DQ") + play.Show());
        Assert.DoesNotContain("starting event", play.Run("as Bob CmdFlipCard @D2")); // no flip until the split is done
        Assert.Contains("SelectPlayerWindow/HeaderText: Pick the second lady!", play.Run("as Cy CmdChooseLady @Bob", "show"));
        string screen = play.Run("as Cy CmdChooseLady @Ann", "players", "show");

        // The first pick gets the picker's older queen HQ, the second gets the new DQ.
        Assert.Contains("AnnouncementPopUp: Bob has become the older Lady and \\nAnn is now the younger Lady.", screen);
        Assert.Contains("Ann netId 2 ready yes lady yes DQ", screen);
        Assert.Contains("Bob netId 3 ready yes lady yes HQ", screen);
        Assert.Contains("Cy netId 4 ready yes lady no", screen);
        Assert.Equal((Vector2)LadyPlace(play, "Bob"), (Vector2)At("HQ"));
        Assert.Equal((Vector2)LadyPlace(play, "Ann"), (Vector2)At("DQ"));
    }

    [Fact]
    public void SplitStopsBothLadiesAndAsksAgainForTheSameLady()
    {
        Play play = new Play().Table("Bob", "Cy");
        Flip(play, "Ann", "HQ");
        Flip(play, "Bob", "DQ");
        Flip(play, "Bob", "SQ");

        // The host picks here; choosing Bob twice is refused and the second lady is asked for
        // again.
        string screen = play.Run("click Bob", "click Bob", "show");
        Assert.Contains("SelectPlayerWindow/HeaderText: Pick the second lady!", screen);
        Assert.DoesNotContain("older Lady", screen);

        screen = play.Run("click Cy", "players", "show");
        // As in the pick above, the first pick keeps the older DQ and the second gets the new SQ,
        // while Ann is stopped.
        Assert.Contains("AnnouncementPopUp: Bob has become the older Lady and \\nCy is now the younger Lady.", screen);
        Assert.Contains("Ann netId 2 ready yes lady no", screen);
        Assert.Contains("Bob netId 3 ready yes lady yes DQ", screen);
        Assert.Contains("Cy netId 4 ready yes lady yes SQ", screen);
        Assert.Contains("card HQ at (-27.05, 19.54)", screen);
    }

    [Fact]
    public void WithOneLadyHerOwnNextQueenPassesItOnToHer()
    {
        Play play = new Play().Lobby("Bob");
        // As Play.Table, but the lady count is typed before the game starts.
        play.Run("type LadyCountField 1", "click StartGameButton", "wait 2.5", "click DealCardsButton", "wait 0.1");
        Flip(play, "Ann", "HQ");

        // With one slot, Ann's second queen replaces her first without a pick, and the turn passes
        // on to Bob.
        string screen = Flip(play, "Ann", "DQ") + play.Run("players", "show");

        Assert.DoesNotContain("SelectPlayerWindow", screen);
        Assert.Contains("AnnouncementPopUp: Ann has become a Lady!", screen);
        Assert.Contains("Ann netId 2 ready yes lady yes DQ", screen);
        Assert.Contains("Bob netId 3 ready yes lady no slapper cards - <- turn", screen);
        Assert.Contains("card HQ at (-27.05, 19.54)", screen);
    }
}
