/*
 * Keeps a player's hit points and turns reaching zero into death. Damage arrives as the
 * requestDamage RPC on every client, while OnPhotonSerializeView makes the owner's HP the value
 * all copies show. Die tells all clients to swap the owner's player for a ghost and removes a
 * living player from PlayerCounter. It also spawns a buffered ragdoll, asks the master client to
 * end the game if the dead player was the killer, and credits the killer with a kill, which the
 * master client turns into a just-killed debuff.
 */
using UnityEngine;

public class HealthSystem : Photon.MonoBehaviour
{

    // These values are visible in the inspector, and can be changed at any time
    public int HP = 100;
    public int maxHP = 100;

    // The screen fades to grey when you are hit. This value is how grey the screen will become.
    float
        hurtEffect_fadeScreenAmount = 0.5f;
    private HurtEffect hurtEffect;

    private bool isDead;

    public float[] debuffTimes;

    private GameObject deadBody;
    private bool bodySpawned;

    public float disappearTime = 0.5f;

    // Use this for initialization
    void Start()
    {
        hurtEffect = transform.GetComponent<HurtEffect>();

        debuffTimes = new float[5];
        debuffTimes[0] = 15f;
        debuffTimes[1] = 25f;
        debuffTimes[2] = 35f;
        debuffTimes[3] = 40f;
        debuffTimes[4] = 45f;

        bodySpawned = false;

    }
    // Update is called once per frame
    void Update()
    {
        // Any HP above maxHP is clamped back down every frame.
        if (HP > maxHP) {
            HP = maxHP;
        }

        // Press 'P' to die
        if (Input.GetKeyDown(KeyCode.P) && photonView.isMine) {
            // Kills the local player at once; unlike the damage path, this does not set isDead.
            Die();
        }
    }

    [RPC]
    public void requestDamage(int damage) {
        HP -= damage;
        Debug.Log(damage + " DAMAGE WAS DEALT");
        // isDead keeps further hits from calling Die again on this client; since the RPC runs on
        // every client, each one runs Die once.
        if (HP <= 0 && !isDead) {
            Die();
            isDead = true;
        }
        //Was in take damage originally.
        hurtEffect.PlayHurtEffect();

        // The hurt effect plays on every copy, but only the owner's camera is greyed.
        if (photonView.isMine) {
            Camera cam = this.GetComponentInChildren<Camera>();
            GrayscaleEffect grayScale = cam.GetComponent<GrayscaleEffect>();
            if (grayScale != null) {
                grayScale.effectAmount = hurtEffect_fadeScreenAmount;
            }
        }
    }

    /// <summary>
    /// Local-only variant: HP changes on this client alone and nothing here checks for death, so HP
    /// can reach zero or below without Die running.
    /// </summary>
    public void TakeDamage(int damage)
    {
        HP -= damage;
        Debug.Log("You were hit");

        hurtEffect.PlayHurtEffect();

        if (this.photonView.isMine) {
            Camera cam = this.GetComponentInChildren<Camera>();
            cam.GetComponent<GrayscaleEffect>().effectAmount = hurtEffect_fadeScreenAmount;
        }
    }
   
    private void Die() {
        Debug.Log("I'M DEAD");
        int playerId = photonView.viewID;
        photonView.RPC("OnSpawnGhost", PhotonTargets.All, playerId);
        PlayerCounter pc = FindObjectOfType<PlayerCounter>();

        if ( pc && photonView.isMine) {
            pc.requestDecrement();
        }
        int killerID = 0;
        // The killer is taken to be the player whose child Attack component is enabled; if several
        // match, the last one found wins, and 0 means none was found.
        foreach (GameObject players in GameObject.FindGameObjectsWithTag("Player")) {
            if (players.GetComponentInChildren<Attack>().enabled) {
                killerID = players.GetPhotonView().viewID;
            }
        }
        SpawnRagdoll();
        bodySpawned = true;

        HandleKillerCheck();
        // Only the owner reports the kill, so other clients running Die add no extra kills.
        if (killerID != 0 && photonView.isMine) {
            photonView.RPC("incrementKillAmount", PhotonTargets.MasterClient, killerID);
        }

    }
    [RPC]
    void incrementKillAmount(int killerID) {
        if ( PhotonNetwork.isMasterClient ) {
            PhotonView killerView = PhotonView.Find(killerID);
            GameObject g = killerView != null ? killerView.gameObject : null;
            if ( g != null ) {
                Attack gAtk = g.GetComponentInChildren<Attack>();
                gAtk.numberOfKills++;
                int numOfKils = gAtk.numberOfKills;
                // The just-killed debuff lasts 15 seconds plus 10 per kill: 25 after the first
                // kill, 35 after the second.
                g.GetComponent<DebuffManager>().AddDebuff("just killed", 15+10f * numOfKils);
                Debug.Log("KILLER JUSTKILL DEBUFF ADDED: " + numOfKils);
            }
        }
    }


