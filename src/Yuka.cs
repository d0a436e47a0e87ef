/*
 * Defines the Yuka fighter, which plants seeds and later sets them off. Skill plants a Seed and
 * tracks it in the count list, up to 10 at a time, and Update drops dead seeds from that list.
 * ChargeSkill releases every tracked seed not under outside operation. Attack has a light and a
 * heavy form, chosen by stamina and a full charge. DashMove is only a walk, and UnisonAttack runs
 * the joint attack with Marisa until its object is dead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.DirectX;

namespace AltaZa
{
    class Yuka : Charctor
    {
        /// <summary>
        /// Live seeds planted by Skill; Update removes each one once IsDead is true.
        /// </summary>
        System.Collections.Generic.List<Seed> count;
        UnisonMarisaYuka unisonA;

        public Yuka(string charaName, Microsoft.DirectX.Vector2 firstPosition, MapChip[,] mc)
            : base(charaName, firstPosition , mc)
		{
            power = 20;		// 攻撃力
			defenceCoefficient = 1f;	// 防御力
			weight = 44;		// 体重
			chargeSpeed = 1f;	// 溜まる速さ
			recoverSpeed = 0.2f;	// スタミナの回復速度
			_speed = 2f;		// 速さ
			pStamina = 10;
			count = new System.Collections.Generic.List<Seed>();
            fromTitle = FROMTITLE.花映塚;
            unisonA = new UnisonMarisaYuka(this);
            DefParameter = new DefaultParameter();
            DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
		}

        protected override void UnisonAttack()
        {
            if (unison is Marisa)
            {
                canControll = false;
                if (actionTime == 0)
                {
                    MainForm.SetOfSound("shot1");
                    unisonA.Init(this);
                    SetAttack(unisonA);
                    StaminaRegulate(-100);

                    stopTime = 0;
                    // Registers the pair only if Marisa has not already started its side.
                    if (!unison.IsUnison)
                    {
                        GameSystem.AddUnisonAttack("yuka", "marisa");
                        ((Marisa)unison).SetOfUnison(this);
                    }
                    canUnison = false;
                }
                actionTime++;
                // The move ends when the joint attack object is dead; stopTime is never compared.
                if (unisonA.IsDead())
                {
                    canControll = true;
                    state = STATE.Stay;
                    actionTime = 0;
                    stopTime = 0;
                }
            }
        }

        protected override void DashMove()
        {
            // Dashing uses the plain base walk, so holding D moves Yuka no faster than walking.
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
                float _size = 1.0f;
                // This local count, passed to SetBulletData, hides the seed list field of the same
                // name inside Attack.
                int count = 10;
                if (actionTime == 0)
                {
                    bool flag;
                    // A heavy attack needs more than 20 stamina and a full charge. It doubles
                    // power (20 to 40), stamina cost (10 to 20) and the count (10 to 20), and
                    // locks for 20 instead of 10.
                    if (stamina > 20f && charge >= 100)
                    {
                        _power *= 2;
                        _needStamina *= 2;
                        count *= 2;
                        stopTime = 20;
                        MainForm.SetOfSound("attackHeavy");
                        flag = true;
                    }
                    else
                    {
                        stopTime = 10;
                        MainForm.SetOfSound("attackLight");
                        flag = false;
                    }
                    StaminaRegulate(_needStamina);
                    Attack a = new YukaAttack("meny", 1, 1, 16, 32, false, 6, this, 10, 8f, _size, flag);
                    a.SetBulletData(_power, true, false , count );
                    charge = 0;
                    attackList.Add(a);
                }

                // actionTime is raised only after this test, so stopTime 10 frees control on the
                // twelfth call and 20 on the twenty-second.
                if (actionTime > stopTime)
                {
                    actionTime = 0;
                    canControll = true;
                    state = STATE.Stay;
                    stopTime = 0;
                }
                else
                {
                    actionTime++;
                }
            }
        }
        protected override void Skill()
        {
            if (stamina < 15 && canControll)
            {
            }
            else {
                canControll = false;
                // With 10 seeds already live, nothing is planted or paid, and the move ends in
                // this same call, since actionTime passes stopTime 0.
                if (actionTime == 0 && count.Count < 10)
                {
                    MainForm.SetOfSound("shot1");
                    Seed s = new Seed("", _position, map, this);
                    StaminaRegulate(-15f);
                    stopTime = 10;
                    count.Add(s);
                    MainForm.AddReserved(s);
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
            if (stamina < 20f && canControll)
            {
            }
            else {
                // With no seeds there is no cost and no lock: actionTime goes to 1 and the move
                // ends in this same call.
                if (actionTime == 0 && count.Count > 0)
                {
                    MainForm.SetOfSound("amulet");
                    foreach (Seed s in count)
                    {
                        if (!s.IsOutSideOperation) s.SetOfRelease();
                    }
                    StaminaRegulate(-20f);
                    stopTime = 60;
                    canControll = false;
                }
                actionTime++;
                if (actionTime > stopTime)
                {
                    canControll = true;
                    state = STATE.Stay;
                    this._hitflag = true;
                    this._drawFlag = true;
                    actionTime = 0;
                    stopTime = 0;
                }
            }
        }

        public override void Update()
        {
            base.Update();
            // Walking backwards keeps the indexes of entries not yet checked valid while entries
            // are removed.
            for (int i = count.Count - 1; i >= 0; i--)
            {
                if (count[i].IsDead())
                {
                    count.Remove(count[i]);
                }
            }
        }
    }
}
