/*
 * Applies skin number skinId to a player model by loading its texture from Resources and assigning
 * it to the six body-part renderers of the simplesteve_d rig.
 */
using UnityEngine;
using UnityEngine.UI;

public class Skin : MonoBehaviour {

    /// <summary>
    /// Ids are zero-based while texture names start at 1: id 0 loads skin_1. Each child path must
    /// match the model hierarchy exactly.
    /// </summary>
    public static void Change(GameObject playerobj, int skinId)
    {

        // trigger texture load
        Texture skinTex =
            Resources.Load<Texture>("skins_raw/skin_" + (skinId + 1));

        // Point filtering keeps low-resolution pixel skins sharp instead of blurring them.
        skinTex.filterMode = FilterMode.Point;

        // Reading .material gives each renderer its own material instance, so only this player's
        // model changes.
        playerobj.transform.FindChild("simplesteve_d/left_leg_control/left_leg001").
            GetComponent<Renderer>().material.mainTexture = skinTex;

        playerobj.transform.FindChild("simplesteve_d/right_leg_control/right_leg001").
            GetComponent<Renderer>().material.mainTexture = skinTex;

        playerobj.transform.FindChild("simplesteve_d/body_control/body001").
            GetComponent<Renderer>().material.mainTexture = skinTex;

        playerobj.transform.FindChild("simplesteve_d/body_control/head_control/Head001").
            GetComponent<Renderer>().material.mainTexture = skinTex;

        playerobj.transform.FindChild("simplesteve_d/body_control/left_hand_control/left_hand001").
            GetComponent<Renderer>().material.mainTexture = skinTex;

        playerobj.transform.FindChild("simplesteve_d/body_control/right_hand_control/right_hand001").
            GetComponent<Renderer>().material.mainTexture = skinTex;
    }
}
