/*
 * A gap-shaped attack that grows from 0.01 to full size, stays hittable while time counts down,
 * then shrinks away. Each Attack or Box from another owner that touches it is destroyed and adds 2
 * to count, and End adds count to the static stock when it finishes. The next YukariSkill built
 * with stock above zero fires bullets every time / stock ticks during its play phase, then clears
 * stock. InitializeStock sets the stock back to zero.
 */
using Microsoft.DirectX;
using System.Drawing;

namespace AltaZa
{
	class YukariSkill : Attack
	{

		private enum STATE
		{
			Ready,
			Play,
			End,
			Dead
		}
		// レベルアップ用
		private int interval;
        private bool isShot;
		private YukariSkill.STATE state;
        /// <summary>
        /// Static, so it carries over between casts and is shared by every instance.
        /// </summary>
        private static int stock;
        private int count;

		public YukariSkill(string _name, int frameMax, int patternMax,
							int width, int height, bool _hasAnime, float speed, Charctor p, int _time,
							float range, float scale)
			:base(_name,frameMax,patternMax,width,height,_hasAnime,speed,p,_time,range,scale)
		{
			type = Attack.TYPE.Special;
			antiAttack = false;
			antiGun = false;
			_drawFlag = true;
			_rect = new Rectangle(48,32,imageWitdh,imageHeight);
			state = YukariSkill.STATE.Ready;
			_hitflag = false;
			_scale = 0.01f;
			c.Initialize();
            isShot = (stock <= 0) ? false : true;
            // レベルアップ
            if (isShot)
            {
                // Capped at 179. For example, time 360 with stock 10 gives an interval of 36, so a
                // bullet fires whenever the countdown hits a multiple of 36.
                if (stock > 180) stock = 179;
                interval = time / stock;
                stock = 0;
            }
            count = 0;
		}
       // 残りストック数リセット
        public static void InitializeStock()
        {
            stock = 0;
        }

		public override void Update()
		{
			// 形態か操作不能の場合死亡
			if(parent.IsHitStop||parent.IsFall)
			{
				state = STATE.End;
			}

			switch(state)
			{
				case STATE.Ready:
					Ready();
					break;
				case STATE.Play:
					Play();
					break;
				case STATE.End:
					End();
					break;
			}
			c.CheckOfFloat();
		}

		// 開門者
		private void Ready()
		{
			// 徐々に広がる
			if(_scale < 1.0f)
			{
				// Growing 0.03 per tick from 0.01, it reaches full size after about 33 ticks.
				_scale += 0.03f;
			}
			else
			{
				_hitflag = true;
				_scale = 1.0f;
				state = STATE.Play;
			}
		}

		private void Play()
		{
			// タイム減らしていつまでも続く
			if(time > 0)
			{
                // 時間
				time--;
                // With no stock it only counts down and fires nothing.
                if (!isShot) return;
                if (time % interval == 0)
                {
                    MainForm.SetOfSound("shot1");
                    // Bullets spread from 90 degrees before to 89 degrees after _direction.
                    short dir = (short)(_direction + BaseCharactor.randomCore.Next(-90,90));
                    Rectangle rect = new Rectangle(320, 0, 64, 64);
                    NormalBullet bullet = new NormalBullet("shot1", rect, parent,
                        Position, 7.0f, 15, 1.0f, dir, 0);
                    bullet.SetBulletData(18, false, false, 20, true);
                    bullet.c.Initialize();
                    MainForm.AddReserved(bullet);
                }
			}
			else
			{
                // 終了
				state = STATE.End;
                _hitflag = false;
			}
		}

		private void End()
		{
			if(_scale > 0.05f)
			{
				// Shrinking 0.03 per tick, it ends once the scale is 0.05 or less.
				_scale -= 0.03f;
			}
			else
			{
				state = STATE.Dead;
                // The swallowed count reaches stock only when the attack finishes its shrink.
                stock += count;
			}
		}

		public override bool IsDead()
		{
			return (state == STATE.Dead)? true : false;
		}

		public override void ColledAction(BaseCharactor b)
		{
            //=======================================
            // 弾なら
            //=======================================
            
            // 親の当たり判定は無視
            if (b is Attack && CheckParent((b as Attack).Parent)) return;
            if (b is Attack || b is Box)
            {
                // あやスキルなら無視
                if (b is AyaSkillCharge) 
				{
				}
				else
				{
                    MainForm.SetOfSound("sukima");
                    // Each swallowed object adds 2 to the stock handed on to the next cast, and is
                    // destroyed.
                    count+=2;
					b.Death();
				}
            }
		}
	}
}
