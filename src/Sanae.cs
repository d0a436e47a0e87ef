/*
 * Defines a playable character whose skill fires two side-by-side shots and whose charge skill
 * fires a three-way spread. Each action spends stamina and queues its shots with
 * MainForm.AddReserved on the call where actionTime is 0, then returns control in the Stay state
 * once actionTime passes stopTime.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Windows.Forms;
using AltaZa;
using Device = Microsoft.DirectX.Direct3D.Device;

namespace AltaZa
{
    class Sanae:Charctor
    {
        public Sanae(string charaName, Vector2 firstPosition,MapChip[,] mc)
            : base(charaName, firstPosition, mc)
        {
        power=10;
        defenceCoefficient=1.0f;
        weight=42;
        chargeSpeed=0.9f;
        recoverSpeed=0.3f;
        _speed=3.0f;
            pStamina =10;
        fromTitle=FROMTITLE.風神録;
            DefParameter = new DefaultParameter();
            DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
        }

        protected override void Skill()
        {
            if (stamina < 5 && canControll) { return; }
            canControll = false;
            if (actionTime == 0)
            {
                MainForm.SetOfSound("shot1");
                // m takes only -1 and 1, so each of the two shots is shifted 15 units to one side,
                // perpendicular to _direction (at _direction - 90 and _direction + 90).
                for (int m = -1; m < 2; m += 2)
                {
                    Attack attack = new SanaeSkill("meny", 1, 1, 16, 32, false, 4.0f, this, 0, 6.0f, 1.0f);
                    attack.Position += Poler(_direction + 90 * m, 15.0f);
                    attack.SetBulletData(5, false, false, 5, false);
                    MainForm.AddReserved(attack);
                }
                // One charge of 10 stamina pays for both shots.
                StaminaRegulate(-10);
                stopTime = 10;
            }

            actionTime++;
            if (actionTime > stopTime)
            {
                canControll = true;
                state = STATE.Stay;
                actionTime = 0;
                stopTime=0;
            }
        }

        protected override void ChargeSkill()
        {
            // The base charge-skill logic runs first on every call of the action.
            base.ChargeSkill();
            if (stamina < 35 && canControll) { return; }
            canControll = false;
            if (actionTime == 0)
            {
                MainForm.SetOfSound("shot3");
                SanaeSkillCharge attack;
                for (int i = -1; i < 2;i++ )
                {
                attack = new SanaeSkillCharge("shot1", 1, 1, 18, 28, false, 2.0f, this, 30, 5.0f, 1.0f);
                // i runs -1, 0 and 1, turning the three bullets to 45 degrees either side of the
                // direction set at construction and straight along it.
                attack.Direction += (short)(45 * i);
                attack.SetBulletData(20, true, false, 20, true);
                MainForm.AddReserved(attack);
                }
                StaminaRegulate(-35);
                // Locks control for 60 counts, ending on the 61st call.
                stopTime = 60;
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
