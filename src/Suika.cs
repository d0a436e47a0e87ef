/*
 * Defines the Suika fighter, with a super mode, a toggling charge skill and a joint attack with
 * Yugi. SetOfSuperMode and ResetSuperMode swap stats and sprite scale. While isSuperMode is set,
 * the skill objects get the longer value and small hits are ignored. ChargeSkill keeps its
 * SuikaSkillCharge in sc: the first use creates it and the next use releases it. Update drives sc
 * directly while IsStay holds and forgets it once IsAttractObject turns false.
 */
namespace AltaZa
{
    class Suika : Charctor
    {
        public Suika(string charaName, Microsoft.DirectX.Vector2 firstPosition , MapChip[,] mc)
            : base(charaName, firstPosition  , mc)
		{
            power = 14;
            defenceCoefficient = 1.2f;
            weight = 38;
            chargeSpeed = 1.2f;
            recoverSpeed = 0.2f;
            _speed = 3.1f;
            pStamina = 11;
            fromTitle = FROMTITLE.萃夢想;
            DefParameter = new DefaultParameter();
            DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
		}
        bool isSuperMode;

        /// <summary>
        /// Besides the stats, this makes Suika hittable again, clears IsUnvFlag and ends outside
        /// operation.
        /// </summary>
        public void SetOfSuperMode()
        {
            isSuperMode = true;
            defenceCoefficient = 0.8f;
            power = 18;
            recoverSpeed = 0.4f;
            _speed = 1.5f;
            _scale = 3.0f;
            _hitflag = true;
            IsUnvFlag = false;
            isOutSideOperation = false;
        }

        /// <summary>
        /// Puts back the constructor values of these stats and the normal scale.
        /// </summary>
        public void ResetSuperMode()
        {
            power = 14;
            defenceCoefficient = 1.2f;
            chargeSpeed = 1.2f;
            recoverSpeed = 0.2f;
            _speed = 3.1f;
            _scale = 1.0f;
            isSuperMode = false;
        }

        SuikaSkillCharge sc = null;
        protected override void UnisonAttack()
        {
            if (unison is Yugi)
            {
                canControll = false;
                if (actionTime == 0) {
                    // stopTime 1 keeps control locked for two calls; the joint attack object runs
                    // on its own once handed to AddReserved.
                    stopTime = 1;
                    StaminaRegulate(-100f);
                    if (!unison.IsUnison)
                    {
                        GameSystem.AddUnisonAttack("suika", "yugi");
                        ((Yugi)unison).SetOfUnison(this);
                    }
                    canUnison = false;
                    UnisonSuikaYugi u = new UnisonSuikaYugi(this, (Yugi)unison);
                    MainForm.AddReserved(u );
                }
                actionTime++;
                if (actionTime > stopTime) {
                    canControll = true;
                    state = STATE.Stay;
                    actionTime = 0;
                    stopTime = 0;
                }
            }
        }

        protected override void Skill()
        {
            if (stamina < 8f && canControll)
            {
            }
            else
            {
                canControll = false;
                if (actionTime == 0)
                {
                    MainForm.SetOfSound("chibi");
                    // Super mode passes 600 instead of 300, along with the flag itself.
                    SuikaSkill a = new SuikaSkill(3f, this, isSuperMode ? 600 : 300,isSuperMode );
                    MainForm.AddReserved(a);
                    StaminaRegulate(-8f);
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
        protected override void ChargeSkill()
        {
            // Creating sc needs 30 stamina. Releasing an existing one needs none, since the check
            // then only stops on stamina below 0.
            int num = sc == null ? 30 : 0;
            if (stamina < num && canControll) {
            }
            else {
                canControll = false;
                if (actionTime == 0) {
                    if (sc == null)
                    {
                        MainForm.SetOfSound("sukima");
                        sc = new SuikaSkillCharge(180, this , isSuperMode );
                        MainForm.AddReserved(sc);
                        StaminaRegulate(-30f);
                        // Spawning locks control for 301 calls; releasing locks it for 11.
                        stopTime = 300;
                    }
                    else {
                        sc.SetOfRelease();
                        sc = null;
                        stopTime = 10;
                    }
                }
                actionTime++;
                if (actionTime > stopTime) {
                    canControll = true;
                    state = STATE.Stay;
                    actionTime = 0;
                    stopTime = 0;
                }
            }
        }

        public override void Update()
        {
            base.Update();
            // While sc is in its stay phase, Suika calls sc.Update itself. It drops sc once
            // IsAttractObject is false, so the next charge skill makes a new one.
            if (sc != null)
            {
                if (sc.IsStay)
                {
                    sc.Update();
                    if (!sc.IsAttractObject) sc = null;
                }
            }
        }

        public override void SetDamaged(EffectDamage e)
        {
            if (isSuperMode)
            {
                // In super mode a hit under 20 damage is ignored; e.g. 15 returns here, while 20
                // goes through.
                if (e.Damage < 20) return;
            }
            base.SetDamaged(e);
        }
    }
}
