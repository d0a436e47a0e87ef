/*
 * A playable character built on BaseCharactor, run as a per-frame state machine. CheckKeyState
 * turns controller input into a STATE, and Update runs the matching handler, then moves the sprite
 * rectangle, the held item, effects, blink and invulnerability timers, and clamps stamina. Attacks
 * made by handlers wait in attackList until ReleaseAttack moves them into MainForm.actors. Hits
 * arrive through SetDamaged, which leads to HitStop and then Damaged knockback, and contacts are
 * handled in ColledAction. Subclass constructors set the stats, copy them into DefParameter for
 * Reborn, and override Skill, ChargeSkill and UnisonAttack.
 */
using System;
using System.Collections.Generic;
using Microsoft.DirectX;
using System.Drawing;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectSound;
using System.Windows.Forms;

namespace AltaZa {
	public class Charctor : BaseCharactor {
		/// <summary>
		/// Snapshot of the base stats, taken in subclass constructors, so that Reborn can undo
		/// in-play changes such as WeightRegulate.
		/// </summary>
		public struct DefaultParameter {
			float power;
			public float Power {
				get { return power; }
				private set { power = value; }
			}
			float defenceCoefficient;
			public float DefenceCoefficient {
				get { return defenceCoefficient; }
				private set { defenceCoefficient = value; }
			}
			float weight;
			public float Weight {
				get { return weight; }
				private set { weight = value; }
			}
			float chargeSpeed;
			public float ChargeSpeed {
				get { return chargeSpeed; }
				private set { chargeSpeed = value; }
			}
			float recoverSpeed;
			public float RecoverSpeed {
				get { return recoverSpeed; }
				private set { recoverSpeed = value; }
			}
			float speed;
			public float Speed {
				get { return speed; }
				private set { speed = value; }
			}
			int pStamina;
			public int PowerStamina {
				get { return pStamina; }
				private set { pStamina = value; }
			}

			/// <summary>
			/// The setters are private, so this is the only way to fill the struct; called on the
			/// DefParameter field, it changes that field in place.
			/// </summary>
			public void SetPatameter(float power, float defence, float weight, float chargek, float recov,float speed,int pStamina) {
				Power = power;
				DefenceCoefficient = defence;
				Weight = weight;
				ChargeSpeed = chargek;
				RecoverSpeed = recov;
				Speed = speed;
				PowerStamina = pStamina;
			}
		}



		/// <summary>
		/// Values double as sprite-sheet rows: Update multiplies animationPattern by the rect
		/// height, so MoveUp is row 0 and MoveDown (4) starts at Y = 32*4 = 128.
		/// </summary>
		protected enum PATTERN {
			MoveUp,
			MoveRightUp,
			MoveRight,
			MoveRightDown,
			MoveDown,
			MoveLeftDown,
			MoveLeft,
			MoveLeftUp
		}

		protected enum STATE {
			Stay,
			Move,
			Dead,
			Attack,
			DashMove,
			Damaged,
			Skill,
			Charge,
			ChargeMove,
			HitStop,
			ItemUse,
			ChargeSkill,
			Fall,
			UnisonAttack,
		}

		public bool Controll {
			get { return canControll; }
		}

		public float Weight {
			get { return weight; }
		}

		public bool Brake {
			get { return brake; }
		}

		public float Stamina {
			get { return stamina; }
		}

		public float Charges {
			get { return charge; }
		}
		public Player Parent {
			get { return parent; }
			set { parent = value; }
		}

		public string CharaName {
			get { return t.name; }
		}

		public bool IsUnvFlag {
			get { return unvFlag; }
			set { unvFlag = value; }
		}
		public bool IsItemUse {
			get {
				if (state == STATE.ItemUse)
					return true;
				else
					return false;
			}
		}
		/// <summary>
		/// True between an attack being queued by a handler and ReleaseAttack emptying the list.
		/// </summary>
		public bool HasAttacked {
			get {
				if (attackList.Count > 0) {
					return true;
				}
				return false;
			}
		}

		public Item Item {
			get { return item; }
		}

