/*
 * A charge-up attack stays pinned 16 pixels above its owner and runs on a countdown in time. While
 * charging, it fires one ring of bullets and plays its animation. It then releases three Butterfly
 * attacks, clears the owner's HitFlag and fires a ring every 60 frames until time runs out. Its
 * color follows the owner's, and it cancels itself if the owner is hit-stopped, under outside
 * operation or falling; Death always sets the owner's HitFlag back. The nested Butterfly steers
 * toward random points, fires rings of YuyukoSkill bullets and ends in a burst of Cherry sprites.
 */
using Microsoft.DirectX;

namespace AltaZa
{
    class YuyukoSkillCharge:Attack
    {
        private enum STATE
        {
            Stay,Charge,Attack,Dead,
        }
        private STATE state;

        public YuyukoSkillCharge(Charctor p)
            : base("yuyuko", 8, 0, 64,64, true, 0.0f, p, 300, 0.0f, 1.0f)
        {
            _position = parent.Position + new Vector2(0, -16);
            theta = 0;
            _rect = new System.Drawing.Rectangle(0, 0, imageWitdh, imageHeight);
            state = STATE.Charge;
            type = TYPE.None;
            _hitflag = false;
            drawPriorty = 2;
            // The owner stays drawn; DrawFlag is set to true again when the attack ends or is
            // cancelled.
            parent.DrawFlag = true;
        }

        public override void Update()
        {
            c.Red = parent.c.Red;
            c.Blue = parent.c.Blue;
            c.Green = parent.c.Green;
            // Position and RGB are taken from the owner before the state step, so bullets spawned
            // this frame start at the current spot above the owner.
            _position = parent.Position +new Vector2(0,-16 );
            switch (state)
            {
                case STATE.Stay:
                    break;

                case STATE.Charge:
                    Charge();
                    break;

                case STATE.Attack:
                    Attack();
                    break;

                case STATE.Dead:
                    break;
            }

            // time is decremented after the state step on every frame, in every state, so Charge
            // and Attack see each value before it drops.
            time--;

            // Cancelling goes through Death, which restores the owner's HitFlag, and drawing of
            // the owner is re-enabled.
            if (parent.IsHitStop || parent.IsOutSideOperation || parent.IsFall)
            {
                Death();
                parent.DrawFlag = true;
            }

            c.CheckOfFloat();
        }

        private void Charge()
        {
            // Phases by remaining time: from 200 up is the opening, with a single ring at exactly
            // 240. From 180 to 199 the animation advances every 4 frames. Below 180 the charge
            // completes, once, because the state changes.
            if (time < 180)
            {
                //チャージ完了
                for (int i = 0; i < 3; i++)
                {
                    // Butterflies get indexes 0, 1 and 2, which select three different sprite
                    // columns.
                    Butterfly bf = new Butterfly(parent,i);
                    MainForm.AddReserved(bf);
                }
                state = STATE.Attack;
                parent.HitFlag = false;
                // The owner's HitFlag stays false from here until Death sets it back.
                c.Alpha = 128;
            }
            else if (time < 200)
            {
                //アニメーション
                if (time % 4 == 0 && animationFrame < animationFrameMax)
                {
                    _rect = new System.Drawing.Rectangle(Width * animationFrame++, Height * animationPattern, imageWitdh, imageHeight);
                }
            }
            else
            {
                //拡散弾
                if (time == 240)
                {
                    // Ring of 16 bullets at headings 0, 22, ..., 330 degrees, each with alpha 128.
                    short dir = 0;
                    System.Drawing.Rectangle r = new System.Drawing.Rectangle(256,64,64,64);
                    for (int i = 0; i < 16; i++)
                    {
                        NormalBullet b = new NormalBullet("shot1", r,
                            parent, _position, 2.0f, 20f, 1.0f, dir, 0);
                        b.SetBulletData(20f, false, false, 30, true);
                        b.c.Alpha = 128;
                        MainForm.AddReserved(b);
                        dir += 22;
                    }
                }

                // In the opening, only the first three animation frames are shown, one per 20
                // frames.
                if (animationFrame < 3 && time % 20 == 0 && animationFrame < animationFrameMax)
                {
                    _rect = new System.Drawing.Rectangle(Width * animationFrame++, Height * animationPattern, imageWitdh, imageHeight);
                }
            }
        }

        private void Attack()
        {
            // This is checked before the 60-frame test, so when time reaches 0 no ring fires and
            // the state becomes Dead.
            if (time <= 0)
            {
                parent.DrawFlag = true;
                state = STATE.Dead;
            }
            else if (time % 60 == 0)
            {
                MainForm.SetOfSound("shot1");
                short dir = 0;
                    System.Drawing.Rectangle r = new System.Drawing.Rectangle(256,64,64,64);
                    for (int i = 0; i < 16; i++)
                    {
                        NormalBullet b = new NormalBullet("shot1", r,
                            parent, _position, 2.0f, 20f, 1.0f, dir, 0);
                        b.SetBulletData(20f, false, false, 30, true);
                        b.c.Alpha = 128;
                        MainForm.AddReserved(b);
                        dir += 22;
                    }
            }
        }

