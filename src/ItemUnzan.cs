/*
 * A carried item that, while held, summons an Unzan companion and fires NormalBullet shots on use,
 * with a cooldown and a stamina cost, for a limited number of frames. Update dispatches on state,
 * and the work happens in HadParent. OverrideItem just sets Dead.
 */
using System.Drawing;
using Microsoft.DirectX;

namespace AltaZa
{
    /// <summary>
    /// 雲山
    /// </summary>
    class ItemUnzan:Item
    {
        private int hadTime;
        private int interval;
        public ItemUnzan(string name, int width, int height, Vector2 pos, bool hasAnime)
            : base(name, width, height, pos, hasAnime)
        {
            _rect = new Rectangle(0, 0, 32, 32);
            isCarry = true;

            seName = "item";

            _v = Poler(10, 30);
            hadTime = 0;

            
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
            if (interval > 0) interval--;
            // The Unzan, tied to the holder and this item, is queued only on the first held frame,
            // while hadTime is still 0.
            if (hadTime == 0)
            {
                Unzan u = new Unzan(parent, this);
                MainForm.AddReserved(u);
            }

            // Firing needs the use input, a cooldown of zero and at least 20 stamina; it then
            // takes 20 stamina and starts a 30-frame cooldown.
            if (parent.IsItemUse && interval == 0 && parent.Stamina >= 20)
            {
                // dr selects the sprite column: 32 when the holder's direction is below 179,
                // otherwise 0.
                int dr = parent.Direction < 179 ? 32 : 0;
                NormalBullet nb = new NormalBullet("unzan", new Rectangle(dr, 32, 32, 32), parent, parent.Position, 5, 15, 2, parent.Direction, 0);
                if (dr == 32)
                {
                    // For the 32 column, Theta is turned by 180 degrees; for example, direction 90
                    // gives the radian value of 270.
                    nb.Theta = MyMath.Rad(parent.Direction + 180);
                }
                nb.SetBulletData(20, false, false, 40, true);
                MainForm.AddReserved(nb);
                interval = 30;
                MainForm.SetOfSound("lety");
                parent.StaminaRegulate(-20);
            }
            // The item ends on the 482nd HadParent call, once hadTime exceeds 480, or earlier if
            // the holder falls or dies.
            if (hadTime > 480||parent.IsFall||parent.IsDead())
                state = STATE.Dead;
            else
                hadTime++;

            
        }


        /// <summary>
        /// パラメータを解除します。
        /// </summary>
        public override void OverrideItem()
        {
            state = STATE.Dead;
        }
    }
}