		public List<Effect> Effect {
			get { return effects; }
		}

		public bool IsHitStop {
			get {
				if (state == STATE.HitStop)
					return true;
				else
					return false;
			}
		}
		public bool IsFall {
			get {
				if (state == STATE.Fall)
					return true;
				return false;
			}
		}


		public bool IsDamaged {
			get {
				return state == STATE.Damaged ? true : false;
			}
		}

		public int DamageDirection {
			get { return damageDirection; }
			set { damageDirection = value; }
		}
		public bool CanAttack {
			get { return canAttack; }
			set { canAttack = value; }
		}
		public bool CanSkill {
			get { return canSkill; }
			set { canSkill = value; }
		}
		public BaseCharactor HitParent {
			get { return hitParent; }
			set { hitParent = value; }
		}
		public bool IsAir {
			get { return isAir; }
			set { isAir = value; }
		}
		public MapChip[,] Map {
			get { return map; }
		}
		public float Damage {
			get { return damage; }
			set { damage = value; }
		}

		public List<Charctor> Friend {
			get { return friends; }
		}

		public AnotherParameterWindow HasAnotherWindow {
			get
			{
				if (anoWindow == null)
				{
					return null;
				}
				return anoWindow;
			}
		}

        public FROMTITLE FromTitle {
            get { return fromTitle; }
        }

		public float Deffence {
			get { return defenceCoefficient; }
		}

		public bool IsUnison {
			get { return state == STATE.UnisonAttack ? true : false; }
		}

		/// <summary>
		/// Set only by SetHp and never cleared here, so once on, every Reborn builds a new HP
		/// system.
		/// </summary>
		public bool IsHpMode {
			get;
			private set;
		}

		public EffectHPSystem HP {
			get;
			private set;
		}

		//Fields
		protected bool canControll;
		protected STATE state;
		protected float weight;
		protected float power;
		/// <summary>
		/// 技消費スタミナ
		/// </summary>
		protected int pStamina;
		protected float damage;
		protected int damageDirection;

		protected float charge;
		protected float chargeSpeed;

		/// <summary>
		/// Records whether D is held while stunned; HitStop and Damaged spend stamina to cut the
		/// pending knockback by 10% while it is set.
		/// </summary>
		protected bool pushWill;
		protected bool brake;
		protected float stamina;

		/// <summary>
		/// Frames of invulnerability left; while positive, Update keeps unvFlag true and clears it
		/// on reaching zero.
		/// </summary>
		protected int unvirisivTime;
		protected bool unvFlag;

		protected List<Effect> effects;
		protected Item item;

		protected float defenceCoefficient;

		protected float recoverSpeed;

		protected int hitStopTime;

		protected Player parent;

		protected int stopTime;

		/// <summary>
		/// Starts at 2 and flips sign every HitStop frame, so the character shakes back and forth
		/// along damageDirection.
		/// </summary>
		protected float hitStopShock;
		protected bool canAttack;
		protected bool canSkill;

		protected BaseCharactor hitParent;
		/// <summary>
		/// Shared placeholder put into hitParent when knockback ends, so the previous partner no
		/// longer matches the Equals check in ColledAction.
		/// </summary>
		static BaseCharactor hitParentDummy;

		protected bool isAir;
		protected MapChip[,] map;

		protected bool hitUnv;

		protected List<Charctor> friends;

		/// <summary>
		/// Frame counter inside an attack or skill; 0 marks the first frame, where the attack is
		/// spawned, and handlers reset it to 0 when returning to Stay.
		/// </summary>
		protected int actionTime = 0;
		protected Charctor unison;
		protected bool canUnison;

		protected List<Attack> attackList;

		protected AnotherParameterWindow anoWindow;

		protected FROMTITLE fromTitle;
		protected DefaultParameter DefParameter;

