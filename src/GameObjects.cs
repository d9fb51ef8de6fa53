/*
 * Serializable holder for a single GameObject array, so Unity can serialize the array as one
 * nested field.
 */
using UnityEngine;

[System.Serializable]
public class GameObjects
{
    public GameObject[] gameObjects;
}
