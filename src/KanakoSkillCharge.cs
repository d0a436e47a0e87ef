/*
 * Runs a charged skill anchored at the parent that copies the parent's color each update, plays a
 * charge animation, then fires paired rows of bullets until time runs out. Update counts time down
 * once per update after the state step. It ends the skill as soon as the parent is in hit stop,
 * under outside operation, dead or falling. Charge turns the parent's HitFlag off when the attack
 * begins, and Death turns it back on.
 */
using System;
using System.Drawing;
using Microsoft.DirectX;

namespace AltaZa
{
    class KanakoSkillCharge : Attack
    {
        private STATE state;

        private enum STATE
        {
            /// <summary>
            /// 停滞状態
            /// </summary>
            Stay,

            /// <summary>
            /// 溜め状態
            /// </summary>
            Charge,

            Attack,

            /// <summary>
            /// 死亡状態
            /// </summary>
            Dead
        }

        public KanakoSkillCharge(String _name, int frameMax, int patternMax, int width, int height, bool _hasAnime, float speed,
            Charctor p, int _time, float range, float scale)
            : base(_name, frameMax, patternMax, width, height, _hasAnime, speed, p, _time, range, scale)
        {
            // Anchored at the parent's position at creation. Nothing later moves it.
            _position = parent.Position;
            theta = 0;
            _rect = new Rectangle(0, 0, imageWitdh, imageHeight);
            state = STATE.Charge;
            type = TYPE.None;
            _hitflag = false;
            drawPriorty = 2;
        }

        public override void Update()
        {
            c.Red = parent.c.Red;
            c.Blue = parent.c.Blue;
            c.Green = parent.c.Green;
            switch (state)
            {
                case STATE.Stay:
                    break;
                case STATE.Charge:
                    Charge();
                    break;
                case STATE.Attack:
                    Attack();
                    break;
                case STATE.Dead:
                    break;
            }
            time--;
            // These parent checks run every update after the state step, so an interrupted charge
            // ends in the same update.
            if (parent.IsHitStop || parent.IsOutSideOperation || parent.IsDead())
            {
                Death();
            }
            else if (parent.IsFall)
            {
                Death();
                // When the parent falls, the skill ends and the parent's DrawFlag is set back to
                // true.
                parent.DrawFlag = true;
            }
            c.CheckOfFloat();
        }

        private void Charge()
        {
            // Thresholds on time: from 239 down to 180 the animation advances on every multiple of
            // 6 (234 through 180, ten steps, capped by animationFrameMax). Below 180 the attack
            // starts.
            if (time < 180)
            {
                state = STATE.Attack;
                parent.HitFlag = false;
                c.Alpha = 128;
            }
            else if (time < 240)
            {
                if (time % 6 == 0 && animationFrame < animationFrameMax)
                {
                    // animationFrame is used and then incremented, so each step moves one cell
                    // along the row chosen by animationPattern.
                    _rect = new Rectangle(Width * animationFrame++, Height * animationPattern, imageWitdh, imageHeight);
                }
            }
        }

        private void Attack()
        {
            if (time <= 0)
            {
                parent.DrawFlag = true;
                state = STATE.Dead;
            }
            else if (time % 8 == 0)
            {
                MainForm.SetOfSound("shot1");
                NormalBullet a;
                short startDirection = (short)randomCore.Next(0, 360);
                short direc;
                Rectangle rb;
                Vector2 v;
                for (short i = 0; i < 2; i++)
                {
                    rb = new Rectangle(randomCore.Next(0, 8) * 16, 224, 16, 18);
                    // The second row points 180 degrees from the first.
                    direc = (short)(startDirection + 180 * i);
                    // Each row starts 10 ahead and 40 to the side. The side step of 15 is added
                    // before every bullet, so the four bullets sit at side offsets of -25, -10, 5
                    // and 20.
                    v = this._position + Poler(direc, 10) + Poler(direc + 90, -40);
                    for (int j = 0; j < 4; j++)
                    {
                        v += Poler(direc + 90, 15);
                        a = new NormalBullet("shot1", rb, parent, v, 3, 8f, 1, direc, 0);
                        a.SetBulletData(25f, false, false, 40, true);
                        childList.Add(a);
                    }
                }
            }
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
            state = STATE.Dead;
            // Restores the parent's HitFlag that Charge cleared when the attack began.
            parent.HitFlag = true;
        }

        public override void Draw()
        {
            if (t.texture != null && !t.texture.Disposed && _drawFlag)
            {
                // The rotation origin is half the image width across and 56 down, so theta turns
                // the sprite around that point rather than its centre.
                MainForm._sprite.Draw2D(t.texture, _rect, new SizeF(imageWitdh * _scale, imageHeight * _scale), new PointF(imageWitdh/2.0f, 56),
                    theta, new PointF(_position.X, _position.Y), 
                    Color.FromArgb(c.Alpha, c.Red, c.Green, c.Blue));
            }
        }
    }
}
