/*
 * Defines two shots that share one Update pattern: Disappear while disappearFlag is set, otherwise
 * EffectPlay, a stop on IsOutSideOperation, then the state step. SanaeSkill flies straight with a
 * two-frame sprite. It turns 90 degrees when a living non-parent character lies within 3 degrees
 * of either side, then speeds up and re-aims its damage effect. SanaeSkillCharge flies for time
 * frames, then stops hitting and fades. Every fifth frame until frameCount reaches 30, it rings
 * itself with eight AccelerateBullets in 45-degree steps.
 */
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX;
using AltaZa.Enemy;
using System.Drawing;
using System.Linq;
using AltaZa;

namespace AltaZa
{
    class SanaeSkill : Attack
    {
        enum STATE
        {
            Stay,
            Move,
            Dead,
        }
        STATE state;

        /// <summary>
        /// Set once the shot has turned; in later frames the search is skipped.
        /// </summary>
        bool isTurn;


        public SanaeSkill(string _name, int frameMax, int patternMax, int width, int height, bool _hasAnime, float speed, Charctor p, int _time, float range, float scale)
            :base(_name,frameMax,patternMax,width,height,_hasAnime,speed,p,_time,range,scale)
        {
            state = STATE.Move;
            _rect = new Rectangle(32, 240, width, height);
            type = TYPE.Gun;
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
                {
                    return;
                }
                switch (state)
                {
                    case STATE.Move:
                        Move();
                        break;
                    case STATE.Dead:
                        Dead();
                        break;
                }
                c.CheckOfFloat();
            }
        }

        private void Move()
        {
            frameCount++;
            if (frameCount % 5 == 0)
                _rect.X = (_rect.X == 32 ? 48 : 32);
            _v = Poler(_direction, _speed);
            _position += _v;
            theta = MyMath.Rad(_direction);
            // Scans every Charctor in MainForm.actors; the lambda and loop variable c hides the
            // class field c inside this block.
            if (!isTurn)
                foreach (Charctor c in MainForm.actors.Where(c => c is Charctor))
                {
                    if (c.IsDead() || CheckParent(c))
                    {
                        continue;
                    }
                    var polarTheta = MyMath.PolarTheta(_position, c.Position);
                    // i takes only -1 and 1, testing the headings 90 degrees to either side.
                    for (int i = -1; i < 2; i += 2)
                    {
                        float direction = _direction + 90 * i;
                        // The match window is 3 degrees each way, and the second test handles
                        // headings past 360. For example, _direction 300 + 90 = 390 is compared as
                        // 30, which matches a target at 31 degrees.
                        if ((direction > polarTheta - 3 && direction < polarTheta + 3)
                            || (direction - 360 > polarTheta - 3 && direction - 360 < polarTheta + 3))
                        {
                            isTurn = true;
                            _direction = (short) direction;
                            // Keeps the damage effect's direction in step with the new heading.
                            SearchOfDamageEffect().Direction = _direction;
                            // For example, speed 5 becomes 8 after the turn.
                            _speed *= 1.6f;
                            break;
                        }
                    }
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
                return true;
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

    class SanaeSkillCharge : Attack
    {
        enum STATE
        {
            Stay,
            Move,
            Dead,
            Blast
        }
        STATE state;
        /// <summary>
        /// Source rectangle for the ring bullets spawned in Blast.
        /// </summary>
        private Rectangle subBulletRect;


        public SanaeSkillCharge(string _name, int frameMax, int patternMax, int width, int height, bool _hasAnime, float speed, Charctor p, int _time, float range, float scale)
            :base(_name,frameMax,patternMax,width,height,_hasAnime,speed,p,_time,range,scale)
        {
            state = STATE.Move;
            _rect = new Rectangle(18, 158, imageWitdh, imageHeight);
            subBulletRect = new Rectangle(12, 100, 12, 18);
            type = TYPE.Gun;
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
                {
                    return;
                }
                switch (state)
                {
                    case STATE.Move:
                        Move();
                        break;
                    case STATE.Dead:
                        Dead();
                        break;
                    case STATE.Blast:
                        Blast();
                        break;
                }
                theta = MyMath.Rad(_direction);
                c.CheckOfFloat();
            }
            
        }

        private void Move()
        {
            // time counts down one per frame and the burst starts once it goes below zero, so time
            // 10 gives 11 frames of flight.
            time--;
            _v = Poler(_direction, _speed);
            _position += _v;
            if (time < 0)
            {
                state = STATE.Blast;
                // The core stops hitting once it bursts.
                _hitflag = false;

            }
        }
        private void Blast()
        {
            // Alpha drops by 10 on each burst frame.
            c.Alpha -= 10;
            this.frameCount++;
            // If frameCount starts the burst at 0, rings fire at 5, 10 ... 30, giving six rings of
            // eight bullets.
            if (frameCount % 5 == 0)
            {
                for (int i = 0; i < 8; i++)
                {
                    // The ring radius grows with frameCount: 10 units at frame 5, 60 at frame 30.
                    Vector2 range = _position + Poler(45 * i, 10*frameCount/5f);
                    // The argument 30 - frameCount shrinks ring by ring, from 25 at frame 5 to 0
                    // at frame 30.
                    var n = new AccelerateBullet("shot1",
                                                subBulletRect,
                                                parent,
                                                range,
                                                2,
                                                5,
                                                1,
                                                (short)(45 * i), 30 - frameCount, 0.08f);
                    n.SetBulletData(3, false, false, 9, false);
                    MainForm.AddReserved(n);
                }
            }
            if (frameCount >= 30)
            {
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
                return true;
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
