/*
 * A stationary shock-wave animation steps through its frames every 4 updates and cannot hit during
 * its first two frames. After that it applies its damage data and effect to any other character it
 * touches. It marks itself dead after its last frame.
 */
using Microsoft.DirectX;

namespace AltaZa
{
    class ShockWave : Attack
    {
        private enum STATE
        {
            Stay, Move, Dead,
        }
        private STATE state;
        private float damage;

        public ShockWave(Charctor p,Vector2 pos, float _damage)
            : base("sanaebomb", 6, 1, 32, 32, true, 0f,p, 0, 10.0f, 1.0f)
        {
            _rect = new System.Drawing.Rectangle(0, 0, imageWitdh, imageHeight);
            _position = pos;
            type = TYPE.Gun;
            damage = _damage;
        }

        public override void Update()
        {
            frameCount++;
            if (frameCount % 4 == 0)
            {
                animationFrame++;
                if (!(animationFrame < animationFrameMax))
                {
                    state = STATE.Dead;
                }
                _rect.X = imageWitdh * animationFrame;
            }

            // Hitting starts at animation frame 2, which is reached on the eighth update.
            _hitflag = (animationFrame < 2) ? false : true;
        }

        public override void ColledAction(BaseCharactor b)
        {
            if (b is Charctor)
            {
                if (!CheckParent(b as Charctor) && !(b as Charctor).IsUnvFlag)
                {
                    SetBulletData(damage, false, false, 20, true);
                    SetDamageDirection(b);
                    (b as Charctor).SetEffect(effectList[0]);
                    (b as Charctor).HitParent = parent;
                }
            }
        }

        private void SetDamageDirection(BaseCharactor b)
        {
            // Assumes effectList is non-empty and that its first entry is an EffectDamage. Its
            // direction is set to the angle from the wave's center to the struck character.
            EffectDamage edam = (EffectDamage)effectList[0];
            edam.Direction = (int)MyMath.PolarTheta(_position, b.Position);
        }

        public override bool IsDead()
        {
            if (state == STATE.Dead)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// While disappearFlag is set, the state is left alone; the end of the animation in Update
        /// still sets Dead.
        /// </summary>
        public override void Death()
        {
            base.Death();
            if (!disappearFlag)
                state = STATE.Dead;
        }
    }
}
