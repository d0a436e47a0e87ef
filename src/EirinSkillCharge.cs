/*
 * A trap shot that flies straight until it touches a character, then clings to it, and finally
 * surrounds it with 24 firing satellites. ColledAction stores the hit character in target and
 * switches to Wait, where the shot becomes a translucent circle that follows the target for 120
 * frames. Surround then locks the target's position as a centre and walks around it at radius 120,
 * spawning one AttackCircle per 15-degree step. Attack tells every spawned circle to start firing
 * and ends this object, while each AttackCircle, registered with MainForm, keeps orbiting the
 * locked centre and shooting jittered bullets at it.
 */
using System;
using System.Collections.Generic;
using Microsoft.DirectX;
using System.Drawing;

namespace AltaZa
{
    /// <summary>
    /// 永琳2
    /// </summary>
    class EirinSkillCharge : Attack
    {
        /// <summary>
        /// 動作状態
        /// </summary>
        enum STATE
        {
            /// <summary>
            /// 移動
            /// </summary>
            Move,

            /// <summary>
            /// 待機
            /// </summary>
            Wait,

            /// <summary>
            /// 周囲に弾を巻く
            /// </summary>
            Surround,

            ///攻撃
            Attack,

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
        /// Set only in ColledAction; Wait and Surround read it, and both are reached only after a
        /// character hit has stored it.
        /// </summary>
        Charctor target;
        /// <summary>
        /// Centre of the ring, copied from the target once at Surround time 15 and kept fixed
        /// afterwards, so the ring does not follow the target.
        /// </summary>
        Microsoft.DirectX.Vector2 finalPosition;

        /// <summary>
        /// Circles spawned by Surround, held so Attack can fire them all in the same frame.
        /// </summary>
        List<AttackCircle> list;

        /// <summary>
        /// コンストラクタ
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
        public EirinSkillCharge(string _name, int frameMax, int patternMax, int width, int height, bool _hasAnime, float speed, Charctor p, int _time, float range, float scale)
            : base(_name, frameMax, patternMax, width, height, _hasAnime, speed, p, _time, range, scale)
        {
            state = STATE.Move;
            _rect = new Rectangle(0, 48, imageWitdh, imageHeight);
            type = TYPE.Gun;
            // time is reused as a per-state frame counter; Wait treats 0 as its first frame and
            // does its one-time setup then.
            time = 0;

            list = new List<AttackCircle>();

            EffectSpeedFix esf = new EffectSpeedFix(180, 0.5f);
            // ColledAction applies every entry of this list to a non-invulnerable character it
            // hits.
            effectList.Add(esf);
        }

        /// <summary>
        /// 更新
        /// </summary>
        public override void Update()
        {
            // Disappear's result is ignored here, and the frame still goes on into the effects and
            // the state machine.
            if (disappearFlag) Disappear();

            EffectPlay();

            //操作不能状態なら何もしない(それ故 エフェクトが付与された物体には攻撃出来ない)
            if (isOutSideOperation) return;
            
            switch (state)
            {
                case STATE.Move:
                    Move();
                    break;
                case STATE.Wait:
                    Wait();
                    break;
                case STATE.Surround:
                    Surround();
                    break;
                case STATE.Attack:
                    Attack();
                    break;
                case STATE.Dead:
                    // Dead does nothing here; IsDead is what reports it.
                    break;
            }

            c.CheckOfFloat();
        }

        void Move()
        {
            _position += _v;
        }

