/*
 * A non-carried item whose effect takes hold on contact. Its one effect is a super armor effect
 * built with 600. Update first calls the base Update. In HadParent or Play it then calls Play,
 * which applies the effect list to the parent and calls Destract. ColledAction handles a Charctor
 * touching the item in HadParent: it makes that character the parent, applies the effects and
 * destroys the item.
 */
using System.Collections.Generic;
using System.Drawing;
using Microsoft.DirectX;

namespace AltaZa
{
    class ItemMunenMusou:Item
    {
        public ItemMunenMusou(string name, int width, int height, Vector2 pos, bool hasAnime)
            : base(name, width, height, pos, hasAnime)
        {
            _rect = new Rectangle(160, 0, 32, 32);
            effects = new List<Effect>();
            // EffectSuperArmor(600) is the only entry in the effect list.
            EffectSuperArmor es = new EffectSuperArmor(600);
            effects.Add(es);

            isCarry = false;

            seName = "munenmusou";

        }

        /// <summary>
        /// 更新
        /// </summary>
        public override void Update()
        {
            base.Update();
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
            base.Play();

            foreach(Effect es in effects)
            {
                parent.SetEffect(es);
            }
            Destract();
        }

        /// <summary>
        /// Destract only forwards to the base method.
        /// </summary>
        protected override void Destract()
        {
            base.Destract();
        }

        public override void ColledAction(BaseCharactor b)
        {
            base.ColledAction(b);

            //プレイヤーの場合のみ
            if (b is Charctor)
            {
                // Only a Charctor contact in HadParent applies the effects; parent is overwritten
                // with that character before each SetEffect call.
                if (state == STATE.HadParent)
                {
                    Charctor c = ((Charctor)b);


                    foreach (Effect es in effects)
                    {
                        parent = c;
                        parent.SetEffect(es);
                    }
                    Destract();
                }
            }
        }

    }
}
