/*
 * An enemy updated once per frame. Think keeps a living player character as target, and a state
 * switch runs the current behaviour. Move turns away from the nearest living character and steps.
 * If that step leaves the grid, the fairy backs up, turns back and runs a frame of Attack; while
 * the target is 150 or more units away, it commits to Skill or Attack. Both attacks aim during a
 * wind-up, queue bullets through MainForm.AddReserved, then clear the target and return to Move.
 */
using System.Drawing;
using System.Collections.Generic;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace AltaZa.Enemy
{
    /// <summary>
    /// フェアリー
    /// </summary>
    class EnemyFairy : BaseEnemy
    {

        private Charctor target;

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        /// <param name="map">マップチップ</param>
        /// <param name="pos">初期座標</param>
        /// <param name="ps">プレイヤー</param>
        public EnemyFairy(MapChip[,] map, Vector2 pos, Player[] ps)
            : base("gfairy", pos, map, ps)
        {
            this.animationFrameMax = 1;
            this.weight = 40;
            this.defenceCoefficient = 1.2f;
            // A slow step; Move backs the fairy off at this speed each frame.
            this.Speed = 0.8f;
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
            // Frames 0–29 re-aim and set the end to 66, and from 40 every fifth frame fires. That
            // gives six small bullets at 40 through 65, after which the target is cleared and
            // control restored.
            if (this.actionTime < 30)
            {
                this.Search();
                this.stopTime = 30 + 36;   //2.2sec
            }
            else if (this.actionTime >= 40 && this.actionTime % 5 == 0)
            {
                MainForm.SetOfSound("shot2");
                NormalBullet b = new NormalBullet("shot1", new Rectangle(0, 0, 12, 12), this, this._position, 2.7f, 5f, 1f, this._direction, 0);
                b.SetBulletData(2f, true, true, 5,false);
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
            // Aims during frames 0–39 and fires one large bullet only on frame 41; after frame 66
            // it clears the target and goes back to Move.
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
            // Only falling suspends targeting here, so a new target can still be chosen during hit
            // stop or damage.
            if (this.IsFall)
                return;

            //target がNULLの時
            if (this.target == null || this.target.IsDead())
            {
                // The last living character in player order wins. A match changes only Stay to
                // Move, so an Attack or Skill in progress keeps running.
                foreach (Player p in this.players)
                {
                    if (!p.Target.IsDead())
                    {
                        this.target = p.Target;
                        if (this.state == STATE.Stay)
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
            // Characters 10000 or more units away are never chosen. If none qualifies, the
            // previous target is kept and must be non-null for the angle below.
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

            int a = (int)MyMath.PolarTheta(this.Position, target.Position);
            if (a < 0) a += 360;

            // Picks the first i with a <= 45·i and faces (i-1)·45. For example, a = 200 stops at i
            // = 5 and gives 180.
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
        /// ターゲットに近いかどうか調べる。
        /// </summary>
        /// <returns>近かったら真</returns>
        private bool IsNearPoint()
        {
            // The 150-unit threshold decides in Move whether the fairy keeps backing off or starts
            // an attack.
            return MyMath.Hypotenuse(this.Position, this.target.Position) < 150f;
        }

        /// <summary>
        /// ダメージ中
        /// </summary>
        protected override void Damaged()
        {
            base.Damaged();

            // After leaving Damaged, the fairy re-targets and is forced back into Move.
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
            // Only the effects present at the start of the frame are updated, because the count is
            // read first.
            for (int j = 0; j < c0; j++)
                this.effects[j].Update();

            // While this holds, only the effects run; targeting, state handlers, timers and clamps
            // wait.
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

            this._rect.X = this._rect.Width * this.animationFrame;
            this._rect.Y = this._rect.Height * this.animationPattern;

            //所持しているエフェクトがdeleteされていたら除外
            int s = this.effects.Count - 1;
            // The backward walk keeps removals from shifting an unchecked effect into the current
            // index.
            for (; s >= 0; s--)
                if (this.effects[s].IsDelete())
                    this.effects.Remove(this.effects[s]);

            //point点滅
            if (blinkTime > 0)
            {
                // Hidden when blinkTime mod 4 is 0 or 1 and shown when it is 2 or 3; reaching zero
                // forces it visible again.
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


            // damage persists only through HitStop and Damaged.
            if (this.state != STATE.HitStop && this.state != STATE.Damaged)
                this.damage = 0;
        }

        protected override void Stay()
        {
            base.Stay();

            if(target != null && !target.IsDead())
                this.state = STATE.Move;
        }

        protected override void Move()
        {
            // Search faces the nearest living character, and adding 180 reverses that, so
            // base.Move receives a heading pointing away from it.
            Search();
            Direction += 180;
            base.Move();
            //mapchipの挙動をみる
            if (MapChip.PositionConvert(this).X == -1)
            {
                // Off the grid, the step is undone, the fairy turns back toward the character and
                // runs one Attack frame at once. Attack's actionTime carries over to the next
                // call.
                Position -= V;
                Direction += 180;
                Attack();
            }

            //攻撃するかスキルか
            if (!IsNearPoint())
            {
                // At 150 units or more, Next(3) == 0 picks Skill one time in three and Attack
                // otherwise. Closer in, the fairy stays in Move and keeps backing away.
                this.state = (randomCore.Next(3) == 0 ? STATE.Skill : STATE.Attack);
            }
             
        }

        /// <summary>
        /// 10フレームに一回表示フレームを進める
        /// </summary>
        protected override void CountFrameUpdate()
        {
            // animationFrameMax is 1, so each advance wraps straight back to 0 and the column
            // never changes.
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
