/*
 * Turns a scene object into a networked item that players can pick up into their inventory and
 * later throw to stun others. Interact(caller) sends pickUp to every client, and the client whose
 * inventory accepts the item then has every copy deleted. A thrown copy is launched by the
 * requestThrow RPC and streams its velocity through OnPhotonSerializeView while flying. On its
 * first collision it may send requestAddDebuff to stun a player other than the thrower, and after
 * that stunning is switched off.
 */
using UnityEngine;

public class Throwable : Interactable
{
	bool isHolding;
	RaycastHit hit;
	/// <summary>
	/// View ID of the player who last launched this copy; collisions with that player do not stun.
	/// </summary>
	int throwerID;
	GameObject pickedUpObject;
    public string itemName;
    public string itemPath;
    InventoryItem item;
	
	//modifiers
	public bool canStun;
	public float stunMagnitude = 7f;
	public float throwSpeed = 2.5f;
    public int throwForceMultiplier = 25; 

	// Use this for initialization
	void Start ()
	{
        // The item description handed to inventories is built from the public name and resource
        // path.
        item = ScriptableObject.CreateInstance<InventoryItem>();
        item.initItem(itemName, itemPath);
        canStun = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public override void Interact()
	{
		isHolding = !isHolding;
	}
	
	public override void Interact (GameObject caller)
    {

		int callerID = caller.GetComponent<PhotonView>().viewID;
        Attack attack = caller.GetComponentInChildren<Attack>();

        // Only callers without an enabled Attack component can pick up, and ghosts are also
        // refused knives.
        if (attack == null || !attack.enabled)
        {
            //check if user is haunter and weapon is knife
            bool isKnife = this.GetComponent<Knife>() != null;
            bool isHaunter = (caller.transform.tag == "Ghost");
            if (isKnife && isHaunter)
            {
                return; //EARLY RETURN (haunters cannot have knives)
            }
		    photonView.RPC("pickUp", PhotonTargets.All, new object[] { callerID });
        }
	}

	[RPC]
	private void pickUp(int callerID)
    {
        GameObject caller = PhotonView.Find(callerID).gameObject;
        
        Inventory playerInventory = caller.GetComponent<Inventory>();
		// Every client runs this, but only the caller's own client stores the item; the others are refused.
		bool isRefused = playerInventory.AddInventoryItem(item);
        if (!isRefused)
        {
            // So only the client that stored the item sends the delete to all.
            photonView.RPC("deleteObject", PhotonTargets.All);
        }
	}
	
	[RPC]
	private void deleteObject()
	{
		// A view with instantiationId 0 was not made by PhotonNetwork.Instantiate, so each client
		// destroys its own copy; a network-instantiated one is removed, together with its buffered
		// RPCs, by its owner alone.
		if (photonView.instantiationId == 0)
		{
			Destroy(gameObject);
		}
		else
		{
			if (photonView.isMine)
			{
				PhotonNetwork.RemoveRPCs(photonView);
				PhotonNetwork.Destroy(gameObject);
			}
		}
	}
	
	[RPC]
	void requestThrow(int callerID)
	{
		GameObject caller = PhotonView.Find(callerID).gameObject;
		Camera playerChildCam = caller.GetComponentInChildren<Camera>();
		throwerID = callerID;
		// Reliable delta-compressed sync lets the owner stream velocity to the other clients while
		// the item flies.
		photonView.synchronization = ViewSynchronization.ReliableDeltaCompressed;
		
		// holding is false because we cannot interact with an object that is not a child of another object
		gameObject.transform.parent = null;
		gameObject.GetComponent<Rigidbody>().isKinematic = false;	
		gameObject.GetComponent<Rigidbody>().useGravity = true;
		
		float angleY = caller.transform.eulerAngles.y;
		
		// The item is laid on its side, turned 90 degrees from the thrower's yaw.
		gameObject.transform.rotation = Quaternion.Euler(90, angleY + 90, 0 );
		Debug.Log ("Rotation: " + gameObject.transform.rotation);
		
		Vector3 velocity = new Vector3(playerChildCam.transform.forward.x, 0, caller.GetComponent<CharacterController>().velocity.magnitude + throwSpeed + playerChildCam.transform.forward.z);
		// With the defaults the camera direction is scaled by 2.5 × 25 = 62.5 and applied as a
		// one-off Force, and spin is added about the thrower's right axis.
		gameObject.GetComponent<Rigidbody>().AddForce(playerChildCam.transform.parent.forward + playerChildCam.transform.forward * throwSpeed * throwForceMultiplier);
		gameObject.GetComponent<Rigidbody>().AddTorque(caller.transform.right * 1500);
		
		isHolding = false;
	}

	public override void Throw(GameObject caller)
    {
		Camera pCam = caller.GetComponentInChildren<Camera>();
		if (isHolding)
        {
            // holding is false because we cannot interact with an object that is not a child of another object
			gameObject.transform.parent = null;
			gameObject.GetComponent<Rigidbody>().isKinematic = false;
			gameObject.GetComponent<Rigidbody>().useGravity = true;
			Vector3 velocity = new Vector3(pCam.transform.forward.x, 0, caller.GetComponent<Rigidbody>().velocity.magnitude + throwSpeed + pCam.transform.forward.z);
			// Vector3.Scale multiplies component by component, so the extra term grows with the
			// caller's speed along the body's forward direction.
			gameObject.GetComponent<Rigidbody>().AddForce(pCam.transform.parent.forward * throwSpeed * throwForceMultiplier + Vector3.Scale(velocity, pCam.transform.parent.forward));
			isHolding = false;
		}
	}
	
	void OnCollisionEnter (Collision other)
	{
		if (other.transform.tag == "Player" && canStun)
		{
			int hitID = other.gameObject.GetPhotonView().viewID;
			if (hitID != throwerID)
			{
				photonView.RPC("requestAddDebuff", PhotonTargets.All, new object[] { hitID });
			}
		}
		// Any contact ends stunning, so only the first collision after a throw can stun; syncing
		// stops ten seconds later, or at once if the item is already at rest and unparented.
		Invoke("disableSerialization", 10.0f);
		canStun = false;
		if (transform.parent == null && GetComponent<Rigidbody>().velocity == Vector3.zero)
		{
			GetComponent<PhotonView>().synchronization = ViewSynchronization.Off;
		}
    }
	
	void OnControllerColliderHit (ControllerColliderHit other)
	{
		if (other.gameObject.transform.tag == "Player")
		{
			// Here the item must be moving at stunMagnitude or faster, and the thrower is not
			// excluded.
			if (GetComponent<Rigidbody>().velocity.magnitude >= stunMagnitude && canStun)
			{
				Debug.Log ("HIT PLAYER MAG: " + GetComponent<Rigidbody>().velocity.magnitude);
				int hitID = other.gameObject.GetPhotonView().viewID;
				photonView.RPC("requestAddDebuff", PhotonTargets.All, new object[] { hitID });
			}
		}
		Invoke ("disableSerialization", 10.0f);
		canStun = false;
		if (transform.parent == null && GetComponent<Rigidbody>().velocity == Vector3.zero)
		{
			GetComponent<PhotonView>().synchronization = ViewSynchronization.Off;
		}
	}
	
	[RPC]
	void requestAddDebuff(int hitID)
	{
		// Runs on every client, so each applies the stun to its own copy of the hit player; the
		// stun animation plays only if the player has an Animation_Manager.
		DebuffManager hitManager = PhotonView.Find(hitID).GetComponent<DebuffManager>();
		if (hitManager != null)
		{
			hitManager.AddDebuff("stun", 2.5f);
			
			//handle animation request
			if (hitManager.GetComponent<Animation_Manager>() != null)
			{
				hitManager.GetComponent<Animation_Manager>().PlayStunAnimation();
			}
		}
	}
	
	void disableSerialization()
	{
		photonView.synchronization = ViewSynchronization.Off;
	}

	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// The owner writes its velocity; other clients read it and overwrite their Rigidbody's
		// velocity.
		if (stream.isWriting && photonView.isMine)
		{
			stream.SendNext(GetComponent<Rigidbody>().velocity);
		}
		else
		{
			GetComponent<Rigidbody>().velocity = (Vector3)stream.ReceiveNext();
		}
	}
}
