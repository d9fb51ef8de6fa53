/*
 * Loads clips from Resources by path at Start and binds each one to the source with the same
 * index. Each click fires a random trigger from anims and plays source 0.
 */
using UnityEngine;

public class Bat : WelveLorCharacter
{
	string[] anims = new string[] {"jump"};
	string[] audioClipsPath = new string[] {"AssetBundle/Experiences/Models/penguin/Sounds/penguin_1"};
	protected override void Start()
	{
		base.Start();
		// sounds needs at least as many entries as audioClipsPath, because clip i goes to source
		// i.
		clips = new AudioClip[audioClipsPath.Length];
		for(int i = 0; i < clips.Length; i++)
		{
			clips[i] = Resources.Load<AudioClip>(audioClipsPath[i]);
			sounds[i].clip = clips[i];
		}
	}

	void OnMouseDown()
	{
		anim.SetTrigger(anims[Random.Range(0, anims.Length)]);
		sounds[0].Play();
	}

}
