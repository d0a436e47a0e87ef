/*
 * Runs the pause menu that SceneOfMain updates while play is paused. Each Update gathers every
 * player's controller input into one STATE. It then moves the highlight with wraparound, acts on
 * the highlighted entry (resume, back to character select, back to title), or resets the highlight
 * on cancel. Finally it shows the highlighted button at full alpha and the others at half. Ending
 * the menu clears isPause, which the caller polls through IsPause to resume the game.
 */
using System.Drawing;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Windows.Forms;

namespace AltaZa
{
    class PauseContent
    {
        /// <summary>
        /// Per-frame input result from CheckKeyState; Stay means no handled key was pressed.
        /// </summary>
        enum STATE
        {
            Up,
            Down,
            Push,
            Cancel,
            Stay
        }

        enum BUTTON
        {
            BackMainGame,
            BackCharaSelect,
            BackTitle
        }

        private STATE state;

        private bool isPause;
        /// <summary>
        /// Index of the highlighted button, 0 to 2, in BUTTON order.
        /// </summary>
        private int nowContentNo;
        /// <summary>
        /// Frames since the menu opened; it is 0 on the first paused frame, which makes
        /// CheckKeyState ignore the pause key then.
        /// </summary>
        private int frameCount;

        private Button[] button;

        public bool IsPause
        {
            get
            {
                return isPause;
            }
        }

        /// <summary>
        /// 初期化コード
        /// </summary>
        public void Initialize()
        {
            // Initialize must run before Update or Draw, since it creates the buttons; e.g. entry
            // 1 gets Rectangle(0, 205, 380, 32) and position (300, 232), with only the width set
            // per entry by the switch.
            button = new Button[3];
            int k = 0;

            for (int i = 0; i < button.Length; i++)
            {
                switch (i)
                {
                    case 0:
                        k = 240;
                        break;
                    case 1:
                        k = 380;
                        break;
                    case 2:
                        k = 220;
                        break;
                }
                button[i] = new Button("word", new Rectangle(0, 165 + 40 * i, k, 32), new Vector2(300, 200 + 32 * i), 0);

            }
            frameCount = 0;
        }

        /// <summary>
        /// 更新コード
        /// </summary>
        public void Update()
        {
            this.isPause = true;
            CheckKeyState();

            switch (this.state)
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
                    // Cancel does not close the menu; it only moves the highlight back to the
                    // resume entry.
                    this.nowContentNo = 0;
                    MainForm.SetOfSound("cursor2");
                    break;
            }

            for (int i = 0; i < button.Length; i++)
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

            this.frameCount++;

            // If End ran this frame, frameCount was set to 0 and then incremented to 1; zeroing it
            // here makes the next pause start at 0 again.
            if (!this.isPause)
            {
                this.frameCount = 0;
            }

        }

        private void Move()
        {
            MainForm.SetOfSound("cursor3");

            // Wraps around: Up from entry 0 goes to 2, and Down from 2 goes to 0.
            if (this.state == STATE.Up)
            {
                if(this.nowContentNo > 0)
                {
                    this.nowContentNo--;
                }
                else
                {
                    this.nowContentNo = button.Length - 1;
                }
            }
            else
            {
                if(this.nowContentNo < button.Length-1)
                {
                    this.nowContentNo++;
                }
                else
                {
                    this.nowContentNo = 0;
                }
            }
        }

        private void Push()
        {
            MainForm.SetOfSound("cursor1");

            switch (this.nowContentNo)
            {
                // Entry 0 resumes play; the other two change scene and stop the static battle BGM.
                case 0:
                    End();
                    break;
                case (int)BUTTON.BackCharaSelect:
                    MainForm.SetScene(SCENE.キャラクター選択シーン);
                    SceneOfMain.bgm.Stop();
                    break;
                case (int)BUTTON.BackTitle:
                    MainForm.SetScene(SCENE.タイトルシーン);
                    SceneOfMain.bgm.Stop();
                    break;
            }
        }

        private void CheckKeyState()
        {
            bool flag = false;
            // Within one player the priority is Down, Up, A, D, Pause; across players, the last
            // one in playerList with a handled key decides the state.
            foreach (Player player in MainForm.playerList)
            {
                if (player.Controller.IsPress(player.Controller.Down))
                {
                    this.state = STATE.Down;
                    flag = true;
                }
                else if (player.Controller.IsPress(player.Controller.Up))
                {
                    this.state = STATE.Up;
                    flag = true;
                }
                else if (player.Controller.IsPress(player.Controller.A))
                {
                    this.state = STATE.Push;
                    flag = true;
                }
                else if (player.Controller.IsPress(player.Controller.D))
                {
                    this.state = STATE.Cancel;
                    flag = true;
                }
                else if (player.Controller.IsPress(player.Controller.Pause) && this.frameCount != 0)
                {
                    End();
                    flag = true;
                    MainForm.SetOfSound("cursor2");
                }
            }

            if (!flag) this.state = STATE.Stay;
        }

        /// <summary>
        /// ポーズ画面終了コード
        /// </summary>
        private void End()
        {
            this.frameCount = 0;
            this.isPause = false;
            this.state = STATE.Stay;
        }

        /// <summary>
        /// 描画命令
        /// </summary>
        public void Draw(MyTexture black)
        {
            if (black.texture != null)
            {

                // The dimming texture is drawn only when loaded, stretched to 640x480 at half
                // alpha beneath the buttons.
                MainForm._sprite.Draw2D(black.texture, Rectangle.Empty, new SizeF(640, 480), PointF.Empty, 0, PointF.Empty, Color.FromArgb(128, Color.White));

            }
            foreach (Button b in button)
            {
                b.Draw();
            }
        }



    }
}
