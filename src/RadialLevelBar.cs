/*
 * Animates a radial bar from currentAmount up to targetAmount at speed percent per second and
 * shows the whole percent in a label. Fill is the amount out of 100, and reaching exactly 100
 * turns the bar yellow and shows the rings. SetValuesByLevel picks a quarter-step range for levels
 * 1–4, and SetValuesToCompleted runs from 0 to 100.
 */
using UnityEngine;
using UnityEngine.UI;

public class RadialLevelBar : MonoBehaviour
{
    public Transform loadingBar;
    public Transform textIndicator;
    public Image imgLoadingBar;
    public GameObject rings;
    public float currentAmount;
    public float targetAmount;
    public float speed;

    bool go = true;


    void Start()
    {

    }

    void Update()
    {
        if (currentAmount < targetAmount && go)
        {
            currentAmount += speed * Time.deltaTime;

            // Snaps to the target once within one percent, so the exact 100 check below can match;
            // at target 50, a value of 49.3 becomes 50 and stops.
            if (currentAmount > targetAmount-1)
            {
                go = false;
                currentAmount = targetAmount;
            }

            textIndicator.GetComponent<Text>().text = ((int)currentAmount).ToString() + " %";

            if (currentAmount == 100)
            {
                loadingBar.GetComponent<Image>().color = Color.yellow;
                rings.SetActive(true);
            }
        }

        // Set every frame, even after the animation stops, so values set from outside show at
        // once.
        imgLoadingBar.fillAmount = currentAmount / 100;
    }

    public void SetValuesToCompleted()
    {
        currentAmount = 0f;
        targetAmount = 100;
        go = true;
    }

    public void SetValuesByLevel(int level)
	{
        switch(level)
		{
            case 1:
                currentAmount = 0f;
                targetAmount = 25;
                break;

            case 2:
                currentAmount = 25;
                targetAmount = 50;
                break;

            case 3:
                currentAmount = 50;
                targetAmount = 75;
                break;

            case 4:
                currentAmount = 75;
                targetAmount = 100;
                break;

        }

        // Levels outside 1–4 keep the current values but still restart the animation.
        go = true;
    }
}
