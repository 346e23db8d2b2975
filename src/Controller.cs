/*
 * Drives a networked first-person player from local input: each frame Update runs interaction,
 * throwing, inventory hotkeys, quit and field-of-view easing in that order, then re-locks the
 * cursor on a left click. Interaction and throwing cast or spawn from the child camera, so that
 * camera must exist before Update runs. Throwing spawns the prefab named by the Inventory on the
 * Photon network and tells every client, by RPC, which player view threw it. Collisions clear
 * isFalling when the player lands and stop player-to-player collisions from happening again.
 */
using UnityEngine;

public class Controller : Photon.MonoBehaviour
{
    // Movement Variables
    public float movementSpeed = 15;
    public float sprintMultiplier = 1.5f;
    public float jumpForce = 100f;

    // Input Variables
    public float mouseSensitivity = 5.0f;
    public float yClamp = 25.0f;

    // Private Variables
    float maxMoveSpeed;
    float maxJumpForce;
    /// <summary>
    /// Set by Jump and cleared in OnCollisionEnter on landing. While it is set, footsteps stop and
    /// the no-input velocity reset is skipped.
    /// </summary>
    public bool isFalling;
    /// <summary>
    /// Accumulated camera pitch in degrees, kept between -yClamp and yClamp by UpdateLook.
    /// </summary>
    float rotationY = 0f;

    // Sound Effects Variables
    public float maxStepTime = 2.0f;
    AudioSource source;

    // Screen Effects
    Camera playerCam;
    public float defaultFOV = 60.0f;
    public float sprintFOV = 70.0f;

    // Footstep Effect
    public GameObject footStepSound1;
    /// <summary>
    /// Distance-like total since the last footstep, compared against maxStepTime.
    /// </summary>
    float stepTime;
    public float moveTime;

    // Throw Animation Variables
    private Inventory playerInventory;

