/*
 * Spawns an egg that grows in over its first frames, checks during its first half second that it
 * sits on a floor tile, and flies up and vanishes when something enters its trigger. Start
 * schedules DisableRaycasts, which ends the floor probing in Update and then lets ReviewHaveEgg
 * keep or drop the egg based on the tile's withEgg and canDisplayCoin flags. A trigger hit sets
 * launchEgg, and from then on Update calls LaunchEgg each frame until EndLaunch destroys the
 * object. The withEgg flag on the found TileBasic is the state shared with the tile: it is set
 * while the egg stands there and cleared when the egg is picked up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TileEgg : MonoBehaviour
{
    [HideInInspector]
    public Vector3 originalPos;
    /// <summary>
    /// Target size for the grow-in animation, taken from the x scale in Start; all three axes are
    /// later set to this single value.
    /// </summary>
    private float originalScale;

    private float speedLauching = 12;
    private float timeSound = 1;
    private float timeLaunch = 0.4f;
    private float timeDisplay = 0.2f;
    private bool launching = true;
    /// <summary>
    /// Set by the first trigger contact; it switches Update from growing the egg to launching it.
    /// </summary>
    private bool launchEgg = false;
    /// <summary>
    /// True only during the first TIME_RAY seconds, while Update probes for a floor each frame.
    /// </summary>
    private bool launchRay = true;
    /// <summary>
    /// Set on the first LaunchEgg call; it keeps Collision from counting the egg twice and keeps
    /// EndLaunch from being started twice.
    /// </summary>
    private bool endLaunch = false;
    private bool doneDisplay = false;
    public Collider colliderEgg;

    [HideInInspector]
    public Land landOrigin;
    private RaycastHit hitHaveFloor;
    private const float TIME_RAY = 0.5f;

    [HideInInspector]
    public TileBasic tileBasic;
    void Start()
    {
        originalPos = this.transform.localPosition;
        originalScale = this.transform.localScale.x;
        // Starts invisible so Update can grow it to originalScale.
        this.transform.localScale = Vector3.zero;

        StartCoroutine(DisableRaycasts());
    }

    void Update()
    {
        if(launchRay)
        {
            // Casts a 0.8-unit ray along the egg's local down axis; a single miss in this window
            // destroys the egg, so an egg spawned over empty space disappears on its first frame.
            if(Physics.Raycast(transform.position, transform.TransformDirection(Vector3.down), out hitHaveFloor, 0.8f))
            {
                Debug.DrawRay(transform.position, transform.TransformDirection(Vector3.down) * 0.8F, Color.green);
                tileBasic = hitHaveFloor.transform.gameObject.GetComponent<TileBasic>();
            }               
            else
            {
                Debug.DrawRay(transform.position, transform.TransformDirection(Vector3.down) * 0.8F, Color.red);
                Debug.Log("<egg> - Destroy by no have hit in update " + gameObject.name);            
                DestroyEgg();
            }
               
        }

        if (!launchEgg)
        {
            if(!doneDisplay)
            {
                // Grows while not above the target, so the last step can overshoot by one frame's
                // increment and the else branch snaps it back. Example: originalScale 1 and
                // timeDisplay 0.2 at 60 fps add about 0.083 per frame, so growing takes about 12
                // frames.
                if(this.transform.localScale.x <= originalScale)
                {
                    ToScale(timeDisplay);
                }   
                else
                {
                    doneDisplay = true;
                    this.transform.localScale = new Vector3(originalScale, originalScale, originalScale);
                }
                  
            }      
        }            
        else
        {
            if(launching)
                LaunchEgg();                 
        }
            
    }

    private void OnTriggerEnter(Collider other)
    {
        Collision();
    }

    private void Collision()
    {
        if(!endLaunch)
        {
            SetStatusWithEgg(false);

            colliderEgg.enabled = false;
            launchEgg = true;
            // Rotation is reset so that Translate(Vector3.up) in LaunchEgg, which moves in local
            // space, sends the egg straight up relative to its parent.
            gameObject.transform.localRotation = Quaternion.identity;                    
            gameObject.transform.Rotate(new Vector3(0, 0, 0));

            // Per-child counter in PlayerPrefs keyed by the open child's childId; it starts from 0
            // when the key is absent.
            int newEggs = PlayerPrefs.GetInt("SEASON_EGGS_" + ChildrenManager.instance.currentOpenChild.childId.ToString(), 0);
            newEggs += 1;
            PlayerPrefs.SetInt("SEASON_EGGS_" + ChildrenManager.instance.currentOpenChild.childId.ToString(), newEggs);

            WorldManager.instance.eggSound.Play();
        }
    }
        
    public void LaunchEgg()
    {
        if (launching)
        {
            // Rises at speedLauching units per second while shrinking toward zero.
            this.transform.Translate(Vector3.up * Time.deltaTime * speedLauching);
            ChangeScale(timeLaunch);
        }

        if(!endLaunch)
        {
            endLaunch = true;
            // The egg is removed timeSound seconds after launch begins, however far it has risen.
            StartCoroutine(EndLaunch());
        }        
    }

    private IEnumerator EndLaunch()
    {
        yield return new WaitForSeconds(timeSound);    
        launching = false;
        Destroy(this.gameObject);
    }

    private void ChangeScale(float seconds)
    {
        // Shrinks by deltaTime/seconds each frame, clamped at 0; for example, a 0.016 s frame with
        // 0.4 s removes 0.04.
        float newScale = Mathf.Max(0f, this.transform.localScale.x - 1 * (Time.deltaTime / seconds));
        this.transform.localScale = new Vector3(newScale, newScale, newScale);
    }

    private IEnumerator DisableRaycasts()
    {
        yield return new WaitForSeconds(TIME_RAY);
        launchRay = false;
        // Runs once, after the ray window ends, so the decision uses the last tile the ray hit.
        ReviewHaveEgg();
    }

    private void ToScale(float seconds)
    {
        float newScale = this.transform.localScale.x + 1 * (Time.deltaTime / seconds);
        this.transform.localScale = new Vector3(newScale, newScale, newScale);
    }

    private void ReviewHaveEgg()
    {
        if(tileBasic)
        {
            // Drops the egg if the tile already holds one or does not allow coins; when no tile
            // was found, the egg stays and no flag is set.
            if (tileBasic.withEgg || !tileBasic.canDisplayCoin)
            {
                DestroyEgg();
            }                
            else
                SetStatusWithEgg(true); 
        }       
    }

    private void SetStatusWithEgg(bool s)
    {
        if (tileBasic) tileBasic.withEgg = s;
    }

    private void DestroyEgg()
    {
        Debug.Log("<season><egg> - DestroyEgg()");
        if (landOrigin != null)
        {
            landOrigin.MinusEgg();
        }            

        Destroy(this.gameObject);
    }
}
