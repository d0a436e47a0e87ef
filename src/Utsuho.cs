/*
 * Sets up a character whose strength follows a stored heat value, joule, that actions add to and
 * time drains. Update derives power and defence from joule, decays it by 0.3, clamps it to 1
 * through MaxJoule, and queues a FlanBomb whenever it sits exactly at MaxJoule. Skill adds 300,
 * ChargeSkill adds 500 and launches a reused pair of linked MeltDown objects, dashing adds 3 and
 * taking damage removes 100.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace AltaZa{
	// 霊烏路空
	internal class Utsuho : Charctor{
		
		public const float	MaxJoule		 = 1020.0F;
		private float		joule;
		private MeltDown	m1;
		private MeltDown	m2;

		public float Joule{
			get{ return joule; }
		}

		public Utsuho( string charaName, Vector2 firstPosition, MapChip[,] mc ) : base( charaName, firstPosition, mc ){
			this.power				 = 10.0F;		// 攻撃力
			this.defenceCoefficient = 1.0F;		// 防御倍率
			this.weight				 = 40.0F;		// 重さ
			this.chargeSpeed		 = 1.0F;		// 溜め時間短縮
			this.recoverSpeed		 = 0.2F;		// スタミナ回復
			this._speed				 = 3.0F;		// 移動速度
			this.pStamina		     = 10;			// 弾切れ時のスタミナ
			m1						 = new MeltDown("meny", 1, 1, 64, 64, false, 2.0F, this, 300, 28.0F, 0.5F, true);
			m2						 = new MeltDown("meny", 1, 1, 64, 64, false, 2.0F, this, 300, 28.0F, 0.5F, false);
			m1.Brother				 = m2;
			m2.Brother				 = m1;
			// Both are built once, linked as Brothers and marked with Death() here; ChargeSkill
			// gates on m1.IsDead() and reuses them through Init.
			m1.Death();
			m2.Death();
			joule					 = 0;
			fromTitle				 = FROMTITLE.地霊殿;
			anoWindow				 = new NewclearParameterWindow(System.Drawing.PointF.Empty, this);
			DefParameter = new DefaultParameter();
			DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
		}

		public override void Update(){
			// At joule 600 power is 20 and at joule 800 defence is 1.9; the minimum joule of 1
			// gives about 7.02 and 0.90.
			power					 = 7.0F + 13.0F * (joule / 600);
			defenceCoefficient		 = 0.9F + 1.0F * (joule / 800);
			base.Update ();
			joule -= 0.3f;
			if( joule < 1.0F ){
				joule = 1.0F;
			}else if( joule > MaxJoule ){
				joule = MaxJoule;
			}

			// Decay runs first, so hitting MaxJoule needs joule pushed to or past it since the
			// last Update.
			if( joule == MaxJoule ){
				FlanBomb			bb					 = new FlanBomb(_position, 40.0F);
				MainForm.AddReserved(bb);
				MainForm.SetOfSound("heavybomb");
			}
		}

		protected override void UnisonAttack(){
			// ユニゾンフラグ調整のためのoverride
			if( unison is Nitori ){
				canControll = false;

				if( actionTime == 0 ){
					stopTime							 = 100;
					StaminaRegulate(-100);
					if( !unison.IsUnison ){
						GameSystem.AddUnisonAttack("utsuho", "nitori");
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

		protected override void ChargeSkill(){
			if( stamina < 45 && canControll ){
				return;
			}

			canControll = false;

			if( actionTime == 0 ){
				if( m1.IsDead() ){
					this.joule += 500;
					if( this.joule > MaxJoule && this.joule - MaxJoule < 100 ){ this.joule = MaxJoule - 10; }
					MainForm.SetOfSound("caution");
					m1.Init(this.joule);
					m2.Init(this.joule);
					MainForm.AddReserved(m1);
					MainForm.AddReserved(m2);
					this.StaminaRegulate(-10);
					stopTime							 = 50;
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

		protected override void Skill(){
			if( stamina < 25 && canControll ){
				return;
			}

			canControll = false;

			if( actionTime == 0 ){
				this.joule += 300;
				// An overshoot under 100 is pulled back to 1010 so the meteor fires; larger ones
				// skip it and let Update clamp. Example: 800 becomes 1100, then 1010; 900 becomes
				// 1200, no meteor, and the next Update clamps to 1020 and queues a bomb.
				if( this.joule > MaxJoule && this.joule - MaxJoule < 100 ){ this.joule = MaxJoule - 10; }
				if( this.joule < MaxJoule ){
					MainForm.SetOfSound("meteo");
					UthuhoSkill		bb					 = new UthuhoSkill("meny", 1, 1, 64, 64, false, 3.0F, this, 0, 20.0F, 2.0F, joule);
					MainForm.AddReserved(bb);
				}
				stopTime								 = 30;
				this.StaminaRegulate(-25);
			}

			actionTime++;
			if( actionTime > stopTime ){
				canControll								 = true;
				state									 = STATE.Stay;
				actionTime								 = 0;
				stopTime								 = 0;
			}
		}

		protected override void DashMove(){
			base.DashMove();
			joule += 3;
		}

		public override void SetDamaged(EffectDamage e) {
			base.SetDamaged (e);
			joule -= 100;
		}
	}
}
