/*
 * A growing, spinning damage zone driven through Update. Ready enlarges _scale by 10% per frame up
 * to 1.2 × joule / 500 and then enables hits. Stay counts time down. End disables hits and shrinks
 * the zone until IsDead reports true. On each hit, ColledAction scales the damage data by the
 * current size and applies the effectList[0] damage effect, pointed from the centre toward the
 * target.
 */
using System.Collections.Generic;
using Microsoft.DirectX;
using System.Drawing;

namespace AltaZa
{
    class Meteo : Attack
    {
        enum STATE
        {
            Ready, Stay, End, Dead
        }
        STATE state;

        List<BaseCharactor> list;

        float joulePoint;
        public Meteo(float joule)
            : base("meny", 1, 1, 64, 64, false, 0.0f, new Charctor(), 600, 28.0f, 0.1f)
        {
            state = STATE.Ready;

            _rect = new Rectangle(64, 144, imageWitdh, imageHeight);

            type = TYPE.Special;

            _hitflag = false;

            _scale = 0.1f;

            c.Alpha = 128;

            list = new List<BaseCharactor>();

            joulePoint = joule;
        }

        void Ready()
        {
            // Example with joule 1000: the target is 2.4. Starting from 0.1, it takes 34 growth
            // frames to pass the target, and the next frame clamps to 2.4.
            if (_scale < 1.2f*(joulePoint/500f))
            {
                _scale *= 1.1f;
            }
            else
            {
                _scale = 1.2f * (joulePoint / 500f);
                state = STATE.Stay;
                _hitflag = true;
            }
        }
        void Stay()
        {   
            time--;
            if (time < 0)
            {
                state = STATE.End;
            }
        }
        void End()
        {
            _hitflag = false;

            // From 2.4 it takes 24 frames of 0.9× shrinking to drop below 0.2.
            _scale *= 0.9f; 
            
            if (_scale < 0.2f)
            {
                state = STATE.Dead;
            }
            
        }       

        public override bool IsDead()
        {
            return state == STATE.Dead;
        }

        public override void Death()
        {
            _hitflag = false;
            if (!disappearFlag)
            {
                state = STATE.Dead;
            }
        }
        public override void Update()
        {
            switch (state)
            {
                case STATE.Ready:
                    Ready();
                    break;
                case STATE.Stay:
                    Stay();
                    break;
                case STATE.End:
                    End();
                    break;
                case STATE.Dead:
                    break;
            }

            // Spins in every state, including while growing and shrinking.
            theta += 0.05f;

            c.CheckOfFloat();
            
        }

        public override void ColledAction(BaseCharactor b)
        {
            if (b is Charctor && !CheckParent(b as Charctor) && !(b as Charctor).IsUnvFlag)
            {
                // Damage grows with size: at scale 2.4 the two scaled values are 36 and 48.
                SetBulletData(15.0f * _scale, false, false, (int)(20.0f * _scale), true);
                // Runs before SetEffect so the applied effect already carries the direction from
                // the meteor's centre toward the hit actor.
                SetDamageDirection(b);
                (b as Charctor).SetEffect(effectList[0]);
                (b as Charctor).HitParent = parent;

                GameSystem.AddBlastEffect(b.Position);
            }
        }
        void SetDamageDirection(BaseCharactor b)
        {
            EffectDamage ed = (EffectDamage)effectList[0];
            ed.Direction = (int)MyMath.PolarTheta(_position, b.Position);

        }
    }
}