		public Charctor() { }
		//Constructors
		public Charctor(string charaName, Vector2 firstPosition, MapChip[,] mc) {
			this.t = new MyTexture();
			this.t.name = charaName;
			this._position = firstPosition;
			this.hasAnimation = true;
			this._flag = true;
			this._drawFlag = true;
			this._hitflag = true;
			this._hitRange = 8;
			this.state = STATE.Stay;
			this.frameCount = 0;
			this.animationFrameMax = 4; //количество анимационных кадров
			this.animationPatternMax = 8; //количество анимационных паттернов
			this.imageWitdh = 24;
			this.imageHeight = 32;
			this.canControll = true;
			this.stamina = 100;
			this.effects = new List<Effect>();
			this.attackList = new List<Attack>();
			this.item = null;
			this.c.Initialize();
			MainForm.SearchOfTexture(ref this.t,"chara");
			this.hitStopShock = 2;
			_direction = 180;
			animationPattern = (int)PATTERN.MoveDown;
			_rect = new Rectangle(24 * animationFrame, 32 * animationPattern, 24, 32);
			drawPriorty = 2;
			canSkill = true;
			this.CanAttack=true;
			this.isAir = false;
			// The dummy is created once and shared by all instances.
			if (hitParentDummy == null)
			{
				hitParentDummy = new BaseCharactor();
			}
			this.map = mc;
			canUnison = true;

			this.friends = new List<Charctor>();

		}



		/// <summary>
		/// Restores stats from DefParameter, so it relies on the subclass constructor having filled
		/// it; then moves to the spawn point and resets runtime state.
		/// </summary>
		public void Reborn(Vector2 reb_position) {
			power=DefParameter.Power;
			defenceCoefficient = DefParameter.DefenceCoefficient;
			weight=DefParameter.Weight; ;
			chargeSpeed=DefParameter.ChargeSpeed;
			recoverSpeed = DefParameter.RecoverSpeed;
			_speed=DefParameter.Speed;
			pStamina = DefParameter.PowerStamina;
			this._position = reb_position;
			this.item = null;
			this.effects.Clear();
			this.Initialize();
			// Must follow Initialize, which zeroes unvirisivTime; otherwise the 90 frames of spawn
			// protection would be lost.
			unvirisivTime = 90;
			this.blinkTime = 90;
            // Initialize has just replaced the effect list, so the old HP effect is gone; a fresh
            // 1000-point system and life bar are attached.
            if (this.IsHpMode) {
                var hp = new EffectHPSystem(1000);
                this.SetHp(hp);
                GameSystem.AddLifebar(new LifeBarWindow(hp, this));
            }
		}
		/// <summary>
		/// Resets runtime state but not stats; new effect and attack lists drop any attacks not yet
		/// released, and scale is restored after Fall shrank it.
		/// </summary>
		private void Initialize() {

			this._flag = true;
			this._drawFlag = true;
			this._hitflag = true;
			this._hitRange = 8;
			this.state = STATE.Stay;
			this.frameCount = 0;
			this.canControll = true;
			this.stamina = 100;
			this.unvirisivTime = 0;
			this.unvFlag = false;
			this.effects = new List<Effect>();
			this.attackList = new List<Attack>();
			this.item = null;
			this.stopTime = 0;
			this.c.Initialize();
			MainForm.SearchOfTexture(ref this.t, "chara");
			this.canSkill = true;
			this.CanAttack = true;
			this.isAir = false;
			if (hitParentDummy == null)
			{
				hitParentDummy = new BaseCharactor();
			}
			canUnison = true;
			this._scale = 1f;
		}

		/// <summary>
		/// Adding the HP object as an effect lets Update drive it each frame; HP mode makes
		/// SetDamaged send damage to it and halve the knockback.
		/// </summary>
		public void SetHp(EffectHPSystem hp) {
			this.IsHpMode = true;
			this.SetEffect(hp);
			this.HP = hp;
		}


