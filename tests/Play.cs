using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One world for the whole test run: the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh game at the main menu, played through the example's commands; keeps what they print.
public class Play
{
    readonly StringWriter output = new StringWriter();

    public Play()
    {
        // Everything the game prints goes into output.
        Game.Start(output);
    }

    // Runs the commands and returns what they printed
    public string Run(params string[] lines)
    {
        // Only what these commands add after this offset is returned, not earlier output.
        int start = output.GetStringBuilder().Length;
        foreach (string line in lines) Game.Run(line);
        return output.ToString().Substring(start);
    }

    public string Show() { return Run("show"); }

    // Ann hosts, the peers join and everyone is ready
    public Play Lobby(params string[] peers)
    {
        Run("type NameInput Ann", "click HostButton", "wait 0.1");
        // Each peer readies itself by Command right after joining.
        foreach (string peer in peers) Run("join " + peer, "as " + peer + " CmdSetReady");
        Run("click ReadyButton");
        return this;
    }

    // The game started and the deck dealt, with the turn given to that player
    public Play Table(params string[] peers)
    {
        Lobby(peers).Run("click StartGameButton", "wait 2.5", "click DealCardsButton", "wait 0.1");
        return this;
    }

    public T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

    // Gives the turn to a player, as the random deal could have
    public void Turn(string name)
    {
        UILobby lobby = Find<UILobby>();
        // playerTurn is an index into playerList. FindIndex gives -1 for a name that is not in the
        // list.
        Find<TheLadyScript>().playerTurn = lobby.playerList.ToList().FindIndex(p => p.playerName == name);
    }
}
