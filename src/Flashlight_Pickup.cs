using UnityEngine;

/// <summary>
/// Gives a flashlight to a caller without the Ghost tag, then removes itself on every client.
/// </summary>
public class Flashlight_Pickup : Interactable
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public override void Interact(GameObject caller)
    {
        Debug.Log(caller.gameObject.tag);

        // Callers tagged Ghost are ignored.
        if (caller.gameObject.tag != "Ghost")
        {
            // A player can have only one Flashlight. A second pickup only gets a red message.
            if(caller.GetComponent<Flashlight>() == null)
            {
                // Runs on every client so each copy of the player gets the component. It is sent
                // before destroyInstance, which removes this object.
                photonView.RPC("addFlashlight", PhotonTargets.All, caller.GetPhotonView().viewID);
                caller.GetComponent<ChatManager>().queueMessage("Picked up...flashlight");
                Debug.Log("You have a flashlight");

                //call on all clients to destroy this object
                photonView.RPC("destroyInstance", PhotonTargets.All);

                //get the inventory for the player
                PassiveInventoryGUI inventory = caller.GetComponent<PassiveInventoryGUI>();

                // Players without a PassiveInventoryGUI still get the light, just no inventory
                // entry.
                if(inventory)
                {
                    //add the item to the players inventory
                    InventoryItem flashlightItem = ScriptableObject.CreateInstance<InventoryItem>();
                    flashlightItem.initItem("Flashlight", string.Empty);

                    inventory.Add(flashlightItem);
                }
            }
            else
            {
                //the player already has a flashlight...
                caller.GetComponent<ChatManager>().queueMessage("You already have a flashlight!", Color.red);
            }
        }
    }

    [RPC]
    void addFlashlight(int callerID)
    {
        GameObject player = PhotonView.Find(callerID).gameObject;
        player.AddComponent<Flashlight>();
    }

    [RPC]
    void doStuffToObject(int objectID)
    {
        GameObject objectToInteractWith = PhotonView.Find(objectID).gameObject;

        if(objectToInteractWith != null)
        {
        }
    }

    //destroys all networked instances of the flashlight pickup
    [RPC]
    void destroyInstance()
    {
        // Each client destroys its own copy when the RPC arrives.
        Destroy(gameObject);
    }

}
