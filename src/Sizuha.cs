/*
 * A flying summoned character that homes on a random non-friend character for 60 frames. It then
 * fires a 180-frame bullet stream and stops. Init places it on the summoner and picks the target.
 * Each Update first turns queued damage effects into HP loss, then runs the current state's step.
 * HP is kept in its own field, and the base damage total is cleared after each hit.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Microsoft.DirectX;//PositionのVector得する用

namespace AltaZa
{
	/// <summary>
	/// 秋静葉クラス
	/// </summary>
	class Sizuha : Charctor
	{
		MyTexture circle;
		Charctor target;
		short shotDir;
		float HP;
		int time;


		/// <summary>
		/// Re-arms the summon at p's position with a 60-frame timer, 50 HP and the Move state.
		/// Candidates are every Charctor in MainForm.actors other than this one and its friends. If
		/// there are none, target is null and Move only counts down.
		/// </summary>
		public void Init(Charctor p)
		{
			_position = p.Position;
			time = 60;
			theta = 0;
			_direction = 0;
			shotDir = 180;
			frameCount = 0;
			_hitflag = true;
			_drawFlag = true;
			_flag = true;
			_scale = 1.0f;
			c.Initialize();
			state = STATE.Move;
			HP = 50;

			List<Charctor> charaList = new List<Charctor>();

			foreach (var v in MainForm.actors.Where((BaseCharactor a) => a is Charctor))
			{
				if (!v.Equals(this) && !friends.Contains(v as Charctor))
					charaList.Add(v as Charctor);
			}

			if (charaList.Count < 1)
				target = null;
			else
				target = charaList[BaseCharactor.randomCore.Next(charaList.Count)];
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Sizuha(string charaName, Vector2 firstPosition, MapChip[,] mc)
			: base(charaName, firstPosition, mc)
		{
			// あらかじめ分かっている値の、すべてのインスタンスで同じ値になるやつ
			power = 10;
			// These stats are fixed for every instance, whatever is passed in.
			defenceCoefficient = 1;
			weight = 40;
			chargeSpeed = 1;
			recoverSpeed = 0.2f;
			_speed = 3;
			pStamina = 10;
			isAir = true;
			imageWitdh = imageHeight = 32;
			friends = new List<Charctor>();
			_rect = new Rectangle(272, 416, imageWitdh, imageHeight);
			t.name = "meny";
			MainForm.SearchOfTexture(ref t, "object");

			circle = new MyTexture();
			circle.name = "circle_s";
			MainForm.SearchOfTexture(ref circle, "object");
			// Starting in Dead means Update's switch runs no state step until Init sets Move.
			state = STATE.Dead;
		}

		/// <summary>
		/// スキル攻撃
		/// </summary>
		protected override void Skill()
		{
			AccelerateBullet attack;

			for (int i = 0; i < 1; i++)
			{
				attack = new AccelerateBullet("shot1",
					new Rectangle(12, 100, 12, 18),
					this, this._position,
					0.1f + 1.0f * (float)BaseCharactor.randomCore.NextDouble(), 4, 1,
					(short)(this.shotDir + BaseCharactor.randomCore.Next(-45, 45)),
					0, 0.2f * (float)BaseCharactor.randomCore.NextDouble());

				// One bullet per frame, owned by this character, during the 180-frame Skill
				// countdown that Move sets.
				attack.SetBulletData(2.0f, true, true, 10);
				MainForm.AddReserved(attack);
			}
			MainForm.SetOfSound("shot2");
			time--;
			// Dead has no case in Update, so firing stops once the countdown passes below zero.
			if (time < 0) state = STATE.Dead;
		}

		/// <summary>
		/// 移動処理
		/// </summary>
		protected override void Move()
		{

			time--;

			// The chase only happens while more than 10 frames remain. At time 10 down to 0 the
			// summon holds position, then switches to Skill.
			if (time > 10)
			{
				if (target != null && !target.IsDead())
				{
					_direction = (short)MyMath.PolarTheta(_position, new Vector2(target.PositionX, target.PositionY - 15));
					_position += Poler(_direction, _speed);
				}
			}
			if (time < 0)
			{
				state = STATE.Skill;
				time = 180;
			}
		}

		/// <summary>
		/// 被ダメージ処理
		/// </summary>
		/// <param name="e"></param>
		public override void SetDamaged(EffectDamage e)
		{
			// The state is saved because base.SetDamaged may replace it. It is restored unless HP
			// fell below zero, so a hit only costs HP. The base's accumulated damage is moved into
			// HP and zeroed so it isn't counted again on the next hit.
			STATE beforeState = state;
			base.SetDamaged(e);
			HP -= damage;
			damage = 0;
			if (HP < 0)
			{
				DeadEffect e1 = new DeadEffect(this.Position, false);
				MainForm.AddReserved(e1);

				MainForm.SetOfSound("pichun");
				state = STATE.Dead;
			}
			else state = beforeState;
		}

		/// <summary>
		/// 影響の反映処理
		/// </summary>
		public override void Update()
		{
			// Only damage effects are applied. The whole list is then cleared, so each effect
			// counts once and other effect kinds are discarded.
			if (effects.Count > 0)
			{
				foreach (Effect v in effects)
				{
					if (v is EffectDamage)
						SetDamaged(v as EffectDamage);
				}
				effects.Clear();
			}


			switch (state)
			{
				case STATE.Move:
					Move();
					break;

				case STATE.Skill:
					Skill();
					break;

				case STATE.HitStop:
					HitStop();
					break;
				case STATE.Fall:
					Fall();
					break;
			}
			c.CheckOfFloat();
			// IsUnvFlag is cleared at the end of every frame.
			IsUnvFlag = false;
		}
		public override void Draw()
		{
			MainForm._sprite.Draw2D(circle.texture,
				new Rectangle(0, 0, 64, 64), new SizeF(64, 64), new PointF(32, 32), frameCount,
				new PointF(_position.X, _position.Y), Color.White);
			base.Draw();

		}
	}
}
