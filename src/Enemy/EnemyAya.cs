/*
 * An enemy updated once per frame. After its effects run, Think first lets Evasion sidestep an
 * attack flying toward it, then keeps a living player character as target. A state switch then
 * runs the current behaviour. Attack and Skill, when selected, aim at the nearest living character
 * during a wind-up, queue bullets through MainForm.AddReserved, and return to Move once actionTime
 * passes stopTime. A sidestep is tracked by m_evansFlag and m_evansTime, which Update counts down
 * before stopping the enemy. Move undoes any step that leaves the grid or lands on a tile without
 * its Flag.
 */
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
#pragma warning disable 1591


namespace AltaZa.Enemy
{
    /// <summary>
    /// 敵文
    /// </summary>
    class EnemyAya : BaseEnemy
    {
        /// <summary>
        /// 誰狙う
        /// </summary>
        private Charctor target;

        /// <summary>
        /// The most recent attack that Evasion found within 100 units, overwritten for each such
        /// attack in list order.
        /// </summary>
        private Attack enemyAttack;

        /// <summary>
        /// Stays true while a sidestep is under way. Think skips Evasion meanwhile, so a running
        /// dodge is not replaced until Update clears the flag.
        /// </summary>
        private bool m_evansFlag;
        /// <summary>
        /// Frames left in the sidestep. Evasion sets it to 5, and Update decrements it only while
        /// the enemy is not falling, in hit stop, damaged or dead.
        /// </summary>
        private int m_evansTime;

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        /// <param name="map">マップ</param>
        /// <param name="pos">初期座標</param>
        /// <param name="ps">プレイヤー</param>
        public EnemyAya(MapChip[,] map, Vector2 pos, Player[] ps)
            : base("aya", pos, map, ps)
        {
            this.animationFrameMax = 4;
            this.weight = 40;
            this.defenceCoefficient = 1.2f;
            this.Speed = 6;
            //targetをランダムに決める。
            this.target = this.players[randomCore.Next(this.players.Length)].Target;
            this.state = STATE.Move;
            this.Think();
        }

        /// <summary>
        /// AI
        /// </summary>
        protected override void Attack()
        {
            // Frames 0–29 re-aim and set the end to 66, and frames 30–39 wait. From 40, every
            // fifth frame fires a small bullet along the current heading: 40, 45 and so on up to
            // 65, six shots in all. At 67 the target is cleared, control is restored and Think
            // picks again.
            if (this.actionTime < 30)
            {
                this.Search();
                this.stopTime = 30 + 36;   //2.2sec
            }
            else if (this.actionTime >= 40 && this.actionTime % 5 == 0)
            {
                MainForm.SetOfSound("shot2");
                NormalBullet b = new NormalBullet("shot1", new Rectangle(0, 0, 12, 12), this, this._position, 2.7f, 5f, 1f, this._direction, 0);
                b.SetBulletData(2f, true, true, 5, false);
                MainForm.AddReserved(b);
            }

            this.actionTime++;

            if (this.actionTime > this.stopTime)
            {
                this.target = null;
                this.canControll = true;
                this.Think();
                this.state = STATE.Move;
                this.actionTime = 0;
                this.stopTime = 0;
            }
        }

        /// <summary>
        /// とどめのマジックミサイル
        /// </summary>
        protected override void Skill()
        {
            // Aims during frames 0–39, fires one large bullet only on frame 41, with frame 40
            // doing neither, and ends once actionTime passes 66. Unlike Attack, it leaves
            // canControll untouched.
            if (this.actionTime < 40)
            {
                this.Search();
                this.stopTime = 30 + 36;   //2.2sec
            }
            else if (this.actionTime == 41)
            {
                MainForm.SetOfSound("shot3");
                Rectangle rect = new Rectangle(320, 0, 64, 64);
                NormalBullet b = new NormalBullet("shot1", rect, this, this.Position, 4f, 15f, 1f, this._direction, 0);
                b.SetBulletData(18f, false, false, 30, true);
                MainForm.AddReserved(b);
            }

            this.actionTime++;
            
            if (this.actionTime > this.stopTime)
            {
                this.target = null;
                this.Think();
                this.state = STATE.Move;
                this.actionTime = 0;
                this.stopTime = 0;
            }
        }

        /// <summary>
        /// 考える
        /// </summary>
        private void Think()
        {
            // Skipped entirely while the enemy is falling, in hit stop or damaged. Evasion runs
            // before targeting, so a dodge can set Move and a heading in the same frame that a new
            // target is picked.
            if (this.IsFall || this.IsHitStop || this.IsDamaged)
                return;

            if (!m_evansFlag)
            {
                Evasion();
            }

            //target がNULLの時
            if (this.target == null || this.target.IsDead())
            {
                // The loop does not stop at the first match, so the last living character in
                // player order becomes the target. Each match also forces Move; if none is alive,
                // the enemy goes to Stay.
                foreach (Player p in this.players)
                {
                    if (!p.Target.IsDead())
                    {
                        this.target = p.Target;
                        this.state = STATE.Move;
                    }
                }

                //ターゲットを探してまだなかったら
                if (this.target == null || this.target.IsDead())
                {
                    this.state = STATE.Stay;
                }
            }
            
        }

