using UnityEngine;
using System.Linq;

/// <summary>
/// Persists across level loads and, on the master client, drives the round through its states:
/// PREGAME waits for the room to fill, LOADING reloads the level, READY picks a killer, and PLAYING
/// watches the living count.
/// </summary>
public class PlayerManager : Photon.MonoBehaviour {
    //local enum to help out with what the game is currently doing
    public enum GameState { PREGAME, LOADING, RESTARTING, READY, PLAYING, ENDING }

    public int PlayerCap = 5;
    
    public int readyCount = 3;
    public float selectionTime = 5.0f;

    //this will be replaced by photon's enum list for the photonstate
    private GameState  CURRENT_STATE;

    //a list of all the photon players.  helpful for things such as sending commands to a specific game
    //or the entire server
    public PhotonPlayer[] Container;

    private PlayerCounter playerCount;

    //a list containing all of the current player objects as GameObjects
    public Transform killerSpawn;

    private GameObject killer;

    public GameObject[] ActivePlayers;

    private GameObject AttackSystem;

    public bool killerFound;

    public int killerIndex;

    private bool gameReady = false;

    private bool selectingKiller = false;

    public int KillerID = -1;

    private int loadNumber;

    private bool lobbyInitialized;

	// Use this for initialization
	void Start () {
        //instantiate the player counter
        playerCount = FindObjectOfType<PlayerCounter>();

        //The player manager stays with the client and uses RPC calls to handle multiplayer events
        DontDestroyOnLoad(gameObject);

        Init();
	}

    void Init()
    {
        // Only the master client gathers players and the spawn point and reads "n" into
        // readyCount; other clients keep the inspector value. "n" is the player cap stored when
        // ServerBrowser created the room, so the cap is also the number needed to start.
        if (PhotonNetwork.isMasterClient)
        {
            Debug.Log("INIT CALLED");
            //create a new array of active players, which will have players added to it as they connect
            ActivePlayers = GameObject.FindGameObjectsWithTag("Player");

            selectingKiller = false;
            gameReady = false;

            //get the spawn point of the killer
            GameObject killerSpawnObject = GameObject.Find("KillerSpawn");
            killerSpawn = killerSpawnObject ? killerSpawnObject.transform : null;

            if(killerSpawn == null)
            {
                Debug.LogError("PlayerManager: no KillerSpawn found.  Make sure there is a GameObject named 'KillerSpawn' in the scene!");
            }

            //get the ready count from the host.  we need to verify that there are enough players before we
            //pick a killer again.
            readyCount = (int)PhotonNetwork.room.customProperties["n"];
        }
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// The reload started from LOADING moves the state to READY and closes the room so no one joins
    /// mid-round. In PREGAME, the master client keeps the room listed and joinable.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if(CURRENT_STATE == GameState.LOADING)
        {
            RefreshList();
            CURRENT_STATE = GameState.READY;
            if(PhotonNetwork.isMasterClient)
            {
                PhotonNetwork.room.open = false;
            }
        }
        else if(CURRENT_STATE == GameState.PREGAME)
        {
            if (PhotonNetwork.isMasterClient)
            {
                PhotonNetwork.room.visible = true;
                PhotonNetwork.room.open = true;
            }
            
        }

        // Only the master client empties the counter after each load.
        if (playerCount && PhotonNetwork.isMasterClient)
        {
            playerCount.requestEmpty();
        }

        // killerFound is cleared on every load so the next round can pick a new killer.
        lobbyInitialized = true;
        killerFound = false;
    }

    /// <summary>
    /// The killer is chosen before moveKiller is sent, because the RPC carries the chosen object's
    /// view ID. AllBuffered means the move is replayed to clients that join later.
    /// </summary>
    void handleSelection()
    {
        Debug.Log("Num players connected: " + PhotonNetwork.playerList.Length);

        killer = SelectKiller();
        photonView.RPC("moveKiller", PhotonTargets.AllBuffered, killer.GetPhotonView().viewID);

        CURRENT_STATE = GameState.PLAYING;
    }

    // Update is called once per frame
    void Update () {
        
    }