		/// <summary>
		/// Handlers only queue attacks; they enter the world when this copies them into
		/// MainForm.actors, and the list is emptied for the next frame.
		/// </summary>
		public void ReleaseAttack() {
			foreach (var a in attackList) {
				MainForm.actors.Add(a);
			}
			attackList.Clear();
		}
		public void SetAttack(Attack a) {
			this.attackList.Add(a);
		}
		public override void Update() {

			// Reset so that _v holds only this frame's step, which ColledAction subtracts to undo
			// movement into obstacles.
			this._v = Vector2.Empty;
			switch (this.state) {
				case STATE.Stay:
					this.Stay();
					break;
				case STATE.Move:
					this.Move();
					break;
				case STATE.DashMove:
					this.DashMove();
					break;
				case STATE.Attack:
					// Charge is cleared every frame these states run, even when the action is
					// blocked by CanAttack or CanSkill.
					if (this.CanAttack) this.Attack();
					this.charge = 0;
					break;
				case STATE.Damaged:
					this.Damaged();
					break;
				case STATE.Skill:
					if (this.CanSkill) this.Skill();
					this.charge = 0;
					break;
				case STATE.ChargeSkill:
					if (this.CanSkill) this.ChargeSkill();
					this.charge = 0;
					break;
				case STATE.Charge:
					this.Charge();
					break;
				case STATE.ChargeMove:
					this.ChargeMove();
					break;
				case STATE.Dead:
					this.Dead();
					break;
				case STATE.HitStop:
					this.HitStop();
					break;
				case STATE.ItemUse:
					this.ItemUse();
					break;
				case STATE.Fall:
					Fall();
					break;
				case STATE.UnisonAttack:
					if (this.canSkill) this.UnisonAttack();
					break;
			}

			// Picks the sprite cell: frame 2 of MoveRight (2) gives X = 24*2 = 48, Y = 32*2 = 64.
			this._rect.X = this._rect.Width * animationFrame;
			this._rect.Y = this._rect.Height * animationPattern;

			if (this.item != null) {
				this.item.Update();
			}
			// Count is captured first, so effects added during this loop are not updated until
			// next frame.
			int count = this.effects.Count;
			for (int i = 0; i < count; i++) {
				this.effects[i].Update();
			}
			if (this.item != null && this.item.IsDead()) this.item = null;

			// Walking backwards keeps the remaining indices valid while removing.
			for (int i = this.effects.Count - 1; i >= 0; i--) {
				if (this.effects[i].IsDelete()) {
					this.effects.Remove(this.effects[i]);
				}
			}

			if (blinkTime > 0) {
				// The draw flag is off when blinkTime%4 is 0 or 1 and on for 2 or 3, toggling
				// every two frames; it is forced on at the end.
				this._drawFlag = (blinkTime % 4 < 2) ? false : true;
				blinkTime--;
				if (this.blinkTime <= 0) {
					this._drawFlag = true;
				}
			}

			if (unvirisivTime > 0) {
				unvFlag = true;
				unvirisivTime--;
				if (unvirisivTime <= 0) unvFlag = false;
			}

			// Direct subtractions in Damaged and HitStop bypass StaminaRegulate, so the 0–100
			// range is enforced here as well.
			if (stamina > 100) {
				stamina = 100;
			} else if (stamina < 0) {
				stamina = 0;
			}
			// Damage is kept only while HitStop or Damaged use it as knockback; elsewhere it is
			// cleared so stale values do not carry over into collisions.
			if (state != STATE.HitStop && state != STATE.Damaged) {
				damage = 0;
			}
		}
		protected virtual void CountFrameUpdate() {
			// Advances the frame every 5 updates and wraps at animationFrameMax, so a 4-frame
			// cycle takes 20 updates.
			frameCount++;
			if (frameCount % 5 == 0) {
				animationFrame++;
				if (!(animationFrame < animationFrameMax)) {
					animationFrame = 0;
				}
			}
		}

