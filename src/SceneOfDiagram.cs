/*
 * Shows the match-record screen: records are read from diagram.dam, listed ten per page, and
 * sorted by WP or by play count. Init loads and sorts the data, sets the sort button and links the
 * two page cursors. Each Loop then reads player one's input, updates the records, buttons and
 * cursors, and draws them. Three stacked buttons (sort, clear, exit) share the nowContent index, A
 * runs the highlighted one, and left and right turn pages. Clearing rewrites the file from the
 * records after DataClear has been applied to them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Linq;

namespace AltaZa
{
    class SceneOfDiagram : SceneOfBase
    {
        /// <summary>
        /// Records shown per page; page holds the index of the first shown record and moves in
        /// steps of this value, so it stays a multiple of ten.
        /// </summary>
        const int PAGECOUNT = 10;
        int page;
        private List<ScoreData> Datas{get;set;}
        MyTexture backGround; //背景
        Button[] buttons = new Button[3]; //ボタン
        PageCursor[] pCursor = new PageCursor[2]; //ページめくりのカーソル
        MyTexture scoreWord; //対戦成績文字

        int nowContent;
        SORTMODE sortmode;
        enum CONTENT{Sort,DataClear,Exit,End}
        /// <summary>
        /// Values match the page start index, so page can be cast to PAGE: 0, 10, 20 and 30 give
        /// four pages of ten records.
        /// </summary>
        enum PAGE
        {
            First = 0,
            Second = 10,
            Third = 20,
            Last = 30
        }
        enum SORTMODE
        {
            PlayCount,
            WP
        }
        BGM bgm;
        CONTENT state;

        public SceneOfDiagram(MainForm p) : base(p)
        {
            Datas = new List<ScoreData>();
            page = 0;
            backGround = new MyTexture();
            backGround.name = "score";
            MainForm.SearchOfTexture(ref backGround, "bg");
            scoreWord = new MyTexture();
            scoreWord.name = "score";
            MainForm.SearchOfTexture(ref scoreWord, "button");
            bgm = new BGM("./resource/ranking.mp3", 10000, 0, true);
            for(int i = 0; i < buttons.Length; i++)
            {
                // Source rows in the button texture are 40 px apart starting at y=40 (40, 80,
                // 120), and the screen positions stack the buttons at y=200, 240 and 280.
                buttons[i] = new Button(new Rectangle(0, 40 * (i + 1), 186, 40), new Vector2(0.0f, 200 + 40 * i));
            }
        }
        //対戦成績を読み込む
        bool LoadScoreData()
        {
            string fileName = "diagram.dam";
            //ファイルがない場合
            if (!File.Exists(fileName))
            {
                MessageBox.Show(fileName + "が見つかりませんでした！");
                return false;
            }

            // Shift_JIS is used both here and in ClearScoreData, so reading and rewriting use the
            // same encoding.
            StreamReader sr = new StreamReader(fileName, System.Text.Encoding.GetEncoding("Shift_JIS"));
            string line;
            string[] order;
            System.Random random = new Random(Environment.TickCount);
            int num = 0;

            try
            {
                // Each line must be name,play count,win count; a missing field or a non-integer
                // count throws into the catch, which reports the file as damaged and returns
                // false, while records read so far stay in Datas.
                while ((line = sr.ReadLine()) != null)
                {
                    //名前,プレイ数,勝ち数
                    order = line.Split(',');

                    //追加
                    ScoreData score = new ScoreData();

                    num = random.Next(30, 150);

                    score.SetScore(order[0], int.Parse(order[1]), int.Parse(order[2]));
                    Datas.Add(score);
                }
                sr.Close();
            }
            catch
            {
                MessageBox.Show(fileName + "の中身が正常に読み込めませんでした。ファイルが壊れている恐れがあります");
                
                return false;
            }
            return true;
        }
        //対戦成績確認シーンの処理
        public override void Init()
        {
            // On a failed load the title scene is requested, but the rest of Init still runs on
            // whatever was loaded.
            if (!LoadScoreData())
            {
                MainForm.SetScene(SCENE.タイトルシーン);
            }

            Datas.SortByWP();
            sortmode = SORTMODE.WP;


            // In WP mode this passes PlayCount (0), so button 0 takes the texture row at y=0; Sort
            // passes the mode opposite the current one in the same way.
            buttons[0].SetSortMode((SORTMODE)(sortmode == SORTMODE.WP ? 0 : 1));
            // nowContent starts at 0, so the sort button is highlighted first.
            buttons[0].Pointing();

            pCursor[0] = new PageCursor(false, new Vector2(140, 376));
            pCursor[1] = new PageCursor(true, new Vector2(550, 376));
            // Each cursor knows the other, so turning a page toward one side makes the opposite
            // cursor visible again.
            pCursor[0].SetOfFriend(pCursor[1]);
            pCursor[1].SetOfFriend(pCursor[0]);


            bgm.Play();
        }
        public override void Draw()
        {
            MainForm.D3Ddevice.Clear(ClearFlags.Target | ClearFlags.ZBuffer, System.Drawing.Color.Black, 1.0f, 0);
            MainForm.D3Ddevice.BeginScene();
            // スプライト描画 ================
            MainForm._sprite.Begin(SpriteFlags.AlphaBlend);
            //-----------------------------------------

            MainForm._sprite.Draw2D(backGround.texture, PointF.Empty, 0f, PointF.Empty, Color.White);

            // Rows start at (230,107) and go down 33 px each.
            Vector2 pos = new Vector2(230, 107);

            //対戦成績記録を描画する
            for(int i = page; i < page + PAGECOUNT; i++)
            {
                // Indices page to page+9 are drawn, stopping at the list end; with 14 records and
                // page 10, only records 10 to 13 appear.
                if (i > Datas.Count - 1)
                    break;
                Datas[i].Draw(pos);

                pos.Y += 33.0f;
            }

            //ページめくりのカーソルの描画
            foreach (PageCursor cursor in pCursor)
            {
                cursor.Draw();
            }

            //ボタンの描画
            foreach(Button button in buttons)
            {
                button.Draw();
            }

            if(state == CONTENT.DataClear)
            {
                MainForm._sprite.Transform = Matrix.Identity;
                MainForm._font.DrawText(MainForm._sprite, "今までの対戦成績はすべて消えます。\n本当に初期化しますか？", new Point(200, 200), Color.White);
            }

            //-----------------------------------------
            MainForm._sprite.End();
            // ==============================

            MainForm.D3Ddevice.EndScene();
            // バックバッファをフロントバッファへ転送 ==========
            MainForm.D3Ddevice.Present();
        }

        /// <summary>
        /// Moves the highlight by a relative step; callers keep nowContent within 0..2 by checking
        /// before the call.
        /// </summary>
        void SetContentNo(int count)
        {
            buttons[nowContent].Leave();
            nowContent += count;
            buttons[nowContent].Pointing();
        }
        /// <summary>
        /// Jumps the highlight straight to a given button, since the CONTENT values 0 to 2 match
        /// the button indices.
        /// </summary>
        void SetContentNo(CONTENT content)
        {
            buttons[nowContent].Leave();
            nowContent = (int)content;
            buttons[nowContent].Pointing();
        }

        public override void CheckKeyState()
        {
            //プレイヤー1のコントローラー
            GameController con = MainForm.playerList[0].Controller;

            //今初期化確認中か
            if (state != CONTENT.DataClear)
            {
                // The branches form one else-if chain, so at most one input is handled per call.
                if (con.IsPress(con.Right))
                {
                    //ページめくるよっ！

                    if (page == 30)
                        return;

                    // Right stops at page 30, the last page start; otherwise the page advances by
                    // ten and the right cursor animates, hiding itself once the last page is
                    // reached.
                    MainForm.SetOfSound("page");
                    page += PAGECOUNT;
                    pCursor[1].SetAction((PAGE)page);
                }
                else if (con.IsPress(con.Left))
                {
                    //左なう

                    if (page == 0)
                        return;
                    // Left mirrors this down to page 0 and animates the left cursor.
                    MainForm.SetOfSound("page");

                    page -= PAGECOUNT;
                    pCursor[0].SetAction((PAGE)page);
                }
                else if (con.IsPress(con.Up))
                {
                    // Up and Down keep nowContent within the three buttons, 0 to 2.
                    if (nowContent <= 0)
                        return;

                    SetContentNo(-1);
                }
                else if (con.IsPress(con.Down))
                {
                    if (nowContent >= 2)
                        return;

                    SetContentNo(1);
                }
                else if (con.IsPress(con.A))
                {
                    //もし並び替えならモードを逆にする
                    Action();
                }
                else if (con.IsPress(con.D))
                {
                    // D does not leave the scene; it only moves the highlight to the exit button,
                    // which A then confirms.
                    SetContentNo(CONTENT.Exit);
                }
            }
        }
        void Action()
        {
            // nowContent follows the button order: 0 sorts, 1 clears, 2 returns to the title.
            switch (nowContent)
            {
                case 0:
                    Sort();
                    break;
                case 1:
                    DataClear();
                    break;
                case 2:
                    MainForm.SetOfSound("cursor2");
                    // The music is stopped before the scene switch.
                    bgm.Stop();
                    MainForm.SetScene(SCENE.タイトルシーン);
                    break;
            }
        }
        /// <summary>
        /// Flips between the two orders, changes button 0's texture row, and returns to the first
        /// page.
        /// </summary>
        void Sort()
        {
            if (sortmode == SORTMODE.WP)
            {
                //対戦数に切り替える
                Datas.SortByPlayCount();
                sortmode = SORTMODE.PlayCount;
            }
            else
            {
                //WP数に切り替える
                Datas.SortByWP();
                sortmode = SORTMODE.WP;
            }
            buttons[0].SetSortMode((SORTMODE)(sortmode == SORTMODE.PlayCount ? 1:0));
            page = 0;
            MainForm.SetOfSound("cursor1");

            // Page is 0 here, so the left cursor is marked not to move and the right one to move;
            // both show that at their next idle Update.
            foreach(PageCursor pc in pCursor)
            {
                pc.SetCursorMove((PAGE)page);
            }

        }
        void DataClear()
        {
            // Nothing is cleared unless the player picks Yes, and the outcome of ClearScoreData is
            // reported in a second message box.
            var ret = MessageBox.Show("対戦データがすべて消えます。本当によろしいですか？", "成績初期化しちゃうよ", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (ret == DialogResult.Yes)
            {
                if (ClearScoreData())
                {
                    MessageBox.Show("初期化しました！");
                }
                else
                {
                    MessageBox.Show("初期化に失敗しました");
                }
            }
        }
        private class DataClearClass
        {
            public DataClearClass()
            {
            }
        }
        //対戦成績を初期化する
        bool ClearScoreData()
        {
            try
            {
                // The records are copied to an array and cleared before writing, so the file gets
                // the cleared values.
                ScoreData[] score = new ScoreData[Datas.Count];
                Datas.CopyTo(score);
                score.ToList().ForEach(d => d.DataClear());

                string fileName = "diagram.dam";
                // Passing false overwrites the file, and each record is written as one line in the
                // name,play count,win count layout that LoadScoreData reads.
                StreamWriter sw = new StreamWriter(fileName, false, System.Text.Encoding.GetEncoding("Shift_JIS"));

                foreach (ScoreData d in score)
                {
                    //1データ書き込む
                    //例)名前,プレイ数,勝ち数
                    string record = d.Name + ',' + d.PlayCount.ToString() + ',' + d.WinCount.ToString();
                    sw.WriteLine(record);
                }

                sw.Close();
            }
            catch(Exception e)
            {
                // Any failure while clearing or writing shows the exception message and returns
                // false, so DataClear reports failure.
                MessageBox.Show(e.Message);
                return false;
            }
            // On success the list entries are cleared too, so the screen shows the cleared values.
            Datas.ForEach(d => d.DataClear());
            return true;
        }
        public override void Loop()
        {
            // Input is read before the update and the draw, so a key press shows up in the same
            // frame.
            CheckKeyState();
            Update();
            Draw();

            bgm.Update();
        }
        void Update()
        {
            //データの数字更新
            Datas.ForEach(d => d.Update());

            //ボタンの更新
            foreach(Button button in buttons)
            {
                button.Update();
            }

            //ページめくりのカーソルの更新
            foreach(PageCursor button in pCursor)
            {
                button.Update();
            }
        }

        /// <summary>
        /// ページボタンのデータ
        /// </summary>
        private class Button
        {
            enum STATE
            {
                Stay, Pointing
            }
            STATE state;
            /// <summary>
            /// Source rectangle in the score button texture: Y picks the row and X the column for
            /// normal or highlighted.
            /// </summary>
            Rectangle Rectangle;
            public Vector2 Position { get; private set; }
            MyTexture Texture;

            public Button(Rectangle rect, Vector2 pos)
            {
                Texture = new MyTexture();
                Texture.name = "score";
                MainForm.SearchOfTexture(ref Texture, "button");
                Position = pos;
                this.Rectangle = rect;
            }
            public void SetSortMode(SORTMODE sort)
            {
                // PlayCount selects row y=0 and WP row y=40.
                if (sort == SORTMODE.PlayCount)
                {
                    Rectangle.Y = 0;
                }
                else
                {
                    Rectangle.Y = 40 ;
                }
            }
            public void Pointing()
            {
                state = STATE.Pointing;
            }
            public void Leave()
            {
                state = STATE.Stay;
            }
            public void Update()
            {
                // Pointing and Leave only set the state; the source column moves to x=0 or x=196
                // at the next Update.
                switch (state)
                {
                    case STATE.Stay:
                        Rectangle.X = 0;
                        break;
                    case STATE.Pointing:
                        Rectangle.X = 196;
                        break;
                }
            }
            public void Draw()
            {
                if (Texture.texture != null)
                    MainForm._sprite.Draw2D(Texture.texture, Rectangle
                        , new SizeF(Rectangle.Width, Rectangle.Height), PointF.Empty, 0f,
                        Position.PointF(), Color.White);
            }
        }
        /// <summary>
        /// Arrow cursor for turning pages; it shows an action frame after a page turn and hides
        /// itself when its side has no further page.
        /// </summary>
        private class PageCursor
        {
            MyTexture Texture;

            enum STATE
            {
                Stay, Action
            }
            STATE state;
            /// <summary>アニメーション時のタイマー</summary>
            int time;
            /// <summary>動かないかどうか</summary>
            bool notMove;
            /// <summary>描画している状態か</summary>
            bool isDraw;
            /// <summary>ページめくりカーソル(右か左を選ぶ)</summary>
            bool isRight;
            /// <summary>
            /// SetAction sets time to this value and Update counts it down to -1, so the action
            /// frame shows for six updates (time 5, 4, 3, 2, 1, 0).
            /// </summary>
            const int ACTIONTIME = 5;

            Rectangle Rectangle;
            public Vector2 Position { get; private set; }

            PageCursor friend;
            public PageCursor(bool _isRight, Vector2 pos)
            {
                isRight = _isRight;
                Texture = new MyTexture();
                Texture.name = "score";
                MainForm.SearchOfTexture(ref Texture, "button");
                Position = pos;
                // The sprite is 63x63; the right arrow uses row y=164 and the left one y=227.
                Rectangle = new Rectangle(0, isRight ? 164 : 227, 63, 63);

                // Start is page 0, so the left cursor begins marked not to move and the right one
                // to move.
                notMove = !isRight;
            }

            public void SetOfFriend(PageCursor p)
            {
                friend = p;
            }

            /// <summary>
            /// SetCursorMove runs first so the visibility for the new page is ready when the
            /// animation ends; the friend is unmarked because any page turn leaves a page in the
            /// friend's direction.
            /// </summary>
            public void SetAction(PAGE p)
            {
                SetCursorMove(p);
                state = STATE.Action;
                time = ACTIONTIME;
                friend.notMove = false;
            }
            public  void SetCursorMove(PAGE p)
            {
                if(isRight)
                {
                    notMove = p == PAGE.Last;
                }
                else
                {
                    notMove = p == PAGE.First;
                }
            }

            public void Update()
            {
                // While time is 0 or more, the action frame (x=64) is used and isDraw keeps its
                // last value; once time drops below 0 the normal frame returns and visibility
                // follows notMove. Example: turning to page 30 keeps the right cursor drawn
                // through its six action frames, then hides it.
                if(time < 0)
                {
                    Rectangle.X = 0;
                    isDraw = !notMove;
                }
                else
                {
                    Rectangle.X = 64;
                    time--;
                }
            }
            public void Draw()
            {
                // Nothing is drawn until an Update has set isDraw, or while the texture is null.
                if (isDraw && Texture.texture != null)
                    MainForm._sprite.Draw2D(Texture.texture, Rectangle,
                        new SizeF(Rectangle.Width, Rectangle.Height), PointF.Empty,
                        0f, Position.PointF(), Color.White);
            }
        }
    }
}
