/*
 * Defines a playable character that lays up to four RanSkill circles with its skill and, with its
 * charge skill, sends out a RanSkillCharge object that is given the list of those circles. The
 * list is shared state: Skill adds circles and evicts the oldest beyond four, ChargeSkill flags
 * every entry, and Update drops dead entries after the base update. Neither skill places anything
 * while the previous chen object is alive. The unison attack with Yukari queues a combined attack
 * and hides this character.
 */
using System.Collections.Generic;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Windows.Forms;
using AltaZa;
using Device = Microsoft.DirectX.Direct3D.Device;

namespace AltaZa
{
    class Ran:Charctor
    {
        /// <summary>
        /// Live circles, oldest first; Skill caps the list at four.
        /// </summary>
        private List<RanSkill> list;
        /// <summary>
        /// Null until the first charge skill; afterwards it holds the last RanSkillCharge made.
        /// </summary>
        private RanSkillCharge chen;

        public Ran(string charaName, Vector2 firstPosition,MapChip[,] mc)
            : base(charaName, firstPosition, mc)
        {
        power=9;
        defenceCoefficient=0.97f;
        weight=42;
        chargeSpeed=1.1f;
        recoverSpeed=0.25f;
        _speed=2.8f;
            pStamina=10;
            list = new List<RanSkill>();
        fromTitle=FROMTITLE.妖々夢;
            DefParameter = new DefaultParameter();
            DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
        }

        protected override void UnisonAttack()
        {
            if (unison is Yukari)
            {
                canControll = false;
                if (actionTime == 0)
                {
                    stopTime = 1;
                    StaminaRegulate(-100);
                    UnisonYukariRan attack = new UnisonYukariRan((unison as Yukari), this);
                    MainForm.AddReserved(attack);
                    // Marks the character airborne, sets IsUnvFlag, and turns off the hit and draw
                    // flags; this method does not set them back when the action ends.
                    isAir = true;
                    IsUnvFlag = true;
                    _hitflag = false;
                    _drawFlag = false;
                    if (!unison.IsUnison)
                    {
                        GameSystem.AddUnisonAttack("ran", "yukari");
                        unison.SetOfUnison(this);
                    }
                    canUnison = false;
                }
                actionTime++;
                // stopTime 1 keeps the action for two calls: actionTime becomes 1, then 2.
                if (actionTime>stopTime)
                {
                    canControll = true;
                    state = STATE.Stay;
                    actionTime = 0;
                    stopTime = 0;
                }
            }
        }

        protected override void Skill()
        {
            if (stamina < 20 && canControll) { return; }
            canControll = false;
            // While chen is alive no circle is placed and no stamina is spent, and the action ends
            // on this call because stopTime is 0.
            if (actionTime == 0&&(chen==null||chen.IsDead()))
            {
                MainForm.SetOfSound("sakuyaSkill");
                RanSkill attack = new RanSkill("circle_s", 1, 1, 64, 64, false, 0f, this, 600,100, 1f);
                SetAttack(attack);
                StaminaRegulate(-20);
                stopTime = 30;

                // Placing a circle while four are out first kills and removes the oldest. For
                // example, with four out, list[0] dies and the new circle becomes list[3].
                if (list.Count >= 4)
                {
                    list[0].Death();
                    list.Remove(list[0]);
                }
                list.Add(attack);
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
            // Needs at least two live circles and no live chen.
            if (actionTime == 0 && list.Count>1&&(chen==null||chen.IsDead()))
            {
                MainForm.SetOfSound("sakuyaSkill");

                chen = new RanSkillCharge("meny", 1, 1, 32, 32, true, 10f, this, 0, 13.0f, 1.0f,list);
                MainForm.AddReserved(chen);

                StaminaRegulate(-30);
                stopTime = 20;
                // Every circle in the list is flagged IsChargeSkill after the list has been handed
                // to the new chen.
                for (int i = 0; i < list.Count; i++) { list[i].IsChargeSkill = true; }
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

        public override void Update()
        {
            base.Update();
            // Walks backwards so that removing an entry does not skip the one after it.
            for (int i = list.Count-1; i >=0; i--)
            {
                if(list[i].IsDead()){
                    list.Remove(list[i]);
                }
            }
        }
    }
}