		//Methods
		public virtual void CheckKeyState(GameController gc) {
			if (IsDead()) return;
			if (this.isOutSideOperation) {
				this.state = STATE.Stay;
			} else if (this.state == STATE.Damaged || this.state == STATE.HitStop || stopTime > 0) {
				if (gc.IsPress(gc.D)) {
					pushWill = true;
				} else {
					pushWill = false;
				}
			} else {
				bool push = false;

				if (gc.IsPush(gc.A) || gc.IsPush(gc.B)) {
					state = STATE.Charge;
					push = true;
				}
				if (gc.IsUp(gc.A)) {
					state = STATE.Attack;
				} else if (gc.IsUp(gc.B)) {
					// 100 is the ceiling Charge clamps to, so this means a full gauge.
					if (this.charge >= 100) {
						this.state = STATE.ChargeSkill;
						// Upgrades to UnisonAttack when a friend also has a full gauge and is
						// within 20 units; the loop does not break, so the last match in the list
						// becomes the partner.
						if (this.canUnison && this.friends.Count > 0) {
							foreach (var i in this.friends) {
								if (i.Charges == 100f && MyMath.Hypotenuse(this._position, i.Position) < 20) {
									this.state = STATE.UnisonAttack;
									this.unison = i;

								}
							}
						}
					} else {
						this.state = STATE.Skill;
					}
				} else if (gc.IsUp(gc.C)) {
					this.state = STATE.ItemUse;
				} else if (gc.IsPush(gc.Left) && gc.IsPush(gc.Up)) {
					this._direction = 315;
					this.animationPattern = (int)PATTERN.MoveLeftUp;
					if (this.state == STATE.Charge) {
						this.state = STATE.ChargeMove;
					} else if (gc.IsPush(gc.D)) {
						this.state = STATE.DashMove;
					} else {
						this.state = STATE.Move;
					}
				} else if (gc.IsPush(gc.Left) && gc.IsPush(gc.Down)) {
					this._direction = 225;
					this.animationPattern = (int)PATTERN.MoveLeftDown;
					if (this.state == STATE.Charge) {
						this.state = STATE.ChargeMove;
					} else if (gc.IsPush(gc.D)) {
						this.state = STATE.DashMove;
					} else {
						this.state = STATE.Move;
					}
				} else if (gc.IsPush(gc.Left)) {
					this._direction = 270;
					this.animationPattern = (int)PATTERN.MoveLeft;
					if (this.state == STATE.Charge) {
						this.state = STATE.ChargeMove;
					} else if (gc.IsPush(gc.D)) {
						this.state = STATE.DashMove;
					} else {
						this.state = STATE.Move;
					}
				} else if (gc.IsPush(gc.Right) && gc.IsPush(gc.Up)) {
					this._direction = 45;
					this.animationPattern = (int)PATTERN.MoveRightUp;
					if (this.state == STATE.Charge) {
						this.state = STATE.ChargeMove;
					} else if (gc.IsPush(gc.D)) {
						this.state = STATE.DashMove;
					} else {
						this.state = STATE.Move;
					}
				} else if (gc.IsPush(gc.Right) && gc.IsPush(gc.Down)) {
					this._direction = 135;
					this.animationPattern = (int)PATTERN.MoveRightDown;
					if (this.state == STATE.Charge) {
						this.state = STATE.ChargeMove;
					} else if (gc.IsPush(gc.D)) {
						this.state = STATE.DashMove;
					} else {
						this.state = STATE.Move;
					}
				} else if (gc.IsPush(gc.Right)) {
					this._direction = 90;
					this.animationPattern = (int)PATTERN.MoveRight;
					if (this.state == STATE.Charge) {
						this.state = STATE.ChargeMove;
					} else if (gc.IsPush(gc.D)) {
						this.state = STATE.DashMove;
					} else {
						this.state = STATE.Move;
					}
				} else if (gc.IsPush(gc.Down)) {
					this._direction = 180;
					this.animationPattern = (int)PATTERN.MoveDown;
					if (this.state == STATE.Charge) {
						this.state = STATE.ChargeMove;
					} else if (gc.IsPush(gc.D)) {
						this.state = STATE.DashMove;
					} else {
						this.state = STATE.Move;
					}
				} else if (gc.IsPush(gc.Up)) {
					this._direction = 0;
					this.animationPattern = (int)PATTERN.MoveUp;
					if (this.state == STATE.Charge) {
						this.state = STATE.ChargeMove;
					} else if (gc.IsPush(gc.D)) {
						this.state = STATE.DashMove;
					} else {
						this.state = STATE.Move;
					}
				} else if (!push) {
					this.state = STATE.Stay;
				}
				// The A release frame is excluded so Attack still sees the built-up charge for the
				// heavy hit; B needs no exemption because its state was already chosen above.
				if (!gc.IsPush(gc.A) && !gc.IsUp(gc.A) && !gc.IsPush(gc.B)) {
					charge = 0f;
				}
			}
		}

