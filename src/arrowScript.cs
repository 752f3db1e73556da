/*
 * Stores which character fired an arrow and turns the arrow to point along its flight path.
 */
using UnityEngine;

public class arrowScript : MonoBehaviour {

    private NetworkCharacter ownerNetworkCharacter;

    public void setOwnerNetworkCharacter(NetworkCharacter n){
        ownerNetworkCharacter = n;
    }

    public NetworkCharacter getOwnerNetworkCharacter(){
        return ownerNetworkCharacter;
    }

    void Update () {
        // Below speed 3 the last rotation is kept.
        if (GetComponent<Rigidbody> ().velocity.magnitude > 3f) {
            transform.rotation = Quaternion.LookRotation (GetComponent<Rigidbody> ().velocity);
        }
    }
}
