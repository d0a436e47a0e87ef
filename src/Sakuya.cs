/*
 * Sets up a character with a five-shot burst, a timed charged skill, and a teleport that
 * ChargeSkillSuccesed performs around a target. That method places the character behind the
 * target, grants invincibility, and zeroes stopTime so a running charge ends on its next call.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace AltaZa{
	// 咲夜
	internal class Sakuya : Charctor{
		public Sakuya( string charaName, Vector2 firstPosition, MapChip[,] mc ) : base( charaName, firstPosition, mc ){
			this.power				 = 9.0F;		// 攻撃力
			this.defenceCoefficient  = 0.8F;		// 防御倍率
			this.weight				 = 45.0F;		// 重さ
			this.chargeSpeed		 = 0.8F;		// 溜め時間短縮
			this.recoverSpeed		 = 0.28F;		// スタミナ回復
			this._speed				 = 2.6F;		// 移動速度
			this.pStamina		     = 10;			// 弾切れ時のスタミナ
			fromTitle				 = FROMTITLE.紅魔郷;
			DefParameter = new DefaultParameter();
			DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
		}

		protected override void Skill(){
			if( stamina < 10 && canControll ){
				return;
			}

			canControll = false;

			if( actionTime < 21 ){
				// Shots fire at actionTime 0, 5, 10, 15 and 20, five in all at 2 stamina each,
				// which matches the 10-stamina entry check.
				if( actionTime == 0 || actionTime % 5 == 0 ){
					MainForm.SetOfSound("shot1");
					Attack		bb						 = new SakuyaSkill("shot1", 1, 1, 22, 32, false, 10.0F, this, 0, 8.0F, 1.0F);
					bb.SetBulletData(2.0F, false, true, 6, false);
					this.SetAttack(bb);
					this.StaminaRegulate(-2);
				}

				// stopTime is set on each of the first 21 calls; control returns on the 25th call,
				// when actionTime reaches 25.
				stopTime								 = 24;
			}

			actionTime++;
			if( actionTime > stopTime ){
				canControll								 = true;
				state									 = STATE.Stay;
				actionTime								 = 0;
				stopTime								 = 0;
			}
		}

		protected override void ChargeSkill(){
			base.ChargeSkill();
			if( stamina < 25 && canControll ){
				return;
			}

			canControll = false;

			if( actionTime == 0 ){
				MainForm.SetOfSound("sakuyaSkill");
				SakuyaSkillCharge	bb					 = new SakuyaSkillCharge("meny", 1, 1, 32, 32, false, 0.0F, this, 120, 16.0F, 2.0F);
				this.SetAttack(bb);
				this.StaminaRegulate(-25);
				stopTime								 = 120;
			}

			actionTime++;
			if( actionTime > stopTime ){
				canControll								 = true;
				state									 = STATE.Stay;
				actionTime								 = 0;
				stopTime								 = 0;
			}
		}

		public void ChargeSkillSuccesed(Charctor target){
			int ang				 = 180;
			float len			 = 70.0F;
			this.Position		 = target.Position + Poler(target.Direction + ang, len);
			// While PositionConvert reports X as -1, the spot rotates 10 degrees around the
			// target; after each full turn, first at ang 540, the radius grows by 30, from 70 to
			// 100.
			while( MapChip.PositionConvert(this).X == -1 ){
				ang				 += 10;
				this.Position	 = target.Position + Poler(target.Direction + ang, len);
				if( (ang - 180) % 360 == 0 ){
					len			 += 30;
				}
			}

			unvFlag				 = true;
			unvirisivTime		 = 60;
			blinkTime			 = unvirisivTime;
			stopTime			 = 0;
		}
	}
}
