/*
 * Passes a ball between listed players in an endless coroutine. Each pass picks a random player
 * other than the owner, triggers the owner's kick animation and sound, then animates the ball's
 * position and rotation toward a spot in front of the receiver. The receiver becomes the owner
 * before the ball arrives. AddPlayer and RemovePlayer keep the list in step and hook each player's
 * movementFinished, so the player's RotateTowards scripts aim back at the ball. currentBallOwner
 * must be set before Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FootballPlayers : MonoBehaviour
{
    public List<Transform> players = new List<Transform>();
    public Transform ball;
    public Transform currentBallOwner;
    public AudioSource audioSrc;
    public Vector3 footSpace = new Vector3(0, 0, 0.5f);
    public float traslationDuration = 2f;
    public LERP_TYPE ballMovementType = LERP_TYPE.EASE_OUT;
    IEnumerator ballMovement, ballRotation;

    void Start()
    {
        // The kick clip comes from the asset bundle manager when one exists, otherwise from
        // Resources.
        audioSrc.clip = (ABManager.GetInstance() != null) ? ABManager.GetInstance().GetAsset<AudioClip>("sounds/fx/kick", "kick_1") : Resources.Load<AudioClip>("AssetBundle/Sounds/Sound FX/kick_1");
        StartCoroutine(TranslateBall());
    }

    public IEnumerator TranslateBall()
    {
        while (true)
        {
            var toPlayer = players[Random.Range(0, players.Count)];
            // Redraws on the next frame, so the ball waits while no player other than the owner
            // is listed.
            if (toPlayer == currentBallOwner)
            {
                yield return null;
                continue;
            }
            currentBallOwner.GetComponent<Animator>().SetTrigger("kick_right_foot");
            audioSrc.Play(); //SOund of kick
            yield return new WaitForSeconds(0.2f); //Wait for animation to finish
            // footSpace.z is measured along the receiver's forward and footSpace.x along its
            // right; the default puts the ball 0.5 in front, at the ball's current height.
            var targetPos = toPlayer.position + toPlayer.forward * footSpace.z + toPlayer.right * footSpace.x;
            targetPos.y = ball.position.y;
            var targetLocalRot = ball.localEulerAngles;
            // Subtracting 180 from the x angle gives the ball a half roll about its local x on
            // each pass.
            targetLocalRot.x -= 180;
            var targetRot = Quaternion.Euler(targetLocalRot);
            // Previous animations are stopped so only one coroutine drives the ball at a time.
            if (ballMovement != null)
            {
                StopCoroutine(ballMovement);
            }
            ballMovement = UnityComplements.WorldPositionAnim(ball, targetPos, traslationDuration, ballMovementType);
            StartCoroutine(ballMovement);
            if (ballRotation != null)
            {
                StopCoroutine(ballRotation);
            }
            ballRotation = UnityComplements.LocalRotationAnim(ball, targetRot, traslationDuration, ballMovementType);
            StartCoroutine(ballRotation);
            // With traslationDuration 2, ownership changes 1.5 s after launch, so the next kick
            // can start then and its animations replace the current ones at 1.7 s.
            yield return new WaitForSeconds(traslationDuration - 0.5f); //Wait for the ball to reach the position
            currentBallOwner = toPlayer;
        }
        
    }

    public void AddPlayer(Transform newPlayer, RotateTowards[] rotationScrs)
    {
        if (!players.Contains(newPlayer))
        {
            players.Add(newPlayer);
            var playerMvmt = newPlayer.GetComponent<CharacterMovementSimple>();
            if (playerMvmt != null)
            {
                // Assignment replaces any earlier movementFinished handler on that player.
                playerMvmt.movementFinished = (CharacterMovementSimple chrMvmt) => {
                    SetRotationsToLookBall(rotationScrs);
                };
            }
            SetRotationsToLookBall(rotationScrs);
        }
    }

    public void RemovePlayer(Transform player)
    {
        if (players.Contains(player))
        {
            players.Remove(player);
            var playerMvmt = player.GetComponent<CharacterMovementSimple>();
            if (playerMvmt != null)
            {
                // Clearing the handler stops a removed player from re-aiming its RotateTowards
                // scripts at the ball.
                playerMvmt.movementFinished = null;
            }
        }
    }

    private void SetRotationsToLookBall(RotateTowards[] rotationScrs)
    {
        foreach (RotateTowards scr in rotationScrs)
        {
            scr.target = ball;
            scr.enabled = true;
        }
    }
}
