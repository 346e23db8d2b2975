/*
 * Draws a vertical column of passive items near the right edge, starting 100 pixels below
 * mid-screen; other code adds and removes entries through Add and Delete.
 */
using UnityEngine;
using System.Collections.Generic;

public class PassiveInventoryGUI : MonoBehaviour
{
    public Vector2 position;
    public Texture2D slotTexture;
    public Font inputFont;
    private GUIStyle invStyle;
    public List<InventoryItem> passiveItems;
    private int innerOffset = 5;
    // Use this for initialization
    void Start()
    {
        // Start replaces any list set in the Inspector with an empty one.
        passiveItems = new List<InventoryItem>();
        invStyle = new GUIStyle();
        invStyle.font = inputFont;
        position.x = Screen.width - 75;
        position.y = Screen.height/2f + 100;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Add(InventoryItem passiveItem)
    { 

            passiveItems.Add(passiveItem);
    
    }
    public void Delete(InventoryItem item)
    {

        // List.Remove drops only the first matching entry and does nothing if the item is absent.
        passiveItems.Remove(item);
        Debug.Log("Key removed from Inventory GUI");
    }

    void OnGUI()
    {

        for (int i = 0; i < passiveItems.Count; i++)
        {
           
            GUI.DrawTexture(new Rect(position.x, position.y + i*slotTexture.height, slotTexture.width, slotTexture.height), slotTexture);
            if (passiveItems[i] != null)
            {
                    // The icon is drawn at its own pixel size, not fitted to the slot; a null
                    // entry leaves an empty slot.
                    GUI.DrawTexture(new Rect(position.x + innerOffset, position.y + i*slotTexture.height + innerOffset
                     , passiveItems[i].icon.width, passiveItems[i].icon.height), passiveItems[i].icon);
            }
        }
    	    
    }
}
