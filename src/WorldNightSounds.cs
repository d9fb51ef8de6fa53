/*
 * Plays a day or night audio clip on this object's AudioSource and adds one if none exists. It
 * follows the climate controller's time-of-day event and does nothing when there is no
 * WorldManager.
 */
using UnityEngine;
using UnityEngine.Events;

public class WorldNightSounds : MonoBehaviour {

    private AudioSource aSrc;

    public AudioClip dayClip;
    public AudioClip nightClip;
	public bool playOnAwake;

    private UnityAction onTimeChange;

	// Use this for initialization
	void Start () {

        if (WorldManager.instance != null)
        {
            aSrc = GetComponent<AudioSource>();

            if (aSrc == null)
                aSrc = gameObject.AddComponent<AudioSource>();

            onTimeChange = new UnityAction(TimeChangeHandler);
            WorldManager.instance.climateController.timeOfTheDayChanged.AddListener(onTimeChange);

            // Applies the current time of day at once instead of waiting for the first change.
            TimeChangeHandler();
        }
	}

    private void TimeChangeHandler()
    {
        
        if (WorldManager.instance.climateController.IsNight())
            aSrc.clip = nightClip;
        else
            aSrc.clip = dayClip;

		// With playOnAwake set, every time-of-day change also restarts playback with the new clip.
		if (playOnAwake)
			aSrc.Play ();

    }

    private void OnDestroy()
    {
        if (WorldManager.instance != null)
            WorldManager.instance.climateController.timeOfTheDayChanged.RemoveListener(onTimeChange);
    }
}
