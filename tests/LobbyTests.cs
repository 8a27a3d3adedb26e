/*
 * Drives the menu and lobby through Play and checks what they show: a failed join, player cards
 * filled in join order, ready colours gating the start button, the lady count field, the timed
 * loading before the table, seat names for each player count, and a peer leaving before the host
 * quits. Play.Lobby hosts as Ann and readies every peer.
 */
using System.Linq;
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LobbyTests
{
    static Color Card(int n) { return GameObject.Find("PlayerCard" + n).GetComponent<Image>().color; }

    static string Name(string text) { return GameObject.Find(text).GetComponent<Text>().text; }

    // The game started with that lady count, the deck dealt
    static Play Started(string ladyCount, params string[] peers)
    {
        Play play = new Play().Lobby(peers);
        // Unlike Play.Table, the lady count is typed before StartGameButton is clicked.
        play.Run("type LadyCountField " + ladyCount, "click StartGameButton", "wait 2.5", "click DealCardsButton", "wait 0.1");
        return play;
    }

    [Fact]
    public void JoinWithNoHostThereSaysSoAndTheMenuComesBack()
    {
        Play play = new Play();
        // NameInput is still empty, so joining only opens the alert; the IP typed here stays for
        // the later join.
        Assert.Contains("windows open: NameAlert", play.Run("type IPInput 127.0.0.1", "click JoinButton", "show"));

        string log = play.Run("click CloseButton", "type NameInput Bob", "click JoinButton", "wait 0.1");

        Assert.Equal("127.0.0.1", NetworkManager.singleton.networkAddress);
        // No host is at that address, so the join fails and the menu works again.
        Assert.Contains("failed to connect to 127.0.0.1", log);
        Assert.Contains("PlayerCard1/PlayerName: Bob", play.Run("click HostButton", "wait 0.1", "show"));
    }

    [Fact]
    public void EachPeerTakesTheNextCard()
    {
        // Each join takes the next card, and the first free one reads Waiting..
        string screen = new Play().Run("type NameInput Ann", "click HostButton", "wait 0.1", "join Bob", "join Cy", "show");

        Assert.Contains("PlayerCard2/PlayerName: Bob", screen);
        Assert.Contains("PlayerCard3/PlayerName: Cy", screen);
        Assert.Contains("PlayerCard4/PlayerName: Waiting..", screen);
    }

    [Fact]
    public void ReadyTurnsTheCardGreenAndStartNeedsTwoOrMoreAllReady()
    {
        Play play = new Play();
        // Alone and ready, Ann's card is green, but a single player cannot start.
        play.Run("type NameInput Ann", "click HostButton", "wait 0.1", "click ReadyButton");
        Assert.Equal(Color.green, Card(1));
        Assert.Contains("StartGameButton is not interactable", play.Run("click StartGameButton"));

        play.Run("join Bob");
        Assert.Equal(Color.white, Card(2));
        play.Run("as Bob CmdSetReady");
        Assert.Equal(Color.green, Card(2));
        Assert.True(GameObject.Find("StartGameButton").GetComponent<Button>().interactable);

        // ReadyButton toggles: Ann unready locks the start, and after she readies again an unready
        // Cy locks it too, so every player must be ready.
        play.Run("click ReadyButton");
        Assert.Equal(Color.white, Card(1));
        Assert.Contains("StartGameButton is not interactable", play.Run("click StartGameButton"));
        play.Run("click ReadyButton", "join Cy");
        Assert.Contains("StartGameButton is not interactable", play.Run("click StartGameButton"));
    }

    [Fact]
    public void LadyCountOneLeavesOneLadyInPlay()
    {
        // With one slot, Bob's DQ stops Ann and her HQ goes to the dropped-queen spot.
        Play play = Started("1", "Bob");

        play.Turn("Ann");
        play.Run("click HQ", "wait 4.5");
        play.Turn("Bob");
        string screen = play.Run("click DQ", "wait 4.5", "players", "show");

        Assert.Contains("Ann netId 2 ready yes lady no", screen);
        Assert.Contains("Bob netId 3 ready yes lady yes DQ", screen);
        Assert.Contains("card HQ at (-27.05, 19.54)", screen);
    }

    [Fact]
    public void LadyCountNotANumberKeepsTwo()
    {
        // A count that is not a number leaves the default of two, so both players keep their
        // queens.
        Play play = Started("one", "Bob");

        play.Turn("Ann");
        play.Run("click HQ", "wait 4.5");
        play.Turn("Bob");
        string players = play.Run("click DQ", "wait 4.5", "players");

        Assert.Contains("Ann netId 2 ready yes lady yes HQ", players);
        Assert.Contains("Bob netId 3 ready yes lady yes DQ", players);
    }

    [Fact]
    public void StartOpensTheGameAndSetsTheTableTwoSecondsLater()
    {
        Play play = new Play().Lobby("Bob", "Cy");

        // At 1.5 s only the loading screen is up and no game script exists; by 2.2 s the table,
        // names, seats and statistics are set; by 3.2 s the loading screen has closed.
        string screen = play.Run("click StartGameButton", "wait 1.5", "show");
        Assert.Contains("windows open: QuitGameButton, LoadingScreen", screen);
        Assert.Null(play.Find<TheLadyScript>());

        screen = play.Run("wait 0.7", "show");
        Assert.NotNull(play.Find<TheLadyScript>());
        Assert.NotNull(play.Find<HorseRace>());
        Assert.Contains("LoadingScreen", screen);
        Assert.Contains("BasicUI/PlayerBottomMidName: Ann", screen);
        Assert.Contains("BasicUI/PlayerTopLeftName: Bob", screen);
        Assert.Contains("BasicUI/PlayerTopRightName: Cy", screen);
        UILobby lobby = play.Find<UILobby>();
        // playerList[1] is Bob, and his spawned player object has been moved to his table seat.
        Assert.Equal(new Vector3(-30f, 22.5f, 0f), NetworkServer.spawned[lobby.playerList[1].playerId].transform.position);
        Assert.Equal(3, play.Find<Statistics>().GetPlayerStatistics().Count);

        screen = play.Run("wait 1", "show");
        Assert.Contains("windows open: QuitGameButton, BasicUI, DealCardsButton", screen);
    }

    [Fact]
    public void TableNamesFollowThePlayerCount()
    {
        // Rows for 2, 4, 5 and 6 players, where entry i is the Text for lobby player i; with six
        // players Ann moves from bottom mid to bottom left.
        string[][] names = {
            new[] { "PlayerBottomMidName", "PlayerTopMidName" },
            new[] { "PlayerBottomMidName", "PlayerLeftName", "PlayerTopMidName", "PlayerRightName" },
            new[] { "PlayerBottomMidName", "PlayerLeftName", "PlayerTopLeftName", "PlayerTopRightName", "PlayerRightName" },
            new[] { "PlayerBottomLeftName", "PlayerLeftName", "PlayerTopLeftName", "PlayerTopRightName", "PlayerRightName", "PlayerBottomRightName" } };
        string[] peers = { "Bob", "Cy", "Dan", "Eve", "Flo" };
        foreach (string[] texts in names)
        {
            // The host plus Length - 1 peers, e.g. all five peers for the six-name row.
            Play play = new Play().Lobby(peers.Take(texts.Length - 1).ToArray());
            play.Run("click StartGameButton", "wait 2.5");
            UILobby lobby = play.Find<UILobby>();
            for (int i = 0; i < texts.Length; i++) Assert.Equal(lobby.playerList[i].playerName, Name(texts[i]));
            // No active seat label beyond that size's names may exist under BasicUI.
            Assert.Equal(texts.Length, Object.FindObjectsOfType<Text>().Count(t => t.name.StartsWith("Player") && t.name.EndsWith("Name") && t.transform.parent.name == "BasicUI"));
        }
    }

    [Fact]
    public void PeerLeavesAndTheHostsQuitEndsItForAll()
    {
        Play play = new Play().Lobby("Bob", "Cy");

        string screen = play.Run("leave Bob", "players", "show");
        Assert.DoesNotContain("Bob", screen);
        Assert.Contains("PlayerCard2/PlayerName: Cy", screen);
        Assert.Contains("PlayerCard3/PlayerName: Waiting..", screen);

        // The host quitting from the table clears the server, lobby and player objects without an
        // exception, and hosting again puts Ann, her name kept, on card 1.
        screen = play.Run("click StartGameButton", "wait 2.5", "click QuitGameButton", "wait 0.1", "show");
        Assert.Contains("StartMenu/HostButton", screen);
        Assert.DoesNotContain("Exception", screen);
        Assert.Null(play.Find<UILobby>());
        Assert.False(NetworkServer.active);
        Assert.Empty(Object.FindObjectsOfType<PlayerManager>());

        Assert.Contains("PlayerCard1/PlayerName: Ann", play.Run("click HostButton", "wait 0.1", "show"));
    }
}
