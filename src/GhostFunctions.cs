using UnityEngine;

public class GhostFunctions : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnCollisionEnter(Collision other)
    {
        //Attempt at disabling collisions between ghost and ghost's walls
        if (other.gameObject.tag == "Ghost Wall")
        {
            // IgnoreCollision only affects later contacts; this first contact has already been
            // resolved.
            Physics.IgnoreCollision(GetComponent<Collider>(), other.collider);
        }   
    }

}
