/*
 * A small enemy that chases the nearest living player character and tackles it. While moving it
 * re-aims every frame, and within 80 units it switches to Attack. In Attack it drifts backward
 * while re-aiming, then at action frame 41 spawns a KedamaTackle that drags the enemy forward and
 * keeps it invulnerable while it travels. After action frame 90 it picks a target again and
 * resumes moving. Update runs effects and Think every frame, dispatches on the state, then handles
 * animation, effect cleanup, blinking, invulnerability, stamina clamping and clearing damage.
 */
using System;
using AltaZa;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;
using System.Collections.Generic;

namespace AltaZa.Enemy
{
    class EnemyKedama : BaseEnemy
    {
        /// <summary>
        /// Tackle attack owned by the enemy. It moves along its direction and carries its owner
        /// with it. It ends when its time runs out or the owner is hit-stopped, falling or outside
        /// operation.
        /// </summary>
        private class KedamaTackle : Attack
        {
            private STATE state;
            enum STATE
            {
                Stay,
                Move,
                Dead
            }


            public KedamaTackle(string _name,
            int frameMax, int patternMax, int width, int height,
            bool _hasAnime, float speed, Charctor p, int _time, float range, float scale)
            : base(_name, frameMax, patternMax, width, height, _hasAnime, speed, p, _time, range, scale)
            {
                _rect = new Rectangle(96, 32, imageWitdh, imageHeight);
                type = TYPE.Blow;
                state = STATE.Move;
                antiAttack = true;
                // The velocity is 8 units per frame along _direction, and theta is the same angle
                // in radians.
                _v = Poler(_direction, 8);
                theta = MyMath.Rad(_direction);
                c.Alpha = 128;
            }
            public override void Update()
            {
                // time counts down every frame in every state. Move checks it after the decrement,
                // so a time of 15 moves on 14 frames (112 units) before clearing.
                time--;
                switch (state)
                {
                    case STATE.Move:
                        Move();
                        break;
                    case STATE.Dead:
                        break;
                }
                // Any interruption of the owner ends the tackle, which also lifts the owner's
                // invulnerability through Clear.
                if (parent.IsHitStop || parent.IsFall || parent.IsOutSideOperation)
                {
                    Clear();
                }
                this.c.CheckOfFloat();
            }

            private void Move()
            {
                // The owner is placed on the attack each frame and kept invulnerable, so the enemy
                // itself travels the tackle's path.
                if (time > 0)
                {
                    _position += _v;
                    this.parent.Position = _position;
                    parent.IsUnvFlag = true;
                }
                else
                {
                    Clear();
                }
            }
            public override bool IsDead()
            {
                return state == STATE.Dead;
            }


            /// <summary>
            /// Clear is the only way to reach Dead, and it always turns the owner's invulnerability
            /// back off. Calling it again just repeats the same assignments.
            /// </summary>
            private void Clear()
            {
                parent.IsUnvFlag = false;
                state = STATE.Dead;
            }
            public override void ColledAction(BaseCharactor b)
            {
                if (b as Charctor != null)
                {
                    Charctor c = (Charctor)b;
                    // When CheckParent(c) is false, a non-invulnerable character gets 15 damage
                    // over a 15-frame effect in the tackle's direction. The blast and HitParent
                    // are set even when the damage is skipped.
                    if (!CheckParent(c))
                    {
                        if(!c.IsUnvFlag)
                        {
                        float dmage = 15;
                        int t = 15;
                        EffectDamage eff = new EffectDamage(dmage, t, true, _direction);
                        c.SetEffect(eff);
                        }
                        GameSystem.AddBlastEffect(_position);
                        // With the enemy as HitParent, BaseEnemy.ColledAction ignores this
                        // character's damage when it touches that same enemy.
                        c.HitParent = parent;
                    }
                }
                else if (b as Box != null)
                {
                    GameSystem.AddBlastEffect(_position);
                }
                else if (b as UnisonKanakoSuwako.Onbashira != null)
                {
                    // The attack and its owner are both moved back by the same velocity, so they
                    // stay together against a pillar.
                    _position -= _v;
                    parent.Position -= this._v;
                }
                else if (b as Attack != null)
                {
                    //自分よりあとにリストに入った攻撃はこっちが一方的に消す
                    //攻撃+自分だけが通る場所で
                    Attack a = b as Attack;

                    // A foreign attack of a type accepted by CheckIsDestraction hides this tackle
                    // and turns off its hit detection. Its state stays unchanged, so it ends by
                    // time as usual.
                    if (!CheckParent(a.Parent))
                    {
                        if (CheckIsDestraction((TYPE)a.Type))
                        {
                            _hitflag = false;
                            _drawFlag = false;
                        }
                    }
                }


            }


        }
        /// <summary>
        /// The character being chased. It starts as a random player's character, Think replaces it
        /// when it is null or dead, and Search swaps it for the nearest living one.
        /// </summary>
        private Charctor target;