    //for non-framerate dependent checks
    void FixedUpdate()
    {
        

        // Every client refreshes the Player-tagged list while waiting, so the counts reflect
        // spawned objects rather than connections.
        if (CURRENT_STATE == GameState.PREGAME || CURRENT_STATE == GameState.READY)
        {
            RefreshList();
        }

        if (PhotonNetwork.isMasterClient)
        {
            //if there aren't enough players to start the game, we need to hang out and open the game up for
            //new players to join
            if (CURRENT_STATE == GameState.PREGAME)
            {
                PhotonNetwork.room.open = true;
                // This compares connected players, not spawned objects. With readyCount 3, the
                // third connection schedules a reload 5 s later. Setting LOADING stops the next
                // fixed step from scheduling it again.
                if (PhotonNetwork.playerList.Length >= readyCount)
                {
                    Debug.Log("All players joined.  Restarting level.");
                    killerFound = false;
                    CURRENT_STATE = GameState.LOADING;
                    Invoke("ResetLevel", 5f);
                }
            }
            else if (CURRENT_STATE == GameState.READY)
            {
                //at this point, everyone in the lobby is ready to start the game
                if (ActivePlayers.Length >= readyCount)
                {
                    // READY needs at least readyCount spawned Player objects. Switching to PLAYING
                    // makes selection happen only once per round.
                    Debug.Log("GAME READY: Selecting Killer...");
                    GameObject killerSpawnObject = GameObject.Find("KillerSpawn");
                    killerSpawn = killerSpawnObject ? killerSpawnObject.transform : null;
                    handleSelection();
                    CURRENT_STATE = GameState.PLAYING;
                    PhotonNetwork.room.open = false;
                }
            }
            else if (CURRENT_STATE == GameState.PLAYING)
            {
                if (playerCount)
                {
                    // The round ends when the counter reports no living players. LOADING keeps
                    // ResetLevel from being invoked again on every step.
                    if (playerCount.getLivingPlayers() <= 0)
                    {
                        Debug.Log("GAME OVER");
                        CURRENT_STATE = GameState.LOADING;
                        Invoke("ResetLevel", 5f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so 4 players give an index from 0 to 3.
    /// </summary>
    GameObject SelectKiller()
    {
        RefreshList();
        Debug.Log(ActivePlayers.Length + " : active players");

        //get a fully random index from the array of players
        int index = Random.Range(0, ActivePlayers.Length);

        Debug.Log("KILLER INDEX: " + index);

        GameObject newKiller = ActivePlayers[index];
        int playerID = newKiller.GetPhotonView().viewID;

        //sync the id of the killer to all clients
        photonView.RPC("ActivateKiller", PhotonTargets.AllBuffered, playerID);
        photonView.RPC("removeKillerComponents", PhotonTargets.AllBuffered, playerID);

        newKiller.GetComponent<ChatManager>().queueMessage("You are the killer!", Color.red);

        // Only the master client asks the counter to refresh, because the killer no longer counts
        // as a survivor.
        if (playerCount && PhotonNetwork.isMasterClient)
        {
            playerCount.requestRefresh();
        }

        killerFound = true;
        return newKiller;
    }

    /*
    
        METHODS TO HANDLE BEING THE KILLER
    
    */

    //refresh the list of active players and update the counter
    public void RefreshList()
    {
        ActivePlayers = GameObject.FindGameObjectsWithTag("Player");
    }

    //local call for adding a new player
    public void AddPlayer(GameObject player)
    {
        if (player.tag == "Player")
        {
            Debug.Log("New player added to manager");
        }
    }


    //loop through the array of game objects, if one of them has an instance of the attack
    //we know that a player has been selected as the killer
    GameObject CheckForKiller()
    {
        // Returns null once killerFound is set, so SetSelfAsKiller does nothing after a killer is
        // known.
        if(!killerFound)
        {
           for(int i = 0; i < ActivePlayers.Length; i++)
            {
                // Assumes every active player has an Attack component in its children.
                if(ActivePlayers[i].gameObject.GetComponentInChildren<Attack>().enabled == true)
                {
                    Debug.Log("FOUND PLAYER WITH ATTACK SYSTEM");

                    return ActivePlayers[i];
                }
            }
        }

        return null;
    }


    [RPC]
    void removeKillerComponents(int killerID)
    {
        // Runs on every client against that client's copy of the killer. It removes inventory,
        // sanity and screen effects and adds KillerVision.
        GameObject killer = PhotonView.Find(killerID).gameObject;

        killer.GetComponent<Inventory>().enabled = false;
        killer.GetComponent<InventoryGUI>().enabled = false;
        killer.GetComponent<PassiveInventoryGUI>().enabled = false;
        killer.GetComponent<Sanity>().enabled = false;

        // Insanity_Debuff is optional. The three image effects and Sanity, Inventory and
        // ViewKiller are expected to be present.
        if (killer.GetComponent<Insanity_Debuff>() != null)
            killer.GetComponent<Insanity_Debuff>().RemoveInsanity();

        if (killer.GetComponentInChildren<MotionBlur>().enabled == true)
            killer.GetComponentInChildren<MotionBlur>().enabled = false;

        if (killer.GetComponentInChildren<Vignetting>().enabled == true)
            killer.GetComponentInChildren<Vignetting>().enabled = false;

        if (killer.GetComponentInChildren<VortexEffect>().enabled == true)
            killer.GetComponentInChildren<VortexEffect>().enabled = false;

        ObjectiveGUI objGUI = killer.GetComponent<ObjectiveGUI>();

        if(objGUI)
        {
            if (objGUI.enabled)
                objGUI.enabled = false;
        }

        killer.GetComponent<Sanity>().enabled = false;
        killer.GetComponent<ViewKiller>().enabled = false;

        killer.AddComponent<KillerVision>();
    }

    //function to check whether or not a killer has been selected yet
    public void SetSelfAsKiller(GameObject go)
    {
        if(!killerFound && CheckForKiller() == null)
        {
            Debug.Log("I am the killer");
            //get the viewID of the player
            int playerID = go.GetPhotonView().viewID;

            //send it to the rest of the players
            photonView.RPC("ActivateKiller", PhotonTargets.AllBuffered, playerID);

            killerFound = true;
            gameReady = true;

            go.GetComponent<ChatManager>().queueMessage("You are the killer!");

            go.GetComponent<Inventory>().enabled = false;
            go.GetComponent<InventoryGUI>().enabled = false;
            go.GetComponent<PassiveInventoryGUI>().enabled = false;
            go.GetComponent<Sanity>().enabled = false;
            go.GetComponent<ViewKiller>().enabled = false;
        }
    }

    /// <summary>
    /// Sets killerFound and gameReady locally as well, so OnGUI stops showing the players-needed
    /// label on every client.
    /// </summary>
    [RPC]
    void ActivateKiller(int newKillerID)
    {
        Debug.Log("Killer ID: " + newKillerID);
        killer = PhotonView.Find(newKillerID).gameObject;

        killer.GetComponentInChildren<Attack>().enabled = true;

        killerFound = true;
        gameReady = true;

        Debug.Log("New killer ID sent: " + newKillerID);

        KillerID = newKillerID;
    }

    [RPC]
    /**
    * Called on all clients
    * This method moves a player to the killer spawn location.  Will be useful for when there are different
    * killer types that need different starts.
    * 
    * @param   The viewID of the killer for easy access when finding them in the world
    * @return  Void
    */
    void moveKiller(int killerID)
    {
        //find the physical killer in the world and link it to this script
        GameObject killer = PhotonView.Find(killerID).gameObject;


        //make sure that we can use this layer before teleporting the killer there
        GameObject killerSpawnObject = GameObject.Find("KillerSpawn");
        killerSpawn = killerSpawnObject ? killerSpawnObject.transform : null;

        if (!killerSpawn)
        {
            Debug.LogError("PlayerManager could not find KillerSpawn.  Be sure to create a GameObject with the name 'KillerSpawn'");
            return;
        }

		killer.transform.position = killerSpawn.position;
		killer.transform.rotation = killerSpawn.rotation;
    }

    //Use of this has been discontinued for now.
    GameObject enableKiller()
    {
        //get the photon view of each active player object
        for(int i = 0; i < ActivePlayers.Length; i ++)
        {
            if(ActivePlayers[i].GetPhotonView().viewID == KillerID)
            {
                return ActivePlayers[i];
            }
        }
        return null;
    }

    //end the game
    //start the global restart function
    public void endGame()
    {
        // Only the master client, and only while PLAYING, can end the round. Repeat calls during
        // the 5 s wait therefore do not schedule ResetLevel twice.
        if (PhotonNetwork.isMasterClient && CURRENT_STATE == GameState.PLAYING)
        {
            CURRENT_STATE = GameState.ENDING;
            switchPlayerCameras();
            Invoke("ResetLevel", 5f);
        }
    }

    public void endGame(string message)
    {
        if (PhotonNetwork.isMasterClient && CURRENT_STATE == GameState.PLAYING)
        {
            CURRENT_STATE = GameState.ENDING;
            switchPlayerCameras(message);
            Invoke("ResetLevel", 5f);
        }
    }

    public void switchPlayerCameras(string message)
    {
        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
        GameObject[] ghosts = GameObject.FindGameObjectsWithTag("Ghost");

        SpawnCamera sc = FindObjectOfType<SpawnCamera>();

        // Without a SpawnCamera in the scene, no object is switched.
        if(sc)
        {
            for(int i = 0; i < players.Length; i++)
            {
                players[i].GetComponent<PhotonDestroy>().requestDestroyCameraSwitch(message);
                sc.message = message;
            }

            for(int i = 0; i < ghosts.Length; i ++)
            {
                ghosts[i].GetComponent<PhotonDestroy>().requestDestroyCameraSwitch(message);
                sc.SwitchCameras();
                sc.message = message;
            }
        }
    }



    public void switchPlayerCameras()
    {
        string message = string.Empty;

        // The result text comes from numAlive. For example, 2 alive gives "PLAYERS ESCAPED: 2".
        if(playerCount.numAlive <= 0)
        {
            message = "KILLER WINS: NO SURVIVORS";
        }
        else
        {
            message = "PLAYERS ESCAPED: " + playerCount.numAlive;
        }
        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
        GameObject[] ghosts = GameObject.FindGameObjectsWithTag("Ghost");

        SpawnCamera sc = FindObjectOfType<SpawnCamera>();

        if(sc)
        {
            for(int i = 0; i < players.Length; i++)
            {
                players[i].GetComponent<PhotonDestroy>().requestDestroyCameraSwitch(message);
                sc.SwitchCameras();
                sc.message = message;
            }

            for(int i = 0; i < ghosts.Length; i++)
            {
                ghosts[i].GetComponent<PhotonDestroy>().requestDestroyCameraSwitch(message);
                sc.SwitchCameras();
                sc.message = message;
            }
        }
    }

    //interface stuff
    public void OnGUI()
    {
        //make sure there are enough players to start the game
        if (PhotonNetwork.playerList.Count() < readyCount && !gameReady)
        {
            // Shown while connected players are below readyCount. The number counts spawned
            // objects: readyCount 5 with 3 spawned shows 2.
            GUI.Label(new Rect((Screen.width / 2) - 25, (Screen.height / 2) - 60, 100, 100), "PLAYERS NEEDED: " + (readyCount - ActivePlayers.Length));
        }

        if (CURRENT_STATE == GameState.ENDING)
        {
            GUI.Label(new Rect((Screen.width / 2) - 25, (Screen.height / 2) -60, 100, 100), "GAME OVER...RESTARTING GAME.");
        }
    }

    //how we communicate the necessary values across clients
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // The read order must match the write order: killerFound, KillerID, gameReady.
        if (stream.isWriting)
        {
            stream.SendNext(killerFound);
            stream.SendNext(KillerID);
            stream.SendNext(gameReady);
        }
        else
        {
            killerFound = (bool)stream.ReceiveNext();
            KillerID = (int)stream.ReceiveNext();
            gameReady = (bool)stream.ReceiveNext();
        }
    }

    public void ResetLevel()
    {
        // The current scene index is sent so every client reloads the same level. ENDING shows its
        // game-over label until this reload starts.
        int indexLevel = Application.loadedLevel;
        CURRENT_STATE = GameState.LOADING;

        if (PhotonNetwork.isMasterClient)
        {
            // The master client destroys both Player- and Ghost-tagged objects before asking
            // everyone to reload.
            DeletePlayers();
            RefreshList();

            if (ActivePlayers.Length > 0)
            {
                Debug.Log("NOT EVERYONE WAS DELETED");
            }

            // Not buffered, so the reload is not replayed to clients that join later.
            photonView.RPC("refreshLevel", PhotonTargets.All, indexLevel);
        }
    }

    [RPC]
    void refreshLevel(int levelIndex)
    {
        PhotonNetwork.LoadLevel(levelIndex);
    }

    public void resetManager()
    {
        gameReady = false;
        killer = null;
        selectingKiller = false;
        killerFound = false;
        RefreshList();
    }

    /* PUN METHODS */
    public void DeletePlayers()
    {
        // Both tags are destroyed the same way, through PhotonDestroy.
        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
        GameObject[] ghosts = GameObject.FindGameObjectsWithTag("Ghost");

        for (int i = 0; i < players.Length; i++)
        {
            players[i].GetComponent<PhotonDestroy>().requestDestroy();
        }

        for (int i = 0; i < ghosts.Length; i++)
        {
            ghosts[i].GetComponent<PhotonDestroy>().requestDestroy();
        }
    }
}
