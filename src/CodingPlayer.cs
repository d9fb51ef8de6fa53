/*
 * Serializable pair linking a player object to its prize object.
 */
using UnityEngine;

[System.Serializable]
public class CodingPlayer {

	public GameObject player;
	public GameObject prize;

}
