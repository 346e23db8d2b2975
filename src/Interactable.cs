using UnityEngine;

/// <summary>
/// Base for usable objects. Its hooks are empty, so a subclass only overrides the ones it uses.
/// </summary>
public class Interactable : Photon.MonoBehaviour
{
    public float interactionTime;
    public Interactable()
    {

    }

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public virtual void Interact()
    {
    }

    public virtual void Interact(GameObject caller)
    {
    }

    public virtual void Throw(GameObject caller)
    {
    }
}
