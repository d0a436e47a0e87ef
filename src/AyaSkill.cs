/*
 * Spins a shield around its parent character. Each Update while moving adds 18 degrees to the
 * direction and places the object at the parent's position plus the Poler offset of that direction
 * and the speed. This continues until time drops below zero, after which IsDead reports true.
 * ColledAction deflects attacks, damaged characters and moving boxes that touch the ring, and the
 * list field ensures each object is handled only once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.DirectX;

namespace AltaZa
{
    class AyaSkill : Attack
    {
        /// <summary>
        /// Objects already deflected. Every branch of ColledAction checks this list, so a contact
        /// lasting several frames acts only once.
        /// </summary>
        private List<BaseCharactor> list;
        /// <summary>
        /// オブジェクトの状態を格納する変数です。
        /// </summary>
        private STATE state;

        private enum STATE
        {
            /// <summary>
            /// 停滞状態
            /// </summary>
            Stay,

            /// <summary>
            /// 移動状態
            /// </summary>
            Move,

            /// <summary>
            /// 死亡状態
            /// </summary>
            Dead
        }

        public AyaSkill(String _name, int frameMax, int patternMax, int width, int height, bool _hasAnime, float speed,
            Charctor p, int _time, float range, float scale)
            : base(_name, frameMax, patternMax, width, height, _hasAnime, speed, p, _time, range, scale)
        {
            antiAttack = false;
            antiGun = false;
            type = TYPE.None;
            _rect = new Rectangle(320, 0, 32, 32);
            // Starts a quarter turn back. Move adds 18 before it first places the object.
            _direction -= 90;
            state = STATE.Move;
            list = new List<BaseCharactor>();
        }

        public override void Update()
        {
            switch (state)
            {
                case STATE.Move:
                    Move();
                    break;
            }

            c.CheckOfFloat();
        }

        private void Move()
        {
            time--;
            // At 18 degrees per update, one full circle around the parent takes 20 updates.
            _direction += 18;
            _position = parent.Position + Poler(_direction, _speed);
            theta = MyMath.Rad(_direction);
            if (time < 0)
            {
                state = STATE.Dead;
            }
        }

        public override bool IsDead()
        {
            if (state == STATE.Dead)
                return true;
            else
                return false;
        }

        public override void ColledAction(BaseCharactor b)
        {
            if (b is Attack && !list.Contains(b))
            {
                // A touching attack gets an EffectReflection built from the parent and 180, handed
                // over through SetEffect together with the rest of effectList.
                EffectReflection e = new EffectReflection(this.parent, 180);
                effectList.Add(e);
                (b as Attack).SetEffect(effectList);
                list.Add(b);
            }
            else if (b is Charctor && !(b as Charctor).Equals(parent) && !list.Contains(b))
            {
                Charctor c = b as Charctor;
                // Only a character already taking damage is turned, by adding 180 to its damage
                // direction.
                if(c.IsDamaged)
                {
                    c.DamageDirection += 180;
                    list.Add(c);
                }
            }
            else if (b is Box && !list.Contains(b))
            {
                Box box = b as Box;
                if (box.IsMove())
                {
                    box.Direction += 180;
                    box.V = Poler(b.Direction, b.Speed);
                    // The box is reversed, its velocity is rebuilt from the new direction and its
                    // speed, and it is reassigned to this skill's parent.
                    box.SetParent(this.parent);
                    list.Add(b);
                }
            }
        }
    }
}
