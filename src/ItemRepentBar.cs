/*
 * A carried rod that throws RepentBar objects while held, with a cooldown and a stamina cost, for
 * a limited number of frames. Update dispatches on state, and all the work happens in HadParent.
 * OverrideItem just sets Dead.
 */
using System.Drawing;
using Microsoft.DirectX;

namespace AltaZa
{
    /// <summary>
    /// 悔悟棒
    /// </summary>
    class ItemRepentBar:Item
    {
        private int hadTime;
        /// <summary>
        /// interval is the cooldown in frames between throws; it counts down each held frame and is
        /// set to 30 after a throw.
        /// </summary>
        private int interval;
        public ItemRepentBar(string name, int width, int height, Vector2 pos, bool hasAnime)
            : base(name, width, height, pos, hasAnime)
        {
            _rect = new Rectangle(96,240,imageWitdh,imageHeight);
            isCarry = true;

            seName = "item";

            hadTime = 0;
            theta = MyMath.Rad(36);

            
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

            // A throw needs the use input, a cooldown of zero and Stamina of at least 10; each
            // throw then calls StaminaRegulate(-20).
            if (parent.IsItemUse && interval == 0 && parent.Stamina >= 10)
            {
                if (parent is Eiki)
                {
                    // An Eiki holder throws three bars, at -45, 0 and +45 from its direction; for
                    // example, direction 90 gives 45, 90 and 135.
                    for (int i = -1; i < 2; i++)
                    {
                        RepentBar rb = new RepentBar(parent);
                        rb.Direction = (short)(parent.Direction + 45 * i);
                        MainForm.AddReserved(rb);
                    }
                }
                else
                {
                    RepentBar rb = new RepentBar(parent);
                    MainForm.AddReserved(rb);
                }
                MainForm.SetOfSound("shot1");
                interval = 30;
                parent.StaminaRegulate(-20);
            }
            // hadTime grows by one per held frame, so the rod ends on the 482nd HadParent call,
            // once hadTime exceeds 480, or earlier if the holder falls.
            if (hadTime > 480||parent.IsFall)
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
