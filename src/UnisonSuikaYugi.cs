/*
 * Drives a 1000-frame joint power-up. A spinning circle follows yugi while suika grows to triple
 * scale, after which both enter super mode and suika gets a weight effect lasting until frame
 * 1000. After that, suika shrinks back, both modes are reset and the object clears its own _flag.
 * isSuperMode stops the grow-up phase once suika has finished it.
 */
using Microsoft.DirectX;
using System.Drawing;

namespace AltaZa
{
    class UnisonSuikaYugi:BaseCharactor
    {
        private Suika suika;
        private Yugi yugi;
        private bool isSuperMode;
       
        /// <summary>
        /// 合体技:神と鬼の長話
        /// </summary>
        /// <param name="s">すいか</param>
        /// <param name="y">ゆうぎ</param>
        public UnisonSuikaYugi(Suika s, Yugi y)
        {
            suika = s;
            yugi = y;
            t = new MyTexture();
            t.name = "circle_s";
           MainForm.SearchOfTexture(ref t, "object");
            imageWitdh = imageHeight = 64;
            _rect = new Rectangle(0, 0, imageWitdh, imageHeight);
            c.Initialize();
            _scale = 1f;
            _position = yugi.Position;
            _hitflag = false;
            _flag = true;
            _drawFlag = true;
            drawPriorty = 1;
        }

        /// <summary>
        /// アップデート
        /// </summary>
        public override void Update()
        {
            frameCount++;
            _position = yugi.Position;
            theta += 0.1f;

            // Sounds mark the start and the switch to the wind-down at frame 1000.
            if (frameCount == 1)
            {
                MainForm.SetOfSound("kanakoCharge");
            }
            else if (frameCount == 1000)
            {
                MainForm.SetOfSound("warp01");
            }


            // Both helpers run every frame until suika reaches scale 3; only suika's path sets
            // isSuperMode.
            if (!isSuperMode)
            {
                if (!suika.IsFall && ! suika.IsDead())
                    SuikaSuperMode();
                if (!yugi.IsFall && !yugi.IsDead())
                    YugiSuperMode();
            }

            if (frameCount > 1000)
            {
                // Past frame 1000, suika shrinks by 0.1 per frame. suika's helper runs first, so
                // on the frame it reaches scale 1 or less, yugi's mode is reset as well.
                SuikaEndSuper();
                YugiEndSuper();
            }
            if (yugi.IsFall)
            {
                _drawFlag = false;
            }
        }

        /// <summary>
        /// すいかのスーパーモードを起動
        /// </summary>
        private void SuikaSuperMode()
        {
            if (suika.Scale < 3f)
            {
                suika.Scale += 0.02f;
                suika.HitFlag = false;
                suika.IsUnvFlag = true;
                suika.IsOutSideOperation = true;
            }
            else
            {
                suika.SetOfSuperMode();
                isSuperMode = true;
                // The effect lasts until frame 1000: from scale 1, growth at 0.02 per frame takes
                // about 100 frames, leaving roughly 900.
                EffectLendOfWeight ef = new EffectLendOfWeight(1000-frameCount, 20f);
                suika.SetEffect(ef);
            }
        }
       /// <summary>
        /// ゆうぎのスーパーモードを起動
        /// </summary>
        private void YugiSuperMode()
        {
            // Keyed on suika's scale, so yugi stays unhittable and under outside control until
            // suika reaches 3; it also adds a second 0.1 spin per frame.
            if (suika.Scale < 3f)
            {
                yugi.HitFlag = false;
                yugi.IsUnvFlag = true;
                yugi.IsOutSideOperation = true;
            }
            else
            {
                yugi.SetOfSuperMode();
            }
            theta += 0.1f;
        }
        /// <summary>
        /// すいかのスーパーモードを終了
        /// </summary>
        private void SuikaEndSuper()
        {
            if (suika.Scale > 1f)
            {
                suika.Scale -= 0.1f;
            }
            else
            {
                suika.ResetSuperMode();
                _flag = false;
            }
        }
        /// <summary>
        /// ゆうぎのスーパーモードを終了
        /// </summary>
        private void YugiEndSuper()
        {
            if (suika.Scale > 1f)
            {
                // While suika is still above scale 1, this shrinks the circle itself, not yugi.
                _scale -= 0.05f;
            }
            else
            {
                yugi.ResetSuperMode();
            }
        }
    }
}
