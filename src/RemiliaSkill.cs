using System.Drawing;

namespace AltaZa
{
    /// <summary>
    /// Bat-form skill: a single bat flies straight ahead and ends after _time frames or on the
    /// first hit.
    /// </summary>
    class RemiliaSkill : Attack
    {
        public RemiliaSkill(Charctor p, int _time)
            : base("meny", 2, 1, 32, 16, true, 8f, p, _time, 6f, 1f)
        {
            _rect = new Rectangle(64, 352, imageWitdh, imageHeight);
            type = TYPE.Gun;
            theta = 0;
        }

        public override void Update()
        {
            if (!disappearFlag)
            {
                EffectPlay();

                if (isOutSideOperation)
                    return;

                // 羽ばたき
                if (frameCount % 5 == 0)
                {
                    animationFrame++;
                    if (animationFrame >= animationFrameMax)
                    {
                        animationFrame = 0;
                    }

                    _rect.X = 64 + imageWitdh * animationFrame;
                }
            }
            // 移動と寿命は基底クラスで処理する
            base.Update();
        }
    }
}
