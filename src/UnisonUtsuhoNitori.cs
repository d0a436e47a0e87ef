/*
 * A homing shot that picks a random living opponent and turns toward it each frame. It accelerates
 * up to a fixed speed, and on death it spawns a large expanding blast. Update either plays the
 * disappear sequence or runs effects and then Search or Move. When the target dies or joins the
 * parent's side, Move sends it back to Search. Death puts the shot into Dead, plays a sound and
 * reserves a NewClearBomb at the shot's position.
 */
using System;
using System.Collections.Generic;
using Microsoft.DirectX;
using System.Drawing;

namespace AltaZa
{
    class UnisonUtsuhoNitori : Attack
    {
        enum STATE
        {
            Stay,
            Move,
            Dead,
            Search
        }
        STATE state;
        Charctor target;
        int rotate;
        public UnisonUtsuhoNitori(Charctor p)
            : base("meny", 1,1,32,48,false, 0.1f, p, 0, 10.0f, 1.0f)
        {
            state = STATE.Search;
            _rect = new Rectangle(32, 80, imageWitdh, imageHeight);
            type = TYPE.Gun;
            // Each shot gets its own turn rate from randomCore.Next(2, 7), so shots fired together
            // follow different curves.
            rotate = randomCore.Next(2, 7);
        }
        public override void Update()
        {
            if (disappearFlag)
            {
                if (Disappear())
                {
                    state = STATE.Dead;
                }
            }
            else
            {
                EffectPlay();
                // While outside operation the shot neither moves nor updates theta, though effects
                // still play.
                if (isOutSideOperation) return;
                switch (state)
                {
                    case STATE.Move:
                        Move();
                        break;
                    case STATE.Dead:
                        Dead();
                        break;
                    case STATE.Search:
                        Search();
                        break;
                }
                c.CheckOfFloat();
                theta = MyMath.Rad(_direction);
            }
        }
        private void Search()
        {
            System.Collections.Generic.List<Charctor> list = new System.Collections.Generic.List<Charctor>();
            foreach (Player p in MainForm.playerList)
            {
                if (p.IsJoin&&!p.Target.IsDead() && !CheckParent(p.Target))
                {
                    list.Add(p.Target);
                }

                // The pick is redone after each player, so the result after the loop is a random
                // choice from all valid targets. With none, target is null.
                if (list.Count != 0) target = list[randomCore.Next(list.Count)];
                else target = null;
            }
            state = STATE.Move;
        }
        private void Move()
        {
            if (target != null)
            {
                Vector2 v = new Vector2(target.PositionX - _position.X, target.PositionY - _position.Y);
                // The sign of the cross product tells which side of the heading the target lies
                // on, and the shot turns by rotate toward it.
                float s = Vector2.Ccw(Poler(_direction, 1.0f), v);
                if (s > 0)
                {
                    _direction += (short)rotate;
                }
                else
                {
                    _direction -= (short)rotate;
                }

                // The speed doubles from the initial 0.1: 0.1, 0.2, 0.4, 0.8, 1.6, then 3.2. The
                // next frame clamps it to 3.0.
                if (_speed < 3.0f)
                {
                    _speed += _speed;
                }
                else _speed = 3.0f;
                if (target.IsDead() || CheckParent(target))
                {
                    state = STATE.Search;
                }
            }
            else
            {
                // Without a target the shot flies straight at full speed.
                _speed = 3.0f;
            }
            _v = Poler(_direction, _speed);
            _position += _v;
        }
        private void Stay()
        {
        }
        private void Dead()
        {
        }
        public override bool IsDead()
        {
            if (state == STATE.Dead) return true;
            return false;
        }
        public override void Death()
        {
            base.Death();
            if (!disappearFlag)
            {
                state = STATE.Dead;
            }
            // Every call to Death plays the sound and reserves a new bomb with a 900-frame hold,
            // whatever the disappear flag is.
            MainForm.SetOfSound("meteo");
            NewClearBomb bomb =
                new NewClearBomb(parent, 900, _position);
            MainForm.AddReserved(bomb);
        }
        private class NewClearBomb : Attack
        {
            private enum STATE
            {
                Ready,
                Move,
                End,
                Dead
            }
            private STATE state;
            List<BaseCharactor> list;
            /// <summary>
            /// The bomb is drawn semi-transparent at alpha 128 and starts at scale 0.1. It is not
            /// hittable until it finishes growing.
            /// </summary>
            public NewClearBomb(Charctor p, int _time, Vector2 pos)
                : base("meny", 1, 1, 64, 64, false, 0.0f, p, _time, 20f, 0.1f)
            {

                state = STATE.Ready;
                _rect = new Rectangle(64, 144, imageWitdh, imageHeight);
                type = TYPE.Special;
                _scale = 0.1f;
                c.Alpha = 128;
                list = new List<BaseCharactor>();
                _position = pos;
            }
            private void Ready()
            {
                if (_scale < 2.3f)
                {
                    // Growth by 1.3 per frame goes from 0.1 to about 2.33 after 12 frames. The
                    // 13th frame clamps it to 2.3, switches to Move and turns hitting on.
                    _scale *= 1.3f;
                }
                else
                {
                    _scale = 2.3f;
                    state = STATE.Move;
                    _hitflag = true;
                }
            }
            private void Move()
            {
                // time counts down from 900 to -1 over 901 frames. After that the scale drops 0.1
                // per frame, and the bomb is Dead after about 24 more frames.
                if (time < 0)
                {
                    _scale -= 0.1f;
                }
                else time--;

                if (_scale < 0.0f)
                {
                    state = STATE.Dead;

                }
            }
            public override bool IsDead()
            {
                return (state == STATE.Dead) ? true : false;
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
                    case STATE.Move:
                        Move();
                        break;
                    case STATE.Dead:
                        break;
                }
                // The bomb keeps spinning at 0.05 per frame in every state.
                theta += 0.05f;
                c.CheckOfFloat();
            }
            public override void ColledAction(BaseCharactor b)
            {
                if (b is Charctor && !CheckParent(b as Charctor) && !(b as Charctor).IsUnvFlag)
                {
                    // The fourth argument scales with size. At full scale 2.3 it is (int)46.0, and
                    // it falls as the bomb shrinks. No hit list is kept here, so each collision
                    // call applies the effect again.
                    SetBulletData(30.0f, false, false, (int)(20f * _scale), true);
                    SetDamageDirection(b);
                    (b as Charctor).SetEffect(effectList[0]);
                    (b as Charctor).HitParent = parent;

                }
            }
            private void SetDamageDirection(BaseCharactor b)
            {
                // The cast depends on SetBulletData having placed an EffectDamage at
                // effectList[0]. The direction points from the bomb's centre toward the character.
                EffectDamage e = (EffectDamage)effectList[0];
                e.Direction = (int)MyMath.PolarTheta(_position, b.Position);
            }
        }
    }
}
