// Stands in for UnityEngine's audio: AudioClip, AudioSource (play state only, no sound), AudioListener.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>
        /// Unlike Unity, whose AudioClip has no public constructor, this stub builds a clip from a
        /// name and a length.
        /// </summary>
        public AudioClip(string name, float length = 1)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool playOnAwake;
        bool _playing;
        double _end;

        public bool isPlaying => _playing && (loop || EngineHost._unscaled < _end);

        public void Play()
        {
            _playing = clip != null;
            _end = EngineHost._unscaled + (clip != null ? clip.length : 0);
        }

        public void Stop() => _playing = false;
        public void PlayOneShot(AudioClip clip)
        {
            _playing = true;
            _end = EngineHost._unscaled + clip.length;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }
}