        public EnemyKedama(MapChip[,] map, Vector2 pos, Player[] ps)
            : base("kedama", pos, map, ps)
        {
            animationFrameMax = 2;
            weight = 40.0f;
            defenceCoefficient = 1.2f;
            Speed = 0.8f;
            // randomCore.Next(players.Length) returns an index from 0 to Length − 1.
            target = players[randomCore.Next(players.Length)].Target;
            state = STATE.Move;
            Think();
        }

        /// <summary>
        /// Timeline: for actionTime 0–39 the enemy re-aims and drifts 0.1 units per frame away from
        /// its facing (+180), and stopTime becomes 90. At 41 the tackle starts, and 40 does
        /// nothing. Once actionTime passes 90 it returns to Move.
        /// </summary>
        protected override void Attack()
        {
            if (actionTime < 40)
            {
                Search();
                _v = Poler(_direction + 180, 0.1f);
                _position += _v;
                stopTime = 90;
            }
            else if (actionTime == 41)
            {
                MainForm.SetOfSound("lety");
                // A time of 15 and a speed of 8 carry the enemy 112 units, as traced in the
                // tackle's Update.
                Attack a = new KedamaTackle("meny", 1, 1, 48, 48, true, 20, this, 15, 16, 1);
                SetAttack(a);
            }

            actionTime++;
            if (actionTime > stopTime)
            {
                // Clearing the target makes Think choose again.
                target = null;
                canControll = true;
                Think();
                state = STATE.Move;
                actionTime = 0;
                stopTime = 0;
            }
        }

        /// <summary>
        /// A falling enemy keeps its target and state unchanged.
        /// </summary>
        private void Think()
        {
            if (IsFall)
                return;
            if (target == null || target.IsDead())
            {
                // The loop does not stop at the first match, so the last living player's character
                // in the array becomes the target.
                foreach (var e in players)
                {
                    if (!e.Target.IsDead())
                    {
                        target = e.Target;
                        if (state == STATE.Stay)
                            state = STATE.Move;
                    }
                }

                // With no living player character, the enemy waits in Stay until one appears.
                if (target == null || target.IsDead())
                {
                    state = STATE.Stay;
                }
            }
        }

        protected override void Stay()
        {
            base.Stay();
            // Stay keeps checking so a revived target sends the enemy back to Move.
            if (target != null && !target.IsDead())
                state = STATE.Move;
        }

