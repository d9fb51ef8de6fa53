/*
 * Component holding an item's id, its description and the minAge to maxAge range set in the
 * inspector.
 */
using UnityEngine;

[System.Serializable]
public class Item : MonoBehaviour
{
    public string id;
    public string description;
    public int minAge;
    public int maxAge;
}
