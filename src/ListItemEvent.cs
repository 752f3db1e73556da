/*
 * Payload of a list click: which list (listId) and which item in it (OnItemClickID).
 */
using UnityEngine;

public class ListItemEvent {

	public int listId;

	public int OnItemClickID;

	public ListItemEvent(int l_id, int l_cID) {
		listId = l_id;  
		OnItemClickID = l_cID;
	}
}
