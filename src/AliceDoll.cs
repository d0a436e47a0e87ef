/*
 * A helper unit summoned by Alice that drifts out on its own, gathers into a formation around her,
 * fires bullets or a laser when she orders, and can be thrown as a projectile. Its states run Move
 * (drift and slow down) then Stay. SetOfGather leads to DashMove (homing on Alice) and then
 * ChargeSkill (holding formation). Being knocked out, or Alice falling or dying, leads to Damaged
 * and then Dead. SetOfShot and SetOfLaser only raise flags; the firing itself happens inside Stay
 * or ChargeSkill, and stopTime is the cooldown that Update counts down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.DirectX;

namespace AltaZa
{
    public class AliceDoll:Charctor//射撃んン持ったやつ
    {
        bool isShot;
        bool isLaser;
        /// <summary>
        /// An angle offset for Circle and Front, but a sideways distance for Side.
        /// </summary>
        int formationDir;
        FORMATION formation;

        LaserShot ls;

        /// <summary>
        /// Angle captured while not firing; Front and Side reuse it while the laser is active.
        /// </summary>
        int beforeDir;

        delegate void FormationDel();

        public Alice Alice { get; private set; }
        FormationDel Formation { get; set; }
        float HP { get; set; }

        /// <summary>
        /// True only while holding formation, which begins once DashMove brings the doll within 30
        /// units of Alice.
        /// </summary>
        public bool IsAround
        {
            get
            {
                return state == STATE.ChargeSkill;
            }
        }

        public AliceDoll(Vector2 firstPosition, MapChip[,] mc, Alice parent)
            : base("shanhai", firstPosition, mc)
        {
            power = 10;
            defenceCoefficient = 1f;
            weight = 40;
            chargeSpeed = 1f;
            recoverSpeed = .2f;
            _speed = 10;
            pStamina = 10;

            imageWitdh = imageHeight = 32;

            _rect = new System.Drawing.Rectangle(0, 0, imageWitdh, imageHeight);

            ls = new LaserShot(this);

            Alice = parent;

            // Starts facing Alice's direction at speed 10 in the Move state, so it drifts out
            // ahead of her.
            _direction = Alice.Direction;
            V = Poler(Direction, Speed);
            isAir = true;
            state = STATE.Move;

            HP = 20;
        }

        public override void Update()
        {
            // Dolls hold no items: any item is dropped at the start of each update.
            if (Item != null) item = null;
            base.Update();
            // Sprite row is Direction/45 times Width; for example, Direction 135 selects row 3.
            _rect.Y = Direction / 45 * Width;
            if (stopTime > 0)
            {
                stopTime--;
            }

            // Once Alice falls or dies, any doll not already dead turns Damaged, flies back to her
            // and then ends.
            if (state != STATE.Dead && (Alice.IsFall || Alice.IsDead()))
            {
                state = STATE.Damaged;
                _hitflag = false;
            }

            // Whenever the counts differ, rebuilds the friend list as Alice's friends plus Alice.
            if (Alice.Friend.Count != Friend.Count)
            {
                friends = new List<Charctor>(Alice.Friend);
                friends.Add(Alice);
            }

        }

        protected override void Stay()
        {
            if (isShot)
            {
                Attack();
            }
            else if (isLaser)
            {
                Skill();
            }
        }

        protected override void Move()
        {
            // Speed drops by one after each use. Starting from 10, the doll travels 10+9+…+1 = 55
            // units over ten calls, then stays.
            V = Poler(Direction, Speed--);
            _position += V;
            if (Speed <= 0) state = STATE.Stay;
        }

        protected override void Damaged()
        {
            _hitflag = false;
            V = Poler((int)MyMath.PolarTheta(Position, Alice.Position), 10);
            _position += V;
            // Homing ends within 10 units of Alice, where the doll becomes Dead.
            if (MyMath.Hypotenuse(Position, Alice.Position) < 10)
            {
                state = STATE.Dead;
            }
        }

        protected override void DashMove()
        {
            _hitflag = false;
            V = Poler((int)MyMath.PolarTheta(Position, Alice.Position), Speed);
            Position += V;
            // Collision stays off while homing. Arriving within 30 units turns it back on and
            // enters formation.
            if (MyMath.Hypotenuse(Position, Alice.Position) < 30)
            {
                state = STATE.ChargeSkill;
                _hitflag = true;
            }
        }

        protected override void ChargeSkill()
        {
            Formation();
            if (isShot)
            {
                Attack();
            }
            else if (isLaser)
            {
                Skill();
            }
        }

        private void FormationCircle()
        {
            // Orbits at radius 40, advancing 3 degrees per call.
            Position = Alice.Position + Poler(formationDir, 40);
            formationDir += 3;
            Direction = Alice.Direction;
        }

        private void FormationFront()
        {
            if (!isLaser)
            {
                Position = Alice.Position + Poler(Alice.Direction + formationDir, 40);
                Direction = Alice.Direction;
                beforeDir = Alice.Direction + formationDir;
            }
            else
            {
                // While the laser fires, the stored angle is reused so the beam does not swing
                // when Alice turns.
                Position = Alice.Position + Poler(beforeDir, 40);
            }
        }

        private void FormationSide()
        {
            // The formation sits 20 units behind Alice; formationDir is the distance along her +90
            // perpendicular.
            Vector2 ve = Poler(Alice.Direction + 180, 20);
            if (!isLaser)
            {
                Position = Alice.Position + Poler(Alice.Direction + 90, formationDir) + ve;
                Direction = Alice.Direction;
                beforeDir = Alice.Direction + 90;
            }
            else
            {
                Position = Alice.Position + Poler(beforeDir, formationDir) + ve;
            }
        }

        /// <summary>
        /// Death does not end the doll directly; it goes through Damaged so the doll returns to
        /// Alice first.
        /// </summary>
        public override void Death()
        {
            state = STATE.Damaged;
        }

        public override void SetDamaged(EffectDamage e)
        {
            if (e.Damage < 20)
            {
                MainForm.SetOfSound("hitLight");
            }
            else
            {
                MainForm.SetOfSound("hitHeavy");
            }
            // HP starts at 20. At zero the doll falls back to Alice, and any running laser is
            // ended.
            HP -= e.Damage;
            if (HP <= 0)
            {
                state = STATE.Damaged;
                if (isLaser)
                {
                    ls.Death();
                }
            }
        }

        protected override void Attack()
        {
            actionTime++;
            // One bullet every fifth call. Stopping at 15 gives three shots (calls 5, 10 and 15),
            // followed by a 30-call cooldown.
            if (actionTime % 5 == 0)
            {
                // Source rectangle picks one of seven 20-pixel columns at random.
                System.Drawing.Rectangle rec = new System.Drawing.Rectangle(20 * randomCore.Next(7), 30, 20, 20);
                for (int i = 0; i < 1; i++)
                {
                    NormalBullet tama = new NormalBullet("shot1", rec, this, _position, 4, 7, 1, Direction, 0);
                    tama.SetBulletData(5, true, true, 10, false);
                    MainForm.AddReserved(tama);
                }
                MainForm.SetOfSound("shot1");
            }
            if (actionTime >= 15)
            {
                isShot = false;
                actionTime = 0;
                stopTime = 30;
            }
        }

        protected override void Skill()
        {
            if (actionTime == 0)
            {
                ls.Init(this);
                MainForm.AddReserved(ls);
            }
            actionTime++;

            // The single LaserShot is reused. Firing continues until it reports dead, then the
            // doll cools down for 30 calls.
            if (ls.IsDead())
            {
                actionTime = 0;
                stopTime = 30;
                isLaser = false;
            }
        }

        public void SetOfShot()
        {
            // Shot and laser exclude each other and are refused during cooldown or outside
            // operation.
            if (stopTime <= 0 && !isLaser  && !IsOutSideOperation) isShot = true;
        }

        public void SetOfLaser()
        {
            if (stopTime <= 0 && !isShot && !IsOutSideOperation) isLaser = true;
        }

        public void SetOfGather(int dir, FORMATION form)
        {
            formation = form;
            // Speed is a tenth of the distance, so DashMove covers it in about ten calls; for
            // example, 200 units away gives speed 20.
            Speed = MyMath.Abs(MyMath.Hypotenuse(Position, Alice.Position) / 10);
            state = STATE.DashMove;
            switch (formation)
            {
                case FORMATION.Circle:
                    Formation = new FormationDel(FormationCircle);
                    break;
                case FORMATION.Front:
                    Formation = new FormationDel(FormationFront);
                    break;
                case FORMATION.Side:
                    Formation = new FormationDel(FormationSide);
                    break;
            }
            formationDir = dir;
        }

        public void SetOfNewDoll(AliceDoll doll)
        {
            friends.Add(doll);
        }

        public void SetOfStrowDoll()
        {
            if (!isOutSideOperation)
            {
                // Turns by a random amount, launches a StrowDollKamikaze from itself, then marks
                // itself Dead so Alice's Update drops it.
                _direction += (short)randomCore.Next(360);
                StrowDollKamikaze skama = new StrowDollKamikaze(this, 30);
                skama.SetBulletData(1, false, false, 20, false);
                MainForm.AddReserved(skama);
                state = STATE.Dead;
            }
        }

        public override void ColledAction(BaseCharactor b)
        {
            if (b is Box)
            {
                Box box = b as Box;
                // Moving boxes owned by someone else are passed through. Any other box contact
                // undoes the last step by subtracting _v.
                if (box.IsMove() && !box.Parent.Equals(this)) return;
                else
                {
                    _position -= _v;
                    return;
                }
            }
        }

        public enum FORMATION
        {
            Circle,
            Front,
            Side,
            /// <summary>
            /// Sentinel used only to wrap Alice's formation cycle; it has no arrangement of its
            /// own.
            /// </summary>
            End
        }
    }
}
