/*
 * Drives a melee bar held by a character through a small state machine. The first Update turns
 * Stay into a charge, which pushes the bar 15 units ahead and then moves it and its owner by _v
 * each tick, or into a normal swing around the owner at radius 30. Both modes count time down and
 * end in Dead once it drops below zero. Hits on another character apply weight-scaled knockback
 * and mark the owner as the hitter, while hits on a Box only show a blast.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

namespace AltaZa
{
    /// <summary>
    /// じゃくにく強食　彼岸流し
    /// </summary>
    class EikiRepentBar : Attack
    {
        enum STATE
        {
            Stay,
            Normal,
            Charge,
            Dead,
        }

        List<BaseCharactor> list;

        private STATE state;
        private bool isCharge;
        public EikiRepentBar(Charctor p, bool _isCharge)
            : base("meny", 1, 1, 16, 32, false, 8.0f,p, 8,14.0f, 1.0f)// 飛ぶとき
        {
            this._rect = new Rectangle(96,240, imageWitdh, imageHeight);
            list = new List<BaseCharactor>();
            this.state = STATE.Stay;
            this.type = TYPE.Blow;
            _hitflag = false;
            this.isCharge = _isCharge;
        }

        private void Stay()
        {
            this.state = isCharge ? STATE.Charge : STATE.Normal;
            // Hits switch on only once the mode is chosen, so nothing collides before the first
            // tick.
            _hitflag = true;
            if (isCharge)
            {
                this._position += Poler( _direction, 15.0f);
            }
            else
            {
                // Starting 90 degrees back and adding 18 per tick sweeps across the facing
                // direction: after 10 ticks the bar has turned 180 degrees.
                this._direction -= 90;
            }
        }

        public override void Update()
        {
            switch (this.state)
            {
                case STATE.Stay:
                    Stay();
                    break;
                case STATE.Normal:
                    NormalAttack();
                    break;
                case STATE.Charge:
                    ChargeAttack();
                    break;
                default:
                    break;
            }
            {
                // Runs on every tick whatever the state, including Dead.
                c.CheckOfFloat(); // 床の当たり判定

            }
        }

        private void NormalAttack()
        {
            time--;
            _direction += 18;
            _position = parent.Position + Poler(_direction,30);
            // Converts degrees to radians for the sprite rotation, for example 90 gives π/2.
            theta = +(float)_direction / 180.0f * (float)Math.PI;
            if (time < 0)
            {
                this.state = STATE.Dead;
            }
        }

        /// <summary>
        /// The owner and the bar move by the same _v, so they stay together during the thrust, and
        /// _v is never changed here.
        /// </summary>
        private void ChargeAttack()		
        {
            // 突進(点突き)！
			
            this.parent.Position =parent.Position + _v;
            _position =_position + _v;
            time--;
            if (time < 0)
            {
                this.state = STATE.Dead;
            }
        }


        public override void ColledAction(BaseCharactor b)
        {
            if (b is Charctor)
            {
                Charctor charctor = b as Charctor;
                if ( this.CheckParent(charctor) == false)
                {
                    if (charctor.IsUnvFlag == false)
                    {
                        // Damage scales with the target's weight: Weight 40 gives 15 and Weight 80
                        // gives 30. Clearing the list first leaves this as the only effect passed
                        // to the target.
                        EffectDamage darm = new EffectDamage(15 * (float)((b as Charctor).Weight) / 40.0f, 10, true, parent.Direction, true);
                        effectList.Clear();
                        effectList.Add(darm);
                        charctor.SetEffect(effectList[0]);
                    }
                    {
                        // 敵に触れた瞬間の弾の位置にエフェクト
                        GameSystem.AddBlastEffect(_position);
                        // This block runs even when the target ignores damage, so the blast and
                        // HitParent are set on every hit of a non-owner.
                        charctor.HitParent = this.parent;

                    }
                }
            }
            else if (b is Box)
            {
                GameSystem.AddBlastEffect(_position);
            }
        }



        public override void Death()
        {
            // Hits stop at once, but the state becomes Dead only when the bar is not fading out.
            _hitflag = false;
            if (this.disappearFlag == false)
            {
                this.state = STATE.Dead;
            }
        }

        public override bool IsDead()
        {
            return this.state == STATE.Dead;
        }

    }
}
