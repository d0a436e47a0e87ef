/*
 * Sets up the Flan fighter. Its normal skill bullet, its charge skill object and its joint attack
 * with Remilia are held as fields, built once in the constructor and reused. Skill only fires when
 * its bullet reports IsDead, and ChargeSkill only starts when fc.Flag is not set. UnisonAttack
 * drives the joint attack call by call and turns its direction into one of eight sprite patterns.
 * Draw and ChargeMove add afterimages and extra movement during the charge skill.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace AltaZa
{
    class Flan : Charctor
    {
        FlanSkill f ;
        FlanSkillCharge fc ;
        UnisonRemiliaFlan unisonRF;

        public Flan(string charaName, Vector2 firstPosition ,MapChip [,] mc)
            : base(charaName, firstPosition  , mc)
        {
            power = 16;		// 攻撃力
			defenceCoefficient = 1.4f;	// 防御力
			weight = 32;		// 体重
			chargeSpeed = 1.2f;	// 溜まる速さ
			recoverSpeed = 0.2f;	// スタミナの回復速度
			_speed = 3.4f;		// 速さ
			pStamina = 17;
            // f is built once here and put to Death, then reused by Skill through Init each time
            // IsDead reports it free.
            f = new FlanSkill("shot1", 1, 1, 18, 18, false, 12f, this, 60, 6f, 1f);
            f.Death();
            fc = new FlanSkillCharge(this);
            fc.Death();
            fromTitle = FROMTITLE.紅魔郷;
            unisonRF = new UnisonRemiliaFlan(this,30);
            DefParameter = new DefaultParameter();
            DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
        }

        protected override void UnisonAttack()
        {
            // Runs only with Remilia as partner and not while IsBat is set; otherwise the call
            // does nothing. The first call pays 100 stamina and registers the pair with GameSystem
            // only if the partner has not already started its side.
            if (unison is Remilia && !((Remilia)unison).IsBat)
            {
                canControll = false;
                if (actionTime == 0)
                {
                    MainForm.SetOfSound("shot3");
                    unisonRF.Init(this);
                    SetAttack(unisonRF);
                    StaminaRegulate(-100);
                    if (!unison.IsUnison)
                    {
                        GameSystem.AddUnisonAttack("flan", "remilia");
                        ((Remilia)unison).SetOfUnison(this);
                    }
                    canUnison = false;
                    stopTime = 0;
                    isAir = true;
                    _hitflag = false;
                }
                actionTime++;

                // The move ends when the joint attack object is dead, not on a timer; stopTime
                // stays 0 and is never compared.
                if (unisonRF.IsDead())
                {
                    canControll = true;
                    state = STATE.Stay;
                    actionTime = 0;
                    stopTime = 0;
                }
                _direction = unisonRF.Direction;
                // A single wrap only brings values just outside 0..360 back into range; e.g. -30
                // becomes 330.
                if (_direction < 0)
                    _direction += 360;
                else if (_direction > 360)
                    _direction -= 360;
                // Picks one of eight sprite patterns, one per 45-degree sector counted clockwise
                // from 0. For example, 45 reaches the > 23 test and gives 1, 90 reaches the > 68
                // test and gives 2, and 180 gives 4.
                if (_direction > 360 - 22 || _direction < 22)
                {
                    animationPattern = 0;
                }
                else if (_direction > 360 - 67)
                {
                    animationPattern = 7;
                }
                else if (_direction > 360 - 112)
                {
                    animationPattern = 6;
                }
                else if (_direction > 360 - 157)
                {
                    animationPattern = 5;
                }
                else if (_direction > 360 - 202)
                {
                    animationPattern = 4;
                }
                else if (_direction > 360 - 247)
                {
                    animationPattern = 3;
                }
                else if (_direction > 360 - 292)
                {
                    animationPattern = 2;
                }
                else if (_direction > 360 - 337)
                {
                    animationPattern = 1;
                }
            }
        }

        protected override void Skill()
        {
            if (stamina < 15 && canControll)
            {
            }
            else
            {
                canControll = false;
                // f is a single reused object, so while the last shot is alive nothing fires and
                // no stamina is paid. With stopTime still 0, the move then ends in this same call,
                // since actionTime becomes 1.
                if (actionTime == 0 && f.IsDead())
                {
                    MainForm.SetOfSound("shot2");
                    f.Init(this._position, this._direction, this);
                    f.SetBulletData(5f, true, true, 5);
                    SetAttack(f);
                    StaminaRegulate(-15f);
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
            if (stamina < 30f && canControll)
            {
            }
            else
            {
                canControll = false;
                // A new charge move starts only when fc is not already running; AddReserved hands
                // it to MainForm instead of SetAttack.
                if (actionTime == 0 && !fc.Flag)
                {
                    MainForm.SetOfSound("flanmove");
                    fc.Init();
                    MainForm.AddReserved(fc);
                    StaminaRegulate(-30f);
                    // The 999 is never compared here: the move ends on the first call that finds
                    // fc.Flag false.
                    stopTime = 999;
                }
                actionTime++;
                if (!fc.Flag)
                {
                    canControll = true;
                    state = STATE.Stay;
                    actionTime = 0;
                    stopTime = 0;
                }
            }
        }

        public void FlanChargeSkillSuccess()
        {
            unvirisivTime = 60;
            this.IsUnvFlag = true;
            blinkTime = 60;
        }
        
        public override void Draw()
        {
            if (this.state == STATE.ChargeSkill)
            {
                Microsoft.DirectX.Vector2 drawPos;
                // Draws two faded copies behind Flan before the sprite itself. At j = 2 the copy
                // sits 10 units back at alpha 95; at j = 1 it sits 5 units back at alpha 175.
                for (int j = 2; j > 0; j--)
                {
                    drawPos = this._position + Poler(this._direction + 180, (5 * j));
                    MainForm._sprite.Draw2D(t.texture, _rect, new System.Drawing.SizeF(imageWitdh * _scale, imageHeight * _scale), new System.Drawing.PointF(imageWitdh / 2, imageHeight / 2), theta, new System.Drawing.PointF(drawPos.X, drawPos.Y), System.Drawing.Color.FromArgb(255 - 80 * j, c.Red, c.Green, c.Blue));
                }
            }
            base.Draw();
        }
        protected override void ChargeMove()
        {
            base.ChargeMove();
            // Adds _v once more on top of base.ChargeMove and then doubles the stored _v, so
            // Flan's charge move covers more ground than the base one.
            this._position += this._v;
            this._v *= 2; 
        }
    }
}
