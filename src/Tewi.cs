/*
 * Defines the Tewi fighter's stats, a short skill and a charge skill that waits for its own object
 * to end. Skill spawns a TewiSkill on its first call and frees control after a fixed count.
 * ChargeSkill keeps its TewiSkillCharge in skill and holds control until that object is dead.
 */
using Microsoft.DirectX.Direct3D;

namespace AltaZa
{
    class Tewi : Charctor
    {
        public Tewi(string charaName, Microsoft.DirectX.Vector2 firstPosition, MapChip[,] mc)
            : base(charaName, firstPosition , mc)
		{
            power = 8;
            defenceCoefficient = 1.05f;
            weight = 38;
            chargeSpeed = 1.2f;
            recoverSpeed = 0.2f;
            _speed = 4f;
            pStamina = 8;
            fromTitle = FROMTITLE.永夜抄;
            DefParameter = new DefaultParameter();
            DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
		}

        protected override void Skill()
        {
            // The gate asks for 5 stamina although the move costs 4; once control is taken, the
            // move finishes regardless of stamina.
            if (stamina < 5f && canControll)
            {
            }
            else
            {
                canControll = false;
                if (actionTime == 0)
                {
                    MainForm.SetOfSound("shot2");
                    Attack a = new TewiSkill("shot1", 1, 1, 18, 28, false, 3f, this, 600, 9f, 1f);
                    a.SetBulletData(12f,false , false, 5);
                    SetAttack(a);
                    StaminaRegulate(-4f);
                    stopTime = 5;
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
        TewiSkillCharge skill;
        protected override void ChargeSkill()
        {
            if (stamina < 20f && canControll)
            {
            }
            else {
                canControll = false;
                // The object is built on the first call that finds skill null, whatever actionTime
                // holds; map is passed by ref.
                if (skill == null)
                {
                    skill = new TewiSkillCharge("meny", 1, 1, 32, 32, false, 0f, this, 60, 10f, 1f, ref map );
                    SetAttack(skill);
                    StaminaRegulate(-20f);
                    // actionTime is never raised here, so the 999 is never reached. The move ends
                    // on the first call that finds skill dead, which also clears skill for the
                    // next use.
                    stopTime = 999;
                }
                else if (skill.IsDead()) {
                    canControll = true;
                    state = STATE.Stay;
                    actionTime = 0;
                    stopTime = 0;
                    skill = null;
                }
            }
        }
    }
}
