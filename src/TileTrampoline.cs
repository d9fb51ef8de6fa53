/*
 * Bounces the companion three times and then throws it forward. When the companion enters a
 * 1.3-unit sphere, Interaction walks it to a point half a unit above the tile. Done and Jump then
 * drive the tween component until jumpCount passes 2. EnableAgain waits two seconds before the
 * tile can detect again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TileTrampoline : MonoBehaviour
{
    #region VARIABLES

    private float collisionRadius = 1.3f;
    private Vector3 collisionNode;

    private bool isEntering;
    private bool isJumping;

    /// <summary>
    /// Counts bounces in place; it is reset to 0 only in EnableAgain.
    /// </summary>
    private int jumpCount;


    // SOUNDS
    private AudioSource audioSource;
    private AudioClip audioTouch;

    // position
    private Vector3 tpos;
    #endregion

    #region CONSTRUCTOR
    void Awake()
    {
        // Load & Set initial audios
        this.audioSource = GetComponent<AudioSource>();
        this.audioTouch = Resources.Load<AudioClip>("World/Sounds/effect_boing_1");
    }

    void Start()
    {
        collisionNode = this.transform.position;
        tpos = this.transform.position;
        tpos.y += 0.5f;
    }
    #endregion

    #region UPDATE
    void Update()
    {
        // While jumping, the companion keeps turning toward the touch point and detection is
        // skipped.
        if (isJumping)
        {
            // follow user
            CompanionWorldCore.instance.LookAtAxis(CompanionWorldCore.instance.m_companionWorldInput.touchPosition);

            return;
        }

        if (isEntering)
            return;

        Collider[] hitColliders = Physics.OverlapSphere(collisionNode, collisionRadius);
        int i = 0;
        while (i < hitColliders.Length)
        {
            if (hitColliders[i].CompareTag("COMPANION"))
            {

				if ( !isEntering)
					Interaction ();
				else
					Jump();
				
				return;
            }
            i++;
        }
        return;
    }
    #endregion

    #region INTERACTION
    void Interaction()
    {
        DataManager.instance.LogEvent(
            "child",
            "tile_used",
            "tile_trampoline",
            1
        );

        isEntering = true;
        // This GameObject is passed to the agent with the target point.
        CompanionWorldCore.instance.m_companionWorldAgent.SetAgentDestination(tpos, this.gameObject);
        HintSystemManager.instance.Enable(false);
    }

    void Done()
    {
        Jump();
    }

    void Jump()
    {
        isJumping = true;

        audioSource.PlayOneShot(audioTouch);
        // Trace: calls with jumpCount 0, 1 and 2 bounce in place and raise it to 3; the next call
        // sees 3 > 2, throws the companion two units ahead along this tile's forward and stops
        // jumping.
        if (jumpCount > 2)
        {
            isJumping = false;
            CompanionWorldCore.instance.m_companionWorldTweens.Parabola(tpos + (this.transform.forward * 2), 2);
            StartCoroutine("EnableAgain");
        }
        else
        {
            CompanionWorldCore.instance.m_companionWorldAnimation.Animate("celebrate");
            // Unlike the final throw, this bounce hands the tween this GameObject.
            CompanionWorldCore.instance.m_companionWorldTweens.Parabola(tpos, 2, this.gameObject);
            jumpCount++;
        }
    }

    IEnumerator EnableAgain()
    {
        jumpCount = 0;

        yield return new WaitForSeconds(2f);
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
