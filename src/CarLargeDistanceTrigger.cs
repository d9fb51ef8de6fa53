/*
 * Passes this object's trigger enters and exits on to the linked car script's large-distance
 * handlers.
 */
using UnityEngine;

public class CarLargeDistanceTrigger : MonoBehaviour {
    public CarInTheCity carScr;

    private void OnTriggerEnter(Collider other) {
        carScr.HandleLargeDistanceTriggerEnter(other);
    }

    private void OnTriggerExit(Collider other) {
        carScr.HandleLargeDistanceTriggerExit(other);
    }

    /// <summary>
    /// A solid contact counts as an enter and passes on the collider that was touched.
    /// </summary>
    private void OnCollisionEnter(Collision collision) {
        carScr.HandleLargeDistanceTriggerEnter(collision.collider);
    }
}
