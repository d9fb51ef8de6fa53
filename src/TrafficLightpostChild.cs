/*
 * Repeats a parent traffic lightpost on another post. On each parent change event it swaps the
 * green and red lamp materials and shows the matching timer text, and each frame it copies the
 * parent's timer strings into whichever text is active. It subscribes in Start and unsubscribes in
 * OnDestroy.
 */
using UnityEngine;

public class TrafficLightpostChild : MonoBehaviour
{
    public TileTrafficLightpost parentTrafficLightpost;
    public Renderer lightGreen;
    public Renderer lightRed;
    public Material greenLightOn;
    public Material greenLightOff;
    public Material redLightOn;
    public Material redLightOff;

    [Header("Text")]
    public TextMesh greenTimerText;
    public TextMesh redTimerText;

    UnityEngine.Events.UnityAction updateChildLights;

    // Start is called before the first frame update
    void Start()
    {
        // Stored so that the same delegate is removed in OnDestroy.
        updateChildLights = UpdateLights;
        parentTrafficLightpost.lightsChangeEvent.AddListener(updateChildLights);
    }

    // Update is called once per frame
    void Update()
    {
        // Skips texts that are hidden or that the parent lacks.
        if (greenTimerText.gameObject.activeSelf && parentTrafficLightpost.greenTimerText != null)
        {
            greenTimerText.text = parentTrafficLightpost.greenTimerText.text;
        }

        if (redTimerText.gameObject.activeSelf && parentTrafficLightpost.redTimerText != null)
        {
            redTimerText.text = parentTrafficLightpost.redTimerText.text;
        }
    }

    void UpdateLights()
    {
        // Lamps update only on parent change events, so they keep their prefab materials until the
        // first one.
        if (parentTrafficLightpost.IsGreen())
        {
            SetGreenOn();
        }
        else
        {
            SetRedOn();
        }
    }


    void SetGreenOn()
    {
        lightGreen.material = greenLightOn;
        lightRed.material = redLightOff;
        greenTimerText.gameObject.SetActive(true);
        redTimerText.gameObject.SetActive(false);
    }

    void SetRedOn()
    {
        lightGreen.material = greenLightOff;
        lightRed.material = redLightOn;
        greenTimerText.gameObject.SetActive(false);
        redTimerText.gameObject.SetActive(true);
    }

    private void OnDestroy()
    {
        parentTrafficLightpost.lightsChangeEvent.RemoveListener(updateChildLights);
    }
}
