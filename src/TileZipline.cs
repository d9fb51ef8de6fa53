/*
 * Sends the companion down a two-stage zipline. Update waits for WorldManager to report the world
 * created, runs Init once, then checks a 0.5-unit sphere at the first path point. Interaction
 * moves the companion along points with iTween for 8 seconds. Done then slides it to the base for
 * 10 seconds while the dome rides on it, and DoneTrip restores its rotation and navigation agent.
 * Both stages are timed with Invoke, so each delay must match its tween time; between trips the
 * dome drifts back to where it started.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TileZipline : MonoBehaviour
{
    #region VARIABLES
    [Header("Settings")]

    public Transform[] points;
    public Transform dome;

    public AudioClip companionSoundClip1;
    public AudioClip companionSoundClip2;

    private AudioSource audioSource;
    private Transform baseTransform;
    private LineRenderer[] lines;
    /// <summary>
    /// The dome's world position when Init ran, used as its return target between trips.
    /// </summary>
    private Vector3 domeInitialPosition;

    private float collisionRadius = 0.5f;
    private Vector3 collisionNode;
    private bool isEntering;
    private bool isSliding;
    private bool worldLoaded;
    #endregion

    #region UPDATE
    void Update()
    {
        // Init
        if (WorldManager.instance.worldCreated && !worldLoaded)
        {
            Init();
            worldLoaded = true;
        }

        if (!worldLoaded)
            return;

        // Dome return speed of 10 units per second, scaled by frame time.
        float turn = Time.deltaTime * 10f;

        if (isSliding)
        {
            // enable animations
            CompanionWorldCore.instance.m_companionWorldAnimation.Animate("celebrate");

            // go down walking
            dome.SetParent(CompanionWorldCore.instance.transform);
        }
        else
        {
            // go up forcing
            dome.SetParent(null);
            dome.position = Vector3.MoveTowards(dome.position, domeInitialPosition, turn);
        }

        if (isEntering)
            return;

        // Detection follows the first path point each frame.
        collisionNode = points[0].transform.position;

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

    #region INIT
    void Init()
    {
        GameObject bas = GameObject.FindGameObjectWithTag("ZiplineBase");
        audioSource = GetComponent<AudioSource>();
        audioSource.clip = companionSoundClip1;
        if (bas == null)
            Debug.LogError("ERROR no se encontró la base de tileZIpLine... Verifique el Tag");

        baseTransform = bas.transform;
        domeInitialPosition = dome.position;

        // Create static pole
        foreach (Transform t in this.transform)
        {
            // Only the first child named lines is used; break ends the search.
            if (t.name == "lines")
            {
                int i = 0;
                // One x offset per line, so the lines child is expected to hold two LineRenderers;
                // each runs from 0.9 below the dome to 0.7 below the base, shifted by -0.2 or 0.2
                // on x.
                float[] pos = { -0.2f, 0.2f };
                foreach (Transform l in t)
                {
                    LineRenderer lr = l.GetComponent<LineRenderer>();
                    // World space, so the endpoints computed below are not moved by this tile's
                    // transform.
                    lr.useWorldSpace = true;

                    Vector3 ori = dome.position;
                    ori.y -= 0.9f;
                    ori.x += pos[i];

                    Vector3 des = baseTransform.position;
                    des.y -= 0.7f;
                    des.x += pos[i];


                    lr.SetPosition(0, ori);
                    lr.SetPosition(1, des);


                    i++;
                }
                break;
            }
        }
    }
    #endregion

    #region INTERACTION
    public void Interaction()
    {
        HintSystemManager.instance.Enable(false);

        DataManager.instance.LogEvent(
            "child",
            "tile_used",
            "tile_zipline",
            1
        );

        Hashtable arg = iTween.Hash(
                                "path", points,
                                "time", 8,
                                "orienttopath", true,
                                "axis", "y",
                                "looktime", 0.5,
                                "easetype", "linear"
                                );
        CompanionWorldCore.instance.m_companionWorldAgent.DisableAgent();
        iTween.MoveTo(CompanionWorldCore.instance.gameObject, arg);
        isEntering = true;
        // Matches the tween's 8 seconds, so Done starts as the first stage ends.
        Invoke("Done", 8);
    }

    public void Done()
    {
        // Detection at the first point reopens here, while the companion is still sliding.
        isEntering = false;
        isSliding = true;
        Hashtable arg = iTween.Hash("position", baseTransform.transform.position, "time", 10, "easetype", "linear", "axis","y","orienttopath",true);
        // Tilts the companion -50 degrees about x for the slide; DoneTrip sets the rotation back
        // to zero.
        CompanionWorldCore.instance.transform.rotation = Quaternion.Euler(-50, 0, 0);
        iTween.MoveTo(CompanionWorldCore.instance.gameObject, arg);
        Invoke("DoneTrip", 10);
        StartCoroutine(playSound());
    }

    public void DoneTrip()
    {
        CompanionWorldCore.instance.transform.rotation = Quaternion.Euler(0, 0, 0);
        CompanionWorldCore.instance.m_companionWorldAgent.EnableAgent();
        isSliding = false;
    }
    #endregion

    #region GIZMOS
    void OnDrawGizmos()
    {
        if (points.Length > 0)
            iTween.DrawPath(points);

        Gizmos.DrawSphere(collisionNode, collisionRadius);
    }
    #endregion

    #region PLAY SOUND
    IEnumerator playSound()
    {
        audioSource.clip = companionSoundClip1;
        audioSource.PlayOneShot(companionSoundClip1);
        // Clip 1 plays at 0 and 2 seconds and clip 2 at 4 seconds, then hints return, well before
        // DoneTrip at 10.
        yield return new WaitForSeconds(2f);
        audioSource.clip = companionSoundClip1;
        audioSource.PlayOneShot(companionSoundClip1);
        yield return new WaitForSeconds(2f);
        audioSource.clip = companionSoundClip2;
        audioSource.PlayOneShot(companionSoundClip2);

        HintSystemManager.instance.Enable(true);

    }
    #endregion
}
