using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
    static readonly string[] Suits = { "H", "S", "D", "C" };

    /// <summary>
    /// Suits and the ace names share the same order, so the index maps one to the other.
    /// </summary>
    static string AceOf(string suit) =>
        "AceOf" + new[] { "Hearts", "Spades", "Diamonds", "Clubs" }[System.Array.IndexOf(Suits, suit)];

    static float AceX(string suit) { return GameObject.Find(AceOf(suit)).transform.position.x; }

    static string Windows(string screen) { return screen.Split('\n').First(l => l.StartsWith("windows open:")); }

    // The netId of the table's card of that name (the race's cards share the names)
    static uint TableCard(string name)
    {
        return Object.FindObjectsOfType<Selectable>().First(s => s.CompareTag("Card") && s.name == name).netId;
    }

    // A card of that suit still on the race deck (not a checkpoint)
    static uint DeckCard(HorseRace race, string suit)
    {
        // Cards above y 20 are the checkpoints, so they are left out.
        return race.cardsInDeck.Select(c => c.GetComponent<Selectable>())
            .First(s => s.inDeckPile && s.suit == suit && s.transform.position.y < 20f).netId;
    }

    // A peer's click on the race deck that turns a card of that suit
    static void Step(Play play, string suit)
    {
        // The 0.6 s wait lets the ace finish its step.
        play.Run("as Bob CmdClickRaceCard " + DeckCard(play.Find<HorseRace>(), suit), "wait 0.6");
    }

    // Every ace one step: the first checkpoint turns and its suit's ace steps back; returns that suit
    static string PassFirstCheckpoint(Play play)
    {
        HorseRace race = play.Find<HorseRace>();
        string back = race.Checkpoint1.GetComponent<Selectable>().suit;
        foreach (string suit in Suits.Where(s => s != back)) Step(play, suit);
        Assert.False(race.Checkpoint1.GetComponent<Selectable>().faceUp);

        Step(play, back);

        Assert.True(race.Checkpoint1.GetComponent<Selectable>().faceUp);
        // The aces start at -92.9 and one step takes them to -90.4; the checkpoint's suit goes
        // back to -92.9.
        Assert.Equal(-92.9f, AceX(back), 2);
        foreach (string suit in Suits.Where(s => s != back)) Assert.Equal(-90.4f, AceX(suit), 2);
        return back;
    }

    [Fact]
    public void HorseRaceIsBetOnRunAndWonAndTheOtherBettorsDrink()
    {
        Play play = new Play();
        play.Table("Bob");
        play.Turn("Ann");
        play.Run("click HQ", "wait 4.1"); // Ann becomes a lady

        string screen = play.Run("click H9", "wait 4.1", "show");
        Assert.Contains("camera: Race Camera", screen);
        Assert.Contains("RaceVoteWindow", Windows(screen));
        Assert.DoesNotContain("BasicUI", Windows(screen));

        screen = play.Run("click HeartsButton", "as Bob CmdPlaceBets S", "show");
        Assert.DoesNotContain("RaceVoteWindow", Windows(screen));
        Assert.DoesNotContain("AnnouncementPopUp", Windows(screen));

        // The host's click turns the deck's top card onto the race discard pile and moves its ace
        var top = Physics2D.Raycast(new Vector2(-84.9f, 14.4f), Vector2.zero).collider.GetComponent<Selectable>();
        screen = play.Run("clickat -84.9 14.4", "wait 0.5", "show");
        Assert.Contains("card " + top.name + " at (-84.9, 10.4)", screen);
        Assert.Equal(-90.4f, AceX(top.suit), 2);

        // The loop ends once Hearts passes -77.95, which takes six steps of 2.5 from -92.9. It
        // stops at 8 at most.
        for (int i = 0; i < 8 && AceX("H") < -77.95f; i++) Step(play, "H");
        screen = play.Run("wait 2", "show");
        Assert.Contains("AnnouncementPopUp: Hearts win!", screen);
        Assert.Contains("camera: Main Camera", screen);
        Assert.Contains("BasicUI", Windows(screen));

        screen = play.Run("wait 2", "show");
        // Bob bet on Spades and lost, so he drinks 3 and lady Ann drinks 2.
        Assert.Contains("AnnouncementPopUp: Bob,\\nyou lost the bet. Drink 3\\nAnd the ladies drink 2!", screen);
    }

    [Fact]
    public void CheckpointsTurnOnceAllAcesPassedAndANewRaceStartsAfresh()
    {
        Play play = new Play();
        play.Table("Bob");
        play.Turn("Ann");
        play.Run("click H9", "wait 14", "click HeartsButton", "as Bob CmdPlaceBets S");

        string back = PassFirstCheckpoint(play);
        // A second Step of that suit moves its ace forward again, since the checkpoint does not
        // turn twice.
        Step(play, back); // a passed checkpoint turns once only
        Assert.Equal(-90.4f, AceX(back), 2);
        Assert.False(play.Find<HorseRace>().Checkpoint2.GetComponent<Selectable>().faceUp);
        for (int i = 0; i < 8 && AceX("H") < -77.95f; i++) Step(play, "H");
        play.Run("wait 4.1");

        // The next 9: fresh cards, aces at the start, a full bet time and the checkpoints again
        string screen = play.Run("as Bob CmdFlipCard " + TableCard("D9"), "wait 4.1", "show");
        Assert.Contains("RaceVoteWindow/VoteTimer: 19", screen);
        Assert.Equal(52, GameObject.FindGameObjectsWithTag("RaceCard").Length);
        Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("RaceCard"), c => c.GetComponent<Selectable>().faceUp);
        foreach (string suit in Suits) Assert.Equal(-92.9f, AceX(suit), 2);
        PassFirstCheckpoint(play);

        // Ann doesn't bet: after 20 s a random suit is bet for her
        screen = play.Run("as Bob CmdPlaceBets C", "show");
        Assert.Contains("Waiting for player(s): \\nAnn\\nto place their bets...", screen);
        // The 20 s bet time ran out, so a suit was bet for Ann and the window closed.
        screen = play.Run("wait 18.5", "show");
        Assert.DoesNotContain("RaceVoteWindow", Windows(screen));
        Assert.DoesNotContain("AnnouncementPopUp", Windows(screen));
    }
}
