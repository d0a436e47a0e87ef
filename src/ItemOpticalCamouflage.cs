/*
 * A camouflage item that fades its holder out and ends on any of several conditions or when its
 * timer runs out. From HadParent or Play, each Update calls Play, which counts time down from 600.
 * Both the ending path and OverrideItem reset the holder's alpha to 255.
 */
using System.Drawing;
using Microsoft.DirectX;

namespace AltaZa
{
    class ItemOpticalCamouflage : Item 
    {
        int time;
        public ItemOpticalCamouflage(string name, int width, int height, Vector2 pos, bool hasAnime)
            : base(name, width, height, pos, hasAnime)
        {
            _rect = new Rectangle(400,416,32,32);

            isCarry = true;

            seName = "item";

            time = 600;

        }

        /// <summary>
        /// 更新
        /// </summary>
        public override void Update()
        {
            switch (state)
            {
                case STATE.HadParent:
                    Play();
                    break;

                case STATE.Play:
                    Play();
                    break;

                case STATE.Stay:
                    break;

                case STATE.Dead:
                    break;

            }
        }

        protected override void Play()
        {
            time--;

            if (parent.Controll)
            {
                // While Controll is set, alpha drops by 4 per frame and stops once it is 4 or
                // less; from 255 it reaches 3 after 63 frames.
                if (parent.c.Alpha > 4)
                {
                    parent.c.Alpha -= 4;
                }
            }
            else
            {
                parent.c.Alpha = 255;
            }

            // Hit stop, damage, falling, death or a negative timer ends the effect; starting at
            // 600, the timer goes below zero on the 601st Play call.
            if(parent.IsHitStop||parent.IsDamaged||parent.IsFall||parent.IsDead()||time< 0)
            {
                state = STATE.Dead;
                parent.c.Alpha = 255;
            }
        }

        /// <summary>
        /// パラメータを解除します。
        /// </summary>
        public override void OverrideItem()
        {
            parent.c.Alpha = 255;
        }

    }
}
