/*
 * Tests lobby, room and leaving flows against the stub server. Player processes create or join
 * rooms before or after the in-process player enters the lobby. Rooms are picked by their list
 * labels, such as "(1/12)arena", and results are awaited with Host.Until, because the other
 * processes answer in real time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The menu's network jobs and leaving, against the Photon server stand-in, with a second player process.</summary>
public class NetworkTests
{
    [Fact]
    public void RegionListsVisibleRoomsAndAHiddenRoomIsJoinedByName()
    {
        using var server = new Server();
        using var b = new Player("Bea").Lobby().Create("arena");
        // Cid ticks the hidden toggle before creating "secret", so no list text names it. It can
        // still be joined by typing its name.
        using var c = new Player("Cid").Lobby().Send("click hiddenToggle").Create("secret");
        Host.Fresh();
        Host.Lobby();
        Host.Until(() => Host.Listed("(1/12)arena"), "arena listed");
        Assert.DoesNotContain(Engine.Texts(), t => t.Contains("secret"));
        Host.Do("type hiddenRoomInput secret", "click btnJoinHidden");
        Host.Until(() => Host.InGame && Host.Text("playersList").Contains("Cid"), "in the hidden room");
        Assert.StartsWith("Players in secret", Host.Text("playersList"));
    }

    [Fact]
    public void QuickMatchWaitsForAFreeRoom()
    {
        using var server = new Server();
        Host.Fresh();
        Host.Lobby();
        Host.Do("click btnQuickMatch");
        Assert.True(Host.Shown("waitingPanel"));
        // With no room on the server, the quick match fails and the waiting panel closes. Once Bea
        // has created "arena", a quick match lands there.
        Host.Until(() => !Host.Shown("waitingPanel"), "the failed quick match");
        using var b = new Player("Bea").Lobby().Create("arena");
        Host.Do("click btnQuickMatch");
        Host.Until(() => Host.InGame && Host.Text("playersList").Contains("Bea"), "the quick match");
    }

    [Fact]
    public void LeavingTheServerStopsTheRoomList()
    {
        using var server = new Server();
        Host.Fresh();
        Host.Lobby();
        Host.Do("click btnLeaveServer");
        Assert.True(Host.Shown("regionPanel"));
        Host.Log.Clear();
        using var b = new Player("Bea").Lobby().Create("arena");
        // Twenty frames pass after leaving the server, and no "update.." room-list line is logged
        // even though Bea creates a room.
        Host.Frames(20);
        Assert.DoesNotContain("update..", Host.Log);
    }

    [Fact]
    public void LeavingOrLosingTheServerGoesBackToTheMenu()
    {
        // Not held in a using, because the test disposes it midway to simulate losing the server.
        var server = new Server();
        Host.Fresh();
        Host.Lobby();
        Host.Do("type roomNameInput arena", "click btnCreate");
        Host.Until(() => Host.InGame, "the game scene");
        Host.Do("click btnLeave");
        Host.Until(() => Host.Shown("mainPanel"), "the menu");
        Host.Lobby();
        Host.Do("click btnQuickMatch", "type roomNameInput arena", "click btnCreate");
        Host.Until(() => Host.InGame, "the game scene again");
        // Killing the server sends the player back to the menu and logs an endGame analytics line
        // with exit=disconnected.
        server.Dispose();
        Host.Until(() => Host.Shown("mainPanel"), "the menu after the server went");
        Assert.Contains(Host.Log, l => l.StartsWith("analytics: endGame exit=disconnected"));
    }

    [Fact]
    public void ALeaverIsDroppedEndingTheRoundAndTheMastersLeavingClosesTheRoom()
    {
        using var server = new Server();
        Host.Fresh();
        Host.Lobby();
        Host.Do("type roomNameInput arena", "click btnCreate");
        Host.Until(() => Host.InGame, "the game scene");
        // The using block ends Bea's process before the master leaves, so Bea's leaving and the
        // room's closing are checked separately.
        using (var b = new Player("Bea").Lobby().Send("click (1/12)arena", "wait Players in arena").Await("Players in arena"))
        {
            Host.Until(() => PhotonNetwork.playerList.Length == 2 && Object.FindObjectsOfType(typeof(NetworkCharacter)).Length == 2, "Bea");
            Host.Do("click btnStartGame");
            // Bea waits for the countdown's "5" and then leaves, hearing the menu music once she
            // is back in the menu.
            b.Send("wait 5", "click btnLeave", "wait menumusic").Await("menumusic");
            Host.Until(() => Object.FindObjectsOfType(typeof(NetworkCharacter)).Length == 1, "Bea's character gone");
            Assert.DoesNotContain("Bea", Host.Text("playersList"));
            Host.Until(() => Host.Shown("resultScreen"), "the round's end");
            // Reads the alive count of the team other than the one found in this process, which is
            // Bea's team, and expects "0" after she left.
            Assert.Equal("0", Host.Text("team" + (1 - ((playerData)Object.FindObjectsOfType(typeof(playerData))[0]).getPlyerTeamId()) + "Alive"));
            b.Lobby().Create("other");
        }
        Host.Do("click btnLeave");
        Host.Until(() => Host.Shown("mainPanel"), "the menu");
        using var d = new Player("Dee").Lobby().Create("last");
        Host.Lobby();
        Host.Until(() => Host.Listed("(1/12)last"), "last listed");
        Host.Do("click (1/12)last");
        Host.Until(() => Host.InGame && Host.Text("playersList").Contains("Dee"), "in Dee's room");
        // Dee is that room's master, so her quitting closes the room, and the analytics line
        // records exit=roomClose.
        d.Send("quit");
        Host.Until(() => Host.Shown("mainPanel"), "the menu after the master left");
        Assert.Contains(Host.Log, l => l.StartsWith("analytics: endGame exit=roomClose"));
    }
}
