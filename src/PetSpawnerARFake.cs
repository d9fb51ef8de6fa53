/*
 * Stands in for AR floor detection: the first mouse click places the pet one unit in front of the
 * camera and one unit higher. Before placing it, the floor is moved down and the hints are hidden.
 * After that, clicks are ignored, but the floor is still forced active every frame.
 */
using UnityEngine;

public class PetSpawnerARFake : MonoBehaviour
{
    public Camera cam;
    public UIHandMove handHint;
    public Transform ARFloor;

    private bool petCreated;

    void Start()
    {
        petCreated = false;
    }

    void Update() 
    {
        // The floor is re-enabled every frame, even after the pet is placed.
        if (!ARFloor.gameObject.activeInHierarchy)
        {
            ARFloor.gameObject.SetActive(true);
        }

        if (petCreated)
            return;

        // Only the first click places a pet; petCreated blocks every later click.
        if (Input.GetMouseButtonDown(0))
        {
            ARFloor.position = new Vector3(0, -2f, 0);
            PlacePetInWorld(cam.transform.position + cam.transform.forward, Quaternion.identity);                      
            petCreated = true;
        }
    }

    public void PlacePetInWorld(Vector3 pos, Quaternion rot)
    {
        ViewManager.instance.bannerCompanion.HideMessageNow();
        handHint.HideHand();        
        // The pet is spawned at default values, then moved and rotated here using the transform of
        // PetsManager.petActiveInWorld.
        PetsManager.instance.InstantiatePet("", default(Vector3), default(Quaternion));
        Transform newPetInstance = PetsManager.instance.petActiveInWorld.transform;

        if (newPetInstance != null)
        {
            // Raises the pet one unit above the point in front of the camera.
            pos.y += 1;
            newPetInstance.position = pos;
            newPetInstance.rotation = rot;
        }        
    }   
}
