/*
 * Moves a gun-type projectile in a straight line by its stored velocity _v on every Update while
 * it is neither disappearing nor under outside operation. Death ends it at once unless
 * disappearFlag is set. In that case Update runs Disappear until it reports completion and then
 * marks the projectile Dead for IsDead.
 */
using System;
using System.Drawing;
using Microsoft.DirectX;

namespace AltaZa
{
    class ReimuSkill : Attack
    {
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

            /// <summary>
            /// 死亡状態
            /// </summary>
            Dead
        }

        public ReimuSkill(String _name, int frameMax, int patternMax, int width, int height, bool _hasAnime, float speed,
            Charctor p, int _time, float range, float scale) : base(_name, frameMax, patternMax, width, height, _hasAnime, 
            speed, p, _time, range, scale)
        {
            state = STATE.Move;
            _rect = new Rectangle(0, 225, imageWitdh, imageHeight);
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
                // Only Move changes anything. Dead calls an empty handler, and no case exists for
                // Stay.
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
            _position += _v;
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
            // When disappearFlag is set, the Dead state is reached through the Disappear path in
            // Update instead.
            if (!disappearFlag)
            {
                state = STATE.Dead;
            }
        }
    }
}
