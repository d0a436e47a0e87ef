/*
 * Character-select scene: it builds one Cursor per player, places the character icons in
 * MainForm.actors, and each frame Loop reads input, updates, then renders. Players choose while in
 * Stay. Once every attending cursor has decided and the decided cursors span at least two teams,
 * it moves to Stanby, where a Pause press leads to Decision and the main scene. A D press from a
 * non-attending cursor returns to the title, and C opens OptionContent, whose choices are sent to
 * SceneOfMain.SetParameter. Before leaving, MainForm.actors is copied so Loop can refill it if it
 * comes back empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;

namespace AltaZa
{
    class SceneOfSelectCharactor : SceneOfBase
    {
        private enum STATE
        {
            Stay, Stanby, Back, Decision, Option
        }

        /// <summary>
        /// Holds one cursor per entry in MainForm.playerList, in the same order, and each cursor is
        /// given the whole list.
        /// </summary>
        List<Cursor> curList = new List<Cursor>(4);

        ScrollWindow scroll;

        OptionContent option;

        MyTexture rule;
        /// <summary>
        /// Two copies of the rule banner that scroll left together to form an endless strip.
        /// </summary>
        Vector2[] rulePos = new Vector2[2];

        MyTexture bg;

        BGM bgm;

        STATE state;

        /// <summary>
        /// Copy of MainForm.actors taken when leaving the scene; Loop puts it back whenever
        /// MainForm.actors is empty.
        /// </summary>
        List<BaseCharactor> actorsBuckUp;

        public SceneOfSelectCharactor(MainForm p) : base(p)
        {
            myScene = SCENE.キャラクター選択シーン;
            bgm = new BGM("./resource/select.mp3", 10 * 1000, 0.0, true);

            bg = new MyTexture();
            bg.name = "select";
            MainForm.SearchOfTexture(ref bg, "bg");

            // ScrollWindow is a struct whose array is created only by Initialize, so this call
            // must come before its Update and Draw.
            scroll.Initialize();

            state = STATE.Stay;

            for (int i = 0; i < MainForm.playerList.Count; i++)
            {
                // Cursor slots are 148 pixels apart starting at x 35: player 0 is at 35, player 1
                // at 183 and player 2 at 331.
                Cursor c = new Cursor(MainForm.playerList[i], new PointF(35+(128*i)+(20*i),318), i,SCENE.メインシーン);
                curList.Add(c);
            }
            foreach (Cursor c in curList)
            {
                c.SetList(curList);
            }
            Vector2 v = new Vector2(60, 65);
            // The loop runs up to index 38 when isSecret is set and up to 37 otherwise, so
            // isSecret adds the entry at index 38.
            int max = MainForm.isSecret?39:38;
            for (int i = 0; i < max; i++)
            {
                // Every ten icons start a new row 70 pixels lower, beginning at y 65.
                if (i != 0 && i % 10 == 0) v.Y += 70;
                string s = null;
                switch (i)
                {
                    case 0:
                        s = "reimu"; break;
                    case 1:
                        s = "marisa"; break;
                    case 2:
                        s = "sakuya"; break;
                    case 3:
                        s = "youmu"; break;
                    case 4:
                        s = "alice"; break;
                    case 5:
                        s = "udonge"; break;
                    case 6:
                        s = "chirno"; break;
                    case 7:
                        s = "tewi"; break;
                    case 8:
                        s = "aya"; break;
                    case 9:
                        s = "sanae"; break;
                    case 10:
                        s = "meirin"; break;
                    case 11:
                         s = "lety"; break;
                    case 12:
                        s = "yuka"; break;
                    case 13:
                        s = "minoriko"; break;
                    case 14:
                        s = "nitori"; break;
                    case 15:
                        s = "iku"; break;
                    case 16:
                        s = "parsee"; break;
                    case 17:
                        s = "yugi"; break;
                    case 18:
                        s = "orin"; break;
                    case 19:
                        s = "murasa"; break;
                    case 20:
                        s = "remilia"; break;
                    case 21:
                        s = "yuyuko"; break;
                    case 22:
                        s = "suika"; break;
                    case 23:
                        s = "eirin"; break;
                    case 24:
                        s = "eiki"; break;
                    case 25:
                        s = "kanako"; break;
                    case 26:
                        s = "tenko"; break;
                    case 27:
                        s = "utsuho"; break;
                    case 28:
                        s = "hijiri"; break;
                    case 29:
                        s = "yukari"; break;
                    case 30:
                        s = "random"; break;
                    case 31:
                        s = "flan"; break;
                    case 32:
                        s = "ran"; break;
                    case 33:
                        s = "moko"; break;
                    case 34:
                        s = "suwako"; break;
                    case 35:
                        s = "koishi"; break;
                    case 36:
                        s = "nue"; break;
                    case 37:
                        s = "kyoko"; break;
                    case 38:
                        s = "yoshika"; break;
                    case 39:
                        s = "stgmari"; break;
                }
                int number = i % 10;
                if (s != null)
                {
                    // x is 60 plus 60 times the column i % 10: index 13 sits in the second row at
                    // x 240, y 135. The index i is stored in the icon.
                    ICON icon = new ICON(new Vector2(60 + (v.X * number), v.Y), s, i);
                    MainForm.actors.Add(icon);
                }
            }
            bgm.Play();
            option = new OptionContent();
            rule = new MyTexture();
            rule.name = "rule";
            MainForm.SearchOfTexture(ref rule,"window");
            // The second strip starts 1280 pixels right of the first, so the two join edge to
            // edge.
            rulePos[0] = new Vector2(-1000,0);
            rulePos[1] = new Vector2(280,0);
        }

        public override void Loop()
        {
            if (bgm.IsStop())
            {
                bgm.Play();
            }
            // An empty actor list is refilled from the copy made by DataBackUp when the scene was
            // last left.
            if (MainForm.actors.Count <= 0) MainForm.actors = actorsBuckUp;
            Update();
            Render();
        }

        private void Update()
        {
            // Input is read first, so a state set by a key press takes effect in the same frame.
            CheckKeyState();
            bgm.Update();

            // While the option menu is open, the cursors and the rule strip are frozen.
            if (state != STATE.Option)
            {
                foreach (Cursor c in curList)
                {
                    c.Update();
                }
                for (int i = 0; i < rulePos.Length; i++)
                {
                    rulePos[i].X -= 2;
                    // A strip that moves past -1280 jumps to 1278, just behind the other one.
                    if (rulePos[i].X < -1280) rulePos[i].X = 1278;
                }
            }

            switch (state)
            {
                case STATE.Back:
                    MainForm.SetOfSound("cursor2");
                    // The actor list is copied before the scene change so Loop can restore it when
                    // this scene runs again.
                    DataBackUp();
                    state = STATE.Stanby;
                    MainForm.SetScene(SCENE.タイトルシーン);
                    bgm.Stop();
                    break;
                case STATE.Stanby:
                    // Stanby is checked again every frame: an attending cursor that becomes
                    // undecided, or fewer than two decided cursors, drops back to Stay. The team
                    // check made in Stay is not repeated here.
                    scroll.Update();
                    int decisionCount = 0;
                    foreach (Cursor c in curList)
                    {
                        if (!c.IsDecision && !c.IsNotAttend)
                        {
                            state = STATE.Stay;
                            break;
                        }
                        else if (c.IsDecision) decisionCount++;
                    }
                    if (decisionCount <= 1) state = STATE.Stay;
                    break;
                case STATE.Decision:
                    DataBackUp();
                    state = STATE.Stanby;
                    MainForm.SetScene(SCENE.メインシーン);
                    MainForm.SetOfSound("gameEnd");
                    bgm.Stop();
                    break;
                case STATE.Stay:
                    int count = 0;
                    // Decided cursors are counted per team, with the team value used as an index
                    // into four slots.
                    int[] checkCount = new int[4];
                    foreach (Cursor c in curList)
                    {
                        if (!c.IsDecision && !c.IsNotAttend)
                        {
                            // Any attending cursor that has not decided ends this frame's update
                            // and leaves the state unchanged.
                            return;
                        }else if (c.IsDecision)
                        {
                            count++;
                            checkCount[(int)c.Parent.Team]++;
                        }
                    }
                    if (count > 1)
                    {
                        int tCount = 0;
                        foreach (int i in checkCount)
                        {
                            if (i > 0) tCount++;
                        }
                        // Two decided cursors on different teams move to Stanby, while three
                        // decided cursors all on one team stay in Stay.
                        if(tCount>1)state = STATE.Stanby;
                    }
                    else state = STATE.Stay;
                    break;
                case STATE.Option:
                    option.Update();
                    if (option.IsEnd) state = STATE.Stay;
                    break;
            }
        }

        private void Render()
        {
            MainForm.D3Ddevice.Clear(ClearFlags.Target | ClearFlags.ZBuffer, Color.DarkBlue, 1.0f, 0);
            MainForm.D3Ddevice.BeginScene();//描画開始
            MainForm._sprite.Begin(SpriteFlags.AlphaBlend);//スプライト描画開始
            // Draw order sets the layering: background, rule strips, icons, cursor back panels,
            // chosen characters, cursors, then the decision banner and the option overlay on top.
            MainForm._sprite.Draw2D(bg.texture, Rectangle.Empty, SizeF.Empty, PointF.Empty, 0.0f, PointF.Empty, Color.White);
            foreach (Vector2 v in rulePos)
            {
                MainForm._sprite.Draw2D(rule.texture, Rectangle.Empty, SizeF.Empty, new PointF(v.X,v.Y), Color.White);
            }

            foreach (BaseCharactor b in MainForm.actors)
            {
                b.Draw();
            }
            foreach (Cursor c in curList)
            {
                c.BackImage.Draw();
            }
            foreach (Cursor c in curList)
            {
                if (c.Target != null)
                {
                    if (c.IsPointing)
                    {
                        // While IsPointing is set the target is drawn at alpha 128; otherwise it
                        // is drawn fully opaque.
                        MainForm._sprite.Draw2D(c.Target.Texture, PointF.Empty, 0.0f, c.TargetPosition, Color.FromArgb(128,255,255,255));
                    }
                    else MainForm._sprite.Draw2D(c.Target.Texture, PointF.Empty, 0.0f, c.TargetPosition, Color.White);
                }
            }
            foreach (Cursor c in curList)
            {
                c.Draw();
            }

            if (state == STATE.Stanby)
            {
                scroll.Draw();
            }
            if (state == STATE.Option)
            {
                option.Draw();
            }

            MainForm._sprite.End();//スプライト描画終了
            MainForm.D3Ddevice.EndScene();//描画終了
            MainForm.D3Ddevice.Present();//画面更新
        }

        public override void CheckKeyState()
        {
            // Scene keys are ignored while the option menu is open, because OptionContent reads
            // input itself.
            if (state != STATE.Option)
            {
                foreach (Cursor c in curList)
                {
                    if (c.IsNotAttend && c.Parent.Controller.IsPress(c.Parent.Controller.D))
                    {
                        // Cursors are checked in order, so a later cursor's press overwrites the
                        // state set by an earlier one in the same frame.
                        state = STATE.Back;
                    }
                    else if (c.Parent.Controller.IsPress(c.Parent.Controller.C))
                    {
                        state = STATE.Option;
                        // SetStay marks this frame so the same C press does not close the menu
                        // straight away.
                        option.SetStay();
                        MainForm.SetOfSound("cursor1");
                    }
                    // The cursor still handles its own keys on the frame that opened the menu.
                    c.CheckKeyState(c.Parent.Controller);
                    // Pause only confirms when the scene was already in Stanby before this frame,
                    // since Update sets Stanby after input is read.
                    if (state == STATE.Stanby && c.Parent.Controller.IsPress(c.Parent.Controller.Pause))
                    {
                        state = STATE.Decision;
                    }
                }
            }
        }

        /// <summary>
        /// The list itself is copied, so later adds and removes on MainForm.actors do not change
        /// the backup.
        /// </summary>
        private void DataBackUp() => actorsBuckUp = new List<BaseCharactor>(MainForm.actors);

        /// <summary>
        /// Options menu with five rows: win count, music, stage and two on/off rules. Its Update
        /// reads input from every player and applies one step to the selected row. On a C press it
        /// writes the values to SceneOfMain.SetParameter and reports IsEnd.
        /// </summary>
        private class OptionContent
        {
            public OptionContent()
            {
                cursor = new MyTexture();
                cursor.name = "meny";
                MainForm.SearchOfTexture(ref cursor, "object");

                black = new MyTexture();
                black.name = "black";
                MainForm.SearchOfTexture(ref black, "window");

                for (int i = 0; i < content.Length; i++) content[i] = new Content(i);

                bgmTex = new MyTexture();
                bgmTex.name = "select";
                MainForm.SearchOfTexture(ref bgmTex, "window");
                bgmRec = new Rectangle(200, 40 * bgmNumber, 300, 40);

                // Field initializers have already run, so the defaults (3 rounds, music 0, stage
                // 0, both rules off) reach the main scene even if the menu is never closed.
                SceneOfMain.SetParameter(round, bgmNumber, stageNumber,isHp,isFairy);

                stageTex = new MyTexture();
                stageTex.name = "stage";
                MainForm.SearchOfTexture(ref stageTex, "window");
                stageRec = new Rectangle(0, 40 * stageNumber, 300, 40);

                captionTex = new MyTexture();
                captionTex.name = "caption";
                MainForm.SearchOfTexture(ref captionTex, "window");

                // The rule toggles use 35-pixel cells at y 475 of the window texture: x 0 means
                // off and 35 means on.
                hpSystemRec = new Rectangle(isHp?35:0, 475, 35, 35);
                fairySysRec = new Rectangle(isFairy?35:0,475,35,35);

            }

            public bool IsEnd => state == STATE.End;

            /// <summary>
            /// Called when the menu opens; isChangeFrame stays set until the end of the next
            /// Update.
            /// </summary>
            public void SetStay()
            {
                state = STATE.Stay;
                isChangeFrame = true;
            }

            private enum CONTENT
            {
                WinCountSelect,
                BGMSelect,
                StageSelect,
                HpSystemSelect,
                FairySelect
            }

            private enum STATE
            {
                Stay,
                RoundChange,
                BGMChange,
                StageChange,
                HpSystemChange,
                FairySystem,
                End
            }

            /// <summary>
            /// Music and stage choices are clamped to 0..6 and 0..2.
            /// </summary>
            private const int BGMMAX = 7;
            private const int STAGEMAX = 3;

            private MyTexture bgmTex;
            private Rectangle bgmRec;
            private MyTexture stageTex;
            private Rectangle stageRec;
            private MyTexture cursor;
            private MyTexture black;
            private MyTexture captionTex;
            private Rectangle hpSystemRec;
            private Rectangle fairySysRec;

            private STATE state;
            private int nowContent = 0;
            private int bgmNumber = 0;
            private int round = 3;
            private int stageNumber = 0;
            private bool isHp = false;
            private bool isFairy = false;

            Content[] content = new Content[5];

            bool isRight;
            bool isChangeFrame;

            public void CheckKeyState()
            {
                // flag lets only the first player, in list order, who presses a direction or
                // closes the menu act in each frame.
                bool flag = false;
                foreach (Player p in MainForm.playerList)
                {
                    if (!flag)
                    {
                        if (p.Controller.IsPress(p.Controller.Up))
                        {
                            nowContent--;
                            flag = true;
                        }else if (p.Controller.IsPress(p.Controller.Down))
                        {
                            nowContent++;
                            flag = true;
                        }else if (p.Controller.IsPress(p.Controller.Left))
                        {
                            // Left and Right only record which row changes and in which direction;
                            // Update applies the change and returns to Stay.
                            if (nowContent == 0)
                            {
                                state = STATE.RoundChange;
                            }else if (nowContent == 1)
                            {
                                state = STATE.BGMChange;
                            }else if (nowContent == 2)
                            {
                                state = STATE.StageChange;
                            }else if (nowContent == 3)
                            {
                                state = STATE.HpSystemChange;
                            }else if (nowContent == 4)
                            {
                                state = STATE.FairySystem;
                            }
                            isRight = false;
                            flag = true;
                        }else if (p.Controller.IsPress(p.Controller.Right))
                        {
                            if (nowContent == 0)
                            {
                                state = STATE.RoundChange;
                            }
                            else if (nowContent == 1)
                            {
                                state = STATE.BGMChange;
                            }
                            else if (nowContent == 2)
                            {
                                state = STATE.StageChange;
                            }
                            else if (nowContent == 3)
                            {
                                state = STATE.HpSystemChange;
                            }
                            else if (nowContent == 4)
                            {
                                state = STATE.FairySystem;
                            }
                            isRight = true;
                            flag = true;
                        }
                        else if(p.Controller.IsPress(p.Controller.C)){
                            // On the opening frame, the C press that opened the menu becomes Stay
                            // instead of closing it, and flag stays false so later players are
                            // still checked.
                            if (isChangeFrame)
                            {
                                state = STATE.Stay;
                            }
                            else
                            {
                                state = STATE.End;
                                flag = true;
                                // Closing the menu pushes the current values to the main scene.
                                SceneOfMain.SetParameter(round, bgmNumber, stageNumber,isHp,isFairy);
                                MainForm.SetOfSound("cursor1");
                            }
                        }
                    }
                    // Row movement wraps around: Up from row 0 goes to row 4, and Down from row 4
                    // goes to row 0.
                    if (nowContent < 0) nowContent = content.Length - 1;
                    else if(nowContent > content.Length-1) nowContent = 0;
                }
            }

            public void Update()
            {
                CheckKeyState();
                switch (state)
                {
                    case STATE.RoundChange:
                        RoundChange();
                        break;
                    case STATE.BGMChange:
                        BGMChange();
                        break;
                    case STATE.StageChange:
                        StageChange();
                        break;
                    case STATE.HpSystemChange:
                        HpSystemChange();
                        break;
                    case STATE.FairySystem:
                        FairySystemChange();
                        break;
                    case STATE.Stay:
                        break;
                    case STATE.End:
                            break;
                }
                // isChangeFrame is cleared after the first Update, so C closes the menu from the
                // next frame on.
                isChangeFrame = false;
            }

            private void FairySystemChange()
            {
                MainForm.SetOfSound("cursor3");
                // Right turns the rule on and Left turns it off, and the sprite cell follows.
                isFairy = isRight;
                state = STATE.Stay;
                fairySysRec.X = isFairy ? 35 : 0;
            }

            private void HpSystemChange()
            {
                MainForm.SetOfSound("cursor3");
                isHp = isRight;
                state = STATE.Stay;
                hpSystemRec.X = isHp ? 35 : 0;
            }

            private void StageChange()
            {
                // Out-of-range steps are clamped without the cursor sound: Right at stage 2 stays
                // at 2 and plays nothing.
                stageNumber += isRight?1:-1;
                if (stageNumber < 0)
                {
                    stageNumber = 0;
                }else if (stageNumber > STAGEMAX-1)
                {
                    stageNumber = STAGEMAX-1;
                }
                else MainForm.SetOfSound("cursor3");
                // The stage label is row stageNumber, 40 pixels tall, of the stage texture.
                stageRec.Y = 40*stageNumber;
                state = STATE.Stay;
            }

            private void RoundChange()
            {
                // Rounds stay within 1..5; this value is drawn as a number, so it has no sprite
                // rectangle.
                round += isRight?1:-1;
                if (round < 1)
                {
                    round = 1;
                }else if (round > 5)
                {
                    round = 5;
                }
                else MainForm.SetOfSound("cursor3");
                state = STATE.Stay;
            }

            private void BGMChange()
            {
                bgmNumber += isRight?1:-1;
                if(bgmNumber < 0)
                {
                    bgmNumber = 0;
                }else if (bgmNumber > BGMMAX-1)
                {
                    bgmNumber = BGMMAX-1;
                }
                else MainForm.SetOfSound("cursor3");

                bgmRec.Y = 40*bgmNumber;

                state = STATE.Stay;
            }

            public void Draw()
            {

                // A 640x480 white layer at alpha 200 dims the scene behind the menu.
                MainForm._sprite.Draw2D(black.texture, Rectangle.Empty, new SizeF(640, 480), PointF.Empty, 0.0f, PointF.Empty, Color.FromArgb(200, Color.White));

                foreach (Content c in content)
                {
                    c.Draw();
                }

                ASCIICode a = MainForm.code;
                // Values are drawn to the right of their labels: the round number and the toggles
                // 350 pixels over, the music and stage names 200 pixels over.
                MainForm._sprite.Draw2D(a.Texture,a.Number(round), SizeF.Empty, new PointF(content[0].position.X + 350, content[0].position.Y+4), Color.White);
                MainForm._sprite.Draw2D(bgmTex.texture,bgmRec, SizeF.Empty, new PointF(content[1].position.X + 200, content[1].position.Y), Color.White);
                MainForm._sprite.Draw2D(stageTex.texture,stageRec, SizeF.Empty, new PointF(content[2].position.X + 200, content[2].position.Y), Color.White);
                MainForm._sprite.Draw2D(bgmTex.texture,hpSystemRec, SizeF.Empty, new PointF(content[3].position.X+350, content[3].position.Y),Color.White);
                MainForm._sprite.Draw2D(bgmTex.texture, fairySysRec, SizeF.Empty, new PointF(content[4].position.X+350,content[4].position.Y),Color.White);
                // The selection marker sits 40 pixels left of the current row's label, and that
                // row's caption is drawn across the bottom at y 400.
                MainForm._sprite.Draw2D(cursor.texture, new Rectangle(352,208,32,32), SizeF.Empty, new PointF(content[nowContent].position.X - 40, content[nowContent].position.Y), Color.White);
                MainForm._sprite.Draw2D(captionTex.texture, new Rectangle(0,40 * nowContent,640,40), new SizeF(640, 40), PointF.Empty, 0.0f, new PointF(0, 400),Color.White);
            }

            /// <summary>
            /// One menu label: row num of the window texture, placed 70 pixels below the previous
            /// label.
            /// </summary>
            private class Content
            {
                public Content(int num)
                {
                    t = new MyTexture();
                    t.name = "select";
                    MainForm.SearchOfTexture(ref t, "window");
                    rect = new Rectangle(0, 40 * num, 120, 40);
                    // y is 40 + 70*num, so row 0 is at 40, row 2 at 180 and row 4 at 320.
                    position = new Vector2(120, 40 + 30 * num + 40 * num);
                }

                public Vector2 position;
                MyTexture t;
                Rectangle rect;
                public void Draw()
                {
                    MainForm._sprite.Draw2D(t.texture, rect, new SizeF(rect.Width,rect.Height), new PointF(position.X, position.Y), Color.White.ToArgb());
                }
            }
        }
        
        /// <summary>
        /// Decision banner: four copies scroll right in a loop while the scene is in Stanby.
        /// </summary>
        private struct ScrollWindow
        {
            /// <summary>
            /// The texture is static, so it is shared by every ScrollWindow value and loaded again
            /// by each Initialize.
            /// </summary>
            private static MyTexture t;
            private PointF[] pos;
            public void Initialize()
            {
                t = new MyTexture();
                t.name = "dicesion";
                MainForm.SearchOfTexture(ref t,"window");
                pos = new PointF[4];
                for (int i = 0; i < pos.Length; i++)
                {
                    // The copies start 256 apart, at x 0, 256, 512 and 768, with y 100.
                    pos[i] = new PointF(256*i, 100);
                }
            }
            public void Update()
            {
                for (int i = 0; i < pos.Length; i++)
                {
                    pos[i].X += 2.5f;
                    if (pos[i].X >= 650)
                    {
                        // A copy that reaches x 650 is moved to 253 pixels left of the next copy,
                        // and the last copy uses the first, which keeps the chain joined.
                        if(i != pos.Length - 1)
                        pos[i].X = pos[i + 1].X - 253;
                        else pos[i].X = pos[0].X - 253;
		    }
                }
            }
            public void Draw()
            {
                foreach (PointF p in pos)
                {
                    // Nothing is drawn until the texture lookup has produced a texture.
                    if(t.texture != null)                 
                    MainForm._sprite.Draw2D(t.texture,PointF.Empty,0.0f, p, Color.FromArgb(220, Color.White));
                }
            }
        }
    }
}
