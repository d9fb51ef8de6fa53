/*
 * Launches the companion when it comes within 0.5 units of the tile's starting position.
 * Interaction turns hints off, marks the tile busy and has the companion's tween component fly it
 * in a parabola two units ahead. Done ends the floating state and starts EnableAgain, which stuns
 * the companion and keeps the tile idle for six seconds before detection and hints return.
 * isEntering gates detection and isFloating drives the per-frame animation call.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class TileTornado : MonoBehaviour
{
    #region SCRIPTS

    #endregion

    #region VARIABLES

    public Transform path;
    private float interactionTime = 5;

    private float collisionRadius = 0.5f;
    private Vector3 collisionNode;

    private bool isEntering;
    private bool isFloating;

    // SOUNDS
    private AudioSource audioSource;
    private AudioClip audioTouch;
    #endregion

    #region CONSTRUCTOR
    void Awake()
    {
        // Load & Set initial audios
        this.audioSource = GetComponent<AudioSource>();
        this.audioTouch = Resources.Load<AudioClip>("World/Sounds/effect_sliding_up");
    }

    void Start()
    {
        // Captured once, so the detection sphere stays at this spot even if the tile moves later.
        collisionNode = this.transform.position;
        // Detached from this tile, so the path's nodes keep their world positions independently of
        // it.
        path.SetParent(null);
    }
    #endregion

    #region UPDATE
    void Update()
    {
        // The floating animation is requested every frame while floating, not once.
        if (isFloating)
        {
            // enable animations
            CompanionWorldCore.instance.m_companionWorldAnimation.Animate("floating");
        }

        if (isEntering)
            return;

        Collider[] hitColliders = Physics.OverlapSphere(collisionNode, collisionRadius);
        int i = 0;
        while (i < hitColliders.Length)
        {
            if (hitColliders[i].CompareTag("COMPANION"))
            {
                Interaction();
                return;
            }
            i++;
        }
        return;
    }
    #endregion

    #region INTERACTION
    public void Interaction()
    {
        HintSystemManager.instance.Enable(false);

        isEntering = true;
        isFloating = true;

        // Create List points for iTween
        List<Transform> myPoints = new List<Transform>();
        
        foreach(Transform t in path)
        {
            myPoints.Add(t);
        }

        // create parableic move
        Transform comp = CompanionWorldCore.instance.transform;

        // This GameObject is passed to the tween together with a target two units along the
        // companion's facing.
        CompanionWorldCore.instance.m_companionWorldTweens.Parabola(comp.position + (comp.forward*2), 1, this.gameObject);

        // Play sound
        audioSource.PlayOneShot(audioTouch);
    }
    #endregion

    #region DONE
    public void Done()
    {
        isFloating = false;
        StartCoroutine("EnableAgain");
    }
    
    IEnumerator EnableAgain()
    {
        CompanionWorldCore.instance.m_companionWorldStatuses.Stun(2);
        // Detection stays off for 6 seconds in total, longer than the 2-second stun.
        yield return new WaitForSeconds(6f);
        isEntering = false;
        HintSystemManager.instance.Enable(true);
    }
    #endregion

    #region GIZMOS
    void OnDrawGizmos()
    {
        Gizmos.DrawSphere(collisionNode, collisionRadius);
    }
    #endregion
}
