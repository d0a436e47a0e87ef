/*
 * Holds four game objects. MokoSkillCharge is a homing projectile: on its first Update it picks
 * the living, non-parent character whose bearing is closest to its heading. After that, each frame
 * it speeds up, turns one step toward that target within a 45-unit window around its starting
 * direction, and drops small bullets. Resurrection plays a sprite animation forward and back over
 * the parent, then gives the parent back its hit, draw and control flags, while five birds fly in
 * from a ring around it. FlanBomb is an explosion sprite that hits only during its middle frames,
 * knocks characters back and destroys most attacks, boxes and items it touches.
 */
using System;
using System.Linq;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace AltaZa
{
    class MokoSkillCharge :Attack
    {
        STATE state;
        /// <summary>
        /// Chosen by Search. It stays null when no eligible character exists, and in that case Move
        /// just keeps speeding up in a straight line.
        /// </summary>
        public Charctor target;
        /// <summary>
        /// Starting direction. Turning happens only while the heading is strictly inside rotateMax
        /// ± 45, so with a start of 90 the heading can reach 45 or 135 and then freezes there.
        /// </summary>
        float rotateMax;
        static Func<BaseCharactor, bool> cx;

        public MokoSkillCharge(
            string _name,
            int frameMax,
            int patternMax,
            int width,
            int height,
            bool _hasAnime,
            float speed,
            Charctor p,
            int _time,
            float range,
            float scale,
            short firstDirection
            ):base(
            _name, 
            frameMax, 
            patternMax, 
            width, 
            height, 
            _hasAnime, 
            speed, 
            p, 
            _time, 
            range, 
            scale)
        {
            _rect = new Rectangle(192, 32, imageWitdh, imageHeight);
            state = STATE.Stay;
            type = TYPE.Gun;
            rotateMax = firstDirection;
            _direction = firstDirection;


            animationFrame = 0;
            animationFrameMax = frameMax;
        }

        //アップデート
        public override void Update()
        {
            // While disappearing, only the disappear step runs: no effects, search or movement.
            if (disappearFlag
                )
            {
                if (Disappear())
                {
                    state = STATE.Dead;
                }
            }
            else
            {
                EffectPlay();
                if(isOutSideOperation)
                {
                    return;
                }

                switch (state)
                {
                    case STATE.Stay:
                        Search();
                        break;
                    case STATE.Move:
                        Move();
                        break;
                    case STATE.Dead:
                        break;
                }

                // Sprite rotation follows the heading, converted to radians each frame.
                theta = MyMath.Rad(_direction);
                c.CheckOfFloat();
            }
        }

        void Move()
        {
            frameCount++;
            // Every fifth frame a bullet is spawned at a random offset around the projectile,
            // using the projectile's current speed and heading.
            if (frameCount % 5 == 0)
            {
                Vector2 v = new Vector2(
                    randomCore.Next(-15, 15), randomCore.Next(-15, 15)
                    );
                NormalBullet nb = new AccelerateBullet(
                    "shot1",
                    new Rectangle(0, 119, 12, 18),
                    parent,
                    _position+v,
                    _speed,
                    4,
                    1,
                    _direction,
                    30,
                    0.06f
                    );
                nb.SetBulletData(3, false, false, 10, false);
                MainForm.AddReserved(nb);
            }
            if (frameCount % 8 == 0)
            {
                ++animationFrame;
                if (animationFrame >= animationFrameMax)
                    animationFrame = 0;
            }
            // The source column is 192 plus one image width per animation frame.
            _rect.X = 192 + imageWitdh * animationFrame;

            if (target != null && !target.IsDead())
            {
                Vector2 v = new Vector2(
                    target.PositionX - _position.X,
                    target.PositionY - _position.Y
                    );
                // Speed grows by 0.1 each frame with no cap. Turning starts only once speed passes
                // 3; from a starting speed of 0 that is after about 30 frames.
                _speed += 0.1f;

                if (_speed > 3)
                {
                    if (_direction < rotateMax + 45 &&
                        _direction > rotateMax - 45)
                    {
                        // The sign of Ccw tells which side of the heading the target lies on, and
                        // the heading turns one unit per frame toward that side.
                        if (Vector2.Ccw(Poler(_direction, 1), v) > 0)
                        {
                            ++_direction;
                        }
                        else
                        {
                            --_direction;
                        }
                    }
                }
            }
            else
            {
                _speed += 0.1f;
            }

            _v = Poler(_direction, _speed);
            _position += _v;
        }

        void Search()
        {
            // min starts as the angle to the first eligible character. A later character replaces
            // the target only if its angle is strictly smaller, so a tie keeps the earlier one.
            float min = 0, check = 0;

            // Only Charctor actors are checked, and the parent and dead characters are skipped.
            foreach(Charctor c
                in MainForm.actors.Where(a => a is Charctor
                    ))
            {
                if(!CheckParent(c) && !c.IsDead())
                {
                    if(target == null)
                    {
                        target = c;
                        Vector2 v = c.Position - _position;
                        min = MyMath.Abs(MyMath.Theta(Poler(_direction, 1), v));
                    }
                    else
                    {
                        Vector2 v = c.Position - _position;
                        check = MyMath.Abs(MyMath.Theta(Poler(_direction, 1), v));

                        if(min > check)
                        {
                            target = c;
                            min = check;
                        }
                    }
                }
            }

            // Search runs for a single frame, and Move follows whether or not a target was found.
            state = STATE.Move;
        }

        public override bool IsDead()
        {
            if (state == STATE.Dead)
            {
                return true;
            }
            else return false;
        }

        public override void ColledAction(BaseCharactor b)
        {
            (effectList[0] as EffectDamage).Direction = _direction;
            base.ColledAction(b);
        }

        public override void Death()
        {
            base.Death();
            if (!disappearFlag)
            {
                state = STATE.Dead;
            }
        }

        enum STATE
        {
            Stay,
            Move,
            Dead
        }
    }

    class Resurrection : BaseCharactor
    {
        /// <summary>
        /// The character being revived. Initialize reads its position and Update changes its flags.
        /// </summary>
        Charctor parent;

        /// <summary>
        /// False while the animation steps forward, and true while it steps back to column 0.
        /// </summary>
        bool isreturn;

        ResurrectionBird[] rb = new ResurrectionBird[5];

        public Resurrection(Charctor c)
        {
            t = new MyTexture();
            t.name = "dead";
            MainForm.SearchOfTexture(ref t, "object");
            parent = c;
            _rect = new Rectangle(0, 0, 160, 160);
            imageWitdh = 160;
            imageHeight = 160;
            this.c.Initialize();
            drawPriorty = 3;
            _scale = 1;
        }

        public void Initialize()
        {
            _position = parent.Position;
            _flag = true;
            _drawFlag = true;
            isreturn = false;
            _rect.X = 0;

            Vector2 v;
            short i = 0;

            // Places five birds 72 units apart (0, 72, 144, 216, 288) at distance 600 around the
            // parent, each aimed at i+180, the opposite of its offset. At speed 8 for 75 frames,
            // each bird covers 8×75 = 600 units, ending at the parent.
            for (int count = 0; count < rb.Length; ++count)
            {
                v = parent.Position + Poler(i, 600);
                rb[count] = new ResurrectionBird(
                    parent,v, (short)(i+180), 8f, 75
                    );
                i += 72;
            }
        }

        public override void Update()
        {
            ++frameCount;
            // Every fifth frame the column moves by one width. Going forward, it turns around at
            // column 9, so the round trip is 18 steps, about 90 frames.
            if (frameCount % 5 == 0)
            {
                if (isreturn)
                {
                    _rect.X -= imageWitdh;
                }
                else
                {
                    _rect.X += imageWitdh;
                    if (_rect.X == imageWitdh * 9)
                    {
                        isreturn = true;
                    }
                }
            }

            // Back at column 0, the effect switches itself off and hands control back. The parent
            // becomes hittable, visible and controllable again, gets a new EffectDamage, and has
            // its damage reset to 0.
            if (isreturn && _rect.X == 0)
            {
                _flag = false;

                EffectDamage e = new EffectDamage(1, 0, true, 0);
                parent.HitFlag = true;
                parent.DrawFlag = true;
                parent.IsOutSideOperation = false;
                parent.SetEffect(e);
                parent.Damage = 0;
            }

            // Birds update only while their flag is set. Draw still calls each of them, but a
            // finished bird has already cleared its own _drawFlag.
            foreach (ResurrectionBird r in rb)
            {
                if (r.Flag)
                    r.Update();
            }
            c.CheckOfFloat();
        }

        public override void Draw()
        {
            base.Draw();
            foreach (ResurrectionBird r in rb)
            {
                r.Draw();
            }
        }

        class ResurrectionBird : BaseCharactor
        {
            int time;
            Charctor parent;

            public ResurrectionBird(Charctor _parent,Vector2 pos, short dir, float speed,int _time)
            {
                t = new MyTexture();
                t.name = "meny";
                MainForm.SearchOfTexture(ref t, "object");

                imageWitdh = 48;
                imageHeight = 48;
                _rect = new Rectangle(192, 32, imageWitdh, imageHeight);
                animationFrame = 0;
                animationFrameMax = 4;
                _direction = dir;
                _v = Poler(dir, speed);
                theta = MyMath.Rad(dir);
                parent = _parent;
                _flag = true;
                _drawFlag = true;
                _scale = 1;
                time = _time;

                c.Initialize();
                _position = pos;
            }

            /// <summary>
            /// 更新処理
            /// </summary>
            public override void Update()
            {
                // Moves and animates while time counts down. At zero it switches itself off, and
                // Resurrection then stops updating it.
                if (time > 0)
                {
                    --time;
                    _position += _v;

                    ++frameCount;
                    if (frameCount % 5 == 0)
                    {
                        ++animationFrame;
                        if (animationFrame >= animationFrameMax)
                        {
                            animationFrame = 0;
                        }
                    }
                }
                else
                {
                    _flag = false;
                    _drawFlag = false;
                }
                // Uses 48-pixel columns starting at x=192, so frames 0 to 3 give 192, 240, 288 and
                // 336.
                _rect.X = 192 + 48 * animationFrame;
            }
        }
    }

    class FlanBomb : BaseCharactor
    {
        /// <summary>
        /// Strength passed into every EffectDamage this bomb creates.
        /// </summary>
        float _power;

        public FlanBomb(Vector2 pos,float power)
        {
            t = new MyTexture();
            t.name = "bomb";
            MainForm.SearchOfTexture(ref t, "object");

            _power = power;

            _flag = true;
            _drawFlag = true;
            _hitflag = false;

            _scale = 1;
            _hitRange = 25;

            c.Initialize();
            _position = pos;
            imageWitdh = 80;
            imageHeight = 80;
            _rect = new Rectangle(0, 0, imageWitdh, imageHeight);
            drawPriorty =4;
        }

        public override void Update()
        {
            ++frameCount;

            // Every third frame the sprite moves on by 80 px. On the other frames, once x reaches
            // 800 (ten steps, 30 frames) the bomb switches itself off.
            if (frameCount % 3 == 0)
            {
                _rect.X += 80;
            }
            else
            {
                if (_rect.X >= 800)
                {
                    _flag = false;
                }
            }

            // Hits only while x is strictly between 160 and 560, which means x from 240 to 480.
            // With the step timing, that is frame counts 9 to 20.
            if (_rect.X <= 160 || _rect.X >= 560)
            {
                _hitflag = false;
            }
            else
            {
                _hitflag = true;
            }
        }

        public override void ColledAction(BaseCharactor b)
        {
            // Characters flagged by IsUnvFlag are ignored. Others get knockback pointing from the
            // blast centre toward them.
            if (b is Charctor && !(b as Charctor).IsUnvFlag)
            {
                Charctor c = b as Charctor;
                int direction = (int)MyMath.PolarTheta(_position,
                    b.Position);
                EffectDamage e = new EffectDamage(
                    _power,
                    30,
                    true,
                    direction
                    );
                c.SetEffect(e);
            }
            else if (b is Attack)
            {
                // AyaSkillCharge and MeltDown attacks pass through the blast, while every other
                // attack is destroyed.
                if (b is AyaSkillCharge || b is MeltDown)
                    return;
                b.Death();
            }
            else if (b is Box || b is Item)
            {
                b.Death();
            }
        }
    }
}
