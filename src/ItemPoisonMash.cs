/*
 * A carried item that, when used, fires a PoisonMash and ends. Update dispatches on state.
 * HadParent re-applies a +1 weight-fix to the holder every frame and moves to Play when the
 * holder's IsItemUse is set. Play applies a -1 weight-fix, plays the "shot1" sound, and queues a
 * configured PoisonMash. It then sets Dead. OverrideItem runs the base behaviour and sends the -1
 * offset directly to the holder.
 */
using System.Collections.Generic;
using System.Drawing;
using Microsoft.DirectX;

namespace AltaZa
{
    /// <summary>
    /// においすりつぶし
    /// </summary>
    class ItemPoisonMash:Item
    {
        public ItemPoisonMash(string name, int width, int height, Vector2 pos, bool hasAnime)
            : base(name, width, height, pos, hasAnime)
        {
            effects = new List<Effect>();
            // The +1 weight-fix is the held effect; Play and OverrideItem each offset it with -1.
            EffectWeightFix ef = new EffectWeightFix(1);
            effects.Add(ef);
            _rect = new Rectangle(368,416,32,32);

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
            // The -1 effect is bound to the holder and added to the list before it is applied.
            EffectWeightFix ef = new EffectWeightFix(-1);
            ef.SetParent(parent);
            effects.Add(ef);
            foreach (Effect es in effects)
            {
                parent.SetEffect(ef);
            }

            MainForm.SetOfSound("shot1");

            // The PoisonMash is built from the holder and given its bullet data before it is
            // queued through AddReserved.
            PoisonMash pm = new PoisonMash(parent);
            pm.SetBulletData(10,true,true,45,false);
            MainForm.AddReserved(pm);
            state = STATE.Dead;
        }




        /// <summary>
        /// パラメータを解除します。
        /// </summary>
        public override void OverrideItem()
        {
            base.OverrideItem();
            EffectWeightFix ef = new EffectWeightFix(-1);
            ef.SetParent(parent);
            // The -1 goes straight to the holder here and is not stored in the effect list.
            parent.SetEffect(ef);

        }

    }
}
