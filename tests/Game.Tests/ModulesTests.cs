/*
 * Drives game components built on audio, animation, particles, physics messages, deep links,
 * gradients and navigation through the engine loop. Timing is checked with Time.time at 60 frames
 * a second. Clip gives silent clips of exact length, so audio timing can be checked without
 * assets.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Host;
using UnityEngine.UI;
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

        // The return of 3 matches 1 + 2 s of clip with the null entry skipped. The end time near
        // 3.1 s fits one 0.1 s gap between the two clips.
        Assert.Equal(3f, player.PlaySequence(source, new[] { first, null, second }, 0.1f));
        EngineLoop.Step();
        Assert.Same(first, source.clip);
        Assert.True(source.isPlaying);
        // After 67 frames (≈ 1.12 s) the first clip and the gap are over, so the second clip must
        // be loaded.
        EngineLoop.Run(66);
        Assert.Same(second, source.clip);
        Assert.True(EngineLoop.RunUntil(() => !source.isPlaying, 600));
        Assert.InRange(Time.time, 3.05f, 3.15f);
    }

    [Fact]
    public void RandomBlinkerTriggersABlinkWithinItsInterval()
    {
        EngineLoop.Reset();
        var go = new GameObject("Eyes");
        var blinker = go.AddComponent<RandomBlinker>();
        blinker.animator = go.AddComponent<Animator>();

        // 85 frames ≈ 1.42 s must pass with no blink, then a blink must come within the next 160
        // frames. The allowed time is 1.5 to 4.05 s.
        EngineLoop.Run(85);
        Assert.False(blinker.animator.GetBool("blink"));
        Assert.True(EngineLoop.RunUntil(() => blinker.animator.GetBool("blink"), 160));
        Assert.InRange(Time.time, 1.5f, 4.05f);
        // The animator must hold exactly one parameter, of trigger type.
        Assert.Equal(AnimatorControllerParameterType.Trigger, Assert.Single(blinker.animator.parameters).type);
    }

    [Fact]
    public void ExplosionRemovesItselfOnceItsParticlesAreGone()
    {
        EngineLoop.Reset();
        var explosion = new GameObject("Explosion");
        var sparks = new GameObject("Sparks");
        sparks.transform.SetParent(explosion.transform);
        var ps = sparks.AddComponent<ParticleSystem>();
        explosion.AddComponent<Explosion>();
        explosion.GetComponentInChildren<ParticleSystem>().Play();
        // Play and Emit give the system 10 live particles.
        ps.Emit(10);

        EngineLoop.Run(60);
        ps.Stop();
        // After 240 frames (4 s) the object must still exist, with all 10 particles alive.
        EngineLoop.Run(180);
        Assert.True(explosion != null);
        Assert.Equal(10, ps.particleCount);
        // Emitted particles live the default five seconds after the system stops emitting.
        Assert.True(EngineLoop.RunUntil(() => explosion == null, 120));
        Assert.InRange(Time.time, 4.95f, 5.1f);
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

        // With destroyOnCollide as created, the ball must survive the trigger.
        bin.SendMessage("OnTriggerEnter", collider);
        EngineLoop.Step();
        Assert.True(ball != null);

        // Turned on, the same trigger must remove the ball, which is the body holding the
        // Rigidbody, not just the collider's own object. Destroy takes effect at the end of the
        // frame, hence the step.
        bin.destroyOnCollide = true;
        bin.SendMessage("OnTriggerEnter", collider);
        EngineLoop.Step();
        Assert.True(ball == null);
    }

    [Fact]
    public void DeepLinkHandlerFindsNoLinkOnTheDesktopPlayer()
    {
        EngineLoop.Reset();
        // These statics outlive a reset, so they are cleared before the handler starts.
        DeepLinkHandler.needReview = false;
        DeepLinkHandler.tokenRecovery = null;
        new GameObject("DeepLinks").AddComponent<DeepLinkHandler>();
        EngineLoop.Step();
        Assert.False(DeepLinkHandler.needReview);
        Assert.Null(DeepLinkHandler.tokenRecovery);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void DrawingActivityTakesTheBrushColourFromItsPaletteGradient()
    {
        EngineLoop.Reset();
        var go = new GameObject("K5_GME_DAR");
        // The activity stays inactive so its start-up never runs; SetColor is called directly.
        go.SetActive(false);
        var activity = go.AddComponent<K5_GME_DAR>();
        activity.colorPalette = new Gradient();
        activity.colorPalette.SetKeys(
            new[] { new GradientColorKey { color = Color.red, time = 0f }, new GradientColorKey { color = Color.blue, time = 0.5f } },
            new[] { new GradientAlphaKey { alpha = 1f, time = 0f } });
        activity.colorHandle = new GameObject("Handle").AddComponent<Image>();
        var slider = new GameObject("Slider").AddComponent<Slider>();

        // 0.125 is a quarter of the way to the blue key at 0.5, so red is 1 − 0.25 = 0.75 and blue
        // is 0.25.
        slider.value = 0.125f;
        activity.SetColor(slider);
        Assert.Equal(new Color(0.75f, 0f, 0.25f, 1f), activity.colorHandle.color);
        // 0.9 is past the last key, so the gradient holds blue; SetColor without a slider must
        // keep it.
        slider.value = 0.9f;
        activity.SetColor(slider);
        Assert.Equal(Color.blue, activity.colorHandle.color);
        activity.SetColor();
        Assert.Equal(Color.blue, activity.colorHandle.color);
    }

    [Fact]
    public void CharacterWalksToItsTargetOnTheNavMeshAndStops()
    {
        EngineLoop.Reset();
        var go = new GameObject("Character");
        var agent = go.AddComponent<NavMeshAgent>();
        var mover = go.AddComponent<CharacterMovementSimple>();
        mover.speed = 1f;
        CharacterMovementSimple arrived = null;
        // The callback hands back the mover that finished.
        mover.movementFinished = m => arrived = m;
        EngineLoop.Step();

        mover.WalkTo(new Vector3(7f, 2f, 0f));
        // isMoving must be true right after WalkTo, before any frame has run.
        Assert.True(mover.isMoving());
        Assert.True(EngineLoop.RunUntil(() => arrived != null, 600));
        // The agent walks 3.5 units a second; the game counts it arrived within 0.1 of the target.
        Assert.InRange(Time.time, 1.95f, 2f);
        Assert.InRange(go.transform.position.x, 6.9f, 7f);
        // After arrival the agent must be stopped and the mover idle.
        Assert.True(agent.isStopped);
        Assert.False(mover.isMoving());
    }
}
