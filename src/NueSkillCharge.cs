/*
 * Expanding translucent aura around a character that tags the other attacks it touches. It grows
 * its scale by 10% per frame until the scale reaches 10. It then fades by lowering alpha 2 per
 * frame with collisions off, and clears _flag once alpha reaches 0. Any Attack other than a NueUFO
 * that overlaps it while hitting is on receives an EffectNueSkills bound to the parent.
 */
using System.Collections.Generic;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;

namespace AltaZa
{
    /// <summary>
    /// ヌエのスキルを目に見える化したもの
    /// </summary>
    class NueSkillCharge:BaseCharactor
    {
        private enum STATE
        {
            Stay,           //発射遅延.
            expancion,      //拡大.
            reducton,       //縮小
            Dead,           //破棄
        }
        private STATE state;
        private Charctor parent;
        /// <summary>
        /// オーラ拡散オブジェクトを生成する
        /// </summary>
        public NueSkillCharge(Charctor p ,float range, float scale)
            : base()
        {
            parent = p;
            // The position is copied once from the parent and never updated, so the aura stays
            // where it was created.
            _position = p.Position;
            t = new MyTexture();
            t.name = "meny";                //texture
            MainForm.SearchOfTexture(ref t, "object");     //テクスチャの探査

            state = STATE.expancion;
            imageWitdh = imageHeight = 32;      //image width height
            _rect = new Rectangle(416, 0, imageWitdh, imageHeight);
            c.Initialize();             //初期化
            c.Alpha = 120;

            _flag = true;               //見えないフラグ
            _drawFlag = true;           //見えるフラグ
            _hitflag = true;            //ぶつかるフラグ
            _hitRange = range;            //ヒットする範囲
            _scale = scale;
            drawPriorty = 4;
        }
        public override void Update()
        {
            // If the parent is in hit stop or outside operation, the aura skips straight to
            // fading.
            if (parent.IsHitStop || parent.IsOutSideOperation)
            {
                state = STATE.reducton;
            }
            switch (state)
            {
                case STATE.expancion:
                    expancion();
                    break;
                case STATE.reducton:
                    reducation();
                    break;
                case STATE.Dead:
                    Dead();
                    break;
            }
            c.CheckOfFloat();
        }
        private void expancion()
        {
            // From a scale of 1, growth takes 25 frames (1.1^24 ≈ 9.85 is still below 10, and
            // 1.1^25 ≈ 10.8 is not), and the next frame switches to reduction.
            if (_scale < 10)
            {
                _scale *= 1.1f;
            }
            else
            {
                state = STATE.reducton;
            }
        }
        private void reducation()
        {
            _hitflag = false;
            // From the starting alpha of 120, the fade lasts 60 frames.
            c.Alpha-=2;
            if (c.Alpha <= 0)
            {
                _flag = false;
            }
        }
        private void Stay()
        {

        }

        private void Dead()
        {
        }
        /// <summary>
        /// Death does nothing here; only the fade clears _flag.
        /// </summary>
        public override void Death()
        {
        }
        public override void ColledAction(BaseCharactor b)
        {
            // The effect list is rebuilt for each contact, so an attack that keeps touching the
            // aura is given a fresh EffectNueSkills every time.
            if ((b is Attack)&&!(b is NueUFO))
            {
                List<Effect> tmp = new List<Effect>();
                tmp.Add(new EffectNueSkills(parent));
                (b as Attack).SetEffect(tmp);
            }
        }
    }
}
