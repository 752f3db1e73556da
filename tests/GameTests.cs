/*
 * Tests the game scene end to end. The test process creates the room "arena" and so is its master,
 * while a Player process joins through the lobby and is driven by typed commands. CreateArena and
 * then Joined build that two-player state, and Character tells the two characters apart by whether
 * their photonView is the local one. Assertions read scene objects by name through Host, plus the
 * lines the engine prints into Host.Log. Each test opens a Server first, because the lobby and
 * Player connect to the address it publishes.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The game scene's jobs: the in-process player is the room's master, a player process the other.</summary>
public class GameTests
{
    /// <summary>
    /// Starts a second player process signed in as name and has it click the "(1/12)arena" list
    /// label. It then waits in this process until both characters exist, so that Character(false)
    /// can find the joiner afterwards.
    /// </summary>
    static Player Joined(string name)
    {
        // Await blocks on the player's own "seen:" echo of the text, so the joiner has reached the
        // room list before this returns.
        var b = new Player(name).Lobby().Send("click (1/12)arena", "wait Players in arena").Await("Players in arena");
        // The joiner's character only appears once it has been replicated over the stub server, so
        // this polls in real time instead of running a fixed number of frames.
        Host.Until(() => Object.FindObjectsOfType(typeof(NetworkCharacter)).Length == 2, name + "'s character");
        return b;
    }

    /// <summary>
    /// Gives a fresh world and data folder, opens the lobby and creates "arena", which makes this
    /// process the room's master.
    /// </summary>
    static void CreateArena()
    {
        Host.Fresh();
        Host.Lobby();
        Host.Do("type roomNameInput arena", "click btnCreate");
        Host.Until(() => Host.InGame, "the game scene");
        Host.Frames(2);
    }

    /// <summary>
    /// First throws if no character matches, so this may only be called after Joined or CreateArena
    /// has spawned the wanted side.
    /// </summary>
    static NetworkCharacter Character(bool mine) =>
        Object.FindObjectsOfType(typeof(NetworkCharacter)).Cast<NetworkCharacter>().First(n => n.photonView.isMine == mine);

    [Fact]
    public void EnteringSpawnsTheOwnPlayerAndTheMasterStartsWithTwo()
    {
        using var server = new Server();
        CreateArena();
        var me = Character(true).gameObject;
        // Before a round the own character waits at z -20. During a round it stands at 0 or 12 by
        // team, and it is back at -20 after the results.
        Assert.Equal(-20, me.transform.position.z);
        Assert.Equal(me.transform, Camera.main.transform.parent);
        Assert.True(Host.Shown("Joystick") && Host.Shown("DragScreen") && !Host.Shown("BoatControl"));
        Assert.Equal("", Host.Text("statusText"));
        Assert.StartsWith("Players in arena", Host.Text("playersList"));
        // With only the master in the room, the start button is disabled. It becomes interactable
        // below once Bea has joined.
        Assert.False(Host.Get<Button>("btnStartGame").interactable);
        using var b = Joined("Bea");
        Host.Frames(1);
        Assert.True(Host.Get<Button>("btnStartGame").interactable);
        // The joiner's name is wrapped in a white colour tag, and the list's outer colour tag
        // closes after it.
        Assert.EndsWith("<color=#ffffffff>Bea</color></color>", Host.Text("playersList"));
        b.Send("wait waiting for party").Await("waiting for party");
    }

    [Fact]
    public void OthersSeeTheMovesLooksSkinAnimationsAndName()
    {
        using var server = new Server();
        CreateArena();
        using var b = Joined("Bea");
        var bea = Character(false);
        var label = bea.GetComponentInChildren<TextMesh>();
        Assert.Equal("Bea", label.text);
        // The master turns its own character to 90 degrees, and Bea's name label on the master's
        // screen follows to 90.
        Character(true).transform.rotation = Quaternion.Euler(0, 90, 0);
        Host.Frames(1);
        Assert.Equal(90, label.transform.eulerAngles.y, 1);
        var body = bea.transform.Find("simplesteve_d/body_control/body001").GetComponent<Renderer>().material;
        // Bea's skin arrives over the network, so the test polls for the texture name instead of
        // asserting at once.
        Host.Until(() => body.mainTexture?.name == "skins_raw/skin_1", "Bea's skin");
        // The other player's model is shown, while the local player's own model is hidden.
        Assert.True(bea.transform.Find("simplesteve_d").gameObject.activeSelf);
        Assert.False(Character(true).transform.Find("simplesteve_d").gameObject.activeSelf);
        var anim = bea.GetComponentInChildren<Animator>();
        float x = bea.transform.position.x;
        // Bea holds the joystick right for 40 frames, then drags the view 50 pixels right. In the
        // offline drag test 50 pixels also turns 10 degrees, which is the yaw awaited below.
        b.Send("down Joystick", "move 100 0", "frames 40", "up Joystick", "down DragScreen", "move 50 0", "frames 3", "up DragScreen");
        Host.Until(() => anim.GetInteger("animInt") == 2, "Bea walking");
        // animInt 2 is the value awaited while walking and 0 once standing. The x check confirms
        // the move replicated at least half a unit.
        Host.Until(() => anim.GetInteger("animInt") == 0 && bea.transform.position.x > x + 0.5f, "Bea standing further on");
        Host.Until(() => System.Math.Abs(bea.transform.eulerAngles.y - 10) < 0.5f, "Bea turned");
    }

    [Fact]
    public void ARoundIsCountedDownShotHitAndEndsWithTheResults()
    {
        using var server = new Server();
        CreateArena();
        using var b = Joined("Bea");
        var me = Character(true);
        var bea = Character(false);
        // Draws the bow for 30 frames before the round starts. The later check that no "audio:
        // shoot" was logged shows this draw fired no arrow.
        Engine.PointerDown(GameObject.Find("DragScreen"));
        Host.Frames(30);
        Engine.PointerUp(GameObject.Find("DragScreen"));
        Host.Frames(2);
        Host.Do("click btnStartGame");
        // The team id is 0 or 1. Team 0 starts at z 0 and team 1 at z 12, and Bea is then put on
        // the other team, 1 - team.
        int team = me.myPlayerData.getPlyerTeamId();
        Assert.Equal(team == 0 ? 0 : 12, me.transform.position.z);
        Assert.True(Host.Shown("BoatControl") && !Host.Shown("Joystick"));
        Host.Frames(1);
        // The countdown text starts at "5" one frame after the round starts. After 250 frames it
        // is gone.
        Assert.Equal("5", Host.Text("Text"));
        Assert.Contains("audio: water (loop)", Host.Log);
        Assert.Contains("audio: timetick", Host.Log);
        Host.Until(() => bea.myPlayerData.getPlyerTeamId() == 1 - team, "Bea's team");
        Host.Frames(250);
        Assert.False(Host.Shown("countdown"));
        Assert.DoesNotContain("audio: shoot", Host.Log);
        // On team 1 the left boat button is held for 180 frames before shooting.
        if (team == 1)
        {
            Engine.PointerDown(GameObject.Find("leftButton"));
            Host.Frames(180);
            Engine.PointerUp(GameObject.Find("leftButton"));
        }
        // Four shots, each drawn for 35 frames and released. All four arrows must still exist
        // afterwards.
        for (int shot = 0; shot < 4; shot++)
        {
            Engine.PointerDown(GameObject.Find("DragScreen"));
            Host.Frames(35);
            Engine.PointerUp(GameObject.Find("DragScreen"));
            Host.Frames(2);
        }
        Assert.Equal(4, Object.FindObjectsOfType(typeof(arrowScript)).Length);
        Assert.Contains("audio: pull", Host.Log);
        Assert.Contains("audio: shoot", Host.Log);
        // Bea's process has to print "You died" before the results screen is awaited here.
        b.Send("wait You died").Await("You died");
        Host.Until(() => Host.Shown("resultScreen"), "the results");
        // All four arrows are active on Bea, and the master's points read "4", one per hit.
        Assert.Equal(4, bea.myPlayerData.arrows.Count(a => a.activeSelf));
        Assert.Equal("4", Host.Text("pointText"));
        Assert.Contains(Host.Log, l => l.StartsWith("audio: hurt"));
        // Team id indexes the title, so 0 is "Red" and 1 is "Blue".
        string[] teams = { "Red", "Blue" };
        Assert.Equal(teams[team] + " team won!", Host.Text("resultTitle"));
        Assert.Equal(PhotonNetwork.playerName, Host.Text("team" + team + "Player0Name"));
        Assert.Equal("4", Host.Text("team" + team + "Player0Points"));
        Assert.Equal("Bea", Host.Text("team" + (1 - team) + "Player0Name"));
        Assert.Equal("dead", Host.Get<Image>("team" + (1 - team) + "Player0Life").sprite.name);
        // The results screen clears every arrow and returns the own character to the waiting z of
        // -20.
        Assert.Empty(Object.FindObjectsOfType(typeof(arrowScript)));
        Assert.Equal(-20, me.transform.position.z);
        b.Send("wait " + teams[team] + " team won!").Await(teams[team] + " team won!");
        // Cid joins after the round, when the room's label reads "(2/12)arena", and holds the
        // joystick down after 5 frames.
        using var c = new Player("Cid").Lobby().Send("click (2/12)arena", "wait Players in arena", "frames 5", "down Joystick").Await("Players in arena");
        Host.Until(() => Object.FindObjectsOfType(typeof(NetworkCharacter)).Length == 3, "Cid's character");
        // Cid is the character that is neither the master's nor Bea's.
        var cid = Object.FindObjectsOfType(typeof(NetworkCharacter)).Cast<NetworkCharacter>().Last(n => n != me && n != bea);
        Host.Until(() => cid.GetComponentInChildren<Animator>().GetInteger("animInt") == 2, "Cid walking");
        // A third player joining after the results leaves the master's score of 4 unchanged.
        Assert.Equal("4", Host.Text("team" + team + "Player0Points"));
    }
}
