/*
 * Defines the Moko fighter, with a ring-shot skill, a three-way charge skill and a comeback move.
 * Skill and ChargeSkill call the base versions first, then follow the usual pattern: start on
 * actionTime 0, count calls, release control. HitStop can trade a hit for the Resurrection object
 * held in r. Update keeps Moko hidden, unhittable and under outside operation for as long as
 * r.Flag stays set.
 */
using Microsoft.DirectX;

namespace AltaZa
{
    class Moko : Charctor
    {
        public Moko(string charaName, Microsoft.DirectX.Vector2 firstPosition, MapChip[,] mc)
            : base(charaName, firstPosition , mc)
		{
            power = 12;		// 攻撃力
			defenceCoefficient = 1.15f;	// 防御力
			weight = 40;		// 体重
			chargeSpeed = 1.1f;	// 溜まる速さ
			recoverSpeed = 0.35f;	// スタミナの回復速度
			_speed = 2.6f;		// 速さ
			pStamina = 15;
            r = new Resurrection(this);
            fromTitle = FROMTITLE.永夜抄;
            DefParameter = new DefaultParameter();
            DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
		}

        protected override void Skill()
        {
            base.Skill();
            if (stamina < 15f && canControll)
            {
            }
            else
            {
                canControll = false;
                if (actionTime == 0)
                {
                    MainForm.SetOfSound("shot1");
                    // One speed for the whole ring: Next(20, 40) scaled by 0.1, e.g. 25 gives 2.5.
                    float a = randomCore.Next(20, 40) * 0.1f;
                    System.Drawing.Rectangle rect = new System.Drawing.Rectangle(96, 224, 16, 18);
                    // All 16 bullets start from one point 20 units from Moko in a random
                    // direction.
                    Microsoft.DirectX.Vector2 v = this._position + Poler(randomCore.Next(0, 360), 20); ;
                    // Angles step by 22 degrees from 0 up to 330, so the last gap, from 330 back
                    // round to 0, is 30 degrees.
                    for (int i = 0; i < 16; i++)
                    {
                        NormalBullet o = new NormalBullet("shot1", rect, this, v, a, 4.0f, 1f, (short)(22 * i), 0);
                        o.SetBulletData(10f, true, true, 5);
                        MainForm.AddReserved((o));
                    }
                    StaminaRegulate(-15f);
                    stopTime = 10;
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
            base.ChargeSkill();
            if (stamina < 30f && canControll)
            {
            }
            else
            {
                canControll = false;
                if (actionTime == 0)
                {
                    MainForm.SetOfSound("shot3");
                    // i from -1 to 1 gives three shots, at _direction - 30, _direction and
                    // _direction + 30.
                    for (int i = -1; i < 2; i++)
                    {
                        Attack a = new MokoSkillCharge("meny", 4, 0, 48, 48, false, 0.02f, this, 300, 19f, 1f, (short)(_direction +30 * i ));
                        a.SetBulletData(15f , false, false, 20);
                        MainForm.AddReserved(a);
                    }
                    StaminaRegulate(-30f);
                    stopTime = 40;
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

        protected override void HitStop()
        {
            base.HitStop();

            // The comeback needs more than 50 stamina, hitStopTime at 1 or below, and B held on
            // the parent's controller. It then clears damage and hit stop and costs 100 stamina.
            if (stamina > 50)
            {
                if (hitStopTime <= 1 && parent.Controller.IsPress(parent.Controller.B))
                {
                    r.Initialize();
                    MainForm.AddReserved(r);
                    damage = 0;
                    hitStopTime = 0;
                    unvFlag = false;
                    _hitflag = false;
                    _drawFlag = false;
                    state = STATE.Stay;
                    // Moko stays out of play while r runs; Update below renews these flags on each
                    // call while r.Flag is set.
                    isOutSideOperation = true;
                    MainForm.SetOfSound("pichun");
                    StaminaRegulate(-100f);
                }
            }
        }

        Resurrection r;
        public override void Update()
        {
            base.Update();
            if (r.Flag)
            {
                this._hitflag = false;
                this._drawFlag = false;
                isOutSideOperation = true;
            }
        }


    }
}
