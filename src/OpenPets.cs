/*
 * Serializable list of pets plus the selected pet. The empty constructor sets petSelected to an
 * empty string; the list constructor leaves it null.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OpenPets
{
    public string petSelected;
    public List<OpenPet> pets;

    public OpenPets()
    {
        pets = new List<OpenPet>();
        petSelected = "";
    }
    public OpenPets(List<OpenPet> pets)
    {
        this.pets = pets;
    }
}
