/*
 * Launches the companion in an arc when it steps onto the tile. Update polls a 0.1-unit sphere for
 * a COMPANION collider. Interaction logs the use and plays the press animation, then either walks
 * the agent onto the tile or calls Done directly when the agent is off. Done starts DoJump, which
 * jumps in place for freeJump tiles and toward a target offset otherwise. The tile rearms one
 * second after the jump starts, or three seconds for a free jump, and isEntering blocks new
 * detections for that whole span.
 */
using System.Collections;
using UnityEngine;

public class TileJumper : MonoBehaviour
{
    /// SERIALIZABLE DATA
    [Header("Animation Settings")]
    public float animationSpeedSync = 0.3f;
    [Header("Jump Settings")]
    public Vector3 jumpTarget;
    public bool freeJump;
    /// SERIALIZABLE DATA

    private Animation    anim;
    private BoxCollider  meshCollider;

    private bool isEntering = false;

    void Awake()
    {
        // Animation and collider are read from the first child, so that child must exist with both
        // components.
        anim = transform.GetChild(0).GetComponent<Animation>();
        meshCollider = transform.GetChild(0).GetComponent<BoxCollider>();
    }

    void Start()
    {
        // Lowers the landing point once, at Start.
        jumpTarget.y -= 0.4f;        
    }

    void Update()
    {
        if(isEntering)
            return;

        Collider[] hitColliders = Physics.OverlapSphere(transform.position, .1f);
        for (int i = 0; i < hitColliders.Length; i++)
        {
            if (hitColliders[i].CompareTag("COMPANION"))
            {
                Interaction();
                break;
            }
        }

        return;
    }

    public void Interaction()
    {
        DataManager.instance.LogEvent("child", "tile_used", "tile_jumper", 1);

        isEntering = true;
        anim.Play("land_effector_jumper_press");

        if (CompanionWorldCore.instance.m_companionWorldAgent.AgentEnabled())
            CompanionWorldCore.instance.m_companionWorldAgent.SetAgentDestination(transform.position, gameObject, 0);
        else        
            Done();
    }

    public void Done()
    {
        StartCoroutine("DoJump");
    }

    private IEnumerator DoJump()
    {      
        HandlerResources.instance.PlayEffect(EFFECT.Jumper);

        // The collider stays off during the jump and is turned back on at the end of DoJump.
        meshCollider.enabled = false;
        CompanionWorldCore.instance.m_fallInPool = false;

        if (freeJump)
        {
            anim.Play("land_effector_jumper_pressed");

            CompanionWorldCore.instance.m_companionWorldTweens.Parabola(transform.position, 2.5f, null);
            yield return new WaitForSeconds(2);
            anim.Play("land_effector_jumper_press");
        }
        else
        {
            // The landing point is one unit ahead plus jumpTarget. For example, at (0,0,0) facing
            // +z with jumpTarget (0,0,3), which Start lowers to (0,-0.4,3), the target is
            // (0,-0.4,4).
            CompanionWorldCore.instance.m_companionWorldTweens.Parabola(transform.position + transform.forward + jumpTarget, 2.5f, null);
        }

        yield return new WaitForSeconds(1f);
        isEntering = false;
        meshCollider.enabled = true;
    }

    private void OnDrawGizmos()
    {
        // Previews the jump arc with its apex 3 units above the midpoint; in play mode it uses the
        // already lowered jumpTarget.
        if (freeJump) return;

        var A = transform.position;
        var B = transform.position + transform.forward  + jumpTarget;
        var apex = Vector3.Lerp(A, B, .5f);
        apex.y += 3;
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(A, apex);
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(apex, 0.2f);
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(apex, B);  
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(B, 0.5f);
    }
}
