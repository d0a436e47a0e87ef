/*
 * Marisa: a heavier, faster character with higher power. Her normal skill fires a MarisaSkill shot
 * with a 15-frame lock. Her charge skill and her unison with Yuka reuse single attack objects made
 * in the constructor; each use re-runs Init, and the action lasts until that object reports
 * IsDead.
 */
using Microsoft.DirectX;

namespace AltaZa {
	class Marisa : Charctor {
		public Marisa(string charaName, Vector2 firstPosition,MapChip[,] mc)
			: base(charaName, firstPosition,mc) {
			// Weight 42 slows movement and softens hits slightly via FixFromWeight, while defence
			// 1.1 raises them again.
			this.power = 12f;
			this.defenceCoefficient = 1.1f;
			this.weight = 42.0f;
			this.chargeSpeed = 1.5f;
			this.recoverSpeed = 0.15f;
			this._speed = 3.5f;
			this.pStamina = 10;
			this.fromTitle = FROMTITLE.魔理沙;
			this.skill = new MarisaSkillCharge(this);
			this.unisonA = new UnisonMarisaYuka(this);
			// Taken after the stats are set, so Reborn restores these values.
			this.DefParameter = new DefaultParameter();
			this.DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
		}

		private MarisaSkillCharge skill;
		private UnisonMarisaYuka unisonA;

		/// <summary>
		/// Acts only when the partner is Yuka. On its first frame it spends all stamina, queues the
		/// unison attack and disables further unisons until Initialize.
		/// </summary>
		protected override void UnisonAttack() {
			if(this.unison is Yuka){
			
				this.canControll=false;
				if (this.actionTime == 0) {
				
					MainForm.SetOfSound("shot1");
					this.unisonA.Init(this);
					this.SetAttack(unisonA);
					this.StaminaRegulate(-100f);
					stopTime = 0;
					// Only the first of the pair to act shows the banner and pulls the partner in;
					// the partner's IsUnison then blocks a second call.
					if (!unison.IsUnison) {
						GameSystem.AddUnisonAttack("marisa", "yuka");
						this.unison.SetOfUnison(this);
					}
					this.canUnison = false;
				}
				actionTime++;
				if (this.unisonA.IsDead() == true) {
					this.canControll = true;
					this.state = STATE.Stay;
					actionTime = 0;
					stopTime = 0;
				}
			}
		}
		protected override void Skill() {
			// Costs 6 stamina; the 5-stamina gate applies only before the skill starts. It lasts
			// 16 updates.
			if (this.stamina < 5f && this.canControll) {
			} else {
				this.canControll = false;
				if (actionTime == 0) {
					
					MainForm.SetOfSound("shot1");
					Attack rs = new MarisaSkill(this);
					rs.SetBulletData(2, false, false, 25,false);
					this.SetAttack(rs);
					this.StaminaRegulate(-6f);
					stopTime = 15;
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

		protected override void ChargeSkill() {
			if (this.stamina < 30f && this.canControll) {
			} else {
				this.canControll = false;
				if (actionTime == 0) {
					
					MainForm.SetOfSound("shot1");
					skill.Init(this);
					this.SetAttack(skill);
					this.StaminaRegulate(-30f);
					stopTime = 0;
				}
				actionTime++;
				// Ends when the reused charge attack dies rather than on a timer.
				if (skill.IsDead()==true) {
					this.canControll = true;
					this.state = STATE.Stay;
					actionTime = 0;
					stopTime = 0;
				}
			}
		}
	}
}
