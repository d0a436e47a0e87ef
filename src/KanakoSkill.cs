/*
 * Runs a gun shot that flies toward a target and splits into three bullets near it. It starts in
 * Search, which fixes a straight-line velocity toward the nearest living non-parent character, or
 * along the parent's direction when none is found. Move then flies until it is within 70 of the
 * recorded point. Separation drifts slowly for 20 updates, spawns three NormalBullets into
 * childList and ends in Dead. The disappearFlag and isOutSideOperation checks in Update take
 * precedence over this sequence.
 */
using System;
using System.Linq;
using System.Drawing;
using Microsoft.DirectX;

namespace AltaZa
{
    class KanakoSkill : Attack
    {
        private Vector2 targetPos;

        /// <summary>
        /// オブジェクトの状態を格納する変数です。
        /// </summary>
        private STATE state;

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

            Search,

            Dead,

            Separation
        }

        public KanakoSkill(String _name, int frameMax, int patternMax, int width, int height, bool _hasAnime, float speed,
            Charctor p, int _time, float range, float scale) : base(_name, frameMax, patternMax, width, height, _hasAnime, speed,
            p, _time, range, scale)
        {
            type = TYPE.Gun;
            antiAttack = false;
            antiGun = false;
            // Picks one of eight sprite columns at random.
            _rect = new Rectangle(imageWitdh * randomCore.Next(0, 8), 0, imageWitdh, imageHeight);
            state = STATE.Search;
            // A zero target marks that no target has been found. Search relies on this after its
            // loop.
            targetPos = Vector2.Empty;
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
                        break;
                    case STATE.Search:
                        Search();
                        break;
                    case STATE.Move:
                        Move();
                        break;
                    case STATE.Dead:
                        break;
                    case STATE.Separation:
                        Separation();
                        break;
                }
                c.CheckOfFloat();
            }
        }

        private void Search()
        {
            // Only characters closer than 1000 are considered. If none is closer, targetPos stays
            // zero.
            float minDist = 1000;
            float dist;
            foreach (Charctor c in MainForm.actors.Where(a => a is Charctor))
            {
                if (!c.IsDead() && !CheckParent(c))
                {
                    dist = MyMath.Hypotenuse(c.Position, _position);
                    if (dist < minDist)
                    {
                        minDist = dist;
                        targetPos = c.Position;
                    }
                }
            }
            // A zero length means no candidate was found, so the shot follows the parent's
            // direction instead.
            if (targetPos.Length() <= 0)
            {
                _direction = parent.Direction;
            }
            else
            {
                // The chosen direction is also copied into the first effect, cast as EffectDamage,
                // so the damage effect carries the flight direction.
                _direction = (short)MyMath.PolarTheta(_position, targetPos);
                (effectList[0] as EffectDamage).Direction = _direction;
            }
            _v = Poler(_direction, _speed);
            theta = MyMath.Rad(_direction);
            state = STATE.Move;
        }

        private void Move()
        {
            _position += _v;
            // Distance is measured to the position recorded in Search, not to the target's current
            // position. With no target, that position is the origin.
            if (MyMath.Hypotenuse(_position, targetPos) < 70)
            {
                // The shot slows to 0.5 and drifts for 20 updates before splitting.
                _v = Poler(_direction, 0.5f);
                state = STATE.Separation;
                time = 20;
            }
        }

        private void Separation()
        {
            if (time > 0)
            {
                _position += _v;
                time--;
            }
            else
            {
                NormalBullet a;
                // gap takes the values -30, 0 and 30, giving directions 30 above, equal to and 30
                // below _direction. For example, a heading of 90 yields 120, 90 and 60.
                short gap = -30;
                for (short i = 0; i < 3; i++)
                {
                    short d = (short)(_direction - gap);
                    a = new NormalBullet("shot1", new Rectangle(0, 100, 9, 18), parent, _position, 2f, 5f, 1f, d, 0);
                    a.SetBulletData(10, false, false, 10, false);
                    childList.Add(a);
                    gap += 30;
                }
                state = STATE.Dead;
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
            // If disappearFlag is set after base.Death, Update finishes through Disappear.
            // Otherwise the shot is Dead at once.
            if (!disappearFlag)
            {
                state = STATE.Dead;
            }
        }
    }
}