        /// <summary>
        /// Picks the living player character at the smallest straight-line distance below 10000. If
        /// none qualifies, the previous target stays.
        /// </summary>
        private void Search()
        {
            float dist = 0;
            float saveDist = 10000;

            foreach (var e in players)
            {
                if (!e.Target.IsDead())
                {
                    dist = MyMath.Hypotenuse(Position, e.Target.Position);

                    if (dist < saveDist)
                    {
                        this.target = e.Target;
                        saveDist = dist;
                    }
                }
            }


            // The angle is made 0–360 and snapped down to a multiple of 45. For 100 degrees, the
            // loop first passes at i = 3 (100 ≤ 135), so the facing becomes 90.
            int targetDirection = (int)MyMath.PolarTheta(Position, this.target.Position);
            if (targetDirection < 0)
                targetDirection += 360;
            for (int i = 1; i < 9; i++)
            {
                if (targetDirection <= 45 * i)
                {
                    SetDirection((BaseCharactor.DIRECTION)(45 * (i - 1)));
                    return;
                }
            }
        }

        private bool IsNearPoint()
        {
            // Within 80 units, Move switches the enemy to Attack.
            return MyMath.Hypotenuse(Position, target.Position) < 80;
        }

        /// <summary>
        /// After the base handling, if the state is no longer Damaged, the enemy picks a target and
        /// moves again.
        /// </summary>
        protected override void Damaged()
        {
            base.Damaged();
            if (state != STATE.Damaged)
            {
                Think();
                state = STATE.Move;
            }
        }

        public override void Update()
        {
            // Velocity is cleared each frame so _v holds only this frame's movement, which
            // collision handlers subtract to push back.
            _v = Vector2.Empty;
            // The count is taken before the loop, so effects added during these updates first run
            // next frame.
            int length = effects.Count;
            for (int i = 0; i < length; i++)
            {
                effects[i].Update();
            }

            // Outside operation only the effects run. Animation, timers and clamping are all
            // skipped.
            if (IsOutSideOperation)
                return;

            Think();

            switch (state)
            {
                case STATE.Stay:
                    Stay();
                    break;
                case STATE.Move:
                    Move();
                    break;
                case STATE.Attack:
                    Attack();
                    break;
                case STATE.Damaged:
                    Damaged();
                    break;
                case STATE.Dead:
                    Dead();
                    break;
                case STATE.HitStop:
                    HitStop();
                    break;
                case STATE.ItemUse:
                    ItemUse();
                    break;
                case STATE.Fall:
                    Fall();
                    break;

            }

            // The animation frame selects the sheet column and animationPattern the row.
            _rect.X = _rect.Width * animationFrame;
            _rect.Y = _rect.Height * animationPattern;

            // Removing from the end keeps the indices of unvisited effects valid.
            for (int i = effects.Count - 1; i >= 0; i--)
            {
                if (effects[i].IsDelete())
                {
                    effects.Remove(effects[i]);
                }
            }
            // The enemy is hidden when blinkTime % 4 is 0 or 1, so it shows two frames out of
            // four. It always ends visible.
            if (blinkTime > 0)
            {
                _drawFlag = blinkTime % 4 < 2 ? false : true;

                blinkTime--;
                if (blinkTime <= 0)
                {
                    _drawFlag = true;
                }
            }
            if (unvirisivTime > 0)
            {
                unvFlag = true;
                unvirisivTime--;

                if (unvirisivTime <= 0)
                    unvFlag = false;
            }

            // Stamina is held within 0 to 100.
            if (stamina > 100)
            {
                stamina = 100;
            }
            else if (stamina < 0)
            {
                stamina = 0;
            }
            // Damage lasts only while the state is HitStop or Damaged.
            if (this.state != STATE.HitStop && this.state != STATE.Damaged)
            {
                damage = 0;
            }
        }
        protected override void Move()
        {
            Search();
            base.Move();
            if (IsNearPoint())
            {
                state = STATE.Attack;
            }
        }

        /// <summary>
        /// The frame advances every 10 ticks and wraps at animationFrameMax, so with 2 it
        /// alternates 0, 1, 0.
        /// </summary>
        protected override void CountFrameUpdate()
        {
            frameCount++;

            if (frameCount % 10 == 0)
            {
                animationFrame++;
                if (animationFrame >= animationFrameMax)
                {
                    animationFrame = 0;
                }
            }
        }
    }
}
