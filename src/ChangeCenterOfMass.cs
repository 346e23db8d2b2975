using UnityEngine;

public class ChangeCenterOfMass : MonoBehaviour
{

    public Vector3 com;

    // Use this for initialization
    void Start()
    {

        // Applied once at Start, in the rigidbody's local space. Needs a Rigidbody.
        GetComponent<Rigidbody>().centerOfMass = com;

    }

    // Update is called once per frame
    void Update()
    {

    }
}
