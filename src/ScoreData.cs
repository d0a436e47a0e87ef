/*
 * Keeps per-character battle records and ranks them. A ScoreData holds a character's play and win
 * counts, a win percentage, a display name and a small looping sprite. The ClassExtensios list
 * extensions sort by play count or by percentage, highest first, and give tied entries a shared
 * rank. SetScore fills an entry and SetRank also sets its animation speed. Update and Draw then
 * run each frame, and Draw lays out rank, sprite, name, play count and percentage in one row.
 */
using System;
using System.Collections.Generic;
using Microsoft.DirectX;
using System.Drawing;
using Microsoft.DirectX.Direct3D;

namespace AltaZa
{
    static class ClassExtensios
    {
        /// <summary>
        /// Convert a Vector2 to drawing points; Point truncates toward zero, so (3.7, -1.2) becomes
        /// (3, -1).
        /// </summary>
        public static PointF PointF(this Vector2 s)
        {
            return new PointF(s.X, s.Y);
        }

        public static Point Point(this Vector2 s)
        {
            return new Point((int)s.X, (int)s.Y);
        }

        private class PlayCountSortCompare : IComparer<ScoreData>
        {
            public int Compare(ScoreData x, ScoreData y)
            {
                // Returns y minus x, so larger play counts sort first.
                return y.PlayCount - x.PlayCount;
            }
        }

        public static void SortByPlayCount(this List<ScoreData> data)
        {
            PlayCountSortCompare comp = new PlayCountSortCompare();
            data.Sort(comp);
            // List.Sort is not stable, so equal entries may land in any order. Ranks then follow
            // position, and ties share the rank of the first equal entry: counts 10, 7, 7, 3 get
            // ranks 1, 2, 2, 4.
            int backCount = 0;

            for (int n = 0; n < data.Count; n++)
            {
                backCount = 0;
                if (n != 0)
                {
                    // Walks back over earlier entries with the same count. At n = 2 in that
                    // example, data[1] matches so backCount becomes 1, then data[0] differs,
                    // giving rank 2 - 1 + 1 = 2. The check below stops before index -1 when every
                    // earlier entry ties.
                    while (data[n].PlayCount == data[(n - 1) - backCount].PlayCount)
                    {
                        backCount++;

                        // 一つめのデータに戻ったとき反復終了
                        if (n - backCount - 1 < 0)
                        {
                            break;
                        }
                    }
                    data[n].SetRank(n - backCount + 1);
                }
                else
                {
                    data[n].SetRank(1);
                }
            }
        }

        private class WPSortCompare : IComparer<ScoreData>
        {
            public int Compare(ScoreData x, ScoreData y)
            {
                return y.WP - x.WP;
            }
        }

        /// <summary>
        /// Same ranking as SortByPlayCount, using WP instead of PlayCount.
        /// </summary>
        public static void SortByWP(this List<ScoreData> data)
        {
            WPSortCompare comp = new WPSortCompare();
            data.Sort(comp);
            int backCount = 0;

            for (int n = 0; n < data.Count; n++)
            {
                backCount = 0;
                if (n != 0)
                {
                    while (data[n].WP == data[(n - 1) - backCount].WP)
                    {
                        backCount++;

                        // 一つめのデータに戻ったとき反復終了
                        if (n - backCount - 1 < 0)
                        {
                            break;
                        }
                    }
                    data[n].SetRank(n - backCount + 1);
                }
                else
                {
                    data[n].SetRank(1);
                }
            }
        }
    }

    /// <summary>
    /// 戦績表示用。
    /// </summary>

    class ScoreData
    {
        #region フィールド

        /// <summary>
        /// Number of frames in the sprite's animation row.
        /// </summary>
        const int FRAME_MAX = 4;

