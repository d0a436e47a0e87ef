/*
 * Fires a spinning poison projectile that carries a weight change of -20 as its hit effect. When
 * it fades out, it bursts into five powder grains. Each grain flies off in a random direction and
 * slows by one unit of speed per tick until it stops. It then waits out its timer and, with a
 * one-in-five chance, leaves a PoisonMash item where it lay. Both classes follow the same Update
 * order: finish fading, play effects, skip movement while under outside control, then step the
 * state and check the floor.
 */
using System.Drawing;

namespace AltaZa
{
    /// <summary>
    /// 毒ポワ弾
    /// </summary>
    class PoisonMash : Attack
    {
        enum STATE
        {
            Stay,
            Move,
            Dead,
        }

        private STATE state;
        public PoisonMash(Charctor p)
            : base("meny", 1, 1, 32, 32, false, 4.0f,p, 0, 12.0f, 1.0f)// 飛ぶとき
        {
            this.state = STATE.Move;
            this._rect = new Rectangle(368, 416, imageWitdh, imageHeight);
            this.type = TYPE.None;
            {
                // This effect is added once here and never cleared in this class, so every hit
                // carries the same effect.
                EffectWeightFix effect = new EffectWeightFix(-20);
                effectList.Add(effect);
            }
        }

        public override void Update()
        {
            if (this.disappearFlag)
            {
                // Once fading starts, only Disappear runs each tick, and the state turns Dead when
                // it reports true.
                if (this.Disappear())
                {
                    this.state = STATE.Dead;
                }
                return;
            }

            this.EffectPlay();

            // Returns before Move and the floor check, so the projectile stays still while this
            // flag is set, though its effects still play.
            if (this.isOutSideOperation)
            {
                return;
            }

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
                c.CheckOfFloat(); 
            }
        }

        private void Move()
        {
            // _v is applied unchanged, so the path is a straight line at constant speed, while the
            // sprite spins 0.1 radians per tick.
            _position = _position + _v;
            {
                theta += 0.1f;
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
            {
                return true;
            }
            return false;
        }

        public override void Death()
        {
            // Without a fade-out the projectile simply ends; with one it spawns its powder
            // instead.
            if (this.disappearFlag == false)
            {
                this.state = PoisonMash.STATE.Dead;
            }
            else
            {
                // All five grains start at the same point and spread by their own random
                // directions, and the sound plays once per grain.
                for (int i = 0; i < 5; i++)
                {
                    PoisonMash.Powder powder = new Powder(this.parent);
                    powder.Position = this._position;
                    powder.SetBulletData(2.0f, true, true, 1);
                    MainForm.AddReserved(powder);
                    MainForm.SetOfSound("shot2");
                }
            }
        }

        /// <summary>
        /// 毒の粉
        /// </summary>
        private class Powder : Attack
        {
            enum STATE
            {
                Stay,
                Move,
                Dead,
            }
            private STATE state;
            public Powder(Charctor p)
                : base("shot1", 1, 1, 12, 12, false, 10.0f, p, 120, 2.0f, 1.0f)// 飛ぶとき
            {
                this.state = STATE.Move;
                this._rect = new Rectangle(84, 0, imageWitdh, imageHeight);
                this.type = TYPE.Special;
                theta = 0;
                // Each grain picks a whole-degree direction from 0 to 359.
                this._direction = (short)randomCore.Next(360);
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
                    case STATE.Stay:
                        Stay();
                        break;
                    default:
                        break;
                }
                {
                    this.c.CheckOfFloat(); // 床の当たり判定
                }
            }

            private void Move()
            {
                // The step uses the previous _v before it is recomputed, so a slower speed takes
                // effect on the next tick. If speed were 3, the later steps would use 2, 1 and 0,
                // and then the grain switches to Stay.
                this._position = this._position + this._v;
                if (_speed > 0)
                {
                    _speed--;
                    _v = Poler(_direction, _speed);
                }
                else
                {
                    this.state = STATE.Stay;
                }
            }

            private void Stay()
            {
                time--;
                if (time < 0)
                {
                    // Next(5) returns 0 to 4, so on average one grain in five leaves an item, and
                    // either way the grain then dies.
                    if (randomCore.Next(5) == 0)
                    {
                        ItemPoisonMash item = new ItemPoisonMash("meny", 32, 32, _position, false);
                        MainForm.AddReserved(item);
                    }
                    state = STATE.Dead;
                }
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
                // Runs the base behaviour first, then ends the grain at once unless it is fading.
                base.Death();
                if (this.disappearFlag == false)
                {
                    this.state = STATE.Dead;
                }
            }
        }
    }
}
