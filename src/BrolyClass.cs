/*
 * Defines a heavy, slow character whose stats are fixed in the constructor, whose animation steps
 * only every 20 frames, and which drops any hit under 20 damage before it reaches the base class.
 */
using System.Drawing;
using Microsoft.DirectX;

namespace AltaZa
{
    class ブロリー : Charctor
    {
        public ブロリー(string charaName, Vector2 firstPosition, MapChip[,] mc)
            : base(charaName, firstPosition, mc)
        {
            //各パラメータを記述
            power = 30f;
            defenceCoefficient = 0.4f;
            weight = 40f;
            chargeSpeed = 3f;
            recoverSpeed = 0.4f;
            _speed = 1f;
            pStamina = 10;

            //出典を記述
            fromTitle = FROMTITLE.DB;

            imageWitdh = 32;
            imageHeight = 64;
            _hitRange = 20;

            this._rect = new Rectangle(0, 0, imageWitdh, imageHeight);
        }

        protected override void CountFrameUpdate()
        {
            frameCount++;
            // Advances one animation frame per 20 frames and wraps to 0 at animationFrameMax; e.g.
            // frameCount 40 is a step.
            if (frameCount % 20 == 0)
            {
                animationFrame++;
                if (animationFrame >= animationFrameMax)
                {
                    animationFrame = 0;
                }
            }
        }

        /// <summary>
        /// A hit of 18 is discarded whole; 20 and above take the normal damage path.
        /// </summary>
        public override void SetDamaged(EffectDamage e)
        {
            // だめだめ
            if (e.Damage < 20)                
            {
            }            
            else            
                base.SetDamaged(e);
        }
    }
}
