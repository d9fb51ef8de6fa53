/*
 * Keeps one persistent holder of shared assets: inspector-filled textures, materials and prefab
 * lists, four effect clips played through one AudioSource, and two tile option assets loaded from
 * Resources. Awake makes the first instance the shared one and keeps it across scene loads,
 * destroys later duplicates, then loads the tile options into static fields.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class HandlerResources : MonoBehaviour{
	public static HandlerResources instance;

	[Header("HINTS")]
	public Texture[] texturePortals;
	public Texture[] textureEffectors;
	public Texture[] textureHints;

	[Header("ICONS PORTALS")]
	public List<Material> iconsPortals;

	[Header("TILES")]
	public List<GameObject> basic;
	public List<GameObject> corner;
	public List<GameObject> bridge;
	public List<GameObject> staircase;
	public List<GameObject> earth;
	public List<GameObject> portals;
	public List<GameObject> water;
	public List<GameObject> vehicle;
	public List<GameObject> house;
	public List<GameObject> effector;

	[Header("TILES DECORATION")]
	public List<GameObject> linguistic;
	public List<GameObject> logical;
	public List<GameObject> kinesthetic;
	public List<GameObject> musical;
	public List<GameObject> naturalist;
	public List<GameObject> visual;
	public List<GameObject> intrapersonal;
	public List<GameObject> interpersonal;

	[Header("AUDIOSOURCE")]
	public AudioSource audio1;

	[Header("AUDIOS CLIP")]
	public AudioClip effectJumper;
	public AudioClip effectTransporter;
	public AudioClip effectCustomizer;
	public AudioClip effectPortal;
	
	/// <summary>
	/// Static, so shared across instances; because the ready flag is per instance, each new
	/// instance's Awake loads these again.
	/// </summary>
	public static TilesOptions tiles;
	public static TilesOptionsDecoration tilesDecoration;
	bool readyTilesOptions;

	public void Awake()
	{
		if (instance == null)
		{
			DontDestroyOnLoad(gameObject);
			instance = this;
		}
		else if (instance != this)
			Destroy(gameObject);
		
		// Runs even on a duplicate that was just marked for destruction, since Destroy takes
		// effect later in the frame.
		LoadTilesOptionsIndex ();
	}

	public void LoadTilesOptionsIndex()
	{ 
		if (!readyTilesOptions) {
			Debug.LogError ("<resources> - LoadTilesOptionsIndex()");
			tiles = Resources.Load<TilesOptions> (WorldAssistant.PATH_TILES_OPTIONS);
			tilesDecoration = Resources.Load<TilesOptionsDecoration> (WorldAssistant.PATH_TILES_OPTIONS_DECORATIONS);
			readyTilesOptions = true;
		}
	}

	/// <summary>
	/// Returns the first non-null material whose name matches exactly, or null if none; the two id
	/// names map to the clock_sand material.
	/// </summary>
	public Material GetMaterialPortalIcon(string name) {
		if (name == "MYGAMEID" || name == "MYACTIVITYID") {
			name = "clock_sand";
		}

		foreach (Material mat in iconsPortals) {
			if (mat != null) {
				if (mat.name == name)
					return mat;
			}
		}

		return null;
	}

	/// <summary>
	/// Only one clip plays at a time, because assigning the clip replaces whatever audio1 was
	/// playing. A value outside the four cases keeps the previous clip and replays it.
	/// </summary>
	public void PlayEffect(EFFECT effect){
		switch (effect) {
		case EFFECT.Jumper:
			audio1.clip = effectJumper;
			break;
		case EFFECT.Transporter:
			audio1.clip = effectTransporter;
			break;
		case EFFECT.Customizer:
			audio1.clip = effectCustomizer;
			break;
		case EFFECT.Portal:
			audio1.clip = effectPortal;
			break;
		}

		audio1.Play ();
	}
}
