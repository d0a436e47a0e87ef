/*
 * Runs the single-player scene as a per-frame state machine. SetParameter must supply the life
 * count and player count before Init, which picks the joined players, builds the game system and
 * overlays, and starts in the EyeCatch intro. Each Loop reads pause input, advances the current
 * state, updates the shared BGM and draws. The intro hands over to GamePlaying, a decided game
 * moves to Win or Lose, and both a finished win screen and a retry call Init again to rebuild the
 * round.
 */
using System.Windows.Forms;
using Microsoft.DirectX;//D3D用の名前空間
using Microsoft.DirectX.Direct3D;//D3D用の名前空間
using System.Drawing;//GDI用の名前空間
using AltaZa;

namespace AltaZa
{
    class SceneOfSingleMode : SceneOfBase
    {
        enum STATE
        {
            GamePlaying = 0,
            Result=1,
            Pause=2,
            Win=3,
            Lose=4,
            EyeCatch=5
        }

        /// <summary>
        /// Changed by Loop, CheckKeyState and SetOfWinOrLose; Draw picks the overlay from it.
        /// </summary>
        STATE state;
        SingleGameSystem gs;

        SinglePauseContent pContent;
        SingleResultContent rContent;
        EyeCatch eContent;
        GameOverContent gContent;

        /// <summary>
        /// Static so the nested pause and game-over classes can stop it when they change scene.
        /// </summary>
        internal static BGM bgm;

        Player[] players;
        /// <summary>
        /// Static and set only through SetParameter, so they carry over when Init runs again for a
        /// retry.
        /// </summary>
        private static int m_lifePoint;
        private static int m_playerCount;
        string bossName;
        MyTexture black;

        /// <summary>
        /// Loads the overlay texture and creates the BGM once; players and contents are left to
        /// Init.
        /// </summary>
        public SceneOfSingleMode(MainForm p)
            : base(p)
        {
            black = new MyTexture();
            black.name = "blackBoard";
            MainForm.SearchOfTexture(ref black, "window");
            myScene = SCENE.シングルモードシーン;
            bgm = new BGM("resource/main1.mp3", 10000, 0, true);
        }
        public override void Init()
        {
            // Takes, in player order, the first m_playerCount players of MainForm.playerList that
            // picked in the single select (a decided cursor sets its player's IsJoin).
            players = new Player[m_playerCount];
            for (int i = 0, j = 0; i < m_playerCount; ++j)
            {
                if (MainForm.playerList[j].IsJoin) players[i++] = MainForm.playerList[j];
            }
            state = STATE.EyeCatch;

            // Built after players so the game system gets the selected ones. The contents below
            // are new objects, which also resets their counters and flags on each rerun.
            gs = new SingleGameSystem(this.parent, 0, 0, players, m_lifePoint);

            pContent = new SinglePauseContent();
            pContent.Initialize();


            // The boss is fixed and passed to the intro so its icon shows beside the players.
            bossName = "kanako";
            eContent = new EyeCatch(players,bossName);

            rContent = new SingleResultContent();
            gContent = new GameOverContent();
        }

