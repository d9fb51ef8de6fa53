/*
 * When any collider enters this trigger, adds the companion and its body rotations to the football
 * players and turns it to look at the ball, then removes it again on exit.
 */
using UnityEngine;

public class PlayFootballArea : MonoBehaviour
{
    BoxCollider boxCollider;
    GameObject companion;
    CompanionBehavior companionScr;
    public FootballPlayers footballPlayers;

    void Start()
    {
        boxCollider = GetComponent<BoxCollider>();

        companion = WorldManager.instance.GetCompanion();
        companionScr = companion.GetComponent<CompanionBehavior>();
    }



    private void OnTriggerEnter(Collider other)
    {
        footballPlayers.AddPlayer(companion.transform, companionScr.bodyRotations.GetAll());
        companionScr.LookTo(footballPlayers.ball);
    }

    private void OnTriggerExit(Collider other)
    {
        footballPlayers.RemovePlayer(companion.transform);
        
        // On exit, also disables each body rotation and clears its target.
        foreach(var r in companionScr.bodyRotations.GetAll())
        {
            r.enabled = false;
            r.target = null; 
        }
    }
}
