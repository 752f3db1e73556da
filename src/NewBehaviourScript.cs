/*
 * Spawns the character controller prefab at start. It then initializes the
 * CharacterControllerScript on the prefab's child named SCRIPTHOLDER with this scene's character
 * and camera, a bow, and joystick control.
 */
using UnityEngine;

public class NewBehaviourScript : MonoBehaviour {

    public GameObject characterControllerPrefab;
    public GameObject cam,character;
    GameObject myCharacterController;
    CharacterControllerScript myCharacterControllerScript;

    void Start () {
        
        myCharacterController = GameObject.Instantiate(characterControllerPrefab);
        // Find returns null if the prefab has no child with exactly this name.
        myCharacterControllerScript = myCharacterController.transform.Find("SCRIPTHOLDER").GetComponent<CharacterControllerScript>();
        myCharacterControllerScript.initCharacterController(character, cam, (int)CharacterControllerScript.weapons.bow, (int)CharacterControllerScript.controls.joystick);

	}
	
	void Update () {
		
	}
}
