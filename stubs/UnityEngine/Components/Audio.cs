// Stand-in for UnityEngine.AudioSource and AudioClip (nothing is heard): play state and time advance for the clip's length.
// Host hook (not Unity API): AudioSource.played is raised by each Play that starts a clip (the console's speaker).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1, time;
        public bool loop, playOnAwake = true;
        [System.NonSerialized] bool playing, awoken; // awoken: playOnAwake is honoured on the first update unless Play/Stop came first

        public bool isPlaying { get { return playing; } }
        public static event System.Action<AudioSource> played;

        /// <summary>Restarts a playing source; a stopped one starts from `time`.</summary>
        public void Play()
        {
            awoken = true;
            if (playing) time = 0;
            playing = clip != null;
            if (playing) played?.Invoke(this);
        }

        public void Stop() { awoken = true; playing = false; time = 0; }

        // Audio runs in real time: unscaled, times pitch.
        protected internal override void EngineUpdate()
        {
            if (!awoken) { awoken = true; if (playOnAwake && !playing) Play(); }
            if (!playing) return;
            if (clip == null) { Stop(); return; }
            time += Time.unscaledDeltaTime * pitch;
            if (time < clip.length) return;
            if (!loop) Stop(); else if (clip.length > 0) time %= clip.length;
        }
    }
}
