/*
 * Runs a knife that waits, launches, and bounces once. Stay counts time down and then builds the
 * velocity from Direction, so a direction assigned after construction still takes effect, as
 * SakuyaSkillCharge does. Move flies straight and switches to Reflection the first time
 * MapChip.PositionConvert gives an X of -1. Reflection mirrors the direction, rebuilds velocity,
 * rotation and the damage effect's direction, and sets isReflectionOfOnce so that no second bounce
 * happens.
 */
using System;
using System.Drawing;
using Microsoft.DirectX;

namespace AltaZa
{
    class SakuyaSkill : Attack
    {
        private STATE state;

        /// <summary>
        /// Set by the first reflection. Move checks it so the knife bounces at most once.
        /// </summary>
        private bool isReflectionOfOnce;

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
            Dead,

            /// <summary>
            /// 反射状態
            /// </summary>
            Reflection
        }

        public SakuyaSkill(String _name, int frameMax, int patternMax, int width, int height, bool _hasAnime, float speed,
            Charctor p, int _time, float range, float scale)
            : base(_name, frameMax, patternMax, width, height, _hasAnime, speed, p, _time, range, scale)
        {
            state = STATE.Stay;
            _rect = new Rectangle(154, 398, imageWitdh, imageHeight);
            _v = Poler(_direction, _speed);
            isReflectionOfOnce = false;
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
                        Stay();
                        break;
                    case STATE.Move:
                        Move();
                        break;
                    case STATE.Reflection:
                        Reflection();
                        break;
                    case STATE.Dead:
                        break;
                }
                c.CheckOfFloat();
            }
        }

        private void Stay()
        {
            time--;
            // With a starting time t the knife waits t+1 updates. SakuyaSkillCharge passes 10, so
            // its knives wait 11.
            if (time < 0)
            {
                _v = Poler(Direction, _speed);
                state = STATE.Move;
            }
        }

        private void Move()
        {
            _position += _v;

            if (!isReflectionOfOnce && MapChip.PositionConvert(this).X == -1)
            {
                state = STATE.Reflection;
            }
        }

        private void Reflection()
        {
            MainForm.SetOfSound("nife2");
            // Only the listed angles are changed. Any other direction keeps its value, and only
            // velocity and rotation are rebuilt from it.
            switch (_direction)
            {
                case 90:
                case 270:
                    // 90 and 270 become -90 and -270.
                    _direction *= -1;
                    break;
                case 0:
                case 45:
                case 135:
                case 180:
                case 225:
                case 315:
                    // Outside the x range 110 to 526 the direction is negated. Inside it, the
                    // direction becomes 180 minus itself. For example, 45 turns into -45 outside
                    // the range and 135 inside it.
                    if (_position.X < 110.0f || _position.X > 526.0f)
                    {
                        _direction *= -1;
                    }
                    else
                    {
                        _direction = (short)(_direction * -1 + 180);
                    }
                    break;
            }
            _v = Poler(_direction, _speed);
            theta = MyMath.Rad(_direction);
            state = STATE.Move;
            isReflectionOfOnce = true;

            (effectList[0] as EffectDamage).Direction = _direction;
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
