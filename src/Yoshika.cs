/*
 * Yoshika handles input her own way. Holding A or B charges while she stands or moves; releasing A
 * attacks, and releasing B uses the skill, or the charge skill at full charge. Pressing D starts a
 * 10-update step through DashMove, during which she is airborne and shown in a separate animation
 * frame. Charge drops to zero on any update where neither A nor B is held, and her Skill does
 * nothing.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;


namespace AltaZa
{
    class Yoshika : Charctor
    {

        bool isCharge;
        /// <summary>
        /// True while stepTime is counting down; selects the animation frame.
        /// </summary>
        bool isStep;
        /// <summary>
        /// Whether a direction was given when the step began; without one, the step stays in place.
        /// </summary>
        bool isMove;

        int stepTime;

        public Yoshika(string charaName, Vector2 firstPosition, MapChip[,] mc)
            : base(charaName, firstPosition, mc)
        {
            power = 13;
            defenceCoefficient = 1.5f;
            weight = 40;
            chargeSpeed = 1.3f;
            recoverSpeed = 0.2f;
            _speed = 3;
            pStamina = 105;
            animationFrame = 2;
            fromTitle = FROMTITLE.DB;
        }

        protected override void Stay()
        {
            if (isCharge) Charge();
        }

        protected override void Move()
        {
            if (isCharge) Charge();
        }

        protected override void ChargeMove()
        {
            Charge();
        }

        public override void Death()
        {
            // Also tells the EffectYoshikaVirus found in effects to end.
            base.Death();
            (effects.Find((ef) => ef is EffectYoshikaVirus) as EffectYoshikaVirus).SetOfDeath();
        }

        public override void CheckKeyState(GameController gc)
        {
            // Dead characters ignore input, and operation outside play forces Stay.
            if (IsDead()) return;
            else if (isOutSideOperation)
            {
                state = STATE.Stay;
            }
            else if (state == STATE.Damaged || state == STATE.HitStop || stopTime > 0)
            {
                // During damage, hit stop or stopTime, only a D press is recorded in pushWill.
                if (gc.IsPress(gc.D))
                {
                    pushWill = true;
                }
                else pushWill = false;
            }
            else
            {
                // Charging is tracked on every input check, even during a step.
                isCharge = gc.IsPush(gc.A) || gc.IsPush(gc.B);
                // During a step, no new action or direction is taken. Diagonals are tested before
                // single arrows, so two held arrows give a diagonal.
                if (state != STATE.DashMove)
                {
                    if (gc.IsUp(gc.A))
                    {
                        state = STATE.Attack;
                    }
                    else if (gc.IsUp(gc.B))
                    {
                        state = (charge >= 100) ? STATE.ChargeSkill : STATE.Skill;
                    }
                    else if (gc.IsUp(gc.C))
                    {
                        state = STATE.ItemUse;
                    }
                    else if (gc.IsPush(gc.Left) && gc.IsPush(gc.Up)) SetDirection(DIRECTION.LeftUp);
                    else if (gc.IsPush(gc.Left) && gc.IsPush(gc.Down)) SetDirection(DIRECTION.LeftDown);
                    else if (gc.IsPush(gc.Right) && gc.IsPush(gc.Up)) SetDirection(DIRECTION.RightUp);
                    else if (gc.IsPush(gc.Right) && gc.IsPush(gc.Down)) SetDirection(DIRECTION.RightDown);
                    else if (gc.IsPush(gc.Left)) SetDirection(DIRECTION.Left);
                    else if (gc.IsPush(gc.Right)) SetDirection(DIRECTION.Right);
                    else if (gc.IsPush(gc.Down)) SetDirection(DIRECTION.Down);
                    else if (gc.IsPush(gc.Up)) SetDirection(DIRECTION.Up);
                    else state = STATE.Stay;

                    // D overrides the result above and starts a 10-update step; isMove records
                    // whether a direction was chosen.
                    if (gc.IsPress(gc.D))
                    {
                        isMove = state == STATE.Move;
                        state = STATE.DashMove;
                        stepTime = 10;
                        MainForm.SetOfSound("step");
                    }
                }
            }
        }

        public override void Update()
        {
            base.Update();
            // isAir and isStep hold exactly while stepTime is above zero.
            if (stepTime > 0)
            {
                stepTime--;
                isStep = true;
                isAir = true;
            }
            else
            {
                isStep = false;
                isAir = false;
            }
            // Letting go of both A and B loses all charge.
            if (!isCharge) charge = 0;
            CountFrameUpdate();
        }

        protected override void DashMove()
        {
            if (isMove)
            {
                float speedfix = FixFromWeight(Speed, weight);
                // Step speed is halved while charging.
                V = Poler(Direction, speedfix * (isCharge ? 0.5f : 1));
                Position += V;
            }
            if (isCharge) Charge();
            if (stepTime <= 0)
            {
                state = STATE.Stay;
            }
        }

        protected override void CountFrameUpdate()
        {
            animationFrame = isStep ? 1 : 0;
        }

        void SetDirection(DIRECTION dir)
        {
            _direction = (short)dir;
            // Sprite pattern comes from the 45-degree sector of the direction.
            animationPattern = _direction / 45;
            state = STATE.Move;
        }   

        protected override void Skill()
        {
        }

        protected override void ChargeSkill()
        {
            base.ChargeSkill();
        }
    }
}
