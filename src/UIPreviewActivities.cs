/*
 * Fills columns of activity preview images from a shuffled sprite list and refreshes them every 20
 * seconds behind a white fade. Start picks 6 columns in landscape or 4 in portrait, builds them,
 * and starts a counter coroutine that ticks once per second. When the count reaches time, the
 * counter restarts and a transition fades white in, destroys and rebuilds the previews, and fades
 * out. Sprites are dealt round-robin across the columns, wrapping to the start of the list when it
 * runs out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPreviewActivities : MonoBehaviour
{
    public List<Sprite> sprites;
    public List<UIPreviewActivitiesColum> columns;

    public CanvasGroup whiteImage;

    /// <summary>
    /// Stays 0 when the orientation is neither landscape nor portrait, and then the loops fill no
    /// columns.
    /// </summary>
    int NUM_COLUMNS;

    Sprite spriteAux;
    int indexPos;

    int time = 20;
    bool runTransition = true;
    IEnumerator coTransition;
    int seconds;

    void Start()
    {
        if (ViewManager.instance.GetOrientation() == ViewManager.ORIENTATION_SCREEN.landscape)
        {
            NUM_COLUMNS = 6;
        }
        else if (ViewManager.instance.GetOrientation() == ViewManager.ORIENTATION_SCREEN.portrait)
        {
            NUM_COLUMNS = 4;
        }

        CreatePreviewsInColumns();
        ResetCounterTransition();
    }

    void CreatePreviewsInColumns()
    {
        DisorderPreview();
        UIPreviewActivitiesColum.PrepareParameters(columns[0].column, NUM_COLUMNS);
        if (NUM_COLUMNS < 6)
        {
            // In portrait, the last two entries of the column list are hidden.
            columns[columns.Count - 1].gameObject.SetActive(false);
            columns[columns.Count - 2].gameObject.SetActive(false);
        }
        for (int i = 0; i < NUM_COLUMNS; i++)
        {
            columns[i].CreatePreviewInColumns();
        }

        // Each pass deals one sprite to each column, for at most 30 passes; e.g. with 4 columns
        // the first pass puts sprites 0 to 3 at the tops of columns 0 to 3.
        for (int i = 0; i < 30; i++)
        {
            for (int o = 0; o < NUM_COLUMNS; o++)
            {
                UIPreviewActivitiesColum col = columns[o];
                if (col.previewsReady < col.previewsToShow)
                {
                    col.previews[col.previewsReady].SetSprite(GetUniquePreview());
                    col.previewsReady++;
                }
            }
        }
    }

    public Sprite GetUniquePreview()
    {
        // Wraps the index; e.g. with 12 sprites the 13th call returns the first sprite again.
        if (indexPos == sprites.Count)
        {
            indexPos = 0;
        }
        spriteAux = sprites[indexPos];
        indexPos++;
        return spriteAux;
    }

    public void DisorderPreview()
    {
        for (int i = 0; i < sprites.Count; i++)
        {
            // Swaps each entry with a randomly chosen one, reordering the list before every build.
            int rnd = UnityEngine.Random.Range(0, sprites.Count - 1);
            Sprite temp = sprites[i];
            sprites[i] = sprites[rnd];
            sprites[rnd] = temp;
        }
    }

    public void CleanColumns()
    {
        foreach (UIPreviewActivitiesColum c in columns)
        {
            foreach (Transform t in c.transform)
            {
                // Destroy takes effect at the end of the frame, not immediately.
                Destroy(t.gameObject);
            }
        }
    }

    IEnumerator CounterTransition()
    {
        while (runTransition)
        {
            yield return new WaitForSeconds(1f);
            seconds++;
            ReviewTimeTransition();
            if (!runTransition)
            {
                break;
            }
        }
    }

    void ReviewTimeTransition()
    {
        // Compares for equality; seconds counts up from 0 once per tick, so with time 20 the
        // transition starts on the 20th tick.
        if (time == seconds)
        {
            StartCoroutine(RunTransition());
            // Stops the running counter, which is the caller, and starts a fresh one from 0, so
            // the ticks continue during the transition.
            ResetCounterTransition();
        }
    }

    void ResetCounterTransition()
    {
        StopTransition();
        seconds = 0;
        coTransition = CounterTransition();
        StartCoroutine(coTransition);
    }

    public void StopTransition()
    {
        if (coTransition != null)
        {
            StopCoroutine(coTransition);
        }
    }

    IEnumerator RunTransition()
    {
        // The fade is started without waiting; the one-second wait matches its length, so the
        // rebuild happens under full white.
        StartCoroutine(ViewManager.instance.FadeInCanvasGroup(whiteImage, 1f));
        yield return new WaitForSeconds(1f);
        CleanColumns();
        CreatePreviewsInColumns();
        StartCoroutine(ViewManager.instance.FadeOutCanvasGroup(whiteImage, 1f));
    }

    /// <summary>
    /// Fades the white image in and clears the columns without rebuilding them.
    /// </summary>
    IEnumerator RunHide()
    {
        StartCoroutine(ViewManager.instance.FadeInCanvasGroup(whiteImage, 1f));
        yield return new WaitForSeconds(1f);
        CleanColumns();
    }

    public void EnableAlphaPreview(bool enable = true)
    {
        foreach (UIPreviewActivitiesColum c in columns)
        {
            foreach (UIPreviewActivitiesElement a in c.previews)
            {
                if (enable)
                {
                    // Fades in over 0.8 seconds and out over 0.2 seconds; passing false makes the
                    // fade follow scaled time.
                    a.img.CrossFadeAlpha(1f, 0.8f, false);
                }
                else
                {
                    a.img.CrossFadeAlpha(0f, 0.2f, false);
                }
            }
        }
    }
}
