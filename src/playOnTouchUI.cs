using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Plays a sound clip when a UI element receives a pointer down.
/// </summary>
public class playOnTouchUI : MonoBehaviour,IPointerDownHandler
{

	public AudioClip sound;

	private AudioSource source
	{
		// Looked up on every access instead of cached.
		get { return gameObject.GetComponent<AudioSource>(); }
	}
	// Use this for initialization
	void Start()
	{
		// Must run before the next two lines, which read the source through the property.
		gameObject.AddComponent<AudioSource>();
		source.clip = sound;
		source.playOnAwake = false;

	}

	// Update is called once per frame
	void Update()
	{

	}

	public void OnPointerDown(PointerEventData eventData)
	{
		source.PlayOneShot(sound);

	}
}