        /// <summary>
        /// Checks every player in MainForm.playerList, not only the joined ones, so any controller
        /// can pause the game or answer the game-over screen.
        /// </summary>
        public override void CheckKeyState()
        {
            foreach (Player p in MainForm.playerList)
            {
                if (state == STATE.GamePlaying)
                {
                    if (p.Controller.IsPress(p.Controller.Pause))
                    {
                        state = STATE.Pause;
                    }
                }
                else if (state == STATE.Lose)
                {
                    gContent.CheckKeyState(p.Controller);
                }
            }
        }
        /// <summary>
        /// Input is read before the state switch so a pause press takes effect in the same frame,
        /// and Draw comes last so the frame shows the state just reached.
        /// </summary>
        public override void Loop()
        {
            CheckKeyState();
            switch (state)
            {
                case STATE.GamePlaying:
                    gs.Loop();
                    // Only a decided game leaves GamePlaying; NotDecision keeps it running next
                    // frame.
                    if (gs.GetNowState() != GAMESTATE.NotDecision)
                    {
                        SetOfWinOrLose();
                    }
                    break;
                // On the frame the pause opens, the same Pause press cannot close it, because
                // SinglePauseContent honours Pause only while its frameCount is not 0.
                case STATE.Pause:
                    pContent.Update();
                    if (!pContent.IsPause)
                        state = STATE.GamePlaying;
                    break;
                // Once the result has shown for over 120 frames, Init rebuilds the round and
                // restarts at the intro.
                case STATE.Win:
                    rContent.Update();
                    if (rContent.IsResult)
                    {
                        state = STATE.EyeCatch; 
                        Init(); 
                    }
                    break;
                // InitializeGame and Play run once, on the frame the intro ends, so the game and
                // music start together.
                case STATE.EyeCatch:
                    eContent.Update();
                    if (eContent.IsEnd)
                    {
                        state = STATE.GamePlaying;
                        gs.InitializeGame();
                        bgm.Play();
                    }
                    break;
                // Stays here until GameOverContent sees an A press through CheckKeyState; a D
                // press leaves the scene instead.
                case STATE.Lose:
                    gContent.Update();
                    if (gContent.IsRetry)
                    {
                        state = STATE.EyeCatch;
                        Init();
                    }
                    break;
            }

            if (bgm != null)
                bgm.Update();

            // Result has no case in either switch, so once it is set the loop only updates the BGM
            // and draws the game.
            if (gs.IsGameEnd)
            {
                state = STATE.Result;

            }
            Draw();
        }

        private void SetOfWinOrLose()
        {
            switch (gs.GetNowState())
            {
                case GAMESTATE.Win:
                    state = STATE.Win;
                    break;
                case GAMESTATE.Lose:
                    state = STATE.Lose;
                    break;
            }
        }

        /// <summary>
        /// gs.Render goes first and the overlay after it inside the same sprite batch, so the
        /// overlay sits over the game.
        /// </summary>
        public override void Draw()
        {
            MainForm.D3Ddevice.Clear(ClearFlags.Target | ClearFlags.ZBuffer, System.Drawing.Color.Red, 1.0f, 0);
            MainForm.D3Ddevice.BeginScene();
            MainForm._sprite.Begin(SpriteFlags.AlphaBlend);

            gs.Render();

            switch (state)
            {
                case STATE.Pause:
                    pContent.Draw(black);
                    break;
                case STATE.Win:
                    rContent.Draw(black);
                    break;
                case STATE.EyeCatch:
                    eContent.Render(black.texture);
                    break;
                case STATE.Lose:
                    gContent.Draw(black);
                    break;
            }

            MainForm._sprite.End();
            MainForm.D3Ddevice.EndScene();
            MainForm.D3Ddevice.Present();
        }

        /// <summary>
        /// For example, SetParameter(3, 2) makes the next Init take the first two joined players
        /// and pass 3 as the life value to SingleGameSystem.
        /// </summary>
        public static void SetParameter(int lifePoint,int playerCount)
        {
            m_lifePoint = lifePoint;
            m_playerCount = playerCount;

        }

        /// <summary>
        /// NotDecision while the round runs; Win and Lose pick the scene state in SetOfWinOrLose.
        /// </summary>
        internal enum GAMESTATE
        {
            NotDecision,
            Win,
            Lose,
        }

        /// <summary>
        /// Intro shown before each round: the player icons and the boss icon over a black screen.
        /// </summary>
        class EyeCatch
        {
            ICON[] playerIcon;
            ICON en;
            public ICON BossIcon
            {
                get { return en; }
                private set { en = value; }
            }

            int time = 0;
            /// <summary>
            /// Players are laid out on a diagonal, 60 pixels apart on both axes: player 0 at (100,
            /// 200), player 1 at (160, 260). The boss sits at (500, 200) at scale 2.
            /// </summary>
            public EyeCatch(Player[] pl, string bossName)
            {
                playerIcon = new ICON[pl.Length];
                for (int i = 0; i < playerIcon.Length; i++)
                {
                    playerIcon[i] = new ICON(new Vector2(100 + 60 * i, 200 + 60 * i), pl[i].CharaName, i);
                   playerIcon[i].Scale = 1.5f;
                }
                this.BossIcon = new ICON(new Vector2(500, 200), bossName,2);
                this.BossIcon.Scale = 2.0f;
            }

