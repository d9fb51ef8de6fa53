/*
 * Checks game classes whose results depend on engine state: the jaguar's clip per animator state
 * and its tap picks, the music player's volume and fade, the story ordering question's layout by
 * screen orientation, and the offline avatar colour. Frames run at 60 a second, so frame counts
 * below read as time.
 */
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
        // Two sources are added; the state-driven clip is expected on the second one, sounds[1].
        jaguar.AddAudioSources(go, 2);
        jaguar.sounds = go.GetComponents<AudioSource>();
        jaguar.clips = new[] { new AudioClip { name = "leg" }, new AudioClip { name = "up" }, new AudioClip { name = "look" } };

        // Each state must load its own clip: jaguar_up takes clips[1] and jaguar_look_around takes
        // clips[2], checked after a frame has run.
        anim.Play("Jaguar State.jaguar_up");
        EngineLoop.Step();
        Assert.Same(jaguar.clips[1], jaguar.sounds[1].clip);
        anim.Play("Jaguar State.jaguar_look_around");
        EngineLoop.Step();
        Assert.Same(jaguar.clips[2], jaguar.sounds[1].clip);

        // Each tap must set the animator's id to a value from 0 to 2 that differs from the one
        // before.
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
        // 0.6 is set before the first frame, so it is the start volume the player keeps.
        player.audioSource.volume = 0.6f;
        EngineLoop.Step();

        // An explicit volume of 0.85 applies to that call only; the next call without a volume
        // must fall back to 0.6.
        player.PlayClipForSeconds(new AudioClip { name = "genre" }, 3, 0.85f);
        Assert.Equal(0.85f, player.audioSource.volume);
        player.PlayClipForSeconds(new AudioClip { name = "violin" }, 1);
        Assert.Equal(0.6f, player.audioSource.volume);
        // 50 frames is about 0.83 s, still inside the 1-second play, so the volume is unchanged.
        // The fade to zero must then finish within 60 more frames, and the clip left loaded is the
        // last one played.
        EngineLoop.Run(50);
        Assert.Equal(0.6f, player.audioSource.volume);
        Assert.True(EngineLoop.RunUntil(() => player.audioSource.volume <= 0f, 60));
        Assert.Equal("violin", player.audioSource.clip.name);
    }

    /// <summary>
    /// Resets the engine and builds a DataManager, a general canvas of the given size and a
    /// ViewManager pointing at it. The tests expect the orientation to follow that canvas's width
    /// against its height.
    /// </summary>
    static RectTransform ScreenOf(float w, float h)
    {
        EngineLoop.Reset();
        new GameObject("DataManager").AddComponent<DataManager>();
        var canvas = new GameObject("CanvasGeneralElementsApp").AddComponent<RectTransform>();
        canvas.sizeDelta = new Vector2(w, h);
        new GameObject("ViewManager").AddComponent<ViewManager>().canvasGeneralElementsApp = canvas.gameObject;
        return canvas;
    }

    static UIStoryQuestionOrdering OrderingQuestion()
    {
        var go = new GameObject("OrderingQuestion");
        // The object stays inactive while its containers are assigned, so the component's start-up
        // sees them when it turns on.
        go.SetActive(false);
        var q = go.AddComponent<UIStoryQuestionOrdering>();
        q.optionsContainer = new GameObject("options").AddComponent<RectTransform>();
        q.cardsContainer = new GameObject("cards").AddComponent<RectTransform>();
        go.SetActive(true);
        return q;
    }

    [Fact]
    public void StoryOrderingQuestionInsetsItsRowsOnALandscapeScreenOnly()
    {
        ScreenOf(1600, 900);
        var q = OrderingQuestion();
        Assert.Equal(ViewManager.ORIENTATION_SCREEN.landscape, ViewManager.instance.GetOrientation());
        // On 1600x900 the options row is inset 400 on each side and the cards 200 on the left: a
        // quarter and an eighth of the width.
        Assert.Equal(400f, q.optionsContainer.offsetMin.x);
        Assert.Equal(-400f, q.optionsContainer.offsetMax.x);
        Assert.Equal(200f, q.cardsContainer.offsetMin.x);

        ScreenOf(900, 1600);
        q = OrderingQuestion();
        Assert.Equal(ViewManager.ORIENTATION_SCREEN.portrait, ViewManager.instance.GetOrientation());
        // On 900x1600 both containers must end with the same left offset.
        Assert.Equal(q.cardsContainer.offsetMin, q.optionsContainer.offsetMin);
    }

    [Fact]
    public void OfflineWorldAvatarTakesItsColourByNameAndKeepsItForAnUnknownName()
    {
        EngineLoop.Reset();
        var avatar = new GameObject("Avatar").AddComponent<UIAvatarWorldView>();
        avatar.backgroundColor = new GameObject("Background");
        var image = avatar.backgroundColor.AddComponent<UnityEngine.UI.Image>();
        // API.disconnect is static, so its old value is kept and restored in finally for the other
        // tests.
        bool was = API.disconnect;
        API.disconnect = true;
        try
        {
            avatar.SetAvatarColorBackground("green");
            Assert.Equal(new Color32(0x16, 0xCC, 0x90, 0xFF), (Color32)image.color);
            Assert.Same(ViewManager.green, avatar.color);
            // An unknown name must leave the previous colour in place.
            avatar.SetAvatarColorBackground("red");
            Assert.Equal(new Color32(0x16, 0xCC, 0x90, 0xFF), (Color32)image.color);
        }
        finally { API.disconnect = was; }
    }
}
