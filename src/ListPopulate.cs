/*
 * Builds a vertical list of buttons by cloning a template button once per string in listItems, and
 * wires each clone to join the Photon room named by its text. Networking fills listItems with
 * "(players/max)name" entries and calls Populate, which replaces the buttons from the previous
 * call.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ListPopulate : Photon.PunBehaviour
{

    public string[] listItems = {
	"room best", "test room2",
		"testing full room"
	};
    public GameObject buttonItem;

    RectTransform rt;
    List<GameObject>  buttonsGo;

    void _Run()
    {
        rt = GetComponent<RectTransform>();
        buttonsGo = new List<GameObject>();
        Populate();
    }
    public void Populate()
    {
        // Populate can run before _Run, so it sets up the transform and button list itself.
        if (buttonsGo == null)
        {
            rt = GetComponent<RectTransform>();
            buttonsGo = new List<GameObject>();
        }

        buttonsGo.ForEach((GameObject obj) => { Destroy(obj); });

       //clear buttons


        buttonsGo.Clear () ; 


        // Container height becomes template height times item count, e.g. 3 items of height 40
        // give 120.
        rt.sizeDelta = new Vector2(rt.sizeDelta.x,
            buttonItem.GetComponent<RectTransform>().sizeDelta.y * listItems.Length);
        for (int i = 0; i < listItems.Length; i++)
        {
            GameObject go = Instantiate<GameObject>(buttonItem);

            go.transform.parent = buttonItem.transform.parent;

            //position item
            go.GetComponent<RectTransform>().anchoredPosition =
				new Vector3(buttonItem.GetComponent<RectTransform>().anchoredPosition.x,
					buttonItem.GetComponent<RectTransform>().anchoredPosition.y -
					i * buttonItem.GetComponent<RectTransform>().sizeDelta.y,
				0);
            // Clones stack downward from the template's position, one template height per index;
            // local z is then forced to 0 so every clone lies in the template's plane.
            Vector3 v3 = go.GetComponent<RectTransform>().localPosition;
            v3.z = 0;
            go.GetComponent<RectTransform>().localPosition = v3;
            go.GetComponent<RectTransform>().sizeDelta = buttonItem.GetComponent<RectTransform>().sizeDelta;
            go.transform.localScale = Vector3.one;
            go.transform.GetChild(0).GetComponent<TextColor>().text = listItems[i];

			// Copied on each pass so each listener captures its own string.
			string txt1 = listItems [i];
			go.GetComponent<Button> ().onClick.AddListener (() =>
				{  
					btnClick(txt1);   
				}
			);

            go.SetActive(true);

            buttonsGo.Add(go );

        }
    }

	public void btnClick(string room){
		// Drops everything up to and including the first ')': "(3/12)arena" gives "arena"; text
		// with no ')' is used whole because IndexOf returns -1.
		string roomName = room.Substring (room.IndexOf (')') + 1);
		Debug.Log ("roomname: " + roomName);
		PhotonNetwork.JoinRoom (roomName);
	}


}
