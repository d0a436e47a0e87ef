/*
 * Runs each player's selection cursor and the panel drawn behind it. A Cursor starts unjoined and
 * hidden. CheckKeyState turns the player's controller input into a Stay, Move, Decision or
 * NotAttend state. Update then acts on that state, moving the cursor, writing the chosen character
 * and the join flag into the owning Player, and clamping the position to the screen. Pointing
 * comes from collisions with ICON actors in MainForm.actors, and the list given to SetList stops
 * two players from locking the same non-random icon. Each Cursor owns one CharactorBackImage,
 * which reads the cursor's state, team and target to pick its sheet cells.
 */
using System;
using System.Collections.Generic;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;
using Microsoft.DirectX.DirectSound;
using Microsoft.DirectX.AudioVideoPlayback;
using System.Drawing;

namespace AltaZa
{
    #region Cursor

    internal class Cursor : BaseCharactor
    {
        /// <summary>
        /// Stay and Move last only from one CheckKeyState to the following Update; Decision holds a
        /// locked choice until D cancels it; NotAttend means not joined and hidden.
        /// </summary>
        private enum STATE
        {
            Stay,
            Move,
            Decision,
            NotAttend
        }
        /// <summary>
        /// 現在ポインティングされているかどうか
        /// </summary>
        private bool isPointing;
        /// <summary>
        /// True when the cursor overlaps an icon without locking it, including after a blocked A
        /// press; cleared at the start of each active CheckKeyState.
        /// </summary>
        public bool IsPointing
        {
            get
            {
                return isPointing;
            }
        }

        /// <summary>
        /// ポインティングしている時の目標座標
        /// </summary>
        private PointF targetPos;
        /// <summary>
        /// Set only in the constructor and handed to the back panel as its position; moving the
        /// cursor does not change it.
        /// </summary>
        public PointF TargetPosition
        {
            get
            {
                return targetPos;
            }
        }

        /// <summary>
        /// 親プレイヤー
        /// </summary>
        private Player parent;
        public Player Parent
        {
            get
            {
                return parent;
            }
        }

        /// <summary>
        /// ポインティングしているアイコン
        /// </summary>
        private ICON target;
        /// <summary>
        /// The icon last overlapped in CheckKeyState, or null. While in Decision it is never null,
        /// because it is written before the state becomes Decision and cleared only when Decision
        /// is left.
        /// </summary>
        public ICON Target
        {
            get
            {
                return target;
            }
        }

        /// <summary>
        /// カーソルの状態。未参加かどうか
        /// </summary>
        private STATE state;
        public bool IsNotAttend
        {
            get
            {
                if (state == STATE.NotAttend)
                {
                    return true;
                }
                else
                    return false;
            }
        }

