/*
 * Copies the inspector offsets into static fields and remembers its own object, so setScale can be
 * called statically. setScale sets the RectTransform's lower-left offset to offsetMinAdmob when
 * DataManager.purchasedSomething() returns false, and to offsetMin otherwise.
 */
using UnityEngine;

public class canvasScaleForAdmob : MonoBehaviour {
    public Vector2 offsetMin, offsetMax;
    public Vector2 offsetMinAdmob, offsetMaxAdmob;
    static Vector2 offsetMinST, offsetMaxST, offsetMinAdmobST, offsetMaxAdmobST;
    static GameObject go;
    void Start ()
    {
        offsetMinST = offsetMin;
        offsetMaxST = offsetMax;
        offsetMinAdmobST = offsetMinAdmob;
        offsetMaxAdmobST = offsetMaxAdmob;
        go = this.gameObject;
        setScale();
	}
    private void OnDestroy()
    {
        // setScale relies on go, so it needs a live instance whose Start has run.
        go = null;
    }
    public static void setScale()
    {
        
        if(!DataManager.purchasedSomething())
        {
            go.GetComponent<RectTransform>().offsetMin = offsetMinAdmobST;
        }
        else
        {
            go.GetComponent<RectTransform>().offsetMin = offsetMinST;
        }
           
    }   
}
