/*
 * A pickup whose only effect is a weight change of -5. The effect reaches a character in one of
 * two ways: when a parent is set, Play applies it and destroys the item; on contact with a
 * character that has a Parent, ColledAction makes that character the parent, applies the effect
 * and destroys the item.
 */
using System.Collections.Generic;
using Microsoft.DirectX;

namespace AltaZa
{
    /// <summary>
    /// ItemDietのクラス
    /// </summary>
    class ItemDiet : Item
    {

        public ItemDiet(string name, int width, int height, Vector2 pos, bool hasAnime)
            : base(name, width, height, pos,hasAnime)
        {
            _rect = new System.Drawing.Rectangle(192, 0, 32, 32);
            // Replaces the list built by the base constructor with a new one holding only this
            // item's effect.
            this.effects = new List<Effect>();
            EffectWeightFix e0 = new EffectWeightFix(-5);

            effects.Add(e0);
            isCarry = false;
            seName = "item";
        }

        public override void Update()
        {
            // With a parent set, base.Update already runs Play, whose Destract leaves the state
            // Dead and the parent null. This switch then finds only Dead, so the effect is not
            // applied a second time.
            base.Update();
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
            // The base call has just set HadParent when b has a Parent, so this branch acts on the
            // same collision.
            if (b is Charctor && state == STATE.HadParent)
            {
                Charctor ch = (Charctor)b;

                foreach (Effect e in this.effects)
                {
                    // The same character is assigned on every pass, so it ends up as the parent
                    // and receives each effect once.
                    parent = ch;
                    parent.SetEffect(e);
                }

                this.Destract();
            }

        }

    }
}
