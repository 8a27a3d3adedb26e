/*
 * Drives a three-seat table through the Play harness and checks the slapper cards. The harness
 * takes text commands ("click", "as <player> Cmd...", "wait", "show", "players") and returns a
 * screen dump, which each test checks with string assertions. Every test builds a fresh table and
 * uses Flip to set the turn and play a card. It then sends slap completions from each seat, and
 * the seat that completes last is charged drinks. Positions, deck counts and statistics are read
 * back from scene objects to confirm the state after each step.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// A 4 (slapper) and an 8 (slapper card), played by Ann (host), Bob and Cy (peers)
public class SlapperTests
{
    /// <summary>
    /// Every local position the slap button may take; the first test only checks that the button
    /// sits on one of these, since which one is used is not fixed.
    /// </summary>
    static readonly Vector2[] SlapPlaces = {
        new Vector2(160, 30), new Vector2(160, -30), new Vector2(0, -30), new Vector2(0, 30), new Vector2(80, 0),
        new Vector2(-80, 0), new Vector2(-80, 130), new Vector2(-80, -130), new Vector2(80, -130), new Vector2(100, 0),
        new Vector2(-200, 0), new Vector2(-50, 100), new Vector2(-50, -100) };

    // Flips a card for the host and lets its announcement run
    static string Flip(Play play, string turn, string card)
    {
        // The turn is set before the click so that the named seat plays the card, and the dump is
        // taken after the wait so callers can assert on the announcement.
        play.Turn(turn);
        return play.Run("click " + card, "wait 4.2", "show");
    }

    [Fact]
    public void FourIsASlapperTheLastToSlapDrinksAndTheLadiesTwoMore()
    {
        Play play = new Play().Table("Bob", "Cy");
        Flip(play, "Cy", "SQ"); // Cy becomes a lady

        string screen = Flip(play, "Ann", "H4");

        Assert.Contains("AnnouncementPopUp: Slapper!", screen);
        Assert.NotNull(GameObject.Find("SlapperDimmer"));
        // Only x and y are compared against the list, so the button's z depth has no bearing on
        // the check.
        Vector3 at = GameObject.Find("SlapButton").transform.localPosition;
        Assert.Contains(new Vector2(at.x, at.y), SlapPlaces);

        // Ann's click and Cy's command complete two of the three seats, leaving Bob as the only
        // one the popup still waits on; the host's button and dimmer go once the host has slapped.
        screen = play.Run("click SlapButton", "as Cy CmdSlapperCompleted", "show");
        Assert.Contains("AnnouncementPopUp: Waiting for player(s): \\nBob\\nto find the button...", screen);
        Assert.Null(GameObject.Find("SlapButton"));
        Assert.Null(GameObject.Find("SlapperDimmer"));

        // Bob completing last makes him the slowest, so he drinks 3 and Cy, a lady since her Q,
        // drinks 2; this shows in the popup, Bob's own text window, the event log and the
        // statistics.
        screen = play.Run("as Bob CmdSlapperCompleted", "click EventLogButton", "show");
        Assert.Contains("AnnouncementPopUp: Bob was the slowest. Drink 3\\nAnd the ladies drink 2!", screen);
        Assert.Contains("AnnouncementTextWindow: You were the slowest. Drink 3", screen);
        Assert.Contains("CategoryText(Clone): Slapper: Bob drinks 3", screen);
        var stats = play.Find<Statistics>().GetPlayerStatistics();
        Assert.Equal(3, stats.First(s => s.playerName == "Bob").totalDrinks);
        Assert.Equal(2, stats.First(s => s.playerName == "Cy").drinksAsLady);
    }

    [Fact]
    public void EightIsASlapperCardOnlyItsOwnerStartsAndItIsDiscardedAfter()
    {
        Play play = new Play().Table("Bob", "Cy");
        TheLadyScript lady = play.Find<TheLadyScript>();
        // Flipping the 8 on Cy's turn leaves the card with Cy to hold rather than resolving it on
        // the table.
        Flip(play, "Cy", "H8");
        GameObject cy = GameObject.FindGameObjectsWithTag("Player").First(p => p.GetComponent<PlayerManager>().netId == Id(play, "Cy"));
        GameObject card = GameObject.Find("H8");

        // The card sitting at child 1 of Cy's player object is what shows that Cy holds it.
        Assert.Equal(cy.transform.GetChild(1).position, card.transform.position);
        Assert.Contains("Cy netId 4 ready yes lady no slapper cards H8", play.Run("players"));
        // One flip from the deck leaves 51, and this count is checked again after the 8 is used to
        // show that using it draws nothing.
        Assert.Equal(51, lady.cardsLeftInDeck);

        // Someone else's click starts nothing, the host's nor a peer's
        Assert.DoesNotContain("SlapButton", play.Run("click H8", "as Bob CmdManeeriClicked H8 @H8", "show"));

        // While Ann picks who drinks for her A, Cy uses it: a slapper for all
        Flip(play, "Ann", "HA");
        // Only the owner's own command with the card starts the slapper, even while Ann's A is
        // still waiting on her pick.
        Assert.Contains("SlapButton", play.Run("as Cy CmdManeeriClicked H8 @H8", "show"));
        string screen = play.Run("as Cy CmdSlapperCompleted", "click SlapButton", "as Bob CmdSlapperCompleted", "show", "players");

        Assert.Contains("AnnouncementPopUp: Bob was the slowest. Drink 3", screen);
        // Once the slapper ends, the used 8 is moved to the discard pile and no longer counts as
        // in its placeholder.
        Assert.Contains("card H8 at (-27.05, 19.54)", screen);
        Assert.True(card.GetComponent<Selectable>().inDiscardPile);
        Assert.False(card.GetComponent<Maneeri>().cardInPlaceholder);
        Assert.Equal(51, lady.cardsLeftInDeck);

        // It took no turn: the A still holds the deck and Ann's turn ends once she has picked
        Assert.Contains("Ann netId 2 ready yes lady no slapper cards - <- turn", screen);
        // Bob's flip starts no event because the turn still belongs to Ann until she picks a
        // drinker for her A.
        Assert.DoesNotContain("starting event", play.Run("as Bob CmdFlipCard @D2"));
        // Ann picking Cy ends her turn, the turn passes to Bob, and the deck count drops to 50
        // only after the pick.
        screen = play.Run("click Cy", "players");
        Assert.Contains("Bob netId 3 ready yes lady no slapper cards - <- turn", screen);
        Assert.Equal(50, lady.cardsLeftInDeck);
    }

    [Fact]
    public void EightUsedDuringAFoursSlapperEndsWithItsTurn()
    {
        Play play = new Play().Table("Bob", "Cy");
        Flip(play, "Cy", "H8");
        Flip(play, "Ann", "H4");

        // The 8 is used while the 4's slapper is still running, and all three seats complete once,
        // which closes both together.
        string screen = play.Run("as Cy CmdManeeriClicked H8 @H8", "as Cy CmdSlapperCompleted", "click SlapButton", "as Bob CmdSlapperCompleted", "players");

        Assert.Contains("Bob netId 3 ready yes lady no slapper cards - <- turn", screen);
        // Two flips (H8 and H4) leave 50, since using the 8 draws nothing.
        Assert.Equal(50, play.Find<TheLadyScript>().cardsLeftInDeck);
        // Bob's D2 now starts its event, so the 4's turn ended normally despite the 8 used inside
        // it.
        Assert.Contains("starting event for card: D2", play.Run("as Bob CmdFlipCard @D2"));
    }

    [Fact]
    public void TheHostsOwnEightStartsTheSlapperWithAClick()
    {
        Play play = new Play().Table("Bob", "Cy");
        Flip(play, "Ann", "D8");

        // The host uses its own held 8 with a plain click rather than a command.
        Assert.Contains("SlapButton", play.Run("click D8", "show"));
        // The card is still listed as Ann's right after the button appears.
        Assert.Contains("Ann netId 2 ready yes lady no slapper cards D8", play.Run("players"));
    }

    static uint Id(Play play, string name)
    {
        // Reads the lobby's player id by name; First throws if no player has that name.
        return play.Find<UILobby>().playerList.First(p => p.playerName == name).playerId;
    }
}
