/*
 * Defines the Yamame fighter, whose Skill reuses one YamameSkill built in the constructor instead
 * of making a new attack each time.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace AltaZa
{
    class Yamame : Charctor
    {
        YamameSkill y;

        public Yamame(string charaName, Microsoft.DirectX.Vector2 firstPosition , MapChip[,] mc)
            : base(charaName, firstPosition , mc)
        {
            power = 10;		// 攻撃力
            defenceCoefficient = 1f;	// 防御力
            weight = 40;		// 体重
            chargeSpeed = 1f;	// 溜まる速さ
            recoverSpeed = 0.2f;	// スタミナの回復速度
            _speed = 3f;		// 速さ
            pStamina = 10;
            fromTitle = FROMTITLE.地霊殿;
            y = new YamameSkill(this);
            DefParameter = new DefaultParameter();
            DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
        }

        protected override void Skill()
        {
            if (stamina < 5f && canControll)
            {
            }
            else
            {
                canControll = false;
                // A new shot starts only when y has ended. If y is still alive, nothing fires, no
                // stamina is paid, and with stopTime still 0 the move ends in this same call.
                if (actionTime == 0 && y.IsDead())
                {
                    MainForm.SetOfSound("shot1");
                    y.Init(this);
                    SetAttack(y);
                    StaminaRegulate(-4f);
                    stopTime = 5;
                }
                // Counted before the test, so stopTime 5 frees control on the sixth call.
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
}
