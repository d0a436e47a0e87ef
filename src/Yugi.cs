/*
 * Sets up a character with a normal form and a super mode switched by SetOfSuperMode and
 * ResetSuperMode. Super mode raises most stats, lifts the limit on live Skill projectiles, passes
 * the mode into the charged attack, and swaps the drawn texture for the one named "oni". The
 * unison attack runs only with a Suika partner.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace AltaZa{
	// 勇儀
	internal class Yugi : Charctor{

		private MyTexture superYugi;
		private bool isSuperMode;

		public Yugi( string charaName, Vector2 firstPosition, MapChip[,] mc ) : base( charaName, firstPosition, mc ){
			this.power				 = 15.0F;		// 攻撃力
			this.defenceCoefficient = 1.1F;		// 防御倍率
			this.weight				 = 51.0F;		// 重さ
			this.chargeSpeed		 = 0.8F;		// 溜め時間短縮
			this.recoverSpeed		 = 0.2F;		// スタミナ回復
			this._speed				 = 2.6F;		// 移動速度
			this.pStamina		     = 10;			// 弾切れ時のスタミナ
			fromTitle				 = FROMTITLE.地霊殿;
			superYugi				 = new MyTexture();
			superYugi.name			 = "oni";
			MainForm.SearchOfTexture(ref superYugi, "chara");
			DefParameter = new DefaultParameter();
			DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
		}

		public void SetOfSuperMode(){
			this.isSuperMode		 = true;
			this.power				 = 20.0F;		// 攻撃力
			this.defenceCoefficient  = 0.9F;		// 防御倍率
			this.chargeSpeed		 = 1.3F;		// 溜め時間短縮
			this.recoverSpeed		 = 0.3F;		// スタミナ回復
			this._speed				 = 4.0F;		// 移動速度
			// Entering super mode forces a hittable, non-invincible state and clears
			// isOutSideOperation; ResetSuperMode restores only the five stats, and neither method
			// touches weight.
			_hitflag				 = true;
			IsUnvFlag				 = false;
			isOutSideOperation		 = false;
		}

		public void ResetSuperMode(){
			this.power				 = 15.0F;		// 攻撃力
			this.defenceCoefficient  = 1.1F;		// 防御倍率
			this.chargeSpeed		 = 0.8F;		// 溜め時間短縮
			this.recoverSpeed		 = 0.2F;		// スタミナ回復
			this._speed				 = 2.6F;		// 移動速度
			this.isSuperMode		 = false;
		}

		protected override void Skill(){
			if( stamina < 10 && canControll ){
				return;
			}

			canControll = false;

			if( actionTime == 0 ){
				int cnt				 = 0;
				// Outside super mode the scan counts YugiSkill actors and stops at two; super mode
				// skips it, so cnt stays 0 and there is no cap.
				if( !isSuperMode ){
					foreach( BaseCharactor boss in MainForm.actors ){
						if( boss is YugiSkill ){
							cnt++;
						}
						if( cnt >= 2 ) break;
					}
				}
				// At the cap the call hands control back and returns before any sound, cost or
				// stopTime, leaving actionTime at 0.
				if( cnt >= 2 ){
					canControll			 = true;
					return;
				}
				MainForm.SetOfSound("shot3");
				YugiSkill			bb					 = new YugiSkill("meny", 10, 0, 32, 32, false, 2.0F, this, 0, 16.0F, 1.0F);
				bb.SetBulletData(20.0F, true, false, 15, true);
				this.SetAttack(bb);
				this.StaminaRegulate(-10);
				stopTime							 = 15;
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
			if( stamina < 50 && canControll ){
				return;
			}

			if( actionTime == 0 ){
				MainForm.SetOfSound("kanakoCharge");
				// isSuperMode is read once at launch, so switching modes mid-charge does not
				// change this attack.
				YugiSkillCharge		skc	 = new YugiSkillCharge("circle_s", 1, 1, 64, 64, false, 0.0F, this, 300, 0.0F, 1.0F,isSuperMode);
				this.SetAttack(skc);
				StaminaRegulate(-50);
				// Control returns on the 301st call; the end block re-enables hitting and drawing.
				stopTime				 = 300;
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

		public override void Draw(){
			// Super mode draws the alternate texture with _rect, the scaled image size, a centre
			// origin and theta at the position; otherwise base Draw runs.
			if( isSuperMode )
				MainForm._sprite.Draw2D
					(superYugi.texture,
					_rect,
					new System.Drawing.SizeF(imageWitdh * _scale, imageHeight * _scale),
					new System.Drawing.PointF(imageWitdh / 2, imageHeight / 2),
					theta,
					new System.Drawing.PointF(_position.X, _position.Y),
					System.Drawing.Color.FromArgb(c.Alpha, c.Red, c.Green, c.Blue));
			else base.Draw();
		}

		protected override void UnisonAttack(){
			// ユニゾンフラグ調整のためのoverride
			if( unison is Suika ){
				canControll = false;

				if( actionTime == 0 ){
					stopTime							 = 1;
					StaminaRegulate(-100);
					if( !unison.IsUnison ){
						GameSystem.AddUnisonAttack("yugi", "suika");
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
	}
}
