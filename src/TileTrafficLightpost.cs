/*
 * Alternates a two-lamp traffic light on a fixed timer. Update counts currentTimer down, and when
 * it drops below zero ToggleLight swaps the lamp materials, shows the timer text of the lit colour
 * and fires lightsChangeEvent; the timer then restarts at time. IsGreen exposes the current state
 * to other code.
 */
using UnityEngine;
using UnityEngine.Events;

public class TileTrafficLightpost : MonoBehaviour
{
    #region VARIABLES

    // references
    public Renderer lightGreen;
    public Renderer lightRed;
    public Material greenLightOn;
    public Material greenLightOff;
    public Material redLightOn;
    public Material redLightOff;
    public TextMesh greenTimerText;
    public TextMesh redTimerText;

    // private
    public float time = 6;
    private bool redOn;

    // others
    public UnityEvent lightsChangeEvent;

    /// <summary>
    /// Starts at 0, so the first Update toggles at once: a light that Start made red begins its
    /// first full cycle green, and the reverse.
    /// </summary>
    private float currentTimer;

    #endregion

    #region CONSTRUCTOR
    void Start()
    {
        // Range with int arguments excludes the upper bound, so the result is 0 or 1, an even
        // chance of either colour.
        if ( UnityEngine.Random.Range(0,2) == 0)
        {
            redOn = true;
        }else
        {
            redOn = false;
        }
    }
    #endregion

    #region UPDATE
    void Update()
    {
        currentTimer -= Time.deltaTime;

        if (currentTimer < 0)
        {
            ToggleLight();

            // Reset Timer
            currentTimer = time;
        }

        if (greenTimerText != null)
        {
            // Both texts show the seconds left rounded up, e.g. 5.2 shows 6 and 0.1 shows 1.
            redTimerText.text = greenTimerText.text = Mathf.CeilToInt(currentTimer).ToString();
        }
    }
    #endregion

    #region FUNCTIONS
    private void ToggleLight()
    {
        if (redOn)
        {
            redOn = false;
            SetGreenOn();

            if (greenTimerText != null)
            {
                greenTimerText.gameObject.SetActive(true);
            }
            if (redTimerText != null)
            {
                redTimerText.gameObject.SetActive(false);
            }
        }
        else
        {
            redOn = true;
            SetRedOn();

            if (greenTimerText != null)
            {
                redTimerText.gameObject.SetActive(true);
            }
            if (redTimerText != null)
            {
                greenTimerText.gameObject.SetActive(false);
            }
        }

        if (lightsChangeEvent != null)
            lightsChangeEvent.Invoke();
    }

    private void SetGreenOn()
    {
        // Set materials
        lightGreen.material = greenLightOn;
        lightRed.material = redLightOff;
    }

    private void SetRedOn()
    {
        // Set materials
        lightGreen.material = greenLightOff;
        lightRed.material = redLightOn;
    }

    private void PlayLight()
    {
        if (redOn)
            SetGreenOn();
        else
            SetRedOn();
    }

    /// <summary>
    /// True while the green lamp is lit.
    /// </summary>
    public bool IsGreen()
    {
        return !redOn;
    }
    #endregion
}
