/*
 * Tests that play out the categories event started by flipping a six, driving a Play harness with
 * scripted clicks, typing, waits and other players' commands, then checking its screen dump. They
 * cover choosing a category, answers going round the table, a bust with its agree vote deciding
 * who drinks, a repeated answer, and the answer timer running out. Each test builds its own
 * three-seat table of Ann, Bob and Cy.
 */
using System.Text.RegularExpressions;
using Xunit;

public class CategoriesTests
{
    // Three players at the table, a 6 flipped in that player's turn and its announcement over
    static Play Six(string starter, string card = "H6")
    {
        Play play = new Play().Table("Bob", "Cy");
        play.Turn(starter);
        // The 4.2 s wait outlasts the flip announcement, so the category window is open when the
        // helper returns.
        play.Run("click " + card, "wait 4.2");
        return play;
    }

    [Fact]
    public void CategoriesArePlayedRoundTheTableUntilABust()
    {
        Play play = Six("Ann");
        Assert.Contains("AnnouncementPopUp: Waiting for Ann to choose a category", play.Show());
        Assert.Contains("TextInputWindow/HeaderText: Choose a category.", play.Show());

        // Ann works through the windows while Bob and Cy act only through "as" commands, so both
        // input paths go through the same event.
        string chosen = play.Run("type InputField Cars", "click SubmitButton", "show");
        Assert.Contains("AnnouncementPopUp: Ann has chosen the category Cars", chosen);
        Assert.Contains("HeaderText: Give first answer for category: Cars", chosen);

        // Answers go Ann (Saab), Bob (Audi), so the next answerer is Cy, and the popup keeps the
        // most recent answer.
        string waiting = play.Run("type InputField Saab", "click SubmitButton", "as Bob CmdGiveAnswer Audi", "show");
        Assert.Contains("AnnouncementPopUp: Waiting for Cy to answer. \\nLast answer was: Audi", waiting);
        Assert.Contains("BasicUI/BustButton/Text: Bust", waiting);

        string busted = play.Run("as Cy CmdBustPlayer", "show");
        // Cy's bust names the last answerer, Bob, and the result lists every answer given so far
        // in this event.
        Assert.Contains("EventResultsScreen/ResultText: Bob was busted for the answer: Audi", busted);
        Assert.Contains("ResultScrollView/CategoryText(Clone): Saab", busted);
        Assert.Contains("ResultScrollView/CategoryText(Clone): Audi", busted);

        // Two of three agree: the last answerer drinks
        string ended = play.Run("click AgreeButton", "as Bob CmdBustAgree false", "as Cy CmdBustAgree true", "show");
        // Ann and Cy agree and Bob does not, so two of three agree and the busted answerer, Bob,
        // drinks 3.
        Assert.Contains("AnnouncementPopUp: Bob could not keep it up and gets to drink 3", ended);
        Assert.Contains("EventLogScrollView/CategoryText(Clone): Bob lost in the categories and had to drink 3", play.Run("click EventLogButton", "show"));
        // The flag is cleared once the result is shown, which is what lets later flips go through.
        Assert.False(play.Find<EventHandler>().eventInProgress);
    }

    [Fact]
    public void ARepeatedAnswerLosesAndTheLadiesDrinkToo()
    {
        Play play = new Play().Table("Bob", "Cy");
        play.Turn("Cy");
        play.Run("click SQ", "wait 4.2");
        play.Turn("Bob");
        // The answer order from Bob is Bob (cat), Cy (dog), then Ann, who is on turn next.
        play.Run("click H6", "wait 4.2", "as Bob CmdChooseCategory Animals", "as Bob CmdGiveAnswer cat", "as Cy CmdGiveAnswer dog");

        // Ann repeats Bob's "cat" and loses; because Cy flipped the queen of spades earlier, the
        // announcement adds that the ladies drink 2.
        string screen = play.Run("type InputField cat", "click SubmitButton", "show");

        Assert.Contains("AnnouncementPopUp: Ann could not keep it up and gets to drink 3\\nAnd the ladies drink 2!", screen);
        Assert.Contains("AnnouncementTextWindow: You lost. Drink 3", screen);
    }

    [Fact]
    public void TheTimeRunningOutLosesAfterTwentySeconds()
    {
        Play play = Six("Cy");
        // Cy picks and answers first, so Ann is the one whose timer runs.
        play.Run("as Cy CmdChooseCategory Fruit", "as Cy CmdGiveAnswer apple");

        // At 19 s the timer text already reads 0 but Ann has not yet lost; the loss only shows
        // after 20.5 s in all.
        string before = play.Run("wait 19", "show");
        Assert.Contains("AnnouncementPopUp: Waiting for Ann to answer. \\nLast answer was: apple", before);
        Assert.Contains("TextInputWindow/TextAnswerTimer: 0", before);

        string after = play.Run("wait 1.5", "show");
        Assert.Contains("AnnouncementPopUp: Ann could not keep it up and gets to drink 3", after);
        Assert.DoesNotContain("TextInputWindow", after);
    }

    [Fact]
    public void ABustWithLessThanHalfAgreeingMakesTheBusterDrinkAndALaterBustListsOnlyItsOwnAnswers()
    {
        Play play = Six("Ann");
        play.Run("type InputField Cars", "click SubmitButton", "type InputField Saab", "click SubmitButton", "as Bob CmdGiveAnswer Audi");

        // Only Ann's click (disagree) and Bob's vote go against, with Cy's vote for: one of three
        // agrees, which is under half, so the buster Cy drinks instead.
        string ended = play.Run("as Cy CmdBustPlayer", "click DisagreeButton", "as Bob CmdBustAgree false", "as Cy CmdBustAgree true", "show");
        Assert.Contains("AnnouncementPopUp: Cy could not keep it up and gets to drink 3", ended);

        play.Turn("Bob");
        // A new event with a single answer lists only that answer, so the earlier bust's Saab and
        // Audi rows must have been cleared.
        string busted = play.Run("click D6", "wait 4.2", "as Bob CmdChooseCategory Fruit", "as Bob CmdGiveAnswer apple", "as Cy CmdBustPlayer", "show");
        Assert.Contains("ResultScrollView/CategoryText(Clone): apple", busted);
        Assert.Single(Regex.Matches(busted, "ResultScrollView/CategoryText"));
        // With one listed answer the scroll content is 35 high, so the height follows the number
        // of answer rows.
        Assert.Equal(35f, UnityEngine.GameObject.Find("ResultScrollView").GetComponent<UnityEngine.RectTransform>().sizeDelta.y);
    }
}