        /// <summary>
        /// 停止
        /// </summary>
        void Wait()
        {
            if (time == 0)
            {
                // One-time switch to the circle look: new texture, alpha 128, a 64 by 64 source
                // rectangle, and _hitflag turned off while the circle clings.
                t.name = "circle_s";

                MainForm.SearchOfTexture(ref t, "object");

                c.Alpha = 128;

                imageWitdh = 64;
                imageHeight = 64;

                _rect = new Rectangle(64, 64, imageWitdh, imageHeight);

                // Moving time off 0 makes the setup run only once.
                time++;
                _hitflag = false;
            }
            else if(time > 120)
            {
                // Trace: the setup frame leaves time at 1, the follow branch raises it to 121, and
                // the next frame lands here, so the circle follows for 120 frames.
                state = STATE.Surround;
                time = 0;
            }
            else
            {
                time++;
                // Pinned to the target each frame, so it moves with it instead of by its own
                // velocity.
                _position = target.Position;

                if (target.IsDead()) 
                {
                    // A dead target ends the skill before any circle has been spawned.
                    state = STATE.Dead;
                }
            }

            theta += 0.1f;
        }

        /// <summary>
        /// 周囲に弾を巻く
        /// </summary>
        void Surround()
        {
            if (time < 15)
            {
                // For Surround times 0 to 14 the shot sits at a fixed offset of length 5 in
                // direction 0 from the moving target.
                _v = Poler(0, 5f);

                _position = target.Position + _v;
            }
            else if (time == 15)
            {
                // Time 15 freezes the centre and resets _direction to 0 so the ring starts at
                // angle 0; nothing is spawned on this frame.
                finalPosition = target.Position;
                _direction = 0;
            }
            else
            {
                // From time 16 the shot walks around the frozen centre at radius 120, one step per
                // frame.
                _position = finalPosition + Poler(_direction, 120);

                short interval = 15;

                // _direction starts at 0 and grows by exactly interval, so this test holds every
                // frame and circles spawn at angles 0, 15, ..., 345.
                if (_direction % interval == 0)
                {
                    MainForm.SetOfSound("circle");


                    AttackCircle  NewAttack = new AttackCircle(_position, finalPosition, parent, _direction);
                    // Registered with MainForm so the circle updates and draws on its own, and
                    // also kept in list for Attack.
                    MainForm.AddReserved(NewAttack);
                    list.Add(NewAttack);
                }

                _direction += interval;

                // 24 circles times 15 degrees closes the full 360-degree ring: the 24th spawns at
                // 345 on time 39, and the state changes on that same frame.
                if (list.Count == 24)
                {
                    state = STATE.Attack;
                }
            }

            time++;
            theta += 0.1f;
        }

        void Attack() 
        {
            // All circles switch to Shot in one frame; this object then goes Dead while the
            // circles keep running on their own.
            foreach (var item in list)
            {
                item.SetOfShot();
            }

            state = STATE.Dead;
        }

        /// <summary>
        /// 死んだか
        /// </summary>
        public override bool IsDead()
        {
            return state == STATE.Dead ? true : false;
        }

        /// <summary>
        /// 当たり判定時の動作
        /// </summary>
        public override void ColledAction(BaseCharactor b)
        {
            if (b is Charctor)
            {
                Charctor target = b as Charctor;

                // Characters for which CheckParent returns true are ignored.
                if (!CheckParent(target))
                {
                    if (!target.IsUnvFlag)
                    {
                        foreach (var item in effectList)
                        {
                            target.SetEffect(item); 
                        }
                    }

                    GameSystem.AddBlastEffect(_position);
                    target.HitParent = parent;
                    // Stored so Wait and Surround can follow this character.
                    this.target = target;

                    // TenkoKamameishi and Seed still get the effects and the blast, but end the
                    // skill at once instead of starting the ring.
                    if (!(b is TenkoKamameishi) && !(b is Seed))
                    {
                        state = STATE.Wait;
                    }
                    else 
                    {
                        state = STATE.Dead;
                    }
                }
            }
            else if (b is Box)
            {
                GameSystem.AddBlastEffect(_position);
                // Death alone leaves the state unchanged while disappearFlag is set, so Dead is
                // also set explicitly after it.
                Death();
                state = STATE.Dead;
            }
            else if (b is Attack)
            {
                Attack target = b as Attack;

                if (CheckParent(target.Parent))
                {
                    if (CheckIsDestraction((TYPE)target.Type)) 
                    {
                        Death();
                    }
                }
            }
        }

