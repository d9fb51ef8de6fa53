/*
 * Drives the help sequences that start when this character's trigger touches a wheelchair
 * companion node, a grandpa companion node or a pet. For the two companions it raises
 * contactTriggered and, if a handler is attached, waits for ContinueToHelp. It then builds a node
 * path with GetNodes, walks it through CharacterMovementSimple, and on onSequenceFinished runs a
 * half-second placement coroutine that aligns this character and parents the companion to it. For
 * the pet it only makes the dog follow this transform and registers it with PetMasterController.
 * One flag per kind blocks a repeated contact from restarting a sequence, and nothing in this
 * class clears these flags.
 */
using System;
using System.Collections;
using UnityEngine;

public class CompanionContactTriggers : MonoBehaviour
{
    private bool helpingCompanionOnWheelchair;
    private CompanionOnWheelchair companionOnWheelchair;

    private bool helpingGrandPa;
    private CompanionGrandPa grandPa;
    
    private CharacterMovementSimple companionMvmt;
    private Transform t;
    private Rigidbody rb;

    private bool helpingDog;
    private DogMovement dogCtrl;

    private const int WHEELCHAIR_NODE_INDEX = 0;
    public Animator animtr;
    /// <summary>
    /// Shared by both companion sequences and never set back to false in this class, so after the
    /// first ContinueToHelp every later wait passes at once.
    /// </summary>
    bool continueHelpAnimation = false;
    public Action contactTriggered;

    public void ContinueToHelp()
    {
        continueHelpAnimation = true;
    }

    private void Start()
    {
        t = transform;
        companionMvmt = GetComponent<CharacterMovementSimple>();
        rb = GetComponent<Rigidbody>();
    }

    private void OnTriggerEnter(Collider other)
    {
        // Each tag is checked on its own, so a collider with a matching tag starts its sequence
        // even if another sequence is running.
        if (other.tag.Equals("CompanionWheelchair") && !helpingCompanionOnWheelchair)
        {
            StartCoroutine(HelpCompanionOnWheelchair(other.gameObject));
        }

        if (other.tag.Equals("CompanionGrandPa") && !helpingGrandPa)
        {
            StartCoroutine(HelpGrandPa(other.gameObject));
        }

        if (other.tag.Equals("PetObject") && !helpingDog)
        {
            HelpDog(other.gameObject);
        }
    }

    public IEnumerator HelpCompanionOnWheelchair(GameObject companionOnWheelchairNodeGO)
    {
        helpingCompanionOnWheelchair = true;
        if (contactTriggered != null)
        {
            contactTriggered();
        }
        else
        {
            Debug.Log("Trigger event on contact is null");
        }
        // With no handler attached nobody can be expected to call ContinueToHelp, so the wait is
        // skipped rather than blocking forever.
        if (contactTriggered != null)
        {
            yield return new WaitWhile(() => continueHelpAnimation == false);
        }
        companionOnWheelchair = companionOnWheelchairNodeGO.GetComponentInParent<CompanionOnWheelchair>();
        companionOnWheelchair.SetIdle();
        var nodeScr = companionOnWheelchairNodeGO.GetComponent<GameobjectNode>();
        // Both companion sequences walk from the touched node to node 0 of that companion's node
        // array.
        Transform[] nodesToBack = GetNodes(companionOnWheelchair.helpingPathNodes, nodeScr.nodeIndex, WHEELCHAIR_NODE_INDEX);
        
        // The last path entry is the goal node, which the placement coroutine uses for the final
        // position.
        companionMvmt.onSequenceFinished = () =>
        {
            StartCoroutine(HelpCompanionOnWheelchairPlaced(nodesToBack[nodesToBack.Length - 1]));
        };
        companionMvmt.WalkThroughPath(nodesToBack);
    }

    public IEnumerator HelpGrandPa(GameObject grandPaNodeGO)
    {
        helpingGrandPa = true;
        if (contactTriggered != null)
        {
            contactTriggered();
        }
        else
        {
            Debug.Log("Trigger event on contact is null");
        }
        if (contactTriggered != null)
        {
            yield return new WaitWhile(() => continueHelpAnimation == false);
        }
        grandPa = grandPaNodeGO.GetComponentInParent<CompanionGrandPa>();
        var nodeScr = grandPaNodeGO.GetComponent<GameobjectNode>();
        Transform[] nodesToPos = GetNodes(grandPa.helpingPathNodes, nodeScr.nodeIndex, WHEELCHAIR_NODE_INDEX);
        companionMvmt.onSequenceFinished = () =>
        {
            StartCoroutine(HelpGrandPaPlaced(nodesToPos[nodesToPos.Length - 1]));
        };
        companionMvmt.WalkThroughPath(nodesToPos);
    }

