using UnityEngine;

/// <summary>
/// Base for held objects. Its hooks are empty, so a subclass only overrides the ones it uses.
/// </summary>
public class Holdable : Photon.MonoBehaviour
{
	public float holdDuration;
    public Holdable()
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
