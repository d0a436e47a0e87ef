/*
 * A pickup holding two effects, a weight change of 5 and a stamina change of 50. On contact with a
 * character that has a Parent, ColledAction applies both effects, heals through HP, shows the
 * number and destroys the item. Play also hands the effects to a set parent, but without the heal.
 */
using System.Collections.Generic;
using Microsoft.DirectX;

namespace AltaZa
{
    /// <summary>
    /// ItemMeatのクラス
    /// </summary>
    class ItemMeat : Item
    {

        public ItemMeat(string name, int width, int height, Vector2 pos, bool hasAnime)
            : base(name, width, height, pos, hasAnime)
        {
            // Replaces the base constructor's list, so only these two effects are carried.
            this.effects = new List<Effect>();
            EffectWeightFix e0 = new EffectWeightFix(5);
            EffectStaminaFix e1 = new EffectStaminaFix(50);
            effects.Add(e0);
            effects.Add(e1);
            isCarry = false;
            seName = "item";
        }

        /// <summary>
        /// base.Update is not called, so the base Stay timer, blinking and expiry never run for
        /// this item. Setting a parent alone does not start Play here either.
        /// </summary>
        public override void Update()
        {
            switch (state)
            {
                case (STATE.HadParent):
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

        /// <summary>
        /// Reached only from the HadParent or Play states; it applies the effects to parent and
        /// destroys the item, with no heal on this path.
        /// </summary>
        protected override void Play()
        {
            base.Play();
            foreach (Effect e in this.effects)
                this.parent.SetEffect(e);
            this.Destract();
        }

        protected override void Destract()
        {
            base.Destract();

        }

        public override void ColledAction(BaseCharactor b)
        {
            base.ColledAction(b);
            if (b is Charctor && state == STATE.HadParent)
            {
                Charctor ch = (Charctor)b;
                
                foreach (Effect e in this.effects)
                {
                   
                    
                    parent = ch;
                    parent.SetEffect(e);
                }

                // Skipped when the character has no HP. SetDamage receives -10 and a matching -10
                // figure is shown at the character's position.
                if (ch.HP != null)
                {
                    ch.HP.SetDamage(-10);
                    GameSystem.AddDamageImage(-10, ch.Position);
                }
                
                
                this.Destract();
            }


        }

    }
}
