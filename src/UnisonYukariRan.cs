/*
 * Spawns a one-shot combined attack and then reports itself dead at once. The constructor creates
 * a RollingRan, nine UnisonSukima on a jittered 3 × 3 grid, and a RollingChen that dashes between
 * them. RollingRan swings ran in a widening then shrinking orbit, firing rings of bullets, then
 * flies back to yukari and restores ran's flags. RollingChen stays hidden between dashes and ends
 * once the first UnisonSukima in its list has died. Each UnisonSukima grows, stays open destroying
 * other sides' attacks and boxes, then shrinks and dies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.DirectX;
using System.Drawing;

namespace AltaZa
{
    /// <summary>
    /// 合体技：ダイヤモンドオブブレイブ
    /// </summary>
    class UnisonYukariRan : Attack
    {
        /// <summary>
        /// ダイヤモンドオブブレイブ制御用クラス
        /// </summary>
        private class RollingRan : Attack
        {
            /// <summary>
            /// Starts in Roll; Stay only follows the orbit and leads to Dead.
            /// </summary>
            private enum STATE
            {
                Stay,
                Roll,
                Dead,
            }

            private STATE state;
            /// <summary>
            /// Orbit centre, fixed at ran's position when the attack is created.
            /// </summary>
            private Vector2 center;
            /// <summary>
            /// Per-frame change of the orbit radius; its sign flips once the radius exceeds 200.
            /// </summary>
            private float fix;
            private Ran ran;
            private Yukari yukari;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="y">ゆかり</param>
            /// <param name="r">らん</param>
            public RollingRan(Yukari y, Ran r)
                : base("meny", 1, 1, 32, 32, false, 3, r, 600, 13, 1f)
            {
                _rect = new Rectangle(64 * 4 + 48, 416, imageWitdh, imageHeight);
                type = Attack.TYPE.Special;
                _direction = 0;
                center = parent.Position;
                fix = 0.7f;
                _scale = 1.5f;
                ran = r;
                yukari = y;
                state = STATE.Roll;
            }

            /// <summary>
            /// 回転処理
            /// </summary>
            private void Roll()
            {
                // _speed is used as the orbit radius, not a velocity. The angle advances 5 degrees
                // per frame (72 frames per turn) while the radius grows by 0.7 from 3, passing 200
                // after about 282 frames before shrinking back. Below zero it switches to Stay
                // with a 30-frame wait.
                _position = center + Poler(_direction, _speed);
                _direction += 5;
                _speed += fix;
                if (_speed > 200f)
                {
                    fix *= -1;
                }
                if (_speed < 0f)
                {
                    state = STATE.Stay;
                    time = 30;
                }
                // Every 60th frame, sends 16 bullets 22.5 degrees apart from the current position.
                if (frameCount % 60 == 0)
                {
                    NormalBullet n;
                    for (int i = 0; i < 16; i++)
                    {
                        n = new NormalBullet("shot1", new Rectangle(108, 208, 18, 16), parent, _position, 3f, 4f, 1f, (short)(22.5f * i), 0);
                        n.SetBulletData(15f, true, true, 15, true);
                        MainForm.AddReserved(n);
                    }
                    MainForm.SetOfSound("shot3");
                }
            }

            /// <summary>
            /// 待機処理
            /// </summary>
            private void Stay()
            {
                time--;
                if (time < 0)
                {
                    // After the wait, it moves 10 per frame straight toward yukari; within 10
                    // units, ran gets its normal flags back and this object ends.
                    _position += Poler((int)MyMath.PolarTheta(_position, yukari.Position), 10);
                    if (MyMath.Hypotenuse(_position, yukari.Position) <= 10)
                    {
                        ran.IsOutSideOperation = false;
                        ran.HitFlag = true;
                        ran.DrawFlag = true;
                        ran.IsAir = false;
                        ran.IsUnvFlag = false;
                        state = STATE.Dead;
                    }
                }
            }

            /// <summary>
            /// アップデート
            /// </summary>
            public override void Update()
            {
                frameCount++;
                theta--;
                switch (state)
                {
                    case STATE.Stay:
                        Stay();
                        break;

                    case STATE.Roll:
                        Roll();
                        break;

                    case STATE.Dead:
                        break;
                }
                // Keeps ran positioned on this object every frame.
                ran.Position = _position;
            }

            /// <summary>
            /// 死んでいるか調べる
            /// </summary>
            /// <returns>死んでいたらtrue</returns>
            public override bool IsDead()
            {
                return (state == STATE.Dead);
            }

            /// <summary>
            /// 当たった時の処理
            /// </summary>
            /// <param name="b">当たったオブジェクト</param>
            public override void ColledAction(BaseCharactor b)
            {
                // Non-owners are hit with 35 damage; invulnerable ones still get the blast and
                // HitParent but no effects. Boxes only show a blast.
                if (b is Charctor)
                {
                    Charctor c = b as Charctor;
                    if (!CheckParent(c))
                    {
                        if (!c.IsUnvFlag)
                        {
                            SetBulletData(35f, true, true, 30, true);
                            foreach (Effect e in effectList)
                            {
                                c.SetEffect(e);
                            }
                        }
                        GameSystem.AddBlastEffect(_position);
                        c.HitParent = parent;
                    }
                }
                else if (b is Box)
                {
                    GameSystem.AddBlastEffect(_position);
                }
            }
        }


        /// <summary>
        /// ダイヤモンドオブブレイブ制御用クラス
        /// </summary>
        private class RollingChen : Attack
        {
            private enum STATE
            {
                Stay,
                Move,
                Dead
            }

            private STATE state;
            /// <summary>
            /// Own copy of the UnisonSukima list passed in.
            /// </summary>
            private List<UnisonSukima> sukima;
            /// <summary>
            /// Position the current dash is aimed at.
            /// </summary>
            private Vector2 arrivedPoint;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="y">移動主体、ゆかり</param>
            /// <param name="l">移動先のスキマのリスト</param>
            public RollingChen(Charctor y, List<UnisonSukima> l)
                : base("meny", 1, 1, 32, 32, false, 10, y, 30, 13, 1f)
            {
                _rect = new Rectangle(64 * 6 + 32, 208, imageWitdh, imageHeight);
                type = Attack.TYPE.Special;
                _direction = 0;
                this.sukima = new List<UnisonSukima>(l);
                // Starts hidden, waiting on the countdown before its first dash.
                state = STATE.Stay;
            }
            /// <summary>
            /// アップデート
            /// </summary>
            public override void Update()
            {
                frameCount++;
                switch (state)
                {
                    case STATE.Stay:
                        Stay();
                        break;

                    case STATE.Move:
                        Move();
                        break;

                    case STATE.Dead:
                        break;
                }
                theta++;
            }

            /// <summary>
            /// 移動処理
            /// </summary>
            private void Move()
            {
                // Arrives once within 20 units of the target, then waits 30 frames before the next
                // dash.
                _position += _v;
                if ((MyMath.Hypotenuse(_position, arrivedPoint) <= 20))
                {
                    state = STATE.Stay;
                    time = 30;
                }
            }

            /// <summary>
            /// 待機処理
            /// </summary>
            private void Stay()
            {
                // Hidden and harmless between dashes. Afterwards it reappears at a random
                // UnisonSukima and aims at another one at a different position, so the loop below
                // needs at least two at distinct positions to finish.
                _hitflag = false;
                _drawFlag = false;
                time--;
                if (time < 0)
                {
                    // Only the first list entry decides whether dashing continues; once it is
                    // dead, this object ends.
                    if (!sukima[0].IsDead())
                    {
                        _position = sukima[randomCore.Next(sukima.Count)].Position;
                        do
                        {
                            arrivedPoint = sukima[randomCore.Next(sukima.Count)].Position;
                        } while (_position == arrivedPoint);
                        _direction = (short)MyMath.PolarTheta(_position, arrivedPoint);
                        _v = Poler(_direction, _speed);
                        state = STATE.Move;
                        _hitflag = true;
                        _drawFlag = true;
                        MainForm.SetOfSound("shot3");
                    }
                    else
                        state = STATE.Dead;
                }
            }

            /// <summary>
            /// 死んでいるか調べる
            /// </summary>
            /// <returns>死んでいたらtrue</returns>
            public override bool IsDead()
            {
                return state == STATE.Dead;
            }

            /// <summary>
            /// 当たった時の処理
            /// </summary>
            /// <param name="b">当たったオブジェクト</param>
            public override void ColledAction(BaseCharactor b)
            {
                // Same handling as RollingRan, but set to 25 damage.
                if (b is Charctor)
                {
                    Charctor c = b as Charctor;
                    if (!CheckParent(c))
                    {
                        if (!c.IsUnvFlag)
                        {
                            SetBulletData(25f, true, true, 30, true);
                            foreach (Effect e in effectList)
                            {
                                c.SetEffect(e);
                            }
                        }
                        GameSystem.AddBlastEffect(_position);
                        c.HitParent = parent;
                    }
                }
                else if (b is Box)
                {
                    GameSystem.AddBlastEffect(_position);
                }
            }
        }


        /// <summary>
        /// 一緒巻き込む用スキマ処理クラス
        /// </summary>
        private class UnisonSukima : Attack
        {
            private enum STATE
            {
                /// <summary>
                /// Ready grows, Play holds open for the countdown, End shrinks, and Dead finishes.
                /// </summary>
                Ready,
                Play,
                End,
                Dead
            }

            private STATE state;
            private Vector2 pos;
            /// <summary>
            /// 継承しているクラスのコンストラクタを呼び出すコンストラクタ。すきまの初期値を設定
            /// </summary>
            /// <param name="_name">名前</param>
            /// <param name="frameMax">フレーム数</param>
            /// <param name="patternMax">パターン数</param>
            /// <param name="width">コマの横幅</param>
            /// <param name="height">コマの縦幅</param>
            /// <param name="_hasAnime">アニメさせるならtrue</param>
            /// <param name="speed">速度</param>
            /// <param name="p">親オブジェクト</param>
            /// <param name="_time">オブジェクトの総寿命</param>
            /// <param name="range">ヒットボムの半径</param>
            /// <param name="scale">拡大率</param>
            public UnisonSukima(string _name, int frameMax, int patternMax, int width, int height, bool _hasAnime, float speed, Charctor p, int _time, float range, float scale)
                : base(_name, frameMax, patternMax, width, height, _hasAnime, speed, p, _time, range, scale)
            {
                type = Attack.TYPE.Special;
                antiAttack = false;
                antiGun = false;
                _drawFlag = true;
                _rect = new Rectangle(16 * 3, 32, imageWitdh, imageHeight);
                state = STATE.Ready;
                _hitflag = false;
                // Starts almost invisible and harmless; Ready raises the scale by 0.03 per frame,
                // reaching 1 after about 33 frames, when hits switch on.
                _scale = 0.01f;
                c.Initialize();
                Theta = randomCore.Next((int)MyMath.Rad(360));
            }

            /// <summary>
            /// アップデート
            /// </summary>
            public override void Update()
            {
                switch (state)
                {
                    case STATE.Ready:
                        Ready();
                        break;

                    case STATE.Play:
                        Play();
                        break;

                    case STATE.End:
                        End();
                        break;
                }
                c.CheckOfFloat();
            }

            /// <summary>
            /// 準備時の処理
            /// </summary>
            private void Ready()
            {
                if (_scale < 1f)
                {
                    _scale += 0.03f;
                }
                else
                {
                    _hitflag = true;
                    _scale = 1f;
                    state = STATE.Play;
                }
            }

            /// <summary>
            /// すきまが開いている時の処理
            /// </summary>
            private void Play()
            {
                // Holds open until the countdown runs out, then stops hitting and starts closing.
                if (time > 0)
                {
                    time--;
                }
                else
                {
                    state = STATE.End;
                    _hitflag = false;
                }
            }

            /// <summary>
            /// 終了時の処理
            /// </summary>
            private void End()
            {
                // Shrinks by 0.03 per frame until 0.05 or less, then becomes Dead.
                if (_scale > 0.05f)
                {
                    _scale -= 0.03f;
                }
                else
                {
                    state = STATE.Dead;
                }
            }

            /// <summary>
            /// オブジェクトが死んでいるか判断する処理
            /// </summary>
            /// <returns>死んでいたらtrue</returns>
            public override bool IsDead()
            {
                return (state == STATE.Dead);
            }

            /// <summary>
            /// 当たった時の処理
            /// </summary>
            /// <param name="b">当たったオブジェクト</param>
            public override void ColledAction(BaseCharactor b)
            {
                // Attacks from its own side pass through; any other attack or a Box is destroyed
                // with a sound, except AyaSkillCharge.
                if (b is Attack)
                {
                    if (CheckParent(((b as Attack).Parent)))
                        return;
                }
                if (b is Attack || b is Box)
                {
                    if (!(b is AyaSkillCharge))
                    {
                        MainForm.SetOfSound("sukima");
                        b.Death();
                    }
                }
            }
        }

        /// <summary>
        /// コンストラクタ。エフェクトを作る用
        /// </summary>
        /// <param name="y">ゆかり</param>
        /// <param name="r">らん</param>
        public UnisonYukariRan(Yukari y, Ran r)
            : base("", 1, 1, 32, 32, false, 0, y, 0, 0, 1)
        {
            // RollingChen is created last because it needs the finished UnisonSukima list.
            RollingRan rr = new RollingRan(y, r);
            MainForm.AddReserved(rr);
            List<UnisonSukima> us = new List<UnisonSukima>();
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    // Each one has zero speed, a countdown parameter of 480 and a hit radius of
                    // 10.
                    UnisonSukima s = new UnisonSukima("meny", 1, 1, 48, 48, false, 0, parent, 480, 10, 1f);
                    // Centres run from (160, 130) to (460, 330) in steps of 150 and 100, each
                    // pushed up to 49 units in a random direction.
                    s.Position = new Vector2(160 + 150 * i, 130 + 100 * j) + Poler(randomCore.Next(360), randomCore.Next(50));
                    MainForm.AddReserved(s);
                    us.Add(s);
                }
            }
            RollingChen ch = new RollingChen(parent, us);
            MainForm.AddReserved(ch);
            MainForm.SetOfSound("sukima");
            _drawFlag = false;
        }

        /// <summary>
        /// 死んでいるか調べる
        /// </summary>
        /// <returns>死んでいるなら必ずtrue</returns>
        public override bool IsDead()
        {
            // Always dead: all the work happens in the constructor, which passes the spawned
            // pieces to MainForm.AddReserved.
            return true;
        }

    }
}
