using System.Drawing;

namespace AltaZa
{
    /// <summary>
    /// Bat-form charge shot: one large slow bullet that flies straight for its lifetime and ends
    /// on the first hit.
    /// </summary>
    class RemiliaChargeAttack : Attack
    {
        public RemiliaChargeAttack(Charctor p)
            : base("shot1", 1, 1, 64, 64, false, 5f, p, 120, 16f, 1f)
        {
            _rect = new Rectangle(320, 0, imageWitdh, imageHeight);
            type = TYPE.Gun;
        }

        public override void Update()
        {
            if (!disappearFlag)
            {
                EffectPlay();

                if (isOutSideOperation)
                    return;
            }
            // 移動と寿命は基底クラスで処理する
            base.Update();
        }
    }
}
