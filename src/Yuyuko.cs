/*
 * Defines a character whose actions are all frame-stepped: stamina is spent on frame 0, control is
 * locked, and control returns once actionTime passes stopTime. The skill fires a 12-way ring of
 * bullets. The heavy attack spawns a YuyukoChargeAttack, and the charge skill hides the character
 * for 300 frames behind a YuyukoSkillCharge object. Update keeps the character airborne only
 * during the charge skill.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
namespace AltaZa
{
    class Yuyuko : Charctor
    {
        public Yuyuko(string charaName, Vector2 firstPosition, MapChip[,] mc)
            : base(charaName, firstPosition, mc)
        {
            power = 10.0f; //攻撃力
            defenceCoefficient = 1.0f; //防御力
            weight = 50.0f; //重さ
            chargeSpeed = 0.9f; //チャージスピード
            recoverSpeed = .15f; //スタミナ回復率
            _speed = 2.2f; //移動速度
            pStamina = 8;
            fromTitle = FROMTITLE.妖々夢;
            DefParameter = new DefaultParameter();
            DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
        }
        //スキル1　死出の誘い
        protected override void Skill()
        {
            // Starting needs at least 15 stamina, and frame 0 deducts 20.
            if (stamina < 15 && canControll)
                return;

            canControll = false;

            if (actionTime == 0)
            {
                MainForm.SetOfSound("shot1");
                short dir = 0;
                // One random variant from 0 to 3 is shared by all 12 bullets. Their directions
                // step by 30 degrees from 0 to 330, so together they cover a full circle.
                int t = randomCore.Next(4);
                for (int i = 0; i < 12; i++)
                {
                    YuyukoSkill r = new YuyukoSkill(this, dir, 10, t);
                    r.SetBulletData(13, false, false, 15);
                    MainForm.AddReserved(r);
                    dir += 30;
                }
                StaminaRegulate(-20);
                stopTime = 60;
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

        //攻撃
        protected override void Attack() 
        {
            if (stamina < pStamina && canControll)
                return;

            canControll = false;

            float a = power;
            int speed = 10;

            if (actionTime == 0)
            {
                // The heavy attack needs more than 20 stamina and a full charge. It costs 20 and
                // locks control for 40 frames. Only the light branch resets charge.
                if (stamina > 20 && charge >= 100)
                {
                    stopTime = 40;
                    YuyukoChargeAttack yca = new YuyukoChargeAttack(this);
                    yca.SetBulletData(15, false, false, 20);
                    SetAttack(yca);

                    StaminaRegulate(-20);
                    MainForm.SetOfSound("attackHeavy");
                }
                else
                {
                    stopTime = 5;
                    MainForm.SetOfSound("attackLight");
                    StaminaRegulate(-pStamina);
                    Attack att = new Attack("attack", 1, 1, 16, 16, false, 10, this, 5, 8, 1);
                    att.SetBulletData(a, true, false, speed, true);
                    charge = 0;
                    attackList.Add(att);
                }
            }

            if (actionTime > stopTime)
            {
                actionTime = 0;
                canControll = true;
                state = STATE.Stay;
                stopTime = 0;
            }
            else
                actionTime++;
        }
        //スキル2　優雅なる死出
        protected override void ChargeSkill()
        {
            // Costs 40 stamina. Drawing is off and control is locked for 300 frames, after which
            // drawing and hit detection are turned back on.
            if (stamina < 40 && canControll)
                return;

            if (actionTime == 0)
            {
                MainForm.SetOfSound("kanakoCharge");
                YuyukoSkillCharge yc = new YuyukoSkillCharge(this);
                SetAttack(yc);
                StaminaRegulate(-40);
                stopTime = 300;
                _drawFlag = false;
                canControll = false;
                isAir = true;
            }

            actionTime++;

            if (actionTime > stopTime)
            {
                canControll = true;
                state = STATE.Stay;
                _hitflag = true;
                _drawFlag = true;
                actionTime = 0;
                stopTime = 0;
            }

        }
        public override void Update()
        {
            base.Update();
            // Runs after base.Update, so this value overrides whatever the base set. The character
            // counts as airborne only during the charge skill, which also makes the isAir set in
            // ChargeSkill hold for the whole action.
            if (state == STATE.ChargeSkill)
                isAir = true;
            else
                isAir = false;
        }
    }
}
