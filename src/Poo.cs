/*
 * Controls one spawned poo: it turns to face away from the camera each frame and bounces when
 * tapped. Tapping also shows a shovel hint for five seconds. The shovel icon comes from
 * PetPoo.instance, so a PetPoo must exist before Start. Contact with the dragged shovel object
 * reports the cleaning to PetPoo, plays the shared destroy effect and hides the poo.
 */
using UnityEngine;

public class Poo : MonoBehaviour
{
    readonly float animationTime = 0.4f;
    bool invertLook = true;
    public GameObject pooHint;
    float hideDelay = 5;
    Vector3 startSize;
    MeshRenderer pooHintIcon;

    private void Awake()
    {
        // The hint's icon renderer is expected on the first child of its first child.
        pooHintIcon = pooHint.transform.GetChild(0).GetChild(0).GetComponent<MeshRenderer>();
    }

    private void Start()
    {
        startSize = transform.localScale;
        pooHintIcon.material.mainTexture = PetPoo.instance.shovelIcon;
        HideHint();        
    }


    // Update is called once per frame
    void Update()
    {
        // Looking at the point mirrored through the poo from the camera turns its forward axis
        // away from the camera.
        if (invertLook)
            transform.LookAt((2 * transform.position) - Camera.main.transform.position);
        else
            transform.LookAt(Camera.main.transform.position);
    }

    private void OnMouseDown()
    {
        ShowHint();
        // Shrinks to half size, then iTween calls RestoreSize by name, which bounces back to the
        // starting scale over twice the time.
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * .5f, "time", animationTime, "easetype", "easeInOutSine", "oncomplete", "RestoreSize"));
    }

    void RestoreSize()
    {        
        iTween.ScaleTo(gameObject, iTween.Hash("scale", startSize, "time", animationTime * 2, "easetype", "easeOutBounce"));  
    }

    void OnTriggerEnter(Collider other)
    {
        // Matches the name PetObjectItem gives a dragged item whose reference name is
        // "pet_all_shovel".
        if (other.name.Equals("pet_all_shovel_drag"))
        {            
            PetsManager.instance.petPoo.CleanPoo();            
            PetsManager.instance.fxItemDestroy.transform.position = transform.position;
            PetsManager.instance.fxItemDestroy.Play();
            gameObject.SetActive(false);            
        }
    }

    public void HideHint()
    {
        pooHint.SetActive(false);
    }

    public void ShowHint()
    {
        pooHint.SetActive(true);
        // Each tap schedules another HideHint, so several quick taps leave several pending hides.
        Invoke("HideHint", hideDelay);
    }
}