        MyTexture tex;
        /// <summary>
        /// Source cell on the character sheet, a 24 × 32 cell in the row at y = 128 that Update
        /// moves along x.
        /// </summary>
        Rectangle rect;
        private string name;
        public string Name
        {
            get { return name; }
            private set { name = value; }
        }
        private int playCount;
        public int PlayCount
        {
            get { return playCount; }
            private set { playCount = value; }
        }
        private int winCount;
        public int WinCount
        {
            get { return winCount; }
            private set { winCount = value; }
        }
        /// <summary>
        /// Truncated win percentage, computed by SetScore and zeroed by DataClear; AddPlayCount and
        /// AddWinCount leave it unchanged.
        /// </summary>
        private int wp;
        public int WP
        {
            get { return wp; }
            private set { wp = value; }
        }

        private string charaName;
        public string CharaName
        {
            get { return charaName; }
            private set { charaName = value; }
        }

        private int rank;
        public int Rank
        {
            get { return rank; }
            set { rank = value; }
        }

        private int animationFrame;
        private int AnimationFrame
        {
            get { return animationFrame; }
            set { animationFrame = value; }
        }

        private int frameCount;
        private int FrameCount
        {
            get { return frameCount; }
            set { frameCount = value; }
        }

        /// <summary>
        /// Frames per animation step, twice the rank; it is 0 until SetRank runs.
        /// </summary>
        private int interval;
        private int Interval
        {
            get { return interval; }
            set { interval = value; }
        }

        #endregion

        /// <summary>
        /// ファイルの分解句に使う
        /// </summary>
        /// <param name="name"></param>
        /// <param name="playcount"></param>
        /// <param name="wincount"></param>
        public void SetScore(string name, int playcount, int wincount)
        {
            Name = name;
            WinCount = wincount;
            PlayCount = playcount;
            // 2 wins in 3 plays give 66.66…, stored as 66. No plays or no wins give 0, which also
            // avoids dividing by zero.
            WP = (PlayCount != 0 && WinCount != 0) ? (int)((WinCount / (float)PlayCount) * 100.0f) : 0;
            tex = new MyTexture();
            tex.name = Name;
            // The sprite texture is looked up under the raw data name in the chara group.
            MainForm.SearchOfTexture(ref tex, "chara");
            rect = new Rectangle(0, 128, 24, 32);
            CharaName = GetCharaName(name);
        }

        private string GetCharaName(string dataName)
        {
            // Maps a data name to its display name; any name without a case gets the default.
            switch (dataName)
            {
                #region 紅魔郷

                case "reimu":
                    return "霊夢";
                case "marisa":
                    return "魔理沙";
                case "sakuya":
                    return "咲夜";
                #endregion

                #region 妖々夢

                case "youmu":
                    return "妖夢";
                #endregion

                #region 萃夢想

                case "chirno":
                    return "チルノ";
                case "udonge":
                    return "優曇華院";
                #endregion

                #region 永夜抄

                case "sanae":
                    return "早苗";
                case "aya":
                    return "文";
                #endregion

                #region 花映塚

                case "alice":
                    return "アリス";
                case "tewi":
                    return "てゐ";
                case "meirin":
                    return "美鈴";
                #endregion

                #region 風神録

                case "lety":
                    return "レティ";
                case "yuka":
                    return "幽香";
                #endregion

                #region 地霊殿

                case "minoriko":
                    return "穣子";
                case "nitori":
                    return "にとり";

                #endregion

                #region 緋想天

                case "iku":
                    return "衣玖";
                #endregion

                #region 星蓮船

                case "parsee":
                    return "パルスィ";
                case "yugi":
                    return "勇儀";
                case "orin":
                    return "お燐";

                #endregion

                #region 神霊廟

                case "murasa":
                    return "村紗";

                #endregion

                #region 文花帖

                case "remilia":
                    return "レミリア";
                case "yuyuko":
                    return "幽々子";
                case "suika":
                    return "萃香";
                case "eirin":
                    return "永琳";
                case "eiki":
                    return "映姫";
                case "kanako":
                    return "神奈子";
                case "tenko":
                    return "天子";
                case "utsuho":
                    return "お空";
                #endregion

                #region 深秘録

                case "hijiri":
                    return "白蓮";
                case "flan":
                    return "フランドール";
                #endregion

                #region 求聞史紀

                case "ran":
                    return "藍";
                case "moko":
                    return "妹紅";
                case "suwako":
                    return "諏訪子";
                #endregion



                #region 幻想郷は全ていただきました。

                case "koishi":
                    return "こいし";
                case "nue":
                    return "ぬえ";
                case "yukari":
                    return "紫";
                case "kyoko":
                    return "響子";
                #endregion


                default:
                    return "名無し";
            }
        }

