/*
 * Spins its object clockwise at 100 degrees per second.
 */
using UnityEngine;

public class loading : MonoBehaviour {
	void Awake () {
	}

    private void Update()
    {
		transform.Rotate ( 0f, 0f, Time.deltaTime * -100 );
	}
}
