/*
 * Spawns arrows from a shared prefab and keeps every spawned arrow in one static list. It removes
 * the oldest arrow once more than 30 exist, or all of them on request.
 */
using UnityEngine;
using System.Collections.Generic;

public class arrowManagerScript : MonoBehaviour {

    static GameObject arrowPrefab;
    public GameObject arrowPrefabNOSTATIC;

    static List<GameObject> allArrowsList;

    // Use this for initialization
    void Start () {
        // The static methods rely on this copy of the inspector field, so Start must have run
        // before the first arrow is fired.
        arrowPrefab = arrowPrefabNOSTATIC;
        allArrowsList = new List<GameObject> ();
        
    }

    public static void arrowFiresNow(Vector3 from, Quaternion direction, float force, int ownerId, NetworkCharacter n){
        GameObject clone= Instantiate (arrowPrefab, from, Quaternion.Euler (direction.eulerAngles.x, direction.eulerAngles.y, direction.eulerAngles.z)) as GameObject;

        clone.name = ownerId+"";
        // The local force (0, 15·force, 40·force) is rotated by direction; with force 1 the arrow
        // is pushed 40 forward and 15 up.
        clone.GetComponent<Rigidbody> ().AddForce ( direction * new Vector3(0, force * 15, force * 40));

        clone.GetComponent<arrowScript>().setOwnerNetworkCharacter(n);
        allArrowsList.Add (clone);
    }

    public static void deleteAll(){
        // Walks backward so each removal leaves the indices still to visit unchanged.
        for (int i = allArrowsList.Count - 1; i >= 0; i--) {
            Destroy(allArrowsList [i]);
            allArrowsList.Remove (allArrowsList [i]);
        }
    }

    void FixedUpdate(){
        // Only one arrow is removed per physics step.
        if (allArrowsList.Count > 30) {
            Destroy(allArrowsList [0]);
            allArrowsList.Remove (allArrowsList [0]);
        }
    }

}