        /// <summary>
        /// 一番近くの生存中の敵を探す
        /// </summary>
        private void Search()
        {
            // The best distance starts at 10000, so characters that far or farther are never
            // picked. If no living character is closer, target keeps its old value, and that value
            // must not be null for the angle step below.
            float d = 0;
            float n = 10000;
            foreach (Player p in this.players)
            {
                if (!p.Target.IsDead())
                {
                    d = MyMath.Hypotenuse(this.Position, p.Target.Position);

                    if (d < n)
                    {
                        this.target = p.Target;
                        n = d;
                    }
                }
            }

            // The angle is folded to 0–359, and the first i with a <= 45·i gives the heading
            // (i-1)·45. For example, a = 100 stops at i = 3 and yields 90, while a = 45 stops at i
            // = 1 and yields 0. The result is cast to the DIRECTION with that number.
            int a = (int)MyMath.PolarTheta(this.Position, target.Position);
            if (a < 0) a += 360;

            for (int i = 1; i < 9; i++)
            {
                if (a <= 45 * i)
                {
                    this.SetDirection(((DIRECTION)((i - 1) * 45)));
                    break;
                }
            }

        }


        /// <summary>
        /// 回避
        /// </summary>
        private void Evasion()
        {
            // 危険度が高いattackの座標から計算。
            float dangerValue = 100;
            // Compares each nearby attack's heading with the bearing from that attack to this
            // enemy. Both are folded into 0–360, so a difference under 15 or over 345 degrees
            // means the attack points at the enemy across the wrap as well. For example, headings
            // of 355 and 5 differ by 350 and count as incoming.
            int d = 0;
            Vector2 ePos = Vector2.Empty;

            foreach (Attack q in MainForm.actors.Where((a) => (a is Attack)))
            {
                // 自分の攻撃は回避対象にならない
                if (q.CheckParent(this))
                    continue;

                // Only attacks closer than 100 units are considered, and the enemy's own are
                // skipped above. When several attacks qualify, the last one in list order sets the
                // final heading.
                if (MyMath.Hypotenuse(Position, q.Position) < dangerValue)
                {
                    enemyAttack = q;
                    d = enemyAttack.Direction;
                    ePos = enemyAttack.Position;

                    #region 計算コード
                    int enemyDir = d;
                    float r = MyMath.PolarTheta(ePos, Position);
                    while (enemyDir < 0)
                        enemyDir += 360;
                    while (enemyDir > 360)
                        enemyDir -= 360;
                    while (r < 0)
                        r += 360;
                    while (r > 360)
                        r -= 360;

                    #endregion
                    if (MyMath.Abs(enemyDir - r) < 15 || MyMath.Abs(enemyDir - r) > 345)
                    {
                        m_evansFlag = true;
                        enemyAttack = q;
                        m_evansTime = 5;
                        this.state = STATE.Move;
                        // The new heading turns 90 degrees off the attack's line. For example,
                        // heading 30 with a result of -90 gives -60.
                        this.Direction = (short)(enemyDir + CalclateDirection(ePos, enemyDir));
                    }
                }
                
            }
        }

        /// <summary>
        /// Tests escape sides by moving Position temporarily and restoring it before each return.
        /// First it tries five frames of speed toward eDir+90; if that point is off the grid, the
        /// answer is -90. Then it tries the opposite point, and off the grid there the answer is
        /// 90. Only grid bounds are tested here, not tile Flags.
        /// </summary>
        private int CalclateDirection(Vector2 ePos, int eDir)
        {
            #region 回避場所計算
            
            Vector2 temp = Position;
            // 真後ろ
            Vector2 tempV = Poler(eDir + 90, _speed * 5);
            Position += tempV;
            if (MapChip.PositionConvert(this).X == -1)
            {
                Position = temp;
                return -90;
            }

            // 真横に
            Position -= tempV * 2;
            if (MapChip.PositionConvert(this).X == -1)
            {
                Position = temp;
                return 90;
            }
            #endregion 

            #region 外積、内積のほうで計算
            // なんだかんだで無理だったら外積の計算で出て決まる
            Position = temp;
            eDir += 180;
            Vector2 np = new Vector2(_position.X - ePos.X, _position.Y - ePos.Y);

            // When both sides are on the grid, the sign of the 2D cross product between the
            // reversed attack heading and the attack-to-enemy vector chooses the side: negative
            // gives 90, zero or positive gives -90.
            float value = Vector2.Ccw(this.Poler(eDir, 1), np);
            if(0 > value)
            {
                return 90;
            }
            else
            {
                return -90;
            }
            #endregion
        }

