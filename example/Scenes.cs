// The two scenes and the prefabs, built in code with the game's own components and their fields set as the
// editor would set them. Art is blank placeholders.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Register has to run before any scene loads: it builds the three prefabs and hands the two scene
/// builders to Engine, and those builders read the prefab fields that it fills.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Filled by Register and read by Game, which gives the controller prefab to ingameNetworking
    /// and the arrow prefab to the arrow manager.
    /// </summary>
    public static GameObject controllerPrefab, arrowPrefab;

    public static void Register()
    {
        arrowPrefab = Engine.Asset(Arrow);
        controllerPrefab = Engine.Asset(Controller);
        // The player prefab is added as a resource named "player" because
        // PhotonNetwork.Instantiate loads prefabs by name with Resources.Load.
        Engine.AddResource("player", Engine.Asset(Player));
        Engine.RegisterScene("mainmenu", MainMenu);
        Engine.RegisterScene("game", Game);
    }

    /// <summary>
    /// The types become components through the GameObject constructor; a null parent leaves a root
    /// object, and active false builds it hidden.
    /// </summary>
    static GameObject Make(string name, Transform parent, bool active = true, params Type[] types)
    {
        var g = new GameObject(name, types);
        if (parent) g.transform.parent = parent;
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Same as the default Make, then placed relative to its parent, or in world space when it has
    /// none.
    /// </summary>
    static GameObject Make(string name, Transform parent, Vector3 position)
    {
        var g = Make(name, parent);
        g.transform.localPosition = position;
        return g;
    }

    /// <summary>
    /// Each helper built on this makes an active object that carries one component of type T.
    /// </summary>
    static T Add<T>(string name, Transform parent) where T : Component => Make(name, parent).AddComponent<T>();

    static Text Label(string name, Transform parent, string text = "")
    {
        var t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>
    /// Wires the click as a persistent listener, as the inspector would, naming the method on
    /// target and the argument it is called with.
    /// </summary>
    static Button Btn(string name, Transform parent, UnityEngine.Object target, string method, object argument = null)
    {
        var b = Add<Button>(name, parent);
        b.onClick.AddPersistentListener(target, method, argument);
        return b;
    }

    static void MainMenu()
    {
        // Networking gets its UI references only at the end of this method, after every panel,
        // list and input that it needs exists.
        var net = Make("Networking", null).AddComponent<Networking>();
        var canvas = Make("Canvas", null, true, typeof(RectTransform)).transform;
        var scale = canvas.gameObject.AddComponent<canvasScaleForAdmob>();
        scale.offsetMinAdmob = new Vector2(0, 100);
        Add<audioHelper>("audioHelper", null);
        Add<admobScript>("admob", null);

        // Only mainPanel starts active; every other panel starts hidden and is shown by the
        // navigation buttons below.
        var main = Make("mainPanel", canvas);
        var region = Make("regionPanel", canvas, false);
        var loadingScreen = Make("loadingScreen", canvas, false);
        Add<loading>("spinner", loadingScreen.transform);
        var servers = Make("serverListPanel", canvas, false);
        var waiting = Make("waitingPanel", canvas, false);
        Label("waitingText", waiting.transform, "waiting for a free room");
        var profile = Make("profilePanel", canvas, false);
        var nameTab = Make("nameTab", profile.transform);
        var skinTab = Make("skinTab", profile.transform, false);
        var shop = Make("shopPanel", canvas, false);
        var settings = Make("settingsPanel", canvas, false);

        // The profile name label carries a TextColor, which both the navigation helpers and
        // Networking receive.
        var profileName = Label("profileName", main.transform).gameObject.AddComponent<TextColor>();
        var profileImage = Add<Image>("profileImage", main.transform);
        var nameInput = Add<InputField>("nameInput", nameTab.transform);
        var roomInput = Add<InputField>("roomNameInput", servers.transform);
        var hiddenInput = Add<InputField>("hiddenRoomInput", servers.transform);
        var hiddenToggle = Add<Toggle>("hiddenToggle", servers.transform);
        var shopScroll = Add<ScrollRect>("shopScroll", shop.transform);

        // One UIHelper2 a panel change, on its button.
        Button Nav(string name, Transform parent, string method, object argument, GameObject[] remove, params GameObject[] enable)
        {
            // Each button gets its own UIHelper2, holding the panels to hide and show plus the
            // shared shop scroll, hidden-room toggle, profile label and name input; the click
            // calls method on that helper with argument.
            var b = Add<Button>(name, parent);
            var h = b.gameObject.AddComponent<UIHelper2>();
            h.toRemove = remove;
            h.toEnable = enable;
            h.shopScrollRect = shopScroll;
            h.isHidden = hiddenToggle;
            h.profileiconName = profileName;
            h.enterName = nameInput;
            b.onClick.AddPersistentListener(h, method, argument);
            return b;
        }
        // Buttons that hide nothing, such as settings, get this empty array, so their panel opens
        // over the main panel.
        var none = new GameObject[0];
        Nav("btnPlay", main.transform, "_Run", null, new[] { main }, region);
        Nav("btnProfile", main.transform, "_Run", null, new[] { main }, profile);
        var shopButton = Nav("btnShop", main.transform, "_Run", null, new[] { main }, shop);
        Nav("btnSettings", main.transform, "_Run", null, none, settings);
        Nav("btnAd", main.transform, "ShowAd", null, none);
        Nav("btnMoreGames", main.transform, "_OpenUrl", "https://example.com/more-games", none);
        Nav("btnQuit", main.transform, "_Quit", null, none);
        string[] regions = { "regionUS", "regionEU", "regionAsia", "regionJP", "regionAU" };
        // The argument is the region's index, so regionUS passes 0 and regionAU passes 4; each one
        // hides the region panel and shows the loading screen.
        for (int i = 0; i < regions.Length; i++)
            Nav(regions[i], region.transform, "_SelectRegion", i, new[] { region }, loadingScreen);
        Nav("btnRegionBack", region.transform, "_Run", null, new[] { region }, main);
        Nav("btnCancel", loadingScreen.transform, "_CancelLoading", null, none);
        // These two pass the InputField object itself as the click argument rather than any text
        // taken when the scene is built.
        Nav("btnCreate", servers.transform, "_CreateRoom", roomInput, new[] { servers }, loadingScreen);
        Nav("btnJoinHidden", servers.transform, "_JoinHidden", hiddenInput, new[] { servers }, loadingScreen);
        Nav("btnQuickMatch", servers.transform, "_QuickMatch", null, none, waiting);
        Nav("btnLeaveServer", servers.transform, "_CloseServer", null, new[] { servers }, region);
        // Unlike the buttons around it, this one has no UIHelper2: it calls Networking.JoinRoom
        // directly and changes no panel.
        Btn("btnCreateNamed", servers.transform, net, "JoinRoom");
        Nav("btnSaveName", nameTab.transform, "_SetName", null, new[] { profile }, main);
        Nav("btnProfileBack", profile.transform, "_ProfileBack", null, new[] { profile }, main);
        Nav("btnNameTab", profile.transform, "_Run", null, new[] { skinTab }, nameTab);
        Nav("btnSkinTab", profile.transform, "_Run", null, new[] { nameTab }, skinTab);
        // Opens the shop from the skin tab with argument 2 and hides the whole profile panel.
        Nav("btnShopAtSkin", skinTab.transform, "_OpenShopAtSkin", 2, new[] { profile }, shop);
        Nav("btnShopBack", shop.transform, "_Run", null, new[] { shop }, main);

        // The room list starts with no items; its row template is an inactive child, 400 by 60,
        // with an Image, a Button and a child label carrying Text and TextColor.
        var list = Make("roomList", servers.transform, true, typeof(RectTransform)).AddComponent<ListPopulate>();
        var template = Make("roomButton", list.transform, false, typeof(RectTransform), typeof(Image), typeof(Button));
        template.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 60);
        Make("label", template.transform, true, typeof(RectTransform), typeof(Text), typeof(TextColor));
        list.buttonItem = template;
        list.listItems = new string[0];

        var skins = skinTab.AddComponent<SkinSelector>();
        skins.profileScrollRect = Add<ScrollRect>("skinScroll", skinTab.transform);
        skins.menuProfileImg = profileImage;
        skins.selectorProfImg = Add<Image>("selectorImage", skinTab.transform);
        // Builds fourteen sprites, skin_1 to skin_14, and fourteen buttons, skin0 to skin13, each
        // calling SelectSkin with its own index, so button i pairs with sprite skin_(i+1); every
        // button gets a lock child.
        skins.characters = Enumerable.Range(1, 14).Select(i => new Sprite { name = "skin_" + i }).ToArray();
        skins.characterObjects = Enumerable.Range(0, 14).Select(i =>
        {
            var b = Btn("skin" + i, skinTab.transform, skins, "SelectSkin", i);
            Make("lock", b.transform);
            return b;
        }).ToArray();

        // The shop manager sits on its own root object and shares the profile scroll rect with the
        // skin selector.
        var store = Make("shopManager", null).AddComponent<ShopManager>();
        store.profileNameTab = nameTab;
        store.profileSkinTab = skinTab;
        store.boughtParticles = Add<ParticleSystem>("boughtParticles", shop.transform);
        store.profileScrollRect = skins.profileScrollRect;
        store.shopScrollRect = shopScroll;
        store.profile = profile;
        store.shop = shop;
        store.loadingscreen = loadingScreen;
        store.names = new Text[3];
        store.prices = new Text[3];
        store.purchasedText = new Text[3];
        // Three packs, pack1 to pack3, each store their name, price and hidden Purchased label at
        // index i, while their buy button passes i + 1: btnBuy1 calls StartPurchase(1), and its
        // labels sit at index 0.
        for (int i = 0; i < 3; i++)
        {
            var pack = Make("pack" + (i + 1), shop.transform).transform;
            store.names[i] = Label(pack.name + "Name", pack);
            store.prices[i] = Label(pack.name + "Price", pack);
            store.purchasedText[i] = Label(pack.name + "Bought", pack, "Purchased");
            store.purchasedText[i].gameObject.SetActive(false);
            Btn("btnBuy" + (i + 1), pack, store, "StartPurchase", i + 1);
        }
        Btn("btnRestore", shop.transform, store, "RestoreTransactions");
        // The shop button that Nav built above is handed to the shop manager and starts
        // non-interactable.
        store.shopButton = shopButton;
        store.shopButton.interactable = false;

        // The settings panel holds both SoundSettings and a hidePanelScript; both toggles are
        // switched on before their change listeners are wired, and the close button calls
        // hidePanel on this panel's own script.
        var sound = settings.AddComponent<SoundSettings>();
        settings.AddComponent<hidePanelScript>();
        sound.sfxToggle = Add<Toggle>("sfxToggle", settings.transform);
        sound.musicToggle = Add<Toggle>("musicToggle", settings.transform);
        sound.sfxToggle.isOn = sound.musicToggle.isOn = true;
        sound.sfxToggle.onValueChanged.AddPersistentListener(sound, "ToggleSFX");
        sound.musicToggle.onValueChanged.AddPersistentListener(sound, "ToggleMusic");
        Btn("btnCloseSettings", settings.transform, settings.GetComponent<hidePanelScript>(), "hidePanel");

        net.logText = Label("log", canvas);
        net.serverList = list;
        net.roomName = roomInput;
        net.playerName = nameInput;
        net.playerNameMenuProfileBtn = profileName;
        net.serverListcanvas = servers;
        net.loadingScreen = loadingScreen;
        net.skinSel = skins;
    }

    static void Game()
    {
        // Tagged networkingGO because NetworkCharacter.Start finds ingameNetworking by that tag.
        var net = Make("networking", null);
        net.tag = "networkingGO";
        var game = net.AddComponent<ingameNetworking>();
        var cam = Make("Main Camera", null);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        // The arrow prefab comes from Register, so Register must already have run when this scene
        // is built.
        Add<arrowManagerScript>("arrowManager", null).arrowPrefabNOSTATIC = arrowPrefab;
        var canvas = Make("Canvas", null, true, typeof(RectTransform)).transform;

        game.characterControllerPrefab = controllerPrefab;
        game.playersList = Label("playersList", canvas).gameObject.AddComponent<TextColor>();
        // The start button is stored both as the Button and as its GameObject, and it starts
        // hidden.
        game.btn_startGameButton = Btn("btnStartGame", canvas, game, "StartGame");
        game.btn_startGame = game.btn_startGameButton.gameObject;
        game.btn_startGame.SetActive(false);
        Btn("btnLeave", canvas, game, "LeaveRoom");
        game.currentStatusText = Label("statusText", canvas);
        // Index 0 is team 0's alive counter and index 1 is team 1's.
        game.teamAliveTexts = new[] { Label("team0Alive", canvas), Label("team1Alive", canvas) };
        // Team 0 faces team 1 down +Z, twelve units away.
        game.spawnPointsLobby = Enumerable.Range(0, 4).Select(i => Make("lobbySpawn" + i, null, new Vector3(3 * i, 0, -20))).ToArray();
        // The lobby has four spawns at x = 0, 3, 6 and 9 on z = -20; each team gets six at x = 0
        // to 15 in steps of 3, team 0 on z = 0 and team 1 on z = 12.
        game.spawnPointsTeam0 = Enumerable.Range(0, 6).Select(i => Make("team0Spawn" + i, null, new Vector3(3 * i, 0, 0))).ToArray();
        game.spawnPointsTeam1 = Enumerable.Range(0, 6).Select(i => Make("team1Spawn" + i, null, new Vector3(3 * i, 0, 12))).ToArray();

        var results = Make("resultScreen", canvas);
        game.resultScreenGO = results;
        var screen = results.AddComponent<ResultScreen>();
        results.AddComponent<hidePanelScript>();
        Btn("btnCloseResults", results.transform, results.GetComponent<hidePanelScript>(), "hidePanel");
        screen.title = Label("resultTitle", results.transform);
        screen.teamNames = new[] { "Red", "Blue" };
        screen.lives = new[] { new Sprite { name = "alive" }, new Sprite { name = "dead" } };
        // Twelve slots, six per team, are flattened into 36 objects in the order name, points,
        // life: slot s fills entries 3s to 3s+2, so slot 7 is team1Player1 at entries 21 to 23.
        screen.displays = Enumerable.Range(0, 12).SelectMany(slot =>
        {
            string n = "team" + slot / 6 + "Player" + slot % 6;
            var name = Label(n + "Name", results.transform).gameObject;
            name.AddComponent<TextColor>();
            return new[] { name, Label(n + "Points", results.transform).gameObject, Add<Image>(n + "Life", results.transform).gameObject };
        }).ToArray();

        // The HUD parts are tagged playerHPGO, playerPointGO and playerDamageGO so they can be
        // found at run time with FindGameObjectWithTag, the same way networkingGO is found; the
        // hearts are four images, hfull0 to hfull3.
        var hearts = Make("hearts", canvas);
        hearts.tag = "playerHPGO";
        for (int i = 0; i < 4; i++) Add<Image>("hfull" + i, hearts.transform);
        var points = Make("points", canvas);
        points.tag = "playerPointGO";
        Label("pointText", points.transform);
        var damage = Add<Image>("damage", canvas);
        damage.gameObject.tag = "playerDamageGO";
    }

    /// <summary>The "player" prefab in Resources, instantiated through PhotonNetwork.</summary>
    static GameObject Player()
    {
        // NetworkCharacter and playerData sit on the root beside the PhotonView, and the Rigidbody
        // with the sphere collider is what lets NetworkCharacter's OnCollisionEnter see arrows
        // hitting the player.
        var player = new GameObject("player");
        player.AddComponent<PhotonView>();
        var data = player.AddComponent<playerData>();
        player.AddComponent<NetworkCharacter>();
        var body = player.AddComponent<Rigidbody>();
        // Gravity is off and a drag of 2 slows the body; the sphere of radius 1 is centred one
        // unit above the root.
        body.useGravity = false;
        body.drag = 2;
        var collider = player.AddComponent<SphereCollider>();
        collider.radius = 1;
        collider.center = new Vector3(0, 1, 0);

        var model = Make("simplesteve_d", player.transform);
        model.AddComponent<Animator>();
        // Each path builds its chain of children under the model and reuses ones made by earlier
        // paths: "body_control/head_control/Head001" finds the body_control from the third path
        // and adds head_control and Head001; only the last part of each path gets a Renderer.
        foreach (var path in new[] { "left_leg_control/left_leg001", "right_leg_control/right_leg001", "body_control/body001",
                     "body_control/head_control/Head001", "body_control/left_hand_control/left_hand001", "body_control/right_hand_control/right_hand001" })
        {
            var parent = model.transform;
            foreach (var part in path.Split('/')) parent = parent.Find(part) ?? Make(part, parent).transform;
            parent.gameObject.AddComponent<Renderer>();
        }
        var boat = Make("boat", player.transform);
        // The anim manager lives on a child, which is where NetworkCharacter finds it with
        // GetComponentInChildren.
        var anim = Add<animManagerScript>("anim", player.transform);
        var fps = Make("fps", anim.transform);
        anim.boat = boat;
        anim.bodyGO = model;
        anim.fpsGO = fps;
        // Four hidden arrows go on the body model and four on the first-person rig; the name label
        // carries the TextMeshColor whose text NetworkCharacter sets to the owner's name.
        anim.arrowGOs = Enumerable.Range(0, 4).Select(i => Make("arrow" + i, model.transform, false)).ToArray();
        anim.arrowFPSGOs = Enumerable.Range(0, 4).Select(i => Make("fpsArrow" + i, fps.transform, false)).ToArray();
        anim.nameGO = Make("nameLabel", anim.transform, true, typeof(TextMesh), typeof(TextMeshColor), typeof(textmeshCameraFacing));
        // Four more hidden arrows hang from the root and are given to playerData.
        data.arrows = Enumerable.Range(0, 4).Select(i => Make("stuckArrow" + i, player.transform, false)).ToArray();
        return player;
    }

    /// <summary>The controls: joystick, boat buttons, drag area, bow cross and countdown, wired to the script.</summary>
    static GameObject Controller()
    {
        // The controller root and its controls all carry RectTransforms; the script sits on the
        // SCRIPTHOLDER child, and every control event is wired to one of its methods by name.
        var root = new GameObject("controller", typeof(RectTransform));
        var script = Add<CharacterControllerScript>("SCRIPTHOLDER", root.transform);
        var joystick = Make("Joystick", root.transform, true, typeof(RectTransform), typeof(Joystick)).GetComponent<Joystick>();
        // The Joystick sends its clamped axis to moveValueChange, and its drag start and end
        // (true, then false) to moveDragChange.
        joystick.OnValueChange.AddPersistentListener(script, "moveValueChange");
        joystick.OnDragChange.AddPersistentListener(script, "moveDragChange");
        var boat = Make("BoatControl", root.transform, true, typeof(RectTransform), typeof(BoatControl)).GetComponent<BoatControl>();
        Make("leftButton", boat.transform, true, typeof(RectTransform));
        Make("rightButton", boat.transform, true, typeof(RectTransform));
        boat.OnKeepTouching.AddPersistentListener(script, "boatChange");
        var drag = Make("DragScreen", root.transform, true, typeof(RectTransform), typeof(DragScreen)).GetComponent<DragScreen>();
        drag.OnDragChange.AddPersistentListener(script, "rotateCharacterCamera");
        drag.OnKeepTouching.AddPersistentListener(script, "keepTouchingDragScreen");
        drag.OnKeepTouchingEnd.AddPersistentListener(script, "keepTouchingEndDragScreen");
        script.joystickGUIGO = joystick.gameObject;
        script.boatControllGUIGO = boat.gameObject;
        script.bowCrossGUIGO = Make("bowCross", root.transform);
        script.countdownGUIGO = Make("countdown", root.transform);
        Label("Text", script.countdownGUIGO.transform);
        return root;
    }

    static GameObject Arrow()
    {
        // The arrow keeps the Rigidbody's default settings, unlike the player's gravity-free body;
        // arrowScript is the component NetworkCharacter's OnCollisionEnter checks for to recognise
        // an arrow hit.
        var arrow = new GameObject("arrow");
        arrow.AddComponent<Rigidbody>();
        arrow.AddComponent<SphereCollider>().radius = 0.1f;
        arrow.AddComponent<arrowScript>();
        return arrow;
    }
}
