/*
 * Menu button handlers. Most actions call _Run first, which plays the click sound and switches
 * panels by hiding every toRemove object and showing every toEnable object. They then act on
 * Photon or saved data: quick match, creating or joining named rooms, connecting to a chosen
 * region, saving the player name, scrolling the shop and showing an ad.
 */
using UnityEngine;

using UnityEngine.UI;


public class UIHelper2 : Photon.PunBehaviour
{

	public void _QuickMatch(){

		_Run ();
		PhotonNetwork.JoinRandomRoom ();

	}

	void OnPhotonRandomJoinFailed (){
		// On a failed random join, the first panel that _Run showed is hidden again; with an empty
		// array nothing happens.
		if (toEnable.Length > 0) {
			toEnable [0].SetActive (false);
		}
	}


    public void _ProfileBack() {

        _Run();

        _SetName();
    }

	public void _OpenShopAtSkin(int id){
		float f = 0;
		print (id);
		// Maps skin ids 0 to 6 to horizontal scroll positions from 0 to 1; any other id keeps f at
		// 0 and scrolls to the start.
		switch(id){
		case 0:
			f = 0.0f;
			break;

		case 1:
			f = 0.1081348f;
			break;

		case 2:
			f = 0.3032747f;
			break;
		case 3:
			f = 0.4906315f;
			break;
		case 4:
			f = 0.6885405f ;
			break;
		case 5:
			f = 0.8816087f;
			break;
		case 6:
			f = 1f;
			break;
		}


		shopScrollRect.horizontalNormalizedPosition = f;

		_Run();
	}
    //show loading::cancel, back to menu now is refresh all scenel
    public void _CancelLoading()
    {

        // Reloads the current scene to abandon loading and return to a fresh menu.
        Application.LoadLevel(Application.loadedLevel);
    }

    //create server
    public void _CreateRoom(InputField roomName)
    {

		// Names shorter than three characters are ignored, with no sound and no panel change.
		if (roomName.text.Length < 3)
			return;

        Debug.Log(DataManager.gameData.playerName);
        _Run();
        // Visibility comes from the isHidden toggle: when it is checked the room is not listed.
        RoomOptions options = new RoomOptions() { isVisible = !isHidden.isOn, maxPlayers = 12, isOpen = true };

        PhotonNetwork.CreateRoom(roomName.text, options, TypedLobby.Default);
    }

	//join or create hidden room
	public void _JoinHidden(InputField roomName)
	{

		if (roomName.text.Length < 3)
			return;

		Debug.Log(DataManager.gameData.playerName);
		_Run();
		RoomOptions options = new RoomOptions() { isVisible = false, maxPlayers = 12, isOpen = true };

		// Joins the room if it exists, otherwise creates it unlisted, so players who type the same
		// name meet.
		PhotonNetwork.JoinOrCreateRoom (roomName.text,options,TypedLobby.Default );
	}
    //change username

    public void _SetName()
    {
        if (enterName.text.Length < 3)
            return;


		profileiconName.text = enterName.text;

        // Stored in gameData and written to disk at once, so it survives restarts and AuthCheck
        // will not replace it.
        DataManager.gameData.playerName = enterName.text;
        DataManager.Save();



        _Run();
    }



    public	void	ShowAd	()
    {
        // No ad is shown once any skin from index 3 up is unlocked, nor when no ad is ready.
        if (!DataManager.purchasedSomething()&& UnityEngine.Advertisements.Advertisement.IsReady())
        {
            UnityEngine.Advertisements.Advertisement.Show();
        }
    }

    public void _Run()
    {

        audioManager.instance.PlayClick();
        for (int i = 0; i < toRemove.Length; i++)
        {
            toRemove[i].SetActive(false);
        }
        for (int i = 0; i < toEnable.Length; i++)
        {
            toEnable[i].SetActive(true);
        }

    }

    //choose server region
    public void _SelectRegion(int R_FLAG)
    {

        _Run();
        CloudRegionCode crc = CloudRegionCode.none;

        // Values 0 to 4 pick a region; any other value leaves CloudRegionCode.none.
        switch (R_FLAG)
        {
            case 0:
                crc = CloudRegionCode.us;
                break;
            case 1:
                crc = CloudRegionCode.eu;
                break;
            case 2:
                crc = CloudRegionCode.asia;
                break;
            case 3:
                crc = CloudRegionCode.jp;
                break;
            case 4:
                crc = CloudRegionCode.au;
                break;
        }
		print ("PHOTONCOMMAND~ connect to region: " + crc.ToString ());
		// Set before connecting: the lobby is joined automatically so room list updates arrive, a
		// leaving player's objects are removed, and the scene loads of the master client are
		// followed.
		PhotonNetwork.autoJoinLobby = true;
		PhotonNetwork.autoCleanUpPlayerObjects = true;
		PhotonNetwork.automaticallySyncScene = true;

		PhotonNetwork.ConnectToRegion(crc, "bowhunt");

        // Now we are ready to setup our local nickname so that we have an identity in our game.

        PhotonNetwork.playerName = string.IsNullOrEmpty(DataManager.gameData.playerName) ? Globals.playerName : DataManager.gameData.playerName;

		Debug.Log (PhotonNetwork.playerName);

    }



    //close server
    public void _CloseServer()
    {
        _Run();

        PhotonNetwork.Disconnect();
    }



    //open url
    public void _OpenUrl(string url)
    {

		audioManager.instance.PlayClick ();
        Application.OpenURL(url);
    }

    //quit
    public void _Quit()
    {
        Application.Quit();
    }

    public ScrollRect shopScrollRect;
    public Toggle isHidden;
    public TextColor profileiconName;
    public InputField enterName;
    public GameObject[] toRemove;
    public GameObject[] toEnable;



}