        public override bool IsDead()
        {
            if (state == STATE.Dead)
            {
                return true;
            }
            return false;
        }

        public override void Death()
        {
            base.Death();
            state = STATE.Dead;
            parent.HitFlag = true;
        }

        /// <summary>
        /// Wanders toward a random target point, firing bullet rings while its time counts down,
        /// then bursts into Cherry sprites.
        /// </summary>
        class Butterfly : Attack
        {
            private enum STATE
            {
                Stay, Move, Dead,FadeOut,
            }
            private Vector2 arrivedPoint;
            private int color;
            private int fireinterval;
            private STATE state;

            public Butterfly(Charctor p,int col)
                : base("meny", 1, 1, 32,32, false, 2.5f, p, 180, 10.0f, 1.0f)
            {
                state = STATE.Move;
                color = col;
                _rect = new System.Drawing.Rectangle(32*color,416,imageWitdh,imageHeight);
                type = TYPE.Gun;
                _direction = (short)randomCore.Next(360);
                _hitflag = false;
                // Target point x 100..499, y 80..399; the fire interval is 20..29 frames.
                arrivedPoint = new Vector2(randomCore.Next(100, 500), randomCore.Next(80, 400));
                fireinterval = randomCore.Next(20, 30);
            }

            public override void Update()
            {
                if (disappearFlag)
                {
                    if (Disappear())
                    {
                        state = STATE.Dead;
                    }
                }
                else
                {
                    EffectPlay();

                    if (isOutSideOperation)
                        return;
                    
                    switch (state)
                    {
                        case STATE.Move:
                            Move();
                            break;
                        case STATE.Dead:
                            Dead();
                            break;
                        case STATE.FadeOut:
                            FadeOut();
                            break;
                    }
                    c.CheckOfFloat();
                    // Rotation follows the heading so the sprite faces its direction of travel.
                    theta = MyMath.Rad(_direction);
                }
            }

            private void Move()
            {
                _position += Poler(_direction, _speed);
                if (time > 0)
                {
                    Vector2 v = arrivedPoint - _position;
                    // Vector2.Ccw gives the z component of the 2D cross product of the heading and
                    // the vector to the target. Its sign decides whether the heading turns +2 or
                    // -2 degrees, so the butterfly curves toward the point.
                    float just =Vector2.Ccw(Poler(_direction,1), v);
                    if (just > 0)
                    {
                        _direction += 2;
                    }
                    else
                    {
                        _direction -= 2;
                    }
                    // Each frame has a 1-in-60 chance to choose a new target, here with x up to
                    // 599.
                    if (randomCore.Next(60) == 1)
                    {
                        arrivedPoint = new Vector2(randomCore.Next(100, 600), randomCore.Next(80, 400));
                    }
                    // Fires whenever time is a multiple of fireinterval (with 25: at 150, 125 and
                    // so on). Each ring is 12 YuyukoSkill bullets at 30-degree steps, with time 7
                    // and this butterfly's color.
                    if (time % fireinterval == 0)
                    {
                        MainForm.SetOfSound("shot1");
                        short _d = 0;
                        for (int i = 0; i < 12; i++)
                        {
                            YuyukoSkill sk = new YuyukoSkill(parent, _d, 7,color);
                            sk.Position = _position;
                            sk.SetBulletData(17f, false, false, 15, true);
                            MainForm.AddReserved(sk);
                            _d += 30;
                        }
                    }
                    time--;
                }
                else
                {
                    // Move only leaves once time is 0, so FadeOut's countdown is already finished.
                    // Its first update spawns the Cherry burst and marks the butterfly dead.
                    state = STATE.FadeOut;
                }
            }

            private void FadeOut()
            {
                _position += _v;
                if (time > 0)
                {
                    time--;
                }
                else
                {
                    for (int i = 0; i < 5; i++)
                    {
                        Cherry sc = new Cherry(_position, (short)(i * 75 + randomCore.Next(-15, 15)), randomCore.Next(30, 40));
                        MainForm.AddReserved(sc);
                    }

                    state = STATE.Dead;
                }
            }

            private void Stay()
            {

            }

            private void Dead()
            {
            }

            public override bool IsDead()
            {
                if (state == STATE.Dead)
                {
                    return true;
                }
                return false;
            }

            public override void Death()
            {
                base.Death();
                if (!disappearFlag)
                    state = STATE.Dead;
            }
        }
    }
}
