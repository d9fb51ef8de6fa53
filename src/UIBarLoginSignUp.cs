/*
 * Animates a horizontal bar toward a target percentage that SetProgress or AddProgress sets. Each
 * frame, Update moves the current amount toward the target at speed units per second, clamps it on
 * arrival and stops moving. It then sizes the fill rect to that percentage of the range rect's
 * width.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBarLoginSignUp : MonoBehaviour
{
    public RectTransform rectBarRange;
    public RectTransform rectBarToFill;
    public Text textIndicator;
    /// <summary>
    /// Percentage points per second; each step scales it by the frame time.
    /// </summary>
    public float speed;

    private float currentAmount;
    private float targetAmount;
    private bool ready;
    /// <summary>
    /// Movement, recoloring and the text change only run while this is true; reaching the target
    /// clears it, and both setters raise it again.
    /// </summary>
    bool go = true;

    void Start()
    {
        currentAmount = 0f;
        targetAmount = 0f;
        textIndicator.text = "   0 %";
    }

    void Update()
    {
        if (go)
        {
            if (currentAmount < targetAmount)
            {
                currentAmount += speed * Time.deltaTime;

                // Clamps an overshoot; e.g. current 49, target 50 and a step of 3 give 52, which
                // is set back to 50, and movement stops.
                if (currentAmount >= targetAmount)
                {
                    go = false;
                    currentAmount = targetAmount;
                }
            }
            else if (currentAmount > targetAmount)
            {
                currentAmount -= speed * Time.deltaTime;

                if (currentAmount <= targetAmount)
                {
                    go = false;
                    currentAmount = targetAmount;
                }
            }
            if (currentAmount >= 60f)
            {
                textIndicator.color = Color.grey;
            }
            if (currentAmount < 60f)
            {
                textIndicator.color = Color.white;
            }
            if (currentAmount > 99.5f)
            {
                textIndicator.text = " 100 %";
            }
            if (currentAmount >= 100f && !ready)
            {
                ready = true;
            }
        }

        // Runs every frame, even when stopped; e.g. a range width of 400 and an amount of 25 give
        // a fill width of 100.
        rectBarToFill.sizeDelta = new Vector2((rectBarRange.rect.width * currentAmount) / 100f, rectBarToFill.anchorMin.y);
    }

    public void SetProgress(float cant)
    {
        targetAmount = cant;
        go = true;
    }

    public void AddProgress(float cant)
    {
        // Adds to the target, not the current amount, so two quick calls of 10 starting from 0 aim
        // at 20.
        targetAmount += cant;
        go = true;
    }
}
