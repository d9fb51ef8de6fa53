/*
 * On Start it loads one kick sound from an asset bundle into the first AudioSource. Each click
 * fires a random trigger from anims and plays that sound.
 */
using UnityEngine;

public class Zebra : WelveLorCharacter
{
    string[] anims = {"kick"};

    protected override void Start()
    {
        base.Start();
        clips = new AudioClip[1];
        clips[0] = ABManager.GetInstance().GetAsset<AudioClip>("prefabs/experiences/zebra", "zebra_kick");
        for (int i = 0; i < clips.Length; i++)
        {
            sounds[i].clip = clips[i];
        }
    }

    void OnMouseDown()
    {
        anim.SetTrigger(anims[Random.Range(0, anims.Length)]);
        sounds[0].Play();
    }
}
