/*
 * A projectile that moves by _v each tick. Attacks from other owners do not destroy it but build
 * up a counter, hp, which also picks the sprite column. Once hp is 9, the next such hit switches
 * it to Blast, which spawns one NormalBullet at a random angle and ends it. A Charctor outside the
 * parent's side gets every effect in effectList and ends it.
 */
using Microsoft.DirectX;
using System.Drawing;

namespace AltaZa
{
	class YugiSkill : Attack
    {
		private enum STATE
		{
			Stay,
			Move,
			Blast,
			Dead,
		}

		private STATE state;
        private int hp;

        public YugiSkill(string _name, int frameMax, int patternMax, int width, int height, bool _hasAnime, 
			float speed, Charctor p, int _time, float range, float scale
			)
			:base(_name,frameMax,patternMax,width,height,_hasAnime,speed,p,_time,range,scale)
		{
            _rect = new Rectangle(0, 208, imageWitdh, imageHeight);
			type = Attack.TYPE.Special;
			state = STATE.Move;
			theta =  MyMath.Rad(_direction + 180);
		}


		public override void Update()
		{
			// Outside operation it neither moves nor updates its sprite.
			if(isOutSideOperation) return;
		
			switch (state)
			{
				case STATE.Move:
					Move();
					break;
				case STATE.Blast:
					Blast();
					break;
				case STATE.Dead:
					break;

			}
            // Sprite column follows the counter: hp 0 to 9 gives X 0 to 288.
            _rect.X = 32 * hp;
			c.CheckOfFloat();
		}

		private void Blast()
		{
             MainForm.SetOfSound("blast");
             NormalBullet bullet = new NormalBullet("shot1", new Rectangle(320, 0, 64, 64), parent,
                            _position, 1.0f, 20.0f, 1.0f, (short)BaseCharactor.randomCore.Next(0, 360),100);
             bullet.SetBulletData(20, false, false, 30, true);
             MainForm.AddReserved(bullet);
			// Death sets Dead, so Blast runs only once.
			Death();
		}


		private void Move()
		{
			_position += _v;
		}


		public override void ColledAction(BaseCharactor b)
		{
			// 自分以外ならダメージを与え消滅
            if (b is Charctor  && !CheckParent(b as Charctor))
            {
                Charctor c = b as Charctor;
                foreach (Effect effect in effectList)
                {
                    c.SetEffect(effect);
                }
                c.HitParent = parent;
                Death();
            }
			// 攻撃なら状態変化
            else if (b is Attack)
            {
                Attack a = b as Attack;
                if (!CheckParent(a.Parent))
                {
                    // Counting from 0, the first nine hits raise hp to 9, and the tenth hit sets
                    // Blast.
                    if (hp > 8)
                        state = STATE.Blast;
                    else
                        hp++;
                }
            }
		}
        public override void Death()
        {
            base.Death();
            state = STATE.Dead;
        }
		public override bool IsDead()
		{
			return (state == STATE.Dead)?true:false;
		}

	}
}
