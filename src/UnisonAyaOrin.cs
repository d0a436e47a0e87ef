/*
 * Spawns a combined attack for a Charctor: the constructor queues two independent Attack objects
 * through MainForm.AddReserved, a dashing GensoHubi and a hopping CatsWalk, both owned by the
 * given character. Each runs its own state machine. Stay counts time down, and once time is below
 * 0 it starts a move and fires bullets. Move advances until an end condition returns it to Stay
 * with a shorter wait. After 21 moves, the next Stay sets Dead so IsDead reports true. Both start
 * with _hitflag false.
 */
using Microsoft.DirectX;
using System.Drawing;

namespace AltaZa
{
    class UnisonAyaOrin : BaseCharactor
    {
        public UnisonAyaOrin(Charctor p)
        {
            GensoHubi gh = new GensoHubi(p);
            MainForm.AddReserved(gh);

            CatsWalk caw = new CatsWalk(p);
            MainForm.AddReserved(caw);
        }

        //化け猫が跳ねるように動き弾幕を張る
        class CatsWalk : Attack
        {
            enum STATE
            {
                Stay, Move, Dead
            }
            /// <summary>
            /// Dead is never dispatched in Update; it only makes IsDead true.
            /// </summary>
            STATE state;

            Vector2 arrivedPoint;

            /// <summary>
            /// Number of moves started so far; it limits the run and shortens the pause between
            /// moves.
            /// </summary>
            int count;

            Rectangle bulletRec;

            public CatsWalk(Charctor p)
                : base("meny", 1, 1, 32, 16, false, 10.0f, p, 10, 10.0f, 1.0f)
            {
                _rect = new Rectangle(160, 352, imageWitdh, imageHeight);

                state = STATE.Stay;

                bulletRec = new Rectangle(0, 208, 18, 16);

                _hitflag = false;

                theta = 0.0f;
            }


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
                }
            }


            void Stay()
            {
                // time drops by 1 per frame, and the next move starts once it is below 0.
                if (time < 0)
                {
                    // count runs from 1 to 21 as moves start. The Stay after move 21 sees 21 > 20
                    // and ends the attack.
                    if (count > 20)
                    {
                        state = STATE.Dead;
                    }
                    else
                    {
                        // Target anywhere in x 110 to 525 and y 80 to 399.
                        float x = randomCore.Next(110, 526);
                        float y = randomCore.Next(80, 400);
                        arrivedPoint = new Vector2(x, y);
                        _direction = (short)MyMath.PolarTheta(_position, arrivedPoint);
                        _v = Poler(_direction, _speed);
                        state = STATE.Move;
                        count++;

                        // Shifts the sprite one 32-pixel frame left for the jump; Move shifts it
                        // back on landing.
                        _rect.X -= 32;
                        
                        // Twelve bullets 30 degrees apart (0 to 330) form a full ring at the
                        // take-off point.
                        for (int i = 0; i < 12; i++)
                        {
                            NormalBullet sb = new NormalBullet("shot1", bulletRec, parent, _position, 2.0f, 4.0f, 1.0f, (short)(i * 30), 0);
                            sb.SetBulletData(5.0f, false, true, 30, false);
                            MainForm.AddReserved(sb);
                            MainForm.SetOfSound("shot1");
                        }
                    }
                }
                else
                    time--;
            }
            void Move()
            {
                _position += _v;

                // Lands once within 10 pixels, since a fixed step need not hit the target point
                // exactly.
                if (MyMath.Hypotenuse(_position, arrivedPoint) < 10.0f)
                {
                    state = STATE.Stay;

                    // The pause shrinks by 3 per hop: it is 37 after hop 1 and 1 after hop 13.
                    // From hop 14 on it is negative, so the next hop starts on the very next
                    // frame.
                    time = 40 - count * 3;
                    _rect.X += 32;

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
                if (!disappearFlag)
                {
                    state = STATE.Dead;
                }
            }
        }

        
        //現り肥，高速移動し，弾幕を張る
        class GensoHubi : Attack
        {
            enum STATE
            {
                Stay, Move, Dead
            }
            STATE state;

            int count;

            Rectangle bulletRec;

            public GensoHubi(Charctor p)
                : base("", 1, 1, 32, 32, false, 50.0f, p, 0, 1.0f, 1.0f)
            {
                // Swaps the texture for the "aya" sprite from "chara".
                t.name = "aya";
                MainForm.SearchOfTexture(ref t, "chara");

                _rect = new Rectangle(96, 0, imageWitdh, imageHeight);

                state = STATE.Stay;

                bulletRec = new Rectangle(12, 100, 12, 18);

                theta = 0.0f;

                _hitflag = false;
            }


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
                        Dead();
                        break;
                        
                }

                c.CheckOfFloat();
            }
            void Move()
            {
                _position += _v;

                // One bullet per frame of the dash, aimed between 170 and 189 degrees. That is
                // roughly straight down in the convention where 0 is up and 90 is right.
                AccelerateBullet ab = new AccelerateBullet(
                    "shot1",
                    bulletRec,
                    parent,
                    _position,
                    1.0f,
                    4.0f,
                    1.0f,
                    (short)randomCore.Next(170, 190),
                    10,
                    0.09f);
                ab.SetBulletData(5.0f, true, false, 30, false);
                MainForm.AddReserved(ab);

                // The dash ends once the sprite is more than 50 pixels past either edge of the
                // 640-pixel width.
                if (_position.X < -50f || _position.X > 690f)
                {
                    state = STATE.Stay;

                    // The pause shrinks quadratically: 59 after dash 1 and 11 after dash 7. From
                    // dash 8 on it is negative, so later dashes follow back to back.
                    time = 60 - count * count;
                }
            }
            void Stay()
            {
                if (time < 0)
                {
                    if (count > 20)
                    {
                        state = STATE.Dead;
                    }
                    else
                    {
                        // Starting on the left half sends it right (90), otherwise left (270), so
                        // it alternates sides with each pass.
                        _direction = _position.X < 640 / 2 ? (short)90 : (short)270;

                        // The dash stopped past the edge, so the position is pulled back to
                        // exactly -50 or 690.
                        if (_position.X < -50f) _position.X = -50f;
                        else if (_position.X > 690f) _position.X = 690f;

                        // Sprite row 0 when moving right, row 32 when moving left.
                        _rect.Y = 32 * (_direction < 180 ? 0 : 1);

                        _v = Poler(_direction, _speed);
                        state = STATE.Move;
                        count++;

                        MainForm.SetOfSound("shot3");
                    }
                }
                else
                    time--;
            }
            void Dead()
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
                {
                    state = STATE.Dead;
                }
            }
        }
    }
}
