/*
 * Runs the treasure chest shown after a level is completed. On Start it scales the chest, its
 * particle effects and the bonus label from the canvas width, and moves the label onto an overlay
 * canvas of its own. The first OpenChest call plays the sounds, fires the open animation and shows
 * the cubes and particles, then half a second later shows the coins won by bonus time. The next
 * call destroys the overlay canvas and hands control back to the level-completed screen. The
 * openChest flag is the only state that tells these two calls apart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ActivityLevelCompletedTreasure : MonoBehaviour
{
    public GameObject cubesChest;
    public GameObject chest;
    public GameObject particlesOneChest;
    public GameObject particlesTwoChest;
    public GameObject particlesThreeChest;
    public GameObject textBonusTime;
    GameObject canvasAuxText;
    public RectTransform rectCanvas;
    private bool openChest;

    AudioSource[] sounds;
    private Animator anim;

    void Start()
    {
        sounds = GetComponents<AudioSource>();
        anim = GetComponent<Animator>();
        ResizeChest();
        CreateCanvasAuxText();
    }

    void ResizeChest()
    {
        // The scale is a third of the canvas width times 0.005, so a 900-wide canvas gives 300 *
        // 0.005 = 1.5 for the chest, 3.0 for each particle effect and a 112.5 square for the
        // label.
        float s = ((rectCanvas.rect.width / 3) * 0.005f);
        chest.transform.localScale = new Vector3(s, s, s);
        s *= 2;
        particlesOneChest.transform.localScale = new Vector3(s, s, s);
        particlesTwoChest.transform.localScale = new Vector3(s, s, s);
        particlesThreeChest.transform.localScale = new Vector3(s, s, s);
        textBonusTime.GetComponent<RectTransform>().sizeDelta = new Vector2(rectCanvas.rect.width / 8, rectCanvas.rect.width / 8);
    }

    void CreateCanvasAuxText()
    {
        canvasAuxText = new GameObject("CanvasTextLevelCompletedTreasure");
        Canvas newCanvas = canvasAuxText.AddComponent<Canvas>();
        newCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
        // Passing false keeps the label's local layout values, so it lays out on the new overlay
        // canvas instead of holding its old world position.
        textBonusTime.transform.SetParent(canvasAuxText.transform, false);
    }

    public void OpenChest()
    {
        if(!openChest)
        {
            // Needs at least two AudioSource components on this object; the second one starts half
            // a second after the first.
            sounds[0].Play();
            sounds[1].PlayDelayed(0.5f);

            anim.SetTrigger("open_chest");            
            cubesChest.SetActive(true);
            particlesOneChest.SetActive(true);
            particlesTwoChest.SetActive(true);
            particlesThreeChest.SetActive(true);

            openChest = true;
            StartCoroutine(ShowBonusTime());
        }
        else
        {
            CloseThis();
        }
    }

	IEnumerator ShowBonusTime()
	{
		yield return new WaitForSeconds(0.5f);
        RectTransform rTextBonus = textBonusTime.GetComponent<RectTransform>();
        // The label is placed from the overlay canvas height, 15% of that height below its anchor.
        RectTransform rCanvasTextLevelCompleted = canvasAuxText.GetComponent<RectTransform>();
        rTextBonus.anchoredPosition = new Vector2(0, -rCanvasTextLevelCompleted.rect.height * 0.15f);
        textBonusTime.GetComponent<Text>().text = "+"+ ActivityManager.instance.coins.coinsWonByBonusTime.ToString();
        textBonusTime.SetActive(true);
    }

    void CloseThis()
    {
        Destroy(canvasAuxText);
        // Finds the screen by the object name "Canvas", so that object must exist and carry
        // NewActivityLevelCompleted.
        GameObject.Find("Canvas").GetComponent<NewActivityLevelCompleted>().CloseChest();
    }
}
