using UnityEngine;

public class Enabler_Volume : MonoBehaviour
{

    private bool toDelete;
    public bool activationState = true;
    // Set in editor but only with a string, we need to FIND the object as these volumes can be added on the fly.
    public string targetObject;
    public float removalDelay = 5.0f;

    void Awake()
    {
        CheckActivations();
    }

    // Use this for initialization
    void Start()
    {
        toDelete = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (removalDelay > 0f)
        {
            removalDelay -= Time.deltaTime;
        }

        // Runs once, after removalDelay. Initialises the ObjectiveManager if one exists and destroys
        // everything tagged Unusable. Then disables the collider and this component.
        if (toDelete && removalDelay <= 0f)
        {
            ObjectiveManager om = GameObject.FindObjectOfType<ObjectiveManager>();
            if ( om )
            {
                om.init();
            }

            GameObject[] allGameObjects = GameObject.FindGameObjectsWithTag("Unusable");
            for (int i = 0; i < allGameObjects.Length; i++)
            {
                Destroy(allGameObjects[i]);
            }

            gameObject.GetComponent<Collider>().enabled = false;
            this.enabled = false;
        }
    }

    void CheckActivations()
    {
        Debug.Log("Checking Activations");
    }

    void OnTriggerStay(Collider other)
    {
        // Only an object whose name exactly matches targetObject is retagged Usable. Any collider,
        // though, arms the deletion.
        if (other.gameObject.name == this.targetObject)
        {
            other.gameObject.tag = "Usable";
        }
        toDelete = true;
    }
}
