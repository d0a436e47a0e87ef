/*
 * A carried coin item that, once its holder uses it, spawns a Coin object and then ends. Update
 * dispatches on the inherited state. Stay defers to the inherited Stay method. HadParent keeps
 * re-applying the effect list to the holder each frame and switches to Play when the holder's
 * IsItemUse is set. Play runs once and sets Dead, after which Update does nothing.
 */
using System.Drawing;
using Microsoft.DirectX;

namespace AltaZa
{
    class ItemCoin : Item
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="name"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="pos"></param>
        /// <param name="hasAnime"></param>
        public ItemCoin(string name, int width, int height, Vector2 pos, bool hasAnime)
            : base(name, width, height, pos, hasAnime)
        {
            // The sprite rectangle starts at (192, 350) and takes its size from the inherited
            // imageWitdh and imageHeight fields.
            _rect = new Rectangle(192, 350, imageWitdh, imageHeight);

            isCarry = true;

            seName = "item";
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
            // The switch to Play happens here, but the effect list is still re-applied in this
            // same frame; Play itself runs on the next Update.
            if (parent.IsItemUse)
            {
                state = STATE.Play;
            }
            if (effects.Count > 0)
            {
                foreach (Effect ef in effects)
                {
                    parent.SetEffect(ef);
                }
            }
        }

        /// <summary>
        /// 再生
        /// </summary>
        protected override void Play()
        {
            // The -1 weight-fix effect is bound to the holder and added to the list before it is
            // applied.
            EffectWeightFix ef = new EffectWeightFix(-1);
            ef.SetParent(parent);
            effects.Add(ef);
            foreach (Effect es in effects)
            {
                parent.SetEffect(ef);
            }

            MainForm.SetOfSound("shot1");
            // The Coin is built from the holder and 5 and queued through AddReserved; setting Dead
            // keeps Play from running again.
            Coin c = new Coin(parent, 5);
            MainForm.AddReserved(c);
            state = STATE.Dead;
            
        }
    }
}
