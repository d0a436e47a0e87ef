/*
 * Runs the result screen shown between rounds, which SceneOfMain updates each frame and leaves
 * once IsResult turns false. In Stay it counts frames. At frame 60, or earlier on an A press, it
 * adds a shrinking Star for each joined player whose win count changed. At frame 420, or on A once
 * the newest star is rolling, it checks whether someone reached the required wins. If not, Reset
 * ends the screen for the next round; if so, GameEnd pulses the end banner until A records play
 * and win counts in diagram.dam and returns to character select.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

using Microsoft.DirectX;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

namespace AltaZa
{
    class ResultContent
    {
        private enum STATE
        {
            Stay = 0b1,
            Back = 0b10,
            GameEnd = 0b100
        }

        /// <summary>
        /// Frame counts within Stay: stars appear at 60 and the round is decided at 420.
        /// </summary>
        private enum CutPoint
        {
            SetUpTime = 60,
            EndTime = 420
        }

        private STATE state;

        private List<ICON> iconList;
        private List<Star> starList;
        private int time;

        /// <summary>
        /// Wins a player needs to end the match, passed in by SceneOfMain.
        /// </summary>
        private int endWinCount;
        private bool isResult;

        /// <summary>
        /// Most recently created star; null until SetUp finds a changed win count, and cleared
        /// again by Reset.
        /// </summary>
        private Star nowStar;

        private Button endIcon;
        private Button playerIcon;

        private Player winner;

        private List<ScoreData> Datas;

        private static int PlayCount { get; set; }

        public bool IsResult
        {
            get
            {
                return isResult;
            }
        }

        /// <summary>
        /// Win counts already shown as stars, indexed by position in playerList, so at most four
        /// players are expected; they persist across Reset and start over only with a new
        /// ResultContent.
        /// </summary>
        int[] winCount = new int[4];

        /// <summary>
        /// コンストラクタ
        /// カウントを初期化し，Playerから情報をもとにリストを初期化する
        /// </summary>
        public ResultContent(int endCount)
        {
            time = 0;
            endWinCount = endCount;
            starList = new List<Star>();

            iconList = new List<ICON>();

            endIcon = new Button("word", new Rectangle(0, 280, 220, 40), new Vector2(350, 390), 0);


            for (int i = 0; i < MainForm.playerList.Count; i++)
            {
                if (MainForm.playerList[i].IsJoin)
                {
                    // Rows use the player's playerList index, not a count of joined players, so y
                    // = 50 + 96*i lines up with the stars SetUp places; e.g. index 2 sits at y =
                    // 242.
                    ICON icon = new ICON(new Vector2(160, 50 + 96 * i), MainForm.playerList[i].CharaName, 0);
                    iconList.Add(icon);
                }
            }

            state = STATE.Stay;
        }

        private bool LoadScoreData()
        {
            Datas = new List<ScoreData>();
            string datafileName = "diagram.dam";
            if (!File.Exists(datafileName))
            {
                MessageBox.Show(datafileName + "が見つかりませんでした！");
                return false;
            }
            StreamReader sr = new StreamReader(datafileName, System.Text.Encoding.GetEncoding("Shift_JIS"));
            string line;
            string[] contents;

            Random rand = new Random(Environment.TickCount);
            int a = 0;

            try
            {
                while ((line = sr.ReadLine()) != null)
                {
                    // Each line holds name, play count, win count; a line with fewer than three
                    // fields or a non-numeric count throws and lands in the catch below, returning
                    // false.
                    contents = line.Split(new char[] { ',' });
                    ScoreData sd = new ScoreData();
                    a = rand.Next(30, 150);
                    sd.SetScore(contents[0], int.Parse(contents[1]), int.Parse(contents[2]));
                    Datas.Add(sd);
                }


                sr.Close();
            }
            catch
            {
                MessageBox.Show(datafileName + "の中身が正常に読み込めませんでした。ファイルが壊れている恐れがあります");
                return false;
            }

            return true;
        }


        /// <summary>
        /// 更新処理
        /// 星が戦闘中はwinCountに差があるかどうかを調べ，状態遷移を行う
        /// 状態はStay状態・戻る状態・ゲーム終了状態
        /// </summary>
        public void Update()
        {
            // Set on every frame, so only Reset, which runs after this, can report the screen as
            // finished to SceneOfMain.
            isResult = true;

            foreach (var star in this.starList)
            {
                star.Update();
            }

            switch (this.state)
            {
                case STATE.Stay:
                    Stay();
                    break;
                case STATE.Back:
                    Reset();
                    break;
                case STATE.GameEnd:
                    GameEnd();
                    break;
            }
        }

        /// <summary>
        /// リセット命令
        /// 保持している star をすべて消し，変数を初期化.
        /// </summary>
        private void Reset()
        {
            // Stars are not removed: they stay in starList frozen at base scale on their first
            // frame and keep being drawn, so earlier wins remain visible next round.
            foreach (var star in this.starList)
            {
                star.SetStay();
            }

            time = 0;
            isResult = false;
            state = STATE.Stay;
            nowStar = null;
        }

        private void SetUp()
        {
            for (int i = 0; i < MainForm.playerList.Count; i++)
            {
                Player player = MainForm.playerList[i];
                if (player.IsJoin)
                {
                    // A star is added only when a player's WinCount differs from what was last
                    // shown; e.g. player index 1 reaching 2 wins gets a star at (280, 146).
                    if (this.winCount[i] != player.WinCount)
                    {
                        Star star = new Star(new PointF(200 + 40 * player.WinCount, 50 + 96 * i));
                        this.starList.Add(star);
                        // When several counts changed, nowStar ends up as the last star created.
                        this.nowStar = star;
                        this.winCount[i] = player.WinCount;
                    }
                }
            }
        }

        private void Stay()
        {

            this.time++;
            if (time == (int)CutPoint.SetUpTime)
            {
                SetUp();
            }
            else if (time == (int)CutPoint.EndTime)
            {
                CheckOfWinner();
            }

            foreach (var player in MainForm.playerList)
            {
                if (player.Controller.IsPress(player.Controller.A))
                {
                    // Pressing A before any star exists runs SetUp at once and sets time to 60, so
                    // the scheduled SetUp at frame 60 does not run twice; if no count changed,
                    // nowStar stays null and each press sets time back to 60.
                    if (nowStar == null)
                    {
                        SetUp();
                        time = (int)CutPoint.SetUpTime;
                    }
                    else if (nowStar.IsRoll)
                    {
                        // Once the newest star has finished shrinking, A skips the wait for frame
                        // 420.
                        CheckOfWinner();
                    }
                }
            }

        }

        private void CheckOfWinner()
        {
            // The first player in playerList order who reached the target wins; playerIcon is
            // built here right before state becomes GameEnd, so Draw has it whenever it draws it.
            foreach (Player p in MainForm.playerList)
            {
                if (p.WinCount >= this.endWinCount)
                {
                    MainForm.SetOfSound("gameEnd");
                    this.state = STATE.GameEnd;
                    winner = p;

                    // The rectangle's Y steps by 38 per PlayerNumber; e.g. PlayerNumber 1 gives Y
                    // = 358.
                    playerIcon = new Button("word", new Rectangle(0, 320 + winner.PlayerNumber * 38, 220, 39), new Vector2(350, 430), 0);

                    return;
                }
            }
            this.state = STATE.Back;
        }

        private bool PlayGameCount()
        {
            PlayCount++;
            if (PlayCount >= 100)
            {
                return true;
            }

            return false;
        }

        private bool SaveScoreData()
        {

            // The file is reloaded first, so if it is missing or unreadable nothing is written.
            if (!LoadScoreData()) return false;

            foreach (Player player in MainForm.playerList.Where(pl => pl.IsJoin))
            {
                // Entries are matched by character name, so players using the same character
                // update the same entry.
                ScoreData sd = Datas.Find(s => s.Name == player.CharaName);
                if (sd != null)
                {
                    sd.AddPlayCount();
                    if (player.WinCount >= this.endWinCount)
                    {
                        sd.AddWinCount();
                    }

                }
                else
                {
                    sd = new ScoreData();
                    sd.SetScore(player.CharaName, 0, 0);
                    sd.AddPlayCount();
                    if (player.WinCount >= this.endWinCount)
                    {
                        sd.AddWinCount();
                    }
                    Datas.Add(sd);

                }
            }

            string datafileName = "diagram.dam";
            // Rewrites the whole file in Shift_JIS, one name,plays,wins line per entry, in the
            // order read with any new entries at the end.
            StreamWriter sw = new StreamWriter(datafileName, false, System.Text.Encoding.GetEncoding("Shift_JIS"));
            foreach (ScoreData sd in Datas)
            {
                string line = sd.Name + ',' + sd.PlayCount + ',' + sd.WinCount;
                sw.WriteLine(line);
            }

            sw.Close();
            return true;
        }

        private void GameEnd()
        {
            // On entering GameEnd, time is already past 60, so the first frame resets it; after
            // that the banner scale grows while time is 1 to 29, shrinks while it is 30 to 59,
            // then restarts.
            time++;
            if (time < 30)
            {
                endIcon.Scale += 0.005f;
            }
            else if (time < 60)
            {
                endIcon.Scale -= 0.005f;
            }
            else
            {
                this.time = 0;
            }

            foreach (Player player in MainForm.playerList)
            {
                // A saves the score file, stops the battle music and the end sound, and moves to
                // character select.
                if (player.Controller.IsPress(player.Controller.A))
                {
                    SaveScoreData();
                    SceneOfMain.bgm.Stop();

                    MainForm.SetScene(SCENE.キャラクター選択シーン);
                    MainForm.StopOfSound("gameEnd");
                }
            }
        }


        /// <summary>
        /// 描画命令
        /// iconListで初期化しているアイコンを描画し，その後starを描く
        /// </summary>
        public void Draw(MyTexture black)
        {

            //背景
            MainForm._sprite.Draw2D(black.texture, Rectangle.Empty, new SizeF(420, 480), PointF.Empty, 0, new PointF(100, 0), Color.FromArgb(200, Color.White));

            foreach (ICON i in iconList)
            {
                // Each icon is drawn at 96x96, using half its Width and Height as the center
                // point, at the ICON's stored position.
                MainForm._sprite.Draw2D(i.Texture, Rectangle.Empty, new SizeF(96, 96), new PointF(i.Width / 2, i.Height / 2), 0, new PointF(i.PositionX, i.PositionY), Color.White);
            }


            foreach (Star star in starList) star.Draw();

            if (state == STATE.GameEnd)
            {
                endIcon.Draw();
                playerIcon.Draw();
            }
        }

        /// <summary>
        /// Animated win marker. It starts at 20 times its size and shrinks by 10% per Update; after
        /// 19 Updates it is about 2.70, so the 20th plays the sound and switches to Roll at scale
        /// 3. Roll steps through four 28x32 frames stacked vertically in the texture.
        /// </summary>
        private class Star
        {

            enum STATE
            {
                Stay = 0,
                Reduction = 0b1,
                Roll = 0b10

            }

            STATE state;

            /// <summary>
            /// Shared by every Star and loaded only on the first construction.
            /// </summary>
            static MyTexture t;
            PointF _position;
            PointF _destination;

            int frame;
            int frameCount;
            int frameMax;

            float _scale;

            Rectangle _rect;
            SizeF _size;


            public bool IsRoll
            {
                get
                {
                    return state == STATE.Roll;
                }
            }

            public bool IsStay
            {
                get
                {
                    return state == STATE.Stay;
                }
            }

            public Star(PointF destination)
            {
                if (t == null)
                {
                    t = new MyTexture();
                    t.name = "star";
                    MainForm.SearchOfTexture(ref t, "window");
                }

                _destination = destination;

                frameCount = 0;
                frameMax = 4;
                frame = 0;
                _scale = 20;

                _rect = new Rectangle(0, 0, 28, 32);

                this.state = STATE.Reduction;
            }

            public void Update()
            {

                switch (this.state)
                {
                    case STATE.Stay:
                        return;
                    case STATE.Reduction:
                        Reducation();
                        break;
                    case STATE.Roll:
                        Roll();
                        break;
                }

            }

            private void Reducation()
            {
                if (_scale > 3)
                {
                    _scale *= 0.9f;
                }
                else
                {
                    MainForm.SetOfSound("point");
                    SetRoll();
                }


            }


            private void Roll()
            {
                frameCount++;
                // Every 8th update advances the frame, cycling 0, 1, 2, 3, 0, and moves the source
                // rectangle down 32 pixels per frame.
                if (frameCount % 8 == 0)
                {
                    if (frame >= frameMax - 1)
                    {
                        frame = 0;
                    }
                    else
                    {
                        frame++;
                    }

                    _rect.Y = 32 * frame;
                }
            }

            public void Draw()
            {
                // Drawn at 28x32 times _scale, so a new star at scale 20 is 560x640.
                MainForm._sprite.Draw2D(t.texture, _rect, new SizeF(_rect.Width * _scale, _rect.Height * _scale), new PointF(_rect.Width / 2, _rect.Height / 2), 0, _destination, Color.White);
            }

            public void SetRoll()
            {
                this.state = STATE.Roll;
                this._scale = 3;
            }

            public void SetStay()
            {
                this.state = STATE.Stay;
                this._scale = 3;
                this.frame = 0;
                _rect.Y = 0;
            }
        }
    }
}
