/*
 * Editor-creatable asset holding PetItem lists for dogs, cats and all pets.
 */
using System.Collections.Generic;
using UnityEngine;
[CreateAssetMenu]
public class PetCatalog : ScriptableObject
{
    public List<PetItem> itemsDog = new List<PetItem>();
    public List<PetItem> itemsCat = new List<PetItem>();
    public List<PetItem> itemsAll = new List<PetItem>();
}
