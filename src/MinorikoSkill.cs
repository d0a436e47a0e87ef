/*
 * A gun-type projectile that travels at a fixed velocity while its angle spins by 0.1 each frame.
 * It carries a damage effect plus weight and stamina effects. When it hits a character with a
 * parent while its own parent is a Minoriko, it increments that parent's counter for the struck
 * character's player number. Once fading starts it stops moving and reports dead when Disappear
 * finishes.
 */
using System.Drawing;


namespace AltaZa
{
	class MinorikoSkill : Attack
	{
		enum STATE { Stay, Move, Dead }
		STATE state;

		public MinorikoSkill(string _name, int frameMax, int patternMax, int width, int height,
			bool _hasAnime, float speed, Charctor p, int _time, float range, float scale)
			: base(_name, frameMax, patternMax, width, height,
			_hasAnime, speed, p, _time, range, scale)
		{
			state = STATE.Move;
			_rect = new Rectangle(480, 0, imageWitdh, imageHeight);
			type = TYPE.Gun;

			// The damage effect is inserted at index 0, in front of any effects the base
			// constructor added. The hit check in ColledAction reads effectList[0] as this effect.
			EffectDamage ed = new EffectDamage(9.0f, 5, true, _direction, true);
			effectList.Insert(0, ed);

			EffectWeightFix wf = new EffectWeightFix(5.0f);
			EffectStaminaFix sf = new EffectStaminaFix(3.0f);
			effectList.Add(wf);
			effectList.Add(sf);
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

			// Velocity is never recomputed here, so the shot flies in a straight line at its
			// starting velocity.
			_position += _v;
			theta += 0.1f;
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

		public override void ColledAction(BaseCharactor b)
		{
			base.ColledAction(b);
			if (parent is Minoriko && b is Charctor && effectList[0].Parent!=null && (b as Charctor).Parent!=null)
			{
				Charctor c = b as Charctor;
				(parent as Minoriko)[c.Parent.PlayerNumber]++;
			}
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
