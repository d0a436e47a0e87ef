/*
 * Defines the Hina fighter, which reads input itself and keeps a looping animation. CheckKeyState
 * turns controller input into a state each frame and saves the previous state in beforeState,
 * which Attack uses to resume what Hina was doing. The animation counter runs in Update, twice per
 * frame while dashing. Attack aims its bullet from animationPattern rather than _direction.
 * DashMove, Move and ChargeMove replace the base movement with their own stamina and charge rules,
 * and SetDamaged throws out an extra Yaku object on every hit.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace AltaZa
{
    class Hina : Charctor
    {
        /// <summary>
        /// State as it was when CheckKeyState began this frame; Attack restores it when the shot
        /// ends.
        /// </summary>
        STATE beforeState;

        public Hina(string charaName, Vector2 firstPosition,  MapChip[,] mc)
            : base(charaName, firstPosition , mc)
        {
            power = 10;
            defenceCoefficient = 1.0f;
            weight = 40;
            chargeSpeed = 1.0f;
            recoverSpeed = 0.2f;
            _speed = 3.0f;
            pStamina = 4;
            animationFrameMax = 1;
            DefParameter = new DefaultParameter();
            DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
        }
        
        public override void CheckKeyState(GameController gc)
        {
            beforeState = state;
            if (isOutSideOperation) 
            { 
                state = STATE.Stay ;
            }
            else if (state == STATE.Damaged || state == STATE.HitStop || stopTime > 0)
            {
                // During damage, hit stop or a running move, the state is left alone; only whether
                // D is held is recorded in pushWill.
                if (gc.IsPress(gc.D)) {
                    pushWill = true;
                }
                else {
                    pushWill = false;
                }
            }
            else {
                // a marks that A or B started a charge this frame. With no direction held, the
                // state then stays Charge instead of dropping to Stay.
                bool a = false;
                if (gc.IsPush(gc.A) || gc.IsPush(gc.B))
                {
                    state = STATE.Charge;
                    a = true;
                }
                // Only the first matching test below wins: releases come before directions, and
                // the Left tests come before the Right ones, so holding Left and Right together
                // moves left.
                if (gc.IsUp(gc.A))
                {
                    state = STATE.Attack;
                }
                else if (gc.IsUp(gc.B))
                {
                    if (charge >= 100)
                    {
                        state = STATE.ChargeSkill;
                    }
                    else
                    {
                        state = STATE.Skill;
                    }
                }
                else if (gc.IsUp(gc.C))
                {
                    state = STATE.ItemUse;
                }
                else if (gc.IsPush(gc.Left) && gc.IsPush(gc.Up))
                {
                    // Directions are degrees clockwise from up: 0 up, 90 right, 180 down, 270
                    // left, with the diagonals in between.
                    _direction = 315;
                    // A Charge state at this point, such as one set just above by A or B, turns
                    // into ChargeMove; otherwise holding D picks a dash over a walk.
                    if (state == STATE.Charge)
                    {
                        state = STATE.ChargeMove;
                    }
                    else if (gc.IsPush(gc.D))
                    { state = STATE.DashMove; }
                    else
                    {
                        state = STATE.Move;
                    }
                }
                else if (gc.IsPush(gc.Left) && gc.IsPush(gc.Down))
                {
                    _direction = 225;
                    if (state == STATE.Charge)
                    {
                        state = STATE.ChargeMove;
                    }
                    else if (gc.IsPush(gc.D))
                    { state = STATE.DashMove; }
                    else
                    {
                        state = STATE.Move;
                    }
                }
                else if (gc.IsPush(gc.Left))
                {
                    _direction = 270;
                    if (state == STATE.Charge)
                    {
                        state = STATE.ChargeMove;
                    }
                    else if (gc.IsPush(gc.D))
                    { state = STATE.DashMove; }
                    else
                    {
                        state = STATE.Move;
                    }
                }
                else if (gc.IsPush(gc.Right) && gc.IsPush(gc.Up))
                {
                    _direction = 45;
                    if (state == STATE.Charge)
                    {
                        state = STATE.ChargeMove;
                    }
                    else if (gc.IsPush(gc.D))
                    { state = STATE.DashMove; }
                    else
                    {
                        state = STATE.Move;
                    }
                }
                else if (gc.IsPush(gc.Right) && gc.IsPush(gc.Down))
                {
                    _direction = 135;
                    if (state == STATE.Charge)
                    {
                        state = STATE.ChargeMove;
                    }
                    else if (gc.IsPush(gc.D))
                    { state = STATE.DashMove; }
                    else
                    {
                        state = STATE.Move;
                    }
                }
                else if (gc.IsPush(gc.Right))
                {
                    _direction = 90;
                    if (state == STATE.Charge)
                    {
                        state = STATE.ChargeMove;
                    }
                    else if (gc.IsPush(gc.D))
                    { state = STATE.DashMove; }
                    else
                    {
                        state = STATE.Move;
                    }
                }
                else if (gc.IsPush(gc.Down))
                {
                    _direction = 180;
                    if (state == STATE.Charge)
                    {
                        state = STATE.ChargeMove;
                    }
                    else if (gc.IsPush(gc.D))
                    { state = STATE.DashMove; }
                    else
                    {
                        state = STATE.Move;
                    }
                }
                else if (gc.IsPush(gc.Up))
                {
                    _direction = 0;
                    if (state == STATE.Charge)
                    {
                        state = STATE.ChargeMove;
                    }
                    else if (gc.IsPush(gc.D))
                    { state = STATE.DashMove; }
                    else
                    {
                        state = STATE.Move;
                    }
                }
                else if (!a)
                {
                    state = STATE.Stay;
                }
            }
        }
        protected override void CountFrameUpdate()
        {
            frameCount++;
            // One pattern step per 8 counted frames, wrapping to 0 at animationPatternMax.
            if (frameCount % 8 == 0)
            {
                animationPattern++;
                if (animationPattern >= animationPatternMax)
                {
                    animationPattern = 0;
                }
            }
        }

        public override void Update()
        {
            base.Update();
            if (!isOutSideOperation) {
                CountFrameUpdate();
                // Counting twice while dashing makes frameCount climb by 2 per frame, so the
                // pattern steps every 4 frames instead of 8.
                if (state == STATE.DashMove)
                {
                    CountFrameUpdate();
                }
            }
        }

        protected override void DashMove()
        {
            // Below 5 stamina a dash is just a walk. Otherwise Hina moves at twice the
            // weight-adjusted speed and pays 1 stamina per frame.
            if (stamina < 5f)
            {
                Move();
                return;
            }
            else
            {
                float a = FixFromWeight(_speed, weight);
                _v = Poler(_direction, a * 2f);
                _position += _v;
                StaminaRegulate(-1f);
            }
        }
        protected override void Move()
        {
            float a = FixFromWeight(_speed, weight);
            _v = Poler(_direction, a);
            _position += _v;
            // Walking gives back recoverSpeed stamina each frame, 0.2 with the constructor values.
            StaminaRegulate(recoverSpeed);
        }
        protected override void ChargeMove()
        {
            charge += chargeSpeed;

            // Keeps charge within 0..100; e.g. 99.5 plus 1.0 becomes 100.
            if (charge < 0) { charge = 0; }
            else if (charge > 100) { charge = 100; }
            // Calls the Charctor version of Move, not the override above.
            base.Move();
        }

        protected override void Attack()
        {
            if (stamina < pStamina && canControll)
            {
            }
            else
            {
                canControll = false;
                float _needStamina = -pStamina;
                float _power = power;
                if (actionTime == 0)
                {
                    // Only the sound depends on a full charge; the shot itself is the same either
                    // way, and charge is reset to 0 below.
                    if (stamina > 20 && charge >= 100)
                    {
                        MainForm.SetOfSound("attackHeavy");
                    }
                    else
                    {
                        MainForm.SetOfSound("attackLight");
                    }
                    StaminaRegulate(_needStamina);
                    // The bullet angle comes from animationPattern at 45 degrees a step; e.g.
                    // pattern 3 gives 135.
                    Attack o = new NormalBullet("shot1", new System.Drawing.Rectangle(0, 118, 12, 18), this, Position, 2.8f, 4f, 1f, (short)(45 * animationPattern), 0);
                    o.SetBulletData(10f, false, false, 5);
                    charge = 0;
                    attackList.Add(o );
                    // With stopTime -1 the test below passes on the first call, so the attack
                    // fires and finishes in the same frame.
                    stopTime = -1;
                }
                if (actionTime > stopTime)
                {
                    actionTime = 0;
                    canControll = true;
                    // Returns to the state from before this frame's input. If that was a move,
                    // Move is called now so this frame's step is not lost.
                    state = beforeState;
                    if (state == STATE.Move || state == STATE.ChargeMove)
                    {
                        Move();
                    }
                    stopTime = 0;
                }
                else
                {
                    actionTime++;
                }
            }
        }

        public override void SetDamaged(EffectDamage e)
        {
            base.SetDamaged(e);
            // Each call throws out one Yaku in a random direction at speed 8, after the base
            // damage handling.
            Yaku y = new Yaku("shot1", 1, 1, 30, 30, false, 8f, this, 300, 13f, 1f);
            y.Direction = (short)randomCore.Next(0, 360);
            y.V = Poler(y.Direction , 8);
            MainForm.AddReserved(y);
        }
    }
}