        public void SetRank(int r)
        {
            Rank = r;
            // Better ranks animate faster: rank 1 steps every 2 frames, rank 4 every 8.
            Interval = Rank * 2;
        }

        public void AddPlayCount()
        {
            PlayCount++;
        }

        public void AddWinCount()
        {
            WinCount++;
        }

        public void Update()
        {
            FrameCount++;
            // SetRank must run before the first Update, since Interval starts at 0 and a remainder
            // by zero throws. With Interval 4, the frame advances at counts 4, 8, 12 and so on.
            if (FrameCount % Interval == 0)
            {
                // Frames cycle 0, 1, 2, 3, 0, and the cell x becomes 0, 24, 48 or 72.
                if (AnimationFrame >= FRAME_MAX - 1)
                {
                    AnimationFrame = 0;
                }
                else
                {
                    AnimationFrame++;
                }

                rect.X =
                    (24 * (AnimationFrame));
            }
        }

        public void Draw(Vector2 pos)
        {
            // pos is a copy because Vector2 is a struct, so the offsets added below do not move
            // the caller's vector. The rank is right-aligned in two characters, 10 pixels below
            // pos.
            MainForm._font.DrawText
                (
                MainForm._sprite,
                 // 描画文字列
                 //情報
                    String.Format("{0,2}", Rank),
                 // 矩形
                    new System.Drawing.Point((int)pos.X, (int)pos.Y + 10),
                 // 文字色
                 Color.Yellow
                );

            // The sprite transform is reset to identity after each draw, so no transform is left
            // for the next item or caller.
            MainForm._sprite.Transform = Matrix.Identity;
            // Row layout from pos: sprite at x + 30, name at x + 54, play count at x + 204 and
            // percentage at x + 274, with all text 10 pixels below the sprite's top.
            pos.X += 30;

            MainForm._sprite.Draw2D
                (
                    tex.texture,//テクスチャ
                    rect,//描画範囲
                    new SizeF(24, 32),//各サイズで合わせて比率で拡縮
                    PointF.Empty,//回転軸
                    0,//角度(本当はラジアン)
                    pos.PointF(),//座標 
                    Color.White
                );

            MainForm._sprite.Transform = Matrix.Identity;
            pos.X += 24;
            pos.Y += 10;


            MainForm._font.DrawText
                (
                MainForm._sprite,
                 // 描画文字列
                 //情報
                    CharaName,
                 // 矩形
                    pos.Point(),
                 // 文字色
                 Color.White
                );

            MainForm._sprite.Transform = Matrix.Identity;
            pos.X += 150;

            // The play count is right-aligned in four characters, and the percentage in three
            // followed by %.
            MainForm._font.DrawText
                (
                MainForm._sprite,
                 // 描画文字列
                 //情報
                    String.Format("{0,4}",
                    PlayCount),
                 // 矩形
                    pos.Point(),
                 // 文字色
                 Color.Yellow
                );

            MainForm._sprite.Transform = Matrix.Identity;
            pos.X += 70;

            MainForm._font.DrawText
                (
                MainForm._sprite,
                 // 描画文字列
                 //情報
                    String.Format("{0,3}", WP) + '%',
                 // 矩形
                    pos.Point(),
                 // 文字色
                 Color.Yellow
                );

            MainForm._sprite.Transform = Matrix.Identity;
        }

        public void DataClear()
        {
            // Clears the counts and WP but leaves the rank, name and animation as they are.
            PlayCount = 0;
            WinCount = 0;
            WP = 0;
        }
    }
}
