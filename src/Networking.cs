/*
 * Runs the main menu's startup and lobby flow. On Awake it starts Google Play Games, loads saved
 * data, picks a display name, signs the user in and applies the saved skin. Once Photon sends room
 * list updates, open rooms are turned into strings for the ListPopulate server list, whose buttons
 * join rooms. Creating a room loads the game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;



public class Networking : Photon.PunBehaviour
{
    public Text logText;
    public ListPopulate serverList;
    public InputField roomName;
    public InputField playerName;

    public TextColor playerNameMenuProfileBtn;

    public string startScene = "game";
    public GameObject serverListcanvas;
    public GameObject loadingScreen;
    public SkinSelector skinSel;
    void Awake()
    {
        MoreGamesListView.AlreadyLoaded = false;
        Application.targetFrameRate = 60;

        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .Build();
        PlayGamesPlatform.InitializeInstance(config);
        // recommended for debugging:
        PlayGamesPlatform.DebugLogEnabled = true;
        // Activate the Google Play Games platform
        PlayGamesPlatform.Activate();
        // Loaded before any gameData read below; Disconnect drops any Photon session still open
        // from an earlier scene.
        DataManager.Load();
        PhotonNetwork.Disconnect();
        // Fallback name with a number from 99 to 999998, since the int overload excludes the
        // maximum; a saved name replaces it.
        Globals.playerName = "Player #" + Random.Range(99, 999999);
        if (!string.IsNullOrEmpty(DataManager.gameData.playerName))
        {
            Globals.playerName = DataManager.gameData.playerName;
        }
        var nickName = Globals.playerName;
        playerNameMenuProfileBtn.text = nickName;
        playerName.text = nickName;
        // AuthCheck runs when sign-in finishes and may replace the name shown here.
        Social.localUser.Authenticate(AuthCheck);

        
        skinSel.SelectSkin(DataManager.gameData.selectedCharacter);
        
    }


    void AuthCheck(bool success)
    {

        // Takes the platform user name only when no name was ever saved and sign-in succeeded, so
        // a chosen name is not overwritten; it is saved right away.
        if (
            string.IsNullOrEmpty(DataManager.gameData.playerName)&& success)//custom bool - didn't ask for username and not cancelled register
        {
            Debug.Log("GCNAME: " + Social.localUser.userName);
            DataManager.gameData.playerName = Social.localUser.userName;

            var nickName = DataManager.gameData.playerName;
            playerNameMenuProfileBtn.text = nickName;
            playerName.text = nickName;
            DataManager.Save();

        }

    }

    public void JoinRoom()
    {
        PhotonNetwork.playerName = playerName.text;

        // Public room for twelve players, named by the input field; OnCreatedRoom then loads the
        // game scene.
        RoomOptions options = new RoomOptions() { isVisible = true, maxPlayers = 12, isOpen = true };

        PhotonNetwork.CreateRoom(roomName.text, options, TypedLobby.Default);
    }

    public override void OnCreatedRoom()
    {


        PhotonNetwork.LoadLevel("game");
    }
    void Update()
    {
       
    }

 
	void OnJoinedLobby()
    {
        Debug.Log("onjoinedlobby");
    }

    void OnReceivedRoomListUpdate()
    {
        loadingScreen.SetActive(false);

        serverListcanvas.SetActive(true);


        Debug.Log("update..");

        RoomInfo[] rooms = PhotonNetwork.GetRoomList();


        List<RoomInfo> availableRooms = new List<RoomInfo>();
        for (int i = 0; i < rooms.Length; i++)
        {
            // Keeps rooms that are listed, open and not full; a room with 12 of 12 players is
            // dropped.
            if (rooms[i].visible && rooms[i].open && rooms[i].playerCount < rooms[i].maxPlayers)
            {

                availableRooms.Add(rooms[i]);

            }
        }

        string[] roomsStringArray = new string[availableRooms.Count];

        int counter = 0;
        availableRooms.ForEach((RoomInfo obj) =>
            {
                // Format "(playerCount/maxPlayers)name", e.g. "(3/12)arena"; ListPopulate.btnClick
                // strips the part up to ')' to get the room name back.
                roomsStringArray[counter] = "(" + obj.playerCount + "/" + obj.maxPlayers + ")" + obj.name;

                counter++;
            });

        // Assigning listItems alone changes nothing on screen; Populate rebuilds the buttons.
        serverList.listItems = roomsStringArray;
        serverList.Populate();



    }



}
