#pragma warning disable SYSLIB0011
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Records the last list click event that reaches it through OnListItemClick.
/// </summary>
public class ClickReceiver : MonoBehaviour
{
    public ListItemEvent got;
    void OnListItemClick(ListItemEvent e) => got = e;
}

/// <summary>The parts used on their own, and the controls of CharacterControllerScript.</summary>
public class PartsTests
{
    class Friend : FriendInfo
    {
        public Friend(bool online, string room) { Name = "ann"; IsOnline = online; Room = room; }
    }

    [Fact]
    public void FriendStatusIsOfflineOnMasterOrPlaying()
    {
        // An offline friend shows as offline even with a room. Online without a room is "on
        // master", and online with a room is "playing".
        Assert.Equal("ann\t is: offline", new Friend(false, "arena").ToString());
        Assert.Equal("ann\t is: on master", new Friend(true, null).ToString());
        Assert.Equal("ann\t is: playing", new Friend(true, "arena").ToString());
    }

    [Fact]
    public void ColourCodesOpenTagsThatAllCloseAtTheEnd()
    {
        Host.Fresh(false);
        var go = new GameObject("label", typeof(Text), typeof(TextColor), typeof(TextMesh), typeof(TextMeshColor));
        // Each valid code opens a colour tag, and all of them close together at the end. "&aHi
        // &cyou&a!" gives three open tags and three closing tags.
        go.GetComponent<TextColor>().text = "&aHi &cyou&a!";
        Assert.Equal("<color=#55ff55ff>Hi <color=#ff5555ff>you<color=#55ff55ff>!</color></color></color>", go.GetComponent<Text>().text);
        go.GetComponent<TextMeshColor>().text = "&4red &A";
        // "&A" is not converted and stays as literal text, so only the "&4" tag opens and closes.
        Assert.Equal("<color=#aa0000ff>red &A</color>", go.GetComponent<TextMesh>().text);
    }

    [Fact]
    public void ScrollListRowsBroadcastTheirClick()
    {
        Host.Fresh(false);
        var list = new GameObject("list", typeof(RectTransform), typeof(Image), typeof(ScrollList)).GetComponent<ScrollList>();
        list.containerRt = new GameObject("container", typeof(RectTransform)).GetComponent<RectTransform>();
        list.containerRt.sizeDelta = new Vector2(400, 0);
        list.ID = 7;
        var receiver = new GameObject("receiver").AddComponent<ClickReceiver>();
        // Three items make the container 310 high, and the middle row is placed at -155, half of
        // that height.
        list.MakeButton_Editor(new List<ScrollItem> { new ScrollItem(), new ScrollItem(), new ScrollItem() });
        Assert.Equal(310, list.containerRt.sizeDelta.y);
        var row = list.containerRt.GetChild(1).gameObject;
        Assert.Equal(-155, row.GetComponent<RectTransform>().anchoredPosition.y);
        // One frame runs before the click, and the click then reports the list's ID 7 and the row
        // index 1.
        Host.Frames(1);
        Engine.Click(row);
        Assert.Equal(7, receiver.got.listId);
        Assert.Equal(1, receiver.got.OnItemClickID);
    }

    [Fact]
    public void SaveLoadsBackAndRefusesForeignTypes()
    {
        Host.Fresh(false);
        DataManager.Load();
        string file = Application.persistentDataPath + "/savedGames.gd";
        Assert.True(File.Exists(file));
        DataManager.gameData.playerName = "Robin";
        DataManager.gameData.skinUnlocked[2] = true;
        DataManager.Save();
        DataManager.Load();
        Assert.Equal("Robin", DataManager.gameData.playerName);
        // Skin 2 unlocked does not count as a purchase, while skin 5 unlocked does.
        Assert.False(DataManager.purchasedSomething());
        DataManager.gameData.skinUnlocked[5] = true;
        Assert.True(DataManager.purchasedSomething());
        // Overwrites the save with a List<int>, and Load then throws SerializationException
        // instead of accepting it.
        using (var f = File.Create(file)) new BinaryFormatter().Serialize(f, new List<int>());
        Assert.Throws<SerializationException>(() => DataManager.Load());
    }

    [Fact]
    public void JoystickMovesAndTurnsThePlayerController()
    {
        Host.Fresh(false);
        var stick = new GameObject("Joystick", typeof(RectTransform), typeof(Joystick));
        var walker = new GameObject("walker", typeof(Rigidbody), typeof(PlayerController));
        walker.GetComponent<Rigidbody>().useGravity = false;
        Host.Frames(1);
        Engine.PointerDown(stick);
        // A 300-pixel move gives an axis x of 1. Ten frames later the walker has moved 1 unit
        // along x and faces 90 degrees.
        Engine.PointerMove(300, 0);
        Assert.Equal(1, stick.GetComponent<Joystick>().JoystickAxis.x, 3);
        Host.Frames(10);
        Assert.Equal(1, walker.transform.position.x, 2);
        Assert.Equal(90, walker.transform.eulerAngles.y, 1);
        Engine.PointerUp(stick);
        // Releasing the stick zeroes the axis, yet the heading stays at 90.
        Assert.Equal(0, stick.GetComponent<Joystick>().JoystickAxis.magnitude);
        Host.Frames(1);
        Assert.Equal(90, walker.transform.eulerAngles.y, 1);
    }

    static CharacterControllerScript controller;
    static GameObject character, cam;

