/*
 * Sets up a character whose charged skill runs a LetySkillCharge object that is not handed to
 * SetAttack but driven from this class's own Update. ChargeSkill creates that object once; Update
 * ticks it and, when it dies, restores control and clears the counters. The unison attack, when
 * paired with Chirno, also queues the UnisonChirnoLety effect.
 */
using Microsoft.DirectX;

namespace AltaZa{
	// レティ
	internal class Lety : Charctor{
		private LetySkillCharge	skillCh;

		public Lety( string charaName, Vector2 firstPosition, MapChip[,] mc ) : base( charaName, firstPosition, mc ){
			this.power				 = 12.0F;		// 攻撃力
			this.defenceCoefficient  = 1.0F;		// 防御倍率
			this.weight				 = 57.0F;		// 重さ
			this.chargeSpeed		 = 0.8F;		// 溜め時間短縮
			this.recoverSpeed		 = 0.2F;		// スタミナ回復
			this._speed				 = 2.5F;		// 移動速度
			this.pStamina		     = 10;			// 弾切れ時のスタミナ
			fromTitle				 = FROMTITLE.妖々夢;
			DefParameter = new DefaultParameter();
			DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
		}

		protected override void UnisonAttack(){
			// ユニゾンフラグ調整のためのoverride
			if( unison is Chirno ){
				canControll = false;

				if( actionTime == 0 ){
					stopTime							 = 1;
					StaminaRegulate(-100);
					if( !unison.IsUnison ){
						GameSystem.AddUnisonAttack("lety", "chirno");
						unison.SetOfUnison(this);
					}
					// The effect is queued by this side whether or not the partner had already
					// entered unison.
					UnisonChirnoLety				 uncl = new UnisonChirnoLety(this);
					MainForm.AddReserved(uncl);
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
			if( stamina < 10 && canControll ){
				return;
			}

			canControll = false;

			if( actionTime == 0 ){
				MainForm.SetOfSound("lety");
				Attack		bb						 = new LetySkill("meny", 1, 1, 48, 48, true, 20.0F, this, 15, 16.0F, 1.0F);
				this.SetAttack(bb);
				this.StaminaRegulate(-10);
				stopTime							 = 30;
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
			if( stamina < 30 && canControll ){
				return;
			}

			canControll = false;
			if( skillCh == null ){
				if( actionTime == 0 ){
					MainForm.SetOfSound("jump");
					// stopTime 999 keeps the hold open, and actionTime is bumped only here, so
					// later calls while skillCh exists do nothing.
					skillCh									 = new LetySkillCharge(this, map, 30);
					StaminaRegulate(-30);
					stopTime								 = 999;
					actionTime++;
				}
			}
		}

		public override void Update(){
			base.Update ();
			if( skillCh != null ){
				// When the charge object dies, control and both counters are restored and the
				// reference is dropped so a new charge can start.
				skillCh.Update();
				if( skillCh.IsDead() ){
					// 色々戻す
					canControll							 = true;
					actionTime							 = 0;
					stopTime							 = 0;
					skillCh								 = null;
				}
			}
		}
	}
}
