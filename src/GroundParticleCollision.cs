/*
 * Spawns a copy of elementToCreateOnCollisionIntersection at every point where this object's
 * particles hit another object. Each copy keeps the prefab's own rotation and is parented under
 * parentOfTheInstance.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroundParticleCollision : MonoBehaviour
{

    public ParticleSystem pSystem;

    public List<ParticleCollisionEvent> collisionEvents;
    
    public GameObject elementToCreateOnCollisionIntersection;
    public Transform parentOfTheInstance;

    // Start is called before the first frame update
    void Start()
    {
        // Start replaces any pSystem set in the inspector with this object's ParticleSystem. The
        // event list must exist before the first collision callback.
        pSystem = GetComponent<ParticleSystem>();
        collisionEvents = new List<ParticleCollisionEvent>();
    }

    void OnParticleCollision(GameObject other)
    {
        // Count of events copied into the field list.
        var eventCount = pSystem.GetCollisionEvents(other, this.collisionEvents);
 
        for (int i = 0; i < eventCount; i++)
        {
            var intersection = this.collisionEvents[i].intersection;
 
            Object.Instantiate(elementToCreateOnCollisionIntersection, intersection, elementToCreateOnCollisionIntersection.transform.rotation, parentOfTheInstance);
        }
    }
}