		/// <summary>
		/// Called by the partner's UnisonAttack to pull this character in, with control locked and
		/// the gauge spent.
		/// </summary>
		public void SetOfUnison(Charctor partner) {
			this.state = STATE.UnisonAttack;
			this.canControll = false;
			unison = partner;
			charge = 0;
		}

		/// <summary>
		/// Scales by 40/weight, so weight 40 is neutral: Marisa at 42 moves 3.5*40/42 ≈ 3.33 per
		/// frame and takes about 95% of raw damage before defence.
		/// </summary>
		protected float FixFromWeight(float x, float _weight) {
			float w = 40 / weight;
			x *= w;
			return x;
		}
		public void WeightRegulate(float _weight) {
			weight += _weight;
			// The floor of 1 keeps 40/weight finite and positive.
			if (weight < 1f) {
				weight = 1;
			}
		}
		public void StaminaRegulate(float _stamina) {
			stamina += _stamina;
			if (stamina < 0) {
				stamina = 0;

			} else if (stamina > 100) {
				stamina = 100;
			}
		}

		/// <summary>
		/// Without an override, a unison falls back to the ordinary charge skill.
		/// </summary>
		protected virtual void UnisonAttack() {
			this.state = STATE.ChargeSkill;
			this.ChargeSkill();
		}
		/// <summary>
		/// With no texture, the state goes straight to Dead. With an EffectEikiSkillCharactor
		/// effect, effects are cleared and the character dies without falling. Otherwise it starts
		/// Fall with a sound, and control and hits are disabled.
		/// </summary>
		public override void Death() {
			if (this.t == null) {
				state = STATE.Dead;
			}
			else {
				foreach (var i in this.effects) {
					if (i is EffectEikiSkillCharactor) {
						effects.Clear();
						state = STATE.Dead;
						this.canControll = false;
						this._hitflag = false;
						// Returning right after Clear matters: continuing the foreach over the
						// changed list would throw.
						return;
					}
				}
				this.state = STATE.Fall;
				MainForm.SetOfSound("fall");
				this.canControll = false;
				this._hitflag = false;
			}
		}
		/// <summary>
		/// Skips the Fall animation, applies the Dead flags immediately and kills any held item.
		/// </summary>
		public virtual void DirectDeath() {
			this.state = STATE.Dead;
			this.Dead();
			if (item != null) {
				item.Death();
			}
		}
		public bool IsDead() {
			if (this.state == STATE.Dead) {
				return true;
			}
			return false;
		}

		public void SetOfFriend(List<Charctor> list) {
			// Builds a separate list without this character, so later changes to the caller's list
			// are not seen.
			this.friends = new List<Charctor>();
			foreach (var i in list) {
				if (!i.Equals(this))
					friends.Add(i);
			}
		}

		//--------//
		//ステート//
		//--------//
		protected virtual void Move() {
			// Step length is speed scaled by weight; walking also recovers stamina.
			float w = FixFromWeight(_speed, weight);
			this._v = Poler(_direction, w);
			this._position += this._v;
			this.CountFrameUpdate();
			this.StaminaRegulate(recoverSpeed);
		}
		protected virtual void DashMove() {
			// Below 5 stamina a dash becomes a walk, which recovers stamina. Otherwise it moves
			// twice as far, animates twice as fast and costs 1 per frame; from 100 stamina that is
			// 96 frames.
			if (stamina < 5f) {
				this.Move();
			} else {
				float w = FixFromWeight(_speed, weight);
				this._v = Poler(_direction, w * 2);
				this._position += this._v;
				this.CountFrameUpdate();
				this.CountFrameUpdate();

				this.StaminaRegulate(-1f);
			}
		}
		protected virtual void Stay() {
			this.animationFrame = 0;
			this.StaminaRegulate(recoverSpeed);
		}

