/*
 * Turns a button click into an OnListItemClick message that carries this button's list and item
 * ids and goes to every root object and its children.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemEventHandler : MonoBehaviour {

 

    public int listid;
    public int itemid ;


    // Use this for initialization
    public void Start()
    {
        // The ids are read when the click happens, so values set after Start are still used.
        GetComponent<Button>().onClick.AddListener(() =>
        {
            SubmitClick(listid, itemid);
        }
       );
    }
    void BroadcastAll(string fun, object msg)
    {

        //find all objects
        GameObject[] roots = (GameObject[])GameObject.FindObjectsOfType(typeof(GameObject));

        foreach (GameObject go in roots)
        {
            // Only parentless objects are messaged because BroadcastMessage already reaches all
            // descendants; DontRequireReceiver lets objects without a handler be skipped silently.
            if (go && go.transform.parent == null)
            {
                go.gameObject.BroadcastMessage(fun, msg, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

     
    public void SubmitClick(int l_lid, int l_iid)
    {
        BroadcastAll("OnListItemClick", new ListItemEvent(l_lid, l_iid));
    }
}
