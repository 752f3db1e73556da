/*
 * Static values shared across scenes; playerName stays empty until Networking assigns a generated
 * or saved name.
 */
using UnityEngine;

public class Globals : MonoBehaviour {

    public static bool unibillLoaded;

	public static string playerName = string.Empty ;
    
}
