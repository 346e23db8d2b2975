using UnityEngine;
using ExitGames.Client.Photon;

/// <summary>
/// Lobby screen. It connects, lists rooms, and creates a room carrying the chosen level ("l") and
/// player cap ("n").
/// </summary>
public class ServerBrowser : Photon.MonoBehaviour {

    PhotonView myPV;
	Room [] game;
	Vector2 scrollPos = Vector2.zero;
    public NetworkManager gameManager;

    //this will store all of the game levels that are available, 1 being level zero, which is
    //the master client only launch level scene
    private int[] levels;

	//room specs
	string roomName = "My Server";

    //here will be a string that will hold the value of which room we are currently trying to connect to
    //it is a local variable string that can be set throughout the script, but is only sent to network
    //when the player hits the start game button
    private string roomStatus = string.Empty;

	int playerCap = 1;

    //in game font
    Font mFont;

    Texture titleTextuire;

    public int maxPlayerCount = 20;

    private string maxPlayerString = "5";

    int selectedLevel = 1;

	bool displayNetworkInfo = true;
	// Use this for initialization
	void Start ()
    {
        // The server settings are set before ConnectUsingSettings, which reads them.
        PhotonNetwork.PhotonServerSettings.HostType = ServerSettings.HostingOption.SelfHosted;
        PhotonNetwork.PhotonServerSettings.ServerAddress = "app-us.exitgamescloud.com";
        PhotonNetwork.PhotonServerSettings.ServerPort = 5055;

        gameManager = FindObjectOfType<NetworkManager>();

        //set up a connection that is protected from foul play.
        //this version will be used as a guage as to how we are doing and
        //if any major hiccups come up when we change the logic behind how
        //the game functions, we will change it up to keep this code base the same
        //while we are working on new systems.
        PhotonNetwork.ConnectUsingSettings("0.1");

        // Only the length is used, as the bound for level selection. Scene 0 is left out, so the
        // selectable levels run from 1 to levelCount - 1.
        levels = new int[Application.levelCount];
        titleTextuire = Resources.Load("Title") as Texture;
        mFont = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;

    }

    void OnJoinedLobby()
    {

    }

	
	// Update is called once per frame
	void Update () {
		
	}

	void OnGUI()
    {
        //if the network is active, display the states to the screen
        if (displayNetworkInfo)
        {
            GUILayout.Label(PhotonNetwork.connectionStateDetailed.ToString());
        }

        if (PhotonNetwork.connectionStateDetailed == PeerState.Joined)
        {
        
        }

        //if we are in the lobby
        if (PhotonNetwork.insideLobby)
        {
            GUI.skin.label.fontSize = 12;
            GUI.skin.font = mFont;

            GUI.Box(new Rect(Screen.width / 2.5f, Screen.height / 3, 400, 550), string.Empty);
            //create an area for the GUI to reside in
            GUILayout.BeginArea(new Rect(Screen.width / 2.5f, Screen.height / 3, 400, 500));

            GUI.color = Color.red;
            GUILayout.Box("Lobby");
            GUI.color = Color.white;

            //room title
            GUILayout.Label("Room Name: ");
            roomName = GUILayout.TextField(roomName);

            //player cap
            GUILayout.Label("Max # of Players: ");
            // The field is limited to 2 characters, so the parsed value is at most 99 before
            // clamping.
            maxPlayerString = GUILayout.TextField(maxPlayerString, 2);

            if(maxPlayerString != string.Empty)
            {
                // TryParse leaves 0 on bad input, which the next check raises to 1. "50" is
                // clamped to maxPlayerCount (20), and "ab" becomes 1.
                int.TryParse(maxPlayerString, out playerCap);

                if (playerCap > maxPlayerCount)
                    playerCap = maxPlayerCount;
                if (playerCap <= 0)
                    playerCap = 1;
            }
            else
            {
                //make sure the ready count is at least one
                playerCap = 1;
            }

            GUILayout.BeginHorizontal();
            
            //level selection   
            if(GUILayout.Button("<"))
            {
                selectedLevel--;
            }

            GUILayout.Label("Selected Level: " + selectedLevel);

            if(GUILayout.Button(">"))
            {
                selectedLevel++;
            }

            // Selection wraps around. With 4 scenes, ">" on 3 goes to 1 and "<" on 1 goes to 3.
            if(selectedLevel >= levels.Length)
            {
                selectedLevel = 1;
            }

            if (selectedLevel < 1)
            {
                selectedLevel = levels.Length - 1;
            }

            GUILayout.EndHorizontal();




            //create room button
            if (GUILayout.Button("Create Lobby"))
            {
                if(roomName != string.Empty && playerCap > 0)
                {
                        // The creator loads the chosen scene locally before the room exists.
                        Application.LoadLevel(selectedLevel);


                    //create the hashtable that will hold the values of our room properties
                    Hashtable roomSettings = new Hashtable();
                    // Both keys are listed as lobby properties so room listings carry them. "l" is
                    // read by joiners and "n" by PlayerManager as its ready count.
                    roomSettings.Add("l", selectedLevel);
                    roomSettings.Add("n", playerCap);


                    //create an array that holds all of the string keys required for the custom parameters above
                    string[] lobbyCriteria = new string[2] { "l", "n" };

                    //these set the actual properties of the room
                    //create the room
                    PhotonNetwork.CreateRoom(roomName, true, true, playerCap, roomSettings, lobbyCriteria);

                    displayNetworkInfo = false;
                }
            }

            GUILayout.Space(20);

            GUI.color = Color.red;
            GUILayout.Box("Available Servers:");
            GUI.color = Color.white;

            GUILayout.Space(20);

            scrollPos = GUILayout.BeginScrollView(scrollPos, false, true, GUILayout.Width(400), GUILayout.Height(300));
            //iterate through the lobby list for servers
            foreach (RoomInfo currentLobby in PhotonNetwork.GetRoomList())
            {
                GUI.color = Color.green;
                GUILayout.Box(currentLobby.name + " " + currentLobby.playerCount + "/" + currentLobby.maxPlayers);
                GUI.color = Color.white;

                //actually display the button to join the game
                if (GUILayout.Button("Join Server"))
                {
                    PhotonNetwork.JoinRoom(currentLobby.name);

                    // Set on join so that later PhotonNetwork.LoadLevel calls from the master
                    // client move this client too.
                    PhotonNetwork.automaticallySyncScene = true;

                    // The level comes from the listing's "l" property, which is only readable
                    // because it was listed as a lobby property.
                    int roomLevel = (int)currentLobby.customProperties["l"];

                    Debug.Log("Level received from server: " + roomLevel);

                    Application.LoadLevel(roomLevel);
                    displayNetworkInfo = false;
                }
            }

            GUILayout.EndScrollView();


            //don't forget to tell the computer where the end of the screen is! Otherwise, the game will crash
            GUILayout.EndArea();

            GUI.DrawTexture(new Rect(Screen.width - 1150, 20, 400, 200), titleTextuire);
        }
    }

    /// <summary>
    /// Fires for both the creator and joiners of a room.
    /// </summary>
    void OnJoinedRoom()
    {
        //call the init function in the network manager
        gameManager.initGame();
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting && photonView.isMine)
        {
        }
    }
}