            public void Update()
            {
                time++;
            }

            public void Render(Texture black)
            {
                if (black != null)
                {
                    MainForm._sprite.Draw2D(black, Rectangle.Empty, new SizeF(640, 480), PointF.Empty, 0, Point.Empty, Color.Black);
                }

                foreach (ICON i in playerIcon)
                    i.Draw();

                BossIcon.Draw();
            }

            /// <summary>
            /// time starts at 0 and rises once per Update, so this turns true on the 121st Update.
            /// </summary>
            public bool IsEnd
            {
                get { return time > 120; }
            }
        }

        /// <summary>
        /// Win screen: counts frames like the intro and draws a red, partly transparent panel 420
        /// by 480 at x 100.
        /// </summary>
        class SingleResultContent
        {

            int time;

            public bool IsResult
            {
                get { return time > 120; }
            }


            public SingleResultContent()
            {

            }

            public void Update()
            {
                time++;
            }

            public void Draw(MyTexture black)
            {
                MainForm._sprite.Draw2D(black.texture, Rectangle.Empty, new SizeF(420, 480), PointF.Empty, 0, new PointF(100, 0), System.Drawing.Color.FromArgb(200, System.Drawing.Color.Red));
            }

        }

        /// <summary>
        /// Pause menu with three buttons. Update reads input into a one-frame state, acts on it,
        /// highlights the chosen button and keeps frameCount; IsPause goes false once the player
        /// resumes.
        /// </summary>
        class SinglePauseContent
        {
            enum BUTTON
            {
                BackMainGame = 0,
                BackCharaSelect = 1,
                BackTitle = 2
            }

            enum STATE
            {
                Up,
                Down,
                Push,
                Cancel,
                Stay
            }

            STATE state;

            bool isPause;
            public bool IsPause
            {
                get { return isPause; }
            }

            int nowContentNo;

            int frameCount;

            Button[] button;

            /// <summary>
            /// Each button cuts a 32-pixel-high strip from the "word" texture, 40 pixels lower per
            /// item and with its own width, and is placed 32 pixels lower per item: item 2 uses (0,
            /// 245, 220, 32) at (300, 264).
            /// </summary>
            public void Initialize()
            {
                button = new Button[3];
                int width = 0;
                for (int i = 0; i < button.Length; i++)
                {
                    switch (i)
                    {
                        case (int)BUTTON.BackMainGame: width = 240; break;
                        case (int)BUTTON.BackCharaSelect: width = 380; break;
                        case (int)BUTTON.BackTitle: width = 220; break;
                    }
                    button[i] = new Button("word", new Rectangle(0, 165 + 40 * i, width, 32), new Vector2(300, 200 + 32 * i), 0);
                }

                this.frameCount = 0;
            }

            /// <summary>
            /// isPause is set true first, so only an End during this frame can clear it. End zeroes
            /// frameCount before the increment below would leave it at 1, so the check after it
            /// puts it back to 0 for the next pause.
            /// </summary>
            public void Update()
            {
                isPause = true;
                CheckKeyState();

                switch (state)
                {
                    case STATE.Stay:
                        break;
                    case STATE.Up:
                    case STATE.Down:
                        Move();
                        break;
                    case STATE.Push:
                        Push();
                        break;
                    case STATE.Cancel:
                        nowContentNo = 0;
                        MainForm.SetOfSound("cursor2");
                        break;
                }

                // The selected button is fully opaque and the others are drawn at alpha 128.
                for (int i = 0; i < button.Length; ++i)
                {
                    if (i == nowContentNo)
                    {
                        button[i].c.Alpha = 255;
                    }
                    else
                    {
                        button[i].c.Alpha = 128;
                    }
                }

                frameCount++;
                if (!isPause)
                    frameCount = 0;
            }

