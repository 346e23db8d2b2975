/*
 * A key lying in the world. When a caller who is not attacking interacts with it, a new Key
 * component with the same keyType is added to the caller and a pickup sound plays. The chat gets a
 * message and the objective moves on, destroyInstance removes the world key everywhere, and an
 * inventory item is added if the caller has PassiveInventoryGUI. ExitDoor later reads that
 * caller-side Key's keyType and GetGUIobject to unlock and clear the inventory entry.
 */
using UnityEngine;

// fully photonized.
public class Key : Interactable
{

	public string keyType = "Exit";
    AudioClip keyPickupSound;
    InventoryItem keyItem;
    // Use this for initialization
    void Start ()
    {
    }

    void Awake()
    {
        // as AudioClip leaves the field null if the resource is missing or is not an AudioClip.
        keyPickupSound = Resources.Load("Key_Pickup_Sound") as AudioClip;
    }

	// Update is called once per frame
	void Update () 
	{

    }

    public override void Interact(GameObject caller)
    {
        Attack callerAtk = caller.GetComponentInChildren<Attack>();
        // Callers without an Attack component, or whose Attack is enabled, get nothing.
        if (callerAtk) //if they have an attack object
        {
            if (callerAtk.enabled == false) //if they are not attacking
            {
                Key myKey = caller.AddComponent<Key>();

                //play pickup sound
                myKey.GetComponent<AudioSource>().clip = keyPickupSound;
                // myKey sits on the caller, so this sound plays from the caller's own AudioSource.
                myKey.GetComponent<AudioSource>().Play();
                //update local value locally
                myKey.keyType = this.keyType;
                Debug.Log("YOU HAS DA KEY");

                //send message locally
                handleMessage(caller);

                // The world key is destroyed on every client, while the caller-side Key component
                // stays.
                photonView.RPC("destroyInstance", PhotonTargets.All);
                //update Inventory Locally(server doesnt need it?)
                PassiveInventoryGUI callerInventory = caller.GetComponent<PassiveInventoryGUI>();
                if (callerInventory)
                {
                    myKey.keyItem = ScriptableObject.CreateInstance<InventoryItem>();
                    // The item name joins the type and "Key", e.g. "Attic" becomes "AtticKey".
                    myKey.keyItem.initItem(myKey.keyType+"Key", string.Empty);
                    callerInventory.Add(myKey.keyItem);
                }

            }
        }
    }

    /// <summary>
    /// Returns null for a world key and for keys picked up by callers without PassiveInventoryGUI.
    /// </summary>
    public InventoryItem GetGUIobject()
    {
        return this.keyItem;
    }

    [RPC]
    void destroyInstance()
    {
        Destroy(this.gameObject);
    }

    void handleMessage(GameObject player)
    {
        //prep local data
        Color messageColor = Color.yellow;
        string message = string.Empty;
        //update color based on attribute (could be done locally)
        switch(keyType)
        {
            case "Attic":
                messageColor = new Color32(0, 191, 255, 255);
                message = "Picked up: Attic Key";
                ObjectiveLayout.ObjectiveType nextObjective = GameObject.FindObjectOfType<ObjectiveLayout> ().findNextObjective (ObjectiveLayout.ObjectiveType.ATTIC_KEY);
                player.GetComponent<ObjectiveGUI> ().changeObjective (nextObjective);
                break;
            case "Basement":
                messageColor = new Color32(160, 32, 240, 255);
                message = "Picked up: Basement Key";
                    nextObjective = GameObject.FindObjectOfType<ObjectiveLayout> ().findNextObjective (ObjectiveLayout.ObjectiveType.BASEMENT_KEY);
                player.GetComponent<ObjectiveGUI> ().changeObjective (nextObjective);
                break;
            case "Exit":
                messageColor = new Color32(50, 205, 50, 255);
                message = "Picked up: Exit Key";
                nextObjective = GameObject.FindObjectOfType<ObjectiveLayout> ().findNextObjective (ObjectiveLayout.ObjectiveType.EXIT_KEY);
                player.GetComponent<ObjectiveGUI> ().changeObjective (nextObjective);
                break;
            default:
                messageColor = Color.yellow;
                message = "Picked up: Key";
                    break;
        }
     
        //pass into pooling message system    
        player.GetComponent<ChatManager>().queueMessage(message, messageColor);
    }

    /// <summary>
    /// Both branches are empty, so nothing passes through the stream.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting && photonView.isMine)
        {
        }
        else
        {
        }
    }


}
