/*
 * Lets the companion float above a tile and then hop to wherever the player touches next. Update
 * polls a 0.4-unit sphere for a COMPANION collider, and Interaction hides hints and sends the
 * agent to the tile. Done starts floating and seeds touchPosition with the tile position. The
 * first touch elsewhere then ends floating with a parabola toward the touched point, and
 * EnableAgain rearms the tile two seconds later.
 */
using System.Collections;
using UnityEngine;

public class TileFloater : MonoBehaviour
{
    private bool isEntering = false;
    private bool isFloating = false;

    void Update()
    {
        if(isFloating)
        {
            Vector3 pos = CompanionWorldCore.instance.m_companionWorldInput.touchPosition;  
            // Done set touchPosition to the tile position, so any different value means a new
            // touch.
            if(pos != transform.position)
            {
                isFloating = false;
                // Aims half a unit above the touched point.
                CompanionWorldCore.instance.m_companionWorldTweens.Parabola(pos + Vector3.up / 2, 1, null);
                StartCoroutine("EnableAgain");
            }
            return;
        }
        if (isEntering)
            return;            

        Collider[] hitColliders = Physics.OverlapSphere(transform.position, .4f);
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
        isEntering = true;

        HintSystemManager.instance.Enable(false);
        CompanionWorldCore.instance.m_companionWorldAgent.SetAgentDestination(transform.position, gameObject);
    }

    public void Done()
    {
        isFloating = true;
        CompanionWorldCore.instance.m_companionWorldInput.touchPosition = transform.position;                    
        CompanionWorldCore.instance.m_companionWorldTweens.LevitateTo(transform.position +  Vector3.up * 2);
    }

    private IEnumerator EnableAgain()
    {
        yield return new WaitForSeconds(2);
        isEntering = false;
        isFloating = false;
        HintSystemManager.instance.Enable(true);
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawSphere(transform.position, 0.4f);
    }
}