    /// <summary>
    /// Swaps the owning player for a networked GhostPrefab at the same position and rotation,
    /// handing camera and control to the ghost before this player is deactivated and
    /// network-destroyed.
    /// </summary>
    void SpawnGhost()
    {
        PhotonView v = GetComponent<PhotonView>();
        if (v != null && v.isMine)
        {
            Debug.Log("SPAWNING GHOST");
            this.GetComponentInChildren<Camera>().enabled = false;
            Transform start = this.transform;
            this.gameObject.GetComponent<Renderer>().material.color = Color.red; // changes color
            this.GetComponent<GrayscaleEffect>().effectAmount = 0;
            GameObject newGhostPlayer = PhotonNetwork.Instantiate("GhostPrefab", start.position, start.rotation, 0);
            newGhostPlayer.GetComponentInChildren<Camera>().enabled = true;
            newGhostPlayer.GetComponent<GhostController>().enabled = true;
            this.gameObject.SetActive(false);
            this.enabled = false;
            PhotonNetwork.Destroy(this.gameObject);


        }

    }

    [RPC]
    void OnSpawnGhost(int ID) {
        // The ID check and the owner test mean only the dying player's own client acts, and
        // clearing this.enabled at the end makes later calls do nothing.
        if (photonView.viewID == ID) {
            if (photonView.isMine && this.enabled) {
                this.GetComponentInChildren<Camera>().enabled = false;
                // Movement, collision and input components are disabled or destroyed, so the body
                // can no longer be driven.
                this.GetComponent<Controller>().enabled             = false;
                Destroy(this.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>());
                Destroy(this.GetComponent<CharacterController>());
                Destroy(this.GetComponent<Collider>());
                AudioListener audio = this.GetComponentInChildren<AudioListener>();
                if (audio != null) {
                    audio.enabled = false;
                }

                this.GetComponent<Inventory>().enabled = false;
                this.GetComponent<InventoryGUI>().enabled = false;
                this.GetComponent<PassiveInventoryGUI>().enabled = false;
                this.GetComponent<HurtEffect>().enabled = false;
                this.GetComponent<HealthSystem>().enabled = false;
                this.GetComponent<AudioSource>().enabled = false;
                this.GetComponent<Sanity>().enabled = false;
                this.GetComponent<ViewKiller>().enabled = false;
                this.GetComponent<Animation_Manager>().enabled = false;
                this.GetComponent<Animation>().enabled = false;
                this.GetComponentInChildren<CrossHair>().enabled = false;

                //Now remove lists that don't matter.
                if(this.GetComponent<Flashlight>() != null) {
                    this.GetComponent<Flashlight>().enabled = false;
                }
                // Each debuff that is present gets its removal call before it is disabled.
                if (this.GetComponent<Insanity_Debuff>() != null) {
                    this.GetComponent<Insanity_Debuff>().RemoveInsanity();
                    this.GetComponent<Insanity_Debuff>().enabled = false;
                }
                if(this.GetComponent<Slow_Debuff>() != null) {
                    this.GetComponent<Slow_Debuff>().OnRemove();
                    this.GetComponent<Slow_Debuff>().enabled = false;
                }
                if(this.GetComponent<Stun_Debuff>() != null) {
                    this.GetComponent<Stun_Debuff>().OnRemove();
                    this.GetComponent<Stun_Debuff>().enabled = false;
                }
                this.GetComponent<DebuffManager>().enabled = false;


                Transform start = this.transform;

                    //So the key could still be spawned randomly on death in future and this does not have to be changed.
                if(this.GetComponent<Key>() != null) {
                    // A player carrying a Key component drops a networked key one unit above the
                    // body.
                    PhotonNetwork.Instantiate("key", (start.position + Vector3.up), start.rotation, 0);
                }



                Rigidbody r = this.GetComponent<Rigidbody>();
                // The body becomes a free physics object and is pushed with a force of 125 along
                // its local z axis.
                r.isKinematic = false;
                r.constraints = RigidbodyConstraints.None;


                r.AddRelativeForce(new Vector3(0, 0, 125));

                this.gameObject.GetComponent<Renderer>().material.color = Color.red; // changes color

                GrayscaleEffect gray = this.GetComponent<GrayscaleEffect>();
                if (gray != null) {
                    gray.effectAmount = 0;
                }
                GameObject newGhostPlayer = PhotonNetwork.Instantiate("GhostPrefab", start.position, start.rotation, 0);

                newGhostPlayer.GetComponentInChildren<Camera>().enabled = true;
                newGhostPlayer.GetComponent<GhostController>().enabled = true;
                //Take out the correct amount of inventory slots from the ghost
                newGhostPlayer.GetComponent<InventoryGUI>().setInventorySize(1);
                this.enabled = false;
            }
        }
    }

