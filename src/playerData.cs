/*
 * Holds one player's health, points, hits taken, team and skin. The owning client changes these
 * values and pushes HP and points to the other clients through RPCs. Each change updates the
 * owner's HUD and asks the ingameNetworking object tagged "networkingGO" to recount alive players.
 * Remote copies briefly tint the character after a hit, while the owner sees a fading damage
 * overlay.
 */
using UnityEngine;

using UnityEngine.UI;

public class playerData : Photon.MonoBehaviour {

    

    private int skin;
    private int playerTeamId = -1; //-1 not in team, 0 team1, 1 team2


    //SYNCED
    private int playerHP;
    private int playerPoint;
    private int arrowCount;

    /// <summary>
    /// -1 means no damage overlay is fading; otherwise it counts physics steps since the last hit.
    /// </summary>
    int damageCounter = -1;

    GameObject playerHPGO;
    GameObject playerPointGO;
    Image playerDamageGO;

    void setSkin(int i){
        skin = i;
        photonView.RPC ("setSkinRPC", PhotonTargets.Others, skin);
    }

    [PunRPC]
    void setSkinRPC(int i){
        Skin.Change (gameObject, i);
    }

    public void setPlyerHPlocally(){
        // Unlike setPlyerHP, this neither refreshes the HUD nor tells other clients.
        playerHP = 100;
    }

    public void setPlyerHP(){
        playerHP = 100;

        
        refreshPlayerHPGO ();
        arrowCount = 0;


        photonView.RPC ("setHP", PhotonTargets.Others, playerHP, arrowCount);
    }

    public void setPlyerTeamId(int t){
        playerTeamId = t;
        refreshPlayerHPGO ();
        refreshPlayerPointGO ();
        GameObject.FindGameObjectWithTag ("networkingGO").GetComponent<ingameNetworking> ().refreshResultEndscreen ();
    }

    public int getPlyerTeamId(){
        return playerTeamId;
    }

    void changePlyerHP(int x){
        playerHP = Mathf.Max(0, playerHP - x);
        refreshPlayerHPGO ();
        GameObject.FindGameObjectWithTag ("networkingGO").GetComponent<ingameNetworking> ().refreshResultEndscreen ();
        // The RPC goes out before dieNow, so other clients also receive HP 0 from this change.
        photonView.RPC ("setHP", PhotonTargets.Others, playerHP, arrowCount);
        if (playerHP == 0) {//DEAD!
            gameObject.GetComponent<NetworkCharacter> ().dieNow();
        }
    }

    public bool isInGame(){
        return !(playerTeamId == -1);
    }

    public bool isDied(){
        return playerHP == 0;
    }

    [PunRPC]
    void setHP(int t, int arrow){
        playerHP = t;
        // A receiving copy reports its own death to the manager, which recounts the teams and may
        // end the round.
        if (playerHP == 0) {//DEAD!
            GameObject.FindGameObjectWithTag ("networkingGO").GetComponent<ingameNetworking> ().dieNetworkCharacter (GetComponent<NetworkCharacter>());
        }

        // Any value other than full health starts the tint at counter 90.
        if (t != 100) {
            colorizeCharacter = true;
            counter = 90;
        }

        for (int i = 0; i < arrows.Length; i++) {
            // arrow is the hit count; with 2, arrows[0] and arrows[1] are shown and the rest are
            // hidden.
            arrows [i].SetActive (i+1 <= arrow);
        }

        

    

        Debug.Log (" PunRPC setHP "+t+" "+arrow);
        GameObject.FindGameObjectWithTag ("networkingGO").GetComponent<ingameNetworking> ().refreshResultEndscreen ();
    }

    void refreshPlayerHPGO(){
        if (playerHPGO != null) {
            for(int i=0; i<4; i++){
                // Heart i is shown while playerHP / 25 > i; HP 50 gives 2, which shows hfull0 and
                // hfull1.
                playerHPGO.transform.Find ("hfull" + i).gameObject.SetActive (playerHP / 25 > i );
            }
        }
    }

    void refreshPlayerPointGO(){
        if (playerPointGO != null)
            playerPointGO.transform.Find ("pointText").GetComponent<Text> ().text = playerPoint + "";
    }

