using UnityEngine;
using UnityEngine.Host;
using Xunit;

// Game classes reached once their callers were pointed at the names the game declares.
public class JoinsTests
{
    [Fact]
    public void JaguarOnWelveLorCharacterPlaysEachStatesOwnClipAndTapsPickAnAnimation()
    {
        EngineLoop.Reset();
        var go = new GameObject("jaguar");
        var anim = go.AddComponent<Animator>();
        var jaguar = go.AddComponent<Jaguar>();
        jaguar.anim = anim;
        jaguar.AddAudioSources(go, 2);
        jaguar.sounds = go.GetComponents<AudioSource>();
        jaguar.clips = new[] { new AudioClip { name = "leg" }, new AudioClip { name = "up" }, new AudioClip { name = "look" } };

        anim.Play("Jaguar State.jaguar_up");
        EngineLoop.Step();
        Assert.Same(jaguar.clips[1], jaguar.sounds[1].clip);
        anim.Play("Jaguar State.jaguar_look_around");
        EngineLoop.Step();
        Assert.Same(jaguar.clips[2], jaguar.sounds[1].clip);

        jaguar.SendMessage("OnMouseDown");
        int first = anim.GetInteger("id");
        jaguar.SendMessage("OnMouseDown");
        Assert.InRange(first, 0, 2);
        Assert.NotEqual(first, anim.GetInteger("id"));
    }

    [Fact]
    public void MusicPlayerCalledWithoutVolumePlaysAtItsStartVolumeThenFadesOut()
    {
        EngineLoop.Reset();
        var go = new GameObject("theatre");
        var player = go.AddComponent<MusicPlayer>();
        player.audioSource = go.AddComponent<AudioSource>();
        player.audioSource.volume = 0.6f;
        EngineLoop.Step();

        player.PlayClipForSeconds(new AudioClip { name = "genre" }, 3, 0.85f);
        Assert.Equal(0.85f, player.audioSource.volume);
        player.PlayClipForSeconds(new AudioClip { name = "violin" }, 1);
        Assert.Equal(0.6f, player.audioSource.volume);
        EngineLoop.Run(50);
        Assert.Equal(0.6f, player.audioSource.volume);
        Assert.True(EngineLoop.RunUntil(() => player.audioSource.volume <= 0f, 60));
        Assert.Equal("violin", player.audioSource.clip.name);
    }
}
