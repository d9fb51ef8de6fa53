/*
 * Component that only stores an id and a card string on its GameObject.
 */
using UnityEngine;


public class UIInfoCloudOption : MonoBehaviour
{
    public string id;
    public string card;
}
