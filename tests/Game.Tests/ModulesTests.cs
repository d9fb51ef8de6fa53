using UnityEngine;
using UnityEngine.Host;
using Xunit;

// Game classes that use sound, animation, physics, particles and native calls, driven by the loop.
public class ModulesTests
{
    // The engine's way to get a silent clip of a given length without an asset.
    static AudioClip Clip(string name, int seconds)
    {
        var clip = Microphone.Start(null, false, seconds, 8000);
        clip.name = name;
        return clip;
    }

    [Fact]
    public void AudioPlayerPlaysASequenceOneClipAfterTheOther()
    {
        EngineLoop.Reset();
        var player = new GameObject("Player").AddComponent<AudioPlayer>();
        var source = new GameObject("Voice").AddComponent<AudioSource>();
        AudioClip first = Clip("first", 1), second = Clip("second", 2);

        Assert.Equal(3f, player.PlaySequence(source, new[] { first, null, second }, 0.1f));
        EngineLoop.Step();
        Assert.Same(first, source.clip);
        Assert.True(source.isPlaying);
        EngineLoop.Run(66);
        Assert.Same(second, source.clip);
        Assert.True(EngineLoop.RunUntil(() => !source.isPlaying, 600));
        Assert.InRange(Time.time, 3.05f, 3.15f);
    }

    [Fact]
    public void WolfHowlsWhenItsAnimatorEntersTheHowlState()
    {
        EngineLoop.Reset();
        var go = new GameObject("Wolf");
        var animator = go.AddComponent<Animator>();
        go.AddComponent<AudioSource>();
        go.AddComponent<AudioSource>();
        var wolf = go.AddComponent<Wolf>();
        wolf.anim = animator;
        wolf.sounds = go.GetComponents<AudioSource>();
        wolf.clips = new[] { Clip("howl", 1) };

        animator.Play("Wolf State.wolf_idle");
        EngineLoop.Step();
        go.SendMessage("OnMouseDown");
        Assert.True(animator.GetBool("howl"));

        animator.Play("Wolf State.wolf_howl");
        EngineLoop.Step();
        Assert.False(animator.GetBool("howl"));
        Assert.Same(wolf.clips[0], wolf.sounds[1].clip);
        Assert.True(wolf.sounds[1].isPlaying);
        EngineLoop.Run(61);
        Assert.False(wolf.sounds[1].isPlaying);
    }

    [Fact]
    public void ExplosionRemovesItselfOnceItsParticlesAreGone()
    {
        EngineLoop.Reset();
        var explosion = new GameObject("Explosion");
        var sparks = new GameObject("Sparks");
        sparks.transform.SetParent(explosion.transform);
        var ps = sparks.AddComponent<ParticleSystem>();
        var main = ps.main;
        main.loop = false;
        main.duration = 1f;
        ps.Play();
        ps.Emit(10);
        explosion.AddComponent<Explosion>();

        EngineLoop.Run(300);
        Assert.True(explosion != null);
        Assert.True(EngineLoop.RunUntil(() => explosion == null, 120));
        Assert.InRange(Time.time, 5.9f, 6.1f);
    }

    [Fact]
    public void DestroyerRemovesTheBodyWhosePartEntersItsTrigger()
    {
        EngineLoop.Reset();
        var bin = new GameObject("Bin").AddComponent<Destroyer>();
        var ball = new GameObject("Ball");
        ball.AddComponent<Rigidbody>();
        var part = new GameObject("Part");
        part.transform.SetParent(ball.transform);
        var collider = part.AddComponent<SphereCollider>();

        bin.SendMessage("OnTriggerEnter", collider);
        EngineLoop.Step();
        Assert.True(ball != null);

        bin.destroyOnCollide = true;
        bin.SendMessage("OnTriggerEnter", collider);
        EngineLoop.Step();
        Assert.True(ball == null);
    }

    [Fact]
    public void DeepLinkHandlerFindsNoLinkOnTheDesktopPlayer()
    {
        EngineLoop.Reset();
        DeepLinkHandler.needReview = false;
        new GameObject("DeepLinks").AddComponent<DeepLinkHandler>();
        EngineLoop.Step();
        Assert.False(DeepLinkHandler.needReview);
        Assert.Null(DeepLinkHandler.tokenRecovery);
        Assert.Empty(EngineLoop.Errors);
    }
}