		protected virtual void Attack() {
			// The stamina check applies only before the attack starts; once canControll is false,
			// the attack runs to its end. A light hit with stopTime 5 lasts 7 updates (actionTime
			// 0 to 6).
			if (stamina < pStamina && this.canControll) { }
			else {
				this.canControll = false;
				float pS = -pStamina;
				float pow = power;
				float t = 1f;
				int k = 10;
				if (this.actionTime == 0) {
					// A heavy hit needs a full gauge and more than twice the cost in stamina; it
					// doubles power, cost and the attack's t and k arguments, and holds 10 frames.
					if (stamina > pStamina * 2 && this.charge >= 100) {
						pow *= 2;
						pS *= 2;
						t *= 2;
						k *= 2;
						stopTime = 10;
						MainForm.SetOfSound("attackHeavy");
					} else {
						stopTime = 5;
						MainForm.SetOfSound("attackLight");
					}
					this.StaminaRegulate(pS);
					Attack a = new Attack("attack", 1, 1, 16, 16, false, 10, this, 5, 8, t);
					a.SetBulletData(pow, true, false, k,true);
					this.charge = 0;
					attackList.Add(a);
				}
				if (actionTime > stopTime) {
					actionTime = 0;
					this.canControll = true;
					this.state = STATE.Stay;
					stopTime = 0;
				} else {
					actionTime++;
				}

			}
		}
		/// <summary>
		/// Each frame moves by the current damage along damageDirection, then lowers it by 1. From
		/// 10 it travels 10+9+…+0 = 55 units over 11 frames, then ends in Stay with 50 frames of
		/// invulnerability and blinking.
		/// </summary>
		protected virtual void Damaged() {
			this.unvFlag = true;
			if (pushWill && stamina >= 3) {
				damage *= 0.9f;
				stamina -= 3;
				pushWill = false;
			}
			this._v = Poler(damageDirection, damage);
			this._position += this._v;
			this.damage--;
			if (damage < 0) {
				damage = 0;
				state = STATE.Stay;
				actionTime = 0;
				unvirisivTime = 50;
				unvFlag = true;
				this.blinkTime = 50;
				this.hitParent=hitParentDummy;
			}

		}

		public virtual void SetDamaged(EffectDamage e) {
			// HitStop is not excluded, so hits during hit stop add to the pending knockback.
			if (state == STATE.Damaged||state==STATE.Dead) return;
			// Locked damage is taken raw; otherwise it is weight-scaled and multiplied by defence,
			// e.g. 10 on Marisa gives 10*40/42*1.1 ≈ 10.48.
			float d = e.IsLock ? e.Damage : FixFromWeight(e.Damage, weight) * defenceCoefficient;
			foreach (var i in effects) {
				// Super armor absorbs the hit into its own total and returns before any knockback
				// or state change.
				if (i is EffectSuperArmor) {
					(i as EffectSuperArmor).Accumulation(d);
					if (d >= 20f) {
						MainForm.SetOfSound("hitHeavy");
					} else if (d != 0) {
						MainForm.SetOfSound("hitLight");
					}
					GameSystem.AddDamageImage(d, this.Position);
					return;
				}
			}
			if(Parent!=null)GameSystem.AddDamageImage(d, this.Position);
			if (this.IsHpMode) {
				this.HP.SetDamage(d);
				// In HP mode the full amount goes to HP but only half becomes knockback; knockback
				// is capped at 60 below.
				d /= 2f;
			}
			this.damage += d;
			if (this.damage > 60) this.damage = 60;
			this.damageDirection = e.Direction;
			this.hitStopTime = e.HitStopTime;
			this.unvFlag = e.IsUnrivaled;
			this.hitUnv = e.IsUnrivaled;
			// Invulnerable hits keep the character protected for the hit-stop duration.
			if (unvFlag) {
				this.unvirisivTime = hitStopTime;
			}
			if (d >= 20f) {
				MainForm.SetOfSound("hitHeavy");
			} else if (d != 0) {
				MainForm.SetOfSound("hitLight");
			}
			this._drawFlag = true;
			this.state = STATE.HitStop;
			this.stopTime = 0;
			this.canControll = true;
		}

