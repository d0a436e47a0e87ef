/*
 * Defines a playable character whose charge skill fires one UdongeSkillCharge and whose skill
 * fires a burst of UdongeSkill shots over 25 calls. Both hand each shot to SetAttack, pay stamina,
 * and return control in the Stay state once actionTime passes stopTime.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Windows.Forms;
using AltaZa;
using Device = Microsoft.DirectX.Direct3D.Device;

namespace AltaZa
{
    class Udonge:Charctor
    {
        public Udonge(string charaName, Vector2 firstPosition,MapChip[,] mc)
            : base(charaName, firstPosition, mc)
        {
        power=10;
        defenceCoefficient=1.0f;
        weight=40;
        chargeSpeed=1.0f;
        recoverSpeed=0.2f;
        _speed=3.0f;
            pStamina=10;
        fromTitle=FROMTITLE.永夜抄;
            DefParameter = new DefaultParameter();
            DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
        }

        protected override void ChargeSkill()
        {
            if (stamina < 30 && canControll) { return; }
            canControll = false;
            if (actionTime == 0)
            {
                MainForm.SetOfSound("udonge");
                Attack attack = new UdongeSkillCharge("zayaku", 1, 1, 32, 32, false, 9f, this, 0, 8.0f, 1.0f);
                attack.SetBulletData(15, false, false, 6, true);
                SetAttack(attack);
                StaminaRegulate(-30);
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

        protected override void Skill()
        {
            if (stamina < 10 && canControll) { return; }
            canControll = false;
            // Shots fire at actionTime 0, 6, 12, 18 and 24, five in all. Each costs 2.5 stamina,
            // 12.5 in total, and the stamina check only applies before the burst starts.
            if (actionTime < 25)
            {
                if (actionTime == 0||actionTime%6==0)
                {
                    MainForm.SetOfSound("shot1");
                    Attack attack = new UdongeSkill(this);
                    // The last shot, at actionTime 24, gets 2 instead of 10 as its fourth bullet
                    // setting.
                    attack.SetBulletData(3, false, true, actionTime == 24 ? 2 : 10, false);
                    SetAttack(attack);
                    StaminaRegulate(-2.5f);
                }
                // stopTime 24 makes the burst end on the call where actionTime reaches 25, right
                // after the last shot.
                stopTime = 24;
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
