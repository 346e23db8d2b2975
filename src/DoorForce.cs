using UnityEngine;

public class DoorForce : Interactable {

    float force = 10.0f;
	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public override void Interact(GameObject caller)
    {
        // The push grows with distance. A caller 2 units away gives a force of 20, applied in world
        // space, away from the caller.
        Vector3 pos = (this.transform.position - caller.transform.position);
        GetComponent<Rigidbody>().AddForce(pos * force);
    }
}
