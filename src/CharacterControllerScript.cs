/*
 * Drives a player character from on-screen controls. UI event handlers store input in fields:
 * camera drags, joystick value and drag state, boat direction, and the hold and release of a
 * screen touch. FixedUpdate turns that state into physics forces, camera zoom, animation requests
 * and arrow shots. initCharacterController must run first, because it binds the character, camera,
 * boat, rigidbody and NetworkCharacter that the other methods use; FixedUpdate returns early until
 * characterGO is set. startCountDown shows a five-second countdown, during which FixedUpdate skips
 * movement and shooting.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterControllerScript : MonoBehaviour {

    public GameObject characterGO,cameraGO,boatGO;
    Rigidbody characterRigidbody;
    bool moveJoystickBool = false;
    Vector2 moveJoystickV2 ;
    Vector3 rotCharacterBodyV3, rotCharacterHeadV3;
    Vector3 rotBoatV3 ;
    bool moveBoatBool = false;
    /// <summary>
    /// Hold length in fixed steps as passed to the keepTouching methods; 0 means no bow draw is in
    /// progress.
    /// </summary>
    int keepTouchingFixedCount = 0;
    bool fireNow = false;
    Camera characterCamera;
    int selectedWeapon, selectedControl;
    /// <summary>
    /// -1 means no countdown is running; 0 to 249 are the fixed steps of a running countdown.
    /// </summary>
    int counter = -1;
    /// <summary>
    /// Fixed steps counted as one countdown second; 50 matches Unity's default fixed timestep of
    /// 0.02 seconds.
    /// </summary>
    int fixedPerSec = 50;
    public GameObject joystickGUIGO, boatControllGUIGO, bowCrossGUIGO,countdownGUIGO;
    public enum weapons
    {
        nothing,bow,sword
    }
    public enum controls
    {
        joystick,boatControl
    }
    NetworkCharacter networkForAnim;

    /// <summary>
    /// The character needs a child named "boat" plus NetworkCharacter and Rigidbody components, and
    /// the camera object needs a Camera. The rigidbody and NetworkCharacter are assigned before
    /// setControll, which uses both. The method also clears any running countdown, pending shot and
    /// boat thrust.
    /// </summary>
    public void initCharacterController(GameObject chaGO, GameObject camGO, int selW, int controllType)
    {
        characterGO = chaGO;
        cameraGO = camGO;
        boatGO = chaGO.transform.Find("boat").gameObject;
        networkForAnim = characterGO.GetComponent<NetworkCharacter>();
        characterRigidbody = characterGO.GetComponent<Rigidbody>();
        characterCamera = cameraGO.GetComponent<Camera>();

        setWeapon(selW);
        setControll(controllType);
        countdownGUIGO.SetActive(false);
        counter = -1;
        fireNow = false;
        moveBoatBool = false;
        bowCrossGUIGO.SetActive(false);
        
    }

    public void startCountDown()
    {
        countdownGUIGO.SetActive(true);
        counter = 0;
    }
	/// <summary>
	/// The crosshair stays hidden until FixedUpdate sees a bow draw held.
	/// </summary>
	public void setWeapon(int selW)
    {
        selectedWeapon = selW;
        bowCrossGUIGO.SetActive(false);
    }

    /// <summary>
    /// Zeroes the rigidbody's motion so a mode switch carries no momentum. It then shows the
    /// matching control panel, requests that mode's idle animation and sets the camera height: 1.25
    /// when standing, 0.75 in the boat.
    /// </summary>
    public void setControll(int contr)
    {
        selectedControl = contr;
        bowCrossGUIGO.SetActive(false);
        characterRigidbody.velocity = Vector3.zero;
        characterRigidbody.angularVelocity = Vector3.zero;

        switch (selectedControl)
        {
            case (int)controls.joystick:
                joystickGUIGO.SetActive(true);
                boatControllGUIGO.SetActive(false);
                moveBoatBool = false;
                Debug.Log(" idleStand 11111 ");
                networkForAnim.networkCharacterAnim((int)animManagerScript.anims.idleStand, -1);
                cameraGO.transform.localPosition = new Vector3(0, 1.25f, 0);
                break;
            case (int)controls.boatControl:
                joystickGUIGO.SetActive(false);
                boatControllGUIGO.SetActive(true);

                networkForAnim.networkCharacterAnim((int)animManagerScript.anims.idleBoat, -1);
                cameraGO.transform.localPosition = new Vector3(0, 0.75f, 0);
                break;
        }
    }

   
    /// <summary>
    /// Drag deltas are divided by 5. The vertical delta pitches only the camera, and the horizontal
    /// delta yaws the whole character. Euler x reads 0 to 360, so the two tests keep pitch between
    /// -60 (300) and 60 degrees, with 180 deciding which limit is nearer: 250 becomes 300, and 100
    /// becomes 60.
    /// </summary>
    public void rotateCharacterCamera(Vector2 vector)//called every time user drags the screen
    {
        rotCharacterHeadV3 = cameraGO.transform.localRotation.eulerAngles + new Vector3(-vector.y / 5.0f, 0, 0);
        if (rotCharacterHeadV3.x < 300 && rotCharacterHeadV3.x > 180)
        {
            rotCharacterHeadV3 = new Vector3(300, rotCharacterHeadV3.y, rotCharacterHeadV3.z);
        }
        if (rotCharacterHeadV3.x > 60 && rotCharacterHeadV3.x < 180)
        {
            rotCharacterHeadV3 = new Vector3(60, rotCharacterHeadV3.y, rotCharacterHeadV3.z);
        }
        cameraGO.transform.localRotation = Quaternion.Euler(rotCharacterHeadV3);

        rotCharacterBodyV3 = characterGO.transform.rotation.eulerAngles + new Vector3(0, vector.x / 5.0f, 0);

        // In boat mode, the character's yaw stays within 80 degrees of the boat's heading. The
        // loops shift the boat yaw by 360 until it lies within 180 of the target, so the
        // difference is measured the short way. Example: boat 10 and body 280 give boat 370 and a
        // difference of 90, so body becomes 290.
        if (selectedControl == (int)controls.boatControl)
        {
            Vector3 prevEulers = boatGO.transform.rotation.eulerAngles;
            rotBoatV3 = boatGO.transform.rotation.eulerAngles;

            while ((rotCharacterBodyV3.y > rotBoatV3.y + 180))
            {
                rotBoatV3.y = rotBoatV3.y + 360;
            }
            while ((rotCharacterBodyV3.y < rotBoatV3.y - 180))
            {
                rotBoatV3.y = rotBoatV3.y - 360;
            }
            if (rotBoatV3.y - rotCharacterBodyV3.y >= 80)
            {
                rotCharacterBodyV3.y = rotBoatV3.y - 80;
            }
            else if (rotBoatV3.y - rotCharacterBodyV3.y <= -80)
            {
                rotCharacterBodyV3.y = rotBoatV3.y + 80;
            }
            characterGO.transform.rotation = Quaternion.Euler(rotCharacterBodyV3);
            // The boat is a child of the character, so rotating the character would turn it too;
            // restoring its earlier world rotation keeps the boat's heading fixed.
            boatGO.transform.rotation = Quaternion.Euler(prevEulers);
        }
        else
        {
            characterGO.transform.rotation = Quaternion.Euler(rotCharacterBodyV3);
        }
    }

    /// <summary>
    /// Last value given to boatChange. -10000 is the value BoatControl sends when no button is
    /// held.
    /// </summary>
    int prevDirection = -10000;
    
    /// <summary>
    /// A value equal to BoatControl.direction.ahead (0) starts thrust. -10000 stops thrust. Any
    /// other value stops thrust and turns the character, and the child boat with it, by that many
    /// degrees per call. Leaving thrust in either of the last two cases requests the boat idle
    /// animation.
    /// </summary>
    public void boatChange(int direction)
    {

        if (direction == (int)BoatControl.direction.ahead)
        {
            moveBoatBool = true;
        }
        else if (direction == -10000)
        {
            if (moveBoatBool)
            {
                networkForAnim.networkCharacterAnim((int)animManagerScript.anims.idleBoat, -1);
            }
            moveBoatBool = false;
            if (prevDirection != direction)
            {
                audioManager.instance.StopWaves();
            }
        }
        else
        {
            if (moveBoatBool)
            {
                networkForAnim.networkCharacterAnim((int)animManagerScript.anims.idleBoat, -1);
            }
            moveBoatBool = false;
            rotCharacterBodyV3 = characterGO.transform.rotation.eulerAngles + new Vector3(0, direction * 1f, 0);
            characterGO.transform.rotation = Quaternion.Euler(rotCharacterBodyV3);
        }
        // Wave sound starts on each change to a value other than -10000, so -1 followed by 1 calls
        // PlayWaves twice, and it stops only on a change to -10000.
        if ((prevDirection != direction) && (direction != -10000))
        {
            audioManager.instance.PlayWaves();
        }
        prevDirection = direction;
        
    }
    /// <summary>
    /// The stored vector is applied as force in FixedUpdate, and only while moveJoystickBool is
    /// true.
    /// </summary>
    public void moveValueChange(Vector2 vector)
    {
        moveJoystickV2 = vector;
        Debug.Log(" moveValueChange " + vector);
    }
    /// <summary>
    /// Ending a drag requests the standing idle animation, and every call with true requests
    /// walking.
    /// </summary>
    public void moveDragChange(bool b)//to know when user is dragging moving controll or not
    {
        
        if ((moveJoystickBool) && (b==false))
        {
            Debug.Log(" idleStand 22222 ");
            networkForAnim.networkCharacterAnim((int)animManagerScript.anims.idleStand, -1);
        }
        moveJoystickBool = b;
        if (moveJoystickBool)
        {
            networkForAnim.networkCharacterAnim((int)animManagerScript.anims.walk, -1);
        }


    }
    /// <summary>
    /// FixedUpdate reads this count for the bow zoom and the draw stages.
    /// </summary>
    public void keepTouchingDragScreen(int fixedCount)//to know how long user has been keep touching screen for keeping to know how long to shot his bow
    {
        keepTouchingFixedCount = fixedCount;   
    }
    public void keepTouchingEndDragScreen(int fixedCount)//to know how long user has been keep touching screen for keeping to know how long to shot his bow
    {

        keepTouchingFixedCount = fixedCount;
        // The shot fires on the next FixedUpdate, which also resets the hold count, or drops a
        // release that can't shoot.
        fireNow = true;

    }

    /// <summary>
    /// Skips all work until initCharacterController has bound a character.
    /// </summary>
    void FixedUpdate()
    {
        if (characterGO == null)
        {
            return;
        }
        // A countdown pauses movement and shooting. It ticks at counter 0, 50, 100, 150 and 200
        // and ends at 250, which is five seconds at 50 steps.
        if (counter > -1)
        {
            if (counter % fixedPerSec == 0)
            {
                // Integer division: counter 100 shows 5 - 2 = 3, and counter 200 shows 1. The
                // label is a child object named "Text".
                countdownGUIGO.transform.Find("Text").GetComponent<Text>().text = (5 - counter / fixedPerSec) + (string.Empty);
                audioManager.instance.PlayTimeTick();
            }
            counter++;
            if (counter >= 250)
            {
                counter = -1;
                countdownGUIGO.SetActive(false);
            }
        }
        else
        {
            if (moveBoatBool)
            {
                // Pushes with 15 units forward along the boat's yaw only, ignoring its pitch and
                // roll.
                characterRigidbody.AddForce(Quaternion.Euler(0, boatGO.transform.rotation.eulerAngles.y, 0) * new Vector3(0, 0, 15));
            }
            if (moveJoystickBool)
            {
                // Joystick x and y are scaled by 20 and rotated by the character's yaw, so pushing
                // the stick up moves the character where it faces.
                characterRigidbody.AddForce(Quaternion.Euler(0, characterGO.transform.localRotation.eulerAngles.y, 0) * new Vector3(moveJoystickV2.x * 20.0f, 0, moveJoystickV2.y * 20.0f));
            }
            if (selectedWeapon == (int)weapons.bow)
            {
                if (keepTouchingFixedCount > 0)
                {
                    // Field of view narrows by half a degree per held step, floored at 45: a count
                    // of 10 gives 55, and 30 or more gives 45.
                    characterCamera.fieldOfView = Mathf.Max(45, 60 - keepTouchingFixedCount / 2.0f);
                    bowCrossGUIGO.SetActive(true);
                }
                // Draw animation stages are requested at counts 1, 10 and 20, with stage arguments
                // 0, 1 and 2.
                if (keepTouchingFixedCount == 1)
                {
                    if (selectedControl == (int)controls.boatControl)
                    {
                        networkForAnim.networkCharacterAnim((int)animManagerScript.anims.bowFireBoat, 0);
                    }
                    else
                    {
                        networkForAnim.networkCharacterAnim((int)animManagerScript.anims.bowFireBoat, 0);
                    }
                }
                if (keepTouchingFixedCount == 10)
                {
                    if (selectedControl == (int)controls.boatControl)
                    {
                        networkForAnim.networkCharacterAnim((int)animManagerScript.anims.bowFireBoat, 1);
                    }
                    else
                    {
                        networkForAnim.networkCharacterAnim((int)animManagerScript.anims.bowFireBoat, 1);
                    }
                }
                if (keepTouchingFixedCount == 20)
                {
                    if (selectedControl == (int)controls.boatControl)
                    {
                        networkForAnim.networkCharacterAnim((int)animManagerScript.anims.bowFireBoat, 2);
                    }
                    else
                    {
                        networkForAnim.networkCharacterAnim((int)animManagerScript.anims.bowFireBoat, 2);
                    }
                }

                if (keepTouchingFixedCount > 0 && fireNow)
                {

                    // The arrow spawns 0.5 up and 0.5 forward in camera orientation from the
                    // character's position. Its strength is the hold count capped at 30, so a hold
                    // of 45 steps shoots with 30.
                    networkForAnim.networkCharacterArrow(characterGO.transform.position + cameraGO.transform.rotation * new Vector3(0, 0.5f, 0.5f), cameraGO.transform.rotation, keepTouchingFixedCount < 30 ? keepTouchingFixedCount : 30);
                    audioManager.instance.PlayShoot();
                    bowCrossGUIGO.SetActive(false);
                    fireNow = false;
                    // Restores the normal view and clears the count so the next hold starts from
                    // zero.
                    characterCamera.fieldOfView = 60;
                    keepTouchingFixedCount = 0;
                    if (selectedControl == (int)controls.boatControl)
                    {
                        networkForAnim.networkCharacterAnim((int)animManagerScript.anims.idleBoat, -1);
                    }
                    else
                    {
                        Debug.Log(" idleStand 333 ");
                        networkForAnim.networkCharacterAnim((int)animManagerScript.anims.idleStand, -1);
                    }

                }
            }
        }
        // A release without the bow, or during the countdown, fires nothing later.
        if (fireNow)
        {
            fireNow = false;
            keepTouchingFixedCount = 0;
        }
    }
}
