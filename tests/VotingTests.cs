/*
 * Checks the J vote, the K's rules and snitching through the same command harness, with Ann as
 * host and Bob and Cy as peers. The helpers play a card for a seat, let Ann write a rule as king,
 * and fill in the snitch window from Ann's side. The tests then send each peer's vote by command.
 * A result is only announced once every seat has voted, and its effects are read back from the
 * popups and the statistics.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// A J (voting), a K (king's rule) and snitching, played by Ann (host), Bob and Cy (peers)
public class VotingTests
{
    // Flips a card for the host and lets its announcement run
    static string Flip(Play play, string turn, string card)
    {
        play.Turn(turn);
        return play.Run("click " + card, "wait 4.2", "show");
    }

    // Ann is king and makes a rule through the text window
    static string MakeRule(Play play, string card, string rule)
    {
        Flip(play, "Ann", card);
        // Opening the king's rules window after submitting makes the returned dump list the
        // numbered rule.
        return play.Run("type InputField " + rule, "click SubmitButton", "click KingRulesButton", "show");
    }

    // Ann snitches on a player through the snitch window
    static string Snitch(Play play, string target, string rule, string count)
    {
        // The count is typed as text, so callers can pass a non-number to reach the window's input
        // check.
        return play.Run("click SnitchButton", "click " + target, "click " + rule, "type RulesBrokenInput " + count,
            "click SubmitButton", "show");
    }

    static PlayerStats Stats(Play play, string name)
    {
        // First throws if the name has no entry in the statistics.
        return play.Find<Statistics>().GetPlayerStatistics().First(s => s.playerName == name);
    }

    [Fact]
    public void JackIsAVoteTheMostVotedDrinksThree()
    {
        Play play = new Play().Table("Bob", "Cy");

        string screen = Flip(play, "Ann", "HJ");
        Assert.Contains("SelectPlayerWindow/HeaderText: Vote for a player to drink 3.", screen);
        // Besides the players, the vote list offers a Random choice.
        Assert.Contains("SelectPlayerWindow/PlayerButton(Clone)/Text: Random", screen);

        // Ann's click is her vote for Bob, and Bob votes Cy; with Cy's vote still missing, the
        // popup waits on Cy.
        screen = play.Run("click Bob", "as Bob CmdGiveVotes @Cy", "show");
        Assert.Contains("AnnouncementPopUp: Waiting for player(s): \\nCy\\nto vote...", screen);

        screen = play.Run("as Cy CmdGiveVotes @Bob", "show");
        // Bob gets two votes (Ann's and Cy's) against Cy's one, so he drinks 3 and his
        // votesReceived is 2.
        Assert.Contains("AnnouncementPopUp: Bob,\\nyou received the most votes. Drink 3", screen);
        Assert.Contains("AnnouncementTextWindow: You received the most votes. Drink 3", screen);
        Assert.Equal(3, Stats(play, "Bob").totalDrinks);
        Assert.Equal(2, Stats(play, "Bob").votesReceived);
    }

    [Fact]
    public void ATieVotesAgainAndASecondTiePicksAtRandom()
    {
        Play play = new Play().Table("Bob", "Cy");
        Flip(play, "Ann", "HJ");

        // Ann votes Bob, Bob votes Cy and Cy votes Ann, a three-way tie of one vote each, which
        // restarts the vote with the same header.
        string screen = play.Run("click Bob", "as Bob CmdGiveVotes @Cy", "as Cy CmdGiveVotes @Ann", "show");
        Assert.Contains("AnnouncementPopUp: It's a tie! Voting starting again!", screen);
        Assert.Contains("SelectPlayerWindow/HeaderText: Vote for a player to drink 3.", screen);

        // The same split again; on a second tie one player is picked at random, so only the total
        // of 3 drunk across all three is fixed.
        screen = play.Run("click Bob", "as Bob CmdGiveVotes @Cy", "as Cy CmdGiveVotes @Ann", "show");
        Assert.Contains("you were chosen randomly", screen);
        Assert.Contains("AnnouncementTextWindow: You were randomly selected. Drink 3", screen);
        Assert.Equal(3, new[] { "Ann", "Bob", "Cy" }.Sum(p => Stats(play, p).totalDrinks));
    }

    [Fact]
    public void KingsRuleIsAnnouncedAndListed()
    {
        Play play = new Play().Table("Bob", "Cy");

        string screen = MakeRule(play, "HK", "No pointing");
        Assert.Contains("AnnouncementPopUp: King Ann has degreed a new rule: \\nNo pointing", screen);
        Assert.Contains("KingRulesWindow/KingRules1: Rule 1: No pointing", screen);

        play.Turn("Cy");
        // Cy's K lets Cy add a rule by command, and it is numbered 2 after Ann's first rule.
        screen = play.Run("click CloseKingRulesButton", "click SK", "wait 4.2", "as Cy CmdAddRule No first names", "click KingRulesButton", "show");
        Assert.Contains("KingRulesWindow/KingRules2: Rule 2: No first names", screen);
    }

    [Fact]
    public void SnitchVoteFindsTheTargetGuiltyAndTheLadiesDrink()
    {
        Play play = new Play().Table("Bob", "Cy");
        MakeRule(play, "HK", "No pointing");
        Flip(play, "Cy", "SQ"); // Cy becomes a lady

        // Ann reports Bob for breaking rule 1 twice; submitting closes the snitch window and opens
        // the vote window.
        string screen = Snitch(play, "Bob", "Rule 1", "2");
        Assert.Contains("SnitchVoteWindow: Ann snitched on Bob!\\nRule: 1\\nNumber of times: 2", screen);
        Assert.DoesNotContain("SnitchingWindow", screen);

        // No card is flipped and no second snitch starts while the vote runs
        play.Turn("Bob");
        // While the vote is open, Bob's flip and Cy's snitch on Ann are both ignored.
        screen = play.Run("click H2", "as Cy CmdSnitch @Ann 1 5", "show");
        Assert.DoesNotContain("card H2", screen);
        Assert.Contains("SnitchVoteWindow: Ann snitched on Bob!", screen);

        // Ann and Cy vote yes and Bob votes no; with two of three yes, Bob is guilty and drinks 6
        // for the 2 breaks, and Cy drinks 2 as a lady.
        screen = play.Run("click YesButton", "as Bob CmdSnitchVote false", "as Cy CmdSnitchVote true", "show");
        Assert.Contains("AnnouncementTextWindow: The jury deemed you guilty. Drink 6", screen);
        Assert.Contains("AnnouncementPopUp: Bob was deemed guilty. They get to drink 6", screen);
        // After the announcement wait no popup is left, and H2 then flips normally because the
        // vote is over.
        Assert.DoesNotContain("AnnouncementPopUp", play.Run("wait 4.2", "show"));
        Assert.Equal(2, Stats(play, "Bob").rulesBroken);
        Assert.Equal(2, Stats(play, "Ann").timesSnitched);
        Assert.Equal(2, Stats(play, "Cy").drinksAsLady);
        Assert.Contains("card H2", play.Run("click H2", "show"));

        // A vote passing while the 2 is announced leaves its drinker, and the vote's timer leaves the 2's result open
        Snitch(play, "Cy", "Rule 1", "1");
        // All three vote yes against Cy while the H2 is still announced; after the wait the popup
        // shown is the 2's, naming Bob, not the verdict.
        screen = play.Run("click YesButton", "as Bob CmdSnitchVote true", "as Cy CmdSnitchVote true", "wait 4.2", "show");
        Assert.Contains("AnnouncementPopUp: Bob gets to drink 3", screen);
    }

    [Fact]
    public void SnitchVoteWithLessThanHalfYesIsNotGuilty()
    {
        Play play = new Play().Table("Bob", "Cy");
        MakeRule(play, "HK", "No pointing");
        Snitch(play, "Bob", "Rule 1", "2");

        // Only Ann votes yes, one of three, which is less than half, so Bob is not guilty and no
        // broken rule is counted.
        string screen = play.Run("click YesButton", "as Bob CmdSnitchVote false", "as Cy CmdSnitchVote false", "show");

        Assert.Contains("AnnouncementPopUp: The jury has deemed Bob not guilty.", screen);
        Assert.Equal(0, Stats(play, "Bob").rulesBroken);
    }

    [Fact]
    public void SnitchingNeedsANumberAndARuleThatWasMade()
    {
        Play play = new Play().Table("Bob", "Cy");
        MakeRule(play, "HK", "No pointing");

        // "twice" is not a number, so submitting leaves the snitch window open and no vote starts.
        string screen = Snitch(play, "Bob", "Rule 1", "twice");
        Assert.Contains("SnitchingWindow", screen);
        Assert.DoesNotContain("SnitchVoteWindow", screen);
        // Only rule 1 was made, so picking rule 2 still starts no vote even with a valid count,
        // and the handler's vote flag stays false.
        screen = play.Run("type RulesBrokenInput 2", "click Rule 2", "click SubmitButton", "show");
        Assert.Contains("SnitchingWindow", screen);
        Assert.DoesNotContain("SnitchVoteWindow", screen);
        Assert.False(play.Find<EventHandler>().snitchVoteInProgress);
    }
}
