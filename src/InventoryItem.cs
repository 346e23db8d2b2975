/*
 * Describes one inventory entry. initItem loads the icon from Resources at InventoryIcons/ plus
 * the item name, so Inventory's "Book" loads InventoryIcons/Book.
 */
using System;
using UnityEngine;

public class InventoryItem : ScriptableObject
{
    public string itemName;
    public string prefabName;
    public Texture2D icon;

    public void initItem(String name, string prefabPath)
    {
        itemName = name;
        prefabName = prefabPath;
        icon = Resources.Load<Texture2D>("InventoryIcons/" + itemName);
    }

}
