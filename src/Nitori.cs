/*
 * Defines a playable character built around one reusable arm object. The skill launches the arm, a
 * second use releases it, and walking, charged movement and dashing are blocked while it is alive.
 * The charge skill fires one missile and applies an EffectDamage pointing behind the character to
 * the character itself. The unison attack works only with Utsuho and fires a missile every 30
 * counts. Each action raises actionTime per call and returns control in the Stay state when its
 * end condition holds.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Windows.Forms;
using AltaZa;
using Device = Microsoft.DirectX.Direct3D.Device;

namespace AltaZa
{
    class Nitori:Charctor
    {
        /// <summary>
        /// Single arm instance. SetOfDeath in the constructor makes it start dead, so the first
        /// Skill call launches it.
        /// </summary>
        NitoriSkill arm;
        public Nitori(string charaName, Vector2 firstPosition,MapChip[,] mc)
            : base(charaName, firstPosition, mc)
        {
        power=8;
        defenceCoefficient=0.9f;
        weight=40;
        chargeSpeed=0.8f;
            recoverSpeed = 0.23f; _speed = 2.6f;
            pStamina =7;
            arm = new NitoriSkill("arm",1,1,16,16,false,5.0f,this,0,5.0f,1.0f);
            arm.SetOfDeath(); 
        fromTitle=FROMTITLE.風神録;
            DefParameter = new DefaultParameter();
            DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
        }

        protected override void UnisonAttack()
        {
            // Any other unison partner does nothing here and leaves the state as it is.
            if (unison is Utsuho)
            {
                canControll = false;
                if (actionTime == 0)
                {
                    MainForm.SetOfSound("missle");
                    UnisonUtsuhoNitori attack=new UnisonUtsuhoNitori(this);
                    attack.SetBulletData(1.0f, false, true, 30, false);
                    MainForm.AddReserved(attack);
                    StaminaRegulate(-100);
                    // The pair is registered only once: if the partner is not yet in unison, it is
                    // recorded with GameSystem and told to join this character.
                    if(!unison.IsUnison){GameSystem.AddUnisonAttack("nitori", "utsuho");unison.SetOfUnison(this);}
                    stopTime = 100;
                    canUnison = false;
                }
                else if (actionTime % 30 == 0)
                {
                    MainForm.SetOfSound("missle");
                    UnisonUtsuhoNitori attack = new UnisonUtsuhoNitori(this);
                    attack.SetBulletData(1.0f, false, true, 30, false);
                    MainForm.AddReserved(attack);
                }
                actionTime++;
                if (actionTime > stopTime)
                {
                    canControll = true;
                    state = STATE.Stay;
                    actionTime = 0;
                    stopTime = 0;
                }
            }
        }

        protected override void ChargeSkill()
        {
            // The base charge-skill logic runs first on every call of the action.
            base.ChargeSkill();
            if (stamina < 15 && canControll) { return; }
            canControll = false;
            if (actionTime == 0)
            {
                MainForm.SetOfSound("missle");
                 NitoriSkillCharge attack=new NitoriSkillCharge("meny",1,1,32,64,false,2.0f,this,0,16f,1f);
                 attack.SetBulletData(1.0f, false, true, 30, false);
                 MainForm.AddReserved(attack);
                 StaminaRegulate(-40);
                 stopTime = 30;
                 // The damage effect points opposite the facing direction (_direction + 180) and
                 // is applied to this character through SetEffect.
                 EffectDamage setEffect = new EffectDamage(13f, 20, false, _direction+180);
                 SetEffect(setEffect);
            }

            actionTime++;
            if (actionTime > stopTime)
            {
                canControll = true;
                state = STATE.Stay;
                actionTime = 0;
                stopTime = 0;
            }
        }

        protected override void Skill()
        {
            if (stamina < 12 && canControll) { return; }
            canControll = false;
            if (actionTime == 0)
            {
                // The arm is launched only if it is dead; otherwise the same input sends
                // SetRelease to the arm already out.
                if (arm.IsDead())
                {
                    MainForm.SetOfSound("shot1");
                    arm.Init(this,10F);
                    StaminaRegulate(-12);
                    stopTime = 5;
                    MainForm.AddReserved(arm);
                }
                else
                {
                    arm.SetRelease();
                }
            }

            actionTime++;
            // This action ends when the arm dies or reports IsCatch, not by stopTime, so the
            // stopTime of 5 set above does not time it.
            if (arm.IsDead()||arm.IsCatch)
            {
                canControll = true;
                state = STATE.Stay;
                actionTime = 0;
                stopTime = 0;
            }
        }
        /// <summary>
        /// All three movement overrides pass through to the base only while the arm is dead.
        /// </summary>
        protected override void Move()
        {
            if (arm.IsDead())
                base.Move();
        }
        protected override void ChargeMove() { if (arm.IsDead())base.ChargeMove(); }
        protected override void DashMove() { if (arm.IsDead())base.DashMove(); }
    }
}
