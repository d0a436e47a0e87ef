/*
 * A digging and filling tool placed beside its owner. On its first update Stay picks the map tile
 * next to the owner's tile in the facing direction: a chip with Flag set leads to Cave, an empty
 * one to Cover, and a tile off the 13 by 10 grid ends the skill. In Cave, each frame the owner's
 * controller reports B deals 200 damage to that chip and turns hits on, and the skill ends after
 * 15 frames without such a frame or when the chip is gone. In Cover it waits past frame 40 and
 * then spawns a DummyMap on the empty tile.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;

namespace AltaZa
{
    /// <summary>
    /// てゐ1
    /// </summary>
    public class TewiSkillCharge : Attack
    {
        /// <summary>
        /// 動作状態
        /// </summary>
        enum STATE
        {
            /// <summary>
            /// 滞留状態
            /// </summary>
            Stay,
            /// <summary>
            /// 穴あけとどまり
            /// </summary>
            Cave,

            /// <summary>
            /// 穴かぶせ
            /// </summary>
            Cover,

            /// <summary>
            /// 死亡
            /// </summary>
            Dead
        };

        /// <summary>
        /// 動作状態
        /// </summary>
        STATE state;

        /// <summary>
        /// The owner's Player, whose controller's B button drives the digging in Cave.
        /// </summary>
        Player player;

        /// <summary>
        /// Frames left before Cave gives up; each B frame resets it to 15.
        /// </summary>
        int interval;

        /// <summary>
        /// Tile being dug or filled; Stay sets it and CheckOfPosition refreshes it on each Cave
        /// frame.
        /// </summary>
        Point targetPos;

        MapChip[,] map;

        /// <summary>
        /// Flips between 1 and -1 so successive jitter steps alternate direction.
        /// </summary>
        int sign = 1;

        /// <summary>
        /// テキスタスキル１（穴あけ）
        /// </summary>
        /// <param name="_name">モデル名</param>
        /// <param name="frameMax">パターン最大数</param>
        /// <param name="patternMax">アニメーション間隔</param>
        /// <param name="width">横幅</param>
        /// <param name="height">縦幅</param>
        /// <param name="_hasAnime">アニメーションを持つかどうか</param>
        /// <param name="speed">速さ</param>
        /// <param name="p">親</param>
        /// <param name="_time">生存時間</param>
        /// <param name="range">ダメージ範囲</param>
        public TewiSkillCharge(string _name, int frameMax, int patternMax, int width, int height, bool _hasAnime, float speed, Charctor p, int _time, float range, float scale, ref MapChip[,] _map)
            : base(_name, frameMax, patternMax, width, height,_hasAnime, speed, p, _time, range, scale)
        {
            // Start position 32 out from the owner; Update replaces it with a 22 offset every
            // frame.
            Position = parent.Position + Poler(Direction, 32);
            _rect = new Rectangle(384, 0, 32, 32);
            state = STATE.Stay;

            // No hits until B is pressed in Cave.
            _hitflag = false;
            type = TYPE.None;
            player = p.Parent;
            map = _map;
            interval = 15;
        }

        /// <summary>
        /// 更新
        /// </summary>
        public override void Update()
        {
            if (parent.IsFall || parent.IsHitStop)
            {
                // Falling or hit stop ends the skill, but the position update below still runs
                // this frame.
                state = STATE.Dead;
            }

            // 親依存座標修正
            _position = parent.Position + Poler(_direction, 22);

            switch (state)
            {
                case STATE.Stay:
                    Stay();
                    break;
                case STATE.Cave:
                    Cave();
                    break;
                case STATE.Cover:
                    Cover();
                    break;
                case STATE.Dead:
                    break;
            }
        }

        /// <summary>
        /// 穴とどまり 
        /// </summary>
        void Cave()
        {
            // 穴の出現インターバル
            interval--;

            // frameCount paces the 3-frame jitter below.
            frameCount++;

            // 周辺にマップは存在するか
            if (!CheckOfPosition())
            {
                // CheckOfPosition recomputes targetPos from the owner's current tile, so the
                // target follows a moving owner, and ends the skill once that tile is off the
                // grid.
                state = STATE.Dead;
                return;
            }

            if (frameCount % 3 == 0)
            {
                // Update resets the position each frame, so this ±5 wobble only shows on the
                // frames it runs.
                _position += Poler(_direction, 5 * sign);
                sign *= -1;
            }
       
            if (player.Controller.IsPress(player.Controller.B))
            {
                _hitflag = true;

                MainForm.SetOfSound("hitLight");

                interval = 15;

                // 200 damage on each frame IsPress reports B, together with the sound and the
                // interval reset.
                map[targetPos.X, targetPos.Y].SetDamageOfMapChip(200);
            }   
            else if(interval < 0 || !map[targetPos.X,targetPos.Y].Flag)
            {
                // Trace: a press sets interval to 15, the next 15 frames take it to 0, and the
                // 16th makes it -1 and ends the skill; a missing chip ends it at once.
                state = STATE.Dead;
            }
            else
            {
                _hitflag = false;
            }     
        }

        /// <summary>
        /// 周辺を探索する
        /// </summary>
        void Stay()
        {
            // Runs once: every branch below leaves Stay.
            Point tempPos = MapChip.PositionConvert(parent);

            Point vector = Point.Empty;
            // Each DIRECTION value listed maps to a one-tile step; any other value leaves the step
            // empty, so the owner's own tile is used.
            switch ((DIRECTION)_direction)
            {
                case DIRECTION.Up:
                    vector = new Point(0, -1);
                    break;
                case DIRECTION.RightUp:
                    vector = new Point(1, -1);
                    break;
                case DIRECTION.RightDown:
                    vector = new Point(1, 1);
                    break;
                case DIRECTION.Right:
                    vector = new Point(1, 0);
                    break;
                case DIRECTION.LeftUp:
                    vector = new Point(-1, -1);
                    break;
                case DIRECTION.LeftDown:
                    vector = new Point(-1, 1);
                    break;
                case DIRECTION.Left:
                    vector = new Point(-1, 0);
                    break;
                case DIRECTION.Down:
                    vector = new Point(0, 1);
                    break;
            }

            tempPos.Offset(vector);

            // Hard-coded 13 by 10 grid bounds, the same as in CheckOfPosition.
            if (tempPos.X >= 0 && tempPos.X < 13 &&
                tempPos.Y >= 0 && tempPos.Y < 10)
            {
                targetPos = tempPos;

                // A chip with Flag set is dug (Cave); otherwise the hole is filled (Cover).
                if (map[tempPos.X,tempPos.Y].Flag)
                {
                    state = STATE.Cave;
                }
                else
                {
                    state = STATE.Cover;
                }
            }
            else
            {
                state = STATE.Dead;
            }
        }

        void Cover()
        {
            frameCount++;
       
            if (frameCount % 3 == 0)
            {
                // Multiples of 3 jitter and take priority, so the sound plays on 10, 20, 40 and so
                // on, while 30 stays silent.
                _position += Poler(_direction, 5 * sign);
                sign *= -1;
            }
            else if (frameCount % 10 == 0)
            {
                MainForm.SetOfSound("hitLight");
            }
            else if (frameCount > 40)
            {
                // Reached on the first frame past 40 that is neither a multiple of 3 nor of 10,
                // e.g. 41; the filler gets the chip, its tile, its position and the texture of
                // map[0,0].
                DummyMap dm = new DummyMap(map[targetPos.X, targetPos.Y], targetPos, map[targetPos.X, targetPos.Y].Position, map[0,0].Texture);
                MainForm.AddReserved(dm);
                state = STATE.Dead;
            }
        }

        /// <summary>
        /// 死んだか
        /// </summary>
        public override bool IsDead()
        {
            return state == STATE.Dead ? true : false;
        }

        /// <summary>
        /// 周りにマップが存在するかどうか
        /// </summary>
        private bool CheckOfPosition()
        {
            // Same direction-to-step mapping as Stay; only the bounds are checked here, not the
            // chip's Flag.
            Point tempPos = MapChip.PositionConvert(parent);

            Point vector = Point.Empty;
            switch ((DIRECTION)_direction)
            {
                case DIRECTION.Up:
                    vector = new Point(0, -1);
                    break;
                case DIRECTION.RightUp:
                    vector = new Point(1, -1);
                    break;
                case DIRECTION.RightDown:
                    vector = new Point(1, 1);
                    break;
                case DIRECTION.Right:
                    vector = new Point(1, 0);
                    break;
                case DIRECTION.LeftUp:
                    vector = new Point(-1, -1);
                    break;
                case DIRECTION.LeftDown:
                    vector = new Point(-1, 1);
                    break;
                case DIRECTION.Left:
                    vector = new Point(-1, 0);
                    break;
                case DIRECTION.Down:
                    vector = new Point(0, 1);
                    break;
            }

            tempPos.Offset(vector);

            if (tempPos.X >= 0 && tempPos.X < 13 &&
                tempPos.Y >= 0 && tempPos.Y < 10)
            {
                targetPos = tempPos;
                return true;
            }

            return false;
        }

        /// <summary>
        /// 穴を空けるときに必要なマップデータを保持するためのもの
        /// </summary>
        public class DummyMap : BaseCharactor
        {
            /// <summary>
            /// Tile index compared against each actor's tile to decide when the filler goes away.
            /// </summary>
            Point mapPos;
            /// <summary>
            /// Chip whose position the filler copies every frame, so it moves with the chip.
            /// </summary>
            MapChip map;

            public DummyMap(MapChip m, Point mapP, Vector2 pos,Texture tex)
            {
                map = m;
                mapPos = mapP;
                _position = pos;
                _flag = true;
                _drawFlag = true;

                t = new MyTexture();
                t.texture = tex;
                drawPriorty = 0;
                c.Initialize();
                _rect = new Rectangle(0, 0, 32, 32);
                drawPriorty = 0;
            }

            public override void Update()
            {
                _position = map.Position;

                //上にあるキャラクタ、操作不能箱のの存在確認
                foreach (BaseCharactor b in MainForm.actors)
                {
                    // The first Box or Charctor standing on mapPos plays a sound and clears _flag,
                    // and the scan stops there.
                    if (b is Box|| b is Charctor)
                    {
                        if (MapChip.PositionConvert(b) == mapPos)
                        {
                            MainForm.SetOfSound("ice3");

                            _flag = false;
                            break;
                        }
                    }
                }

                c.CheckOfFloat();
            }
        }

        /// <summary>
        /// 当たり判定時の動作
        /// </summary>
        public override void ColledAction(BaseCharactor b)
        {
            if (b is Charctor)
            {
                Charctor target = b as Charctor;

                if (!CheckParent(target))
                {
                    if (!target.IsUnvFlag)
                    {
                        // Damage 0 and direction 0: the hit only applies 8 frames of hit stop.
                        EffectDamage effect = new EffectDamage(0, 8, false, 0);
                        target.SetEffect(effect);
                    }

                    GameSystem.AddBlastEffect(_position);
                    target.HitParent = parent;
                }
            }
        }
       
    }
}
