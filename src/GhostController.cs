/*
 * Drives a first-person player from keyboard and mouse. Each frame, Update turns the body and
 * camera, casts the E interaction ray, handles left-click throws, jumps, number-key slot selection
 * and the escape quit, while FixedUpdate applies walking speed to the Rigidbody. The isFalling
 * flag is shared: Jump sets it, OnCollisionEnter clears it on an upward-facing contact, and the
 * movement and footstep code behave differently while it is set. A throw takes a resource path
 * from the sibling Inventory, spawns that object over the network and asks the new copy to launch
 * itself using this player's view ID.
 */
using UnityEngine;

public class GhostController : Photon.MonoBehaviour
{
    //SPEED VARIABLES
    public float movementSpeed = 15.0f;
    public float sprintMultiplier = 1.5f;
    public float jumpForce = 100.0f;

	/// <summary>
	/// Captured from movementSpeed in Awake and Start; since sprint is undone at the end of each
	/// physics step, this holds the base walking speed.
	/// </summary>
	private float maxMoveSpeed;
    private float maxJumpForce;

	public bool isFalling;

    //mouse sensitivity
    public float mouseSensitivity = 5.0f;
    public float yClamp = 25.0f;
    /// <summary>
    /// Accumulated camera pitch in degrees, kept between -yClamp and yClamp by UpdateLook.
    /// </summary>
    float rotationY;

    AudioSource source;
    Camera playerCam;

    //footsteps
    public GameObject footStepSound1;
    public float maxStepTime = 2f;
    /// <summary>
    /// Distance walked since the last footstep sound; moveTime accumulates the same distance but is
    /// not reset here.
    /// </summary>
    private float stepTime;
    public float moveTime;

    private Inventory playerInventory;

    //initializer
    void Start()
    {
        // Start repeats the Awake lookups, and it is the only place that records maxJumpForce and
        // locks the cursor.
        Cursor.lockState = CursorLockMode.Locked;
        source = GetComponent<AudioSource>();
        playerCam = GetComponentInChildren<Camera>();
        maxMoveSpeed = movementSpeed;
        maxJumpForce = jumpForce;
        playerInventory = GetComponent<Inventory>();
    }

    //initialize before start
    void Awake()
    {
        source = GetComponent<AudioSource>();
        playerCam = GetComponentInChildren<Camera>();
        maxMoveSpeed = movementSpeed;
        playerInventory = GetComponent<Inventory>();

    }

	public float getMaxMoveSpeed() { return maxMoveSpeed; }

    // update every frame
    void Update ()
    {
        UpdateLook();
        UpdateInteraction();
        UpdateThrow();
        UpdateJump();
        UpdateInventory();
        CheckExit();
        // Left click recaptures the cursor after it has been released; the same click has already
        // reached UpdateThrow earlier in this frame.
        if (Input.GetMouseButtonDown(0) && Cursor.lockState != CursorLockMode.Locked)
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
    }

    // update physics
    void FixedUpdate()
    {
        UpdateMovement();
    }

    // updates player movement
    void UpdateMovement()
    {
        // Sprint multiplies the public movementSpeed in place, so the base value is kept here and
        // restored at the end: with the defaults a Shift step moves at 15 × 1.5 = 22.5, then
        // movementSpeed returns to 15.
        float tempMoveSpeed = movementSpeed;
        Vector3 moveDirection = Vector3.zero;
        moveDirection.z += Input.GetAxis("Vertical");
        moveDirection.x += Input.GetAxis("Horizontal");


        if (Input.GetKey(KeyCode.LeftShift))
        {
            movementSpeed *= sprintMultiplier;
        }

        if (moveDirection != Vector3.zero)
        {
            // The old ground speed is dropped before VelocityChange adds the new one, so speed does
            // not grow while a key is held.
            GetComponent<Rigidbody>().velocity = new Vector3(0, GetComponent<Rigidbody>().velocity.y, 0);
            // VelocityChange ignores mass, so the body gets exactly moveDirection × speed in local
            // space; diagonal input makes a vector longer than one, so diagonal movement is up to
            // √2 times faster.
            GetComponent<Rigidbody>().AddRelativeForce(moveDirection * movementSpeed, ForceMode.VelocityChange);
            // Empty move step sound was creating a nullreference exception on Title screen.
            if (footStepSound1 != null)
            {
                PlayFootsteps();
            }
        }
        else if (!isFalling)
        {
            // Stopping input on the ground halts the body at once, with no sliding; a fall goes on.
            GetComponent<Rigidbody>().velocity = new Vector3(0, GetComponent<Rigidbody>().velocity.y, 0);
        }
        movementSpeed = tempMoveSpeed;
    }
    // updates player look

    void UpdateLook()
    {
        // Yaw is added to the body's current angle each frame, while pitch lives in rotationY and
        // is applied to the camera alone, negated so that moving the mouse up tilts the view up.
        float rotationX = transform.localEulerAngles.y + Input.GetAxis("Mouse X") * mouseSensitivity;
        rotationY += Input.GetAxis("Mouse Y") * mouseSensitivity;
        rotationY = Mathf.Clamp(rotationY, -yClamp, yClamp);
        transform.localEulerAngles = new Vector3(0, rotationX, 0);
        playerCam.transform.localEulerAngles = new Vector3(-rotationY, 0, 0);
    }

