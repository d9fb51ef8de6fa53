using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs the coding world: builds the level's board, and judges each run of the child's sequence. A run that
/// ends on the portal is a success (PortalReached) and moves on to the next level, or completes the game after
/// the last one; a run that walks all its actions without reaching the portal is a wrong sequence.
/// </summary>
public class CodingManager : MonoBehaviour
{
    public static CodingManager instance;

    public bool debugMode;
    public CodingWorldCreator worldCreator;
    public CodingSequenceControl sequenceControl;
    public CodingPlayer[] players;
    public AudioClip teleporter;

    public Action successSequenceEvent;
    public Action wrongSequenceEvent;
    public Action levelsCompletedEvent;

    public int coinsAcquired;
    public int lvlRunningErrors;
    public int currentLevel;

    bool success;

    /// <summary>
    /// CodingSequenceControl reads this once a run has walked all its actions; a run that reached the portal
    /// never gets there, so a false here is a wrong sequence, counted for the level.
    /// </summary>
    public bool successfulSequence
    {
        get
        {
            if (!success)
            {
                lvlRunningErrors++;
                if (wrongSequenceEvent != null)
                    wrongSequenceEvent();
            }
            return success;
        }
    }

    void Awake()
    {
        instance = this;
    }

    public void StartGame(int level)
    {
        currentLevel = level;
        lvlRunningErrors = 0;
        success = false;
        StartCoroutine(worldCreator.CreateWorld(level));
    }

    public void PortalReached()
    {
        success = true;
        if (successSequenceEvent != null)
            successSequenceEvent();
        StartCoroutine(NextLevel());
    }

    IEnumerator NextLevel()
    {
        sequenceControl.StopRunningSequence();
        yield return StartCoroutine(worldCreator.DestroyWorld());
        if (currentLevel + 1 < worldCreator.levels.Length)
        {
            sequenceControl.CleanSequence();
            StartGame(currentLevel + 1);
        }
        else if (levelsCompletedEvent != null)
        {
            levelsCompletedEvent();
        }
    }

    public IEnumerator CoinPicked(GameObject coin)
    {
        coinsAcquired++;
        yield return StartCoroutine(coin.transform.ScaleAnim(Vector3.zero, 0.25f, LERP_TYPE.EASE_IN));
        Destroy(coin);
    }
}
