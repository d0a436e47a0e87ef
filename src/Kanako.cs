/*
 * Sets up a heavy character whose charged skill hides it for a long hold, plus an optional battle
 * mode with its own hit points and health bar. SetBattlerMode fills Hp and turns battle mode on;
 * while it is on, SetDamaged drains Hp and Draw renders a bar scaled to it. The unison attack runs
 * only with a Suwako partner and queues a UnisonKanakoSuwako effect.
 */
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX;

namespace AltaZa{
	// 神奈子
	internal class Kanako : Charctor{
		private const float			MAXHP			 = 200.0F;
		private bool				battleMode;
		/// <summary>
		/// Battle-mode hit points, kept apart from the base damage handling and only used while
		/// battleMode is true.
		/// </summary>
		private float				Hp;
		private MyTexture			hpTex;

		public Kanako( string charaName, Vector2 firstPosition, MapChip[,] mc ) : base( charaName, firstPosition, mc ){
			this.power				= 13.0F;		// 攻撃力
			this.defenceCoefficient = 0.9F;		// 防御倍率
			this.weight				= 50.0F;		// 重さ
			this.chargeSpeed		= 1.0F;		// 溜め時間短縮
			this.recoverSpeed		= 0.3F;		// スタミナ回復
			this._speed				= 2.1F;		// 移動速度
			this.pStamina		     = 10;			// 弾切れ時のスタミナ
			fromTitle				 = FROMTITLE.風神録;
			hpTex					= new MyTexture();
			hpTex.name				= "blackBoard";
			MainForm.SearchOfTexture(ref hpTex, "window");
			DefParameter = new DefaultParameter();
			DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
		}

		protected override void UnisonAttack(){
			// ユニゾンフラグ調整のためのoverride
			if( unison is Suwako ){
				canControll = false;

				if( actionTime == 0 ){
					UnisonKanakoSuwako	uks = new UnisonKanakoSuwako(this, unison as Suwako);
					MainForm.AddReserved(uks);
					StaminaRegulate(-100);
					if( !unison.IsUnison ){
						GameSystem.AddUnisonAttack("kanako", "suwako");
						unison.SetOfUnison(this);
					}
					stopTime				 = 40;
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
			if( stamina < 20 && canControll ){
				return;
			}

			canControll = false;
			if( actionTime == 0 ){
				MainForm.SetOfSound("shot3");
				KanakoSkill	bb					 = new KanakoSkill("okayu", 1, 1, 20, 38, false, 8.0F, this, 10, 10.0F, 1.0F);
				bb.SetBulletData(20.0F, true, false, 15, true);
				this.SetAttack(bb);
				this.StaminaRegulate(-20);
				stopTime						 = 15;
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
			base.ChargeSkill();
			// Unlike Skill, canControll is not cleared before this check; it is cleared inside the
			// first-call block below.
			if( stamina < 50 && canControll ){
				return;
			}

			if( actionTime == 0 ){
				MainForm.SetOfSound("kanakoCharge");
				KanakoSkillCharge kskc	 = new KanakoSkillCharge("onbasira", 11, 1, 72, 64, false, 0.0F, this, 300, 0.0F, 1.2F);
				this.SetAttack(kskc);
				StaminaRegulate(-50);
				stopTime				 = 300;
				// The character is not drawn during the 300-call hold; the end block below sets
				// _drawFlag and _hitflag back to true.
				this._drawFlag			 = false;
				this.canControll		 = false;
			}

			actionTime++;
			if( actionTime > stopTime ){
				canControll = true;
				state		= STATE.Stay;
				_hitflag	= true;
				_drawFlag	= true;
				actionTime	= 0;
				stopTime	= 0;
			}
		}

		public void SetBattlerMode(){
			this.Hp			 = Kanako.MAXHP;
			this.battleMode  = true;
		}

		public void EndBattleMode(){
			this.battleMode  = false;
		}

		public override void SetDamaged(EffectDamage e){
			if( battleMode ){
				this.Hp -= e.Damage;
				// Hp must drop below zero, so landing exactly on 0.0 survives; on death the return
				// skips the base damage handling.
				if( Hp < 0.0F ){
					DeadEffect					 dead					 = new DeadEffect(_position, false);
					MainForm.SetOfSound("goddie");
					MainForm.AddReserved(dead);
					this.state					= STATE.Dead;
					return;
				}
			}
			// Outside battle mode, and in battle mode while Hp stays at or above zero, the base
			// damage handling still runs.
			base.SetDamaged(e);
		}

		public override void Draw(){
			if( battleMode ){
				// Bar width is 40 times the Hp fraction, so Hp 100 of 200 gives a 20-by-5 bar
				// drawn 20 units left of and above the position.
				MainForm._sprite.Draw2D(
					hpTex.texture,
					System.Drawing.Rectangle.Empty,
					new System.Drawing.SizeF(40 * (Hp / Kanako.MAXHP), 5),
					System.Drawing.PointF.Empty,
					0.0F,
					new System.Drawing.PointF(this._position.X - 20.0F, this._position.Y - 20.0F),
					System.Drawing.Color.White);
			}

			base.Draw();
		}
	}
}