		protected virtual void Charge() {
			// The gauge is clamped to 0–100; Reimu at 1 per frame fills it in 100 frames, Marisa
			// at 1.5 in 67.
			this.charge += this.chargeSpeed;
			if (charge < 0) {
				charge = 0;
			} else if (charge > 100) {
				charge = 100;
			}
			this.StaminaRegulate(recoverSpeed);
		}
		protected virtual void ChargeMove() {
			this.charge += this.chargeSpeed;
			if (charge < 0) {
				charge = 0;
			} else if (charge > 100) {
				charge = 100;
			}
			float w = FixFromWeight(_speed, weight);
			// Same as Charge, but also walks at half the weight-scaled speed.
			this._v = Poler(_direction, w / 2);
			this._position += this._v;
			this.CountFrameUpdate();
			this.StaminaRegulate(recoverSpeed);
		}
		protected virtual void Dead() {
			this.canControll = false;
			this._hitflag = false;
			this._drawFlag = false;
			this._flag = false;
			this.unvFlag = false;
		}

		protected virtual void Skill() {
		}
		protected virtual void ChargeSkill() {
		}
		protected virtual void HitStop() {
			// Shakes in place for hitStopTime frames; with the shock alternating +2 and −2, an
			// even count ends at the starting point. Then control passes to Damaged.
			this.charge = 0;
			if (hitUnv) unvFlag = true;
			if (pushWill && stamina >= 5) {
				damage *= 0.9f;
				stamina -= 5;
				pushWill = false;
			}
			if (hitStopTime > 0) {
				this._v = Poler(damageDirection, hitStopShock);
				hitStopShock *= -1;
				this._position += this._v;
				hitStopTime--;
			} else {
				state = STATE.Damaged;
				unvFlag = true;
			}
		}

		protected virtual void ItemUse() {
			if (item != null) {
			}
		}
		protected virtual void Fall() {
			_hitflag=false;
			this.IsUnvFlag = true;
			this.canControll=false;
			// Shrinks 10% per frame; from 1, 0.9^44 ≈ 0.0097 is the first value at or below 0.01,
			// so death comes on the 44th frame.
			this._scale *= 0.9f;
			if (_scale <= 0.01f) {
				state = STATE.Dead;
				MainForm.SetOfSound("death");
			}
		}

		//---------//
		//当たった後の処理//
		//---------//
		public override void ColledAction(BaseCharactor b) {
			if (b is UnisonKanakoSuwako.Onbashira) {
				this._position -= this._v;
			} else if (b is Charctor) {
				Charctor ch = b as Charctor;
				if (ch.state == STATE.Damaged && !unvFlag) {
					if (ch.hitParent == null || !ch.HitParent.Equals(this)) {
						GameSystem.AddBlastEffect(this._position);
					
						EffectDamage e = new EffectDamage(ch.damage, 20, true, ch.damageDirection);
						e.SetParent(this);
						this.effects.Add(e);
						ch.damage = 0f;
						this.hitParent = ch;
					}
				}
			} else if (b is Box) {
				Box ch = b as Box;
				// A moving box thrown by someone else passes through; any other box blocks.
				if (ch.IsMove() && !ch.Parent.Equals(this)) {
				} else
					this._position -= this._v;
			} else if (b is Item) {
				Item it = b as Item;
				// A carryable item replaces the held one; the pickup sound plays on any item
				// contact.
				if (it.IsCarry) {
					if (item != null) {
						this.item.OverrideItem();
					}
					it.SetParent(this);
					this.item = it;
				}
				MainForm.SetOfSound(it.SeName);
			}
		}

		/// <summary>
		/// The effect is parented before joining the list, which Update then drives each frame.
		/// </summary>
		public void SetEffect(Effect effect) {
			effect.SetParent(this);
			this.effects.Add(effect);
		}
	}
}
