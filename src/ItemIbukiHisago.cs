/*
 * A carried gourd that can be used several times. Each use calls StaminaRegulate(40) and applies a
 * weight-fix of 4. If the holder has an HP object, it also heals 5 by passing a negative damage.
 * After each use the item returns to HadParent, until the number of uses reaches a random limit.
 * Then it applies a final weight-fix of 1 and ends.
 */
using System.Collections.Generic;
using System.Drawing;
using Microsoft.DirectX;

namespace AltaZa
{
    /// <summary>
    /// 伊吹瓢
    /// </summary>
    class ItemIbukiHisago:Item
    {
        /// <summary>
        /// count holds the uses made so far; max is the number of uses allowed, fixed at
        /// construction.
        /// </summary>
        int count;
        int max;
        public ItemIbukiHisago(string name, int width, int height, Vector2 pos, bool hasAnime)
            : base(name, width, height, pos, hasAnime)
        {
            effects = new List<Effect>();
            EffectWeightFix ef = new EffectWeightFix(1);
            effects.Add(ef);
            _rect = new Rectangle(128, 271, 32, 32);

            isCarry = true;

            seName = "item";

            // Next(6, 13) excludes its upper bound, so max ends up between 6 and 12.
            max = BaseCharactor.randomCore.Next(6, 13);
            count = 0;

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

        /// <summary>
        /// HadParent here only watches IsItemUse and, unlike the other held items, does not
        /// re-apply the effect list each frame.
        /// </summary>
        private void HadParent()
        {
            if (parent.IsItemUse)
            {
                state = STATE.Play;
            }

        }

        /// <summary>
        /// 再生
        /// </summary>
        protected override void Play()
        {

            MainForm.SetOfSound("item");
            parent.StaminaRegulate(40);
            EffectWeightFix ef = new EffectWeightFix(4);
            parent.SetEffect(ef);
            // The heal is a damage of -5, shown as a -5 number at the holder's position; it is
            // skipped when the holder has no HP object.
            if (parent.HP != null)
            {
                parent.HP.SetDamage(-5);
                GameSystem.AddDamageImage(-5, parent.Position);
            }

            // Example: with max 6, uses one to five return to HadParent, while the sixth brings
            // count to 6, applies the final weight-fix of 1 and ends the item.
            count++;
            if (count >= max)
            {
                EffectWeightFix ef2 = new EffectWeightFix(1);
                parent.SetEffect(ef2);
                state = STATE.Dead;
            }
            else
                state = STATE.HadParent;

        }

        /// <summary>
        /// パラメータを解除します。
        /// </summary>
        public override void OverrideItem()
        {
            base.OverrideItem();
            // OverrideItem runs the base behaviour and then sends a -3 weight-fix to the holder.
            EffectWeightFix ef = new EffectWeightFix(-3);
            ef.SetParent(parent);
            parent.SetEffect(ef);

        }

    }
}
