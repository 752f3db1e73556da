/*
 * Runs the in-room match over Photon. On entering a room it spawns the local player and its
 * controller, and it collects every NetworkCharacter that registers through
 * addNewNetworkCharacter. On the master's StartGame it splits the room's players into two teams at
 * free spawn points. Deaths, disconnects and HP, point or team changes trigger a recount of alive
 * players per team, which updates the two counters, ends the round when a team reaches zero and
 * refreshes the results screen while it is visible. Leaving, losing the connection or a master
 * change sends the client back to the main menu.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class ingameNetworking : Photon.PunBehaviour {

    public GameObject characterControllerPrefab;
    

    

    public TextColor playersList;

    public GameObject btn_startGame;
    public Button btn_startGameButton;
    public Text currentStatusText;

    /// <summary>
    /// True only from StartGame until game over or generateResultScreen; it gates the game-over
    /// branch and the start button.
    /// </summary>
    private bool inGameNow = false;

    private int myownerID;
    public GameObject[] spawnPointsTeam0;
    public GameObject[] spawnPointsTeam1;

    public Text[] teamAliveTexts;

    /// <summary>
    /// Created in Start, so the callbacks and methods that use it assume Start has run.
    /// </summary>
    private List<NetworkCharacter> allnetworkCharacter;
    result gameOverResult;

    public GameObject resultScreenGO;

    public CharacterControllerScript myCharacterControllerScript;

    /// <summary>
    /// Remembers which status message is shown, so Update rewrites the text only on change; -999
    /// matches no state and forces the first write.
    /// </summary>
    int textstate = -999;
   
    public GameObject[] spawnPointsLobby;

    private GameObject player;


    public void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) {
        // Only the master client removes the leaving player's buffered RPCs and networked objects.
        if (PhotonNetwork.isMasterClient) {
            PhotonNetwork.RemoveRPCs (otherPlayer);
            PhotonNetwork.DestroyPlayerObjects (otherPlayer);
        }

        //player destroyed, refresh the list
        for(int i=allnetworkCharacter.Count-1; i>-1; i--){
            // The backward walk drops characters whose owner is gone without skipping the next
            // entry.
            if(allnetworkCharacter[i].photonView.owner==null){
                allnetworkCharacter.Remove (allnetworkCharacter[i]);
            }
        }

        // Called with null only to recount the teams, which ends the round if the leaver was a
        // team's last survivor.
        dieNetworkCharacter(null);
    }

    public void LeaveRoom() {
        
        // Each exit path logs an endGame event whose "exit" value names how the player left.
        Analytics.CustomEvent("endGame", new Dictionary<string, object>
            {
                { "exit", "button" }
            });
        PhotonNetwork.LeaveRoom();
        // Every exit path ends by leaving the room and loading the main menu.
        PhotonNetwork.LoadLevel("mainmenu");
    }

    //network disconnected
    void OnDisconnectedFromPhoton() {
        
        Analytics.CustomEvent("endGame", new Dictionary<string, object>
            {
                { "exit", "disconnected" }
            });
        PhotonNetwork.LeaveRoom();
        PhotonNetwork.LoadLevel("mainmenu");
    }

    /// <summary>
    /// Counts in-game players still alive on each team. Example: three alive on team 0 and none on
    /// team 1 ends a running round; outside a round both counts can be zero with no effect.
    /// </summary>
    public void dieNetworkCharacter(NetworkCharacter n){
        int[] s = new int[2];
        s [0] = 0;
        s [1] = 0;

        for (int i = 0; i < allnetworkCharacter.Count; i++) {
            if (allnetworkCharacter [i].myPlayerData.isInGame () && !allnetworkCharacter [i].myPlayerData.isDied ()) {
                s [allnetworkCharacter [i].myPlayerData.getPlyerTeamId ()]++;
            }
        }

        teamAliveTexts [0].text = ""+s[0];
        teamAliveTexts [1].text = ""+s[1];

        if (s [0] == 0 || s [1] == 0) {
            //Game over!!
            if (inGameNow) {

                arrowManagerScript.deleteAll();
                Debug.Log ("GAME OVER!!!!!");
                // Clearing inGameNow makes later recounts skip this branch until the next
                // StartGame.
                inGameNow = false;
                for (int i = 0; i < allnetworkCharacter.Count; i++) {
                    if (allnetworkCharacter [i].myPlayerData.isInGame ()) {
                        // Only characters that were on a team get the game-over call.
                        allnetworkCharacter [i].networkCharacterGameOver();
                    }
                }
                
            }
        }
        // Even outside a round, this refreshes the counters and any visible results.
        refreshResultEndscreen ();
    }

    public void addNewNetworkCharacter(NetworkCharacter n){
        // Each time a character registers, every registered character is asked to reapply its
        // current animation.
        allnetworkCharacter.Add (n);
        for(int i=0; i<allnetworkCharacter.Count; i++){
            allnetworkCharacter[i].setActualAnim();
        }
    }

    

    /// <summary>
    /// Puts the local player back in the lobby: no weapon, the joystick, a random lobby spawn,
    /// then the filled results screen.
    /// </summary>
    public void generateResultScreen(){
        audioManager.instance.StopWater ();
        inGameNow = false;
        arrowManagerScript.deleteAll();
        // Local controls go back to lobby mode: no weapon and the joystick.
        myCharacterControllerScript.setWeapon ((int)CharacterControllerScript.weapons.nothing);
        myCharacterControllerScript.setControll ((int)CharacterControllerScript.controls.joystick);
        //player reset

        player.transform.position =spawnPointsLobby[UnityEngine.Random.Range(0,spawnPointsLobby.Length)].transform.position;
        // The screen must be active before dataRefreshResultScreen runs, because that method
        // returns early otherwise.
        resultScreenGO.SetActive (true);

        Analytics.CustomEvent("endGame", new Dictionary<string, object>
            {
                { "exit", "endscreen" }
            });
        dataRefreshResultScreen ();
    }

    void dataRefreshResultScreen(){
        // Results are only rebuilt while the screen is shown.
        if (!resultScreenGO.activeSelf)
            return;
        gameOverResult = new result ();
        // Each team gets six slots, matching the six rows ResultScreen fills; unused slots stay
        // null and are hidden there.
        gameOverResult.Team0Players = new playerResult[6];
        gameOverResult.Team1Players = new playerResult[6];
        int o0 = 0;
        int o1 = 0;
        int[] s = new int[2];
        s [0] = 0;
        s [1] = 0;
        for (int i = 0; i < allnetworkCharacter.Count; i++) {
            if (allnetworkCharacter [i].myPlayerData.isInGame ()) {
                if (!allnetworkCharacter [i].myPlayerData.isDied ()) {
                    s [allnetworkCharacter [i].myPlayerData.getPlyerTeamId ()]++;
                }
                        
                // Players are packed into the next free slot of their team in list order, dead or
                // alive.
                if (allnetworkCharacter [i].myPlayerData.getPlyerTeamId () == 0) {
                    gameOverResult.Team0Players [o0] = new playerResult ();
                    gameOverResult.Team0Players [o0].name = allnetworkCharacter [i].photonView.owner.name;
                    gameOverResult.Team0Players [o0].point = allnetworkCharacter [i].myPlayerData.getPlyerPoint ();
                    gameOverResult.Team0Players [o0].died = allnetworkCharacter [i].myPlayerData.isDied ();
                    o0++;
                } else {
                    gameOverResult.Team1Players [o1] = new playerResult ();
                    gameOverResult.Team1Players [o1].name = allnetworkCharacter [i].photonView.owner.name;
                    gameOverResult.Team1Players [o1].point = allnetworkCharacter [i].myPlayerData.getPlyerPoint ();
                    gameOverResult.Team1Players [o1].died = allnetworkCharacter [i].myPlayerData.isDied ();
                    o1++;
                }
                
            }
                    
        }
        //determine team win condition
        if (s [0] == 0) {
            // Team 1 wins only when team 0 has nobody alive; otherwise team 0 is named. For
            // example, counts (0, 2) give 1 and counts (1, 1) give 0.
            gameOverResult.winnerTeam = 1;
        } else {
            gameOverResult.winnerTeam = 0;
        }


        resultScreenGO.GetComponentInChildren<ResultScreen> ().Fill (gameOverResult);


        teamAliveTexts [0].text = "" + s [0] ;
        teamAliveTexts [1].text = "" + s [1] ;
    }

    //refresh plater in endscreen
    public void refreshResultEndscreen(){
        
        // This is the same alive count as in dieNetworkCharacter, but without the game-over check.
        // playerData calls it on every HP, point or team change.
        int[] s = new int[2];
        s [0] = 0;
        s [1] = 0;

        for (int i = 0; i < allnetworkCharacter.Count; i++) {
            if (allnetworkCharacter [i].myPlayerData.isInGame () && !allnetworkCharacter [i].myPlayerData.isDied ()) {
                s [allnetworkCharacter [i].myPlayerData.getPlyerTeamId ()]++;
            }
        }

        teamAliveTexts [0].text = ""+s[0];
        teamAliveTexts [1].text = ""+s[1];


        if (resultScreenGO.activeSelf) {
            dataRefreshResultScreen ();
        }
    }

    /// <summary>
    /// Splits the room into two equal teams. With an odd count, one random player other than index
    /// 0 sits out with team -1, and first picks which counter parity goes to team 0. Example: five
    /// players, not 3, first 1: indices 0 and 2 join team 1, and indices 1 and 4 join team 0.
    /// </summary>
    public void StartGame() {

        resultScreenGO.SetActive (false);

        bool[] positionTaken0 = new bool[spawnPointsTeam0.Length];
        bool[] positionTaken1 = new bool[spawnPointsTeam1.Length];


        int Pos = 0;

        
        // Both counters show this half count, which leaves out the player sitting out.
        int remainNumberOfPlayer = PhotonNetwork.playerList.Length / 2;
        int not = -1;
        int first = UnityEngine.Random.Range (0, 2);
        if (PhotonNetwork.playerList.Length % 2 != 0) {
            // The integer upper bound of Range is exclusive, and the lower bound is 1, so index 0
            // is never the one left out.
            not = UnityEngine.Random.Range (1, PhotonNetwork.playerList.Length);
        } else {
            not = -1;
        }

        int counter = 0;
        for (int i=0; i<PhotonNetwork.playerList.Length; i++) {

            teamAliveTexts [0].text = ""+remainNumberOfPlayer;
            teamAliveTexts [1].text = ""+remainNumberOfPlayer;

            // The player sitting out gets team -1 on every character they own.
            if (i == not) {
                for(int j=0; j<allnetworkCharacter.Count; j++){
                    if (allnetworkCharacter[j].photonView.owner == PhotonNetwork.playerList[i]) {
                        allnetworkCharacter[j].networkCharacterSetTeam(-1, Vector3.zero);
                    }
                }
                continue;
            }
        
            if (counter % 2 == first) {
                counter++;
                //counter 0 or 1
                while (positionTaken0 [Pos])
                    Pos = UnityEngine.Random.Range (0, positionTaken0.Length);
                // Pos is rerolled until it lands on a free point, so each team needs at least as
                // many spawn points as players it receives.
                positionTaken0 [Pos] = true;
                //do it
                for(int j=0; j<allnetworkCharacter.Count; j++){
                    if (allnetworkCharacter[j].photonView.owner == PhotonNetwork.playerList[i]) {
                        // Characters are matched to the player by photonView owner, so every
                        // character that player owns is placed.
                        allnetworkCharacter[j].networkCharacterSetTeam(0, spawnPointsTeam0 [Pos].transform.position);
                    }
                }
            } else {
                counter++;
                while (positionTaken1 [Pos])
                    Pos = UnityEngine.Random.Range (0, positionTaken1.Length);
                positionTaken1 [Pos] = true;

                for(int j=0; j<allnetworkCharacter.Count; j++){
                    if (allnetworkCharacter[j].photonView.owner == PhotonNetwork.playerList[i]) {
                        allnetworkCharacter[j].networkCharacterSetTeam(1, spawnPointsTeam1 [Pos].transform.position);
                    }
                }
            }
        
        
        
        }
        
        inGameNow = true;

        resultScreenGO.SetActive (false);

    }

    //master left the match
    void OnMasterClientSwitched() {
        Analytics.CustomEvent("endGame", new Dictionary<string, object>
            {
                { "exit", "roomClose" }
            });
        // The room is closed and hidden before leaving, so no one else joins it.
        PhotonNetwork.room.open = false;
        PhotonNetwork.room.visible = false;



        LeaveRoom ();
    }

    // Use this for initialization
    void Start () {
        teamAliveTexts [0].text = ""+0;
        teamAliveTexts [1].text = ""+0;
       
        resultScreenGO.SetActive (false);

        allnetworkCharacter = new List<NetworkCharacter> ();


        // When the scene opens already inside a room, the player is spawned here; otherwise
        // OnJoinedRoom does it. Both check player first, so only one spawn happens.
        if (PhotonNetwork.inRoom) {
            

            if (!player) {
                player = PhotonNetwork.Instantiate ("player", Vector3.zero, Quaternion.identity, 0);
                
                myownerID = player.GetPhotonView ().owner.ID;
                player.transform.position = spawnPointsLobby [UnityEngine.Random.Range (0, spawnPointsLobby.Length)].transform.position;
                
                // The main camera is parented to the player at height 1.3 above its origin.
                Camera.main.transform.parent = player.transform;
                Camera.main.transform.localPosition=new Vector3(0, 1.3f, 0);
                GameObject g = Instantiate (characterControllerPrefab);

                // The controller prefab must contain a child named "SCRIPTHOLDER" that holds the
                // CharacterControllerScript.
                myCharacterControllerScript=g.transform.Find ("SCRIPTHOLDER").GetComponent<CharacterControllerScript> ();

                myCharacterControllerScript.initCharacterController (player, Camera.main.gameObject, (int)CharacterControllerScript.weapons.nothing, (int)CharacterControllerScript.controls.joystick);


                for(int i=0; i<allnetworkCharacter.Count; i++){
                    allnetworkCharacter[i].setActualAnim();
                    // Every known character is reset to team -1, the lobby state.
                    allnetworkCharacter[i].networkCharacterSetTeam(-1, Vector3.zero);
                }

            
                refreshResultEndscreen ();
            }

        
        }
        // Only the master sees the start button, and its status text is cleared because it never
        // gets the waiting messages.
        if (PhotonNetwork.isMasterClient) {
            btn_startGame.SetActive (true);
            currentStatusText.text = string.Empty;
        }
        textstate = -999;
    }

    void OnJoinedRoom() {
        // Skips the spawn when Start has already created the player.
        if (player) {
            return;
        }
        player = PhotonNetwork.Instantiate ("player", Vector3.zero, Quaternion.identity, 0);
        
        myownerID = player.GetPhotonView ().owner.ID;
        player.transform.position = spawnPointsLobby [UnityEngine.Random.Range (0, spawnPointsLobby.Length)].transform.position;
        Camera.main.transform.parent = player.transform;
        Camera.main.transform.localPosition=new Vector3(0, 1.3f, 0);

        GameObject g = Instantiate (characterControllerPrefab);
        myCharacterControllerScript=g.transform.Find ("SCRIPTHOLDER").GetComponent<CharacterControllerScript> ();
        myCharacterControllerScript.initCharacterController (player, Camera.main.gameObject, (int)CharacterControllerScript.weapons.nothing, (int)CharacterControllerScript.controls.joystick);

        for(int i=0; i<allnetworkCharacter.Count; i++){
            allnetworkCharacter[i].setActualAnim();
            allnetworkCharacter[i].networkCharacterSetTeam(-1, Vector3.zero);
        }
        refreshResultEndscreen ();
    }

    // Update is called once per frame
    void Update () {
        if (btn_startGameButton) {
            if (PhotonNetwork.room != null)
                btn_startGameButton.interactable = PhotonNetwork.room.playerCount >= 2 && !inGameNow;
        }

        if (currentStatusText) {
            // Status messages are only shown to non-master clients.
            if (!PhotonNetwork.isMasterClient && player) {
            
                if (player.GetComponent<playerData> ().getPlyerTeamId () == -1) {
                    if (textstate != 0) {
                        currentStatusText.text = "waiting for party";
                        textstate = 0;
                    }
                } else if (player.GetComponent<playerData> ().isDied ()) {
                    if (textstate != 1) {
                        currentStatusText.text = "You died";
                        textstate = 1;
                    }
                } else {
                    if (textstate != 2) {
                        currentStatusText.text = string.Empty;
                        textstate = 2;
                    }
                }
            }
        }

        if (playersList) {
            if (PhotonNetwork.room != null)
                playersList.text = "Players in " + PhotonNetwork.room.name;
        
            foreach (PhotonPlayer p in PhotonNetwork.playerList) {
                // The list is rebuilt every frame: the room header, then each player's name on its
                // own line, prefixed with "&f".
                playersList.text += System.Environment.NewLine + "&f" + p.name;
            }
        }

    }

    
    

    

}
