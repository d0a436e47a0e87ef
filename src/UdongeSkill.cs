/*
 * Fires a shot that fades in and then drifts. It starts at alpha 100 with hits off and moves by _v
 * while alpha rises 10 per frame. Once alpha passes 255 it slows to speed 0.5 and starts hitting.
 * In Stay it counts time down, then fades 8 per frame, dropping hits below alpha 150 and ending
 * below 0.
 */
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX;
using System.Drawing;

namespace AltaZa
{
    internal class UdongeSkill : Attack
    {
        enum STATE
        {
            Stay,
            Move,
            Dead,
        }
        STATE state;
        public UdongeSkill(Charctor p)
            : base("shot1", 1, 1, 12, 20, false, 8, p, 30, 4, 1)
        {
            state = STATE.Move;
            _rect = new Rectangle(72, 138, imageWitdh, imageHeight);
            type = TYPE.Gun;
            _hitflag = false;
            // Starting faint means Move's 10-per-frame fade-in decides when the shot slows.
            c.Alpha = 100;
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
                    case STATE.Dead:
                        Dead();
                        break;
                }
                c.CheckOfFloat();
            }
        }

        private void Move()
        {
            c.Alpha += 10;
            _position += _v;
            if (c.Alpha > 255)
            {
                state = STATE.Stay;
                _speed = 0.5f;
                // _v is recomputed at the slower speed, so the drift keeps the same heading.
                _v = Poler(_direction, _speed);
            }

        }
        private void Stay()
        {
            // Hits are switched on at the start of every Stay frame, so the fade check below must
            // clear them again each frame once alpha is under 150.
            _hitflag = true;
            _position += _v;
            // With time 30, the counter reaches -1 after 31 drifting frames and the fade starts on
            // the next one.
            if (time < 0)
            {
                c.Alpha -= 8;
                if (c.Alpha < 0)
                {
                    state = STATE.Dead;
                }
                else if (c.Alpha < 150)
                    _hitflag = false;
            }
            else
                time--;
        }

        private void Dead()
        {
        }

        public override bool IsDead()
        {
            if (state == STATE.Dead)
                return true;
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
