/*
 * Reimu: baseline stats, neutral under FixFromWeight, plus two skills. One is a cheap shot with a
 * short lock; the other is a charge attack costing 15 stamina with a 30-frame lock.
 */
using Microsoft.DirectX;

namespace AltaZa {
	class Reimu : Charctor {
		public Reimu(string charaName, Vector2 firstPosition,MapChip[,] mc)
			: base(charaName, firstPosition,mc) {
			// Weight 40 and defence 1 make weight scaling neutral, so damage lands at its face
			// value.
			this.power = 10f;
			this.defenceCoefficient = 1f;
			this.weight = 40.0f;
			this.chargeSpeed = 1f;
			this.recoverSpeed = 0.2f;
			this._speed = 3f;
			this.pStamina = 10;
			this.fromTitle = FROMTITLE.霊夢;
			this.DefParameter = new DefaultParameter();
			this.DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
		}

		/// <summary>
		/// The check applies only while controllable, so a started skill always finishes. stopTime
		/// 5 gives 6 updates.
		/// </summary>
		protected override void Skill() {
			if (this.stamina < 5f && this.canControll) {
			} else {
				this.canControll = false;
				if (actionTime == 0) {
					
					MainForm.SetOfSound("shot1");
					Attack rs = new ReimuSkill("shot1", 1, 1, 16, 16, false, 6, this, 0, 8, 1);
					rs.SetBulletData(10, false, false, 5,true);
					this.SetAttack(rs);
					this.StaminaRegulate(-4f);
					stopTime = 5;
				}
				actionTime++;
				if(actionTime>stopTime){
					this.canControll = true;
					this.state = STATE.Stay;
					actionTime = 0;
					stopTime = 0;
				}
			}
		}
		/// <summary>
		/// The base method is empty, so this adds nothing. With stopTime 30 the skill holds for 31
		/// updates: actionTime reaches 31 on the 31st frame.
		/// </summary>
		protected override void ChargeSkill() {
			base.ChargeSkill();
			if (this.stamina < 15f && this.canControll) {
			} else {
				this.canControll = false;
				if (actionTime == 0) {
					
					MainForm.SetOfSound("amulet");
					Attack rs = new ReimuSkillCharge("amulet", 0, 0, 192, 192, false, 0.02f, this, 120, 32, 0.3f);
					rs.SetBulletData(20, true, false, 20,true);
					this.SetAttack(rs);
					this.StaminaRegulate(-15f);
					stopTime = 30;
				}
				actionTime++;
				if (actionTime > stopTime) {
					this.canControll = true;
					this.state = STATE.Stay;
					actionTime = 0;
					stopTime = 0;
				}
			}
		}
	}
}
