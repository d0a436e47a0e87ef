/*
 * Sets up a character with a single placed projectile and a charged skill that lasts while its
 * attack lives. Skill allows only one YukariSkill at a time, and Update drops the reference once
 * it dies. While the charge attack exists, Update keeps the state on ChargeSkill with hits off and
 * the character airborne, and ChargeSkill drains stamina each call until the attack dies.
 */
using Microsoft.DirectX;

namespace AltaZa{
	// 紫
	internal class Yukari : Charctor{

		private YukariSkill		ySkill;
		private YukariSkillCharge skill;

		public Yukari( string charaName, Vector2 firstPosition, MapChip[,] mc ) : base( charaName, firstPosition, mc ){
			this.power				 = 10.0F;		// 攻撃力
			this.defenceCoefficient  = 1.0F;		// 防御倍率
			this.weight				 = 45.0F;		// 重さ
			this.chargeSpeed		 = 0.9F;		// 溜め時間短縮
			this.recoverSpeed		 = 0.15F;		// スタミナ回復
			this._speed				 = 2.1F;		// 移動速度
			this.pStamina		     = 7;			// 弾切れ時のスタミナ
			YukariSkill.InitializeStock();
			fromTitle				 = FROMTITLE.妖々夢;
			DefParameter = new DefaultParameter();
			DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
		}

		protected override void UnisonAttack(){
			// ユニゾンフラグ調整のためのoverride
			if( unison is Ran ){
				canControll = false;

				if( actionTime == 0 ){
					stopTime				 = 1;
					StaminaRegulate(-100);
					if( !unison.IsUnison ){
						GameSystem.AddUnisonAttack("yukari", "ran");
						unison.SetOfUnison(this);
					}
					canUnison				 = false;
				}

				actionTime++;
				if( actionTime > stopTime ){
					canControll				 = true;
					state					 = STATE.Stay;
					actionTime				 = 0;
					stopTime				 = 0;
				}
			}
		}

		protected override void Skill(){
			if( stamina < 10 && canControll ){
				return;
			}

			canControll = false;
			if( actionTime == 0 ){
				// An existing ySkill aborts the call with control restored and no cost, so a
				// second one cannot be placed.
				if( this.ySkill != null ){
					canControll				 = true;
					return;
				}

				MainForm.SetOfSound("sukima");
				ySkill					 = new YukariSkill("meny", 1, 1, 48, 48, false, 0.0F, this, 180, 24.0F, 1.0F);
				MainForm.AddReserved(ySkill);
				StaminaRegulate(-5);
				stopTime				 = 14;
			}

			actionTime++;
			if( actionTime > stopTime ){
				canControll				 = true;
				state					 = STATE.Stay;
				actionTime				 = 0;
				stopTime				 = 0;
			}
		}

		protected override void ChargeSkill(){
			// There is no stamina check here: the charge starts at any stamina and costs 0.3 per
			// call until the attack dies.
			canControll = false;

			if( actionTime == 0 ){
				MainForm.SetOfSound("sukima");
				skill					 = new YukariSkillCharge("meny", 1, 1, 48, 48, false, 0.0F, this, 60, 12.0F, 1.0F);
				SetAttack(skill);
			}

			actionTime++;
			_hitflag	 = false;
			isAir		 = true;
			if( skill.IsDead() ){
				canControll	 = true;
				state		= STATE.Stay;
				actionTime	= 0;
				stopTime	= 0;
				skill		= null;
				_hitflag	 = true;
				isAir		 = false;
			}else{
				stamina		-= 0.3f;
			}
		}

		public override void Update(){
			if( skill != null ){
				// State, hit and air flags are forced on every Update while the charge attack
				// exists, before base.Update runs.
				state		 = STATE.ChargeSkill;
				_hitflag	 = false;
				isAir		 = true;
			}
			if( ySkill != null && ySkill.IsDead()) ySkill = null;
			base.Update ();
		}
	}
}
