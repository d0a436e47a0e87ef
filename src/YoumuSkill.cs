/*
 * A blow-type slash that moves along its velocity while its speed drops by 0.5 per frame. It dies
 * once speed is no longer positive. Its sprite row is chosen from the direction in 45° steps.
 */
using System.Drawing;

namespace AltaZa
{
	class YoumuSkill : Attack
	{
		enum STATE { Stay, Move, Dead }
		STATE state;

		public YoumuSkill(string _name, int frameMax, int patternMax, int width, int height,
			bool _hasAnime, float speed, Charctor p, int _time, float range, float scale)
			: base(_name, frameMax, patternMax, width, height,
			_hasAnime, speed, p, _time, range, scale)
		{
			state = STATE.Move;
			// Direction 90 gives y = (90/45)·32 = 64, the third row; direction 0 uses row 0.
			_rect = new Rectangle(0, _direction == 0 ? 0 : (_direction/45)*32, imageWitdh, imageHeight);
			type = TYPE.Blow;
			theta = 0;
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
			// For example, from a start speed of 5 it slows for 10 frames to 0 and dies on the
			// 11th.
			if (_speed > 0)
			{
				_speed -= 0.5f;
				_v = Poler(_direction, _speed);
			}
			else
			{
				Death();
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