    public void HelpDog(GameObject dogNodeGO)
    {
        helpingDog = true;
        dogCtrl = dogNodeGO.GetComponentInParent<DogMovement>();
        var nodeScr = dogNodeGO.GetComponent<GameobjectNode>();
        
        dogCtrl.FollowHelper(t, 1.2f);
        GetComponent<PetMasterController>().SetPetTarget(dogCtrl.transform);
    }

    private Transform[] GetNodes(GameobjectNode[] nodes, int from, int to)
    {
        var nodesToMove = new System.Collections.Generic.List<Transform>();
        int thisIndex = from;
        while (thisIndex != to)
        {
            if (from < nodes.Length / 2)
            {
                thisIndex = nodes[thisIndex].leftNode.nodeIndex;
            }
            else
            {
                thisIndex = nodes[thisIndex].rightNode.nodeIndex;
            }
            nodesToMove.Add(nodes[thisIndex].transform);
        }
        nodesToMove.Add(nodes[to].transform);
        return nodesToMove.ToArray();
    }

    private IEnumerator HelpCompanionOnWheelchairPlaced(Transform wheelchairBack)
    {
        float interpolator = 0f;
        float duration = 0.5f;
        while (interpolator < 1f)
        {
            // interpolator grows by deltaTime / 0.5, so the loop takes about half a second; at 60
            // fps each frame adds about 0.033.
            interpolator += Time.deltaTime / duration;
            var direction = companionOnWheelchair.transform.position - t.position;
            direction.y = 0;
            var wheelchairBackRot = Quaternion.LookRotation(direction);
            t.rotation = Quaternion.Slerp(t.rotation, wheelchairBackRot, interpolator);
            // Lerps from the current position each frame, so the move closes in faster than
            // linearly and reaches the goal exactly once interpolator reaches 1; height is kept.
            var posToReach = Vector3.Lerp(t.position, new Vector3(wheelchairBack.position.x, t.position.y, wheelchairBack.position.z), interpolator);
            rb.MovePosition(posToReach);
            yield return null;
        }
        // The wheelchair is parented first so SetKinematic stores its local pose relative to this
        // character.
        companionOnWheelchair.transform.SetParent(transform);
        companionOnWheelchair.SetKinematic(companionMvmt);
        animtr.SetBool("wheelchair_assistant", true);
    }

    private IEnumerator HelpGrandPaPlaced(Transform grandPaLeftPos)
    {
        float interpolator = 0f;
        float duration = 0.5f;
        while (interpolator < 1f)
        {
            interpolator += Time.deltaTime / duration;
            var direction = grandPaLeftPos.transform.position - t.position;
            direction.y = 0;
            // Unlike the wheelchair case, this matches the grandpa's own facing instead of looking
            // toward him.
            t.rotation = Quaternion.Slerp(t.rotation, grandPa.transform.rotation, interpolator);
            var posToReach = Vector3.Lerp(t.position, new Vector3(grandPaLeftPos.position.x, t.position.y, grandPaLeftPos.position.z), interpolator);
            rb.MovePosition(posToReach);
            yield return null;
        }
        grandPa.transform.SetParent(transform);
        grandPa.SetKinematic();
        // This transform moves 0.25 along its local x, while the child "Companion 2" and the
        // grandpa are each moved -0.25 along their own local x.
        t.Translate(new Vector3(0.25f, 0f, 0f));
        t.Find("Companion 2").Translate(new Vector3(-0.25f, 0f, 0f));
        grandPa.transform.Translate(new Vector3(-0.25f, 0f, 0f));
        companionMvmt.transform.Find("GrandPaCollider").gameObject.SetActive(true);
        animtr.SetBool("hand_assistant", true);
        Debug.Log("Hand Assistant mode");
        grandPa.SetNormalEyes();
        grandPa.AcceptHelp(companionMvmt);
        companionMvmt.SetSpeed(0.25f, 2.5f);
    }
    
}
