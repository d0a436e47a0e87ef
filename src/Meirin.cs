/*
 * Meirin is a fighter with an armor skill and a charged projectile. Skill attaches an
 * EffectMeirinArmor that SetDamaged consults for each incoming hit. ChargeSkill launches a reused
 * MeirinSkillCharge and holds her in a fixed pose until it dies. Draw adds a spinning circle under
 * her while Skill is active.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;

namespace AltaZa
{
    class Meirin:Charctor
    {
        /// <summary>
        /// A single instance reused for every ChargeSkill; Init resets it before each launch.
        /// </summary>
        MeirinSkillCharge skill;

        MyTexture circle;
        float circleTheta;

        public Meirin(string charaName, Vector2 firstPosition,MapChip[,]mc):base(charaName, firstPosition,mc)
        {
            power = 13;
            defenceCoefficient = 1.1f;
            weight = 42;
            chargeSpeed = 1.1f;
            recoverSpeed = 0.15f;
            _speed = 3.2f;
            pStamina = 8;
            fromTitle = FROMTITLE.紅魔郷;

            skill = new MeirinSkillCharge(this);

            circle = new MyTexture();

            circle.name = "circle_s";

            // Looks up the texture named just above within the "object" group.
            MainForm.SearchOfTexture(ref circle, "object");

            DefParameter = new DefaultParameter();
            DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
        }

        /// <summary>
        /// 受け流しスキル
        /// </summary>
        protected override void Skill()
        {
            if (stamina < 20 && canControll)
            {

            }
            else
            {
                canControll = false;
                if (actionTime == 0)
                {
                    EffectMeirinArmor skill = new EffectMeirinArmor(300, 30);
                    skill.SetParent(this);
                    effects.Add(skill);
                    MainForm.SetOfSound("munenmusou");

                   StaminaRegulate(-20);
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
        }

        /// <summary>
        /// 当たったもののエフェクト
        /// </summary>
        /// <param name="e"></param>
        public override void SetDamaged(EffectDamage e)
        {
            foreach(Effect item in effects)
            {   
                if(item is EffectMeirinArmor)
                {
                    // Damage is computed as for a normal hit: locked damage is taken as given,
                    // otherwise it is adjusted for weight and scaled by the defence coefficient.
                    float damage = e.IsLock ? e.Damage : FixFromWeight(e.Damage, weight) * defenceCoefficient;
                    // If Accumulation returns false, only the damage number and a sound appear,
                    // and base.SetDamaged is skipped. A true result, or having no armor effect,
                    // falls through to base.SetDamaged.
                    if(!(item as EffectMeirinArmor).Accumulation(damage))
                    {
                        // 20 or more plays the heavy sound, and exactly zero plays none.
                        if (damage >= 20)
                        {
                            MainForm.SetOfSound("hitHeavy");
                        }
                        else if(damage!=0)
                        {
                            MainForm.SetOfSound("hitLight");
                        }
                        GameSystem.AddDamageImage(damage, Position);
                        return;
                    }
                }

            }
            base.SetDamaged(e);
        }

        protected override void ChargeSkill()
        {
            base.ChargeSkill();
            if (stamina < 15 && canControll)
            {

            }
            else
            {
                canControll = false;
                if (actionTime == 0)
                {
                    skill.Init(this);
                    MainForm.AddReserved(skill);
                    StaminaRegulate(-4);
                    stopTime = 5;
                    animationFrame = 4;
                    // The sprite pattern and a ±90-degree body tilt depend on whether Direction is
                    // above 180.
                    animationPattern = (Direction>180)?1:0;
                    theta = MyMath.Rad(Direction + ((Direction > 180) ? 90 : -90));

                }
                actionTime++;

                // The action ends when the projectile dies, not when actionTime passes stopTime.
                // The frame, pattern and rotation are then restored.
                if (skill.IsDead())
                {
                    canControll = true;
                    state = STATE.Stay;
                    actionTime = 0;
                    stopTime = 0;
                    animationFrame = 0;
                    animationPattern = Direction/45;
                    theta = 0;
                }
            }
        }

        public override void Draw()
        {
            if (state == STATE.Skill)
            {
                // Turns the circle 0.5 more per draw call. It is drawn before base.Draw so it sits
                // beneath her.
                circleTheta += .5f;
                MainForm._sprite.Draw2D(circle.texture, new Rectangle(0, 0, 64, 64), new SizeF(64 * _scale, 64 * _scale), new PointF(32, 32), circleTheta, new PointF(_position.X, _position.Y), Color.FromArgb(c.Alpha, c.Red, c.Green, c.Blue));
            }
            base.Draw();
        }
    }

}
