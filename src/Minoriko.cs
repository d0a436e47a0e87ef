/*
 * Defines a playable character with fixed stats, a short shot skill and a charge skill that
 * summons a companion. Both skills run over several frames: the first frame spends stamina and
 * spawns something, and control returns with state set to Stay once actionTime passes stopTime.
 */
using System.Collections.Generic;

using Microsoft.DirectX;

namespace AltaZa
{
    class Minoriko : Charctor
    {
        /// <summary>
        /// Four-slot integer array reached only through the indexer below; an index outside 0 to 3
        /// throws.
        /// </summary>
        private int[] counter;
        private Sizuha sizuha;

        public int this[int i]
        {
            get { return this.counter[i]; }
            set { this.counter[i] = value; }
        }

        public Minoriko(string charaName,Vector2 firstPosition,MapChip[,] mc) : base(charaName,firstPosition,mc)
        {
            this.power = 10;
            this.defenceCoefficient = 1F;
            this.weight = 40;
            this.chargeSpeed = 1.0f;
            this.recoverSpeed = 0.2f;
            this._speed = 3;
            this.pStamina = 10;
            this.counter = new int[4];
            this.fromTitle = FROMTITLE.風神録;
            this.DefParameter = new DefaultParameter();
            this.DefParameter.SetPatameter(this.power,this.defenceCoefficient,this.weight,this.chargeSpeed,this.recoverSpeed,this._speed,this.pStamina);
        }

        protected override void Skill()
        {
            // Stamina is checked only while control is free, so later frames of a started action
            // run whatever stamina is left.
            if (this.stamina < 5 && this.canControll) return;
            canControll = false;
            if (this.actionTime ==0)
            {
                MainForm.SetOfSound("shot1");
                Attack a = new MinorikoSkill("meny",1,1,32,32,false,3F,this,0,8,1);
                this.SetAttack(a);
                this.StaminaRegulate(-6);
                this.stopTime = 7;
            }
            this.actionTime++;
            // With stopTime 7, control returns on the frame actionTime reaches 8.
            if (this.actionTime > this.stopTime)
            {
                this.canControll = true;
                this.state = STATE.Stay;
                this.actionTime = 0;
                this.stopTime = 0;
            }
        }

        protected override void ChargeSkill()
        {
            if (this.stamina < 30 && this.canControll) return;
            canControll = false;
            // Built on the first cast only and reused; its friend list is a copy of this
            // character's friends plus this character.
            if (this.sizuha == null)
            {
                this.sizuha = new Sizuha("meny",this.Position,this.map);
                List<Charctor> list = new List<Charctor>(this.friends);
                list.Add(this);
                this.sizuha.SetOfFriend(list);
            }
            // If the companion is still alive, nothing is spent and stopTime stays 0, so the
            // action ends after one frame.
            if (this.actionTime == 0 && this.sizuha.IsDead())
            {
                this.sizuha.Init(this);
                MainForm.AddReserved(this.sizuha);
                this.StaminaRegulate(-30);
                this.stopTime = 40;
                MainForm.SetOfSound("kanakoCharge");
            }
            this.actionTime++;
            if (this.actionTime > this.stopTime)
            {
                this.canControll = true;
                this.state = STATE.Stay;
                this.actionTime = 0;
                this.stopTime = 0;
            }
        }
    }
}
