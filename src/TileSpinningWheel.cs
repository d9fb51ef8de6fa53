/*
 * Sends the companion for a ride when it comes near the wheel. Update polls a sphere for a
 * COMPANION collider; Interaction logs the use, sends the agent to a random holder and blocks
 * further polling. Done seats the companion on that holder and spins the wheel. iTween then calls
 * Complete, which frees the companion and starts EnableAgain to reopen detection.
 */
using System.Collections;
using UnityEngine;

public class TileSpinningWheel : MonoBehaviour
{
    public Transform[] holders;
    
    private Vector3 collisionNode;
    /// <summary>
    /// Detection reaches 2 units from collisionNode.
    /// </summary>
    private float collisionRadius = 2f;
    private bool isEntering;
    private bool isRotating;
    private Transform holderSelected;
    private AudioSource audioSource;
    private AudioClip audioTouch;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    void Start()
    {
        // Captured once, so the sphere stays put if the wheel later moves.
        collisionNode = transform.position;
    }

    void Update()
    {
        // Stays true from Interaction until EnableAgain finishes, so one ride runs at a time.
        if(isEntering){ return; }

        Collider[] colliders = Physics.OverlapSphere(collisionNode, collisionRadius);
        for (int i = 0; i < colliders.Length; i++)
        {
            if(colliders[i].CompareTag("COMPANION"))
            {
                Interaction();
                break;
            }
        }
    }

    void Interaction()
    {
        DataManager.instance.LogEvent("child", "tile_used", "tile_spinning_wheel", 1);
        holderSelected = holders[Random.Range(0,holders.Length)];
        CompanionWorldCore.instance.m_companionWorldAgent.SetAgentDestination(holderSelected.position, gameObject, 0);
        isEntering = true;
        HintSystemManager.instance.Enable(false);
    }

    void Done()
    {
        CompanionWorldCore.instance.SetParentOptions(holderSelected,new Vector3(0f,0f,-0.2f), holderSelected.rotation);

        CompanionWorldCore.instance.m_companionWorldAgent.DisableAgent();
        CompanionWorldCore.instance.m_companionWorldAnimation.Animate("sit", false);

        // RotateBy counts whole turns, so 3 is three full spins over 5 seconds. Complete is
        // invoked by name when it ends.
        iTween.RotateBy(gameObject, iTween.Hash("time",5, "y", 3f, "easetype", "easeInOutSine", "looptype", iTween.LoopType.none, "oncomplete", "Complete"));
        isRotating = true;
    }

    void Complete()
    {
        isRotating = false;

        CompanionWorldCore.instance.ReleaseParent();
        CompanionWorldCore.instance.m_companionWorldAnimation.Animate("stand", false);
        StartCoroutine("EnableAgain");
    }
    
    IEnumerator EnableAgain()
    {
        CompanionWorldCore.instance.m_companionWorldStatuses.Stun(3f);
        
        yield return new WaitForSeconds(3f);

        CompanionWorldCore.instance.m_companionWorldAgent.SetAgentDestination(transform.position);

        // Detection reopens 7 seconds after Complete: 3 stunned, then 4 walking back.
        yield return new WaitForSeconds(4f);

        isEntering = false;
        HintSystemManager.instance.Enable(true);
    }

    void OnDrawGizmos() 
    {
        Gizmos.DrawSphere(collisionNode,collisionRadius);
    }
}
