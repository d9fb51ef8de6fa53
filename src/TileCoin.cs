/*
 * A coin that appears on a tile, bobs in place and is collected on trigger contact. For TIME_RAY
 * seconds after Start, it casts a ray downward each frame to find its TileBasic and destroys
 * itself if no floor lies within 0.8 units. ReviewHaveCoin then keeps it only when that tile
 * allows a coin and holds none, and claims the tile through withCoin. The coin grows from zero to
 * its original scale and moves between limitUp and limitDown; when collected, it adds a coin,
 * plays a sound, and rises while shrinking until EndLaunch destroys it after timeSound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TileCoin : MonoBehaviour
{
    const float TIME_RAY = 0.5f;

    float speedRotate = 100.0f;
    float speedUpDown = 0.1f;
    float speedLauching = 12.0f;
    float timeSound = 1.0f;
    float timeLaunch = 0.4f;
    float timeDisplay = 0.2f; 

    [HideInInspector]
    public Vector3 originalPos;
    /// <summary>
    /// Only the x scale is stored, and growth and shrink apply it uniformly to all three axes.
    /// </summary>
    float originalScale;

    float limitUp;
    float limitDown;

    bool up = true, launching = true, launchCoin, endLaunch;

    bool down;

    bool launchRay = true;

    bool doneDisplay;

    public Collider colliderCoin;

    [HideInInspector]
    public Land landOrigin;

    RaycastHit hitHaveFloor;

    [HideInInspector]
    public TileBasic tileBasic;

    // Use this for initialization
    void Start()
    {
        originalPos = transform.localPosition;
        originalScale = transform.localScale.x;

        transform.localScale = Vector3.zero;

        // Bob range is ±0.05 around the starting local height, while Up and Down compare it with
        // the world y position.
        limitUp = originalPos.y + 0.05f;
        limitDown = originalPos.y - 0.05f;

        StartCoroutine(DisableRaycasts());
    }

    // Update is called once per frame
    void Update()
    {
        if (launchRay)
        {
            // If the floor hit has no TileBasic, tileBasic becomes null and ReviewHaveCoin leaves
            // the coin alone.
            if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.down), out hitHaveFloor, 0.8f))
            {
                tileBasic = hitHaveFloor.transform.gameObject.GetComponent<TileBasic>();
            }
            else // note have nothing
            {
                Debug.DrawRay(transform.position, transform.TransformDirection(Vector3.down) * 0.8f, Color.red);
                // A coin with no floor is removed and its Land's coin count reduced.
                DestroyCoin();
            }
        }

        transform.Rotate(Vector3.up * Time.deltaTime * speedRotate);

        if (!launchCoin)
        {
            if (!doneDisplay)
            {
                // Growth with timeDisplay 0.2 adds 5 units of scale per second, so an original
                // scale of 1 is reached in about 0.2 s; any overshoot is snapped back on the next
                // frame.
                if (transform.localScale.x <= originalScale) ToScale(timeDisplay);
                else
                {
                    doneDisplay = true;
                    transform.localScale = new Vector3(originalScale, originalScale, originalScale);
                }
            }

            if (up) Up();
            if (down) Down();
        }
        else
        {
            if (launching) LaunchCoin();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        Collision();
    }

    void Collision()
    {
        // endLaunch becomes true on the first LaunchCoin frame, after which further triggers add
        // nothing.
        if (!endLaunch)
        {
            // Releases the tile so another coin can claim it.
            SetStatusWithCoin(false);

            colliderCoin.enabled = false;
            launchCoin = true;

            ActivityManager.instance.coins.AddCoinsFromWorld(1);

            WorldManager.instance.coinSound.Play();

            // The indicator is fetched from the main UI only when WorldManager has none cached.
            if (WorldManager.instance.coinsIndicator == null)
            {
                WorldManager.instance.coinsIndicator = ViewManager.instance.uIMain.coinsIndicator;
            }

            if (WorldManager.instance.coinsIndicator != null)
            {
                WorldManager.instance.coinsIndicator.RefreshCoins();
            }
        }
    }

    public void LaunchCoin()
    {
        if (launching)
        {
            transform.Translate(Vector3.up * Time.deltaTime * speedLauching);
            ChangeScale(timeLaunch);
        }

        // EndLaunch is started only once; rising continues until it clears launching one timeSound
        // later.
        if (!endLaunch)
        {
            endLaunch = true;
            StartCoroutine(EndLaunch());
        }
    }

    IEnumerator EndLaunch()
    {
        yield return new WaitForSeconds(timeSound);

        launching = false;

        Destroy(gameObject);
    }

    void ChangeScale(float seconds)
    {
        // The scale shrinks by one unit per 'seconds'; with 0.4 a scale of 1 reaches 0 in 0.4 s,
        // then stays at 0 until EndLaunch destroys the coin.
        float newScale = Mathf.Max(0f, transform.localScale.x - (1 * (Time.deltaTime / seconds)));
        transform.localScale = new Vector3(newScale, newScale, newScale);
    }

    IEnumerator DisableRaycasts()
    {
        yield return new WaitForSeconds(TIME_RAY);

        // Stops the floor rays after 0.5 s, so whatever tile was found by then decides whether the
        // coin stays.
        launchRay = false;

        ReviewHaveCoin();
    }

    void ToScale(float seconds)
    {
        float newScale = transform.localScale.x + (1 * (Time.deltaTime / seconds));
        transform.localScale = new Vector3(newScale, newScale, newScale);
    }

    void ReviewHaveCoin()
    {
        if (tileBasic)
        {
            // Destroyed when the tile already holds a coin or its own upward probe ruled a coin
            // out.
            if (tileBasic.withCoin || !tileBasic.canDisplayCoin)
            {
                DestroyCoin();
            }
            else
            {
                SetStatusWithCoin(true);
            }
        }
    }

    void SetStatusWithCoin(bool s)
    {
        if (tileBasic) tileBasic.withCoin = s; 
    }

    /// <summary>
    /// Reports the loss to landOrigin, when set, before destroying the object.
    /// </summary>
    void DestroyCoin()
    {
        if (landOrigin != null)
        {
            landOrigin.MinusCoin();
        }

        Destroy(gameObject);
    }

    public void Up()
    {
        if (transform.position.y < limitUp) transform.Translate(Vector3.up * Time.deltaTime * speedUpDown);
        else
        {
            up = false;
            down = true;
        }
    }

    public void Down()
    {
        if (transform.position.y > limitDown) transform.Translate(Vector3.down * Time.deltaTime * speedUpDown);
        else
        {
            down = false;
            up = true;
        }
    }

    /// <summary>
    /// Re-centres the bob range on n; for example, n = 2 gives 1.95 to 2.05.
    /// </summary>
    public void RefreshLimits(float n)
    {
        limitUp = n + 0.05f;
        limitDown = n - 0.05f;
    }
}
