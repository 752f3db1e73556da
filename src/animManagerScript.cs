/*
 * Switches a character between a third-person and a first-person model and drives its Animator
 * through the "animInt" parameter. For the chosen animation it also shows the matching arrow props
 * and the boat, and sets the height of the name label.
 */
using UnityEngine;

public class animManagerScript : MonoBehaviour {

    Animator anim;
    public GameObject boat;
    public GameObject[] arrowGOs;
    public GameObject bodyGO;
    public GameObject fpsGO;
    public GameObject[] arrowFPSGOs;

    public GameObject nameGO;

    /// <summary>
    /// The numeric values of these entries are what setAnimNow receives as animId.
    /// </summary>
    public enum anims {
        idleStand, // 0 
        idleBoat, // 1 
        walk, // 2 
        hitWalk, // 3 
        hitStand, // 4 
        bowFireStand, // 5 
        bowFireBoat // 6 
    }

    void Awake()
    {
        // Looks for the Animator under this object's parent; setAnimNow repeats the lookup if it
        // is still missing.
        anim = transform.parent.GetComponentInChildren<Animator>();
    }
    
    /// <summary>
    /// modify is the index of the arrow prop to show, used only for the two bowFire animations.
    /// Example: animId 6 with modify 2 in third person shows arrowGOs[2] and the boat, and puts the
    /// label at 1.4.
    /// </summary>
    public void setAnimNow(int animId, int modify, bool fps) {

        if (anim == null) {
            anim = transform.parent.GetComponentInChildren<Animator>();
        }
        
        // All arrow props are hidden first, so only the ones chosen below stay visible.
        foreach (GameObject g in arrowGOs) {
            g.SetActive (false);
        }
        foreach (GameObject g in arrowFPSGOs) {
            g.SetActive (false);
        }
        if (!fps) {
            bodyGO.SetActive (true);
            fpsGO.SetActive (false);
            // The animator parameter is only set in third-person view.
            anim.SetInteger ("animInt", animId);
        } else {
            fpsGO.SetActive (true);
            bodyGO.SetActive (false);
        }

        if (animId == (int)anims.idleBoat || animId == (int)anims.bowFireBoat) {
            nameGO.transform.localPosition=new Vector3 (0, 1.4f, 0);
        } else {
            nameGO.transform.localPosition=new Vector3 (0, 1.95f, 0);
        }

        

        if (animId == (int)anims.idleBoat) {
            if (!fps) {
                arrowGOs [3].SetActive (true);
            } else {
                arrowFPSGOs[3].SetActive (true);
            }
        }
        if (animId == (int)anims.bowFireBoat || animId == (int)anims.bowFireStand) {
            if (!fps) {
                arrowGOs [modify].SetActive (true);
            } else {
                arrowFPSGOs[modify].SetActive (true);
            }
        }
        if (animId == (int)anims.bowFireBoat || animId == (int)anims.idleBoat) {
            boat.SetActive (true);
        } else {
            boat.SetActive (false);
        }
        
    }

}
