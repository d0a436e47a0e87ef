/*
 * A dash that moves its owner rather than itself. Init starts a 20-frame wind-up in which the
 * owner creeps forward and afterimages are drawn. Then comes an 8-frame burst at speed 20 with
 * trail lines, then a 30-frame recovery before Dead. The owner's HitFlag is cleared during the
 * burst and restored in recovery or on Death. The dash cancels if the owner dies, falls, is in hit
 * stop or is under outside operation. On contact it damages characters, passes cut effects to
 * other attacks, and destroys boxes.
 */
using System.Drawing;
using Microsoft.DirectX;//PositionのVector得する用

namespace AltaZa
{
	class YoumuSkillCharge : Attack
	{

		enum STATE { Stay, Move, Dead, Stop }
		STATE state;
		public YoumuSkillCharge(string _name, int frameMax, int patternMax, int width, int height,
			bool _hasAnime, float speed, Charctor p, int _time, float range, float scale)
			: base(_name, frameMax, patternMax, width, height,
			_hasAnime, speed, p, _time, range, scale)
		{
			// Built inert in Dead; Init arms it for each use.
			state = STATE.Dead;
			_hitflag = false;
			_rect = new Rectangle(416, 272, 32, 32);

			type = TYPE.None;
		}

		public void Init(Charctor p)
		{
			parent = p;
			_direction = p.Direction;
			_speed = 20.0f;
			state = STATE.Stay;
			_drawFlag = true;
			time = 20;
		}

		public override void Update()
		{
			if (isOutSideOperation)
			{
			}
			else
			{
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

				// Position is copied from the owner after the step, so the dash moves the owner
				// and this object follows.
				_position = parent.Position;

				// Any of these owner conditions ends the dash at once. Death puts the owner's
				// HitFlag back.
				if (parent.IsDead() || parent.IsFall || parent.IsHitStop || parent.IsOutSideOperation)
				{
					Death();
				}
			}
		}


		void Stay()
		{
			time--;
			_v = Poler(_direction, 0.4f);
			parent.Position += _v;
			if (time < 0)
			{
				Line l = new Line(parent,
					_position + Poler(_direction + 180, 8.0f), 50, 0);
				MainForm.AddReserved(l);
				state = STATE.Move;
				time = 7;
				_drawFlag = true;
				MainForm.SetOfSound("daretoku");
			}
		}

		void Move()
		{
			time--;
			parent.HitFlag = false;
			_hitflag = true;
			_v = Poler(_direction, _speed);
			parent.Position += _v;
			// time runs 6 down to -1, so the burst moves the owner 8 × 20 = 160 units. Trail
			// lifetimes shrink as the burst proceeds: the line at time 6 lives 49 frames and the
			// one at time 0 lives 43. All of them therefore expire on the same frame.
			if (time < 0)
			{
				state = STATE.Stop;
				time = 30;
				_drawFlag = false;
			}
			else
			{
				Line l = new Line(parent,
					_position, 50 - (7 - time), 1);
				MainForm.AddReserved(l);
			}
		}

		void Stop()
		{
			parent.HitFlag = true;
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
			if (state == STATE.Dead) return true;
			return false;
		}

		public override void Death()
		{
			state = STATE.Dead;
			parent.HitFlag = true;
			_hitflag = false;
		}

		public override void ColledAction(BaseCharactor b)
		{
			if (b is Charctor && !CheckParent(b as Charctor) && !(b as Charctor).IsUnvFlag)
			{
				// Each touch sets damage 32, aims it from the dash centre to the victim, and shows
				// a blast on the victim.
				SetBulletData(32.0f, false, false, 40, true);
				SetDamageDirection(b);
				(b as Charctor).SetEffect(effectList[0]);
				(b as Charctor).HitParent = parent;
				GameSystem.AddBlastEffect(b.Position);
			}
			else if (b is UnisonKanakoSuwako.Onbashira)
			{
				// Touching an Onbashira undoes this frame's step for both the object and the
				// owner.
				_position -= _v;
				parent.Position -= _v;
			}
			else if (b is Attack)
			{
				Attack a = b as Attack;
				// Each attack contact appends a new EffectCut carrying the dash direction. The
				// whole effect list is then passed to the touched attack.
				EffectCut ec = new EffectCut(_direction);
				effectList.Add(ec);
				a.SetEffect(effectList);
			}
			else if (b is Box) 
			{
				b.Death();
			}
		}

		void SetDamageDirection(BaseCharactor b)
		{
			EffectDamage e = (EffectDamage)effectList[0];
			e.Direction = (int)MyMath.PolarTheta(_position, b.Position);
		}

		public override void Draw()
		{
			if (state == STATE.Stay)
			{
				// Draws two afterimages of the owner, 10 and 5 units behind, at alpha 95 and 175,
				// and only during wind-up. This override never draws the object's own sprite.
				for (int i = 2; i > 0; i--)
				{
					Vector2 pos;
					pos = _position + Poler(_direction + 180, 5 * i);
					MainForm._sprite.Draw2D(parent.Texture,
						parent.Rectangle, new SizeF(parent.Width * _scale, parent.Height * _scale), new PointF(parent.Width / 2, parent.Height / 2), parent.Theta,
						new PointF(pos.X, pos.Y), Color.FromArgb(255 - 80 * i, parent.c.Red, parent.c.Green, parent.c.Blue));
				}
			}
		}

		class Line : Attack
		{
			/// <summary>
			/// Trail piece: types 0 and 2 share a sprite, with type 0 turned 180°, and type 1 uses
			/// the next cell.
			/// </summary>
			enum LINETYPE { Top = 0, Center = 1, Bottom = 2 }

			public Line(Charctor p, Vector2 pos, int time, int lineType)
				: base("meny", 1, 1, 16, 32, false, 0.0f, p, time, 0.0f, 1.0f)
			{
				switch (lineType)
				{
					case 0:
						_rect = new Rectangle(336, 416, imageWitdh, imageHeight);
						theta += MyMath.Rad(180);
						break;

					case 1:
						_rect = new Rectangle(352, 416, imageWitdh, imageHeight);
						break;

					case 2:
						_rect = new Rectangle(336, 416, imageWitdh, imageHeight);
						break;
				}
				_hitflag = false;
				drawPriorty = 3;
				c.Alpha = 175;
			}
			
			public override void Update()
			{
				// The piece disappears once its lifetime counts below zero.
				time--;
				if (time < 0)
				{
					_flag = false;
				}
			}
			public override bool IsDead()
			{
				return !_flag;
			}
		}
	}
}
