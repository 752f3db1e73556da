using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour {

	private Joystick joy;
	private Rigidbody rigidbody;
	void Start () {
		joy = GameObject.Find("Joystick").GetComponent<Joystick>();
		rigidbody = GetComponent<Rigidbody>();
	}
		void Update () {
		// Moves at 5 units per second on X/Z from the joystick axis, keeping the current height.
		rigidbody.MovePosition(new Vector3(transform.position.x+ joy.JoystickAxis.x*Time.deltaTime*5.0f, transform.position.y, transform.position.z + joy.JoystickAxis.y * Time.deltaTime * 5.0f));
		// Atan2(x, y) is the heading from +Z toward +X in radians; Rad2Deg converts it to
		// degrees. A released joystick keeps the last heading.
		if (joy.JoystickAxis.magnitude > 0)
			transform.eulerAngles = new Vector3(transform.eulerAngles.x, Mathf.Atan2(joy.JoystickAxis.x, joy.JoystickAxis.y) * Mathf.Rad2Deg, transform.eulerAngles.z);
	}
}
