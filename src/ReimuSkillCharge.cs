/*
 * Runs a spinning gun-type shot that locks onto the farthest living non-parent character and
 * steers toward it. The first Update runs Search from the Stay state. Every later Update runs
 * Move, which turns the heading 8 degrees per update toward the target and speeds up to 5.
 * Whatever the state, theta spins by 20 degrees per update, and time counts down until Death is
 * called once it drops below zero.
 */
using System;
using System.Linq;
using System.Drawing;
using Microsoft.DirectX;

namespace AltaZa
{
    class ReimuSkillCharge : Attack
    {
        private STATE state;

        /// <summary>
        /// Chosen by Search. It stays null when no candidate exists, and Move then flies straight
        /// at speed 5.
        /// </summary>
        public Charctor target;

        private enum STATE
        {
            /// <summary>
            /// 停滞状態
            /// </summary>
            Stay,

            /// <summary>
            /// 移動状態
            /// </summary>
            Move,

            /// <summary>
            /// 死亡状態
            /// </summary>
            Dead
        }

        public ReimuSkillCharge(String _name, int frameMax, int patternMax, int width, int height, bool _hasAnime, float speed,
            Charctor p, int _time, float range, float scale) : base(_name, frameMax, patternMax, width, height, _hasAnime,
            speed, p, _time, range, scale)
        {
            _rect = new Rectangle(0, 0, 192, 192);
            state = STATE.Stay;
            // Replaces the lifetime passed in. Because the check comes before the decrement, Death
            // is first called on the 122nd update.
            time = 120;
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
                    case STATE.Stay:
                        Search();
                        break;
                    case STATE.Move:
                        Move();
                        break;
                    case STATE.Dead:
                        break;
                }
                theta += MyMath.Rad(20);
                if (time < 0)
                {
                    Death();
                }
                time--;
                c.CheckOfFloat();
            }
        }

        private void Move()
        {
            if (target != null && !target.IsDead())
            {
                Vector2 n = new Vector2(target.PositionX - _position.X, target.PositionY - _position.Y);
                // The sign of Vector2.Ccw between the unit heading and the vector to the target
                // shows which side the target lies on. A positive value turns by +8 and anything
                // else by -8, so an aligned shot alternates around the line.
                float z = Vector2.Ccw(Poler(_direction, 1), n);
                if (z > 0)
                {
                    _direction += 8;
                }
                else
                {
                    _direction -= 8;
                }
                // Speed doubles each update while below 5 and is then set to 5. For example, from
                // 1 it goes to 2, 4 and 8, and then to 5.
                if (_speed < 5f)
                {
                    _speed += _speed;
                }
                else
                {
                    _speed = 5f;
                }
            }
            else
            {
                _speed = 5f;
            }
            _v = Poler(_direction, _speed);
            _position += _v;
        }

        private void Search()
        {
            // Starting maxDist at 0 makes the loop pick the farthest candidate rather than the
            // nearest.
            float maxDist = 0;
            float dist;
            foreach (Charctor c in MainForm.actors.Where(a => a is Charctor))
            {
                if (!CheckParent(c))
                {
                    if (!c.IsDead())
                    {
                        dist = MyMath.Hypotenuse(_position, c.Position);
                        if (maxDist < dist)
                        {
                            maxDist = dist;
                            target = c;
                        }
                    }
                }
            }
            state = STATE.Move;
        }

        public override bool IsDead()
        {
            if (state == STATE.Dead)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Before the base collision handling runs, the first effect, cast as EffectDamage, is
        /// given the current heading, so it carries the direction at the moment of contact.
        /// </summary>
        public override void ColledAction(BaseCharactor b)
        {

            ((effectList[0] as EffectDamage)).Direction = _direction;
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
    }
}
