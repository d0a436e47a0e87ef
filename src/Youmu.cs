/*
 * Defines a playable character whose skill fires one YoumuSkill through SetAttack and whose charge
 * skill relaunches the single YoumuSkillCharge object made in the constructor. The skill ends by
 * stopTime, while the charge skill keeps control locked until that object reports IsDead.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Windows.Forms;
using AltaZa;
using Device = Microsoft.DirectX.Direct3D.Device;

namespace AltaZa
{
    class Youmu:Charctor
    {
        private YoumuSkillCharge skill;

        public Youmu(string charaName, Vector2 firstPosition,MapChip[,] mc)
            : base(charaName, firstPosition, mc)
        {
        power=10;
        defenceCoefficient=1.0f;
        weight=40;
        chargeSpeed=1.0f;
        recoverSpeed=0.2f;
        _speed=3.0f;
            pStamina=10;
        fromTitle=FROMTITLE.妖々夢;
            // The one charge object, reset by Init and queued again on each use.
            skill = new YoumuSkillCharge("meny", 1, 1, 24, 32, false, 20.0f, this, 20, 15.0f, 1.0f);
            DefParameter = new DefaultParameter();
            DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
        }

        protected override void Skill()
        {
            if (stamina < 15 && canControll) { return; }
            canControll = false;
            if (actionTime == 0)
            {
                MainForm.SetOfSound("shot1");
                Attack attack = new YoumuSkill("myon", 1, 1, 32, 32, false, 10f, this, 0, 10.0f, 1.0f);
                attack.SetBulletData(14, false, false, 5, true);
                SetAttack(attack);
                StaminaRegulate(-12);
                stopTime = 15;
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
            if (stamina < 30 && canControll) { return; }
            canControll = false;
            if (actionTime == 0)
            {
                // Init is called on the same object every time, so each charge reuses it instead
                // of building a new one.
                skill.Init(this);
                MainForm.AddReserved(skill);
                StaminaRegulate(-30);
            }

            actionTime++;
            // No stopTime is used here; the charge ends only when the charge object dies.
            if (skill.IsDead())
            {
                canControll = true;
                state = STATE.Stay;
                actionTime = 0;
                stopTime = 0;
            }
        }

    }
}
