/*
 * Runs the single-player character select screen. Each frame, Loop restores the shared actor list
 * if it is empty, Update reads input and advances a small state machine, and Render draws the
 * frame. Two cursors, one for each of the first two entries of MainForm.playerList, pick from a
 * grid of icons that the constructor adds to MainForm.actors. When a cursor has decided and none
 * is still choosing, the screen waits in Stanby under a scrolling window until a Pause press
 * triggers Decision, which backs up the actors and switches to the single mode scene. A C press
 * opens OptionContent, a modal settings menu that freezes cursor input until it ends.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Linq;

namespace AltaZa
{
    /// <summary>
    /// The scene reads MainForm statics for the device, the sprite, the players and the actors, and
    /// uses them for scene switching, so those statics must be ready before the scene is
    /// constructed.
    /// </summary>
    class SceneOfSingleSelectCharactor : SceneOfBase
    {
        /// <summary>次のシーンへ行くか、選択中か</summary>
        enum STATE
        {
            /// <summary>
            /// Cursors are choosing. The state moves to Stanby once a decision exists and no cursor
            /// is still pointing.
            /// </summary>
            Stay,
            /// <summary>
            /// The scene is ready and shows the scroll window. A Pause press moves it to Decision,
            /// and any cursor that starts choosing again returns it to Stay.
            /// </summary>
            Stanby,
            /// <summary>
            /// Set by a D press from a cursor that is not attending. Update then switches to the
            /// title scene.
            /// </summary>
            Back,
            /// <summary>
            /// Reached only from Stanby. Update handles it once and leaves the state at Stanby.
            /// </summary>
            Decision,
            /// <summary>
            /// The settings menu is open. Cursors, the rule band and the scene's own key handling
            /// are frozen.
            /// </summary>
            Option,
        }

        /// <summary>
        /// A capacity of 2 fixes the number of cursors, because the constructor creates one cursor
        /// for each capacity slot.
        /// </summary>
        List<Cursor> curList = new List<Cursor>(2);
        /// <summary>
        /// ScrollWindow is a struct, so calling Initialize and Update on this field mutates it in
        /// place.
        /// </summary>
        ScrollWindow scroll;
        OptionContent option;

        MyTexture bg;
        BGM bgm;

        STATE state;

        /// <summary>
        /// A copy of MainForm.actors taken just before the scene is left. Loop puts it back
        /// whenever the shared list is found empty.
        /// </summary>
        List<BaseCharactor> actorsBuckUp;

        MyTexture rule;
        /// <summary>
        /// Two copies of the rule strip, 1280 pixels apart, scroll left together to form an endless
        /// band.
        /// </summary>
        Vector2[] rulePos = new Vector2[2];

        int lifePoint;

        public SceneOfSingleSelectCharactor( MainForm p )
            : base( p )
        {
            myScene = SCENE.シングルキャラクタ選択シーン;
            bgm = new BGM( @"./resource/select.mp3", 10000, 0, true);

            bg = new MyTexture();
            bg.name = "select";
            MainForm.SearchOfTexture(ref bg, "bg");
            // Also loads the static texture that every ScrollWindow value shares.
            scroll.Initialize();

            state = STATE.Stay;

            // Cursor i belongs to playerList[i] and starts at x = 35 + 148*i, giving x = 35 and x
            // = 183. Both cursors are on team Red.
            for( int i = 0; i < curList.Capacity; i++ ) {
                Cursor c = new Cursor(MainForm.playerList[ i ], new PointF(35 + 128 * i + 20 * i, 318), i, SCENE.シングルモードシーン);
                c.Parent.Team = TEAM.Red;
                curList.Add(c);
            }
            
            // Runs after the creation loop, so every cursor receives the complete list.
            foreach( Cursor c in curList ) {
                c.SetList( curList );
            }

            // Lays icons out in rows of ten. Each icon sits at x = 60 + 60*(i%10), and y starts at
            // 65 and grows by 70 at every tenth index. Index 13 therefore lands at (240, 135), and
            // index 30 starts the fourth row at (60, 275).
            Vector2 v = new Vector2(60, 65);
            // Index 38 is added only when MainForm.isSecret is set; otherwise the last icon is
            // index 37.
            int max = MainForm.isSecret ? 39 : 38;
            for (int i = 0; i < max; i++)
            {
                if (i != 0 && i % 10 == 0)
                {
                    v.Y += 70;
                }
                string name = null;
                switch (i)
                {
                    case 0: name = "reimu";
                        break;
                    case 1: name = "marisa";
                        break;
                    case 2: name = "sakuya";
                        break;
                    case 3: name = "youmu";
                        break;
                    case 4: name = "alice";
                        break;
                    case 5: name = "udonge";
                        break;
                    case 6: name = "chirno";
                        break;
                    case 7: name = "tewi";
                        break;
                    case 8: name = "aya";
                        break;
                    case 9: name = "sanae";
                        break;
                    case 10: name = "meirin";
                        break;
                    case 11: name = "lety";
                        break;
                    case 12: name = "yuka";
                        break;
                    case 13: name = "minoriko";
                        break;
                    case 14: name = "nitori";
                        break;
                    case 15: name = "iku";
                        break;
                    case 16: name = "parsee";
                        break;
                    case 17: name = "yugi";
                        break;
                    case 18: name = "orin";
                        break;
                    case 19: name = "murasa";
                        break;
                    case 20: name = "remilia";
                        break;
                    case 21: name = "yuyuko";
                        break;
                    case 22: name = "suika";
                        break;
                    case 23: name = "eirin";
                        break;
                    case 24: name = "eiki";
                        break;
                    case 25: name = "kanako";
                        break;
                    case 26: name = "tenko";
                        break;
                    case 27: name = "utsuho";
                        break;
                    case 28: name = "hijiri";
                        break;
                    case 29: name = "yukari";
                        break;
                    case 30: name = "random";
                        break;

                    //追加キャラクター
                    case 31: name = "flan";
                        break;
                    case 32: name = "ran";
                        break;
                    case 33: name = "moko";
                        break;
                    case 34: name = "suwako";
                        break;
                    case 35: name = "koishi";
                        break;
                    case 36: name = "nue";
                        break;
                    case 37: name = "kyoko";
                        break;
                    case 38: name = "yoshika";
                        break;

                    case 39: name = "stgmari";
                        break;


                }
                int fix = i % 10;
                if (name != null)
                {
                    // Each icon goes into the shared actor list, which Render draws every frame
                    // and Loop restores from the backup.
                    var icon = new ICON(new Vector2(60 + v.X * fix, v.Y), name, i);
                    MainForm.actors.Add(icon);
                }
            }

            bgm.Play();

            //メニュー初期化
            option = new OptionContent();

            rule = new MyTexture();
            rule.name = "rule";
            MainForm.SearchOfTexture(ref rule, "window");
            // Places the two strips 1280 apart, with the first one off-screen to the left, so they
            // tile as they scroll.
            rulePos[0] = new Vector2(-1000, 0);
            rulePos[1] = new Vector2(280, 0);
        }

        public override void Loop()
        {
            //BGMを複数回再生
            if( bgm.IsStop() ) {
                bgm.Play();
            }
            #region バックアップから復活

            // When the shared actor list is empty, the copy saved by DataBackUp is put back so the
            // icons are drawn again.
            if (MainForm.actors.Count <= 0)
            {
                MainForm.actors = actorsBuckUp;
            }
            #endregion
            Update();
            Render();
        }

        private void Update()
        {
            // Input is read first, so a state set by a key press is handled by the switch below in
            // the same frame.
            CheckKeyState();
            bgm.Update();

            #region 通常状態
            // While the menu is open, the cursors and the rule band stop moving.
            if (state != STATE.Option)
            {
                foreach( Cursor c in curList ) {
                    c.Update();
                }

                for (int i = 0; i < rulePos.Length; i++)
                {
                    rulePos[i].X -= 2;
                    // Both strips start at even x and move 2 per frame, so one wraps at -1282 to
                    // 1278. That puts it exactly 1280 to the right of the other strip, which is
                    // then at -2.
                    if (rulePos[i].X < -1280)
                    {
                        rulePos[i].X = 1278;
                    }
                }
            }

            #endregion

            switch( state ) {
                #region 戻る際に行う下準備
                // Backs up the actors before leaving so the icon list can be restored, and resets
                // the state to Stay before switching to the title scene.
                case STATE.Back:
                    MainForm.SetOfSound("cursor2");
                    DataBackUp();
                    state = STATE.Stay;
                    MainForm.SetScene( SCENE.タイトルシーン );
                    bgm.Stop();
                    break;
                #endregion

                #region 待機状態(3秒)
                case STATE.Stanby:
                    scroll.Update();
                    // Falls back to Stay as soon as any cursor is pointing again, or an attending
                    // cursor has no target.
                    if( curList.Find( c => c.IsPointing || ( !c.IsNotAttend && c.Target == null )) != null ) {
                        state = STATE.Stay;
                    }


                    break;
                #endregion

                #region シーンセット
                case STATE.Decision:
                    //リストのバックアップを取る
                    DataBackUp();
                    state = STATE.Stanby;
                    // Passes 3 and the count of decided cursors (0 to 2) to the single mode scene
                    // before switching to it.
                    int num = curList.Where( c => c.IsDecision ).ToArray().Length;
                    SceneOfSingleMode.SetParameter( 3, num );
                    MainForm.SetScene( SCENE.シングルモードシーン );
                    MainForm.SetOfSound( "gameEnd" );
                    bgm.Stop();
                    break;
                #endregion

                #region 決定までの猶予
                case STATE.Stay:
                    // Needs at least one decided cursor and no cursor that is pointing or is
                    // attending without a target. A cursor that is not attending never blocks the
                    // change.
                    if( curList.Find( c => c.IsDecision ) != null &&
                        curList.Find( c => c.IsPointing || ( !c.IsNotAttend && c.Target == null ) ) == null ) {
                        state = STATE.Stanby;
                    }
                    break;
                #endregion

                #region オプションメニュー
                case STATE.Option:
                    // The menu handles its own input. When it reports End, cursor control resumes.
                    option.Update();
                    if (option.IsEnd) state = STATE.Stay;
                    break;
                #endregion
            }
        }

        private void Render()
        {
            // The draw order sets the layering: background, rule band, icons, cursor backs,
            // portraits, cursors, and finally the scroll window and the menu on top.
            MainForm.D3Ddevice.Clear( ClearFlags.Target | ClearFlags.ZBuffer, Color.DarkBlue, 1.0f, 0 );

            MainForm.D3Ddevice.BeginScene();
            MainForm._sprite.Begin(SpriteFlags.AlphaBlend);

            #region 背景描画

            MainForm._sprite.Draw2D(bg.texture, Rectangle.Empty, SizeF.Empty, PointF.Empty, 0, PointF.Empty, Color.White);

            foreach (Vector2 pos in rulePos)
            {
                MainForm._sprite.Draw2D(rule.texture, Rectangle.Empty, SizeF.Empty, new PointF(pos.X, pos.Y), Color.White);
            }

            #endregion

            foreach (BaseCharactor item in MainForm.actors)
            {
                item.Draw();
            }

            foreach( Cursor c in curList ) {
                c.BackImage.Draw();
            }

            #region 立ち絵描画
            //立ち絵を描画
            foreach( Cursor c in curList ) {
                if( c.Target != null ) {
                    // A cursor that is still pointing shows its target portrait at alpha 128; once
                    // it stops pointing, the portrait is drawn opaque.
                    if( c.IsPointing ) {
                        MainForm._sprite.Draw2D( c.Target.Texture, PointF.Empty, 0, c.TargetPosition, Color.FromArgb( 128, 255, 255, 255 ) );
                    } else
                        MainForm._sprite.Draw2D( c.Target.Texture, PointF.Empty, 0, c.TargetPosition, Color.White );
                }
            }
            #endregion

            foreach( Cursor c in curList ) {
                c.Draw();
            }

            //ここからスクロール
            if (state == STATE.Stanby)
            {
                scroll.Draw();
            }

            
            //ここからメニュー描画

            if (state == STATE.Option) {
                option.Draw();
            }


            // The sprite batch is ended before EndScene and Present so all queued sprites reach
            // this frame.
            MainForm._sprite.End();
            MainForm.D3Ddevice.EndScene();
            MainForm.D3Ddevice.Present();
        }

        /// <summary>エンターキー入力のチェックから選択確定まで</summary>
        public override void CheckKeyState()
        {
            // Cursors are checked in list order, so a later cursor's press can overwrite a state
            // set by an earlier cursor in the same frame.
            if (state != STATE.Option)
            {
                foreach (Cursor c in curList)
                {
                    // Only a cursor that is not attending can leave the scene with D.
                    if (c.IsNotAttend && c.Parent.Controller.IsPress(c.Parent.Controller.D))
                    {
                        state = STATE.Back;
                    }
                    else if (c.Parent.Controller.IsPress(c.Parent.Controller.C))
                    {
                        // Opening the menu resets it to Stay and marks this as its opening frame,
                        // so this same C press does not close it again.
                        state = STATE.Option;
                        option.SetStay();
                        MainForm.SetOfSound("cursor1");
                    }

                    c.CheckKeyState(c.Parent.Controller);

                    //キーで擬似タイマー起動
                    if (state == STATE.Stanby && c.Parent.Controller.IsPress(c.Parent.Controller.Pause))
                    {
                        state = STATE.Decision;
                    }
                }
            }
        }

        #region いっぱな関数

        private void DataBackUp()
        {
            // Copies the list, so later changes to MainForm.actors leave the backup's membership
            // intact; the elements themselves are shared.
            actorsBuckUp = new List<BaseCharactor>(MainForm.actors);
        }
        #endregion

        #region 構造体・内部クラス
        /// <summary>画面中央にぬうん!</summary>
        struct ScrollWindow
        {
            /// <summary>
            /// Static, so all ScrollWindow values share one texture, which Initialize loads.
            /// </summary>
            static MyTexture t;
            /// <summary>
            /// Null until Initialize runs, so Initialize must come before Update or Draw.
            /// </summary>
            PointF[] pos;

            public void Initialize()
            {
                t = new MyTexture();
                t.name = "dicesion";
                MainForm.SearchOfTexture(ref t, "window");
                pos = new PointF[4];
                for (int i = 0; i < pos.Length; i++)
                {
                    // Places four tiles 256 apart at y = 100, at x = 0, 256, 512 and 768.
                    pos[i] = new PointF(256 * i, 100);
                }
            }

            public void Update()
            {
                for (int i = 0; i < pos.Length; i++)
                {
                    // Tiles move right 2.5 per frame. A tile that reaches 650 is placed 253 to the
                    // left of the next tile, and the last tile wraps to the first. On the first
                    // update, tile 3 reaches 770.5 and jumps to 2.5 - 253 = -250.5.
                    pos[i].X += 2.5f;
                    //以下、位置調整
                    if (pos[i].X >= 650)
                    {
                        if (i == pos.Length - 1)
                        {
                            pos[i].X = pos[0].X - 253;
                        }
                        else
                        {
                            pos[i].X = pos[i + 1].X - 253;
                        }
                    }
                }
            }

            public void Draw()
            {
                foreach (PointF v in pos)
                {
                    if (t.texture != null)
                    {
                        MainForm._sprite.Draw2D(t.texture, PointF.Empty, 0, v, Color.FromArgb(220, Color.White));
                    }
                }
            }
        }

        /// <summary>
        /// A modal settings menu with five rows: win count, BGM, stage, HP system and fairy system.
        /// Left or Right on a row queues a change that Update applies, and C commits every value to
        /// SceneOfMain and ends the menu.
        /// </summary>
        class OptionContent
        {
            //真・デバッグメニュー
            enum CONTENT
            {
                WinCountSelect, BGMSelect, StageSelect, HpSystemSelect, FairySelect
            }
            enum STATE
            {
                Stay, RoundChange, End, BGMChange, StageChange, HpSystemChange, FairySystem
            }
            /// <summary>
            /// Bounds for the selectors: the BGM index runs from 0 to 6 and the stage index from 0
            /// to 1.
            /// </summary>
            const int BGMMAX = 7;
            const int STAGEMAX = 2;

            class Content
            {
                MyTexture t;
                Rectangle rect;
                public Vector2 position;
                public Content(int num)
                {
                    t = new MyTexture(); t.name = "select";
                    MainForm.SearchOfTexture(ref t, "window");
                    // Row num uses the 40-pixel band at y = 40*num of the label sheet and is
                    // placed at y = 40 + 70*num, so row 2 sits at y = 180.
                    rect = new Rectangle(0, 40 * num, 120, 40);
                    //40：イメージの太さ,30:空き,40:縁
                    position = new Vector2(120, 40 + 30 * num + 40 * num);
                }

                public void Draw()
                {
                    MainForm._sprite.Draw2D(t.texture, rect, new SizeF(rect.Width, rect.Height), new PointF(position.X, position.Y), Color.White.ToArgb());
                }
            }

            MyTexture bgmTex;
            Rectangle bgmRec;
            MyTexture stageTex;
            Rectangle stageRec;
            MyTexture cursor;
            MyTexture black;
            MyTexture captionTex;
            Rectangle hpSystemRec;
            Rectangle fairySysRec;

            Content[] content = new Content[5];
            /// <summary>
            /// The selected row, kept between 0 and 4 by the wrap in CheckKeyState.
            /// </summary>
            int nowContent = 0;
            STATE state;
            /// <summary>
            /// The direction of the last Left or Right press, read by the change methods.
            /// </summary>
            bool isRight;

            int bgmNumber = 0;
            /// <summary>
            /// The win count, kept between 1 and 5 by RoundChange.
            /// </summary>
            int round =3;
            int stageNumber = 0;

            bool isHp = false;
            bool isFairy = false;

            /// <summary>
            /// True only from SetStay until the end of the next Update.
            /// </summary>
            bool isChangeFrame;

            public OptionContent()
            {
                cursor = new MyTexture();
                cursor.name = "meny";
                MainForm.SearchOfTexture(ref cursor, "object");
                black = new MyTexture(); black.name = "black";
                MainForm.SearchOfTexture(ref black, "window");

                for (int i = 0; i < content.Length; i++)
                {
                    content[i] = new Content(i);
                }

                bgmTex = new MyTexture();
                bgmTex.name = "select";
                MainForm.SearchOfTexture(ref bgmTex, "window");
                bgmRec = new Rectangle(200, 40 * bgmNumber, 300, 40);
                // Pushes the defaults (3 rounds, BGM 0, stage 0, both systems off), so SceneOfMain
                // has values even if the menu is never closed with C.
                SceneOfMain.SetParameter(round, bgmNumber, stageNumber, isHp, isFairy);

                stageTex = new MyTexture();
                stageTex.name = "stage";
                MainForm.SearchOfTexture(ref stageTex, "window");
                stageRec = new Rectangle(0, 40 * stageNumber, 300, 40);

                captionTex = new MyTexture();
                captionTex.name = "caption";
                MainForm.SearchOfTexture(ref captionTex, "window");

                // Picks the off or on icon by x: 0 when false and 35 when true, from the 35-pixel
                // cell at y = 475.
                hpSystemRec = new Rectangle(isHp ? 35 : 0, 475, 35, 35);
                fairySysRec = new Rectangle(isFairy ? 35 : 0, 475, 35, 35);
            }

            public bool IsEnd
            {
                get { return state == STATE.End; }
            }

            public void SetStay()
            {
                state = STATE.Stay; isChangeFrame = true;
            }

            public void CheckKeyState()
            {
                // With flg, only the first player with a navigation or commit press acts each
                // frame, and later players are ignored. A C press during the opening frame does
                // not set it.
                bool flg = false;
                foreach (Player c in MainForm.playerList)
                {
                    if (!flg)
                    {
                        if (c.Controller.IsPress(c.Controller.Up))
                        {
                            nowContent--;
                            flg = true;
                        }
                        else if (c.Controller.IsPress(c.Controller.Down))
                        {
                            nowContent++;
                            flg = true;
                        }
                        else if (c.Controller.IsPress(c.Controller.Left))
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

                            isRight = false;
                            flg = true;
                        }
                        else if (c.Controller.IsPress(c.Controller.Right))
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
                            flg = true;
                        }
                        else if (c.Controller.IsPress(c.Controller.C))
                        {
                            // During the opening frame, C only keeps the menu in Stay, so the
                            // press that opened the menu cannot also close it.
                            if (isChangeFrame)
                            {
                                state = STATE.Stay;
                            }
                            else
                            {
                                state = STATE.End;
                                flg = true;
                                // Sends all five settings to SceneOfMain only when the menu is
                                // closed.
                                SceneOfMain.SetParameter(round, bgmNumber, stageNumber, isHp, isFairy);
                                MainForm.SetOfSound("cursor1");
                            }
                        }

                    }

                    // Up from row 0 goes to row 4, and Down from row 4 goes to row 0.
                    if (nowContent < 0) nowContent = content.Length - 1;
                    else if (nowContent > content.Length - 1) nowContent = 0;
                }
            }

            public void Update()
            {
                // Input runs first, so a Left or Right press is applied within this same Update.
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
                // Cleared on every update, so only the first Update after SetStay counts as the
                // opening frame.
                isChangeFrame = false;
            }

            /// <summary>
            /// Right turns the fairy system on and Left turns it off, with no cycling. The state
            /// returns to Stay, so one press makes one change.
            /// </summary>
            private void FairySystemChange()
            {
                MainForm.SetOfSound("cursor3");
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
            /// <summary>
            /// Clamps the index to 0..STAGEMAX-1 and plays the sound only when the value moved
            /// within range. stageRec then selects the 40-pixel row for that stage.
            /// </summary>
            private void StageChange()
            {
                stageNumber += isRight ? 1 : -1;
                if (stageNumber < 0)
                {
                    stageNumber = 0;
                }
                else if (stageNumber > STAGEMAX - 1)
                {
                    stageNumber = STAGEMAX - 1;
                }
                else MainForm.SetOfSound("cursor3");
                stageRec.Y = 40 * stageNumber;
                state = STATE.Stay;
            }

            /// <summary>
            /// For example, round 5 with Right becomes 6, is clamped back to 5, and plays no sound.
            /// </summary>
            private void RoundChange()
            {
                round += isRight ? 1 : -1;
                if (round < 1)
                {
                    round = 1;
                }
                else if (round > 5)
                {
                    round = 5;
                }
                else MainForm.SetOfSound("cursor3");
                state = STATE.Stay;
            }

            /// <summary>
            /// Works like StageChange over 0..BGMMAX-1, with bgmRec moving to the matching 40-pixel
            /// row of the name sheet.
            /// </summary>
            private void BGMChange()
            {
                bgmNumber += isRight ? 1 : -1;
                if (bgmNumber < 0)
                {
                    bgmNumber = 0;
                }
                else if (bgmNumber >  BGMMAX- 1)
                {
                    bgmNumber = BGMMAX - 1;
                }
                else MainForm.SetOfSound("cursor3");
                bgmRec.Y = 40 * bgmNumber;

                state = STATE.Stay;
            }

            public void Draw()
            {
                // Dims the screen with a 640x480 black overlay at alpha 200, then draws the row
                // labels with each row's current value beside them.
                MainForm._sprite.Draw2D(black.texture, Rectangle.Empty, new SizeF(640, 480), PointF.Empty, 0, PointF.Empty, Color.FromArgb(200, Color.White));

                foreach (Content c in content) c.Draw();
                ASCIICode ascii = MainForm.code;
                // The round digit comes from the shared ASCII sheet and is drawn 350 to the right
                // of row 0.
                MainForm._sprite.Draw2D(ascii.Texture, ascii.Number(round), SizeF.Empty, new PointF(content[0].position.X + 350, content[0].position.Y + 4), Color.White);

                MainForm._sprite.Draw2D(bgmTex.texture, bgmRec, SizeF.Empty, new PointF(content[(int)CONTENT.BGMSelect].position.X + 200, content[(int)CONTENT.BGMSelect].position.Y), Color.White);

                MainForm._sprite.Draw2D(stageTex.texture, stageRec, SizeF.Empty, new PointF(content[(int)CONTENT.StageSelect].position.X + 200, content[(int)CONTENT.StageSelect].position.Y), Color.White);

                // The HP and fairy icons are cut from the same sheet as the BGM names, using the
                // rectangles that the toggles set.
                MainForm._sprite.Draw2D(bgmTex.texture, hpSystemRec, SizeF.Empty, new PointF(content[(int)CONTENT.HpSystemSelect].position.X + 350, content[(int)CONTENT.HpSystemSelect].position.Y), Color.White);

                MainForm._sprite.Draw2D(bgmTex.texture, fairySysRec, SizeF.Empty, new PointF(content[(int)CONTENT.FairySelect].position.X + 350, content[(int)CONTENT.FairySelect].position.Y), Color.White);

                // The selection arrow sits 40 pixels to the left of the current row.
                MainForm._sprite.Draw2D(cursor.texture, new Rectangle(352, 208, 32, 32), SizeF.Empty, new PointF(content[nowContent].position.X - 40, content[nowContent].position.Y), Color.White);

                // Shows the caption for the selected row, taken from the 40-pixel band at y =
                // 40*nowContent and drawn across the bottom at y = 400.
                MainForm._sprite.Draw2D(captionTex.texture, new Rectangle(0, 40 * nowContent, 640, 40), new SizeF(640, 40), PointF.Empty, 0, new PointF(0, 400), Color.White);
            }
        }

        #endregion

    }
}
