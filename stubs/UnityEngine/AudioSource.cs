// Plain stand-in for the Unity engine: AudioSource, a sound player without output.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        // A played sound counts as playing until it is stopped or paused, or 60 frames have passed (unless it loops).
        private const int playFrames = 60;
        private bool playing;
        private int framesPlayed;

        public bool loop { get; set; }
        public float time { get; set; }

        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            playing = true;
            framesPlayed = 0;
        }

        public void Stop()
        {
            playing = false;
            time = 0f;
        }

        public void Pause()
        {
            playing = false;
        }

        internal void AdvanceFrame()
        {
            if (!playing) return;
            framesPlayed++;
            time += 1f / 60f;
            if (!loop && framesPlayed >= playFrames)
                Stop();
        }
    }
}
