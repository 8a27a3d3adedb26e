/*
 * Checks the start menu's name: it is restored after leaving the lobby and in a fresh Play when a
 * save file is set, and an empty name blocks hosting with an alert.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MenuOpensWithTheNameSavedLastTime()
    {
        Play play = new Play();
        play.Run("type NameInput Ann", "click HostButton", "wait 0.1", "click LeaveButton", "wait 0.1");

        string screen = play.Show();

        Assert.Contains("StartMenu/NameInput/Text: Ann", screen);
        Assert.DoesNotContain("LobbyPanel", screen);
    }

    [Fact]
    public void NextRunOpensWithTheNameSavedInTheLastRun()
    {
        // A random temp file keeps the saved name away from other tests, and finally deletes it
        // and clears FileName even if an assert fails.
        PlayerPrefs.FileName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        try
        {
            new Play().Run("type NameInput Ann", "click HostButton", "wait 0.1");

            Assert.Contains("StartMenu/NameInput/Text: Ann", new Play().Show());
        }
        finally
        {
            File.Delete(PlayerPrefs.FileName);
            PlayerPrefs.FileName = null;
        }
        // With FileName cleared, a fresh Play no longer shows the saved name.
        Assert.DoesNotContain("NameInput/Text: Ann", new Play().Show());
    }

    [Fact]
    public void HostOpensTheLobbyWithTheHostOnTheFirstCard()
    {
        Play play = new Play();

        string screen = play.Run("type NameInput Ann", "click HostButton", "wait 0.1", "show");

        Assert.Contains("PlayerCard1/PlayerName: Ann", screen);
        Assert.Contains("PlayerCard2/PlayerName: Waiting..", screen);
        Assert.Contains("windows open: LobbyPanel", screen);
    }

    [Fact]
    public void EmptyNameShowsTheAlertUntilClosed()
    {
        Play play = new Play();

        // With no name, hosting only opens the alert and no lobby is made.
        Assert.Contains("windows open: NameAlert", play.Run("click HostButton", "show"));
        Assert.DoesNotContain("NameAlert", play.Run("click CloseButton", "show"));
        Assert.Null(play.Find<UILobby>());
    }
}
