/*
 * Runs the battle scene as a three-state machine: each Loop reads the pause key, advances
 * whichever of GameSystem, PauseContent or ResultContent is active, updates the music and draws
 * the frame. A finished game moves it to Result. When the result screen clears IsResult the game
 * is reinitialized for the next round, and when the pause menu clears IsPause play resumes.
 * Settings are static and set through SetParameter, which must run before the scene is constructed
 * and initialized. bgm is static so the pause and result screens can stop it when they leave the
 * scene.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Reflection.Emit;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;

namespace AltaZa
{
    internal class SceneOfMain : SceneOfBase
    {
        enum STATE
        {
            GamePlaying,
            Result,
            Pause
        }

        STATE state;

        GameSystem gs;

        PauseContent pContent;
        ResultContent rContent;

        internal static BGM bgm;

        MyTexture black;

        static int WinCount { get; set; }
        static int BGMnumber { get; set; }
        static int StageNumber { get; set; }
        static bool IsHpMode { get; set; }

        static bool IsFairy { get; set; }
        private List<ScoreData> Datas { get; set; }


        public SceneOfMain(MainForm p) : base(p)
        {
            black = new MyTexture();
            black.name = "blackBoard";
            MainForm.SearchOfTexture(ref black, "window");

            // Stage, HP mode and fairy flags come from the static values SetParameter stored.
            gs = new GameSystem(p, StageNumber, GAMEMODE.NormalBattleMode, IsHpMode, IsFairy);

            this.myScene = SCENE.メインシーン;
        }

        public override void Init()
        {
            pContent = new PauseContent();
            pContent.Initialize();

            // Init builds a new result screen for each match, so its shown win counts start at
            // zero.
            rContent = new ResultContent(WinCount);
            // e.g. BGMnumber 2 plays ./resource/main2.mp3.
            bgm = new BGM("./resource/main" + BGMnumber + ".mp3", 10000, 1, true);
            bgm.Play();
            state = STATE.GamePlaying;
        }

        public override void CheckKeyState()
        {
            foreach (Player player in MainForm.playerList)
            {
                // A pause press switches state only while playing; from then on PauseContent reads
                // the keys.
                if (this.state == STATE.GamePlaying)
                {
                    if (player.Controller.IsPress(player.Controller.Pause))
                    {
                        this.state = STATE.Pause;
                    }

                }
            }

        }

        /// <summary>
        /// メインループ
        /// </summary>
        public override void Loop()
        {
            CheckKeyState();

            switch (this.state)
            {
                case STATE.GamePlaying:
                    this.gs.Loop();
                    break;
                case STATE.Pause:
                    this.pContent.Update();

                    if (!this.pContent.IsPause) this.state = STATE.GamePlaying;
                    break;
                case STATE.Result:
                    this.rContent.Update();
                    if (!this.rContent.IsResult)
                    {
                        this.state = STATE.GamePlaying;
                        this.gs.InitializeGame();
                    }
                    break;

            }



            bgm.Update();

            // Checked after the state step on every frame, so while gs.IsGameEnd is true the scene
            // is held in Result.
            if (this.gs.IsGameEnd)
            {
                this.state = STATE.Result;
            }

            this.Draw();

        }

        public override void Draw()
        {

            MainForm.D3Ddevice.Clear(ClearFlags.Target | ClearFlags.ZBuffer, Color.Red, 1.0f, 0);
            MainForm.D3Ddevice.BeginScene();
            MainForm._sprite.Begin(SpriteFlags.AlphaBlend);

            // The game is rendered first and the pause or result overlay after it, inside one
            // alpha-blended sprite batch, so the overlays' translucent backgrounds blend over the
            // game.
            this.gs.Render();

            switch (this.state)
            {
                case STATE.Pause:
                    this.pContent.Draw(black);
                    break;
                case STATE.Result:
                    this.rContent.Draw(black);
                    break;
            }

            MainForm._sprite.End();
            MainForm.D3Ddevice.EndScene();
            MainForm.D3Ddevice.Present();
        }


        public static void SetParameter(int winCount, int bgmNumber, int stageNumber, bool ishpmode, bool isfairy)
        {
            WinCount = winCount;
            BGMnumber = bgmNumber;
            StageNumber = stageNumber;
            IsHpMode = ishpmode;
            IsFairy = isfairy;
        }
    }
}
