/*
 * Sets up one playable character by fixing its stats in the constructor and overriding two actions
 * that run across repeated calls. Each action spends stamina and spawns its attack on the call
 * where actionTime is 0, counts calls, then hands control back and returns to Stay.
 */
using Microsoft.DirectX;

namespace AltaZa{
	// 射命丸
	internal class Aya : Charctor{
		private AyaSkillCharge film;

		public Aya( string charaName, Vector2 firstPosition, MapChip[,] mc ) : base( charaName, firstPosition, mc ){
			this.power			 = 10.0F;		// 攻撃力
			this.defenceCoefficient = 1.4F;		// 防御倍率
			this.weight			 = 38.0F;		// 重さ
			this.chargeSpeed		 = 1.8F;		// 溜め時間短縮
			this.recoverSpeed		 = 0.1F;		// スタミナ回復
			this._speed				 = 4.8F;		// 移動速度
			this.pStamina		     = 10;			// 弾切れ時のスタミナ
			fromTitle = FROMTITLE.花映塚;
			DefParameter = new DefaultParameter();
			DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
		}

		protected override void Skill(){
			// The stamina check only matters while canControll is still true, so an action already
			// under way keeps running after it has spent the stamina.
			if( stamina < 5 && canControll ){
				return;
			}

			canControll = false;

			if( actionTime == 0 ){
				MainForm.SetOfSound("attackLight");
				Attack		attack	 = new AyaSkill("meny", 1, 1, 32, 32, false, 25.0F, this, 10, 23.0F, 1.0F);
				this.SetAttack(attack);
				StaminaRegulate(-5);
				stopTime = 10;
			}

			actionTime++;
			if( actionTime > stopTime ){
				canControll = true;
				state = STATE.Stay;
				actionTime	= 0;
				stopTime	= 0;
			}
		}

		protected override void ChargeSkill(){
			if( stamina < 20 && canControll ){
				return;
			}

			canControll = false;

			if( actionTime == 0 ){
				MainForm.SetOfSound("ayaSkill");
				film	 = new AyaSkillCharge("meny" , 1, 1, 64, 64, false, 5.0F, this, 20, 32.0F, 1.0F);
				this.SetAttack(film);
				StaminaRegulate(-20);
				stopTime = 0;
			}

			actionTime++;
			// The charge ends when the film attack dies, not on stopTime, so its length is set by
			// AyaSkillCharge.
			if( film.IsDead() ){
				canControll = true;
				state		= STATE.Stay;
				actionTime	= 0;
				stopTime	= 0;
				film		= null;
			}
		}
	}
}
