/*
 * Runs a seesaw ride. When the companion reaches a point 1.2 units along world x from the tile, it
 * is seated on pjSit, the ride animation plays back and forth, and afterwards the companion is
 * released and walked off. Update handles detection, the end of the ride and turning AI toward the
 * companion, while Done sets up the ride. EnableAgain rearms detection four seconds after the ride
 * ends.
 */
using System.Collections;
using UnityEngine;

public class TileParkBalance : MonoBehaviour
{
    // Sphere settings
    private Vector3 collisionNode;
    private float collisionRadius = 0.6f;

    private bool isEntering = false;
    private bool isBalancing = false;

    public Transform AI;
    public Transform pjSit;
    private Animation    anim;

    private void Awake()
    {
        anim = GetComponent<Animation>();
    }

    void Update()
    {
        if(isBalancing && anim.isPlaying)
        {
            // In PingPong mode the animation time keeps growing past the clip length, so twice the
            // length is one full swing out and back.
            if(anim["InterParkBalance"].time > anim["InterParkBalance"].length * 2)           
            {
                anim.Stop();
                isBalancing = false;
                CompanionWorldCore.instance.ReleaseParent();
                CompanionWorldCore.instance.m_companionWorldAnimation.Animate("stand");
                // After standing, the companion walks one unit to the tile's right.
                CompanionWorldCore.instance.m_companionWorldAgent.SetAgentDestination(transform.position + transform.right);
                StartCoroutine("EnableAgain");
            }
        }

        if (isEntering)
            return;

        Vector3 nodePosition = transform.position;
        // The offset is along world x, not the tile's own axes, so rotating the tile does not move
        // the detection point.
        nodePosition.x = nodePosition.x + 1.2f;  

        collisionNode = nodePosition;

        Collider[] hitColliders = Physics.OverlapSphere(collisionNode, collisionRadius);
        for (int i = 0; i < hitColliders.Length; i++)
        {
            if (hitColliders[i].CompareTag("COMPANION"))
            {
                Interaction();
                break;
            }
        }

        // AI turns toward the companion at its own height; this runs only while the tile is not in
        // use, because isEntering returns earlier.
        if (CompanionWorldCore.instance != null)
        {
            Vector3 pos = CompanionWorldCore.instance.transform.position;
            pos.y = AI.position.y;
            AI.LookAt(pos);
        }
        
    }

    private void Interaction()
    {
        isEntering = true;
        Done();
        HintSystemManager.instance.Enable(false);
    }

    private void Done()
    {
        isBalancing = true;

        // The companion is parented to the seat with zero local offset and rotation, and its agent
        // is turned off so that it moves with the animation.
        CompanionWorldCore.instance.SetParentOptions(pjSit, Vector3.zero, Quaternion.identity);
        CompanionWorldCore.instance.m_companionWorldAgent.DisableAgent();
        CompanionWorldCore.instance.LookAtAxis(AI.position);
        CompanionWorldCore.instance.m_companionWorldAnimation.Animate("sit");
        anim.wrapMode = WrapMode.PingPong;
        anim.Play();
    }

    private IEnumerator EnableAgain()
    {
        yield return new WaitForSeconds(4);
        isEntering = false;
        HintSystemManager.instance.Enable(true);
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawSphere(collisionNode, collisionRadius);
    }
}
