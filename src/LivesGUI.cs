using UnityEngine;

public class LivesGUI : MonoBehaviour {
    
    private PlayerCounter playerCount;

    // Use this for initialization
    void Start () {

        // Looked up once; OnGUI assumes a PlayerCounter exists in the scene.
        playerCount = GameObject.FindObjectOfType<PlayerCounter>();
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnGUI()
    {

        int livingPlayerCount = playerCount.getLivingPlayers();

        // Read every GUI pass, so the count stays current without caching.
        GUI.Label (new Rect (10,10, 100, 50),  "PLAYERS ALIVE: \n   "+ livingPlayerCount.ToString());
    }
}
