/*
 * A serializable pair of an item identifier and its icon sprite, editable in the Inspector.
 */
using UnityEngine.UI;

[System.Serializable]
public class ItemPetBar
{
    public string idItem;
    public UnityEngine.Sprite imgIcon;
}
