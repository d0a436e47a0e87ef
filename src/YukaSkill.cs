/*
 * YukaSkill is an object that attacks can push around. It starts moving in its direction with a
 * push taken from the speed argument, slows by one per frame, and rests; while resting it counts
 * down time to Dead. Hits from attacks that carry a damage effect relaunch it in the attacker's
 * direction, and that attacker becomes its parent. Striking an enemy character turns its remaining
 * push into damage. Leaving solid map cells makes it fall and shrink, and SetOfRelease turns it
 * into a YukaSkillCharge field at its position.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace AltaZa
{
    class YukaSkill : Attack
    {
        STATE state;
        /// <summary>
        /// Current push. It is used both as the step length each frame and as the damage passed on
        /// when it strikes a character.
        /// </summary>
        float damage;
        MapChip[,] map;
        /// <summary>
        /// Owner at creation. Release credits the field to this owner even after parent has been
        /// replaced.
        /// </summary>
        Charctor baseParent;

        public YukaSkill(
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
            MapChip[,] _map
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
            scale)
        {
            baseParent = p;
            _rect = new Rectangle(320, 208, imageWitdh, imageHeight);
            type = TYPE.Special;
            map = _map;
            // The speed argument becomes the first push. For example, 10 moves 10+9+…+1 = 55 units
            // before resting.
            damage = speed;

            state = STATE.Move;

            //描画優先度を引き上げる
            drawPriorty = 1;
        }

        public override void Update()
        {
            EffectPlay();
            // While out of operation, only effects play; no state step or map check runs.
            if (isOutSideOperation)
            {
                return;
            }

            switch (state)
            {
                case STATE.Stay:
                    Stay();
                    break;
                case STATE.Move:
                    Move();
                    break;
                case STATE.Release:
                    Release();
                    break;
                case STATE.Dead:
                    Dead();
                    break;
                case STATE.Fall:
                    Fall();
                    break;
            }

            Point PosOnMap = MapChip.PositionConvert(this);

            // PositionConvert gives X = −1 off the map. That check comes before the array lookup,
            // so the array is never indexed with −1. Falling starts off the map or on a cell
            // without Flag.
            if (state != STATE.Fall && state != STATE.Dead && (PosOnMap.X == -1 || !map[PosOnMap.X, PosOnMap.Y].Flag))
            {
                MainForm.SetOfSound("fall");
                state = STATE.Fall;
            }

            c.CheckOfFloat();
        }

        void Stay()
        {
            // time is never restored when the object is relaunched, so rests add up toward Dead.
            if (time < 0)
            {
                state = STATE.Dead;
            }
            else
            {
                --time;
            }
        }

        void Move()
        {
            if (damage <= 0)
            {
                state = STATE.Stay;
                // On stopping, parent is replaced with a new Charctor. The next attack that
                // relaunches it in Stay then sets parent to that attacker.
                parent = new Charctor();
            }
            else
            {
                _v = Poler(_direction, damage);
                _position += _v;

                damage--;
            }
        }

        public void SetOfRelease()
        {
            state = STATE.Release;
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

        void Dead()
        {
        }

        void Fall()
        {
            if (_scale > 0.1f)
            {
                // Scale shrinks by 10% each frame; from 1 it passes below 0.1 after 22 frames, and
                // the next frame sets Dead.
                _scale *= 0.9f;
            }
            else
            {
                state = STATE.Dead;
            }
        }

        public override void ColledAction(BaseCharactor b)
        {
            switch (state)
            {
                case STATE.Stay:
                    if (b is Attack)
                    {
                        // YukaSkill objects never push one another.
                        if (b is YukaSkill)
                            break;
                        Attack at = b as Attack;
                        if (at.SearchOfDamageEffect() != null)
                        {
                            // Relaunches at 80% of the hit's damage, so a 10-damage hit gives 8,
                            // which is 8+7+…+1 = 36 units of travel.
                            damage = at.SearchOfDamageEffect().Damage * 0.8f;
                            _direction = at.Direction;
                            MainForm.SetOfSound("hitLight");

                            parent = at.Parent;

                            state = STATE.Move;
                        }

                        // Destruction checks run whether or not the attack carried a damage
                        // effect. Special attacks are not checked against this one.
                        CheckIsDestraction((TYPE)at.Type);
                        if (at.Type != (int)TYPE.Special)
                        {
                            at.CheckIsDestraction(type);
                        }
                    }
                    break;
                case STATE.Move:
                    // Only attacks whose parent differs from the current parent affect it while
                    // moving. Those passing CheckParent add their damage, and the rest subtract
                    // it.
                    if (b is Attack && !(b as Attack).Parent.Equals(parent))
                    {
                        if (b is YukaSkill)
                            break;
                        Attack at = b as Attack;
                        if (at.SearchOfDamageEffect() != null)
                        {
                            if (CheckParent(at.Parent))
                            {
                                damage += at.SearchOfDamageEffect().Damage;
                            }
                            else
                            {
                                damage -= at.SearchOfDamageEffect().Damage;
                            }
                            MainForm.SetOfSound("hitLight");
                        }

                        state = STATE.Move;

                        CheckIsDestraction((TYPE)at.Type);
                        at.CheckIsDestraction(type);
                    }
                    else if (b is Charctor && !CheckParent(b as Charctor))
                    {
                        // The whole remaining push becomes damage on the character, in the travel
                        // direction, and the object stops where it is.
                        EffectDamage e = new EffectDamage(damage, 20, true, _direction);
                        (b as Charctor).SetEffect(e);
                        damage = 0;
                        state = STATE.Stay;
                    }
                    break;
            }
        }

        public override bool IsDead()
        {
            return state == STATE.Dead;
        }

        public override void Death()
        {
            // Always sets Dead, without checking disappearFlag.
            _hitflag = false;
            state = STATE.Dead;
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
                _hitflag = false;
                _scale = 0.1f;
                list = new List<BaseCharactor>();
                _position = pos;
            }

            /// <summary>
            /// Grows from 0.1 at ×1.4 per frame, overshooting to about 2.07 after nine frames, then
            /// clamps to 1.5 and starts hitting.
            /// </summary>
            void Ready()
            {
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
                // Hits until time (300 when released) runs out, then stops hitting and halves its
                // scale down to 0.1.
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
                    // toward the target.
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

        enum STATE
        {
            Stay,
            Move,
            Dead,
            Release,
            Fall
        }
    }
}