            /// <summary>
            /// Wraps at both ends: Up from item 0 goes to item 2, and Down from item 2 goes to item
            /// 0.
            /// </summary>
            void Move()
            {
                MainForm.SetOfSound("cursor3");
                if (state == STATE.Up)
                {
                    if (nowContentNo > 0)
                    {
                        nowContentNo--;
                    }
                    else
                    {
                        nowContentNo = button.Length - 1;
                    }
                }
                else
                {
                    if (nowContentNo < button.Length - 1)
                    {
                        nowContentNo++;
                    }
                    else
                    {
                        nowContentNo = 0;
                    }
                }
            }

            /// <summary>
            /// Resuming only ends the pause; leaving for character select or the title also stops
            /// the shared BGM.
            /// </summary>
            void Push()
            {
                MainForm.SetOfSound("cursor1");
                switch (nowContentNo)
                {
                    case (int)BUTTON.BackMainGame:
                        End();
                        break;

                    case (int)BUTTON.BackCharaSelect:
                        MainForm.SetScene(SCENE.シングルキャラクタ選択シーン);
                        SceneOfSingleMode.bgm.Stop();
                        break;

                    case (int)BUTTON.BackTitle:
                        MainForm.SetScene(SCENE.タイトルシーン);
                        SceneOfSingleMode.bgm.Stop();
                        break;
                }

            }

            /// <summary>
            /// For each player only the first match in the order Down, Up, A, D, Pause counts, and
            /// a later player in the list overrides an earlier one. With no press the state drops
            /// to Stay, so each action runs for one frame.
            /// </summary>
            void CheckKeyState()
            {
                bool isOk = false;
                foreach (Player item in MainForm.playerList)
                {
                    if (item.Controller.IsPress(item.Controller.Down))
                    {
                        state = STATE.Down;
                        isOk = true;
                    }
                    else if (item.Controller.IsPress(item.Controller.Up))
                    {
                        state = STATE.Up;
                        isOk = true;
                    }
                    else if (item.Controller.IsPress(item.Controller.A))
                    {
                        state = STATE.Push;
                        isOk = true;
                    }
                    else if (item.Controller.IsPress(item.Controller.D))
                    {
                        state = STATE.Cancel;
                        isOk = true;
                    }
                    else if (item.Controller.IsPress(item.Controller.Pause) && frameCount != 0)
                    {
                        End();
                        isOk = true;
                        MainForm.SetOfSound("cursor2");
                    }
                }

                if (!isOk)
                    state = STATE.Stay;
            }

            void End()
            {
                this.frameCount = 0;
                this.isPause = false;

                state = STATE.Stay;
            }

            public void Draw(MyTexture black)
            {
                if (black.texture != null)
                {
                    MainForm._sprite.Draw2D(black.texture, Rectangle.Empty, new SizeF(640, 480), PointF.Empty, 0, PointF.Empty, Color.FromArgb(128, Color.White));
                }

                foreach (Button b in button)
                    b.Draw();
            }
        }

        /// <summary>
        /// Lose screen: A asks for a retry and D goes to the title. IsRetry is never cleared here;
        /// Loop's call to Init replaces the object, which starts with it false.
        /// </summary>
        class GameOverContent
        {
            bool eo;
            public bool IsRetry
            {
                get { return eo; }
                private set { eo = value; }
            }

            public GameOverContent()
            {

            }
            public void CheckKeyState(GameController gc)
            {
                if (gc.IsPress(gc.A))
                {
                    this.IsRetry = true;
                }
                else if (gc.IsPress(gc.D))
                {
                    MainForm.SetScene(SCENE.タイトルシーン);
                    SceneOfSingleMode.bgm.Stop();
                }
            }
            public void Update()
            {
            }

            public void Draw(MyTexture black)
            {
                MainForm._sprite.Draw2D(black.texture, Rectangle.Empty,new SizeF(420,480), PointF.Empty, 0, new PointF(100, 0), System.Drawing.Color.FromArgb(200, System.Drawing.Color.Red));
            }
        }
    }
}
