/*
 * Wraps one DirectSound secondary buffer as a sound effect, with a name and a pending-play flag.
 * SetSound must run before Play or Stop. Every SE shares one static volume, set through SetVolume
 * on a 0 to 100 scale.
 */
using Microsoft.DirectX.DirectSound;
using System.IO;

namespace AltaZa
{
    public class SE
    {
        private SecondaryBuffer sound;
        public SecondaryBuffer Sound
        {
            get
            {
                return sound;
            }
        }

        private string name;
        public string Name
        {
            get
            {
                return name;
            }
        }

        private bool isPlay;
        public bool IsPlay
        {
            get
            {
                return isPlay;
            }
        }


        public SE()
        {
            isPlay = false;
            name = "";
        }

        /// <summary>
        /// Starts at -1000, which GetVolume reads as 80. SetVolume maps 0 to -10000 and 50 to
        /// -2500, and GetVolume turns -2500 back into 50.
        /// </summary>
        static int volume = -1000;
        static public void SetVolume(int _volume)
        {
            volume = _volume == 0 ? -10000 : -5000 + (_volume * 50);
        }

        static public int GetVolume()
        {
            if (volume == 0)
            {
                return 100;
            }
            else if (volume == -10000)
            {
                return 0;
            }
            else
            {
                return (volume / 50) + 100;
            }
        }

        /// <summary>
        /// バッファーファイル
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="ms"></param>
        public void SetSound(string fileName, MemoryStream ms)
        {
            name = fileName;
            //　リソースストリームから、
            //　サウンドバッファを作成する
            sound = new SecondaryBuffer(ms, MainForm.SoundDevice);
        }

        /// <summary>
        /// Only marks the sound as wanted; Play clears the mark after starting the buffer.
        /// </summary>
        public void Stanby()
        {
            isPlay = true;
        }

        public void Play()
        {
            sound.Volume = volume;
            try
            {
                // Rewinds a buffer that has already played, so each Play starts from the
                // beginning; the Default flag plays it once without looping.
                if(sound.PlayPosition != 0)
                    //  サウンドを発生開始位置
                    sound.SetCurrentPosition(0);
                //　サウンドを再生する
                sound.Play(0, BufferPlayFlags.Default);
            }
            catch
            {
                // The exception is passed on unchanged, and isPlay then stays true.
                throw;
            }
            isPlay = false;
        }

        public void Stop()
        {
            sound.Stop();
        }
    }
}
