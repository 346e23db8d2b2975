/*
 * Connects to Photon and spawns the local player's networked avatar once the game starts. initGame
 * hides the lobby camera, picks a spawn index from the player count and calls SpawnMyPlayer; the
 * master client also creates the shared player manager. SpawnMyPlayer instantiates the player
 * prefab over the network, and ActivatePlayer turns on that copy's camera, listener and movement
 * components. ActivatePlayer then sends a buffered RPC with the view ID, a random shirt colour and
 * the lobby name, which every client applies in handlePlayerInformation.
 */
using UnityEngine;


public class NetworkManager : Photon.MonoBehaviour {
    public GameObject PlayerManagerPrefab;
    public SpawnPoint[] availablePoints;
    public GameObject lobbyCamera;

    private int loadNumber;
    private int myPlayerID;
    private int mySpawnNumber = -1;

    bool displayNetworkState = true;
    // Use this for initialization
    void Start () {
        // Kept across scene loads so that OnLevelWasLoaded below still runs for later levels.
        DontDestroyOnLoad(this.gameObject);

    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.BackQuote))
        {
            displayNetworkState = !displayNetworkState;
        }
    }

    void Connect()
    {
        PhotonNetwork.ConnectUsingSettings("HUNTED 0.8.0");
    }

    void OnGUI () {
        if (displayNetworkState && photonView.isMine)
        {
            GUILayout.Label(PhotonNetwork.connectionStateDetailed.ToString());
        }
    }

    void OnLevelWasLoaded(int loadedLevel)
    {
        // The first scene load after this object appears does not spawn; each later load spawns
        // the local player again at mySpawnNumber.
        if (loadNumber > 0 )
        {
            SpawnMyPlayer();
        }
        loadNumber++;
    }

    void OnJoinedLobby()
    {
    }

    void OnPhotonRandomJoinFailed()
    {
    }

    public void OnJoinedRoom()
    {
    }

    public void initGame()
    {
        if (lobbyCamera)
        {
            lobbyCamera.SetActive(false);
            lobbyCamera.GetComponent<Camera>().enabled = false;
        }
        displayNetworkState = false;
        // Players get consecutive indices, so with three players in the room the newest takes
        // spawn point 2. The index must be below the number of SpawnPoints found, and
        // SpawnMyPlayer needs it set here rather than left at -1.
        mySpawnNumber = PhotonNetwork.playerList.Length - 1;
        SpawnMyPlayer();
        if (PhotonNetwork.isMasterClient)
        {
            HandlePlayerManager();
        }
    }

    public void SpawnMyPlayer()
    {
        availablePoints = FindObjectsOfType<SpawnPoint>();
        SpawnPoint mySpawnPoint = availablePoints[mySpawnNumber];

        GameObject myPlayerGO = PhotonNetwork.Instantiate("PlayerPrefab", mySpawnPoint.transform.position, mySpawnPoint.transform.rotation, 0);
		ActivatePlayer(myPlayerGO);

        PlayerCounter counter = GetComponent<PlayerCounter>();
        if (counter)
        {
            counter.requestIncrement();
        }
    }

    /// <summary>
    /// Takes the first spawn point that is not blocked, asks it to block itself and returns it;
    /// returns null if all are blocked.
    /// </summary>
    public SpawnPoint findAvailableSpawn()
    {
        this.availablePoints = FindObjectsOfType<SpawnPoint>();
        for (int i = 0; i < availablePoints.Length; i++)
        {
            if (!this.availablePoints[i].blocked)
            {
                Debug.Log("Found spawn point");
                this.availablePoints[i].requestBlock();
                return this.availablePoints[i];
            }
        }
        Debug.Log("NetworkManager: no spawn point found!");
        return null;
    }

	private void ActivatePlayer(GameObject myPlayer)
	{
		int myPlayerViewID = myPlayer.GetPhotonView().viewID;

		Camera myPlayerCamera = myPlayer.GetComponentInChildren<Camera>();
		myPlayerCamera.enabled = true;

		AudioListener myListener = myPlayerCamera.GetComponentInChildren<AudioListener>();
		myListener.enabled = true;

		myPlayer.GetComponent<Controller>().enabled = true;
		myPlayer.GetComponent<CharacterController>().enabled = true;
		myPlayer.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().enabled = true;	
				

        // The integer range excludes 175, so each channel is a byte from 0 to 174. Converting to
        // Color gives 0 to about 0.68, e.g. 102 becomes 0.4, and these floats are what gets sent.
        Color colorInfo = new Color32((byte)Random.Range(0, 175), (byte)Random.Range(0, 175), (byte)Random.Range(0, 175), 255);

        // Buffered, so players who join later still receive every player's name and colour.
        photonView.RPC("handlePlayerInformation", PhotonTargets.AllBuffered, myPlayerViewID, colorInfo.r, colorInfo.g, colorInfo.b, FindObjectOfType<InfoManager>().getPlayerInfo());
	}

    [RPC]
    private void handlePlayerInformation(int userID, float r, float g, float b, string username)
    {
        GameObject myPlayer = PhotonView.Find(userID).gameObject;
        PlayerInfo playerInfo = myPlayer.GetComponent<PlayerInfo>();

        if (playerInfo != null)
        {
            if (username == string.Empty)
            {
                username = "Anonymous";
            }
            Debug.Log("Set name to: " + username);
            playerInfo.PlayerName = username;
            // The three-argument Color constructor sets alpha to 1, and each ColorChange below
            // receives the same colour.
            playerInfo.shirtColor = new Color(r, g, b);

            ColorChange[] colorSet = myPlayer.GetComponentsInChildren<ColorChange>();

            for (int i = 0; i < colorSet.Length; i++)
            {
                colorSet[i].updateColor(playerInfo.shirtColor);
            }

        }
    }
    /// <summary>
    /// Taking a colour from ColorManager also removes it from every client's pool.
    /// </summary>
    private Color handleColor()
    {
        ColorManager cm = GameObject.FindObjectOfType<ColorManager>();
        return cm.getRandomColor();
    }

    private void AddToPlayerManager(GameObject player)
    {
        PlayerManager playerManager = GameObject.FindObjectOfType<PlayerManager>();
        if (playerManager != null)
        {
            playerManager.AddPlayer(player);
        }
    }

    /// <summary>
    /// Creates the networked manager only on the master and only when no object tagged
    /// PlayerManager exists; the return value tells whether it did.
    /// </summary>
    private bool HandlePlayerManager()
    {
        GameObject playerManagerGO = GameObject.FindGameObjectWithTag("PlayerManager");
        if (PhotonNetwork.isMasterClient && playerManagerGO == null)
        {
            Debug.Log("Creating player manager");
            PhotonNetwork.Instantiate("_PlayerManager", Vector3.zero, Quaternion.identity, 0);
            return true;
        }
        return false;
    }

    [RPC]
    public void SpawnManagerOnNetwork()
    {  
        // Plain Instantiate, so each client that receives this RPC makes its own unsynchronised
        // copy.
        Instantiate(PlayerManagerPrefab, Vector3.zero, Quaternion.identity);
    }

    private bool HandleObjectiveManager()
    {
        // Relies on ObjectiveManager sitting on this same object; init arms that manager's spawn
        // step.
        ObjectiveManager checkExists = this.GetComponent<ObjectiveManager>();
        if (checkExists)
        {
            checkExists.init();
            return true;
        }
        return false;
    }

    [RPC]
    private void SpawnPlayer(Vector3 position, Quaternion rotation)
    {        
            GameObject myPlayerGO = Instantiate(Resources.Load<GameObject>("PlayerPrefab"), position, rotation);
            // isMine refers to this manager's view, not the new player's, so only the owner of the
            // network manager activates the copy.
            if (photonView.isMine)
            {                
                    ActivatePlayer(myPlayerGO);
            }
    }
    
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {

        }
        else
        {

        }
    }
}
