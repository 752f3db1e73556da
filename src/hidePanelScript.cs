/*
 * Deactivates the GameObject it is attached to whenever hidePanel is called.
 */
using UnityEngine;

public class hidePanelScript : MonoBehaviour {
	
    public void hidePanel()
    {
        this.gameObject.SetActive(false);
    }
}
