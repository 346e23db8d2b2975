/*
 * A book that players pick up, throw and stun others with, kept in step across clients through
 * Photon. Interact(caller) sends pickUp to every client. If the caller's Inventory accepts the
 * book, deleteObject removes it. Throw launches the held book from the caller's camera heading. A
 * later collision with a player can then send a stun through requestAddDebuff. Syncing is switched
 * off once the book comes to rest, or 10 seconds after any collision, and while it is on,
 * OnPhotonSerializeView streams the rigidbody velocity.
 */
using UnityEngine;

public class Book : Interactable
{
    bool isHolding = false;
    RaycastHit hit;
    GameObject pickedUpObject;
    public bool canStun = false;
    public float stunMagnitude = 7.0f;
	public float throwSpeed = 2.5f;
    int throwForceMultiplier = 25;
    // Use this for initialization
    void Start()
    {

    }
    void Update()
    {
    }

    public override void Interact() // for AI
    {
        if (!isHolding)
        {
            isHolding = true;
        }
	    else if (isHolding)
        {
		    isHolding = false;
        }
    }

    public override void Interact(GameObject caller)
    {
       // The caller goes over the network as its PhotonView id, and each client turns it back into
       // its own copy of the player with PhotonView.Find.
       int playerViewID = caller.GetComponent<PhotonView>().viewID;
       photonView.RPC("pickUp", PhotonTargets.All, playerViewID);
    }


    [RPC]
    void pickUp(int callerID)
    {
        GameObject caller = PhotonView.Find(callerID).gameObject;
        // The book is removed only when AddBook returns false; otherwise it stays where it is.
        bool isRefused = caller.GetComponent<Inventory>().AddBook();
        if(!isRefused)
        {
            photonView.synchronization = ViewSynchronization.UnreliableOnChange;

            photonView.RPC("deleteObject", PhotonTargets.All);
        }
    }
    
    [RPC]
    void deleteObject()
    {
        // An instantiation id of 0 means the view was not made by PhotonNetwork.Instantiate, so
        // each client destroys its own copy. Otherwise only the owner clears the view's buffered
        // RPCs and destroys it over the network.
        if(photonView.instantiationId == 0)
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
    void drop(int callerID)
    {
        // Unparents the book and turns physics back on so it falls from the holder's position.
        gameObject.transform.parent = null;
        gameObject.GetComponent<Rigidbody>().isKinematic = false;
        gameObject.GetComponent<Rigidbody>().useGravity = true;
        isHolding = false;
    }

    [RPC]
    void requestThrow(int callerID)
    {
        GameObject caller = PhotonView.Find(callerID).gameObject;
        Camera callerCam = caller.GetComponentInChildren<Camera>();

        photonView.synchronization = ViewSynchronization.ReliableDeltaCompressed;

        gameObject.transform.parent = null;
        gameObject.GetComponent<Rigidbody>().isKinematic = false;
        gameObject.GetComponent<Rigidbody>().useGravity = true;
        Vector3 player_vel = new Vector3(callerCam.transform.forward.x, 0, caller.GetComponent<Rigidbody>().velocity.magnitude + throwSpeed + callerCam.transform.forward.z);
        // With throwSpeed 2.5 and multiplier 25, the camera's forward is scaled by 62.5. If the
        // camera and its parent both face (0,0,1), the force is (0,0,63.5).
        gameObject.GetComponent<Rigidbody>().AddForce(callerCam.transform.parent.forward + callerCam.transform.forward * throwSpeed * throwForceMultiplier);
        isHolding = false;
    }

    public override void Throw(GameObject caller)
    {
        Camera callerCam = caller.GetComponentInChildren<Camera>();
        if (isHolding) //throw the book
        {
            gameObject.transform.parent = null;
            gameObject.GetComponent<Rigidbody>().isKinematic = false;
            gameObject.GetComponent<Rigidbody>().useGravity = true;
            Vector3 player_vel = new Vector3(callerCam.transform.forward.x, 0, caller.GetComponent<Rigidbody>().velocity.magnitude + throwSpeed + callerCam.transform.forward.z);
            // Example: parent and camera facing (0,0,1) with the caller moving at speed 4 give
            // player_vel (0,0,7.5). The force is then (0,0,62.5) + (0,0,7.5) = (0,0,70).
            gameObject.GetComponent<Rigidbody>().AddForce(callerCam.transform.parent.forward * throwSpeed * throwForceMultiplier + Vector3.Scale(player_vel, callerCam.transform.parent.forward));
            isHolding = false;
        }
    }


    /// <summary>
    /// A stun is sent only for a player hit at speed 1 or more while canStun is set. Any collision
    /// then clears canStun, so only the first impact can stun.
    /// </summary>
    void OnCollisionEnter(Collision other)
    {
        if(other.transform.tag == "Player")
        {
            //if velocity hit > x add debuff
            if (GetComponent<Rigidbody>().velocity.magnitude >= 1.0f && canStun)
            {
                Debug.Log("HIT PLAYER MAG: "+ GetComponent<Rigidbody>().velocity.magnitude);
                int hitViewID = other.gameObject.GetPhotonView().viewID;
                photonView.RPC("requestAddDebuff", PhotonTargets.All, hitViewID);
            }
        }
        // Whatever was hit, syncing stops 10 seconds later; a detached book already at exactly
        // zero velocity stops syncing at once.
        Invoke("disableSerialization", 10.0f);
        canStun = false;
        if (transform.parent == null && GetComponent<Rigidbody>().velocity == Vector3.zero)
        {
            GetComponent<PhotonView>().synchronization = ViewSynchronization.Off;
        }
        
    }

    [RPC]
    void requestAddDebuff(int hitID)
    {
        // Players without a DebuffManager are ignored; the others get a 2.5-second "stun".
        DebuffManager debuffMan = PhotonView.Find(hitID).GetComponent<DebuffManager>();
        if (debuffMan != null)
        {
            debuffMan.AddDebuff("stun", 2.5f);
        }
    }

    void disableSerialization()
    {
        photonView.synchronization = ViewSynchronization.Off;
    }

    /// <summary>
    /// The owner writes its velocity and the other clients overwrite their rigidbody velocity with
    /// the value they receive.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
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
