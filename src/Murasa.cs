/*
 * Defines a playable character whose skill places a new MurasaSkill through SetAttack and whose
 * charge skill reuses the single anchor object made in the constructor. That anchor is only
 * launched again once it reports IsDead, so one use must finish before the next. Each action
 * spends stamina on the call where actionTime is 0 and releases control in the Stay state once
 * actionTime passes stopTime.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Windows.Forms;
using AltaZa;
using Device = Microsoft.DirectX.Direct3D.Device;

namespace AltaZa
{
    class Murasa:Charctor
    {
        private MurasaSkillCharge anker;

        public Murasa(string charaName, Vector2 firstPosition,MapChip[,] mc)
            : base(charaName, firstPosition, mc)
        {
            power = 12;
            defenceCoefficient = 0.95F;
            weight = 43;
            chargeSpeed = 1.3F;
            recoverSpeed = 0.15F;
            _speed = 3.1F;
            pStamina = 14;
            fromTitle = FROMTITLE.星蓮船;
            // The one anchor object, built here and reset by Init on each charge skill.
            anker = new MurasaSkillCharge("meny", 1, 1, 48, 48, false, 1, this, 0, 18, 1);
            DefParameter = new DefaultParameter();
            DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
        }

        protected override void Skill()
        {
            if (stamina < 15 && canControll) { return; }
            canControll = false;
            if (actionTime == 0)
            {
                MurasaSkill attack = new MurasaSkill("meny", 1, 1, 16, 16, false, 0f, this, 0, 10, 1);
                SetAttack(attack);
                StaminaRegulate(-15);
                stopTime=20;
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

        protected override void ChargeSkill()
        {
            // The base charge-skill logic runs before this character's own, on every call of the
            // action.
            base.ChargeSkill();
            if (stamina < 30 && canControll) { return; }
            canControll = false;
            // While the anchor is still alive nothing is launched and no stamina is spent;
            // stopTime stays 0, so control returns on this call.
            if (actionTime == 0 && anker.IsDead())
            {
                MainForm.SetOfSound("sukima");
                // Init and SetBulletData reset the reused anchor before it is handed to SetAttack.
                anker.Init(this, 0.1f, 60);
                anker.SetBulletData(30, true, false, 30, true); 
                SetAttack(anker);
                StaminaRegulate(-30);
                stopTime = 30;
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
}
