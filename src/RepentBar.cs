/*
 * Moves a thrown bar in a straight line along its own direction at its own speed, turning the
 * sprite to match that direction each tick. On hitting a character, it replaces its effect list
 * with knockback damage scaled by the target's weight, then hands the hit to the base class.
 */
using System;
using System.Drawing;

namespace AltaZa
{
    /// <summary>
    /// 懺悔棒　リーベン
    /// </summary>
    class RepentBar : Attack
    {
        enum STATE
        {
            Stay,
            Move,
            Dead,
        }

        private STATE state;
        public RepentBar(Charctor p)
            : base("meny", 1, 1, 16, 32, false, 6.0f,p, 0, 8.0f, 1.0f)// 飛ぶとき
        {
            this.state = STATE.Move;
            this._rect = new Rectangle(96, 240, imageWitdh, imageHeight);
            this.type = TYPE.Gun;
        }

        public override void Update()
        {
            // 死亡(画像が消えたとき)
            if (this.disappearFlag)
            {
                if (this.Disappear())
                {
                    this.state = STATE.Dead;
                }
                return;
            }

            this.EffectPlay();

            if (this.isOutSideOperation)
            {
                return;
            }

            // 状態
             switch (this.state)
            {
                case STATE.Move:
                    this.Move();
                    break;
                case STATE.Dead:
                    Dead();
                    break;
                default:
                    break;
            }
             {
                 // The floor check and rotation run only on ticks that reach the state switch, so
                 // fading or outside control skips both.
                 c.CheckOfFloat(); // 床の当たり判定

             }
             {
                 // 回転
                 theta = +(float)_direction / 180.0f * (float)Math.PI;
             }
        }

        private void Move()
        {
            // The velocity is rebuilt from _direction and _speed every tick, so changing either
            // one steers the bar at once; _v is not used.
            this._position = this._position + Poler(_direction,_speed);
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
            // Unless the bar is fading out, it ends at once; otherwise Update sets Dead when
            // Disappear finishes.
            if (this.disappearFlag == false)
            {
                this.state = STATE.Dead;
            }
        }

        public override void ColledAction(BaseCharactor b)
        {
            if (b is Charctor)
            {
                // Knockback follows the bar's own direction: Weight 40 gives 15 damage and Weight
                // 20 gives 7.5.
                EffectDamage effect= new EffectDamage(15 * (float)((b as Charctor).Weight) / 40.0f, 10, true, _direction, true);

                effectList.Clear();
                effectList.Add(effect);
            }
            // The damage effect is in place before the base class handles the hit.
            base.ColledAction(b);
        }
    }
}
