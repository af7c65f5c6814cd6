// Stand-in for Unity's UnityEngine.AudioSource: plays an AudioClip as a device that prints one line
// per play, stop and mute change; a clip that does not loop is done after clip.length seconds of
// unscaled time.
using System.Globalization;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private bool mute_;
        private bool playing;
        private string playingName;
        private float playedFor;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying { get { return playing; } }

        public bool mute
        {
            get { return mute_; }
            set
            {
                if (mute_ == value) return;
                mute_ = value;
                Debug.Log("[sound] mute " + (value ? "on" : "off"));
            }
        }

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            playingName = clip.name;
            playedFor = 0f;
            Debug.Log(string.Format(CultureInfo.InvariantCulture, "[sound] play {0} ({1}vol {2:0.00})",
                playingName, loop ? "loop, " : "", volume));
        }

        public void Stop()
        {
            if (!playing) return;
            playing = false;
            Debug.Log("[sound] stop " + playingName);
        }

        internal override void EngineUpdate()
        {
            if (!playing || loop) return;
            playedFor += Time.unscaledDeltaTime;
            if (clip == null || playedFor >= clip.length) playing = false;
        }
    }
}
