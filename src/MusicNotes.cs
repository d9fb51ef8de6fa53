using UnityEngine;

/*
	PARTICLE SYSTEM CONTROL BEHAVIOR;
	Determines particle system that is used  in music & sing UI. 
	While any of the audio sources plays, the particle system emits.
*/

public class MusicNotes : MonoBehaviour{

	private const string PREFAB_PATH = "Prefabs/Elements/MusicNotes";
	
	public AudioSource[] audio_sources;
	private ParticleSystem particles;

	/// <summary>
	/// Loads the prefab from Resources and parents it without keeping world position, so pos and
	/// rot act as local values under ob.
	/// </summary>
	public static MusicNotes addMusicNotes( GameObject ob , AudioSource[] audios , Vector3 pos , Vector3 rot ){
		
		GameObject obj = Instantiate(Resources.Load(PREFAB_PATH)) as GameObject;
	    MusicNotes component = obj.AddComponent<MusicNotes>();
		obj.transform.position = pos;
		obj.transform.localRotation = Quaternion.Euler( rot );
		obj.transform.SetParent(ob.transform, false);
		component.audio_sources = audios;
		return component;
    }
	
	// Use this for initialization
	private void Start (){

		particles = GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	private void Update () {

		// Particles run while any listed source plays, and they start or stop only on changes.
		bool playing = false;
		foreach( AudioSource s in audio_sources ){
			
			if( s.isPlaying )
				playing = true;
		}

		if( playing && !particles.isPlaying )
			particles.Play();
		else if ( !playing && particles.isPlaying )
			particles.Stop();
	}
}
