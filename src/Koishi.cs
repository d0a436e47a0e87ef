/*
 * Defines a playable character whose skill fires a mirrored pair of heart shots under a cooldown
 * and whose charge skill fires a ring of 36 rose bullets. Both actions spend stamina and queue
 * bullets on the call where actionTime is 0, then raise actionTime on each call and return control
 * in the Stay state once it passes stopTime. Update lowers shotInterval by one per call after the
 * base update, and Skill refuses to fire new hearts until it reaches 0.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Windows.Forms;
using AltaZa;
using Device = Microsoft.DirectX.Direct3D.Device;

namespace AltaZa
{
    class Koishi:Charctor
    {
        /// <summary>
        /// Remaining cooldown before Skill may fire again; set to 50 each time the hearts go out.
        /// </summary>
        private int shotInterval;

        public Koishi(string charaName, Vector2 firstPosition,MapChip[,] mc)
            : base(charaName, firstPosition, mc)
        {
        power=9;
        defenceCoefficient=1.0f;
        weight=41;
        chargeSpeed=1.1f;
        recoverSpeed=0.2f;
        _speed=3.1f;
            pStamina =11;
            shotInterval = 0;
        fromTitle=FROMTITLE.地霊殿;
            DefParameter = new DefaultParameter();
            DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
        }

        protected override void ChargeSkill()
        {
            if (stamina < 30 && canControll) { return; }
            canControll = false;
            if (actionTime == 0)
            {
                MainForm.SetOfSound("shot1");
                KoishiSkillCharge.RoseBullet attack;
                // 36 bullets at 10-degree steps, from 0 up to 350, cover the full circle; each
                // also receives i*2 as its ninth constructor argument.
                for (int i = 0; i < 36; i++)
                {
                    attack = new KoishiSkillCharge.RoseBullet("shot1", 1, 1, 28, 28, false, 2.0f, this, i*2, 4.0f, 1.0f);
                    attack.Direction = (short)(10.0f * i);
                    // Velocity is rebuilt from the new direction and the bullet's Speed, because
                    // the direction is changed after construction.
                    attack.V = Poler(attack.Direction, attack.Speed);
                    attack.SetBulletData(10, true, true, 10, true);
                    MainForm.AddReserved(attack);
                }
                StaminaRegulate(-30);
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

        public override void Update()
        {
            base.Update();
            if (shotInterval > 0) shotInterval--;
        }

        protected override void Skill()
        {
            if (stamina < 15 && canControll) { return; }
            canControll = false;
            // While the cooldown runs, nothing fires and no stamina is spent; stopTime stays 0, so
            // the action ends on this same call once actionTime becomes 1.
            if (actionTime == 0&&shotInterval<=0)
            {
                MainForm.SetOfSound("shot1");
                // inter is drawn once and used with opposite signs, so the two hearts are built as
                // a mirror pair: (-inter, 45) and (inter, -45).
                int inter = randomCore.Next(1, 3);
                KoishiSkill attack = new KoishiSkill("heart", 1, 1, 32, 32, false, 6.0f, 
                        this, 0, 10.0f, 1.0f,-inter,45);
                attack.SetBulletData(12.0f, false, false, 5, true); 
                MainForm.AddReserved(attack);
                KoishiSkill attackB = new KoishiSkill("heart", 1, 1, 32, 32, false, 6.0f, 
                        this, 0, 10.0f, 1.0f,inter,-45);
                attackB.SetBulletData(12.0f, false, false, 5, true);
                MainForm.AddReserved(attackB);
                StaminaRegulate(-15);
                stopTime =5;
                shotInterval=50;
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
