/*
 * Moves a first-person player through a CharacterController each frame. Mouse input turns the body
 * left and right and tilts the main camera up and down. Axis input is smoothed into a local
 * velocity, scaled by aim, walk and weapon modifiers, then given gravity or a jump, rotated into
 * world space and applied. Update runs look, move and head bob in that order, and only while the
 * healthManager on the same object reports the player alive. Distance covered on the ground feeds
 * one counter that both sways the camera and spaces footstep sounds; playerShoot reads pickupreach
 * from here and is read back to pick a speed bonus.
 */
using System;
using UnityEngine;

/// <summary>
/// Script that handles the player's movement within the game. Allows for the player to move 
/// using "Horizontal" and "Vertical" inputs. Accounts for collision in movement
/// </summary>
public class playerMovement : MonoBehaviour{
    private CharacterController cc;
    public float maxMoveSpeed;
    public float backwardSpeedMultiplier = 3f;
    public float forwardSpeedMultiplier = 7f;
    public float sideSpeedMultiplier = 5f;
    public float jumpSpeed = 20f;
    private float lastCount;
    public GameObject stepSound;
    public GameObject gethit;
    public GameObject stepAfterJumpSound;
    public float movementAcceleration = 0.3f;
    public float movementSideAcceleration = 0.3f;
    /// <summary>
    /// Smoothed local forward and side speeds; each V field is the velocity ref SmoothDamp carries
    /// between frames, so it must persist or smoothing restarts every frame.
    /// </summary>
    private float currentMovementSpeed = 0f, currentMovementSpeedV = 0f, currentSideSpeed = 0f, currentSideSpeedV = 0f;
    public float mouseSensitivity = 2f;
    public float mouseAimSensitivity = 1f;
    public float throwforceUp = 20f;
    public float throwforceForward = 100f;
    /// <summary>
    /// Normal sensitivity saved in Start, so Move can restore it after aiming swaps in
    /// mouseAimSensitivity.
    /// </summary>
    private float tempMouseSens;
    /// <summary>
    /// Pitch limit in degrees for verticalRotation, keeping the camera from tipping past straight
    /// up or down.
    /// </summary>
    private float clampVertical = 90f;
    public float pickupreach = 3f;
    private float verticalRotation = 0f;
    private Vector3 speed;
    private float verticalVelocity = 0f;
    private bool hasJustLanded;
    [HideInInspector] public bool isAiming;
    public float fovTimeMultiplier = 4f;
    public float fovZoom = 20f;
    /// <summary>
    /// Base field of view from Start; aiming eases toward fov - fovZoom and releasing eases back.
    /// </summary>
    private float fov;


    private Vector3 lastPosition;
    private float headBobSpeed = 1f;
    public float headBobAmountX = 0.2f;
    public float headBobAmountY = 0.2f;
    /// <summary>
    /// Ground distance walked times headBobSpeed; serves as the head bob phase and as the odometer
    /// for footsteps.
    /// </summary>
    private float headBobCounter = 0.0f;
    private float currentHeadBobX = 0f;
    private float currentHeadBobY = 0f;
    /// <summary>
    /// Cleared while Fire2 is held, so a jump cannot start during aiming.
    /// </summary>
    private bool canJump = true;

    /// <summary>
    /// Start method for playerMovement script.
    /// Gets the CharacterController, sets the mouze sensitivity,
    /// gets the player's starting position within the world. 
    /// </summary>
    void Start(){
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
        cc = GetComponent<CharacterController>();
        tempMouseSens = mouseSensitivity;
        lastPosition = transform.position;
        fov = Camera.main.fieldOfView;
    }//End Start

    /// <summary>
    /// Update methos for the playerMovement script.
    /// </summary>
    void Update(){
        // While dead none of the three steps run, so the controller gets no gravity or movement at
        // all.
        if(!(GetComponent<healthManager>().isPlayerDead)) {
            MouseLook();
            Move();
            HeadBob();
        }
    }//End Update method

    void HeadBob(){
        if (cc.isGrounded){
            // With defaults and scale 1, counter 0 gives x = 0 and y = -0.2 + 1.75 = 1.55. The cos
            // of twice the counter makes the camera dip twice per left-right sway. In the air the
            // camera keeps its last offset.
            Camera.main.transform.localPosition = new Vector3(Mathf.Sin(headBobCounter) * headBobAmountX, (Mathf.Cos(headBobCounter * 2f) * headBobAmountY * -1f) + (1.75f * transform.localScale.y), 0f);
        }
    }//End HeadBob method