    /// <summary>NewBehaviourScript sets up the controller prefab on a "player" with a camera, off the network.</summary>
    static void OfflineCharacter()
    {
        // Registers the scenes and loads the data, then creates the networking object with team
        // texts and a results screen, a tagged damage image, an audio helper and a camera. After
        // that the setup behaviour receives the prefab, the camera and the player.
        Host.Fresh(false);
        Scenes.Register();
        DataManager.Load();
        var net = new GameObject("networking") { tag = "networkingGO" }.AddComponent<ingameNetworking>();
        net.teamAliveTexts = new[] { new GameObject("team0", typeof(Text)).GetComponent<Text>(), new GameObject("team1", typeof(Text)).GetComponent<Text>() };
        net.resultScreenGO = new GameObject("results");
        new GameObject("damage", typeof(Image)).tag = "playerDamageGO";
        new GameObject("audioHelper", typeof(audioHelper));
        cam = new GameObject("cam", typeof(Camera));
        character = Object.Instantiate(Resources.Load<GameObject>("player"));
        var setup = new GameObject("setup").AddComponent<NewBehaviourScript>();
        setup.characterControllerPrefab = Scenes.controllerPrefab;
        setup.cam = cam;
        setup.character = character;
        // Two frames let the setup run, after which its SCRIPTHOLDER object carries the
        // controller.
        Host.Frames(2);
        controller = GameObject.Find("SCRIPTHOLDER").GetComponent<CharacterControllerScript>();
    }

    [Fact]
    public void SetupGivesTheJoystickAndADrawableBow()
    {
        OfflineCharacter();
        Assert.True(Host.Shown("Joystick"));
        Assert.False(Host.Shown("BoatControl"));
        Engine.PointerDown(GameObject.Find("DragScreen"));
        // After 41 frames of holding the drag screen, the bow cross shows and the field of view is
        // 50.
        Host.Frames(41);
        Assert.True(Host.Shown("bowCross"));
        Assert.Equal(50, cam.GetComponent<Camera>().fieldOfView, 1);
    }

    [Fact]
    public void DraggingLooksAroundWithThePitchClamped()
    {
        OfflineCharacter();
        Engine.PointerDown(GameObject.Find("DragScreen"));
        // Dragging 50 pixels right turns the yaw 10 degrees. Dragging 400 pixels down would tilt
        // further, but the pitch stops at 60.
        Engine.PointerMove(50, -400);
        Host.Frames(1);
        Assert.Equal(60, cam.transform.localRotation.eulerAngles.x, 1);
        Assert.Equal(10, character.transform.eulerAngles.y, 1);
        // Twenty moves of 50 pixels up, 1000 in all, stop the pitch at 300, which is -60, so the
        // pitch is held between -60 and 60.
        for (int i = 0; i < 20; i++)
        {
            Engine.PointerMove(0, 50);
            Host.Frames(1);
        }
        Assert.Equal(300, cam.transform.localRotation.eulerAngles.x, 1);
    }

    [Fact]
    public void BoatButtonsTurnThrustAndKeepTheRiderWithin80Degrees()
    {
        OfflineCharacter();
        // Switches to boat controls before the boat buttons are used.
        controller.setControll((int)CharacterControllerScript.controls.boatControl);
        Engine.PointerDown(GameObject.Find("leftButton"));
        Host.Frames(10);
        // Ten frames of the left button turn the heading from 0 to 350.
        Assert.Equal(350, character.transform.eulerAngles.y, 1);
        Assert.Contains(Host.Log, l => l.StartsWith("audio: waves"));
        Engine.PointerDown(GameObject.Find("rightButton"));
        Host.Frames(10);
        var v = character.GetComponent<Rigidbody>().velocity;
        // With both buttons held, the thrust follows the 350 heading, so x over z is about -tan(10
        // degrees), which is -0.176.
        Assert.True(v.z > 0 && v.x < 0 && System.Math.Abs(v.x / v.z + 0.176f) < 0.01f);
        Engine.PointerUp(GameObject.Find("leftButton"));
        Engine.PointerUp(GameObject.Find("rightButton"));
        Host.Frames(1);
        Assert.Contains("StopWaves", Host.Log);
        var left = GameObject.Find("leftButton");
        var boat = Host.Get<BoatControl>("BoatControl");
        Engine.PointerDown(left);
        // A pointer exit or pointer up on the pressed left button ends the turn, so five more
        // frames leave the heading at 350.
        boat.OnPointerExit(new PointerEventData { pointerPressRaycast = new RaycastResult { gameObject = left } });
        Host.Frames(5);
        Assert.Equal(350, character.transform.eulerAngles.y, 1);
        Engine.PointerDown(left);
        boat.OnPointerUp(new PointerEventData { pointerPressRaycast = new RaycastResult { gameObject = left } });
        Host.Frames(5);
        Assert.Equal(350, character.transform.eulerAngles.y, 1);
        Engine.PointerDown(GameObject.Find("DragScreen"));
        // At 10 degrees per 50 pixels, a 500-pixel drag would turn 100 degrees, but the rider
        // stops 80 degrees from the boat's 350, at 70. The boat keeps its 350.
        Engine.PointerMove(500, 0);
        Host.Frames(1);
        Assert.Equal(70, character.transform.eulerAngles.y, 1);
        Assert.Equal(350, character.transform.Find("boat").eulerAngles.y, 1);
    }

    [Fact]
    public void NoMoreThanThirtyArrowsStay()
    {
        Host.Fresh(false);
        Scenes.Register();
        new GameObject("arrows").AddComponent<arrowManagerScript>().arrowPrefabNOSTATIC = Scenes.arrowPrefab;
        Host.Frames(1);
        // Thirty-five arrows are fired, and after ten frames only 30 remain.
        for (int i = 0; i < 35; i++) arrowManagerScript.arrowFiresNow(Vector3.zero, Quaternion.identity, 10, 3, null);
        Host.Frames(10);
        var arrows = Object.FindObjectsOfType(typeof(arrowScript));
        Assert.Equal(30, arrows.Length);
        Assert.Equal("3", arrows[0].name);
    }
}
