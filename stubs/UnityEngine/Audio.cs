// Stand-in for Unity's audio: sources report playing for their clip's length (or until stopped
// when looping) and print when a sound starts or stops; the listener's pause flag is kept.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public int priority = 128;
        public bool playOnAwake;
        [System.NonSerialized] bool playing;
        [System.NonSerialized] float endTime;

        public bool isPlaying
        {
            get { return playing && !destroyed && (loop || Time.time < endTime); }
        }

        public void Play()
        {
            playing = true;
            // The end time ignores pitch and AudioListener.pause, whereas Unity plays faster or
            // slower with pitch and halts sources while the listener is paused.
            endTime = Time.time + (clip != null ? clip.length : 0f);
            Debug.Log("sound: play " + ClipName() + (loop ? " (loop)" : ""));
        }

        public void Stop()
        {
            if (isPlaying)
            {
                Debug.Log("sound: stop " + ClipName());
            }
            playing = false;
        }

        public void Pause()
        {
            playing = false;
        }

        string ClipName()
        {
            return clip != null ? clip.name : "(no clip)";
        }
    }

    public sealed class AudioListener : Behaviour
    {
        static bool paused;

        public static bool pause
        {
            get { return paused; }
            set
            {
                if (paused != value)
                {
                    Debug.Log(value ? "sound: muted" : "sound: unmuted");
                }
                paused = value;
            }
        }

        public static float volume = 1f;
    }
}
