/*
 * Seed is a small character that starts with a damage effect of 10 in its owner's facing
 * direction. It slides, losing one unit of speed per frame, and then rests. While resting it
 * counts down 600 frames to Dead. SetOfRelease replaces it with a YukaSkillCharge field at its
 * position, credited to the original owner. The nested field grows in, hits for its lifetime, then
 * shrinks and dies.
 */
using System.Collections.Generic;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace AltaZa
{
    class Seed : Charctor
    {
        /// <summary>
        /// The owner given at creation, to whom the released field is credited.
        /// </summary>
        Charctor baseParent;
        int time = 0;

        public Seed(string charaName, Vector2 firstPosition, MapChip[,] mc, Charctor c)
            : base(charaName, firstPosition, mc)
        {
            power = 10;
            defenceCoefficient = 0.9f;
            weight = 40;
            chargeSpeed = 1;
            recoverSpeed = 0.2f;
            _speed = 3;
            pStamina = 10;

            time = 600;
            hitParent = c;
            // Applied straight away through SetDamaged, in the owner's facing direction.
            EffectDamage ef = new EffectDamage(10, 0, true, c.Direction);
            SetDamaged(ef);
            baseParent = c;

            imageWitdh = imageHeight = 32;

            _rect = new Rectangle(320, 208, imageWitdh, imageHeight);

            t.name = "meny";

            MainForm.SearchOfTexture(ref t, "object");
        }

        protected override void Stay()
        {
            --time;
            if (time < 0)
            {
                state = STATE.Dead;
            }
        }

        /// <summary>
        /// Hit stop is skipped: the state goes straight to Damaged and takes a step in the same
        /// frame.
        /// </summary>
        protected override void HitStop()
        {
            state = STATE.Damaged;
            Damaged();
        }

        protected override void Damaged()
        {
            // Each frame it moves damage units along damageDirection, then lowers damage by 1. A
            // damage of 10 moves 10+9+…+1 = 55 units over 10 frames, then the state returns to
            // Stay.
            if (damage < 1)
            {
                state = STATE.Stay;
            }
            else
            {
                _v = Poler(damageDirection, damage);
                _position += _v;
                --damage;
            }
        }

        public override void SetDamaged(EffectDamage e)
        {
            // A hit while sliding first takes its damage off what is left. If that drops below
            // zero, the slide is zeroed and the hit goes no further; otherwise the base handling
            // follows.
            if (state == STATE.Damaged)
            {
                damage -= e.Damage;
                if (damage < 0)
                {
                    damage = 0;
                    return;
                }
            }
            base.SetDamaged(e);
        }

        public override void Update()
        {
            // Pending effects are used up here. Each EffectDamage goes through SetDamaged, and any
            // other effect is cleared without being applied.
            if (effects.Count > 0)
            {
                foreach (Effect e in effects)
                {
                    if (e is EffectDamage)
                    {
                        SetDamaged(e as EffectDamage);
                    }
                }
                effects.Clear();
            }

            switch (state)
            {
                case STATE.Stay:
                    Stay();
                    break;
                case STATE.Fall:
                    Fall();
                    break;
                case STATE.Damaged:
                    Damaged();
                    break;
                case STATE.HitStop:
                    HitStop();
                    break;
            }

            c.CheckOfFloat();
            // IsUnvFlag is cleared every frame.
            IsUnvFlag = false;
        }

        public void SetOfRelease()
        {
            Release();
        }

        void Release()
        {
            YukaSkillCharge ysc = new YukaSkillCharge(
                "meny",
                1,
                1,
                48,
                48,
                false,
                0,
                baseParent,
                300,
                15,
                1,
                _position
                );
            MainForm.AddReserved(ysc);
            state = STATE.Dead;
        }

        public override void ColledAction(BaseCharactor b)
        {
            // Items are ignored, and everything else goes to Charctor's handling.
            if (b is Item)
            {
            }
            else
                base.ColledAction(b);
        }

        class YukaSkillCharge : Attack
        {
            STATE state;

            List<BaseCharactor> list;

            public YukaSkillCharge(
             string _name,
             int frameMax,
             int patternMax,
             int width,
             int height,
             bool _hasAnime,
             float speed,
             Charctor p,
             int _time,
             float range,
             float scale,
             Vector2 pos
             )
                : base(
                _name,
                frameMax,
                patternMax,
                width,
                height,
                _hasAnime,
                speed,
                p,
                _time,
                range,
                scale
                )
            {
                state = STATE.Ready;
                _rect = new Rectangle(144, 32, imageWitdh, imageHeight);
                type = TYPE.Gun;
                // Cannot hit until Ready has finished growing.
                _hitflag = false;
                _scale = 0.1f;
                list = new List<BaseCharactor>();
                _position = pos;
            }

            void Ready()
            {
                // Starting at 0.1 and multiplying by 1.4, the scale passes 1.5 after nine frames
                // (0.1·1.4^9 ≈ 2.07). On the next frame it is clamped to 1.5 and Play begins.
                if (_scale < 1.5f)
                {
                    _scale *= 1.4f;
                }
                else
                {
                    _scale = 1.5f;
                    state = STATE.Play;
                    _hitflag = true;
                }
            }

            void Play()
            {
                // Counts time (300 when released) down to 0, then stops hitting and starts
                // shrinking.
                if (time > 0)
                    --time;
                else
                {
                    state = STATE.End;
                    _hitflag = false;
                }
            }

            void End()
            {
                // Halving from 1.5 drops below 0.1 after four steps (0.094), and one more frame
                // sets Dead.
                if (_scale > 0.1f)
                {
                    _scale *= 0.5f;
                }
                else
                {
                    _scale = 0.1f;
                    state = STATE.Dead;
                }
            }

            public override bool IsDead()
            {
                return state == STATE.Dead;
            }

            /// <summary>
            /// Does not call base.Death; it only stops hits and sets Dead.
            /// </summary>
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
                    case STATE.Play:
                        Play();
                        break;
                    case STATE.End:
                        End();
                        break;
                    case STATE.Dead:
                        break;
                }

                theta += 0.05f;
                c.CheckOfFloat();
            }

            public override void ColledAction(BaseCharactor b)
            {
                if (b is Charctor && !CheckParent(b as Charctor) &&
                    !(b as Charctor).IsUnvFlag)
                {

                    // Uses a fixed base damage of 30, with knockback aimed from the field's centre
                    // out toward the target.
                    SetBulletData(30, false, false, 40, true);
                    SetDamageDirection(b);
                    (b as Charctor).SetEffect(effectList[0]);
                    (b as Charctor).HitParent = parent;

                }
            }

            void SetDamageDirection(BaseCharactor b)
            {
                EffectDamage e = effectList[0] as EffectDamage;
                e.Direction = (int)MyMath.PolarTheta(
                    _position,
                    b.Position);
            }

            enum STATE
            {
                Ready,
                Play,
                End,
                Dead
            }
        }
    }
}
