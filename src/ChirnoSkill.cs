/*
 * Runs a flying projectile that carries a 60-frame EffectBulletFreeze and cancels both attack and
 * gun types, since antiAttack and antiGun are true. Once disappearFlag is set, each Update plays
 * out Disappear until it reports completion. Otherwise Update runs EffectPlay, skips movement
 * while isOutSideOperation holds, and moves the projectile by its stored velocity while spinning
 * it.
 */
using System;
using System.Drawing;
using Microsoft.DirectX;

namespace AltaZa
{
    class ChirnoSkill : Attack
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

        public ChirnoSkill(String _name, int frameMax, int patternMax, int width, int height, bool _hasAnime, float speed,
            Charctor p, int _time, float range, float scale)
            : base(_name, frameMax, patternMax, width, height, _hasAnime, speed, p, _time, range, scale)
        {
            type = TYPE.None;
            antiAttack = true;
            antiGun = true;
            _rect = new Rectangle(48, 16, imageWitdh, imageHeight);
            state = STATE.Move;
            EffectBulletFreeze e = new EffectBulletFreeze(60);
            effectList.Add(e);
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
                    case STATE.Move:
                        Move();
                        break;
                    case STATE.Dead:
                        break;
                }
                c.CheckOfFloat();
            }
        }

        private void Move()
        {
            _position += _v;
            // A spin of 0.1 radian per update takes about 63 updates per full turn.
            theta += 0.1f;
        }

        public override void Death()
        {
            // If disappearFlag is set after base.Death, the Dead state is left to the Disappear
            // path in Update. Otherwise the projectile ends at once.
            base.Death();
            if (!disappearFlag)
            {
                state = STATE.Dead;
            }
        }

        public override bool IsDead()
        {
            if (state == STATE.Dead)
                return true;
            else
                return false;
        }
    }
}
