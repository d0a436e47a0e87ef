/*
 * Runs a counter stance. While the stand lasts, contact with an attack whose parent is still in
 * MainForm.actors records that parent as the target and switches to Success. Success spawns a
 * DoDoDo marker and a ring of SakuyaSkill knives around the target, informs the parent through
 * ChargeSkillSuccesed, and ends. Update ends the stance through Death when the parent is in hit
 * stop, falling or under outside operation, checked before the state step, or dead, checked after
 * it. DoDoDo is a non-hitting object that only counts its time down.
 */
using System;
using System.Linq;
using System.Drawing;
using Microsoft.DirectX;

namespace AltaZa
{
    class SakuyaSkillCharge : Attack
    {
        private STATE state;

        /// <summary>
        /// Set only by ColledAction. Success reads its position, so Success is reached only after
        /// such a collision.
        /// </summary>
        private Charctor target;

        private enum STATE
        {
            /// <summary>
            /// 待機状態
            /// </summary>
            Stay,

            /// <summary>
            /// 待機状態
            /// </summary>
            Stand,

            /// <summary>
            /// 成功状態
            /// </summary>
            Success,

            /// <summary>
            /// 死亡状態
            /// </summary>
            Dead
        }

        public SakuyaSkillCharge(String _name, int frameMax, int patternMax, int width, int height, bool _hasAnime, float speed,
            Charctor p, int _time, float range, float scale) : base(_name, frameMax, patternMax, width, height, _hasAnime, speed,
            p, _time, range, scale)
        {
            theta = 0;
            type = TYPE.None;
            _position = parent.Position;
            _rect = new Rectangle(224, 0, imageWitdh, imageHeight);
            // Starts in Stand. Nothing in this class enters Stay.
            state = STATE.Stand;
            drawPriorty = 0;
            antiAttack = false;
            antiGun = false;
        }

        public override void ColledAction(BaseCharactor b)
        {
            if (b is Attack)
            {
                Attack a = b as Attack;
                // Only attacks whose parent is still in the actors list count. A later hit in the
                // same window simply overwrites target.
                if (MainForm.actors.Contains(a.Parent))
                {
                    state = STATE.Success;
                    target = a.Parent;

                }
            }
        }

        private void Stand()
        {
            time--;
            // The stance is Dead once time passes below zero. During the last 60 updates hits are
            // off and scale shrinks by 0.9 per update, to about 0.35 after 10. The sound plays
            // exactly when time reaches 59.
            if (time < 0)
            {
                state = STATE.Dead;
            }
            else if (time < 60)
            {
                _hitflag = false;
                _scale *= 0.9f;
                if (time == 59)
                {
                    MainForm.SetOfSound("sakuyaEnd");
                }
            }
        }

        private void Success()
        {
            frameCount++;
            // Success waits until frameCount exceeds 2 before releasing the knives.
            if (frameCount > 2)
            {
                DoDoDo d = new DoDoDo(Parent.Position, parent);
                MainForm.AddReserved(d);
                MainForm.SetOfSound("sakuyaSucces");
                SakuyaSkill a;
                for (int i = 0; i < 12; i++)
                {
                    // Each knife gets a time of 10, which its Stay state counts down before
                    // launch.
                    a = new SakuyaSkill("shot1", 1, 1, 22, 32, false, 6, parent, 10, 8f, 1f);
                    a.SetBulletData(2.5f, false, false, 3, false);
                    // Knives sit 60 from the target at every 30 degrees, 12 in all. Knives where
                    // MapChip.PositionConvert gives an X of -1 are dropped, so fewer than 12 may
                    // spawn.
                    a.Position = target.Position + Poler(30 * i, 60);
                    if (MapChip.PositionConvert(a).X != -1)
                    {
                        // Direction is set toward the target after construction. SakuyaSkill's
                        // Stay rebuilds the velocity from it at launch.
                        a.Direction = (short)MyMath.PolarTheta(a.Position, target.Position);
                        a.Theta = MyMath.Rad(a.Direction);
                        childList.Add(a);
                    }
                }

                (parent as Sakuya).ChargeSkillSuccesed(target);
                // The cast above requires the parent to be a Sakuya. Setting Dead right after the
                // notice keeps Success from running twice.
                state = STATE.Dead;
            }
        }

        public override void Update()
        {
            // This check comes before the switch, so a stance interrupted in this update is
            // already Dead and cannot reach Success.
            if(parent.IsHitStop || parent.IsFall || parent.IsOutSideOperation)
            {
                Death();
            }
            switch (state)
            {
                case STATE.Stand:
                    Stand();
                    break;
                case STATE.Success:
                    Success();
                    break;
                case STATE.Dead:
                    break;
            }
            if(parent.IsDead())
            {
                Death();
            }
            c.CheckOfFloat();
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
            // Unlike the knives, this Death ends the stance at once regardless of disappearFlag.
            state = STATE.Dead;
        }

        private class DoDoDo : Attack
        {
            private STATE state;

            public DoDoDo(Vector2 pos, Charctor p)
                : base("ddd", 1, 1, 64, 64, false, 0, p, 60, 0, 0.5f)
            {
                state = STATE.Move;
                _rect = new Rectangle(0, 0, imageWitdh, imageHeight);
                type = TYPE.None;
                _hitflag = false;
                drawPriorty = 3;
                theta = 0;
            }

            public override void Update()
            {
                // Counts time down to 0 and then reports Dead on the following update.
                if (time > 0)
                {
                    time--;
                }
                else
                {
                    state = STATE.Dead;
                }
                c.CheckOfFloat();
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
                if (!disappearFlag)
                {
                    state = STATE.Dead;
                }
            }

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
        }
    }
}