    /// <summary>
    /// Destroys this player object on this client only.
    /// </summary>
    void remove() {
        Debug.Log("PLAYER DIED");
        Destroy(this.transform.gameObject);
    }

    [RPC]
    void modifyCounter() {
        if (PhotonNetwork.isMasterClient) {
        }
    }

    void SpawnRagdoll() {
        // bodySpawned and the owner check allow only one ragdoll request per player; AllBuffered
        // replays it to clients that join later.
        if (!bodySpawned && photonView.isMine) {
            Color32 playerColor = this.GetComponent<PlayerInfo>().shirtColor;
            this.GetComponent<Rigidbody>().isKinematic = true; 
            // The shirt colour is sent as three bytes, and the alpha is rebuilt as 255 on arrival.
            photonView.RPC("onSpawnRagdoll", PhotonTargets.AllBuffered, transform.position, transform.rotation, playerColor.r, playerColor.g, playerColor.b);
        }
    }
    
    [RPC]
    void onSpawnRagdoll(Vector3 pos, Quaternion rotation, byte r, byte g, byte b) {
        //Hide the skinned mesh renderers
        SkinnedMeshRenderer[] renderers = this.GetComponentsInChildren<SkinnedMeshRenderer>();
        for ( int i=0; i < renderers.Length; i++ )
        {
            // Every client hides the player's skinned meshes, so only the ragdoll shows the body.
            renderers[i].enabled = false;
        }
        
        GameObject prefab = Resources.Load<GameObject>("Ragdoll");
        if ( prefab ) {
            // The ragdoll is instantiated locally on each client, not through the network, and
            // nothing appears if no Ragdoll prefab loads.
            deadBody = Instantiate(prefab, pos, rotation);
            Color myColor = new Color32(r, g, b, 255);
            ColorChange [] colorSet = deadBody.GetComponentsInChildren<ColorChange>();
            for(int i=0; i < colorSet.Length; i++)
            {
                colorSet[i].updateColor(myColor);
            }
            bodySpawned = true;
        }
    }

    void HandleKillerCheck() {
        Attack attack = this.GetComponentInChildren<Attack>();
        // An enabled Attack marks the dead player as the killer, which ends the round.
        if ( attack && attack.enabled ) {
            //Killer was killed
            photonView.RPC("onKillerEndGame", PhotonTargets.MasterClient);
        }
    }

    [RPC]
    void onKillerEndGame() {
        // The master-client check means only one client ends the game, through PlayerManager if
        // one exists.
        if( PhotonNetwork.isMasterClient) {
            PlayerManager pm = FindObjectOfType<PlayerManager>();
            if ( pm ) {
                pm.endGame("KILLER WAS MURDERED!");
            }
        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
        if(stream.isWriting) {
            // The owner streams HP and other clients overwrite their own HP with it, so damage
            // applied locally by requestDamage is replaced by the owner's value.
            stream.SendNext(HP);
        }
        else {
            HP = (int)stream.ReceiveNext();
        }
    }

}
