/*
 * Shows a balloon icon over a pet that turns to face the main camera every frame. Other scripts
 * reach it through the static instance and call ShowHint, optionally with a new icon texture, or
 * HideHint. The balloon starts hidden. ShowHint fades both balloon and icon to alpha 100 of 255
 * when the camera is within 1.5 units.
 */
using UnityEngine;

public class PetHint : MonoBehaviour
{
    public static PetHint instance;

    public Transform balloonParent;
    public Transform balloonChild;
    public MeshRenderer balloonIcon;

    MeshRenderer balloonChildMesh;
    Vector3 camPos;

    private void Awake()
    {
        instance = this;
        balloonChildMesh = balloonChild.GetComponent<MeshRenderer>();
    }

    void Start()
    {        
        // The child sits 1 unit above the parent and is turned 180° about Y, relative to the
        // parent that LookAt aims at the camera.
        balloonChild.localPosition = new Vector3(0, 1, 0);
        balloonChild.localRotation = Quaternion.Euler(0, 180, 0);

        HideHint();
    }

    void Update()
    {
        // With no main camera, the balloon aims at the world origin.
        camPos = Camera.main == null ? Vector3.zero : Camera.main.transform.position;
        balloonParent.LookAt(camPos);
    }

    /// <summary>
    /// Uses camPos from the latest Update, so before the first Update it measures from the origin.
    /// </summary>
    private bool IsTooNearToCam()
    {
        if (Vector3.Distance(camPos,balloonParent.transform.position) <=1.5f)
        {
            return true;
        }
        return false;
    }

    public void HideHint()
    {
        balloonParent.gameObject.SetActive(false);
    }

    public void ShowHint(Texture tex = null)
    {        
        if (IsTooNearToCam())
        {
            balloonChildMesh.material.color= new Color32(255, 255, 255, 100);
            balloonIcon.material.color = new Color32(255, 255, 255, 100);
        }
        else
        {
            balloonChildMesh.material.color = new Color32(255, 255, 255, 255);
            balloonIcon.material.color = new Color32(255, 255, 255, 255);
        }

        if (tex!=null)
        {
            balloonIcon.material.mainTexture = tex;
        }

        if (balloonParent.gameObject.activeInHierarchy==false)
        {
            balloonParent.gameObject.SetActive(true);
        }
    }
}
