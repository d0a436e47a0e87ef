/*
 * A dash attack that moves its parent character by writing its own position back into the parent
 * each frame. After Init it first flies off in a random direction until it nears the screen edge,
 * then pauses. From then on it repeats search, dash and pause, with a shorter pause and higher
 * speed on each dash. After the fourteenth dash it returns to the starting point. The parent's
 * type decides the target choice and the hit behaviour. A Remilia parent chases random opponents
 * and deals a directional hit with blood. Other parents dash to random points and cause
 * explosions.
 */
using System;
using System.Collections.Generic;
using Microsoft.DirectX;
using System.Drawing;

namespace AltaZa
{
    class UnisonRemiliaFlan : Attack
    {
        enum STATE
        {
            Stay,
            Move,
            Dead,
            Search,
            Back,
            Return
        }
        STATE state;
        Vector2 arrivedPoint;
        Vector2 firstPoint;
        int dashCount;
        /// <summary>
        /// attackList holds the characters already hit during the current dash. It is cleared at
        /// each new dash, so each target is hit at most once per dash.
        /// </summary>
        List<BaseCharactor> attackList;
        public UnisonRemiliaFlan(Charctor p,int _time) :
            base(null, 1, 1, 24, 32, false, 10.0f, p,_time, 10.0f, 1.0f)
        {
            state = STATE.Dead;
            _hitflag = false;
            type = TYPE.None;
            attackList = new List<BaseCharactor>();
        }
        public void Init(Charctor p)
        {
            parent = p;
            _position = parent.Position;
            _scale = 1.0f;
            state = STATE.Back;
            // The opening direction comes from randomCore.Next(-80, 60), and the speed is the base
            // _speed.
            _direction = (short)randomCore.Next(-80, 60);
            _v = Poler(_direction, _speed);
            dashCount=0;
            _hitflag = true;
            firstPoint = parent.Position;
        }
        public override void Update()
        {
            switch (state)
            {
                case STATE.Move:
                    Move();
                    break;
                case STATE.Dead:
                    Dead();
                    break;
                case STATE.Stay:
                    Stay();
                    break;
                case STATE.Search:
                    Search();
                    break;
                case STATE.Back:
                    Back();
                    break;
                case STATE.Return:
                    Return();
                    break;
            }
            c.CheckOfFloat();

            // Copying position to the parent every frame is what makes the parent itself dash.
            parent.Position = _position;
            if (parent.IsDead() || parent.IsFall || parent.IsHitStop || parent.IsOutSideOperation)
            {
                Death();
            }
        }
        private void Stay()
        {
            // The pause lasts until time drops below zero, one frame longer than the value set. A
            // value of 20 gives 21 frames.
            time--;
            if (time < 0)
            {
                state = STATE.Search;
                // dashCount is raised before Search reads it, so the first Search after the
                // opening flight sees 1.
                dashCount++;
                MainForm.SetOfSound("shot3");
                attackList.Clear();
            }

        }
        private void Return()
        {
            double d = MyMath.Hypotenuse(_position, firstPoint);
            // The position snaps to the start when it is within one step, or when a step would
            // move it farther away, so it cannot overshoot and circle around.
            if (d <= _v.Length() || MyMath.Hypotenuse(_position + _v, firstPoint) >= d) _position = firstPoint;
            else _position += _v;
            if (MyMath.Hypotenuse(_position, firstPoint) < 20)
            {
                state = STATE.Dead;
                // Reaching the start ends the attack and restores the parent's hittable, grounded
                // state.
                parent.HitFlag = true;
                parent.IsAir = false;
            }
        }
        private void Move()
        {
            _position += _v;
            // The bounds run from -30 to 670 in X and -40 to 520 in Y. Undoing the last step keeps
            // the parent at the last position inside them.
            if (_position.X < -30 || _position.X > 670
                || _position.Y < -40 || _position.Y > 520)
            {
                _position -= _v;
                state = STATE.Stay;
                // The pause shrinks with each dash. Dash 1 gives 28 and dash 14 gives 2.
                time = 30-dashCount*2;
            }
        }
        private void Search()
        {
            // This check happens at dashCount 15, after 14 dashes. The return speed is _speed +
            // 30.
            if (dashCount > 14)
            {
                state = STATE.Return;
                _direction = (short)(MyMath.PolarTheta(_position, firstPoint));
                _v = Poler(_direction, _speed + dashCount*2);
                return;
            }
            if (parent is Remilia)
            {
                List<Charctor> list = new List<Charctor>();
                foreach (Player p in MainForm.playerList)
                {
                    if (!p.IsJoin || p.Target.IsDead() || CheckParent(p.Target)) continue;
                    {
                        list.Add(p.Target);
                    }
                }
                // With no valid opponent, the dash aims at a random point between 100 and 500 in X
                // and between 50 and 470 in Y.
                if (list.Count == 0) arrivedPoint = new Vector2(randomCore.Next(100, 500), randomCore.Next(50, 470));
                else
                {
                    arrivedPoint = list[randomCore.Next(list.Count)].Position;
                }

            }
            else
            {
                arrivedPoint = new Vector2(randomCore.Next(100, 500), randomCore.Next(50, 470));
            }
            _direction = (short)(MyMath.PolarTheta(_position, arrivedPoint));
            // The speed rises by 2 per dash. Move keeps going past arrivedPoint until it reaches
            // the bounds.
            _v = Poler(_direction, _speed + dashCount*2);
            state = STATE.Move;
        }
        private void Back()
        {
            _position += _v;
            if (_position.X < -30 || _position.X > 670
                || _position.Y < -40 || _position.Y > 520)
            {
                _position -= _v;
                state = STATE.Stay;
                time = 20;
            }
        }
        private void Dead()
        {
        }
        public override bool IsDead()
        {
            if (state == STATE.Dead) return true;
            else return false;
        }
        /// <summary>
        /// The body is empty, so Death calls from Update or ColledAction leave the state unchanged.
        /// The attack ends only through Return.
        /// </summary>
        public override void Death()
        {

        }
        public override void ColledAction(BaseCharactor b)
        {
            if (b is Charctor && !CheckParent(b as Charctor) && !(b as Charctor).IsUnvFlag && !attackList.Contains(b))
            {
                Charctor c = b as Charctor;
                if (parent is Remilia)
                {
                    // The damage direction is set from this attack's position toward the target
                    // just before the effect is applied, so the knockback points away from the
                    // dash.
                    SetBulletData(20.0f, false, false, 60, false);
                    SetDamageDirection(c);
                    c.SetEffect(effectList[0]);
                    c.HitParent = parent;
                    GameSystem.AddBlastEffect(c.Position);
                    Blood blood = new Blood(c.Position);
                    MainForm.AddReserved(blood);
                }
                else
                {
                    EffectDamage e = new EffectDamage(1.0f, 45, false, 0);
                    c.SetEffect(e);
                    // FlanBomb is given 40.0f here, compared with 25.0f for boxes and items.
                    FlanBomb b2 = new FlanBomb(c.Position, 40.0f);
                    MainForm.AddReserved(b2);
                    MainForm.SetOfSound("heavybomb");
                }
                attackList.Add(b);
            }
            else if (b is Attack)
            {
                if (parent is Flan)
                {
                    Attack a = b as Attack;
                
                    EffectBomb bomb = new EffectBomb();
                    // effectList is replaced with a single EffectBomb and applied to the other
                    // attack.
                    effectList.Clear();
                    effectList.Add(bomb);
                    a.SetEffect(effectList);
                }
            }
            else if (b is Box || b is Item)
            {
                if (parent is Flan)
                {
                    FlanBomb b2 = new FlanBomb(b.Position, 25.0f);
                    MainForm.AddReserved(b2);
                    b.Death();
                    this.Death();
                    MainForm.SetOfSound("lightbomb");
                }
            }

        }
        private void SetDamageDirection(BaseCharactor b)
        {
            // This relies on effectList[0] being an EffectDamage, which SetBulletData is called
            // for just before.
            EffectDamage e = (EffectDamage)effectList[0];
            e.Direction = (int)MyMath.PolarTheta(_position, b.Position);
        }
       
        public override void Draw()
        {
            if (state == STATE.Stay)
            {
                Vector2 p;
               
                // Two afterimages of the parent are drawn behind it while it pauses. The i=2 image
                // is 10 pixels back at alpha 95, and the i=1 image is 5 pixels back at alpha 175.
                for (int i = 2; i > 0; i--)
                {
                    p = _position + Poler(_direction + 180, 5 * i);

                    MainForm._sprite.Draw2D(parent.Texture, parent.Rectangle,
                        new SizeF(parent.Width * _scale, parent.Height * _scale),
                        new PointF(parent.Width / 2, parent.Height / 2),
                        parent.Theta,
                        new PointF(p.X, p.Y),
                        Color.FromArgb(255 - 80 * i, parent.c.Red, parent.c.Green, parent.c.Blue));
                }
            }
        }
    }
}
