/*
 * A carried keystone that weighs the holder down while held and launches a Kanameishi attack when
 * used. Update dispatches on state. HadParent re-applies the +20 weight-fix every frame and moves
 * to Play when the holder's IsItemUse is set. Play offsets the weight with -20, builds and
 * configures the attack, hands it to the holder and sets Dead. OverrideItem sends the same -20
 * offset directly to the holder after the base behaviour.
 */
using System.Collections.Generic;
using System.Drawing;
using Microsoft.DirectX;

namespace AltaZa
{
    /// <summary>
    /// かなめ石
    /// </summary>
    class ItemKanameishi:Item
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="name">アイテムの名前</param>
        /// <param name="width">アニメの横枚数</param>
        /// <param name="height">アニメの縦枚数</param>
        /// <param name="pos">画面上での座標</param>
        /// <param name="hasAnime">滑走するアニメがある場合はtrue</param>
        public ItemKanameishi(string name, int width, int height, Vector2 pos, bool hasAnime)
            : base(name, width, height, pos, hasAnime)
        {
            effects = new List<Effect>();
            // A +20 weight-fix is the only held effect, applied anew on each HadParent frame.
            EffectWeightFix ef = new EffectWeightFix(20);
            effects.Add(ef);
            _rect = new Rectangle(128, 0, 32, 32);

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
            // This -20 effect cancels the +20 held effect once the stone is used.
            EffectWeightFix ef = new EffectWeightFix(-20);
            ef.SetParent(parent);
            effects.Add(ef);
            foreach (Effect es in effects)
            {
                parent.SetEffect(ef);
            }

            MainForm.SetOfSound("shot3");
            // The Kanameishi is built with the holder and fixed values, and SetBulletData
            // configures it before it is stored in _object.
            _object = new Kanameishi("meny", 1, 1, 32, 32, true, 9, parent, 600, 16,1);
            _object.SetBulletData(10, false, false, 30,true);
            // State becomes Dead before SetAttack, so one use consumes the stone.
            state = STATE.Dead;
            parent.SetAttack(_object);
        }




        /// <summary>
        /// パラメータを解除します。
        /// </summary>
        public override void OverrideItem()
        {
            base.OverrideItem();
            // OverrideItem also cancels the +20 by sending -20 straight to the holder, outside the
            // effect list.
            EffectWeightFix ef = new EffectWeightFix(-20);
            ef.SetParent(parent);
            parent.SetEffect(ef);

        }

    }
}