        public override void Death()
        {
            // base.Death is not called; the hit flag is cleared, and Dead is set only when no
            // disappear is pending.
            _hitflag = false;

            if (!disappearFlag)
            {
                state = STATE.Dead;
            }
        }

        /// <summary>
        /// One satellite of the ring: it idles in Wait until SetOfShot, then orbits targetPos at
        /// radius 120, fires a bullet toward it every 8 frames, and kills each of its bullets 90
        /// frames after firing.
        /// </summary>
        class AttackCircle : BaseCharactor
        {
            enum STATE
            {
                Shot,
                Dead,
                Wait
            };

            Vector2 targetPos;

            STATE state;

            Charctor parent;

            int frame;

            /// <summary>
            /// list and timeList are parallel: timeList[i] counts frames since list[i] was fired,
            /// and both are appended and removed together so their indexes stay aligned.
            /// </summary>
            List<NormalBullet> list;
            List<int> timeList;

            public AttackCircle(Vector2 pos, Vector2 _targetPos, Charctor _parent, short dir) 
            {
                imageWitdh = 64;
                imageHeight = 64;

                t = new MyTexture();
                t.name = "circle_s";
                MainForm.SearchOfTexture(ref t, "object");
                c.Initialize();

                _scale = 0.5f;

                _rect = new Rectangle(64, 64, imageWitdh, imageHeight);
                _drawFlag = true;
                _flag = true;
                drawPriorty = 1;

                parent = _parent;

                _position = pos;
                targetPos = _targetPos;

                state = STATE.Wait;

                frame = 0;

                _direction = dir;

                list = new List<NormalBullet>();

                timeList = new List<int>();
            }

            public override void Update()
            {
                switch (state)
                {
                    case STATE.Shot:
                        Shot();
                        break;
                    case STATE.Wait:
                        break;
                    case STATE.Dead:
                        // Clearing _flag does not stop the rest of this Update; the
                        // bullet-lifetime loop below still runs this frame.
                        _flag = false;
                        break;
                }

                // Walking backwards keeps RemoveAt from shifting entries not yet visited. A bullet
                // is killed on the frame its counter reaches 91.
                for (int i = timeList.Count - 1; i >= 0; i--)
                {
                    timeList[i]++;

                    if (timeList[i] > 90)
                    {
                        list[i].Death();

                        timeList.RemoveAt(i);
                        list.RemoveAt(i);
                    }
                }

                //テキスチャの回転
                theta += 0.1f;

                c.CheckOfFloat();
            }

            void Shot()
            {
                // frame counts Shot frames only; shots fall on 8, 16, ..., 120, giving 15 bullets
                // before frame 121 turns the circle Dead.
                frame++;

                //発射
                if (frame % 8 == 0)
                {
                    MainForm.SetOfSound("shot2");

                    // Random offset of up to 40 on each axis; only the aim uses it and the bullet
                    // still spawns at _position, so shots scatter around targetPos.
                    Vector2 temp = new Vector2(randomCore.Next(-40, 40), randomCore.Next(-40, 40));

                    short dirTemp = (short)MyMath.PolarTheta(_position + temp, targetPos);

                    NormalBullet nb = new NormalBullet
                                             ("shot1", 
                                              new Rectangle(0, 0, 12, 12), 
                                              parent, 
                                              _position, 
                                              2.7f, 
                                              5, 
                                              1, 
                                              dirTemp, 
                                              0);
                    nb.SetBulletData(1.5f, false, false,15, false);

                    MainForm.AddReserved(nb);
                    list.Add(nb);
                    timeList.Add(0);
                }

                if (frame > 120)
                {
                    state = STATE.Dead;
                }

                // Keeps orbiting the centre fixed at construction, 4 degrees per frame, so
                // successive shots leave from a moving point.
                _position = targetPos + Poler(_direction, 120);
                _direction += 4;
            }

            void Wait() 
            {
            }

            public void SetOfShot() 
            {
                // The only way out of Wait; Attack in the outer class calls it on every circle.
                state = STATE.Shot;
            }
        }
    }
}