    // Use this for initialization
    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked; //Lock cursor movement. Press Escape to get control back.
        source = GetComponent<AudioSource>();
        playerCam = GetComponentInChildren<Camera>();
        maxMoveSpeed = movementSpeed;
        // Only Start records the jump force; Awake sets the other cached fields first and Start
        // sets them again.
        maxJumpForce = jumpForce;
        playerInventory = GetComponent<Inventory>();

    }

    // Use this for initialization
    void Awake()
    {

        source = GetComponent<AudioSource>();
        playerCam = GetComponentInChildren<Camera>();
        maxMoveSpeed = movementSpeed;
        playerInventory = GetComponent<Inventory>();

    }

    public float getMaxMoveSpeed()
    {
        return maxMoveSpeed;
    }

    // Update is called once per frame
    void Update()
    {

        // Only the master client can end the game with this key. UpdateInventory maps the same key
        // to 10, which falls outside its range, so the key has no inventory effect.
        if (Input.GetKeyDown(KeyCode.Alpha0))//0 to kill all as host
        {
            if (PhotonNetwork.isMasterClient)
            {
                FindObjectOfType<PlayerManager>().endGame();
            }
        }
        UpdateInteraction();
        UpdateThrow();
        UpdateInventory();


        CheckExit();
        UpdateView();

        ////To activate lock cursor movement.
        if (Input.GetMouseButtonDown(0))
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }

    }

    void FixedUpdate()
    {
    }

    // Some movement stuffs
    void UpdateMovement()
    {
        // Saves the base speed so that the sprint multiply below lasts only for this call and is
        // restored at the end.
        float movementSpeedModifier = movementSpeed;
        Vector3 vec = Vector3.zero;
        // Axes are negated and swapped in local space: Horizontal drives -z and Vertical drives
        // -x.
        vec.z += -Input.GetAxis("Horizontal");
        vec.x += -Input.GetAxis("Vertical");
        if (Input.GetKey(KeyCode.LeftShift))
        {
            // With the defaults, sprinting gives 15 * 1.5 = 22.5 for this call only.
            movementSpeed *= sprintMultiplier;
        }
        if (vec != Vector3.zero)
        {
            GetComponent<Rigidbody>().AddRelativeForce(vec * movementSpeed, ForceMode.VelocityChange);
            if (footStepSound1 != null)
            {
                PlayFootsteps();
            }
        }
        else if (isFalling == false)
        {
            // With no input and not airborne, all velocity is zeroed, vertical included, so the
            // body does not slide.
            GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0); //Walking on ground will stop player from drifting.
        }
        movementSpeed = movementSpeedModifier;
    }

    //Some looking function yo, and hell yeah it works
    void UpdateLook()
    {
        // Yaw is rebuilt from the body's current angle plus mouse delta. Pitch is stored
        // separately so it can be clamped, for example to ±25 degrees with the default yClamp.
        float rotationX = transform.localEulerAngles.y + Input.GetAxis("Mouse X") * mouseSensitivity;
        rotationY += Input.GetAxis("Mouse Y") * mouseSensitivity;
        rotationY = Mathf.Clamp(rotationY, -yClamp, yClamp);
        transform.localEulerAngles = new Vector3(0, rotationX, 0);
        playerCam.transform.localEulerAngles = new Vector3(-rotationY, 0, 0);
    }

    //Upppppp
    void UpdateJump()
    {
        if (Input.GetKeyDown(KeyCode.Space) && isFalling == false)
        {
            Jump();
        }
    }

    //Jump is here
    void Jump()
    {
        // The flag is set before the force so a second Space press cannot jump again until a
        // landing clears it.
        isFalling = true;
        GetComponent<Rigidbody>().AddRelativeForce(new Vector3(0f, jumpForce, 0f));
    }

    //Interacts with the items on the ground
    void UpdateInteraction()
    {
        if (Input.GetKeyDown(KeyCode.E))
        {
            // Only players tagged Player or Ghost can use Interactable targets, and only once per
            // key press.
            if (transform.tag == "Player" || transform.tag == "Ghost")//Human
            {
                Debug.Log("human player interaction");
                RaycastHit hit;
                // The ray starts 0.5 units in front of the camera, so the player's own collider is
                // not hit, and reaches 3.5 units.
                if (Physics.Raycast((playerCam.transform.position + playerCam.transform.forward * 0.5f), playerCam.transform.forward, out hit, 3.5f))
                {
                    Debug.DrawLine(playerCam.transform.position, hit.point, Color.red);
                    if (hit.transform.tag == "Interactable")
                    {
                        Interactable interactable = hit.transform.GetComponent<Interactable>();
                        Debug.Log(hit.transform.name);
                        if (interactable != null)
                        {
                            Debug.Log("INTERACT");
                            interactable.Interact(gameObject);
                        }
                    }
                }
            }
        }

        // Holdables are triggered on every frame the key is held, with no tag check on this
        // player.
        if (Input.GetKey(KeyCode.E))
        {
            RaycastHit hit;
            if (Physics.Raycast((playerCam.transform.position + playerCam.transform.forward * 0.5f), playerCam.transform.forward, out hit, 3.5f))
            {
                if (hit.transform.tag == "Holdable")
                {
                    Holdable holdable = hit.transform.GetComponent<Holdable>();
                    if (holdable != null)
                    {
                        holdable.Interact(gameObject);
                    }
                }
            }
        }
    }

    //Throw
    void UpdateThrow()
    {
        if (Input.GetMouseButtonDown(0))
        {

            Attack sword = gameObject.GetComponentInChildren<Attack>();

            // Throwing is allowed only when no Attack component exists among the children or the
            // one found is disabled.
            if (sword == null || sword.enabled == false)
            {
                if (playerInventory.GetThrowableObjSize() > 0) // The item can actually be thrown
                {
                    string prefabName = playerInventory.GetObjectInInventory();  // Don't call GetObjectinInventory multiple times... 

                    if (prefabName != null && prefabName != string.Empty)
                    {



                        Vector3 spawnPosition = transform.forward + playerCam.transform.position;

                        GetComponent<Animation_Manager>().PlayThrowAnimation();

                        // Spawns on the network one unit along the body's forward from the camera
                        // position, turned as the camera, whose rotation already holds the body's.
                        GameObject throwAbleObject = PhotonNetwork.Instantiate(prefabName, spawnPosition, playerCam.transform.rotation, 0);
                        // Every client receives the thrower's view ID, so each copy of the spawned
                        // object can find who threw it.
                        throwAbleObject.GetPhotonView().RPC("requestThrow", PhotonTargets.All, gameObject.GetPhotonView().viewID); //Testing with RPC

                        // The thrown item is removed before advancing to the next one, so the
                        // inventory selection moves past the item just spawned.
                        playerInventory.RemoveThrowableItem();
                        playerInventory.GetNextThrowableItem();


                    }
                }
                else
                {
                    GetComponent<ChatManager>().queueMessage("Inventory Empty!", Color.red);
                }
            }

        }//Do it!
    }

    void UpdateInventory() {
        int idxDiff = -1 ;

        // Checks keys 0 to 9. If several are pressed in the same frame, the highest checked key
        // wins.
        for (int i = 0; i <= 9; i++)
        {
            var key = i.ToString();

            if (Input.GetKeyDown(key))
            {
                idxDiff = i;

                if (i == 0)
                {
                    // 0 becomes 10, so the range check below rejects it.
                    idxDiff = 10;
                }
            }

        }//Used to quickly scroll 

        if (idxDiff >= 0 && idxDiff <= 9)
        {
            // Pressing 3 gives idxDiff 3 and selects index 2; keys 1 to 9 map to indices 0 to 8.
            playerInventory.setIndex(idxDiff - 1); //minus one because we added 1 during the input check... Setting index needs to be from 0
        }
    }//Quick inventory checker


    void PlayFootsteps()
    {
        if (isFalling == false)
        {
            // Adds speed times frame time, which is roughly the distance moved.
            moveTime += transform.GetComponent<Rigidbody>().velocity.magnitude * Time.deltaTime;
            stepTime += transform.GetComponent<Rigidbody>().velocity.magnitude * Time.deltaTime;
            if (stepTime >= maxStepTime)
            {
                Instantiate(footStepSound1, new Vector3(transform.localPosition.x, transform.localPosition.y - 0.5f, transform.localPosition.z), transform.rotation);
                // Subtracting keeps the overshoot: with maxStepTime 2, a total of 2.3 leaves 0.3
                // toward the next step.
                stepTime = stepTime - maxStepTime;
            }

        }
    }

    void OnCollisionEnter(Collision other)
    {
        // A positive y normal on the first contact means a surface below the player, which counts
        // as a landing.
        Vector3 hitNormal = other.contacts[0].normal;
        if (isFalling == true && hitNormal.y > 0f)
        {
            isFalling = false;
        }

        if (other.gameObject.tag == "Player")
        {
            Debug.Log("Ignoring collision between players");
            Rigidbody parentRB = GetComponent<Rigidbody>();
            // From this point on, physics ignores collisions between this pair of colliders.
            Physics.IgnoreCollision(parentRB.GetComponent<Collider>(), other.gameObject.GetComponent<Collider>());
        }
    }

    void CheckExit()
    {
        //Quit Application.
        if (Input.GetKey("escape"))
        {
            Application.Quit();
        }
    }

    void UpdateView()
    {
        if (!Input.GetKey(KeyCode.LeftShift)) //Shift Key.
        {
            // Lerp with t = 5 * deltaTime eases the FOV: at 60 fps each frame closes about 8% of
            // the gap to the target.
            playerCam.fieldOfView = Mathf.Lerp(playerCam.fieldOfView, defaultFOV, 5.0f * Time.deltaTime);
        }
        else
        {
            playerCam.fieldOfView = Mathf.Lerp(playerCam.fieldOfView, sprintFOV, 5.0f * Time.deltaTime);
        }
    }

    void OnControllerColliderHit(ControllerColliderHit other)
    {
    }

    /// <summary>
    /// Returns the jump force recorded in Start.
    /// </summary>
    public float getMaxJumpForce()
    {
        return maxJumpForce;
    }
}
