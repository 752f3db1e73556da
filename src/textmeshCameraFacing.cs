/*
 * Turns this object each frame to face the same way as the main camera, looking the camera up
 * again while none is found.
 */
using UnityEngine;

public class textmeshCameraFacing : MonoBehaviour {

    Camera m_Camera; 
    // Use this for initialization
    void Start () {
        m_Camera = Camera.main ;
    }
    
    // Update is called once per frame
    void Update () {
        if (m_Camera == null) {
            m_Camera=Camera.main;    
        }
        if (m_Camera != null) {
            transform.LookAt ( transform.position + m_Camera.transform.rotation * Vector3.forward,
                              m_Camera.transform.rotation * Vector3.up);
        }
    }
}
