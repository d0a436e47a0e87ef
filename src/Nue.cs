/*
 * Defines a character whose skills are random. The charge skill spawns a NueSkillCharge object
 * plus between one and five invisible bullets scattered around the character. The normal skill
 * fires six attacks over its 30 frames; each is a weighted random pick from other characters'
 * skill classes, aimed roughly along the current facing. Each action follows the shared pattern:
 * spend stamina on frame 0, lock control, and release it once actionTime passes stopTime.
 */
using System.Drawing;
using Microsoft.DirectX;
namespace AltaZa
{
    class Nue : Charctor
    {
        //プレイヤー動作
        public Nue(string charaName, Vector2 firstPosition, MapChip[,] mc)
            : base(charaName, firstPosition, mc)
        {
            power = 11; //攻撃力
            defenceCoefficient = 1.1f; //防御力
            weight = 39; //重さ
            chargeSpeed = 0.8f; //チャージスピード
            recoverSpeed = .3f; //スタミナ回復率
            _speed = 3.3f; //移動速度
            pStamina = 8;
            fromTitle = FROMTITLE.星蓮船;
            DefParameter = new DefaultParameter();
            DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
        }

        //スキル2
        protected override void ChargeSkill()
        {


            // Costs 40 stamina and locks control for 80 frames. Everything it creates is queued on
            // frame 0.
            if (stamina < 40 && canControll)
                return;

            canControll = false;

            if (actionTime == 0)
            {
                MainForm.SetOfSound("sukima");
                NueSkillCharge nsc = new NueSkillCharge(this, 14, 1);
                MainForm.AddReserved(nsc);


                // Next(1, 6) excludes its upper bound, so 1 to 5 bullets appear. Each is placed at
                // a random angle and a random distance of 0–99 units. Alpha 0 makes them invisible
                // while they still carry their bullet data.
                int count = randomCore.Next(1, 6);
                Rectangle r = new Rectangle(320, 0, 64, 64);
                for (int i = 0; i < count; i++)
                {
                    NormalBullet nb = new NormalBullet("shot1", r, this, _position + Poler(randomCore.Next(360), randomCore.Next(100)), 0, 1, 1, 0, 0);
                    nb.c.Alpha = 0;
                    nb.SetBulletData(20, false, false, 30);
                    MainForm.AddReserved(nb);
                }
                StaminaRegulate(-40);
                stopTime = 80;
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
        protected override void Skill()
        {
            // Starting requires at least 10 stamina, but every shot deducts 5. Shots fire at
            // actionTime 0, 6, 12, 18, 24 and 30, and the action ends once actionTime reaches 31.
            // That makes six shots and 30 stamina in total.
            if (stamina < 10 && canControll)
                return;

            canControll = false;
            if (actionTime == 0 || (actionTime % 6 == 0))
            {

                MainForm.SetOfSound("shot1");
                Attack skill = null;
                // Aims at the facing pattern's angle with a random offset of -45 to 44 degrees.
                // For example, pattern 2 gives an aim between 45 and 134.
                _direction = (short)((animationPattern * 45) + randomCore.Next(-45, 45));
                // The attack type is a number from 0 to 49, so the thresholds act as weights out
                // of 50. Reimu 10, Tewi 5, Eirin 8, Chirno 10, Minoriko 7, Flan 4, Suwako 4,
                // Kanako 1 and Yugi 1.
                int type = randomCore.Next(0, 50);
                if (type < 10)
                {
                    skill = new ReimuSkill("shot1", 1, 1, 16, 16, false, 6, this, 0, 8, 1);
                    skill.SetBulletData(10, false, false, 5);
                }
                else if (type < 15)
                {
                    skill = new TewiSkill("shot1", 1, 1, 18, 28, false, 3, this, 600, 9, 1);
                    skill.SetBulletData(12, false, false, 5);
                }
                else if (type < 23)
                {
                    skill = new EirinSkill("meny", 1, 1, 32, 32, false, 4, this, 60, 14, 1);
                    skill.SetBulletData(5, false, false, 5);
                }
                else if (type < 33)
                {
                    skill = new ChirnoSkill("yuki", 1, 1, 16, 16, false, 5, this, 0, 8, 1);
                    skill.SetBulletData(5, true, true, 5);
                }
                else if (type < 40)
                {
                    skill = new MinorikoSkill("meny", 1, 1, 32, 32, false, 3, this, 0, 8, 1);
                    skill.SetBulletData(10, false, false, 5);
                }
                else if (type < 44)
                {
                    skill = new FlanSkill("shot1", 1, 1, 18, 18, false, 12, this, 60, 6, 1);
                    (skill as FlanSkill).Init(_position, _direction, this);
                    skill.SetBulletData(5, true, true, 5);
                }
                else if (type < 48)
                {
                    skill = new SuwakoSkill("meny", 1, 1, 32, 32, false, 4, this, 0, 6, 1);
                    skill.SetBulletData(11f, false, false, 20);
                }
                else if (type < 49)
                {
                    skill = new KanakoSkill("okayu", 1, 1, 20, 38, false, 8f, this, 10, 10, 1);
                    skill.SetBulletData(20, true, false, 15);
                }
                else
                {
                    skill = new YugiSkill("meny", 10, 0, 32, 32, false, 2, this, 0, 16, 1);
                    skill.SetBulletData(20, true, false, 15);
                }
                SetAttack(skill);

                StaminaRegulate(-5);
                stopTime = 30;
            }
            actionTime++;
            if (actionTime > stopTime)
            {
                canControll = true;
                state = STATE.Stay;
                actionTime = 0;
                stopTime = 0;
                // Resets the direction to the exact facing angle, removing the random offset from
                // the last shot.
                _direction = (short)(animationPattern * 45);
            }
        }

    }
}
