using UnityEngine;

//exit door fully photonized except for sounds
[RequireComponent(typeof(AudioSource))]
public class ExitDoor : Interactable
{

    bool isLocked;
	public string keyName = "exit";
	public AudioClip doorLockedSound;
	public AudioClip doorUnlockedSound;

	// Use this for initialization
	void Start ()
	{
		isLocked = true;
	}
	
	// Update is called once per frame
	void Update () {
		
	}



    public override void Interact(GameObject caller)
    {
        //if player obj is using key 
        Key playerKey = caller.GetComponent<Key>();

        // The Key is a component added to the player on pickup. keyName must equal its keyType
        // exactly, case included.
        if(playerKey != null && playerKey.keyType == keyName)
        {
            //unlock door locally
            photonView.RPC("OnOpenDoor",PhotonTargets.All); //unlock door

			//send unlock message
			caller.GetComponent<ChatManager>().requestMessageToAllUsers(this.keyName+" door unlocked!", GetComponent<Renderer>().material.GetColor("_Color"));


            //update player inventory *can be done Locally only
			PassiveInventoryGUI playerInventory = caller.GetComponent<PassiveInventoryGUI>();
			if (playerInventory) 
			{
                // The GUI item must be read before the Key component is destroyed below, because
                // GetGUIobject reads it from that component.
                playerInventory.Delete(playerKey.GetGUIobject());
			}

            handleNextObjective(caller);
            //update local sound of door (can be default source attatched to door)
            GetComponent<AudioSource>().clip = doorUnlockedSound;
            GetComponent<AudioSource>().PlayOneShot(doorUnlockedSound);

            //delete key obj (can be done locally)
            Destroy(playerKey);
           
        }
        else
        {
            // A locked attempt plays its sound and shows its chat message only for the caller.
            GetComponent<AudioSource>().clip = doorLockedSound;
            GetComponent<AudioSource>().PlayOneShot(doorLockedSound);
            Debug.Log("NEED DA KEY");
            caller.GetComponent<ChatManager>().queueMessage("Door locked!  Find the correct key.", Color.red);
        }
    }

    [RPC]
    void OnOpenDoor()
    {
        // Turning off kinematic hands the door to physics, and a push of 15 along local z swings
        // it open.
        isLocked = false;
        Rigidbody door = GetComponent<Rigidbody>();

        //enable rigidbody and throw door
        if(door)
        {
            door.isKinematic = false;
            door.AddRelativeForce(new Vector3(0.0f,0.0f,15.0f), ForceMode.Force);

        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            // isLocked is streamed so clients that missed the RPC still see the door unlocked.
            stream.SendNext(isLocked);
        }
        else
        {
            this.isLocked = (bool)stream.ReceiveNext();
        }
    }


    /// <summary>
    /// Advances the objective only for a caller with ObjectiveGUI. A keyName other than Exit, Attic
    /// or Basement leaves it unchanged, and an ObjectiveLayout must exist in the scene.
    /// </summary>
    void handleNextObjective(GameObject caller)
    {
		ObjectiveGUI callerObjective = caller.GetComponent<ObjectiveGUI>();
		if (callerObjective) {
			ObjectiveLayout.ObjectiveType nextObjective = ObjectiveLayout.ObjectiveType.NO_OBJECTIVE;
			ObjectiveLayout nextObjectiveBuilder = GameObject.FindObjectOfType<ObjectiveLayout> ();
			switch (this.keyName) {
			case "Exit":
				nextObjective = nextObjectiveBuilder.findNextObjective (ObjectiveLayout.ObjectiveType.EXIT_DOOR);
				nextObjectiveBuilder.requestObjectiveChange (nextObjective);
				break;
			case "Attic":
				nextObjective = nextObjectiveBuilder.findNextObjective (ObjectiveLayout.ObjectiveType.ATTIC_DOOR);
				nextObjectiveBuilder.requestObjectiveChange (nextObjective);
				break;
			case "Basement":
				nextObjective = nextObjectiveBuilder.findNextObjective (ObjectiveLayout.ObjectiveType.BASEMENT_DOOR);
				nextObjectiveBuilder.requestObjectiveChange (nextObjective);
				break;
			}
		}
    }
}
