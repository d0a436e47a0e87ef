/*
 * Drives a charged gun-type shot that freezes the character it hits. It spends one Update in Stay
 * turning direction and speed into a fixed velocity, then moves in a straight line. ColledAction
 * applies the 300-frame EffectCharaFreeze to a non-parent character that is not flagged IsUnvFlag.
 * On a box it dies with a blast effect, and on an attack it defers to CheckIsDestraction. Death
 * and the disappearFlag path in Update both end in the Dead state that IsDead reports.
 */
using System;
using System.Drawing;
using Microsoft.DirectX;

namespace AltaZa
{
    class ChirnoSkillCharge : Attack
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

        public ChirnoSkillCharge(String _name, int frameMax, int patternMax, int width, int height, bool _hasAnime, float speed,
            Charctor p, int _time, float range, float scale)
            : base(_name, frameMax, patternMax, width, height, _hasAnime, speed, p, _time, range, scale)
        {
            antiAttack = false;
            antiGun = false;
            type = TYPE.Gun;
            EffectCharaFreeze e = new EffectCharaFreeze(300);
            effectList.Add(e);
            _rect = new Rectangle(0, 0, 12, 56);
            state = STATE.Stay;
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
                }
                c.CheckOfFloat();
            }
        }

        private void Stay()
        {
            // The velocity is computed only here, so direction or speed changes made after the
            // first Update do not steer the shot.
            _v = Poler(_direction, _speed);
            state = STATE.Move;
        }

        public override void Death()
        {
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

        private void Move()
        {
            _position += _v;
        }

        public override void ColledAction(BaseCharactor b)
        {
            if (b is Charctor)
            {
                Charctor c = (b as Charctor);
                // The shot dies on any non-parent character, including one whose IsUnvFlag keeps
                // the freeze from being applied.
                if (!CheckParent(c))
                {
                    if (!c.IsUnvFlag)
                    {
                        foreach (Effect e in effectList)
                        {
                            c.SetEffect(e);
                        }
                    }
                    Death();
                }
            }
            else if (b is Box)
            {
                Death();
                GameSystem.AddBlastEffect(_position);
                state = STATE.Dead;
            }
            else if (b is Attack)
            {
                Attack a = b as Attack;
                // For an attack where CheckParent on its parent holds, the outcome is decided by
                // CheckIsDestraction using that attack's type.
                if (CheckParent(a.Parent))
                {
                    CheckIsDestraction((TYPE)a.Type);
                }
            }
        }
    }
}