        public bool IsDecision
        {
            get
            {
                if (state == STATE.Decision)
                {
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// 背景のこの参照
        /// </summary>
        private CharactorBackImage bImage;
        public CharactorBackImage BackImage
        {
            get
            {
                return bImage;
            }
        }

        /// <summary>
        /// カーソルリスト。自分以外のカーソル判定に使用。
        /// </summary>
        private List<Cursor> curList;
        /// <summary>
        /// 他プレイヤーのカーソルの状態を検索するため、リストを保持。
        /// </summary>
        /// <param name="l">プレイヤーが保持しているものではなく、別のリストを使うように。</param>
        public void SetList(List<Cursor> l)
        {
            // Stores a copy, so later changes to the caller's list are not seen. It must be set
            // before CheckKeyState meets an overlapping icon, since curList is read there.
            curList = new List<Cursor>(l);
        }

        /// <summary>
        /// シーン。メインシーンの場合のみチーム変更ができる。
        /// </summary>
        private SCENE scene;

        /// <summary>
        /// コンストラクト
        /// </summary>
        /// <param name="p">参照するプレイヤー</param>
        /// <param name="tarPos">初期座標</param>
        /// <param name="playerNum"></param>
        /// <param name="s"></param>
        public Cursor(Player p, PointF tarPos, int playerNum, SCENE s)
        {
            t = new MyTexture();
            t.name = "meny";
            // A new cursor starts unjoined and invisible; the player joins by pressing A, handled
            // in the else branch of CheckKeyState.
            state = STATE.NotAttend;
            _drawFlag = false;
            parent = p;
            _hitRange = 16;
            _speed = 5;
            imageWitdh = 32;
            imageHeight = 32;
            hasAnimation = false;
            c.Initialize();
            targetPos = tarPos;
            _position = new Vector2(tarPos.X, tarPos.Y);
            MainForm.SearchOfTexture(ref t, "object");
            // The cursor image is the 32 × 32 cell in row 0 at column playerNum, so player 2 uses
            // x = 64.
            _rect = new Rectangle(32 * playerNum, 0, imageWitdh, imageHeight);

            //生成
            bImage = new CharactorBackImage("CharaBack", targetPos,this);
            // The back panel created above starts at the initial position and follows this cursor;
            // the scene stored here limits team changes in CheckKeyState to SCENE.メインシーン.
            scene = s;
        }

        /// <summary>
        /// キー入力による分岐。いろんな所からよばれます。
        /// </summary>
        /// <param name="gc">GameCotroller.CheckKeyIsDown(a);→毎フレーム呼び出さないといけない。</param>
        public void CheckKeyState(GameController gc)
        {
            // Only Stay and Move are handled here. Each call first drops back to Stay and clears
            // the target and the pointing flag, so a move or a pointing lasts one frame unless the
            // key or overlap is seen again.
            if (state != STATE.Decision && state != STATE.NotAttend)
            {
                state = STATE.Stay;
                target = null;
                isPointing = false;

                //Back->終了
                if (gc.IsPress(gc.D))
                {
                    // D leaves the game: the cursor returns to NotAttend and is hidden, and no
                    // movement or pointing is checked in that call.
                    state = STATE.NotAttend;
                    _drawFlag = false;
                }

                //それ以外は通常状態
                else
                {
                    #region 移動

                    // Diagonal pairs are tested before single keys, so two held keys give a
                    // diagonal. _direction is in degrees: 0 Up, 90 Right, 180 Down, 270 Left, with
                    // diagonals between. With no direction held, the state stays Stay.
                    if (gc.IsPush(gc.Left) && gc.IsPush(gc.Up))
                    {
                        state = STATE.Move;
                        _direction = 315;
                    }
                    else if (gc.IsPush(gc.Right) && gc.IsPush(gc.Up))
                    {
                        state = STATE.Move;
                        _direction = 45;
                    }
                    else if (gc.IsPush(gc.Left) && gc.IsPush(gc.Down))
                    {
                        state = STATE.Move;
                        _direction = 225;
                    }
                    else if (gc.IsPush(gc.Right) && gc.IsPush(gc.Down))
                    {
                        state = STATE.Move;
                        _direction = 135;
                    }
                    else if (gc.IsPush(gc.Up))
                    {
                        state = STATE.Move;
                        _direction = 0;
                    }
                    else if (gc.IsPush(gc.Right))
                    {
                        state = STATE.Move;
                        _direction = 90;
                    }
                    else if (gc.IsPush(gc.Left))
                    {
                        state = STATE.Move;
                        _direction = 270;
                    }
                    else if (gc.IsPush(gc.Down))
                    {
                        state = STATE.Move;
                        _direction = 180;
                    }

                    #endregion

                    #region SelChange
                    if (gc.IsPress(gc.B))
                    {
                        // Team changes work only in the main scene; each B press goes Red to Blue
                        // to Yellow to Green and back to Red. Any other team, such as None, is
                        // left as is, though the sound still plays.
                        if (scene == SCENE.メインシーン)
                        {
                            switch (parent.Team)
                            {
                                case TEAM.Red:
                                    parent.Team = TEAM.Blue;
                                    break;
                                case TEAM.Blue:
                                    parent.Team = TEAM.Yellow;
                                    break;
                                case TEAM.Yellow:
                                    parent.Team = TEAM.Green;
                                    break;
                                case TEAM.Green:
                                    parent.Team = TEAM.Red;
                                    break;
                            }
                            MainForm.SetOfSound("change");
                        }
                    }
                    #endregion

                    #region ポインティング
                    // Every ICON the cursor collides with is checked; if several overlap, the last
                    // one in actors becomes the target.
                    foreach (BaseCharactor a in MainForm.actors)
                    {
                        if (a is ICON)
                        {
                            if (HasCollied(a))
                            {
                                bool canDecision = true;
                                //連続でランダムキャラをポインティングできないように
                                foreach (Cursor _c in curList)
                                {
                                    // Blocks the icon when a cursor in the list has already locked
                                    // it. An icon named "random" never blocks, so several players
                                    // can all pick random.
                                    if (_c.state == STATE.Decision &&//既に決定している
                                        _c.target.CharaName != "random" &&//ランダムなら変える
                                        _c.target.Equals(a))
                                    {
                                        canDecision = false;
                                    }
                                }

                                // The target is recorded even when blocked, so the back panel
                                // still shows that icon's text.
                                target = (ICON)a;

                                // A on a blocked icon plays cursor2 and leaves the cursor only
                                // pointing; A on a free icon plays cursor1 and locks the choice,
                                // which Update applies through Decision.
                                if (gc.IsPress(gc.A))
                                {
                                    //SE
                                    if (!canDecision)
                                    {
                                        MainForm.SetOfSound("cursor2");
                                        isPointing = true;
                                    }
                                    else
                                    {
                                        MainForm.SetOfSound("cursor1");
                                        state = STATE.Decision;
                                    }
                                }
                                else
                                {
                                    isPointing = true;
                                }
                            }
                        }
                    }
                    #endregion
                }
            }
            else
            {
                //Back->終了
                if (gc.IsPress(gc.D))
                {
                    // Here the state is Decision or NotAttend. D cancels a lock, clearing the
                    // target and returning to Stay with the cursor2 sound; in NotAttend, D does
                    // nothing.
                    if (state == STATE.Decision)
                    {
                        target = null;
                        state = STATE.Stay;
                        MainForm.SetOfSound("cursor2");
                    }
                }

                //決定or説明?
                else if (gc.IsPress(gc.A))
                {
                    // A joins an unjoined player, making the cursor visible in Stay so it can move
                    // from the next call; A in Decision does nothing.
                    if (state == STATE.NotAttend)
                    {
                        state = STATE.Stay;
                        _drawFlag = true;
                    }
                }
            }
        }

        /// <summary>
        /// BaseCharactorから継承してます。
        /// いろんな処理行う、中心点。
        /// </summary>
        public override void Update()
        {
            //基本はfalse
            parent.IsJoin = false;

            // parent.IsJoin is cleared above on every Update and set again only by Decision, so
            // the player counts as joined only while the cursor stays locked.
            switch (state)
            {
                case STATE.Stay:
                    break;
                case STATE.Move:
                    Move();
                    break;
                case STATE.Decision:
                    Decision();
                    break;
            }

            // The panel updates after the state is acted on, so its cells follow this frame's
            // state.
            bImage.Update();

            //点滅させるために角度いじって
            //フレームによって透過値変動させてる。
            if (state != STATE.Decision)
            {
                // theta grows by 0.1 per frame to drive the blinking; a locked cursor stops
                // advancing it.
                theta += 0.1f;
            }

            #region 範囲制限
            // Clamping comes after the move, so the position stays within 0 to 640 horizontally
            // and 0 to 448 vertically; a step past an edge lands exactly on it.
            if (PositionX < 0)
            {
                _position.X = 0;
            }
            else if (PositionX > 640)
            {
                _position.X = 640;
            }

            if (PositionY < 0)
            {
                _position.Y = 0;
            }
            else if (PositionY > 448)
            {
                _position.Y = 448;
            }
            #endregion
        }



        private void Move()
        {
            // Poler builds a step from _direction and _speed (5, set in the constructor), and that
            // step is added to the position once per Update in Move.
            _v = Poler(_direction, _speed);
            _position += _v;
        }

        private void Decision()
        {
            // The name is copied only when it differs, so SetCharaName is not repeated every frame
            // while locked.
            if (parent.CharaName != target.CharaName)
            {
                parent.SetCharaName(target.CharaName);
            }
            parent.IsJoin = true;
        }

    }

    #endregion


    #region charactorBackImage

    /// <summary>
    /// Panel behind a cursor, made of a 128 × 128 background cell chosen by team and a 128 × 128
    /// text cell for the pointed character; both are picked from the linked cursor on each Update.
    /// </summary>
    internal class CharactorBackImage : BaseWindow
    {
        //参照するカーソル。チーム判別にしようするね。
        private Cursor cur;

        //ここの文字はアイテムシートにあるから、そのやり方で読めるように
        static private MyTexture wordTex;
        /// <summary>
        /// Cell of the text sheet for the current target; it keeps its last value when the target
        /// name has no case in SetOfBack.
        /// </summary>
        private Rectangle wordRect;

        public CharactorBackImage(string name, PointF pos, Cursor _c)
            : base(name, pos)
        {
            //イメージシートだから
            if (wordTex == null)
            {
                // The text sheet is static, so it is loaded once by the first panel created and
                // later panels reuse it.
                wordTex = new MyTexture();
                wordTex.name = "moji";
                MainForm.SearchOfTexture(ref wordTex, "window");
            }

            MainForm.SearchOfTexture(ref _t, "window");
            _rect = new Rectangle(0, 0, 128, 128);
            cur = _c;
        }

        public override void Update()
        {
            //参照しているカーソルの状態によって
            //文字を変えちゃうよ
            if (cur.IsNotAttend)
            {
                // An unjoined cursor shows the cell at (0, 128). Its Target is null then, so Draw
                // adds no text.
                _rect.X = 0;
                _rect.Y = 128;
            }
            else
            {
                SetOfBack();
            }
        }

        private void SetOfBack()
        {
            // The background column follows the team, in 128 pixel steps along row 0: Red 0, Blue
            // 128, Yellow 256, Green 384. Any other team keeps the previous cell.
            switch (cur.Parent.Team)
            {
                case TEAM.Red:
                    _rect = new Rectangle(0, 0, 128, 128);
                    break;
                case TEAM.Blue:
                    _rect = new Rectangle(128, 0, 128, 128);
                    break;
                case TEAM.Yellow:
                    _rect = new Rectangle(256, 0, 128, 128);
                    break;
                case TEAM.Green:
                    _rect = new Rectangle(384, 0, 128, 128);
                    break;
            }

            if (cur.Target != null)
            {
                // Text cells come from a grid of 128 pixel cells, four columns wide, picked by the
                // icon's CharaName. Names in one group share a cell, and a name with no case
                // leaves wordRect unchanged.
                switch (cur.Target.CharaName)
                {
                    #region 紅魔郷

                    case "reimu":
                        wordRect = new Rectangle(128, 256, 128, 128);
                        break;
                    case "marisa":
                        wordRect = new Rectangle(256, 256, 128, 128);
                        break;
                    case "chirno":
                    case "meirin":
                    case "sakuya":
                    case "remilia":
                    case "flan":
                        wordRect = new Rectangle(0, 0, 128, 128);
                        break;
                    #endregion

                    #region 妖々夢

                    case "lety":
                    case "alice":
                    case "youmu":
                    case "yuyuko":
                    case "ran":
                    case "yukari":
                        wordRect = new Rectangle(128, 0, 128, 128);
                        break;
                    #endregion

                    #region 永夜抄

                    case "tewi":
                    case "keine":
                    case "udonge":
                    case "eirin":
                    case "moko":
                        wordRect = new Rectangle(384, 0, 128, 128);
                        break;
                    #endregion

                    #region 花映塚

                    case "suika":
                        wordRect = new Rectangle(256, 0, 128, 128);
                        break;
                    #endregion

                    #region 風神録

                    case "aya":
                    case "yuka":
                    case "eiki":
                        wordRect = new Rectangle(0, 128, 128, 128);
                        break;
                    #endregion

                    #region 地霊殿

                    case "minoriko":
                    case "nitori":
                    case "sanae":
                    case "kanako":
                    case "suwako":
                        wordRect = new Rectangle(128, 128, 128, 128);
                        break;
                    #endregion

                    #region 緋想天

                    case "iku":
                    case "tenko":
                        wordRect = new Rectangle(384, 128, 128, 128);
                        break;
                    #endregion

                    #region 星蓮船

                    case "yamame":
                    case "parsee":
                    case "yugi":
                    case "utsuho":
                    case "orin":
                    case "koishi":
                        wordRect = new Rectangle(256, 128, 128, 128);
                        break;
                    #endregion

                    #region 神霊廟

                    case "murasa":
                    case "hijiri":
                    case "nue":
                        wordRect = new Rectangle(0, 256, 128, 128);
                        break;
                    #endregion

                    #region 幻想郷は全ていただきました。

                    case "yoshika":
                    case "kyoko":
                    case "bro":
                        wordRect = new Rectangle(384, 256, 128, 128);
                        break;
                    #endregion

                    case "stgmari":
                        wordRect = new Rectangle(256, 256, 128, 128);
                        break;


                    // random gets a 1 × 1 cell, so next to no text is drawn.
                    case "random":
                        wordRect = new Rectangle(0, 0, 1, 1);
                        break;

                    default:
                        break;
                }
            }
            else
                wordRect = new Rectangle(0, 0, 0, 0);
        }

        /// <summary>
        /// 背景に文字が乗りかかる
        /// ヒエラルキー的にキャラの上にのるような配置にしないといけない。
        /// </summary>
        public override void Draw()
        {
            //背景
            if (_t.texture != null && _drawFlag)
            {
                // The background is drawn only when its texture is loaded and the panel's draw
                // flag is set, using the base's size, angle, position and colour.
                MainForm._sprite.Draw2D
                    (
                        _t.texture,//テクスチャ
                        _rect,//描画範囲
                        _size,//各サイズで合わせて比率で拡縮
                        PointF.Empty,//回転軸
                        _drawTheta,//角度(本当はラジアン)
                        _position,//座標 
                        Color.FromArgb(c.Alpha, c.Red, c.Green, c.Blue)
                    );
            }

            //文字
            if(cur.Target != null)
                if (wordTex.texture != null)
                {
                    // The text is drawn over the background at the same position and size whenever
                    // the cursor has a target; it does not check the panel's draw flag.
                    MainForm._sprite.Draw2D
                        (
                            wordTex.texture,//テクスチャ
                            wordRect,//描画範囲
                            _size,//各サイズで合わせて比率で拡縮
                            PointF.Empty,//回転軸
                            _drawTheta,//角度(本当はラジアン)
                            _position,//座標 
                            Color.FromArgb(c.Alpha, c.Red, c.Green, c.Blue)
                        );
                }
        }
    }

    #endregion
}
