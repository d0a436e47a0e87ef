// Stand-in for Managed DirectX 1.1 (Microsoft.DirectX.AudioVideoPlayback): only the members that
// BGM.cs calls, written from that caller. Not Microsoft's code and not a media player: it opens no
// music file and keeps the state that BGM.cs reads.
namespace Microsoft.DirectX.AudioVideoPlayback
{
    public class Audio
    {
        public int Volume;
        public double CurrentPosition;
        public bool Paused { get; private set; }
        public bool Playing { get; private set; }
        public double Duration { get { return 0; } }

        public Audio(string fileName) { }

        public void Play() { Playing = true; Paused = false; }
        public void Stop() { Playing = false; Paused = false; CurrentPosition = 0; }
    }
}
