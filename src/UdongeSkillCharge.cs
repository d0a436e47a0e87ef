/*
 * A decelerating gun projectile and the pieces it breaks into. It slows every frame and bursts
 * into eight ZayakuChild shots, at 45° steps, once its speed drops below 1.5. It also bursts when
 * it strikes a character or box, or is struck by an attack that CheckIsDestraction accepts. Each
 * burst ends the projectile. Each child flies until its timer runs out, then releases three
 * ShockWave attacks that grow and shrink, damaging characters they touch. On a character hit the
 * projectile also hands over an EffectCantControll. CrazyEye is a blinking marker that follows a
 * character until such an effect is deleted or the character dies.
 */
using System.Drawing;
using Microsoft.DirectX;//PositionのVector得する用

namespace AltaZa
{
	public class UdongeSkillCharge : Attack
	{
		enum STATE { Stay, Move, Dead }

		STATE state;
		float accelerate;

		public UdongeSkillCharge(
			string _name, int frameMax, int patternMax, int width, int height,
			bool _hasAnime, float speed, Charctor p, int _time, float range, float scale)
			: base(_name, frameMax, patternMax, width, height, _hasAnime, speed, p, _time, range, scale)
		{
			state = STATE.Move;
			_rect = new Rectangle(0, 0, 32, 32);
			type = TYPE.Gun;
			// The can't-control effect is created with 300 and the firing character as its source.
			// ColledAction re-points that source if parent has changed since construction.
			EffectCantControll e = new EffectCantControll(300, parent);
			effectList.Add(e);
			accelerate = 0.2f;
		}

		public override void Update()
		{
			if (disappearFlag)
			{
				if (Disappear()) state = STATE.Dead;
			}
			else
			{
				EffectPlay();
				if (isOutSideOperation) return;
				switch (state)
				{
					case STATE.Move:
						Move();
						break;

					case STATE.Dead:
						Dead();
						break;
				}
				c.CheckOfFloat();
			}
		}

		void Move()
		{

			_position += _v;
			// Speed falls by 0.2 per frame, and the velocity is recomputed after the move. For
			// example, from a start speed of 5, speed reaches 1.4 on the 18th frame and the burst
			// fires then.
			_speed -= accelerate;
			_v = Poler(_direction, _speed);
			if (_speed < 1.5f) CreateChild();
		}

		void Stay()
		{
		}

		void Dead()
		{
		}

		public override bool IsDead()
		{
			if (state == STATE.Dead) return true;
			return false;
		}

		/// <summary>
		/// Only switches to Dead, and only when not already fading out.
		/// </summary>
		public override void Death()
		{
			if (!disappearFlag)
			{
				state = STATE.Dead;
			}
		}

		public override void ColledAction(BaseCharactor b)
		{
			if (b is Charctor)
			{
				Charctor c = b as Charctor;
				if (!CheckParent(c))
				{
					if (!c.IsUnvFlag)
					{
						// Before the hit character receives the effects, any can't-control effect
						// is re-owned to the current parent. An invulnerable character gets no
						// effects, but the blast, hit credit and burst still happen.
						foreach (Effect e in effectList)
						{
							if (e is EffectCantControll && !(e as EffectCantControll).AttackParent.Equals(parent))
							{
								(e as EffectCantControll).AttackParent = parent;
							}
						}

						foreach (Effect e in effectList)
						{
							c.SetEffect(e);
						}
					}
					GameSystem.AddBlastEffect(_position);
					c.HitParent = parent;
					CreateChild();

				}
			}
			else if (b is Box)
			{
				GameSystem.AddBlastEffect(_position);
				CreateChild();
				state = STATE.Dead;
			}
			else if (b is Attack)
			{
				Attack a = b as Attack;
				if (!CheckParent(a.Parent))
				{
					// Attacks from other owners trigger the burst only when CheckIsDestraction
					// accepts their type. Otherwise the collision does nothing here.
					if (CheckIsDestraction((TYPE)a.Type))
					{
						CreateChild();
					}
				}
			}
		}

		/// <summary>
		/// Spawns children at 0°, 45° … 315° from the current position, all owned by parent, then
		/// calls Death, so every burst ends this projectile.
		/// </summary>
		private void CreateChild()
		{
			ZayakuChild Attack;
			short direction;
			for (int i = 0; i < 8; i++)
			{
				direction = (short)(45 * i);
				Attack = new ZayakuChild("shot1", 1, 1, 28, 28, false, 5.0f, parent, 4, 12, 1, direction, _position);

				MainForm.AddReserved(Attack);
			}
			MainForm.SetOfSound("zayaku");
			Death();
		}


		private class ZayakuChild : Attack
		{
			enum STATE { Stay, Move, Dead }

			STATE state;
			public ZayakuChild(
			string _name, int frameMax, int patternMax, int width, int height,
			bool _hasAnime, float speed, Charctor p, int _time, float range, float scale, short dir, Vector2 pos)
			: base(_name, frameMax, patternMax, width, height, _hasAnime, speed, p, _time, range, scale)
			{
				state = STATE.Move;
				_rect = new Rectangle(0, 290, imageWitdh, imageHeight);
				type = TYPE.Gun;
				_direction = dir;
				_position = pos;
				// The velocity is fixed at spawn, so each child flies in a straight line along its
				// 45° slot.
				_v = Poler(dir, _speed);
				_hitflag = false;
				// Children are created with _hitflag off and drawn at half alpha.
				c.Alpha = 128;
			}

