/*
 * One rising bubble for AlkaSeltzer. Init hides it and picks a random start and size. Move shows
 * it and starts a coroutine that lifts and fades it until it is hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AlkaSeltzerDot : MonoBehaviour
{
    RectTransform rt;
    Image img;

    private void Awake()
    {
        rt = GetComponent<RectTransform>();
        img = GetComponent<Image>();
    }

    public void Init()
    {
        // Stops any rise still running so a re-init cannot be moved by an old coroutine.
        StopAllCoroutines();
        rt.gameObject.SetActive(false);
        // Starts a little below the center: x from -25 to 25, y between -25 and -15.
        rt.anchoredPosition3D = new Vector3(Random.Range(-25, 25), Random.Range(-15, -25), 0f);
        rt.sizeDelta = Vector2.one * Random.Range(4.5f, 10.5f);
    }

    public void Move()
    {
        rt.gameObject.SetActive(true);
        StartCoroutine(MoveCR());
    }

    private IEnumerator MoveCR()
    {
        // Opacity starts at 155 of 255 and drops by 2 each step, so it goes under 10 after about
        // 73 steps.
        byte alpha = 155;
        // Each dot gets its own step interval, which varies both the speed and the fade timing
        // between dots.
        float wfs = Random.Range(0.01f, 0.03f);
        while(rt.anchoredPosition3D.y<35f)
        {
            // Each step moves by 20 × the frame's deltaTime, not by the time actually waited.
            rt.anchoredPosition3D += Vector3.up * Time.deltaTime * 20f;
            img.color = new Color32(255, 255, 255, alpha);
            alpha -= 2;
            if(alpha<10)
            {
                // Hide stops this coroutine, so the dot vanishes here without reaching the height
                // limit.
                Hide();
            }
            yield return new WaitForSeconds(wfs);
        }
        Hide();
    }

    private void Hide()
    {
        StopAllCoroutines();
        rt.gameObject.SetActive(false);
    }
}
