/*
 * Draws the owning player's item bar: a row of inventorySize slot textures centred near the bottom
 * of the screen, each with its item's icon inset, and the selected slot overlaid last so it sits
 * on top. It holds no items itself; drawInventory receives the item array and selected index and
 * must be called during an OnGUI pass.
 */
using UnityEngine;

public class InventoryGUI : Photon.MonoBehaviour
{

    public Vector2 position;
    public Texture2D slotTexture;
    public Texture2D selectedTexture;
    public Font numberFont;

    private GUIStyle invStyle;
    private int innerOffset = 5;
    private int inventorySize = 3;
	// Use this for initialization
	void Start ()
    {
        invStyle = new GUIStyle();
        invStyle.font = numberFont;
        // Computed once from the default size of 3: with a 1920-pixel screen and 64-pixel slots, x
        // = 960 − 96 = 864.
        position.x = Screen.width / 2f - slotTexture.width * inventorySize / 2f;
        position.y = Screen.height - 75;
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void setInventorySize(int newSize)
    {
        inventorySize = newSize;
    }

    // draws inventory with slot size inventorySize

    public void drawInventory(InventoryItem[] inventory, int selectedIndex)
    {
        if (photonView.isMine)
        {
            for (int i = 0; i < inventorySize; i++)
            {
                GUI.DrawTexture(new Rect(position.x + slotTexture.width * i, position.y, slotTexture.width, slotTexture.height), slotTexture);
                // Slots past the end of the array, or holding null, stay empty.
                if (i < inventory.Length && inventory[i] != null)
                {
                    GUI.DrawTexture(new Rect(position.x + slotTexture.width * i + innerOffset, position.y + innerOffset, slotTexture.width - innerOffset, slotTexture.height - innerOffset), inventory[i].icon);
                }
                if (i == selectedIndex)
                {
                    GUI.DrawTexture(new Rect(position.x + selectedTexture.width * i, position.y, selectedTexture.width, selectedTexture.height), selectedTexture);
                }
            }
        }
    }


    public int getInventorySize()
    {
        return inventorySize;
    }
}
