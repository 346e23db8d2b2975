using UnityEngine;
// script used to check if an objective is occupied
// runs locally only
public class ObjectiveSpawn : MonoBehaviour {

    /// <summary>
    /// Each client keeps its own value, with no network sync.
    /// </summary>
    public bool occupied;
    
    
    // Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