    // updates player jump
    void UpdateJump()
    {
        // isFalling blocks a second jump until a landing contact clears it in OnCollisionEnter.
        if (Input.GetKeyDown(KeyCode.Space) && !isFalling)
        {
            Jump();
        }
    }

    // jumps player
    void Jump()
    {
        isFalling = true;
        // AddRelativeForce in the default Force mode is a single push, so the jump height depends
        // on jumpForce, the body's mass and the physics step.
        GetComponent<Rigidbody>().AddRelativeForce(new Vector3(0, jumpForce, 0));
    }

    // updates player interactions with trap doors
    void UpdateInteraction()
    {
        // A human may interact only while its child Attack component is disabled; an object tagged
        // Ghost always may.
        if (Input.GetKeyDown(KeyCode.E) && ((this.transform.tag == "Player" && 
            !this.gameObject.GetComponentInChildren<Attack>().enabled) || this.transform.tag == "Ghost"))
        {
            Debug.Log("human player interaction");
            RaycastHit hit;
            // The ray starts half a unit ahead of the camera and reaches 3.5 units along its
            // forward direction; only hits tagged Interactable that carry an Interactable
            // component are used, with this player's GameObject passed as caller.
            if (Physics.Raycast(playerCam.transform.position + playerCam.transform.forward * 0.5f, playerCam.transform.forward, 
                out hit, 3.5f))
            {
                Debug.DrawLine(playerCam.transform.position, hit.point, Color.red);
                if (hit.transform.tag == "Interactable")
                {
                    Interactable interactTrigger = hit.transform.GetComponent<Interactable>();
                    Debug.Log(hit.transform.name);
                    if (interactTrigger != null)
                    {
                        Debug.Log("INTERACT");
                        interactTrigger.Interact(this.gameObject);
                    }
                }
            }
        }
    }

    // updates player throw
    void UpdateThrow()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // A null or empty path means no throwable item is selected, so nothing happens.
            string castPath = playerInventory.GetObjectInInventory();
            if (castPath != null && castPath != string.Empty)
            {
                // transform.forward is a unit vector, so the item appears one unit from the camera
                // along the body's facing.
                Vector3 spawnPosition = transform.forward
                    + playerCam.transform.position;
                GameObject pickedUpObject = PhotonNetwork.Instantiate(castPath, spawnPosition, playerCam.transform.rotation
                , 0);
                // The new network copy gets this player's view ID on every client, which lets it
                // launch from this player's camera and avoid stunning its thrower.
                pickedUpObject.GetPhotonView().RPC("requestThrow", PhotonTargets.All, new object[] { gameObject.GetPhotonView().viewID });
                // The thrown item leaves the inventory and the next throwable item is selected.
                playerInventory.RemoveThrowableItem();
                playerInventory.GetNextThrowableItem();
            }
        }
    }

    void UpdateInventory()
    {
        int inventoryIndex = -1;
        // Keys 1 to 9 select slots 0 to 8: pressing 3 sets inventoryIndex to 3 and then calls
        // setIndex(2).
        for (int i = 0; i <= 9; i++)
        {
            string s = "" + i;
            if (Input.GetKeyDown(s))
            {
                // since index starts at 0, choosing slot 1 should subtract 1
                inventoryIndex = i;
                if (i == 0)
                {
                    inventoryIndex = 10;
                }
            }
        }
        if (inventoryIndex >= 0 && inventoryIndex <= 9)
        {
            playerInventory.setIndex(inventoryIndex - 1);
        }
    }

    void PlayFootsteps()
    {
        if (!isFalling)
        {
            // Called from FixedUpdate, where Time.deltaTime is the fixed step, so speed times step
            // is the distance covered in that step.
            moveTime += transform.GetComponent<Rigidbody>().velocity.magnitude * Time.deltaTime;
            stepTime += transform.GetComponent<Rigidbody>().velocity.magnitude * Time.deltaTime;
            if (stepTime >= maxStepTime)
            {
                Instantiate(footStepSound1, new Vector3(this.transform.localPosition.x,
                                                        this.transform.localPosition.y - 0.5f,
                                                        this.transform.localPosition.z),
                            this.transform.rotation);
                // The remainder carries over: with maxStepTime 2 and stepTime 2.3, a sound spawns
                // and 0.3 is kept toward the next step.
                stepTime = stepTime - maxStepTime;
            }
        }
    }

    // check whether or not player collided with a surface
    void OnCollisionEnter(Collision other)
    {
        // Only the first contact point is checked; a positive normal y means a surface below the
        // player, so walls and ceilings do not end a fall.
        Vector3 otherNormal = other.contacts[0].normal;
        if (isFalling && otherNormal.y > 0)
        {
            isFalling = false;
        }
    }

    // exit game
    void CheckExit()
    {
        // GetKey is true for every frame Escape is held; Application.Quit has no effect in the
        // editor.
        if (Input.GetKey("escape"))
        {
            Application.Quit();
        }
    }

    public float getMaxJumpForce()
    {
        return maxJumpForce;
    }
}
