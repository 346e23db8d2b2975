using UnityEngine;

/// <summary>
/// Networked throwable sphere, handled like Book except that only the master client removes it.
/// </summary>
public class Sphere : Interactable
{
    bool isHolding = false;
	RaycastHit hit;
	GameObject pickedUpObject;
    public bool canStun = false;
    public float stunMagnitude = 7.0f;
	public float throwSpeed = 2.5f;
	int throwForceMultiplier = 25;
	// Use this for initialization
	void Start ()
    {

    }
    void Update()
    {
    }

    public override void Interact() // for AI
    {
            // The AI path just flips isHolding, and Throw acts only while it is true.
            isHolding = !isHolding;
    }

    public override void Interact(GameObject caller)
    {
        // The view ID is sent because each client must resolve the player itself.
        int playerViewID = caller.GetComponent<PhotonView>().viewID;

        photonView.RPC("pickUp", PhotonTargets.All, playerViewID);
    }

    [RPC]
    void pickUp(int callerID)
    {
       GameObject caller = PhotonView.Find(callerID).gameObject;
       // Only a false result from AddSphere sends deleteObject.
       bool isRefused = caller.GetComponent<Inventory>().AddSphere();
       if (!isRefused)
        {
            photonView.RPC("deleteObject", PhotonTargets.All);
        }
    }
    [RPC]
    void deleteObject()
    {
            // Every client gets the RPC but only the master client destroys, and
            // PhotonNetwork.Destroy carries the removal to the others.
            if (PhotonNetwork.isMasterClient)
            {
                PhotonNetwork.Destroy(gameObject);
            }
    }


    [RPC]
    void requestThrow(int callerID)
    {
        GameObject caller = PhotonView.Find(callerID).gameObject;
        Camera callerCam = caller.GetComponentInChildren<Camera>();

        // Delta-compressed sync streams the throw to other clients.
        photonView.synchronization = ViewSynchronization.ReliableDeltaCompressed;

        //we need to retrieve the rigidbody and mesh collider so we can add force to the rigidbody on call through photon
        gameObject.transform.parent = null;
        gameObject.GetComponent<Rigidbody>().isKinematic = false;
        gameObject.GetComponent<Rigidbody>().useGravity = true;

        //Attempting to add force to book takes into account downward angle of player camera and forward velocity of player as well as trigger time of throw
        Vector3 player_vel = new Vector3(callerCam.transform.forward.x, 0, caller.GetComponent<Rigidbody>().velocity.magnitude + throwSpeed + callerCam.transform.forward.z);
        // With a body forward of (0,0,1) and throwSpeed 2.5 × 25 = 62.5, the force is (0, 0,
        // 69.9).
        gameObject.GetComponent<Rigidbody>().AddForce(callerCam.transform.parent.forward * throwSpeed * throwForceMultiplier + Vector3.Scale(player_vel, callerCam.transform.parent.forward));
        isHolding = false;
    }

    public override void Throw(GameObject caller)
    {
        Camera callerCam = caller.GetComponentInChildren<Camera>();
        // Does nothing unless isHolding is set.
        if (isHolding) //throw the book
        {
            //we need to retrieve the rigidbody and mesh collider so we can add force to the rigidbody on call through photon
            gameObject.transform.parent = null;
            gameObject.GetComponent<Rigidbody>().isKinematic = false;
            gameObject.GetComponent<Rigidbody>().useGravity = true;

                //Attempting to add force to book takes into account downward angle of player camera and forward velocity of player as well as trigger time of throw
                Vector3 player_vel = new Vector3(callerCam.transform.forward.x, 0, caller.GetComponent<Rigidbody>().velocity.magnitude + throwSpeed + callerCam.transform.forward.z);
            gameObject.GetComponent<Rigidbody>().AddForce(callerCam.transform.parent.forward * throwSpeed * throwForceMultiplier + Vector3.Scale(player_vel, callerCam.transform.parent.forward));
                isHolding = false;
            
        }
    }

}
