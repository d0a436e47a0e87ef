/*
 * A bullet flies straight at full speed for a given number of frames, then creeps at speed 0.1 for
 * 20 more frames. It then bursts into five Cherry sprites and marks itself dead. Its sprite column
 * in the sheet is chosen by the color index, and its rotation faces its heading.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.AudioVideoPlayback;

namespace AltaZa
{
    class YuyukoSkill : Attack
    {
        private enum STATE
        {
            Stay,Move,Dead,FadeOut,
        }
        private STATE state;

        public YuyukoSkill(Charctor p,short dir,int _time,int color)
            : base("meny", 1, 1, 32,32, false, 6f, p, _time, 10.0f, 1.0f)
        {
            state = STATE.Move;
            _rect = new System.Drawing.Rectangle(32 * color,416,imageWitdh,imageHeight);
            type = TYPE.Gun;
            _direction = dir;
            _v = Poler(_direction, _speed);
            theta = MyMath.Rad(_direction);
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
                    return;

                switch (state)
                {
                    case STATE.Move:
                        Move();
                        break;
                    case STATE.Dead:
                        Dead();
                        break;
                    case STATE.FadeOut:
                        FadeOut();
                        break;
                }

                c.CheckOfFloat();
            }
        }

        private void Move()
        {
            // Position also advances on the frame that switches state; with time 7 the bullet
            // moves for eight frames at full speed.
            _position += _v;
            if (time > 0)
            {
                time--;
            }
            else
            {
                state = STATE.FadeOut;
                _speed = 0.1f;
                _v = Poler(_direction, _speed);
                // FadeOut gets its own countdown: it decrements for 20 frames and spawns the burst
                // on the 21st.
                time = 20;
            }
        }

        private void FadeOut()
        {
            _position += _v;
            if (time > 0)
            {
                time--;
            }
            else
            {
                for (int i = 0; i < 5; i++)
                {
                    // Cherry headings are i*75 plus -15..14 degrees (roughly 0, 75, 150, 225 and
                    // 300), each with 30..39 frames of life.
                    Cherry sc = new Cherry(_position, (short)(i * 75 + randomCore.Next(-15, 15)), randomCore.Next(30, 40));
                    MainForm.AddReserved(sc);
                }

                state = STATE.Dead;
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
            base.Death();
            if (!disappearFlag)
                state = STATE.Dead;
        }
    }
}
