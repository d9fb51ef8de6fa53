/*
 * Serializable inventory entry: an item id and the quantity held.
 */
using UnityEngine;

[System.Serializable]
public class InventoryItem
{
    public string id;
    public int quantity;
}
