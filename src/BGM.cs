/*
 * Plays one audio file as background music with optional looping. The constructor opens the file
 * and stores the loop settings, and Play starts it at the shared volume. Update has to be called
 * repeatedly so that volume changes and loop jumps take effect. The static volume is shared by
 * every BGM instance; SetVolume sets it and GetVolume reads it back on a 0 to 100 scale.
 */
using Microsoft.DirectX.AudioVideoPlayback;

namespace AltaZa
{
    //    double  Audio.CurrentPosition
    //現在の再生位置を秒単位で取得または設定します。
    //double  Audio.Duration
    //音声または動画のトラックの長さを秒単位で取得します。(読み取り専用)
    internal class BGM
    {
        private Audio music;

        /// <summary>
        /// Update compares loopPoint against End to mean loop at the track's end; read as a
        /// position it would be 10000 seconds.
        /// </summary>
        public enum LOOPPOINT
        {
            End = 10000,
        }

        //パラメータとして指定されるループポイントまで再生されたらループする。
        private double loopPoint;
        //曲終了時無音ループなら0秒指定で頭から行けて楽
        private double startPoint;
        //ループしないときもある。
        private bool isLoop;

        /// <summary>
        /// 初期化と名前の指定
        /// 
        /// </summary>
        /// <param name="name">ファイル名。拡張子はこちら側で指定してるからいらないかも。</param>
        /// <param name="LoopPoint">
        ///ループ再生する場合はEndで指定。
        ///ループ再生しない場合は秒単位で指定。
        /// </param>
        /// <param name="StartPoint">ループポイントまで再生されると戻ってくる位置</param>
        /// <param name="IsLoop">ループするかどうか。ループしない場合はStartPOintは用途がないので注意。</param>
        public BGM(string name,double LoopPoint,double StartPoint,bool IsLoop)
        {
            music = new Audio(name);
            loopPoint = LoopPoint;
            startPoint = StartPoint;
            isLoop = IsLoop;
        }

        //自分が取得した値をボリュームに入れてしま
        static int volume = 0;
        static public void SetVolume(int _volume)
        {
            // Maps the 0 to 100 option scale to the player's volume, where 0 is full level and
            // -10000 silence: 0 gives -10000, 1 gives -1980, 50 gives -1000 and 100 gives 0.
            volume = _volume == 0 ? -10000 : -2000 + (_volume * 20);
        }

        static public int GetVolume()
        {
            // Inverts SetVolume: -1000 gives -50 + 100 = 50, and the untouched start value 0 reads
            // as 100.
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
                return (volume / 20) + 100;
            }
        }


        /// <summary>
        /// 初期化時の一度のみの使用を想定。
        /// この時点で音量は決まっている前提とする。
        /// 
        /// たとえば現在の音量が100の場合
        /// 音量が50で聞こえるファイルをbgm再生後に
        /// musicのvolumeを-2000にしてとりあえず再生。
        /// そうすると、いつかUpdateで音量が再設定されて音量が100になる。
        /// 
        /// 下記のようにやりたいのならLoadContentの最後にStopを使えば望む結果となる。
        /// 
        /// </summary>
        public void Play()
        {
            music.Volume = volume;
            music.Play();
        }

        /// <summary>
        /// BGMクラスが使えることかつ音量が0でない前提で記述
        /// </summary>
        public void Update()
        {
            //オプション設定で音楽ボリュームが変更されたかもしれないので
            if (music.Volume != volume)
            {
                // Copies the shared volume whenever it differs, so a SetVolume call reaches a
                // playing track on its next Update.
                music.Volume = volume;
            }

            //音楽が終了したかチェックするフラグがたっている場合
            if (isLoop)
            {
                //曲の終わりでループする場合
                if (loopPoint == (double)LOOPPOINT.End)
                {
                    // The 0.1 second margin catches the end even though Update only samples the
                    // position between frames and may never see it equal Duration.
                    if (music.CurrentPosition > music.Duration - 0.1f)//余裕多めに
                    {
                        music.CurrentPosition = startPoint;
                    }
                }

                // With a numeric loop point, loopPoint 90 and startPoint 12 send playback back to
                // 12 s on the first Update at or past 90 s.
                if (music.CurrentPosition >= loopPoint)
                {
                    music.CurrentPosition = startPoint;
                }
            }
        }

        /// <summary>
        /// 再生を中止する。
        /// </summary>
        public void Stop()
        {
            music.Stop();
        }

        /// <summary>
        /// 現在の再生がBGMの区別がつかないの、邪魔だろうけど
        /// 危険でもあるし置いておく。
        /// </summary>
        /// <returns></returns>
        public bool IsStop()
        {
            if (music.Paused)
            {
                return true;
            }
            return false;
        }

    }
}