        /// <summary>
        /// ターゲットに近いかどうか調べる。
        /// </summary>
        /// <returns>近かったら真</returns>
        private bool IsNearPoint()
        {
            // Near means closer than 150 units. target is read without a null check, so it must
            // already be set.
            return MyMath.Hypotenuse(this.Position, this.target.Position) < 150f;
        }

        /// <summary>
        /// ダメージ中
        /// </summary>
        protected override void Damaged()
        {
            // Once the base handler has moved the enemy out of Damaged, Think runs again and Move
            // is forced, so recovery resumes movement.
            base.Damaged();

            if (this.state != STATE.Damaged)
            {
                this.Think();
                this.state = STATE.Move;
            }
        }


        /// <summary>
        /// 更新
        /// </summary>
        public override void Update()
        {
            //1フレーム前のベクトルを削除
            this._v = Vector2.Empty;

            //エフェクトを所持していたら呼ぶ
            int c0 = this.effects.Count;
            // The count is read once before the loop, so only the effects present at the start of
            // the frame are updated.
            for (int j = 0; j < c0; j++)
                this.effects[j].Update();

            // While this holds, only the effects run: thinking, state handlers, timers, clamps and
            // the damage reset are all skipped.
            if (this.IsOutSideOperation)
                return;

            this.Think();

            //恒道
            switch (this.state)
            {
                case STATE.Stay:
                    this.Stay();
                    break;

                case STATE.Move:
                    this.Move();
                    break;
                case STATE.Attack:
                    this.Attack();
                    break;

                case STATE.Skill:
                    this.Skill();
                    break;

                case STATE.Damaged:
                    this.Damaged();
                    break;

                case STATE.Dead:
                    this.Dead();
                    break;
                case STATE.HitStop:
                    this.HitStop();
                    break;
                case STATE.ItemUse:
                    this.ItemUse();
                    break;
                case STATE.Fall:
                    this.Fall();
                    break;
                default:
                    break;
            }

            // The column comes from the animation frame and the row from animationPattern. With
            // 32-wide cells, frame 2 gives X 64.
            this._rect.X = this._rect.Width * this.animationFrame;
            this._rect.Y = this._rect.Height * this.animationPattern;

            //所持しているエフェクトがdeleteされていたら除外
            int s = this.effects.Count - 1;
            // Walks backwards so that removing an element does not shift an unchecked one into the
            // current index.
            for (; s >= 0; s--)
                if (this.effects[s].IsDelete())
                    this.effects.Remove(this.effects[s]);

            //point点滅
            if (blinkTime > 0)
            {
                // Visibility follows blinkTime mod 4: remainders 0 and 1 hide the enemy and 2 and
                // 3 show it. Reaching zero forces it visible again.
                this._drawFlag = ((blinkTime % 4) < 2) ? false : true;
                this.blinkTime--;

                //blinkTimeがなくなる時に自動的に描画フラグを戻す。
                if (blinkTime <= 0)
                    this._drawFlag = true;
            }

            //unvirisivTimeは無敵時間
            if (unvirisivTime > 0)
            {
                this.unvFlag = true;
                this.unvirisivTime--;
                if (this.unvirisivTime <= 0)
                    this.unvFlag = false;
            }

            //staminaが100を超えてはいけない。
            if (this.stamina > 100f)
                this.stamina = 100f;
            else if (this.stamina < 0f)
                this.stamina = 0f;


            // damage keeps its value only through HitStop and Damaged and is reset in every other
            // state.
            if (this.state != STATE.HitStop && this.state != STATE.Damaged)
                this.damage = 0;


            // When the sidestep countdown expires, the enemy stops and faces 45 times its
            // animation row; row 3 gives heading 135.
            if (!IsFall && !IsHitStop && !IsDamaged && !IsDead())
            {
                if (m_evansTime > 0)
                {
                    m_evansTime--;
                }
                else if (m_evansFlag)
                {
                    // そのままおさらば
                    m_evansFlag = false;
                    this.state = STATE.Stay;
                    _direction = (short)(45 * animationPattern);
                }
            }
        }

        protected override void Stay()
        {
            base.Stay();

            // Leaves Stay as soon as a living target exists.
            if(target != null && !target.IsDead())
                this.state = STATE.Move;
        }

        protected override void Move()
        {
            base.Move();
            Point mapPos;
            mapPos = MapChip.PositionConvert(this);
            // The -1 check comes first so that map is never indexed off the grid. A step onto a
            // hole or outside the grid is undone by subtracting V.
            if (mapPos.X == -1 || !map[mapPos.X, mapPos.Y].Flag)
            {
                Position -= V;
            }
        }

        /// <summary>
        /// 10フレームに一回表示フレームを進める
        /// </summary>
        protected override void CountFrameUpdate()
        {
            // Advances one frame every 10 updates and wraps at animationFrameMax, 4 here, so a
            // full cycle takes 40 updates.
            this.frameCount++;
            if (this.frameCount % 10 == 0)
            {
                this.animationFrame++;
                if (this.animationFrame >= this.animationFrameMax)
                {
                    this.animationFrame = 0;
                }

            }
        }
    }
}