    public void takeDamage(){
        // Hits on a dead player are ignored, leaving HP and arrowCount unchanged; from 100, four
        // hits of 25 reach 0.
        if (playerHP != 0) {
            arrowCount++;
            changePlyerHP (25);
            // Restarts the overlay fade from full opacity.
            damageCounter = 0;
        }
    }

    public void setPlyerPoint(){
        playerPoint = 0;
        refreshPlayerPointGO ();
        photonView.RPC ("setPoint", PhotonTargets.Others, playerPoint);
    }

    public int getPlyerPoint(){
        return playerPoint;
    }

    void changePlyerPoint(int x){
        
        audioManager.instance.PlayHurt ();

        playerPoint = playerPoint+x;
        refreshPlayerPointGO ();
        GameObject.FindGameObjectWithTag ("networkingGO").GetComponent<ingameNetworking> ().refreshResultEndscreen ();
        photonView.RPC ("setPoint", PhotonTargets.Others, playerPoint);
    }

    [PunRPC]
    void setPoint(int t){
        playerPoint = t;
        Debug.Log ("PunRPC player HP : " + playerHP);
        GameObject.FindGameObjectWithTag ("networkingGO").GetComponent<ingameNetworking> ().refreshResultEndscreen ();
    }

    public void addPoint(){
        changePlyerPoint (1);
    }

    public bool haveTextGOs(){
        return playerPointGO != null;
    }

    public void searchTexts(){
        playerHPGO=GameObject.FindGameObjectWithTag ("playerHPGO");
        playerPointGO=GameObject.FindGameObjectWithTag ("playerPointGO");
        playerDamageGO= GameObject.FindGameObjectWithTag ("playerDamageGO").GetComponent<Image> ();

        refreshPlayerPointGO ();
        refreshPlayerHPGO ();

        playerDamageGO.color = new Color (1, 1, 1, 0);
        damageCounter = -1;
    }

    public void OnPhotonPlayerConnected(PhotonPlayer newPlayer) {
        if (photonView.isMine) {
            // The owner resends skin and HP so the newcomer sees the current state.
            setSkin (DataManager.gameData.selectedCharacter);
            photonView.RPC("setHP",PhotonTargets.Others, playerHP, arrowCount);
        }
    }


    Material[] mat;
    public GameObject[] arrows;

    bool colorizeCharacter=false;
    int counter=0;

    // Use this for initialization
    void Start () {
        
        // Only the owner sets skin, HP and points; team -1 runs on every copy.
        if (photonView.isMine) {
            setSkin (DataManager.gameData.selectedCharacter);
            setPlyerHP ();
            setPlyerPoint ();
        }

        setPlyerTeamId (-1);
        damageCounter = -1;

    }

    void FixedUpdate()
    {
        // Remote copies collect their renderer materials once, from the "simplesteve_d" child, for
        // tinting.
        if (mat == null && !gameObject.GetPhotonView ().isMine) {

            GameObject g = transform.Find ("simplesteve_d").gameObject;
            Renderer[] r = g.GetComponentsInChildren<Renderer>();
            mat = new Material[r.Length];
            int i = 0;
            foreach (Renderer c in r) {
                mat [i] = c.material;
                i++;
            }
        }

        if (damageCounter > -1 && photonView.isMine) {
            damageCounter++;
            // Alpha falls by 0.01 per step: 40 steps after a hit it is 0.6, and at 100 the overlay
            // is hidden.
            playerDamageGO.color = new Color (1, 1, 1,1-0.01f*damageCounter);
            if (damageCounter >= 100) {
                damageCounter=-1;
                playerDamageGO.color=new Color (1, 1, 1,0);
            }
        }

        if (colorizeCharacter && !photonView.isMine) {
            // The tint rises from 0.9 at counter 90 to full at 100, then falls to 0 at 200. The
            // colour (1, 1-i, 1-i) leaves only red at full strength.
            float i = 0.01f * (counter < 100 ? counter : 100 - (counter - 100));
            for(int k=0; k< mat.Length; k++){
                mat [k].color = new Color (1, 1 - i, 1 - i);
            }
        }
        // counter increases on every step even without a tint, and wraps back to 90 after 200.
        counter++;
        if (counter > 200) {
            counter = 90;
            colorizeCharacter = false;
        }

    }

    
}
