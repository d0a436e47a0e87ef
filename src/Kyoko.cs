/*
 * Character whose stats are also copied into DefaultParameter. Its tap skill spawns one KyokoSkill
 * projectile, calls StaminaRegulate with -8 and locks control until actionTime passes 9. Its
 * charge skill launches a reusable charge object and stays locked until that object stops
 * charging.
 */
using Microsoft.DirectX;

namespace AltaZa
{
	internal class Kyoko : Charctor
	{
		KyokoChargeSkill cs;
		public Kyoko(string charaName, Vector2 firstPosition, MapChip[,] mc) : base(charaName, firstPosition, mc)
		{
            power = 11;
            defenceCoefficient = 1.1f;
            weight = 38;
            chargeSpeed = 1.2f;
            recoverSpeed = 0.15f;
            _speed = 3.3f;
            pStamina = 11;
			fromTitle = FROMTITLE.DB;

            cs = new KyokoChargeSkill(this);

            DefParameter = new DefaultParameter();
            DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
		}
		protected override void Skill()
		{
			// The 7-stamina check applies only while controllable; the ongoing shot is not
			// rechecked.
			if(stamina < 7 && canControll)return;
			canControll = false;

			if(actionTime == 0)
			{
				MainForm.SetOfSound("shot1");
				KyokoSkill kpshot = new KyokoSkill(this);
				kpshot.SetBulletData(10,false,false,10,true);
				MainForm.AddReserved(kpshot);
				
				StaminaRegulate(-8);
				stopTime = 9;
			}

			actionTime++;
			if(actionTime > stopTime)
			{
				canControll = true;
				state = STATE.Stay;
				actionTime = 0;
				stopTime = 0;
			}
		}

		protected override void ChargeSkill()
		{
			base.ChargeSkill ();
			if(stamina < 30 && canControll)return;
			
			canControll =false;

			if(actionTime == 0)
			{
				// The charge object is reused and only reset when inactive, but
				// StaminaRegulate(-30) runs either way.
				if(!cs.Flag)
				{
					MainForm.SetOfSound("kanakoCharge");
					cs.Init(this);
					MainForm.AddReserved(cs);
					stopTime = 30;
				}
				StaminaRegulate(-30);
			}
			actionTime++;
			// Unlike Skill, this ends on the charge object's IsCharge rather than on stopTime.
			if(!cs.IsCharge)
			{
				canControll = true;
				state = STATE.Stay;
				actionTime = 0;
				stopTime = 0;
			}
		}
	}
}
