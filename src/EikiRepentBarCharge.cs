/*
 * A set of skill and projectile objects, each run once per frame through Update as a small state
 * machine that ends when IsDead turns true or _flag is cleared. Several pair a moving object with
 * a helper: EikiRepentBarCharge sends out a Shadow along the ground path of its jump.
 * KyokoChargeSkill spawns KyokoShot bullets, pulls them back toward its own centre and later turns
 * them into NormalBullets. LaserShot and MeirinSkillCharge start in the Dead state, so their Init
 * must run before they do anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.DirectX;
using System.Drawing;

namespace AltaZa
{
	class EikiRepentBarCharge : Attack
	{
		/// <summary>
		/// Frames the jump takes to cover the horizontal distance. lineRoot is that distance
		/// divided by 30, and Smash also lasts until frameCount passes 30.
		/// </summary>
		const int ARRIVEDFRAME = 30;
		enum STATE { Search, Jump, Fall, Smash, Dead }
		STATE state;
		Vector2 arrived;
		Vector2 lineRoot;
		/// <summary>
		/// Vertical speed of the arc. Jump counts it down from 15 to 0 in 15 frames and Fall counts
		/// it back up to 15 in 15 more. That makes 30 frames of lineRoot, which matches
		/// ARRIVEDFRAME, so the parent ends exactly at arrived with no net height change.
		/// </summary>
		int jump = 15;
		/// <summary>
		/// Puts the parent in the air and turns its HitFlag off for the whole jump. arrived starts
		/// at the parent's position, so it stays there if Search finds no target.
		/// </summary>
		public EikiRepentBarCharge(Charctor p)
			: base("meny", 1, 1, 16, 32, false, 0, p, 0, 10, 1)
		{
			_rect = new Rectangle(96, 240, imageWitdh, imageHeight);
			state = STATE.Search;
			_hitflag = false;
			parent.IsAir = true;
			parent.HitFlag = false;
			arrived = parent.Position;
		}

		/// <summary>
		/// Of each player's live Target, it picks the one with the largest Weight above 1, skipping
		/// the parent and its friends. Because the comparison is strict, the first one found wins a
		/// tie.
		/// </summary>
		void Search()
		{
			Charctor c;
			float w = 1;

			foreach (Player p in MainForm.playerList)
			{
				if (p.Target == null || p.Target.IsDead()) continue;

				c = p.Target;

				if (!c.Equals(parent)
					&& !parent.Friend.Contains(c)
					&& c.Weight > w)
				{
					arrived = c.Position;
					w = c.Weight;
				}
			}

			// Aims from the attack point, which Update placed 20 units ahead of the parent, to the
			// target. It then pulls arrived back 20 units so that, after landing, the attack point
			// sits on the target.
			_direction = (short)MyMath.PolarTheta(_position, arrived);
			arrived -= Poler(_direction, 20);
			state = STATE.Jump;

			// Per-frame step. For example, a target 300 units to the right gives (10, 0) a frame.
			lineRoot = new Vector2((arrived.X - parent.PositionX) / ARRIVEDFRAME, (arrived.Y - parent.PositionY) / ARRIVEDFRAME);

			// The shadow gets the same start, step and lifetime, so it slides along the straight
			// ground line while the parent arcs above it.
			Shadow s = new Shadow(parent.Position, lineRoot, ARRIVEDFRAME);
			MainForm.AddReserved(s);

			MainForm.SetOfSound("jump");
		}

		void Jump()
		{
			// Post-decrement moves the parent up by 15, 14, … 1 units, 120 in all, and leaves jump
			// at 0 after the fifteenth frame.
			parent.Position += lineRoot + new Vector2(0, -jump--);
			// Uses the already-decremented jump, so the scale grows by 0.14 + 0.13 + … + 0 = 1.05
			// over the rise.
			parent.Scale += jump / 100f;
			_scale = parent.Scale;

			if (jump == 0) state = STATE.Fall;
		}

		void Fall()
		{
			// Subtracting a negative offset moves the parent downward by 1, 2, up to 15. The
			// landing triggers when jump returns to 15.
			parent.Position += lineRoot - new Vector2(0, -(++jump));
			// The scale shrinks by (1 + … + 15) / 200 = 0.6 over the fall, so it is 0.45 above its
			// start on landing until Smash resets it to 1.
			parent.Scale -= jump / 200f;
			_scale = parent.Scale;
			

			if (jump == 15)
			{
				state = STATE.Smash;
				// On landing, the parent becomes grounded and hittable again, and this attack
				// starts dealing damage in Smash.
				parent.IsAir = false;
				parent.HitFlag = true;
				MainForm.SetOfSound("lety");
				GameSystem.AddBlastEffect(_position);
			}
		}

		void Smash()
		{
			_hitflag = true;
			parent.Scale = 1;
			_scale = 1;

			frameCount++;
			if (frameCount > ARRIVEDFRAME)
				state = STATE.Dead;
		}

		public override void Update()
		{
			// Runs before the state step so that Search and the collision position both use the
			// point 20 units ahead of the parent.
			_position = parent.Position + Poler(_direction, 20);

			switch (state)
			{
				case STATE.Search:
					Search();
					break;
				case STATE.Jump:
					Jump();
					break;
				case STATE.Fall:
					Fall();
					break;
				case STATE.Smash:
					Smash();
					break;
				case STATE.Dead:
					break;
			}

			theta = MyMath.Rad(_direction);
		}

		public override bool IsDead()
		{
			return state == STATE.Dead;
		}

		public override void ColledAction(BaseCharactor b)
		{
			if (b is Charctor)
			{

				Charctor c = b as Charctor;

				if (CheckParent(c))
					return;
				

				if (!c.IsUnvFlag)
				{
					// Damage scales with the victim's Weight: 20 * Weight / 40, so a Weight of 2
					// deals 1. effectList is cleared first so that only this one effect is
					// applied.
					EffectDamage ed = new EffectDamage(20 * (b as Charctor).Weight / 40f, 10, true, _direction, true);
					effectList.Clear();
					effectList.Add(ed);
					c.SetEffect(effectList[0]);
				}

				// The blast effect and HitParent are set even when the target is invulnerable.
				GameSystem.AddBlastEffect(_position);
				c.HitParent = parent;
			}
			else if (b is Box)
			{
				GameSystem.AddBlastEffect(_position);
			}
		}

	}


	/// <summary>
	/// 影の描画部
	/// </summary>
	class Shadow : BaseCharactor
	{
		/// <summary>
		/// Takes a start position, a per-frame velocity and a lifetime in frames. It draws
		/// semi-transparent at alpha 150 and clears _flag after that many updates.
		/// </summary>
		public Shadow(Vector2 pos, Vector2 v, int frame)
		{
			t = new MyTexture();
			t.name = "meny";
			MainForm.SearchOfTexture(ref t, "object");
			_scale = 1;

			c.Initialize();
			_flag = true;
			_drawFlag= true;
			_rect = new Rectangle(416, 0, 32, 32);
			imageWitdh = imageHeight = 32;
			drawPriorty = 0;
			c.Alpha = 150;
			_position = pos;
			_v = v;
			frameCount = frame;
		}

		public override void Update()
		{
			_position += _v;
			frameCount--;
			if (frameCount <= 0) _flag = false;
		}
	}


	/// <summary>
	/// 小悪魔の設置部
	/// </summary>
	class KoboldSpread : BaseCharactor
	{
		enum STATE { Stay, Bomb };
		STATE state;

		public KoboldSpread(Vector2 pos)
		{
			t = new MyTexture();
			t.name = "meny";
			MainForm.SearchOfTexture(ref t, "object");
			imageWitdh = imageHeight = 32;
			_rect = new Rectangle(32 * 11, 271, imageWitdh, imageHeight);
			_position = pos;
			_flag = true;
			_drawFlag = true;
			_hitflag = false;
			_hitRange = 10;
			_scale = 1;
			c.Initialize();
			// Starts in Stay, with no hit until it has faded out.
			state = STATE.Stay;

		}

		public override void Update()
		{
			if (state == STATE.Bomb)
				Bomb();
			else
				Stay();
		}

		void Stay()
		{
			frameCount++;

			// Fades 3 alpha steps each frame and becomes hittable only once Alpha is no longer
			// above 0.
			if (c.Alpha > 0)
			{
				c.Alpha -= 3;
			}
			else
				_hitflag = true;

			// Explodes on its own after FPS * 20 frames if nobody steps on it.
			if (frameCount > MainForm.FPS * 20)
			{
				state = STATE.Bomb;
				c.Initialize();
				frameCount = 0;
				MainForm.SetOfSound("switch");
			}
		}

		void Bomb()
		{
			// Turning the hit off here stops further collisions from restarting the bomb
			// countdown.
			_hitflag = false;

			frameCount++;
			// Blinks by toggling visibility every third frame for FPS / 5 frames, then replaces
			// itself with a ShockWave.
			if (frameCount < MainForm.FPS / 5)
			{
				if (frameCount % 3 == 0)
					_drawFlag = _drawFlag ? false : true;
			}
			else
			{
				MainForm.AddReserved(new ShockWave(new Charctor(), _position, 22) { Scale = 1.5f });
				MainForm.SetOfSound("lightbomb");
				_flag = false;

			}
		}

		public override void ColledAction(BaseCharactor b)
		{
			// Only a grounded Charctor sets the trap off, so anyone in the air passes over it.
			if (b is Charctor && !((b as Charctor).IsAir))
			{
				frameCount = 0;
				c.Initialize();
				state = STATE.Bomb;				

				// Restarts the countdown in Bomb, so the trap blinks for FPS / 5 frames before
				// exploding.
				EffectDamage ed = new EffectDamage(0, 40, false, 0);
				(b as Charctor).SetEffect(ed);
				MainForm.SetOfSound("switch");

			}
		}
	}

	/// <summary>
	/// あやの
	/// QQサクラトルネード
	/// </summary>
	class LaserShot : Attack
	{
		enum STATE { Stay, Move, Big, Dead };
		STATE state;

		int length = 0;

		Vector2[] points = new Vector2[4];

		public LaserShot(Charctor p)
			: base("shot1", 1, 1, 26, 26, false, 0, p, 0, 10, 1)
		{
			// Inactive until Init.
			state = STATE.Dead;
			_rect = new Rectangle(208, 432, imageWitdh, imageHeight);
			type = TYPE.Laser;
			_hitflag = false;
			length = 0;
			_scale = 0.1F;
			drawPriorty = 4;
		}

		/// <summary>
		/// 親を指定し初回だけ行う
		/// </summary>
		/// <param name="p"></param>
		public void Init(Charctor p)
		{
			state = STATE.Move;
			// The beam is drawn and tested as 22 segments spaced 26 units apart, reaching 572
			// units.
			length = 22;
			_scale = 0.1F;
			_hitflag = false;
			_flag = true;
			_drawFlag = true;
			_position = Parent.Position;
			_direction = parent.Direction;
			theta = MyMath.Rad(_direction);
			frameCount = 0;
			time = 0;
		}

		public override void Update()
		{

			_position = parent.Position;
			// The beam is cancelled whenever its owner is hit-stopped, out of control or falling.
			if (parent.IsHitStop || parent.IsOutSideOperation || parent.IsFall)
			{
				state = STATE.Dead;
			}


			switch (state)
			{
				case STATE.Move:
					Move();
					break;

				case STATE.Dead:
					Dead();
					break;

				case STATE.Big:
					Big();
					break;
			}

			c.CheckOfFloat();

			// The four corners form the hit rectangle. It starts at the parent, extends 26 *
			// length along the direction, as far as Draw's segments reach, and is Width * _scale wide.
			points[0] = _position + Poler(_direction + 90, Width / 2 * _scale);
			points[1] = _position + Poler(_direction, 26 * length) + Poler(_direction + 90, Width / 2 * _scale);
			points[2] = _position + Poler(_direction, 26 * length) + Poler(_direction - 90, Width / 2 * _scale);
			points[3] = _position + Poler(_direction - 90, Width / 2 * _scale);


		}

		void Move()
		{
			// After 20 frames of Move, the beam enters Big.
			frameCount++;
			if (frameCount > 20)
			{
				state = STATE.Big;
			}



		}
		void Big()
		{
			
			time++;
			// In Big, the first 10 frames are a wind-up. After that the width grows by 0.1 a frame
			// up to 1, and damage starts once the width reaches 0.3. At 50 frames the beam ends.
			if (time > 50)
			{
				state = STATE.Dead;
				time = 0;
			}
			else if (time > 10)
			{
				if (_scale < 1) _scale += 0.1F;

				if (_scale >= 0.3F)
				{

					_hitflag = true;

				}

			}


		}

		void Stay()
		{

		}

		void Dead()
		{

		}

		public override bool IsDead()
		{
			if (state == STATE.Dead)
			{
				return true;
			}
			else
				return false;
		}

		public override void Death()
		{
			base.Death();

			// Moves to the Dead state only when base.Death did not start a disappear sequence.
			if (!disappearFlag)
			{
				state = STATE.Dead;
			}
		}

		public override void Draw()
		{



			// Each segment is stretched sideways by _scale while its height stays fixed, so the
			// beam widens in Big without getting longer.
			for (int i = 0; i < length; i++)
			{
				Vector2 v = _position + Poler(_direction, 26 * i);

				MainForm._sprite.Draw2D(t.texture, Rectangle,
				new SizeF(imageWitdh * _scale, imageHeight),
				new PointF(imageWitdh / 2, imageHeight),
				theta,
				new PointF(v.X, v.Y),
				(Color.FromArgb(c.Alpha, c.Red, c.Green, c.Blue)));
			}



		}



		/// <summary>
		/// 外積を使い当たり判定
		/// 持ってる4点を時計回りに並べ
		/// 内側から各点の座標を外積し
		/// 全てが正の値になれば内側にある
		/// </summary>
		/// <param name="b"></param>
		/// <returns></returns>
		public override bool HasCollied(BaseCharactor b)
		{
			//1辺目
			float outerProduct = 0;
			// Vector2.Ccw gives the z part of the 2D cross product of the edge direction and the
			// vector from the edge's corner. Edges are checked in order points[0]→[1]→[2]→[3], and
			// any positive value rejects the point at once. Only b.Position is tested, so a
			// target's own size does not count, and a point exactly on an edge counts as inside.
			Vector2 hitpos = b.Position - points[0];
			outerProduct = Vector2.Ccw(Poler(_direction, 1), hitpos);
			if (outerProduct > 0) return false;

			outerProduct = 0;
			hitpos = b.Position - points[1];
			outerProduct = Vector2.Ccw(Poler(_direction - 90, 1), hitpos);
			if (outerProduct > 0) return false;

			outerProduct = 0;
			hitpos = b.Position - points[2];
			outerProduct = Vector2.Ccw(Poler(_direction - 180, 1), hitpos);
			if (outerProduct > 0) return false;

			outerProduct = 0;
			hitpos = b.Position - points[3];
			outerProduct = Vector2.Ccw(Poler(_direction + 90, 1), hitpos);
			if (outerProduct > 0) return false;



			return true;
		}


		public override void ColledAction(BaseCharactor b)
		{
			if (b is Charctor)
			{

				Charctor c = b as Charctor;

				if (CheckParent(c))
					return;


				if (!c.IsUnvFlag)
				{
					// A small hit that is re-applied on every frame of contact, pushing along the
					// beam's direction.
					EffectDamage ed = new EffectDamage(0.7f, 8, false, _direction, true);
					c.SetEffect(ed);
				}
				c.HitParent = parent;
			}
		}
	}



	/// <summary>
	/// フランの自殺ボンバー
	/// </summary>
	class StrowDollKamikaze : Attack
	{
		enum STATE { Stay, Move, Dead, Reflection };
		STATE state;
		bool isReflectionOfOnce;

		/// <summary>
		/// フランの自殺ボンバー（きかいせん）
		/// </summary>
		/// <param name="p">所有者</param>
		/// <param name="_time">滞在時間</param>
		public StrowDollKamikaze(Charctor p,int _time)
			: base("shanhai", 1, 1, 32, 32, false, 7, p, _time,14,1)
		{
			// Starts in Stay, waiting before it launches.
			MainForm.SearchOfTexture(ref t, "chara");
			state = STATE.Stay;
			_rect = new Rectangle(0, 128, imageWitdh, imageHeight);
			// Velocity is fixed here from the starting direction. Only Reflection changes it.
			_v = Poler(_direction, _speed);
			isReflectionOfOnce = false;
			type = TYPE.Gun;
		}

		public override void Update()
		{
			if (disappearFlag)
			{
				if (Disappear())
				{
					state = STATE.Dead;
				}
			}
			else
			{
				EffectPlay();
				// While out of operation, it runs only its effect playback and neither moves nor
				// spins.
				if(isOutSideOperation)
				{
					return;
				}
				
				
				
				switch (state)
				{
					case STATE.Stay:
						Stay();
						break;

					case STATE.Move:
						Move();
						break;
					case STATE.Reflection:
						Reflection();
						break;
					case STATE.Dead:
						break;
				}

				c.CheckOfFloat();
				// The doll spins 0.5 radians every frame, whatever its state.
				theta += 0.5f;
			}
		}

		void Stay()
		{
			// It counts down the time passed to the constructor and launches when that time drops
			// below zero.
			time--;

			if (time < 0)
			{
				state = STATE.Move;
				MainForm.SetOfSound("shot3");
			}
		}

		void Move()
		{
			_position += _v;

			//その場で反射した時にもう一度反射出来てしまうのを防ぐため
			if (!isReflectionOfOnce && MapChip.PositionConvert(this).X == -1)
			{
				state = STATE.Reflection;
			}
		}
		/// <summary>
		/// Turns toward the nearest Charctor not in the owner's Friend list, looking no further
		/// than 1000 units. If there is none, it keeps its heading. It also turns the damage
		/// effect's push so the push follows the new heading.
		/// </summary>
		void Reflection()
		{
			MainForm.SetOfSound("nife2");
			Charctor to = null;
			float min = 1000;
			float tmin = 0;

			foreach (Charctor c in from BaseCharactor a in MainForm.actors
								   where a is Charctor
								   select a)
			{
				if (!parent.Friend.Contains(c))
				{
					tmin = MyMath.Hypotenuse(c.Position, Position);

					if (tmin < min)
					{
						to = c;
						min = tmin;
					}
				}
			}
			if (to != null)
				_direction = (short)MyMath.PolarTheta(Position, to.Position);


			_v = Poler(_direction, _speed);
			state = STATE.Move;
			// Stops Move from triggering a second reflection.
			isReflectionOfOnce = true;
			(effectList[0] as EffectDamage).Direction = _direction;
		}

		public override bool IsDead()
		{
			if (state == STATE.Dead)
			{
				return true;
			}
			else
				return false;
		}

		public override void Death()
		{
			base.Death();

			if (!disappearFlag)
			{
				state = STATE.Dead;
			}
			// Every death, including one started by disappearing, spawns a FlanBomb at the doll's
			// position.
			MainForm.SetOfSound("lightbomb");
			FlanBomb fb = new FlanBomb(_position, 27);
			MainForm.AddReserved(fb);
		}
	}


	/// <summary>
	/// 早苗の乱れ衝方
	/// </summary>
	class KyokoShot : Attack
	{
		enum STATE { Stay, Move, Dead };
		/// <summary>
		/// 少女繚乱　弾幕修正用
		/// </summary>
		KyokoChargeSkill master;
		STATE state;
		bool isInline;
		public bool IsInline { get { return isInline; } set { isInline = value; } }

		/// <summary>
		/// 撃っている人を指定
		/// </summary>
		/// <param name="p"></param>
		public KyokoShot(Charctor p,KyokoChargeSkill cs)
			: base("shot1", 1, 1, 18, 16, false, 3, p, 0, 5, 1)
		{
			master = cs;
			Position = cs.Position;
			// Each shot starts at the sphere's centre and heads in a random whole-degree direction
			// from 0 to 359.
			_direction = (short)randomCore.Next(360);
			_v = Poler(Direction, Speed);
			theta = MyMath.Rad(Direction);
			state = STATE.Move;
			_rect = new Rectangle(18, 32 * 6+16, imageWitdh, imageHeight);
			type = TYPE.Gun;
		}


		/// <summary>
		/// 弾幕を修正させる
		/// </summary>
		public void SetOfDirection()
		{
			// Re-aims at the sphere's current centre with a jitter of -10 to +9 degrees, and turns
			// the damage push to match.
			_direction = (short)( MyMath.PolarTheta(Position, master.Position) + randomCore.Next(-10, 10));
			_v = Poler(_direction, _speed);
			theta = MyMath.Rad(_direction);
			state = STATE.Move;
			(effectList[0] as EffectDamage).Direction = _direction;
		}


		public override void Update()
		{
			if (disappearFlag)
			{
				if (Disappear())
				{
					state = STATE.Dead;
				}
			}
			else
			{
				EffectPlay();
				if (isOutSideOperation)
				{
					return;
				}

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
		}
		void Stay()
		{

		}

		void Dead()
		{

		}

		public override bool IsDead()
		{
			if (state == STATE.Dead)
			{
				return true;
			}
			else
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
	}


	/// <summary>
	/// 早苗スカイActiveBomb
	/// 弾を飛ばて蹴り返す。
	/// </summary>
	class KyokoSkill : Attack
	{
		enum STATE { Stay, Move, Dead };
		STATE state;

		/// <summary>
		/// 空符　スカイアクティブボンバー
		/// </summary>
		/// <param name="p"></param>
		public KyokoSkill(Charctor p)
			: base("shot1", 1, 1, 18, 16, false, 3, p, 0, 5, 1)
		{
			state = STATE.Move;
			_rect = new Rectangle(18, 32 * 6 + 16, imageWitdh, imageHeight);
			type = TYPE.Gun;
		}

		public override void Update()
		{
			if (disappearFlag)
			{
				if (Disappear())
				{
					state = STATE.Dead;
				}
			}
			else
			{
				EffectPlay();
				if (isOutSideOperation)
				{
					return;
				}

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
			// Once outside the area from -50 to 690 in x and -50 to 530 in y, the bullet stops.
			// Each frame it then has a 1 in 200 chance to fire a NormalBullet back the way it
			// came, within -10 to +9 degrees, and die.
			if (Position.X < -50 || Position.X > 690 || Position.Y < -50 || Position.Y > 530)
			{

				if (randomCore.Next(200) == 0)
				{
					MainForm.SetOfSound("shot3");
					NormalBullet b = new NormalBullet("okayu", new Rectangle(0, 0, 20, 38), parent, Position, 8, 8, 1, (short)(Direction + 180 + randomCore.Next(-10, 10)), 0);
					b.SetBulletData(15, false, false, 10, true);
					MainForm.AddReserved(b);
					Death();
				}

				return;

			}

			_position += _v;

		}
		void Stay()
		{

		}

		void Dead()
		{

		}

		public override bool IsDead()
		{
			if (state == STATE.Dead)
				return true;
			else
				return false;
		}

		public override void Death()
		{
			base.Death();

			if (!disappearFlag)
				state = STATE.Dead;
		}

	}



	/// <summary>
	/// 早苗仙術　仙法エネルギー
	/// 弾が全方向に飛ぶぜ^p^
	/// </summary>
	class KyokoChargeSkill : BaseCharactor
	{
		enum STATE { Big, Stay, Brast, Dead };
		delegate void StateDel();
		StateDel staDel;
		STATE state;
		/// <summary>
		/// The owner is kept here because this type derives from BaseCharactor, not Attack.
		/// </summary>
		Charctor parent;
		/// <summary>
		/// Shots spawned while the sphere shrinks are kept so they can be re-aimed and later
		/// converted.
		/// </summary>
		List<KyokoShot> bulletList = new List<KyokoShot>();
		bool isBrast;

		public KyokoChargeSkill(Charctor p)
		{
			parent = p;

			t = new MyTexture();
			t.name = "mf";
			MainForm.SearchOfTexture(ref t, "object");
			imageWitdh = imageHeight = 256;
			_rect = new Rectangle(256, 0, imageWitdh, imageHeight);
			// Inactive until Init.
			state = STATE.Dead;
			drawPriorty = 4;
		}

		/// <summary>
		/// Must run before each use. It resets the scale, state, delegate, bullet list and blast
		/// flag, so the same object can be reused.
		/// </summary>
		public void Init(Charctor p)
		{
			parent = p;
			Position = p.Position;
			_direction = p.Direction;
			Scale = 0.1F;
			_drawFlag = true;
			_flag = true;
			_hitflag = false;
			_hitRange = 80F;
			state = STATE.Big;
			staDel = Big;
			_speed = 0.25F;
			c.Initialize();
			c.Alpha = 100;
			frameCount = 0;
			bulletList.Clear();
			isBrast = false;
			V = Poler(_direction, _speed);
		}

		void Big()
		{
			// The owner being disrupted or dead cancels the charge. Otherwise the sphere grows
			// 0.008 a frame until B is pressed or the scale passes 10.
			if (parent.IsHitStop || parent.IsFall || parent.IsOutSideOperation|| parent.IsDead())
			{
				_flag = false;
			}
			else if ((parent.Parent).Controller.IsPress(parent.Parent.Controller.B) || Scale > 10)
			{
				staDel = Stay;
				state = STATE.Stay;
			}
			else
			{
				Scale += 0.008F;
			}

		}

		/// <summary>
		/// 生成時にスケールを小さくし続けて終了する。
		/// parent.Directonはｶｰｿﾙｷｰによるもの
		/// 弾は消えない
		/// 縮小中に弾幕修正をかける
		/// </summary>
		void Stay()
		{
			// The sphere drifts 0.25 units a frame in the owner's current facing and shrinks 0.003
			// a frame.
			V = Poler(parent.Direction, Speed);
			Position += V;
			_scale -= 0.003F;

			bulletList.ForEach((KyokoShot ky) =>
			{
			    // Any shot farther out than the current radius, _hitRange * _scale, is turned back
			    // toward the centre, which keeps the shots inside the shrinking sphere.
			    if (MyMath.Hypotenuse(Position,ky.Position) > _hitRange * _scale)
			    {
			        ky.SetOfDirection();
			    }
			});


			//15フレームに一回生成
			if (frameCount % 15 == 0)
			{
				KyokoShot k = new KyokoShot(parent, this);
				k.SetBulletData(10F, false, false, MainForm.FPS / 2, false);
				MainForm.AddReserved(k);
				bulletList.Add(k);
				MainForm.SetOfSound("shot2");
			}

			
			// Iterates backwards so that RemoveAt does not shift entries that are still to be
			// checked.
			for (int i = bulletList.Count - 1; i >= 0; i--)
			{
				if (bulletList[i].IsDead())
				{
					bulletList.RemoveAt(i);
				}
			}

		}

		public void SetOfBlast()
		{
			state = STATE.Brast;
			staDel = Brast;
		}
		
		/// <summary>
		/// 必殺仙技「早人間爆」が呼び出された時、
		/// チャージ中の仙法エネルギー弾が変形し拡散する
		/// 仙法エネルギー球は消滅。
		/// </summary>
		void Brast()
		{
			//一回だけ生成
			if (!isBrast)
			{
				isBrast=true;
				MainForm.SetOfSound("sukima");
				bulletList.ForEach((KyokoShot ky) =>
				{
				
					if (HasCollied(ky))
					{


						NormalBullet b;
						b = new NormalBullet("okayu", new Rectangle(0, 0, 20, 38), parent, ky.Position, 6, 8, 1, ky.Direction, 30);
						b.SetBulletData(21, false, false, 10, true);
						MainForm.AddReserved(b);
						ky.Death();
					}

				});

			}



			// After the conversion, the sphere fades one alpha step per frame and clears _flag
			// once Alpha is below zero.
			c.Alpha--;
			if (c.Alpha < 0)
			{
				_flag = false;
				c.CheckOfFloat();
			}
		}
		void Dead()
		{
			_flag = false;
		}

		public override void Update()
		{
			frameCount++;
			staDel();

			// Outside the growing phase, a scale under 0.5 switches the delegate to Brast every
			// frame. Only the delegate changes, not state. For example, starting the shrink at a
			// scale of 2.0 reaches 0.5 after 500 frames.
			if (state != STATE.Big && _scale < 0.5F)
			{
				staDel = Brast;
			}
		}

		public bool IsCharge
		{
			get { return state == STATE.Big; }
		}
	}

	/// <summary>
	/// めーりん渾身の一撃
	/// </summary>
	class MeirinSkillCharge : Attack
	{
		enum STATE { Stay, Move, Stop, Dead };
		STATE state;


		public MeirinSkillCharge(Charctor p)
			: base("", 1, 1, 32, 32, false, 5, p, 0, 6, 1)
		{
			// Inactive and invisible until Init.
			state = STATE.Dead;
			_hitflag = false;
			_drawFlag = false;
			type = TYPE.Blow;
		}
		/// <summary>
		/// 使う前に必ず呼び出す。
		/// </summary>
		/// <param name="p"></param>
		public void Init(Charctor p)
		{
			parent = p;
			Position = p.Position;
			_direction = p.Direction;
			_speed = 10;
			state = STATE.Stay;
			_drawFlag = false;
			// With time at 0, the first Stay frame takes it to -1, so the dash starts on the next
			// update.
			time = 0;
		}

		public override void Update()
		{
			if (isOutSideOperation)
			{
				return;
			}

			switch (state)
			{
				case STATE.Move:
					Move();
					break;

				case STATE.Dead:
					Dead();
					break;

				case STATE.Stay:
					Stay();
					break;
				case STATE.Stop:
					Stop();
					break;



			}

			c.CheckOfFloat();

			// Follows the owner after the state step, because Stay and Move move the owner rather
			// than this object.
			_position = parent.Position;


			// The owner being dead, falling, hit-stopped or out of control ends the attack at once
			// through Death.
			if (parent.IsDead() || parent.IsFall || parent.IsHitStop|| parent.IsOutSideOperation)
			{
				Death();
			}

		}
		/// <summary>
		/// タメ処理。
		/// </summary>
		void Stay()
		{
			time--;
			// The wind-up creeps the owner forward 0.4 units a frame.
			_v = Poler(_direction, 0.4F);
			parent.Position += _v;

			if (time < 0)
			{
				state = STATE.Move;
				time = 8;
				MainForm.SetOfSound("shot3");
				GameSystem.AddBlastEffect(Position);

			}
		}

		/// <summary>
		/// taretypeそのまま
		/// 攻撃判定ありな動きをする
		/// </summary>
		void Move()
		{
			_hitflag = true;
			// The dash carries the owner 10 units a frame with the hit on, until B is pressed or
			// the owner is disrupted.
			_v = Poler(_direction, _speed);
			parent.Position += _v;

			//途中でやめた
			if (parent.Parent.Controller.IsPress(parent.Parent.Controller.B))
			{
				GameSystem.AddBlastEffect(Position);
				state = STATE.Stop;
				time = MainForm.FPS / 2;
				MainForm.SetOfSound("shot3");
				// Pressing B ends the dash with 20 short bullets. Each has a speed from 3.00 to
				// 6.99, a heading within -10 to +9 degrees of the dash, and one of 8 sprite frames
				// picked by 12 * Next(8).
				for (int i = 0; i < 20; i++)
				{

					NormalBullet b = new NormalBullet("shot1", new Rectangle(12 * randomCore.Next(8), 118, 18 - 6, 32 - 14), parent, Position, randomCore.Next(300, 700) / 100f, 3, 1, (short)(Direction + randomCore.Next(-10, 10)), 0);
					b.SetBulletData(2, false, true, 5, false);
					MainForm.AddReserved(b);
				}
			}

		}
		/// <summary>
		/// 攻撃後の処理
		/// </summary>
		void Stop()
		{
			// Stop is a recovery phase of FPS / 2 frames with the hit turned off.
			_hitflag = false;
			time--;
			if (time < 0)
			{
				state = STATE.Dead;
			}
		}
		void Dead()
		{

		}

		public override bool IsDead()
		{
			if (state == STATE.Dead)
			{
				return true;
			}
			else
				return false;
		}

		public override void Death()
		{
			// Does not call base.Death. It only ends the state and resets the owner's Theta.
			state = STATE.Dead;
			parent.Theta = 0;
		}

		public override void ColledAction(BaseCharactor b)
		{
			if (b is Charctor && !CheckParent((b as Charctor)) && !(b as Charctor).IsUnvFlag)
			{
				// The bullet data is set again on each hit, and the push is aimed from this attack
				// toward the victim rather than along the dash.
				SetBulletData(25, false, false, 20, true);
				SetDamageDirection(b);
				(b as Charctor).SetEffect(effectList[0]);
				(b as Charctor).HitParent = parent;
				GameSystem.AddBlastEffect(b.Position);
			}
			else if (b is UnisonKanakoSuwako.Onbashira)
			{
				// Running into an Onbashira takes back this frame's step for both the attack and
				// its owner, so the dash cannot pass through it.
				_position -= _v;
				parent.Position-=_v;
			}
		}

		void SetDamageDirection(BaseCharactor b)
		{


			//発射方向をﾀｰｹﾞｯﾄに固定
			EffectDamage ef = effectList[0] as EffectDamage;
			ef.Direction = (int)MyMath.PolarTheta(_position, b.Position);
		}


	}
}
