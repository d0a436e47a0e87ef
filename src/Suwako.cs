/*
 * Defines a playable character with four special behaviours. It keeps its own hit points for a
 * battle mode. Its dash drains stamina and turns off _hitflag. Its charge skill lasts as long as
 * its SuwakoSkillCharge object, and its unison attack pairs with Kanako. In battle mode,
 * SetDamaged takes damage from Hp and Draw shows Hp as a bar above the character; SetBattlerMode
 * refills Hp, while EndBattleMode only clears the flag. Update compares the state with the one
 * stored on the previous call, so leaving DashMove restores _hitflag and the animation frame.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Windows.Forms;
using System.Drawing;
using AltaZa;
using Device = Microsoft.DirectX.Direct3D.Device;

namespace AltaZa
{
    class Suwako:Charctor
    {

        /// <summary>
        /// Full Hp; the bar in Draw is 40 units wide at this value.
        /// </summary>
        private const float MAXHP=200f;
        private bool battleMode;
        private float Hp;
        private MyTexture hpTex;
        private SuwakoSkillCharge skillCh;
        /// <summary>
        /// The state seen at the end of the previous Update, used to detect the move out of
        /// DashMove.
        /// </summary>
        private STATE beforeState;

        public Suwako(string charaName, Vector2 firstPosition,MapChip[,] mc)
            : base(charaName, firstPosition, mc)
        {
        power=9;
        defenceCoefficient=1.15f;
        weight=36;
        chargeSpeed=1.1f;
        recoverSpeed=0.2f;
        _speed=3.2f;
            pStamina =10;
        fromTitle=FROMTITLE.風神録;
        hpTex=new MyTexture();
            hpTex.name="blackBoard";
            // Looks up the texture named blackBoard with SearchOfTexture under window; Draw
            // stretches it into the Hp bar.
            MainForm.SearchOfTexture(ref hpTex,"window");
            DefParameter = new DefaultParameter();
            DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
        }

        protected override void UnisonAttack()
        {
            // Only Kanako as partner does anything. This side spawns no attack: it pays 100
            // stamina, registers the pair once and locks control for 40 counts.
            if (unison is Kanako)
            {
                canControll = false;
                if (actionTime == 0)
                {
                    StaminaRegulate(-100);
                    if(!unison.IsUnison){GameSystem.AddUnisonAttack("suwako", "kanako"); unison.SetOfUnison(this);}
                    stopTime = 40;
                    canUnison = false;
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

        protected override void Skill()
        {
            if (stamina < 10 && canControll) { return; }
            canControll = false;
            if (actionTime == 0)
            {
                MainForm.SetOfSound("shot1");
                Attack attack = new SuwakoSkill("meny", 1, 1, 32, 32, false, 5.5f, this, 0, 6.0f, 1.0f);
                attack.SetBulletData(10, false, false, 20, true);
                SetAttack(attack);
                StaminaRegulate(-10);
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

        protected override void ChargeSkill()
        {
            if (stamina < 50 && canControll) { return; }
            // Unlike the other actions, control is only locked when a new skillCh is made, and
            // while skillCh is not null no second one is created.
            if (actionTime == 0 && skillCh == null)
            {
                MainForm.SetOfSound("kanakoCharge");
                skillCh=new SuwakoSkillCharge("circle_s",1,1,64,64,true,0f,this,0,0f,1f);
                SetAttack(skillCh);
                StaminaRegulate(-50);
                stopTime = 0;
                canControll = false;
            }

            actionTime++;
            // The action lasts until skillCh dies. Then the hit and draw flags are turned back on
            // and skillCh is cleared, so the next use builds a new one.
            if (skillCh.IsDead())
            {
                canControll = true;
                state = STATE.Stay;
                _hitflag = true;
                _drawFlag = true;
                actionTime = 0;
                stopTime = 0;
                skillCh=null;
            }
        }

        protected override void DashMove()
        {
            // Every dash call costs 1 stamina before the check; at 1 or less the dash becomes a
            // plain Move in the same call.
            StaminaRegulate(-1);
            if (stamina > 1)
            {
                base.DashMove();
                animationFrame = 4;
                _hitflag = false;
            }
            else
            {
                state = STATE.Move;
                Move();
            }
        }


        public override void Update()
        {
            base.Update();
            // On the first Update after the state leaves DashMove, _hitflag is restored and
            // animationFrame is reset to 0.
            if (beforeState == STATE.DashMove && state != beforeState) { _hitflag = true; animationFrame = 0; }
            beforeState = state;
        }

        public void SetBattlerMode()
        {
            Hp = MAXHP;
            battleMode = true;
        }

        public void EndBattleMode()
        {
            battleMode = false;
        }

        public override void SetDamaged(EffectDamage e)
        {
            if (battleMode)
            {
                // Death needs Hp below 0, so exactly 0 survives. Starting from 200, a hit of 150
                // leaves 50, and a further hit of 60 leaves -10, which kills.
                Hp -= e.Damage;
                if (Hp < 0)
                {
                    DeadEffect effect = new DeadEffect(_position, false);
                    MainForm.AddReserved(effect);
                    state = STATE.Dead;
                    MainForm.SetOfSound("goddie");   
                    // The killing hit returns before base.SetDamaged; every other hit, in battle
                    // mode or not, also goes through the base damage handling.
                    return;
                }
            }
            base.SetDamaged(e);
        }

        public override void Draw()
        {
            if (battleMode)
            {
                // The bar width scales with Hp: 40 * (100 / 200) gives 20 at half Hp. It is drawn
                // 20 units up and left of the position, before the character itself.
                MainForm._sprite.Draw2D(hpTex.texture, Rectangle.Empty, new SizeF(40 * (Hp / MAXHP), 5),
                    PointF.Empty, 0, new PointF(_position.X-20,_position.Y-20), Color.White);
            }
            base.Draw();
        }
    }
}
