/*
 * Reacts to a click with a sequence: a tap sound, a small pop in scale, stopping the companion and
 * turning it toward the object, a one-time coin with a floating coin effect, then the object's
 * voice clip and a shrink back. animationActive blocks new clicks until the sequence and a
 * one-second pause have ended. The coin grant is stored in PlayerPrefs under the object's name, so
 * later loads skip it. In the editor that record is deleted on each Awake, so the coin can be
 * earned again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayObjectSound : MonoBehaviour
{
    [Tooltip("If assigned, this audio will be played instead a Resources/World/<name>/Sounds/<lang>")]
    public AudioClip sounClipOnTouch;
    public bool incrementCoins = true;

    public WorldConstants.WORLD forceAudioLoadFrom = WorldConstants.WORLD.None;
    
    private int coinAmount = 0;
    private GameObject coin;
    private bool animationActive = false;

    private AudioSource audioSource;
    private AudioClip soundClip;
    private string originalName;
    private string lastSoundPath = null;
    private void Awake()
    {
        // Instantiated copies get a (Clone) suffix; removing it lets them use the voice file named
        // after the original object.
        originalName = name.Replace("(Clone)", "");
        audioSource = GetComponent<AudioSource>();
        if (Application.isEditor)
        {
            PlayerPrefs.DeleteKey("coinsState" + gameObject.name);
        }

        if (PlayerPrefs.GetInt("coinsState" + gameObject.name, 0) == 1)
        {
            incrementCoins = false;
        }

    }

    private void OnMouseDown()
    {
        if (!animationActive)
        {
            animationActive = true;
            StartCoroutine(Touched());
        }
    }


    IEnumerator Touched()
    {
        audioSource.PlayOneShot(ViewManager.instance.buttonSounds[0]);
        Vector3 initialScale = transform.localScale;
        Vector3 targetScale = initialScale * 1.05f;
        // Grows by 3 units per second on each axis until y reaches 5% above its start: going from
        // 1 toward 1.05 at 60 frames per second takes about one frame and can overshoot.
        while (transform.localScale.y < targetScale.y)
        {
            transform.localScale += Vector3.one * Time.deltaTime * 3f;
            yield return null;
        }

        CompanionWorldCore.instance.m_companionWorldAgent.StopAgent();
        CompanionWorldCore.instance.LookAtAxis(transform.position);

        if (incrementCoins)
        {
            if (coinAmount < 1)
            {
                ActivityManager.instance.coins.AddCoinsFromWorld(1);
                WorldManager.instance.coinSound.Play();
                coinAmount++;

                ShowCoin();
                yield return new WaitForSeconds(0.5f);
            }

            if (coinAmount > 0)
            {
                PlayerPrefs.SetInt("coinsState" + gameObject.name, 1);
                PlayerPrefs.Save();
            }
        }


        if (sounClipOnTouch != null)
        {
            audioSource.Stop();
            audioSource.PlayOneShot(sounClipOnTouch);
        }
        else
        {
            string nameWorldSelected = forceAudioLoadFrom == WorldConstants.WORLD.None ? World._instance.nameWorld : forceAudioLoadFrom.ToString();
            string path = "World/Sounds/" + nameWorldSelected + "/" + DataManager.lang.ToString() + "/" + originalName;

            // The loaded clip is cached by path, so repeated taps skip Resources.Load. A failed
            // load is also cached as null, so the error below repeats without a reload.
            if (lastSoundPath != path)
            {
                lastSoundPath = path;
                soundClip = Resources.Load<AudioClip>(path);
            }

            if (soundClip != null)
            {
                audioSource.Stop();
                audioSource.PlayOneShot(soundClip);
            }
            else
            {
                Debug.LogError("Touched() Sound not Found: " + path);
            }
            
        }

        yield return new WaitForSeconds(0.5f);

        while (transform.localScale.y > initialScale.y)
        {
            transform.localScale -= Vector3.one * Time.deltaTime * 1.5f;
            yield return null;
        }
        // Shrinking stops once y is at or below the start, which can undershoot, so the exact
        // scale is restored here.
        transform.localScale = initialScale;
        yield return new WaitForSeconds(1f);


        animationActive = false;
    }

    void ShowCoin()
    {
        coin = Instantiate(Resources.Load<GameObject>("World/land_coin_object"));

        Vector3 coinPos = transform.position;
        coinPos.y = coinPos.y + 1;

        coin.transform.position = coinPos;
        coin.SetActive(true);

        iTween.RotateBy(coin, iTween.Hash("y", 1f, "time", 3, "easetype", "linear", "looptype", iTween.LoopType.loop));
        iTween.MoveBy(coin, iTween.Hash("y", 1.5f, "easeType", "spring", "onCompleteTarget",
        gameObject, "onComplete", "DestroyCoin"));
    }

    void DestroyCoin()
    {
        iTween.ScaleBy(coin, iTween.Hash("x", 0, "y", 0, "z", 0, "time", 1, "easetype", "spring"));
        // The extra 0.1 s lets the one-second scale-down finish before the coin is destroyed.
        Destroy(coin, 1.1f);
    }
}
