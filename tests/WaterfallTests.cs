/*
 * Checks the 7's waterfall through the Play harness. The starting seat must finish a countdown
 * before the waterfall begins, and each player's row in the window is read back to see the order.
 * The reported duration is parsed from the screen text and matched against the event log.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class WaterfallTests
{
    // The height of a player's line in the waterfall window
    static float Row(Play play, string name)
    {
        // Rows are named "WF" plus the lobby player id, so the name is turned into its id first; a
        // larger y is higher in the window.
        uint id = play.Find<UILobby>().playerList.First(p => p.playerName == name).playerId;
        return Game.Find("WF" + id).transform.localPosition.y;
    }

    static double Took(string screen)
    {
        // Parsing with the invariant culture reads the decimal point the same way on any machine;
        // if the sentence is missing, the group is empty and Parse throws.
        return double.Parse(Regex.Match(screen, @"This waterfall took ([0-9.]+) seconds\.").Groups[1].Value, CultureInfo.InvariantCulture);
    }

    [Fact]
    public void AWaterfallRunsFromTheStarterRoundTheTable()
    {
        Play play = new Play().Table("Bob", "Cy");
        play.Turn("Cy");

        string waiting = play.Run("click H7", "wait 4.2", "show");
        Assert.Contains("StatusText: Waiting for Cy\\nto start the waterfall ...", waiting);

        // A countdown canceled after a second doesn't count
        string canceled = play.Run("as Cy CmdStartCountdown", "wait 1", "as Cy CmdCancelCountdown", "show");
        Assert.Contains("StatusText: Countdown canceled. \\nWaiting for Cy\\nto start the waterfall ...", canceled);

        // A full countdown within the 5.5 second wait starts the waterfall; Cy's row above Ann's,
        // above Bob's, shows the order runs from the starter.
        play.Run("as Cy CmdStartCountdown", "wait 5.5");
        Assert.True(Row(play, "Cy") > Row(play, "Ann") && Row(play, "Ann") > Row(play, "Bob"));

        uint cy = play.Find<UILobby>().playerList.First(p => p.playerName == "Cy").playerId;
        Assert.Contains("WF" + cy + "/Status [DONE]", play.Run("as Cy CmdStopWaterfallTurn", "show"));

        string ended = play.Run("wait 1", "click StopButton", "show");
        Assert.DoesNotContain("WaterfallWindow", ended);
        // The duration must fall between 1.4 and 1.8 seconds, and the event log must quote exactly
        // the same number.
        Assert.InRange(Took(ended), 1.4, 1.8);
        Assert.Contains("EventLogScrollView/CategoryText(Clone): Waterfall started by Cy took " + Took(ended).ToString(CultureInfo.InvariantCulture) + " seconds.", play.Run("click EventLogButton", "show"));
    }

    [Fact]
    public void ALaterWaterfallStartsAfresh()
    {
        Play play = new Play().Table("Bob", "Cy");
        play.Turn("Ann");
        // A whole waterfall is run and stopped first so that the second one can be checked for
        // leftover state.
        play.Run("click H7", "wait 4.2", "click StartButton", "wait 5.2", "click StopButton", "wait 3", "as Bob CmdStopWaterfallTurn", "wait 3");
        play.Turn("Ann");

        string screen = play.Run("click D7", "wait 4.2", "click StartButton", "wait 5.5", "show");

        // The timer back at zero, no row still marked done and exactly three rows, one per player,
        // show that nothing carried over.
        Assert.Contains("DrinkTimer: 00 : 00", screen);
        Assert.DoesNotContain("[DONE]", screen);
        Assert.Equal(3, Regex.Matches(screen, @"WaterfallWindow/WF\d+/PlayerName").Count);
    }
}
