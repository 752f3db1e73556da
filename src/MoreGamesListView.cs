using UnityEngine;

public class MoreGamesListView : MonoBehaviour {

    /// <summary>
    /// Cleared by the menu on every load, so the list of other games loads again.
    /// </summary>
    public static bool AlreadyLoaded;
}
