/*
 * Sets up a character with its stats and three timed actions: a single shot, an eight-way spread,
 * and a unison attack that only fires when paired with Lety. Each action locks control, does its
 * work on the call where actionTime is 0, and restores control once actionTime passes stopTime.
 */
using Microsoft.DirectX;

namespace AltaZa{
	// チルノ
	internal class Chirno : Charctor{
		public Chirno( string charaName, Vector2 firstPosition, MapChip[,] mc ) : base( charaName, firstPosition, mc ){
			this.power				 = 12.0F;		// 攻撃力
			this.defenceCoefficient  = 1.3F;		// 防御倍率
			this.weight				 = 33.0F;		// 重さ
			this.chargeSpeed		 = 2.0F;		// 溜め時間短縮
			this.recoverSpeed		 = 0.3F;		// スタミナ回復
			this._speed				 = 3.0F;		// 移動速度
			this.pStamina		     = 10;			// 弾切れ時のスタミナ
			fromTitle				 = FROMTITLE.紅魔郷;
			DefParameter = new DefaultParameter();
			DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
		}

		protected override void UnisonAttack(){
			// ユニゾンフラグ調整のためのoverride
			if( unison is Lety ){
				canControll = false;

				if( actionTime == 0 ){
					stopTime							 = 1;
					StaminaRegulate(-100);
					// Registration and SetOfUnison happen only when the partner is not yet in
					// unison, so a partner that already started is not called back.
					if( !unison.IsUnison ){
						GameSystem.AddUnisonAttack("chirno", "lety");
						unison.SetOfUnison(this);
					}
					canUnison							 = false;
				}

				actionTime++;
				if( actionTime > stopTime ){
					canControll							 = true;
					state								 = STATE.Stay;
					actionTime							 = 0;
					stopTime							 = 0;
				}
			}
		}

		protected override void Skill(){
			if( stamina < 3 && canControll ){
				return;
			}

			canControll = false;

			if( actionTime == 0 ){
				MainForm.SetOfSound("shot2");
				ChirnoSkill		sf					 = new ChirnoSkill("yuki", 1, 1, 16, 16, false, 5.0F, this, 0, 8.0F, 1.0F);
				sf.SetBulletData(5.0F, true, true, 5, true);
				this.SetAttack(sf);
				this.StaminaRegulate(-3);
				stopTime							 = 5;
			}

			actionTime++;
			if( actionTime > stopTime ){
				canControll							 = true;
				state								 = STATE.Stay;
				actionTime							 = 0;
				stopTime							 = 0;
			}
		}

		protected override void ChargeSkill(){
			if( stamina < 20 && canControll ){
				return;
			}

			canControll = false;

			if( actionTime == 0 ){
				MainForm.SetOfSound("shot1");
				// Eight shards at 45-degree steps, Direction 0, 45, up to 315, cover a full
				// circle; Theta is derived from Direction through MyMath.Rad.
				for( short i=0; i<8; i++ ){
					ChirnoSkillCharge	sc				 = new ChirnoSkillCharge("ice", 1, 1, 12, 56, false, 7.0F, this, 0, 6.0F, 1.0F);
					sc.Direction						 = (short)(45 * i);
					sc.Theta							 = MyMath.Rad(sc.Direction);
					SetAttack(sc);
				}
				this.StaminaRegulate(-20);
				// With stopTime 20, control returns on the 21st call, when actionTime goes from 20
				// to 21.
				stopTime								 = 20;
			}

			actionTime++;
			if( actionTime > stopTime ){
				canControll								 = true;
				state									 = STATE.Stay;
				actionTime								 = 0;
				stopTime								 = 0;
			}
		}
	}
}
