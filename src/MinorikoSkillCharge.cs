/*
 * A summon orb that is built inert and re-armed by Init. It homes on a random living player's
 * character for 60 frames. It then fires one randomly angled accelerating bullet per frame for 180
 * frames and goes dead. It draws a spinning circle beneath its sprite. Attacks from other owners
 * wear down its HP until it bursts. Its state runs Stay, then Shot, then Dead, and Update advances
 * frameCount on every call.
 */
using System.Drawing;
using Microsoft.DirectX;//PositionのVector得する用

namespace AltaZa
{
	class MinorikoSkillCharge : Attack
	{
		enum STATE { Stay, Move, Shot, Dead }


		MyTexture circle;
		STATE state;
		Charctor target;
		short shotDir;
		float HP;

		public MinorikoSkillCharge(Charctor p)
			: base("meny", 1, 1, 32, 32, false, 3, p, 600, 16, 1)
		{
			_rect = new Rectangle(272, 416, imageWitdh, imageHeight);
			type = TYPE.Special;
			circle = new MyTexture();
			circle.name = "circle_s";
			MainForm.SearchOfTexture(ref circle, "object");
			// Starting in Dead makes IsDead report true and leaves Update's switch with no work
			// until Init is called.
			state = STATE.Dead;
		}


		/// <summary>
		/// Places the orb at p's position with fresh counters, 50 HP and the Stay state. It then
		/// picks a target at random from joined players whose character isn't dead and for which
		/// CheckParent is false. With no candidate, target is null and the orb simply waits out its
		/// timer.
		/// </summary>
		public void Init(Charctor p)
		{
			parent = p;
			_position = p.Position;
			time = 60;
			theta = 0;
			_direction = 0;
			shotDir = 180;
			frameCount = 0;
			_hitflag = true;
			_drawFlag = true;
			_flag = true;
			c.Initialize();
			state = STATE.Stay;
			HP = 50;
			disappearFlag = false;

			System.Collections.Generic.List<Charctor> charaList =  new System.Collections.Generic.List<Charctor>();

			foreach (var v in MainForm.playerList)
			{
				if (v.IsJoin && !CheckParent(v.Target) && !v.Target.IsDead())
					charaList.Add(v.Target);
			}

			if (charaList.Count < 1)
				target = null;
			else
				target = charaList[BaseCharactor.randomCore.Next(charaList.Count)];
		}

		public override void Update()
		{
			frameCount++;
			if (disappearFlag)
			{
				if (Disappear()) state = STATE.Dead;
			}
			else
			{
				switch (state)
				{
					case STATE.Stay:
						Stay();
						break;

					case STATE.Move:
						Move();
						break;

					case STATE.Shot:
						Shot();
						break;

					case STATE.Dead:
						Dead();
						break;
				}
			}
		}

		void Stay()
		{
			time--;
			// Homing runs only while more than 10 frames remain, so the orb holds still for its
			// final frames before firing. It aims 15 units above the target's position.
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
				state = STATE.Shot;
				// Shot reuses time as its own countdown: 180 frames, one bullet per frame.
				time = 180;
			}
		}

		void Shot()
		{
			AccelerateBullet Attack;
			for (int i = 0; i < 1; i++)
			{
				// Each bullet gets a random start speed in [0.1, 1.1) and heads along shotDir
				// (180) plus a random offset from -45 to 44. Its last argument is a random value
				// in [0, 0.2).
				Attack = new AccelerateBullet("shot1",
					new Rectangle(12, 100, 12, 18),
					parent, _position,
					0.1f + 1.0f * (float)BaseCharactor.randomCore.NextDouble(), 4, 1,
					(short)(shotDir + BaseCharactor.randomCore.Next(-45, 45)),
					0, 0.2f * (float)BaseCharactor.randomCore.NextDouble());

				Attack.SetBulletData(1.5f, true, true, 10);
				MainForm.AddReserved(Attack);
			}
			MainForm.SetOfSound("shot2");
			time--;
			if (time < 0)
			{
				state = STATE.Dead;
			}
		}

		void Move()
		{
		}

		void Dead()
		{
		}

		public override void Draw()
		{
			// The 64×64 circle is centred on the orb and rotates by frameCount.
			MainForm._sprite.Draw2D(circle.texture,
				new Rectangle(0, 0, 64, 64), new SizeF(64, 64), new PointF(32, 32), frameCount,
				new PointF(_position.X, _position.Y), Color.White);
			base.Draw();

		}

		public override void ColledAction(BaseCharactor b)
		{
			if (b is Charctor)
			{

			}
			else if (b is Box)
			{
				GameSystem.AddBlastEffect(_position);
			}
			else if (b is Attack)
			{
				// Only attacks not owned by the parent and carrying a damage effect reduce HP. The
				// orb dies only once HP drops below zero, so 50 HP survives exactly 50 damage and
				// dies at 50.1.
				if (!CheckParent((b as Attack).Parent))
				{
					EffectDamage e = (b as Attack).SearchOfDamageEffect();

					if (e != null)
					{
						HP -= e.Damage;
						GameSystem.AddBlastEffect(_position);
						if (HP < 0)
						{

							MainForm.SetOfSound("pichun");
							DeadEffect deadEffect = new DeadEffect(_position, false);
							MainForm.AddReserved(deadEffect);

							Death();
						}
					}
				}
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
	}
}
