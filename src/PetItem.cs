/*
 * Serializable entry naming a pet item by id, with its ClassPetItem and a float effect.
 */
using UnityEngine;
[System.Serializable]
public class PetItem
{
    public string id;
    public ClassPetItem classPetItem;
    public float effect;
}
