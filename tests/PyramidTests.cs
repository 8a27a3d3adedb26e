using System.Linq;
using UnityEngine;
using Xunit;

public class PyramidTests
{
    static string Windows(string screen) { return screen.Split('\n').First(l => l.StartsWith("windows open:")); }

    // The pyramid's card at that place (1 the top, 11-15 the bottom row)
    static GameObject At(Play play, int position)
    {
        // A card taken out of the pyramid has position 0.
        return play.Find<Pyramid>().cardsInDeck.First(c => c.GetComponent<PyramidCardLogic>().getPosition() == position);
    }

    // The netId of the table's card of that name (the pyramid's cards share the names)
    static uint TableCard(string name)
    {
        return Object.FindObjectsOfType<Selectable>().First(s => s.CompareTag("Card") && s.name == name).netId;
    }

    static bool Lit(GameObject card) { return card.GetComponent<Halo>().enabled; }

    // The host clicks the card at that place
    static string Pick(Play play, int position)
    {
        Vector3 p = At(play, position).transform.position;
        // Invariant formatting writes the coordinates with a dot whatever the machine's culture
        // is.
        return play.Run(System.FormattableString.Invariant($"clickat {p.x} {p.y}"), "show");
    }

    // Guesses the picked card's colour right or wrong: the host by the buttons, a peer by Command
    static void Guess(Play play, string who, int position, bool right)
    {
        // H and D are the red suits. A right guess names the card's own colour and a wrong one the
        // other colour: D7 with right false gives black.
        bool red = "HD".Contains(At(play, position).name[0]) == right;
        if (who == "Ann") play.Run(red ? "click RedButton" : "click BlackButton");
        else play.Run("as " + who + " CmdMakePyramidChoice " + red);
    }

    // A peer picks the card at that place
    static void Select(Play play, string who, int position)
    {
        play.Run("as " + who + " CmdSelectCard " + At(play, position).GetComponent<Mirror.NetworkIdentity>().netId + " " + position);
    }

    [Fact]
    public void PyramidIsPlayedRowByRowAndItsDrinksAnnounced()
    {
        Play play = new Play();
        play.Table("Bob");
        play.Turn("Ann");

        string screen = play.Run("click H10", "wait 4.5", "show");
        Assert.Contains("camera: PyramidCamera", screen);
        Assert.Contains("PyramidDrinkCounter: Drinks: 0", screen);
        Assert.DoesNotContain("BasicUI", Windows(screen));
        var rows = Enumerable.Range(1, 15).Select(p => At(play, p)).GroupBy(c => c.transform.position.y);
        // Grouped by height, top row first: 1, 2, 3, 4 and 5 cards.
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, rows.OrderByDescending(r => r.Key).Select(r => r.Count()));

        screen = Pick(play, 11);
        Assert.True(Lit(At(play, 11)));
        Assert.Contains("PyramidControls", Windows(screen));
        Guess(play, "Ann", 11, true);

        // Wrong in the second row: 2 drinks, and half a second later the next deck card takes its place
        Pick(play, 7);
        GameObject wrong = At(play, 7);
        Guess(play, "Ann", 7, false);
        screen = play.Run("show");
        Assert.Contains("PyramidDrinkCounter: Drinks: 2", screen);
        Assert.Contains("card " + wrong.name + " at (-103, 42.75)", screen);
        play.Run("wait 1");
        Assert.NotEqual(wrong, At(play, 7));
        Assert.False(At(play, 7).GetComponent<Selectable>().faceUp);
        // The replaced card has left the pyramid, so its position is 0.
        Assert.Equal(0, wrong.GetComponent<PyramidCardLogic>().getPosition());

        foreach (int position in new[] { 7, 4, 2, 1 })
        {
            Pick(play, position);
            Guess(play, "Ann", position, true);
        }
        screen = play.Run("wait 0.1", "show");
        // The only miss was in the second row from the bottom, which costs 2 drinks.
        Assert.Contains("AnnouncementPopUp: Ann got through with 2 drinks. Lucky bastard!", screen);
        Assert.Contains("camera: Main Camera", screen);
        Assert.Contains("BasicUI", Windows(screen));
        Assert.DoesNotContain("PyramidDrinkCounter", Windows(screen));
    }

    [Fact]
    public void OnlyThePlayerInTurnPicksInTheRowInPlayAndALaterPyramidStartsAfresh()
    {
        Play play = new Play();
        play.Table("Bob");
        play.Turn("Bob");
        play.Run("click H10", "wait 4.5");

        // It is Bob's pyramid, so the host's click opens no controls.
        Assert.DoesNotContain("PyramidControls", Windows(Pick(play, 11))); // not the host's pyramid
        Select(play, "Bob", 7); // not the row in play
        Assert.False(Lit(At(play, 11)) || Lit(At(play, 7)));

        Select(play, "Bob", 11);
        // Picking another card in the same row moves the light to that card.
        Select(play, "Bob", 12);
        Assert.False(Lit(At(play, 11)));
        Assert.True(Lit(At(play, 12)));
        Assert.Contains("PyramidControls", Windows(play.Show()));
        Guess(play, "Bob", 12, false);
        play.Run("wait 1");
        Select(play, "Bob", 13);
        Guess(play, "Bob", 13, true);
        // After a right guess in the bottom row, play moves up a row.
        Select(play, "Bob", 14); // the row below is no longer in play
        Assert.False(Lit(At(play, 14)));

        foreach (int position in new[] { 8, 5, 3, 1 })
        {
            Select(play, "Bob", position);
            Guess(play, "Bob", position, true);
        }
        // The single miss was in the bottom row, worth 1 drink.
        Assert.Contains("Bob got through with 1 drinks.", play.Show());

        // Ann's pyramid: new cards, no drinks, the bottom row in play again
        play.Turn("Ann");
        string screen = play.Run("as Bob CmdFlipCard " + TableCard("D10"), "wait 4.5", "show");
        Assert.Contains("PyramidDrinkCounter: Drinks: 0", screen);
        // The new pyramid is dealt from 52 new cards, all face down.
        Assert.Equal(52, GameObject.FindGameObjectsWithTag("PyramidCard").Length);
        Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("PyramidCard"), c => c.GetComponent<Selectable>().faceUp);
        Assert.Contains("PyramidControls", Windows(Pick(play, 15)));
        Assert.True(Lit(At(play, 15)));

        // Wrong until the refill cards run out: the pyramid ends there and no card is dealt into it after
        Guess(play, "Ann", 15, false);
        // Each miss in the bottom row costs 1 drink, so the 37 misses come to 37 drinks.
        for (int i = 1; i < 37; i++)
        {
            play.Run("wait 1");
            Pick(play, 15);
            Guess(play, "Ann", 15, false);
        }
        GameObject last = At(play, 15);
        Assert.Contains("AnnouncementPopUp: Ann earned 37 drinks. R.I.P.", play.Run("wait 1", "show"));
        Assert.Equal(last, At(play, 15));
    }
}
