/*
 * A shooting-game style character: always airborne, kept inside 0–630 by 0–450, with hit range 2,
 * and killed outright by any Attack not her own. Below full charge, attacking fires a MarisaSkill
 * bullet at direction 0 while carrying on the movement she had before attacking. At full charge it
 * starts the reused Laser instead, and while that laser lives every movement becomes the slower
 * DashMove. CheckKeyState saves the pre-input state in before so Attack can replay it. The nested
 * Laser first grows in length, then in width, and tests hits against the rectangle it spans.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;

namespace AltaZa
{
    class STGMarisa:Charctor
    {
        /// <summary>
        /// State before the latest input was read; Attack replays its movement so shooting does not
        /// halt her.
        /// </summary>
        Charctor.STATE before;
        //マスパ
        Laser laser;

        public STGMarisa(Vector2 firstPosition, MapChip[,] map) :base("stgmari", firstPosition, map)
        {
            power = 10;
            defenceCoefficient = 1f;
            weight = 40;
            chargeSpeed = 2;
            recoverSpeed = 0.4f;
            _speed = 6;
            pStamina = 10;
            isAir = true;

            _hitRange = 2;

            _rect.Y = 0;
            animationFrameMax = 4;
            laser = new Laser(this);
            // The laser starts dead so that the first full-charge attack can start it, because
            // Attack only starts a dead laser.
            laser.Death();
            fromTitle = FROMTITLE.魔理沙;
        }

        public override void CheckKeyState(GameController gc)
        {
            before = state;
            base.CheckKeyState(gc);
        }

        public override void Update()
        {
            frameCount++;
            // Effects are discarded on every update, so none persist on her.
            effects.Clear();
            base.Update();
            isAir = true;
            // Sprite row by facing: strictly between 0 and 180 uses Y 64, between 180 and 360 uses
            // Y 32, and exactly 0 or 180 uses Y 0.
            if (_direction > 0 && _direction < 180)
            {
                _rect.Y = 64;
            }
            else if (_direction > 180 && _direction < 360)
            {
                _rect.Y = 32;
            }
            else _rect.Y = 0;
            // Advances the animation every tenth update, cycling through four frames.
            if (frameCount % 10 == 0)
            {
                animationFrame++;
                if (animationFrame >= animationFrameMax) animationFrame = 0;
            }

            // Clamps the position into 0–630 horizontally and 0–450 vertically.
            if (PositionX < 0) _position.X = 0;
            else if (PositionX > 630) _position.X = 630;
            if (PositionY < 0) _position.Y = 0;
            else if (PositionY > 450) _position.Y = 450;

        }

        protected override void Stay()
        {
        }

        protected override void Attack()
        {
            if (charge < 100f)
            {
                MarisaSkill marisaSkill = new MarisaSkill(this);
                marisaSkill.Direction = 0;
                marisaSkill.V = Poler(marisaSkill.Direction, marisaSkill.Speed);
                marisaSkill.Theta = 0;
                MainForm.SetOfSound("shot1");
                marisaSkill.SetBulletData(3, true, true, 30, false);
                MainForm.AddReserved(marisaSkill);
                // Carries on the pre-attack movement; Dead, Attack and other states add nothing.
                switch (before)
                {
                    case STATE.Stay:
                        Stay();
                        break;
                    case STATE.Move:
                        Move();
                        break;
                    case STATE.DashMove:
                        DashMove();
                        break;
                    case STATE.ChargeMove:
                        ChargeMove();
                        break;
                    case STATE.Dead:
                        
                        break;
                    case STATE.Attack:

                        break;
                    default:
                        break;
                }
            }
            else
            {
                // A new beam starts only after the previous one has died, so at most one exists.
                if (laser.IsDead())
                {
                    laser.Init(this);
                    // Shifts the start point 10 units back along direction 0.
                    laser.Position += Poler(0, -10);
                    laser.Direction = 0;
                    laser.Theta = 0;
                    MainForm.AddReserved(laser);
                    switch (before)
                    {
                        case STATE.Stay:
                            Stay();
                            break;
                        case STATE.Move:
                        // While a beam is starting, every moving state uses the slow DashMove.
                        case STATE.DashMove:
                        case STATE.ChargeMove:
                            DashMove();
                            break;
                        case STATE.Dead:

                            break;
                        case STATE.Attack:

                            break;
                        default:
                            break;
                    }
                }
            }
        }

        protected override void DashMove()
        {
            // Moves at a quarter of the weight-adjusted speed; this is the slow movement used
            // while the laser is active.
            float Fixspeed = FixFromWeight(_speed, weight);
            _v = Poler(_direction, Fixspeed / 4);
            _position += _v;
        }

        /// <summary>
        /// Clears the hit, _flag and draw flags.
        /// </summary>
        protected override void Dead()
        {
            _hitflag = false;
            _flag = false;
            _drawFlag = false;
        }

        protected override void Charge()
        {
            base.Charge();
        }

        protected override void Move()
        {
            // While the laser lives, normal movement is replaced by the slow move.
            if (laser.IsDead()) base.Move();
            else DashMove();
        }

        protected override void ChargeMove()
        {
            if (!laser.IsDead()) DashMove();
            else
            {
                // Charge is clamped to 0–100. Holding D moves slowly, otherwise at normal speed,
                // and stamina recovers by recoverSpeed each call. With the laser alive, no charge
                // is gained.
                charge += chargeSpeed;
                if (charge < 0) charge = 0;
                else if (charge > 100) charge = 100;
                if (parent.Controller.IsPush(parent.Controller.D)) DashMove();
                else Move();
                StaminaRegulate(recoverSpeed);
            }
        }

        public override void ColledAction(BaseCharactor b)
        {
            base.ColledAction(b);
            // Any Attack whose parent is not her kills her at once through DirectDeath, with a
            // death effect and sound.
            if (b is Attack && !(b as Attack).CheckParent(this))
            {
                DirectDeath();
                DeadEffect deadEffect = new DeadEffect(_position, false);
                MainForm.SetOfSound("pichun");
                MainForm.AddReserved(deadEffect);
            }
        }

        /// <summary>
        /// Beam owned by STGMarisa and reused for every shot. Its own STATE enum hides
        /// Charctor.STATE inside this class.
        /// </summary>
        private class Laser:Attack
        {
            enum STATE
            {
                Stay,
                Move,
                Big,
                Dead
            }
            STATE state;

            Rectangle laser;
            //最初の長さ
            int length;

            /// <summary>
            /// Corners of the hit rectangle, recomputed each Update and read by HasCollied.
            /// </summary>
            Vector2[] points = new Vector2[4];

            public Laser(Charctor p):base("meny", 1, 1, 48, 60, false, 0, p, 0, 10, 1)
            {
                state = STATE.Dead;
                _rect = new Rectangle(64, 80, imageWitdh, imageHeight);
                laser = new Rectangle(112, 81, imageWitdh, imageHeight);
                type = TYPE.Laser;

                _hitflag = false;
                length = 0;
                _scale = 0.1f;
                drawPriorty = 4;
            }

            /// <summary>
            /// Resets to a thin, harmless beam of zero length and re-enables it. This must run
            /// before each AddReserved because the instance is reused.
            /// </summary>
            public void Init(Charctor p)
            {
                state = STATE.Move;
                
                length = 0;
                _scale = 0.1f;
                _hitflag = false;
                time = 0;
                
                _flag = true;
                _drawFlag = true;

                _position = Parent.Position;
                _direction = parent.Direction;
                theta = MyMath.Rad(_direction);
            }

            public override void Update()
            {
                // Follows the parent each update at an offset of 20 along direction 0.
                _position = parent.Position + Poler(0, 20);
                // Parent hit stop, operation outside play, or falling ends the beam at once.
                if (parent.IsHitStop || parent.IsOutSideOperation | parent.IsFall)
                {
                    state = STATE.Dead;
                }

                switch (state)
                {
                    case STATE.Move:
                        Move();
                        break;
                    case STATE.Dead:
                        Dead();
                        break;
                    case STATE.Big:
                        Big();
                        break;
                    default:
                        break;
                }
                c.CheckOfFloat();

                // Half-width is 24*_scale and each length unit adds 64. Points 0 and 3 are at the
                // base, 1 and 2 at the tip.
                points[0] = _position + Poler(_direction + 90, 24 * _scale);
                points[1] = _position + Poler(_direction, 64 * length) + Poler(_direction + 90, 24 * _scale);
                points[2] = _position + Poler(_direction, 64 * length) + Poler(_direction - 90, 24 * _scale);
                points[3] = _position + Poler(_direction - 90, 24 * _scale);

            }

            private void Move()
            {
                frameCount++;
                // Length grows by one every second call. Once it passes 10 (after 22 calls), the
                // beam switches to Big.
                if (frameCount % 2 == 0)
                {
                    length ++;
                    if (length > 10)
                    {
                        state = STATE.Big;
                    }
                }
            }

            private void Big()
            {
                time++;
                // In Big, the first 15 calls only wait. After that, width grows 0.1 per call up to
                // 1.5, and hits turn on from scale 0.3. After 70 calls the beam ends.
                if (time > 70)
                {
                    state = STATE.Dead;
                    time = 0;
                }
                else if (time > 15)
                {
                    if (_scale < 1.5f) _scale += 0.1f;
                    if (_scale >= .3f)
                    {
                        _hitflag = true;
                    }
                }
            }

            private void Stay()
            {

            }

            private void Dead()
            {

            }

            public override bool IsDead()
            {
                if (state == STATE.Dead)
                {
                    return true;
                }
                else return false;
            }


            /// <summary>
            /// Goes through base.Death, then marks the beam dead unless disappearFlag is set.
            /// </summary>
            public override void Death()
            {
                base.Death();
                if(!disappearFlag)
                {
                    state = STATE.Dead;
                }
            }

            public override void Draw()
            {
                if (t.texture!=null && !t.texture.Disposed && _drawFlag)
                {
                    // The head piece scales only in width, so the beam widens without lengthening.
                    MainForm._sprite.Draw2D(t.texture, _rect, new SizeF(imageWitdh * _scale ,imageHeight), new PointF(imageWitdh / 2, imageHeight), theta, new PointF(_position.X, _position.Y), Color.FromArgb(c.Alpha, c.Red, c.Green, c.Blue));
                }
                // Draws one body sprite per length unit, spaced 58 apart along the direction.
                for (int i = 0; i < length; i++)
                {
                    Vector2 pos = _position + Poler(_direction, 58 * (i+1));
                    MainForm._sprite.Draw2D(t.texture, laser, new SizeF(imageWitdh * _scale, imageHeight), new PointF(imageWitdh / 2, imageHeight), theta, new PointF(pos.X,pos.Y), Color.FromArgb(c.Alpha, c.Red, c.Green, c.Blue));
                }
            }


            /// <summary>
            /// Tests only b's position point against the rectangle. The target is rejected as soon
            /// as the Ccw sign places it on the outer side of any of the four edges.
            /// </summary>
            public override bool HasCollied(BaseCharactor b)
            {

                float flo = 0;
                Vector2 vect;

                vect = b.Position - points[0];
                flo = Vector2.Ccw(Poler(_direction, 1), vect);
                if (flo > 0) return false;

                flo = 0;
                vect = b.Position - points[1];
                flo = Vector2.Ccw(Poler(_direction - 90, 1), vect);
                if (flo > 0) return false;

                flo = 0;
                vect = b.Position - points[2];
                flo = Vector2.Ccw(Poler(_direction - 180, 1), vect);
                if (flo > 0) return false;

                flo = 0;
                vect = b.Position - points[3];
                flo = Vector2.Ccw(Poler(_direction + 90, 1), vect);
                if (flo > 0) return false;

                return true;

            }

            public override void ColledAction(BaseCharactor b)
            {
                if (b is Charctor)
                {
                    Charctor c = b as Charctor;
                    // Only non-owners are affected. Invulnerable ones take no damage but still
                    // record the owner as HitParent.
                    if (!CheckParent(c))
                    {
                        if (!c.IsUnvFlag)
                        {
                            EffectDamage dam = new EffectDamage(.7f, 5, false, _direction, true);
                            c.SetEffect(dam);
                        }
                        
                        c.HitParent = parent;
                    }
                }
            }
            
        }
    }
}
