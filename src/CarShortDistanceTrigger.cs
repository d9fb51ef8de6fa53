/*
 * Passes trigger enters on this object on to the linked car script's short-distance handler.
 */
using UnityEngine;

public class CarShortDistanceTrigger : MonoBehaviour {
    public CarInTheCity carScr;

    private void OnTriggerEnter(Collider other) {
        carScr.HandleShortDistanceTriggerEnter(other);
    }
}
