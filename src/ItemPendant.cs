/*
 * A carried pendant. On its first held frame it creates a Pendant object linked to the holder and
 * to this item, and queues it. HadParent counts frames. The item becomes Dead once the Pendant
 * reports IsDead, and after 600 frames it calls Death on the Pendant. Play does nothing, and
 * OverrideItem also calls Death on the Pendant.
 */
using System.Collections.Generic;
using System.Drawing;
using Microsoft.DirectX;

namespace AltaZa
{
    /// <summary>
    /// ペンダント
    /// </summary>
    class ItemPendant:Item
    {
        private Pendant p;
        public ItemPendant(string name, int width, int height, Vector2 pos, bool hasAnime)
            : base(name, width, height, pos, hasAnime)
        {
            effects = new List<Effect>();
            _rect = new Rectangle(160, 271, 32, 32);

            isCarry = true;

            seName = "item";
            frameCount = 0;
        }

        /// <summary>
        /// 更新
        /// </summary>
        public override void Update()
        {
            switch (state)
            {
                case STATE.Stay:
                    Stay();
                    // Resetting frameCount while the item lies in Stay makes HadParent create a
                    // fresh Pendant each time the item is picked up again.
                    frameCount = 0;
                    break;

                case STATE.Play:
                    Play();
                    break;

                case STATE.HadParent:
                    HadParent();
                    break;

                case STATE.Dead:
                    break;

            }
        }

        private void HadParent()
        {
            if (frameCount == 0)
            {
                p = new Pendant(parent, this);
                MainForm.AddReserved(p);
            }
            frameCount++;

            // The IsDead check comes before the 600-frame limit, so a Pendant killed by Death
            // there ends this item on the following frame.
            if(p!=null&&p.IsDead())
            {
                state = STATE.Dead;
            }

            // Past 600 frames, Death is called on the Pendant every frame until its IsDead sets
            // this item to Dead.
            if(frameCount > 600)
            {
                p.Death();
            }
        }

        /// <summary>
        /// 再生
        /// </summary>
        protected override void Play()
        {

        }





        /// <summary>
        /// パラメータを解除します。
        /// </summary>
        public override void OverrideItem()
        {
            p.Death();
        }

    }
}
