using UnityEngine;

/// <summary>
/// The networked side of a player character, beside playerData on the "player" prefab. Animations, shots and
/// team changes go out by RPC so every copy does the same; hits, HUD and controller belong to the owner.
/// </summary>
public class NetworkCharacter : Photon.MonoBehaviour {

    public playerData myPlayerData;

    ingameNetworking networking;
    animManagerScript animManager;

    // Kept so setActualAnim can send it again to clients that joined later.
    int actualAnim = 0;
    int actualModify = -1;

    void Awake () {
        myPlayerData = GetComponent<playerData> ();
        animManager = GetComponentInChildren<animManagerScript> ();
    }

    void Start () {
        networking = GameObject.FindGameObjectWithTag ("networkingGO").GetComponent<ingameNetworking> ();
        networking.addNewNetworkCharacter (this);
        animManager.nameGO.GetComponent<TextMeshColor> ().text = photonView.owner.name;
        if (photonView.isMine && !myPlayerData.haveTextGOs ()) {
            myPlayerData.searchTexts ();
        }
    }

    public void networkCharacterAnim (int animId, int modify) {
        photonView.RPC ("networkCharacterAnimRPC", PhotonTargets.All, animId, modify);
    }

    [PunRPC]
    void networkCharacterAnimRPC (int animId, int modify) {
        actualAnim = animId;
        actualModify = modify;
        // The owner's own copy shows the first-person rig.
        animManager.setAnimNow (animId, modify, photonView.isMine);
        // Modify 0 is the first draw stage, so the stretch sound plays once per draw.
        if (photonView.isMine && modify == 0 && (animId == (int)animManagerScript.anims.bowFireStand || animId == (int)animManagerScript.anims.bowFireBoat)) {
            audioManager.instance.PlayStretch ();
        }
    }

    public void setActualAnim () {
        if (photonView.isMine) {
            networkCharacterAnim (actualAnim, actualModify);
        }
    }

    public void networkCharacterArrow (Vector3 from, Quaternion dir, int power) {
        photonView.RPC ("networkCharacterArrowRPC", PhotonTargets.All, from, dir, power);
    }

    [PunRPC]
    void networkCharacterArrowRPC (Vector3 from, Quaternion dir, int power) {
        arrowManagerScript.arrowFiresNow (from, dir, power, photonView.owner.ID, this);
    }

    /// <summary>
    /// Only the hit player's own client counts a hit, so each arrow is counted once; the shooter's
    /// own client then adds the point.
    /// </summary>
    void OnCollisionEnter (Collision collision) {
        arrowScript arrow = collision.gameObject.GetComponent<arrowScript> ();
        if (arrow == null || !photonView.isMine || !myPlayerData.isInGame () || myPlayerData.isDied ()) {
            return;
        }
        NetworkCharacter shooter = arrow.getOwnerNetworkCharacter ();
        if (shooter == null || shooter == this) {
            return;
        }
        myPlayerData.takeDamage ();
        shooter.photonView.RPC ("networkCharacterPointRPC", PhotonTargets.All);
    }

    [PunRPC]
    void networkCharacterPointRPC () {
        if (photonView.isMine) {
            myPlayerData.addPoint ();
        }
    }

    /// <summary>
    /// Called by playerData on the owner when HP reaches 0; the bow is put away so the dead can't shoot.
    /// </summary>
    public void dieNow () {
        if (!photonView.isMine) {
            return;
        }
        networking.dieNetworkCharacter (this);
        networking.myCharacterControllerScript.setWeapon ((int)CharacterControllerScript.weapons.nothing);
    }

    public void networkCharacterSetTeam (int team, Vector3 pos) {
        photonView.RPC ("networkCharacterSetTeamRPC", PhotonTargets.All, team, pos);
    }

    [PunRPC]
    void networkCharacterSetTeamRPC (int team, Vector3 pos) {
        myPlayerData.setPlyerTeamId (team);
        // Team -1 sits the round out and keeps everything else.
        if (team == -1 || !photonView.isMine) {
            return;
        }
        transform.position = pos;
        myPlayerData.setPlyerHP ();
        myPlayerData.setPlyerPoint ();
        CharacterControllerScript controller = networking.myCharacterControllerScript;
        controller.setWeapon ((int)CharacterControllerScript.weapons.bow);
        controller.setControll ((int)CharacterControllerScript.controls.boatControl);
        controller.startCountDown ();
        audioManager.instance.PlayWater ();
    }

    public void networkCharacterGameOver () {
        photonView.RPC ("networkCharacterGameOverRPC", PhotonTargets.All);
    }

    [PunRPC]
    void networkCharacterGameOverRPC () {
        if (photonView.isMine) {
            networking.generateResultScreen ();
        }
    }
}
