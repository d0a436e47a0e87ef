/*
 * Runs the title screen as a per-frame state machine: each Loop call reads input into keyState,
 * applies it in Update, then draws in Render, so a press is found and used in the same call. A
 * fade over a logo leads to a press-start prompt, then to a four-item menu whose choices switch
 * scenes, clear MainForm.isForm, or open the nested Option menu for volume settings. While Option
 * is open (IsEnd false), the title menu ignores input, and Option is updated and drawn instead.
 * The static isEndTitle flag outlives each scene instance, so once the logo has been shown or
 * skipped, later title scenes open straight at the prompt. A ten-press key sequence entered at the
 * prompt sets MainForm.isSecret.
 */
namespace AltaZa
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Microsoft.DirectX;
    using Microsoft.DirectX.Direct3D;

    /// <summary>
    /// Title scene. It fades a logo in and out, waits for a start press, then offers start, options,
    /// quit and single mode. A nested Option menu takes over input and drawing while it is open.
    /// </summary>
    internal class SceneOfTitle : SceneOfBase
    {
        /// <summary>
        /// Static, so it survives the creation of new SceneOfTitle instances; it is set once the
        /// logo sequence ends or is skipped, and only the constructor reads it.
        /// </summary>
        private static bool isEndTitle = false;

        public SceneOfTitle(MainForm p)
            : base(p)
        {
            myScene = SCENE.タイトルシーン;
            bg = new MyTexture();
            bg.name = "title";
            MainForm.SearchOfTexture(ref bg, "bg");
            pleaseStartKey = new Button("word", new Rectangle(0, 0, 280, 40), new Vector2(340, 280), 0);
            content[0] = new Button("word", new Rectangle(0, 40, 200, 40), new Vector2(320, 280), 0);
            content[1] = new Button("word", new Rectangle(200, 80, 200, 40), new Vector2(320, 320), 0);
            content[2] = new Button("word", new Rectangle(200, 120, 200, 40), new Vector2(320, 360), 0);
            content[3] = new Button("word", new Rectangle(200, 160, 200, 40), new Vector2(320, 400), 0);
            // The black overlay starts fully opaque (255), so the logo fade begins from black and
            // Update lowers it from here.
            this.blackAlpha = 0xff;
            this.blackBoard = new MyTexture();
            this.blackBoard.name = "blackBoard";
            MainForm.SearchOfTexture(ref this.blackBoard, "window");
            this.Logo = new MyTexture();
            this.Logo.name = "solvetra";
            MainForm.SearchOfTexture(ref this.Logo, "bg");
            this.frameCount = 0;
            // A returning title scene skips the logo and starts op.mp3 at once; a first visit
            // starts at the logo with title.mp3, which is swapped for op.mp3 when the logo ends or
            // is skipped.
            if (isEndTitle)
            {
                state = STATE.PleaseAnyKey;
                this.bgm = new BGM("./resource/op.mp3", 10000, 0, true);
            }
            else
            {
                this.state = STATE.TitleLogo;
                this.bgm = new BGM("./resource/title.mp3", 0, 0, false);
            }
            this.bgm.Play();
            this.option = new Option(this);
            this.test = new MyTexture();
            this.test.name = "test";
            MainForm.SearchOfTexture(ref this.test, "bg");
            // keyArray holds the ten presses expected in order at the prompt: Up, Up, Down, Down,
            // Left, Right, Left, Right, B, A. The values are copied from player one's bindings
            // here, so bindings changed later do not reach this instance.
            GameController c = MainForm.playerList[0].Controller;
            keyArray[0] = keyArray[1] = c.Up;
            keyArray[2] = keyArray[3] = c.Down;
            keyArray[4] = c.Left;
            keyArray[5] = c.Right;
            keyArray[6] = c.Left;
            keyArray[7] = c.Right;
            keyArray[8] = c.B;
            keyArray[9] = c.A;
        }
        
        /// <summary>
        /// Order matters: CheckKeyState writes keyState and Update consumes it within this same
        /// call.
        /// </summary>
        public override void Loop()
        {
            this.CheckKeyState();
            this.Update();
            this.Render();
        }

        public override void CheckKeyState()
        {
            // Reset every frame so one press triggers at most one Update action.
            this.keyState = KEYSTATE.None;

            if (this.state == STATE.TitleLogo)
            {
                this.controller = MainForm.playerList[0].Controller;
                // A or Pause during the logo skips straight to the prompt, doing the same music
                // swap and isEndTitle set that the end of the fade does in Update.
                if (this.controller.IsPress(this.controller.A) || this.controller.IsPress(this.controller.Pause))
                {
                    this.state = STATE.PleaseAnyKey;
                    MainForm.StopOfSound("efbvoice");
                    this.bgm.Stop();
                    this.bgm = new BGM("./resource/op.mp3", 10000.0, 0.0, true);
                    this.bgm.Play();
                    isEndTitle = true;
                }
            }
            else
            {
#region コントローラーを取得
                // Any exception from the lookup is swallowed, and this.controller keeps whatever
                // value it already had.
                try { this.controller = MainForm.playerList[0].Controller; }
                catch { }
#endregion

                if (state == STATE.PleaseAnyKey)
                {
                    // keyframe is the time left to make the next press of the sequence. Once it
                    // reaches 0, progress resets. Example: a correct press sets it to 30, and
                    // about 30 frames later nowKey returns to 0.
                    if (keyframe > 0)
                        keyframe--;
                    else
                        nowKey = 0;

                    // A wrong key does not reset progress; only the timeout does. After the tenth
                    // match (A), efbvoice plays and isSecret is set. That same A also reaches the
                    // check below as a Push and moves the prompt on to ContentSelect.
                    if (this.controller.IsPress(keyArray[nowKey]))
                    {
                        keyframe = 30;
                        nowKey++;
                        if (!(nowKey < keyArray.Length))
                        {
                            MainForm.SetOfSound("efbvoice");
                            nowKey = 0;
                            MainForm.isSecret = true;
                        }
                    }
                }

                // This test runs before option.Update in this frame, so the A that closes Option
                // is not also taken as a title Push. Up wins over Down, Down over Right, and Right
                // over A, and Right only plays a sound.
                if (this.option.IsEnd)
                {
                    if (this.controller.IsPress(this.controller.Up))
                        this.keyState = KEYSTATE.Up;
                    else if (this.controller.IsPress(this.controller.Down))
                        this.keyState = KEYSTATE.Down;
                    else if (this.controller.IsPress(this.controller.Right))
                        MainForm.SetOfSound("cursor3");
                    else if (this.controller.IsPress(this.controller.A))
                        this.keyState = KEYSTATE.Push;
                }
            }
        }

        private void Update()
        {
            if (this.state == STATE.TitleLogo)
            {
                // During the 60-frame hold at alpha 0, the voice plays once, when the count falls
                // to 20 (the 40th held frame). The early return also skips the BGM, Option and
                // bgm.Update steps below.
                if (this.frameCount > 0)
                {
                    this.frameCount--;
                    if (this.frameCount == 20)
                        MainForm.SetOfSound("efbvoice");
                    return;
                }
                // The overlay first fades out at 4 per frame: 255, 251, and so on down to 3, then
                // -1 after 64 frames, which is clamped to 0 and starts the hold. After the hold it
                // fades back in: 0, 4, and so on up to 256.
                this.blackAlpha += this.isreturn ? 4 : -4;
                if (this.blackAlpha < 0)
                {
                    this.blackAlpha = 0;
                    this.isreturn = true;
                    this.frameCount = 0x3c;
                }
                // The state changes in the same Update that pushes alpha past 255, so Render only
                // draws the overlay with alpha in 0..255, the range Color.FromArgb accepts.
                if (this.blackAlpha > 0xff)
                {
                    this.state = STATE.PleaseAnyKey;

                    this.bgm.Stop();
                    this.bgm = new BGM("./resource/op.mp3", 10000.0, 0.0, true);
                    this.bgm.Play();
                    isEndTitle = true;
                }
            }

            // Restarts the current track whenever it is found stopped, outside the logo hold.
            if (this.bgm.IsStop())
                this.bgm.Play();

            // While Option is open it takes all input handling, and the title keyState stays None.
            if (!this.option.IsEnd)
            {
                this.option.Update();
            }
            else
            {
                switch (this.keyState)
                {
                    // The cursor sound plays in any state. The cursor itself moves only in
                    // ContentSelect and is clamped to 0..3 rather than wrapping.
                    case KEYSTATE.Up:
                        // The cursor sound plays in any state, including the prompt; only
                        // ContentSelect moves the cursor.
                        MainForm.SetOfSound("cursor3");
                        if (this.state == STATE.ContentSelect && this.curNo > 0)
                            this.curNo--;
                        break;

                    case KEYSTATE.Down:
                        MainForm.SetOfSound("cursor3");
                        if (this.state == STATE.ContentSelect && this.curNo < (this.content.Length - 1))
                            this.curNo++;
                        break;

                    case KEYSTATE.Push:
                        if (this.state == STATE.ContentSelect)
                        {
                            MainForm.SetOfSound("cursor1");
                            // Items 0, 2 and 3 stop the music before leaving; item 1 only opens
                            // Option, so the title music keeps playing under it.
                            switch (this.curNo)
                            {
                                case 0:
                                    this.bgm.Stop();
                                    MainForm.SetScene(SCENE.キャラクター選択シーン);
                                    break;

                                case 1:
                                    this.option.SetOfStay();
                                    break;

                                case 2:
                                    this.bgm.Stop();
                                    MainForm.isForm = false;
                                    break;

                                case 3:
                                    this.bgm.Stop();
                                    MainForm.SetScene(SCENE.シングルキャラクタ選択シーン);
                                    break;
                            }
                        }
                        else if (this.state == STATE.PleaseAnyKey)
                        {
                            MainForm.SetOfSound("cursor1");
                            // The first A at the prompt only reveals the menu and does not select
                            // an item.
                            this.state = STATE.ContentSelect;
                        }
                        break;
                }

                // The current item gets 0 and the others get 200, the two x values used in the
                // constructor's rectangles for these buttons.
                for (int i = 0; i < this.content.Length; i++)
                {
                    if (i == this.curNo)
                        this.content[i].SetPointing(0);
                    else
                        this.content[i].SetPointing(200);
                }
            }
            // Runs every frame except during the logo hold, because of the early return above.
            this.bgm.Update();
        }

        private void Render()
        {
            // A failed clear shows a message box, and the frame is still drawn.
            try { MainForm.D3Ddevice.Clear(ClearFlags.Target | ClearFlags.ZBuffer, Color.White, 1.0f, 0); }
            catch (Exception exception) { MessageBox.Show(exception.Message); }

            MainForm.D3Ddevice.BeginScene();

            MainForm._sprite.Begin(SpriteFlags.AlphaBlend);
            if (this.state == STATE.TitleLogo)
            {
                // The logo is drawn first and the black overlay over it, so the overlay's alpha
                // alone controls how much of the logo shows.
                MainForm._sprite.Draw2D(this.Logo.texture, Rectangle.Empty, new SizeF(500F, 500F), new PointF(750F, 750F), 0F, new PointF(320, 240), Color.White);
                MainForm._sprite.Draw2D(this.blackBoard.texture, Rectangle.Empty, new SizeF(640F, 480F), PointF.Empty, 0F, PointF.Empty, Color.FromArgb(blackAlpha, Color.White));
            }
            else
            {
                MainForm._sprite.Draw2D(this.bg.texture, Rectangle.Empty, SizeF.Empty, PointF.Empty, 0F, PointF.Empty, Color.White);
                // The text is drawn black one pixel right and down, then white, giving a drop
                // shadow; the transform is reset to identity after each DrawText.
                MainForm._font.DrawText(MainForm._sprite, "ばーじょん 1.3", new Point(0x209, 0x1c8), Color.Black);
                MainForm._sprite.Transform = Matrix.Identity;
                MainForm._font.DrawText(MainForm._sprite, "ばーじょん 1.3", new Point(0x208, 0x1c7), Color.White);
                MainForm._sprite.Transform = Matrix.Identity;
                // The prompt takes precedence over the menu, and the menu over Option; Option.Draw
                // runs only after ContentSelect is reached and Option is open.
                if (this.state == STATE.PleaseAnyKey)
                {
                    this.pleaseStartKey.Draw();
                }
                else if (this.option.IsEnd)
                {
                    for (int i = 0; i < this.content.Length; i++)
                        this.content[i].Draw();
                }
                else
                {
                    this.option.Draw();
                }
            }
            // The sprite batch must end before EndScene, and Present shows the frame only after
            // both.
            MainForm._sprite.End();

            MainForm.D3Ddevice.EndScene();
            MainForm.D3Ddevice.Present();
        }
        
        private Button pleaseStartKey;
        private Button[] content = new Button[4];
        private int[] keyArray = new int[10];
        private int curNo;
        private KEYSTATE keyState;
        private STATE state;
        private BGM bgm;
        private MyTexture bg;
        private Option option;
        private GameController controller;
        private MyTexture Logo;
        private int blackAlpha;
        private MyTexture blackBoard;
        private int frameCount;
        private MyTexture test;
        /// <summary>
        /// Frames left before sequence progress in nowKey resets; nowKey is the index in keyArray
        /// of the next expected press.
        /// </summary>
        private int keyframe;
        private int nowKey;
        /// <summary>
        /// Fade direction: false lowers blackAlpha, true raises it after the hold.
        /// </summary>
        private bool isreturn;
        
        private class Option
        {
            private SceneOfTitle parent;
            private STATE state;
            /// <summary>
            /// The highlighted row; its integer value indexes content.
            /// </summary>
            private CONTENT contentNo;
            private int bgmVolume;
            private int seVolume;
            private Button[] content = new Button[4];
            /// <summary>
            /// Frames left before another volume step is allowed.
            /// </summary>
            private int interval;
            private bool isRight;
            private BGM bgm;

            public bool IsEnd { get { return this.state == STATE.Exit; } }

            /// <summary>
            /// The order matches the content indexes: row 2 (drawn third) is Diagram, and row 3
            /// (drawn last) is Exit.
            /// </summary>
            private enum CONTENT
            {
                BGMVolume,
                SEVolume,
                Diagram,
                Exit
            }

            private enum STATE
            {
                BGMVolumeChange,
                SEVolumeChange,
                Exit,
                Stay
            }
            
            /// <summary>
            /// The state starts at Exit, so the menu is closed until SetOfStay. The volumes are
            /// read once here and then kept in step by the change methods.
            /// </summary>
            public Option(SceneOfTitle p)
            {
                this.parent = p;
                content[0] = new Button("word", new Rectangle(400, 0, 140, 40), new Vector2(320, 280), 0);
                content[1] = new Button("word", new Rectangle(400, 40, 140, 40), new Vector2(320, 280 + 50), 0);
                content[2] = new Button("word", new Rectangle(400, 120, 140, 40), new Vector2(320, 280 + 100), 0);
                content[3] = new Button("word", new Rectangle(400, 80, 140, 40), new Vector2(320, 280 + 150), 0);
                this.state = STATE.Exit;
                this.bgmVolume = BGM.GetVolume();
                this.seVolume = SE.GetVolume();
            }

            /// <summary>
            /// One action per frame, by priority. Up and Down move the cursor. Right and Left use
            /// IsPush and only request a change on the two volume rows. A acts on Exit or Diagram.
            /// D closes the menu from Exit, or else jumps the cursor to Exit.
            /// </summary>
            private void CheckKeyState()
            {
                GameController c = MainForm.playerList[0].Controller;
                this.isRight = false;
                if (c.IsPress(c.Down))
                {
                    this.contentNo += 1;
                    MainForm.SetOfSound("cursor3");
                }
                else if (c.IsPress(c.Up))
                {
                    this.contentNo -= 1;
                    MainForm.SetOfSound("cursor3");
                }
                else if (c.IsPush(c.Right))
                {
                    // The interval in the volume methods limits how often this request takes
                    // effect while the check keeps succeeding.
                    this.isRight = true;
                    if (this.contentNo == CONTENT.BGMVolume)
                        this.state = STATE.BGMVolumeChange;
                    if (this.contentNo == CONTENT.SEVolume)
                        this.state = STATE.SEVolumeChange;
                }
                else if (c.IsPush(c.Left))
                {
                    this.isRight = false;
                    if (this.contentNo == CONTENT.BGMVolume)
                        this.state = STATE.BGMVolumeChange;
                    if (this.contentNo == CONTENT.SEVolume)
                        this.state = STATE.SEVolumeChange;
                }
                else if (c.IsPress(c.A))
                {
                    if (this.contentNo == CONTENT.Exit)
                    {
                        this.state = STATE.Exit;
                        MainForm.SetOfSound("cursor1");
                    }
                    else if (this.contentNo == CONTENT.Diagram)
                    {
                        parent.bgm.Stop();
                        MainForm.SetOfSound("cursor1");
                        MainForm.SetScene(SCENE.オプションシーン);
                    }
                }
                else if (c.IsPress(c.D))
                {
                    if (this.contentNo == CONTENT.Exit)
                    {
                        this.state = STATE.Exit;
                        MainForm.SetOfSound("cursor2");
                    }
                    else
                    {
                        this.contentNo = CONTENT.Exit;
                        MainForm.SetOfSound("cursor2");
                    }
                }

                // The cursor wraps: Down from Exit (3) gives 4, which becomes 0; Up from BGMVolume
                // gives -1, which becomes 3.
                if (this.contentNo > (CONTENT)(this.content.Length - 1))
                {
                    this.contentNo = CONTENT.BGMVolume;
                }
                else if (this.contentNo < CONTENT.BGMVolume)
                {
                    this.contentNo = (CONTENT)(this.content.Length - 1);
                }
            }

            /// <summary>
            /// Steps the volume by 5 and wraps: 100+5 gives 0, and 0-5 gives 100. A starting value
            /// that is not a multiple of 5, such as 97, goes to 102 and then wraps to 0.
            /// </summary>
            private void BGMVolumeChange()
            {
                if (!(this.interval > 0))
                {
                    this.bgmVolume += this.isRight ? 5 : -5;
                    this.interval = 10;
                    if (this.bgmVolume > 100)
                        this.bgmVolume = 0;
                    else if (this.bgmVolume < 0)
                        this.bgmVolume = 100;
                    BGM.SetVolume(this.bgmVolume);
                    MainForm.SetOfSound("cursor3");
                }
                // The state always returns to Stay, so a request made while the interval is still
                // running is dropped rather than queued.
                this.state = STATE.Stay;
            }

            private void SEVolumeChange()
            {
                if (!(this.interval > 0))
                {
                    this.seVolume += this.isRight ? 5 : -5;
                    this.interval = 10;
                    if (this.seVolume > 100)
                        this.seVolume = 0;
                    else if (this.seVolume < 0)
                        this.seVolume = 100;
                    SE.SetVolume(this.seVolume);
                    MainForm.SetOfSound("cursor3");
                }
                this.state = STATE.Stay;
            }

            public void SetOfStay()
            {
                this.state = STATE.Stay;
            }

            /// <summary>
            /// Input is read first, then the interval is counted down before the dispatch. A step
            /// that sets interval to 10 lets the next step through on the 10th Update after it.
            /// </summary>
            public void Update()
            {
                this.CheckKeyState();
                if (this.interval > 0)
                {
                    this.interval--;
                }

                switch (this.state)
                {
                    case STATE.Stay:
                        break;

                    case STATE.BGMVolumeChange:
                        this.BGMVolumeChange();
                        break;

                    case STATE.SEVolumeChange:
                        this.SEVolumeChange();
                        break;

                    case STATE.Exit:
                        break;
                }

                // The selected row gets 400 and the others 540; 400 is the x of every option
                // rectangle, and 540 is 400 plus their width of 140.
                for (int i = 0; i < this.content.Length; i++)
                {
                    if (i == (int)this.contentNo)
                        this.content[i].SetPointing(400);
                    else
                        this.content[i].SetPointing(540);
                }
            }

            public void Draw()
            {
                ASCIICode obj2 = MainForm.code;

                #region コンテント表示
                foreach (Button button in content)
                {
                    button.Draw();
                }
                #endregion

                #region 音量表示

                #region BGM
                // The hundreds, tens and ones digits are found by repeated subtraction. Example:
                // 85 gives 0 hundreds, then 8 tens, then 5 ones; 100 gives 1, 0, 0.
                int ans = this.bgmVolume;
                int a = 100;
                int no = 0;

                for (int i = 0; i < 3; i++)
                {
                    no = 0;

                    if(i==1)a = 10;
                    else if(i==2)a = 1;

                    while (true)
                    {
                        if (ans >= a)
                        {
                            ans -=a;
                            no++;
                        }else break;
                    }
                    // Only a leading hundreds zero is hidden, so 5 shows as 05. The column stays
                    // empty, because x depends on i and does not shift.
                    if (i == 0 && no == 0)continue;
                    // Each digit sits 64 pixels right of the BGM row's button, plus 32 per column,
                    // and 10 pixels above it.
                    MainForm._sprite.Draw2D(obj2.Texture, obj2.Number(no), new SizeF(32f, 32f), new PointF((float)((this.content[0].PositionX + 0x40) + (0x20 * i)), this.content[0].PositionY - 10f), Color.Red);
                }

                #endregion

                #region SE
                // The same digit drawing for the SE volume, aligned with row 1.
                ans = this.seVolume;
                a = 100;
                no = 0;

                for (int i = 0; i < 3; i++)
                {
                    no = 0;

                    if(i==1)a = 10;
                    else if(i==2)a = 1;

                    while (true)
                    {
                        if (ans >= a)
                        {
                            ans -=a;
                            no++;
                        }else break;
                    }
                    if (i == 0 && no == 0)continue;
                    MainForm._sprite.Draw2D(obj2.Texture, obj2.Number(no), new SizeF(32f, 32f), new PointF((float)((this.content[1].PositionX + 0x40) + (0x20 * i)), this.content[1].PositionY - 10f), Color.Red);
                }
                #endregion

                #endregion

            }
        }

        /// <summary>
        /// None is the per-frame reset value and matches no case in Update's switch.
        /// </summary>
        private enum KEYSTATE
        {
            Up,
            Down,
            Push,
            None
        }

        /// <summary>
        /// TitleLogo, then PleaseAnyKey, then ContentSelect; the constructor may start at
        /// PleaseAnyKey instead of TitleLogo.
        /// </summary>
        private enum STATE
        {
            PleaseAnyKey,
            ContentSelect,
            TitleLogo
        }
    }
}