			public override void Update()
			{
				if (disappearFlag)
				{
					if (Disappear()) state = STATE.Dead;
				}
				else
				{
					EffectPlay();
					if (isOutSideOperation) return;
					switch (state)
					{
						case STATE.Move:
							Move();
							break;

						case STATE.Dead:
							Dead();
							break;
					}
					c.CheckOfFloat();
				}
			}

			void Move()
			{

				_position += _v;

				time--;
				// When the timer passes below zero, the child releases its waves and dies in the
				// same frame.
				if (time < 0)
				{
					CreateShockWave();
					Death();
				}
			}

			void CreateShockWave()
			{
				ShockWave Attack;
				float scale, speed;
				short direction;
				for (int i = 0; i < 3; i++)
				{
					// Each wave gets speed 3.00–4.99, peak scale 0.50–1.99, and a heading from 30°
					// before to 29° after the child's own heading.
					speed = BaseCharactor.randomCore.Next(300, 500) * 0.01f;
					scale = BaseCharactor.randomCore.Next(50, 200) * 0.01f;
					direction = (short)(this._direction + (short)BaseCharactor.randomCore.Next(-30, 30));
					Attack = new ShockWave("wave", 1, 1, 32, 32, false, speed, parent, 5, 10, scale, direction, this._position);

					MainForm.AddReserved(Attack);
				}
				MainForm.SetOfSound("zayaku");
			}


			void Stay()
			{
			}

			void Dead()
			{
			}

			public override bool IsDead()
			{
				if (state == STATE.Dead) return true;
				return false;
			}

			public override void Death()
			{
				base.Death();
				if (!disappearFlag)
				{
					state = STATE.Dead;
				}
			}

			class ShockWave : Attack
			{
				enum STATE {Move = 1 ,Minnimlize = 3, Dead }

				STATE state;
				float decreScale;


				public ShockWave(
				string _name, int frameMax, int patternMax, int width, int height,
				bool _hasAnime, float speed, Charctor p, int _time, float range, float scale, short dir, Vector2 pos)
				: base(_name, frameMax, patternMax, width, height, _hasAnime, speed, p, _time, range, scale)
				{
					state = STATE.Move;
					_rect = Rectangle.Empty;
					type = TYPE.Special;
					c.Alpha = 192;

					// The requested scale becomes the peak. The wave starts at 0.01 and grows by a
					// tenth of the peak each frame, then shrinks by the same step until below 0.1.
					// For example, with scale 1.0 and step 0.1, it grows for 10 frames to 1.01,
					// then shrinks for 10 frames to 0.01.
					decreScale = _scale / 10.0f;
					_scale = 0.01f;
					_direction = dir;
					_v = Poler(_direction, _speed);
					_position = pos;
				}


				void Move()
				{
					_position += _v;
					_scale += decreScale;
					if (_scale > decreScale * 10.0f)
					{
						state = STATE.Minnimlize;
					}
				}

				void Minnimlize()
				{
					_scale -= decreScale;
					if (_scale < 0.1f)
					{
						state = STATE.Dead;
					}
				}



				public override bool IsDead()
				{
					if (state == STATE.Dead) return true;
					return false;
				}

				public override void Death()
				{
					base.Death();
					if (!disappearFlag)
					{
						state = STATE.Dead;
					}
				}

				public override void ColledAction(BaseCharactor b)
				{
					if (b is Charctor && !CheckParent(b as Charctor) && !(b as Charctor).IsUnvFlag)
					{
						// Each touch sets damage 15. The damage effect at effectList[0] is then
						// re-aimed from the wave's centre toward the victim before it is handed
						// over.
						SetBulletData(15.0f, false, false, 10, true);
						SetDamageDirection(b);
						(b as Charctor).SetEffect(effectList[0]);
						(b as Charctor).HitParent = parent;
					}
				}

				void SetDamageDirection(BaseCharactor b)
				{
					EffectDamage ed = (EffectDamage)effectList[0];
					ed.Direction = (int)MyMath.PolarTheta(_position, b.Position);
				}




				public override void Update()
				{
					// The wave only grows and then shrinks. Reaching Dead ends it through IsDead.
					switch (state)
					{
						case STATE.Move:
							Move();
							break;

						case STATE.Minnimlize:
							Minnimlize();
							break;
					}
				}
			}
		}

		public class CrazyEye : Attack
		{
			bool alphaAdd;
			EffectCantControll targetEffect;

			public CrazyEye(Charctor target, EffectCantControll e) :
				base("meny", 1, 1, 32, 16, false, 0, target, 0, 0, 1.0f)
			{
				targetEffect = e;
				_hitflag = false;
				_flag = true;

				//　スペルシートのEye
				_rect = new Rectangle(16, 352, imageWitdh, imageHeight);
				c.Initialize();
				theta = MyMath.Rad(0);
			}


			public override void Update()
			{
				// The eye is placed 35 units from the character via Poler at angle 0 and follows
				// it every frame.
				_position = parent.Position + Poler(0, 35.0f);

				//	透明度変更処理
				c.Alpha += alphaAdd ? 8 : -8;

				if (c.Alpha > 255)
				{
					alphaAdd = false;
				}
				else if (c.Alpha < 0)
				{
					alphaAdd = true;
				}

				// The marker ends as soon as the watched can't-control effect reports deleted or
				// the character dies.
				if (targetEffect.IsDelete() || parent.IsDead())
				{
					_flag = false;
				}
				c.CheckOfFloat();

			}

			public override bool IsDead()
			{
				if (_flag == true) return false;

				return true;
			}
		}
	}
}
