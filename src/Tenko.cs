/*
 * Sets up a character whose attacks scale with a level derived from a gauge filled by damage
 * taken. Update recomputes the level before the base update: 1 to 3 from the gauge when a joined
 * player targets this character, otherwise fixed at 3. Skill passes the level to its attack and
 * empties the gauge at level 2 or 3. ChargeSkill toggles a TenkoSkillCharge whose KanameList
 * entries join friends while it lives.
 */
using System;
using System.Collections.Generic;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace AltaZa{
	// 天子
	internal class Tenko : Charctor{

		private short utyoutenGauge;
		private short level;
		private TenkoSkillCharge skill;

		public int UtyoutenGauge{
			get{ return utyoutenGauge; }
			set{ utyoutenGauge = (short)value; }
		}

		public int Level{
			get{ return level; }
		}

		public Tenko( string charaName, Vector2 firstPosition, MapChip[,] mc ) : base( charaName, firstPosition, mc ){
			this.power				 = 12.0F;		// 攻撃力
			this.defenceCoefficient  = 1.0F;		// 防御倍率
			this.weight				 = 40.0F;		// 重さ
			this.chargeSpeed		 = 1.2F;		// 溜め時間短縮
			this.recoverSpeed		 = 0.25F;		// スタミナ回復
			this._speed				 = 2.2F;		// 移動速度
			fromTitle				 = FROMTITLE.緋想天;
			c.Initialize();
			anoWindow				 = new TenkoParameterWindow(System.Drawing.PointF.Empty, this);
			DefParameter = new DefaultParameter();
			DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
		}

		public override void SetDamaged(EffectDamage e){
			// Damage is cast to short, dropping its fraction, before being added; the gauge is
			// capped at 60 later in Update.
			this.utyoutenGauge += (short)(e.Damage);
			base.SetDamaged (e);
		}

		protected override void UnisonAttack(){
			// ユニゾンフラグ調整のためのoverride
			if( unison is Iku ){
				canControll = false;

				if( actionTime == 0 ){
					stopTime								 = 1;
					StaminaRegulate(-100);
					if( !unison.IsUnison ){
						GameSystem.AddUnisonAttack("tenko", "iku");
						unison.SetOfUnison(this);
					}
					canUnison								 = false;
					UnisonIkuTenko		uit					 = new UnisonIkuTenko(this, (Iku)unison, this.map);
					MainForm.AddReserved(uit);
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

		protected override void Skill(){
			if( stamina < 5 && canControll ){
				return;
			}

			canControll = false;

			if( actionTime == 0 ){
				MainForm.SetOfSound("attackLight");
				TenkoSkill			bb					 = new TenkoSkill("meny", 1, 1, 16, 32, false, 25.0F, this, 10, 10.0F, 1.0F, level);
				this.SetAttack(bb);
				this.StaminaRegulate(-5);
				stopTime								 = 10;
				// The level was set in Update, so emptying the gauge drops the next Update's level
				// back to 1.
				if( level > 1 ) utyoutenGauge = 0;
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
			if( stamina < 5 && canControll ){
				return;
			}

			canControll = false;

			if( actionTime == 0 ){
				// A charge while the object exists releases it instead; with no object and under
				// 25 stamina neither branch runs, and control returns on the first call.
				if( skill == null && stamina >= 25 ){
					MainForm.SetOfSound("sukima");
					skill									 = new TenkoSkillCharge("meny", 0, 0, 0, 0, false, 0.0F, this, 600, 0.0F, 0.0F, level, map);
					this.StaminaRegulate(-25);
					stopTime								 = 30;
					utyoutenGauge							 = 0;
					this.friends.AddRange(skill.KanameList);
				}else if( skill != null ){
					skill.Release();
					stopTime								 = 10;
					skill									 = null;
				}
			}

			actionTime++;
			if( actionTime > stopTime ){
				canControll								 = true;
				state									 = STATE.Stay;
				actionTime								 = 0;
				stopTime								 = 0;
			}
		}

		public override void Update(){

			bool exist							 = false;
			foreach( Player player in MainForm.playerList ){
				if( player.IsJoin && player.Target.Equals(this) ){
					exist						 = true;
					break;
				}
			}

			if( exist ){
				// Examples: gauge 45 gives level 2, 30 gives level 1, and 75 is clamped to 60 for
				// level 3.
				if( utyoutenGauge > 60 ){
					utyoutenGauge				 = 60;
				}

				if( utyoutenGauge >= 60 ){
					level						 = 3;
				}else if( utyoutenGauge > 30 ){
					level						 = 2;
				}else{
					level						 = 1;
				}
			}else{
				// A character no joined player targets runs at full level with a full gauge.
				level							 = 3;
				utyoutenGauge					 = 60;
			}
			base.Update ();


			if( skill != null ){
				skill.Update();
				if( skill.IsDead() ){
					skill							 = null;
					// Walking backwards lets entries be removed without skipping the next one.
					for( int i=friends.Count-1; !(i < 0); i-- ){
						if( friends[i] is TenkoKamameishi ) friends.Remove(friends[i]);
					}
				}
			}
		}
	}
}
