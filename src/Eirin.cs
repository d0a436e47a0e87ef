/*
 * Sets up the Eirin fighter's stats and its two special moves. Skill and ChargeSkill follow one
 * pattern. A call with actionTime at 0 plays a sound, hands a new attack object to SetAttack, pays
 * stamina and sets stopTime. Each call then raises actionTime, and once it passes stopTime,
 * control comes back and the state returns to Stay.
 */
namespace AltaZa
{
    class Eirin : Charctor
    {
        public Eirin(string charaName, Microsoft.DirectX.Vector2 firstPosition, MapChip[,] mc)
            : base(charaName, firstPosition , mc)
		{
            power = 9;
            defenceCoefficient = 1.05f;
            weight = 43;
            chargeSpeed = 0.9f;
            recoverSpeed = 0.35f;
            _speed = 2.7f;
            pStamina = 10;
            fromTitle = FROMTITLE.永夜抄;
            // DefParameter is filled from the fields just assigned, so it must come after them to
            // record these starting values.
            DefParameter = new DefaultParameter();
            DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
		}

        protected override void Skill()
        {
            // Too little stamina while still in control does nothing this call. Once canControll
            // is false the move runs to its end whatever the stamina. The check asks for 5
            // although the move costs 4.
            if (stamina < 5f && canControll)
            {
            }
            else
            {
                canControll = false;
                if (actionTime == 0)
                {
                    MainForm.SetOfSound("shot1");
                    Attack a = new EirinSkill("meny", 1, 1, 32, 32, false, 4f, this, 60, 14f, 1f);
                    SetAttack(a);
                    StaminaRegulate(-4f);
                    stopTime = 5;
                }
                actionTime++;
                // actionTime is raised before this test, so with stopTime 5 control returns on the
                // sixth call, and with 30 on the thirty-first.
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
            if (stamina < 30f && canControll)
            {
            }
            else {
                canControll = false;
                if (actionTime == 0)
                {
                    MainForm.SetOfSound("shot3");
                    Attack a = new EirinSkillCharge("shot1", 1, 1, 30, 30, false, 2.2f, this, 0, 8f, 1f);
                    a.SetBulletData(15f, false , false , 20  );
                    SetAttack(a);
                    StaminaRegulate(-30f);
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
}
