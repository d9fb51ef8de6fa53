/*
 * Runs a tilting tile that carries the companion across when it steps into a detection sphere.
 * Update tracks the sphere's centre and polls it for a collider tagged COMPANION. On a hit,
 * Interaction disables hints and the navigation agent and walks the companion to the tile's
 * anchor. Done parents the companion to the anchor and plays the opposite tilt clip. When that
 * clip stops, Complete releases and re-enables the companion. isEntering blocks new detection from
 * the first hit until four seconds after Complete, and isDown records which clip last played.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TileBalance : MonoBehaviour
{
    public Transform collisionTransform;
    private Vector3 collisionNode;
    private bool isEntering, isMoving;
    float collisionRadius = 0.6f;
    Animation m_anim;
    private void Awake()
    {
        m_anim = GetComponent<Animation>();
    }
    void Start()
    {        
        // The tile starts in its down pose, so the first Done plays the up clip.
        GoDown();
    }

    void Update()
    {
        collisionNode = collisionTransform.position;
        // isMoving is set in Done, so Complete runs once, on the first frame the tilt clip is no
        // longer playing.
        if (isMoving && !m_anim.isPlaying)
        {
            Complete();
        }
        // While a crossing is in progress or cooling down, the sphere is not polled again.
        if (isEntering)
        {
            return;
        }
        // Only the first COMPANION hit matters; the break stops a second Interaction in the same
        // frame.
        Collider[] bodyCollision = Physics.OverlapSphere(collisionNode, collisionRadius);
        foreach (Collider c in bodyCollision)
        {
            if (c.CompareTag("COMPANION"))
            {
                Interaction();
                break;
            }
        }
    }
    bool isDown;
    void Interaction()
    {
        isEntering = true;
        HintSystemManager.instance.Enable(false);
        CompanionWorldCore.instance.m_companionWorldAgent.DisableAgent();
        // The companion walks to the anchor's current position, the same point the detection
        // sphere is centred on.
        CompanionWorldCore.instance.m_companionWorldTweens.MoveTo(collisionTransform.position, "walk", gameObject, false);
    }
    void Done()
    {
        // Yaw of +90 degrees when going up and -90 when going down, so the companion faces the
        // direction of travel on the tile.
        if (isDown)
        {
            CompanionWorldCore.instance.SetParentOptions(collisionTransform, Vector3.zero, Quaternion.Euler(0, 90, 0));
            GoUp();
        } else
        {
            CompanionWorldCore.instance.SetParentOptions(collisionTransform, Vector3.zero, Quaternion.Euler(0, -90, 0));
            GoDown();
        }        
        isMoving = true;
    }
    void Complete()
    {
        isMoving = false;
        CompanionWorldCore.instance.ReleaseParent();
        CompanionWorldCore.instance.m_companionWorldAgent.EnableAgent();
        // Started by name, so it runs as a coroutine on this component.
        StartCoroutine("EnableAgain");
    }
    IEnumerator EnableAgain()
    {
        // The companion is still inside the sphere when Complete runs, and this delay keeps it
        // from triggering another crossing straight away.
        yield return new WaitForSeconds(4);
        isEntering = false;
        HintSystemManager.instance.Enable(true);
    }
    void GoUp()
    {
        
        isDown = false;
        m_anim.clip = m_anim["TileShapeBalance"].clip;
        m_anim.Play();
    }
    void GoDown()
    {
        isDown = true;
        m_anim.clip = m_anim["TileShapeBalanceDown"].clip;
        m_anim.Play();
    }
    void OnDrawGizmos()
    {
        // Drawn at the centre last cached by Update, which is the world origin before the first
        // Update runs.
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(collisionNode, collisionRadius);
    }
}
