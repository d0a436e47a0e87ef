/*
 * A carried spear item. While held, it applies a +3 weight-fix effect to the holder every frame.
 * When used, it hands a SpearTheGungnir attack to the holder and ends. HadParent moves to Play
 * once the holder's IsItemUse is set, and Play runs once, ending in Dead. OverrideItem runs the
 * base behaviour and then sends a -3 weight-fix straight to the holder, balancing the +3.
 */
using System.Collections.Generic;
using System.Drawing;
using Microsoft.DirectX;

namespace AltaZa
{
    class ItemGungnir:Item
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="name">アイテムの名前</param>
        /// <param name="width">アニメの横枚数</param>
        /// <param name="height">アニメの縦枚数</param>
        /// <param name="pos">画面上での座標</param>
        /// <param name="hasAnime">滑走するアニメがある場合はtrue</param>
        public ItemGungnir(string name, int width, int height, Vector2 pos, bool hasAnime)
            : base(name, width, height, pos, hasAnime)
        {
            // The list starts with a single +3 weight-fix effect, which HadParent re-applies every
            // held frame.
            effects = new List<Effect>();
            EffectWeightFix ef = new EffectWeightFix(3);
            effects.Add(ef);
            // The sprite is a fixed 32 by 32 cell at (224, 271).
            _rect = new Rectangle(224, 271, 32, 32);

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
            if(parent.IsItemUse)
            {
                state = STATE.Play;
            }
            if(effects.Count >0)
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
            // This -3 effect is the counterpart of the +3 set up in the constructor.
            EffectWeightFix ef = new EffectWeightFix(-3);
            ef.SetParent(parent);
            effects.Add(ef);
            foreach (Effect es in effects)
            {
                parent.SetEffect(ef);
            }


            MainForm.SetOfSound("shot3");
            // The spear is kept in the inherited _object field and given to the holder through
            // SetAttack after state is already Dead, so this Play runs only once.
            _object = new SpearTheGungnir("meny", 1,1, 28, 42, true, 15, parent, 0, 0,1);
            state = STATE.Dead;
            parent.SetAttack(_object);
        }





        /// <summary>
        /// パラメータを解除します。
        /// </summary>
        public override void OverrideItem()
        {
            // OverrideItem sends its -3 directly to the holder and does not add it to the effect
            // list.
            base.OverrideItem();
            EffectWeightFix ef = new EffectWeightFix(-3);
            ef.SetParent(parent);
            parent.SetEffect(ef);

        }

    }
}
