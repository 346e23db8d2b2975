/*
 * A door that players batter open. While sturdiness is above 0, each Interact sends a buffered
 * DamageDoor(1) to all clients, so late joiners replay the damage. Once it reaches 0, Unlock frees
 * the rigidbody and pushes it along its local z.
 */
using UnityEngine;

//fully photonized
public class HeavyDoor : Holdable {
    public int sturdiness = 1000;
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
        // holdDuration follows the remaining sturdiness every frame. At 1000, the door takes 1000
        // hits, and one more Interact unlocks it.
        holdDuration = sturdiness;
	}

    public override void Interact(GameObject caller)
    {
        if(sturdiness > 0)
        {
            photonView.RPC("DamageDoor", PhotonTargets.AllBuffered,1);
            Debug.Log("Door stability: "+sturdiness);
        }
        else
        {
            photonView.RPC("Unlock", PhotonTargets.AllBuffered);
        }
    }

    [RPC]
    void Unlock()
    {
        Rigidbody door = GetComponent<Rigidbody>();
        door.isKinematic = false;
        door.AddRelativeForce(new Vector3(0.0f, 0.0f, 10.0f));
    }

    [RPC]
    void DamageDoor(int damage)
    {
        sturdiness -= damage;

    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if(stream.isWriting)
        {
        }
        else
        {
        }
    }
}
