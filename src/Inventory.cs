using Photon;
using System.Linq;
using UnityEngine;

/// <summary>
/// Fixed-size slot inventory of throwable items. Empty slots are null, and count tracks the filled
/// slots.
/// </summary>
public class Inventory : Photon.MonoBehaviour
{
    public int count;
    public int size = 3;
    // The index of the current throwable object in the inventory
    private int inventoryIndex;

    // The array of all our throwable objects in the inventory
    private InventoryItem[] throwableObjects;
    // Messaging 
    private ChatManager playerFeed;

    public InventoryGUI inventoryGui;

    void Start()
    {
        // Slots are allocated once from size here. Changing size later does not resize the array.
        throwableObjects = new InventoryItem[size];
        playerFeed = GetComponent<ChatManager>();
    }

    void Update()
    {
        CaptureScrollInput();
    }

    // Checks to see if a scroll input has been recieved and increment the index
    void CaptureScrollInput()
    {
        // Capture mouse input axis
        float scroll = Input.GetAxis("Mouse ScrollWheel");
        // Moving forward
        if (scroll < 0)
        {
            // Scrolling down moves forward and scrolling up moves back. Both wrap through
            // CheckIndexBounds.
            inventoryIndex++;
        }
        // going backwards
        else if (scroll > 0)
        {
            inventoryIndex--;
        }
        // Keep the bound within the inv
        CheckIndexBounds();
    }

    /// <summary>
    /// Wraps the index around the ends. With 3 slots, 3 becomes 0 and -1 becomes 2.
    /// </summary>
    private void CheckIndexBounds()
    {
        if (inventoryIndex > throwableObjects.Length - 1)
        {
            inventoryIndex = 0;
        }
        if (inventoryIndex < 0)
        {
            inventoryIndex = throwableObjects.Length - 1;
        }
    }

    void OnGUI()
    {
        if (photonView.isMine)
        {
        }
        // Rather simple, draw to the GUI the inventory
        if (inventoryGui != null)
        {
            inventoryGui.drawInventory(throwableObjects, inventoryIndex);
        }
    }
    // Public accessor for the inventory max size
    public int GetThrowableObjSize()
    {
        // Returns the array length, fixed at Start, not the number of filled slots.
        return throwableObjects.Count();
    }

    // Public accessor to fetch the prefab for instantiation
    public string GetObjectInInventory()
    {
        if (throwableObjects[inventoryIndex] != null)
        {
            return throwableObjects[inventoryIndex].prefabName;
        }
        // Null means the selected slot is empty.
        return null;
    }

    // Public accessor to put equipped obj in hand
    public string GetCurrentlyEquippedObject()
    {
        // Expects the selected slot to hold an item.
        return throwableObjects[inventoryIndex].prefabName;
    }
    // Adds an item to the inventory
    public bool AddInventoryItem(InventoryItem newItem)
    {
        // THIS ONLY WORKS IF YOU HAVE SPACE
        if (photonView.isMine && count < size)
        {
            Debug.Log("Inv Count " + count);
            AddThrowableItem(newItem, FindAvailableIndex());
            // False means the item was stored. True means it was refused, because the slots are
            // full or the view is not ours.
            return false;
        }
        return true;
    }

    /// <summary>
    /// Same return convention as AddInventoryItem: false when the book was stored.
    /// </summary>
    public bool AddBook()
    {
        // THIS ONLY WORKS IF YOU HAVE SPACE
        if (photonView.isMine && count < size)
        {
            InventoryItem toAdd = ScriptableObject.CreateInstance<InventoryItem>();
            toAdd.initItem("Book", "bookPrefab");
            AddThrowableItem(toAdd, FindAvailableIndex());
            playerFeed.queueMessage("Picked up...book", new Color32(50, 180, 255, 255));
            return false;
        }
        return true;
    }

    public bool AddSphere()
    {
        // THIS ONLY WORKS IF YOU HAVE SPACE
        if (photonView.isMine && count < size)
        {
            InventoryItem toAdd = ScriptableObject.CreateInstance<InventoryItem>();
            toAdd.initItem("Ball", "Sphere");
            AddThrowableItem(toAdd, FindAvailableIndex());
            playerFeed.queueMessage("Picked up...Ball", new Color32(50, 180, 255, 255));
            return false;
        }
        return true;
    }

    // Removes the thrown item
    public void RemoveThrowableItem()
    {
        Destroy(throwableObjects[inventoryIndex]);
        throwableObjects[inventoryIndex] = null;
        this.count--;
    }

    // Public accessor for adding an item to the inventory
    public void AddThrowableItem(InventoryItem item, int index)
    {
        // Out-of-range indices are ignored and count stays unchanged. This includes -1 from a full
        // inventory.
        if (index < throwableObjects.Length && index >= 0)
        {
            throwableObjects[index] = item;
            this.count += 1;
        }

    }
    // Finds the first empty slot in the inventory, or -1 if it is full
    public int FindAvailableIndex()
    {
        for (int i = 0; i < throwableObjects.Length; i++)
        {
            if (throwableObjects[i] == null)
            {
                return i;
            }
        }
        return -1;
    }

    // Public mutator for moving the index to repopulate after throwing
    public void GetNextThrowableItem()
    {
        // Walks down from the last slot, so the final assignment selects the lowest filled slot.
        // With no items, the index stays as it was.
        for (int i = throwableObjects.Length - 1; i >= 0; i--)
        {
            if (throwableObjects[i] != null)
            {
                this.inventoryIndex = i;
            }
        }
    }

    // Public mutator to set the index of the current inventory item to throw
    public void setIndex(int index)
    {
        // Indices outside the slots are ignored.
        if (index < throwableObjects.Length && index >= 0)
        {
            this.inventoryIndex = index;
        }
    }
}
