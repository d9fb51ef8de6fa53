// Stand-in for the engine's video module (UnityEngine.Video): a player prepares at once and plays for the clip's length in game time; nothing draws.
namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        internal double length { get; set; }
    }

    public sealed class VideoPlayer : Behaviour
    {
        VideoClip source;
        bool playing;
        float startTime;

        public VideoClip clip { get => source; set { source = value; playing = false; isPrepared = false; } }
        public bool isPrepared { get; private set; }
        public Texture texture => null;
        public bool isPlaying => playing && Time.time < startTime + (source != null ? source.length : 0.0);

        public void Prepare() => isPrepared = true;

        public void Play()
        {
            isPrepared = true;
            playing = true;
            startTime = Time.time;
        }

        public void Stop()
        {
            playing = false;
            isPrepared = false;
        }
    }
}