    void Move() {
        lastPosition = transform.position;
        if (cc.isGrounded){
            if (Input.GetAxisRaw("Vertical") < 0){
                // SmoothDamp eases toward the target over roughly movementAcceleration seconds;
                // backward input uses the backward multiplier, zero or forward input the forward
                // one.
                currentMovementSpeed = Mathf.SmoothDamp(currentMovementSpeed, Input.GetAxisRaw("Vertical") * backwardSpeedMultiplier, ref currentMovementSpeedV, movementAcceleration);
                currentSideSpeed = Mathf.SmoothDamp(currentSideSpeed, Input.GetAxisRaw("Horizontal") * sideSpeedMultiplier, ref currentSideSpeedV, movementSideAcceleration);
                speed = new Vector3(currentSideSpeed, 0, currentMovementSpeed);

                // Full diagonals are scaled by 0.7, near 1/sqrt(2): forward 7 and side 5 become
                // 4.9 and 3.5.
                if (Mathf.Abs(Input.GetAxisRaw("Vertical")) == 1 && Mathf.Abs(Input.GetAxisRaw("Horizontal")) == 1){
                    speed *= 0.7f;
                }//End if
            }else{
                currentMovementSpeed = Mathf.SmoothDamp(currentMovementSpeed, Input.GetAxisRaw("Vertical") * forwardSpeedMultiplier, ref currentMovementSpeedV, movementAcceleration);
                currentSideSpeed = Mathf.SmoothDamp(currentSideSpeed, Input.GetAxisRaw("Horizontal") * sideSpeedMultiplier, ref currentSideSpeedV, movementSideAcceleration);
                speed = new Vector3(currentSideSpeed, 0, currentMovementSpeed);

                if (Mathf.Abs(Input.GetAxisRaw("Vertical")) == 1 && Mathf.Abs(Input.GetAxisRaw("Horizontal")) == 1){
                    speed *= 0.7f;
                }//End if  
            }//End if
        }else{
            // In the air, forward speed stays at its takeoff value and side control only eases
            // toward ±1.2, so steering mid-air is weak.
            currentSideSpeed = Mathf.SmoothDamp(currentSideSpeed, Input.GetAxisRaw("Horizontal") * 1.2f, ref currentSideSpeedV, movementSideAcceleration);
            speed = new Vector3(currentSideSpeed, 0, currentMovementSpeed);
        }//End if

        if (Input.GetButton("Fire2")) {
            speed *= 0.3f;
            // At 60 fps the lerp factor is about 0.067, so each frame closes roughly 6.7% of the
            // remaining gap.
            Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, fov - fovZoom, Time.deltaTime * fovTimeMultiplier);
            mouseSensitivity = mouseAimSensitivity;
            canJump = false;
            isAiming = true;
        }else {
            mouseSensitivity = tempMouseSens;
            isAiming = false;
            canJump = true;
            Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, fov, Time.deltaTime * fovTimeMultiplier);
        }//End if

        // Vertical velocity builds up while airborne, by about -0.16 per frame at 60 fps; on the
        // ground it starts again from rest, with one frame's gravity to keep the feet down.
        if (!cc.isGrounded) {
            verticalVelocity += Physics.gravity.y * Time.deltaTime;
        }else {
            verticalVelocity = Physics.gravity.y * Time.deltaTime;
        }//End if

        if (cc.isGrounded){
            // Flips on the first grounded frame, so the landing sound plays once per landing; any
            // airborne frame arms it again.
            if (!hasJustLanded){
                hasJustLanded = true;

                if (stepAfterJumpSound != null) {
                    Destroy(Instantiate(stepAfterJumpSound, transform.position, Quaternion.identity), stepAfterJumpSound.GetComponent<AudioSource>().clip.length);
                }//End if
            }//End if
        }else { 
            hasJustLanded = false;
        }//End if

        // GetButtonDown stops a held key from jumping again. This must run after the gravity
        // block, because the grounded branch there would overwrite jumpSpeed.
        if (Input.GetButtonDown("Jump") && cc.isGrounded && canJump) {
            verticalVelocity = jumpSpeed;
        }//End if

        // Walk is ignored while aiming, so the two slow-downs never stack to 0.15.
        if (Input.GetButton("Walk") && isAiming == false) {
            speed *= 0.5f;
        }//End if

        // Unarmed or holding an object named exactly "Knife" gives a 15% bonus: forward 7 becomes
        // 8.05.
        if (GetComponent<playerShoot>().currentWeapon == null || GetComponent<playerShoot>().currentWeapon.name.Equals("Knife")){
            speed = speed * 1.15f;
        }//End if

        // Vertical velocity goes in after every multiplier, so aim, walk and knife scaling never
        // change gravity or jumps.
        speed = new Vector3(speed.x, verticalVelocity, speed.z);
        // Only body yaw rotates movement, because pitch lives on the camera.
        speed = transform.rotation * speed;
        cc.Move(speed * Time.deltaTime);


        if (cc.isGrounded && lastPosition != transform.position) {
            // Uses the distance actually moved, so pushing into a wall adds little.
            headBobCounter += Vector3.Distance(lastPosition, transform.position) * headBobSpeed;
        }//End if

        // A step sounds each time the counter passes the last step by more than 1.7; at 8 units
        // per second that is about 4.7 steps per second.
        if(headBobCounter != 0 && headBobCounter - lastCount > 1.7f) {
            lastCount = headBobCounter;
            if (stepSound != null){
                GameObject instance = Instantiate(stepSound, transform.position, Quaternion.identity);
                instance.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.75f, 1.25f);
                Destroy(instance, instance.GetComponent<AudioSource>().clip.length);
            }//End if
        }//End if
    }//End Move method

    void MouseLook() {
        transform.Rotate(0, Input.GetAxisRaw("Mouse X") * mouseSensitivity, 0);

        // Subtracting makes an upward mouse move give a negative X angle, which tilts the camera
        // up.
        verticalRotation -= Input.GetAxisRaw("Mouse Y") * mouseSensitivity;
        verticalRotation = Mathf.Clamp(verticalRotation, -clampVertical, clampVertical);

        // Only pitch is replaced; the camera keeps its own Y and Z angles.
        Camera.main.transform.localEulerAngles = new Vector3(verticalRotation, Camera.main.transform.localEulerAngles.y, Camera.main.transform.localEulerAngles.z);
    }//End MouseLook method

    public float getHeadbobCounter() {
        return headBobCounter;
    }
}//End playerMovement class
