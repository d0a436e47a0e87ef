// Stand-in for Managed DirectX 1.1 (Microsoft.DirectX.DirectSound): only the types and members that
// src/ calls, written from those callers. Not Microsoft's code and not a sound device: a buffer reads
// its PCM WAV and keeps the state that SE.cs reads; nothing is played.
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Microsoft.DirectX.DirectSound
{
    public enum CooperativeLevel { Priority = 2 }
    [Flags] public enum BufferPlayFlags { Default = 0 }

    public class Device
    {
        public void SetCooperativeLevel(Control window, CooperativeLevel level) { }
    }

    public class SecondaryBuffer
    {
        private int position;
        public int Volume;

        /// <summary>Reads a RIFF WAVE stream; anything else is refused as DirectSound refuses it.</summary>
        public SecondaryBuffer(Stream stream, Device device)
        {
            byte[] header = new byte[12];
            if (stream.Read(header, 0, 12) < 12 || Encoding.ASCII.GetString(header, 0, 4) != "RIFF"
                || Encoding.ASCII.GetString(header, 8, 4) != "WAVE")
                throw new DirectXException("not a WAV stream");
        }

        public int PlayPosition { get { return position; } }
        public void SetCurrentPosition(int newPosition) { position = newPosition; }
        public void Play(int priority, BufferPlayFlags flags) { }
        public void Stop() { }
    }
}
