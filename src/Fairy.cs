/*
 * Character that stays hidden and pinned at its spawn point for 120 frames, then appears and
 * defers to the base Update. After appearing it counts as airborne for another 120 frames, with
 * blink and invulnerability timers set to the same length. Its tap skill fires a burst of small
 * shots and its charge skill fires one large shot; each locks control until actionTime passes
 * stopTime.
 */
using System.Drawing;
using Microsoft.DirectX;

namespace AltaZa
{
	internal class Fairy : Charctor
	{
        readonly Vector2 defaultPosition;

        int time;
        int lagTime;

        public Fairy(string charaName, Vector2 firstPosition, MapChip[,] mc) : base(charaName, firstPosition, mc)
		{
			power = 5;
			defenceCoefficient = 1.3f;
			weight = 30;
			chargeSpeed = 1;
			recoverSpeed = 0.2f;
			_speed = 2f;
			pStamina = 10;
			fromTitle = FROMTITLE.霊夢;
			animationFrameMax = 1;

			isAir = true;
			_drawFlag = false;

			// One 120-frame value drives the airborne period, blinking and invulnerability.
			time = 120;
			blinkTime = time;
			unvirisivTime = time;
			lagTime = 120;
			defaultPosition = firstPosition;
		}

        public override void Update()
        {
            // While waiting, base Update is skipped entirely and the position is held at the spawn
            // point.
            if (lagTime > 0)
            {
                _drawFlag = false;
                canControll = false;

                lagTime--;

                _hitflag = false;
                Position = defaultPosition;
                return;
            }
            else if (lagTime == 0)
            {
                lagTime--;

                _drawFlag = true;
                canControll = true;
                _hitflag = true;

            }

            if (time > 0)
            {
                time--;

                isAir = true;
            }
            else
            {
                isAir = false;
            }
            
            base.Update();
        }

		protected override void Skill()
		{
			// The 5-stamina check applies only while controllable, so a burst already started
			// keeps going.
			if(stamina < 5 && canControll) return;

			canControll = false;

			// Shots fire at actionTime 0, 5, 10, 15 and 20, five in all. stopTime 40 returns
			// control once actionTime passes 40.
			if((actionTime % 5) == 0 && actionTime < 25)
			{
				MainForm.SetOfSound("shot2");
                NormalBullet bullet = new NormalBullet("shot1", new Rectangle(0, 0, 12, 12), this, _position, 2.7f, 5, 1, _direction, 0);
				bullet.SetBulletData(1.5f,true,true,5,false);
				MainForm.AddReserved(bullet);
				stopTime = 40;
			}
			actionTime++;
			if(actionTime > stopTime)
			{
				canControll = true;
				state = STATE.Stay;
				actionTime = 0;
				stopTime = 0;
			}
		}

		protected override void ChargeSkill()
		{
			base.ChargeSkill ();
			// Needs 15 stamina; one large shot on the first frame, then control returns after
			// actionTime passes 60.
			if(stamina < 15 && canControll)return;
			canControll =false;
			
			if(actionTime == 0)
			{
				MainForm.SetOfSound("shot3");
				
				Rectangle rect = new Rectangle(320,0,64,64);
                NormalBullet kpshot = new NormalBullet("shot1", rect, this, Position, 3.0f, 15, 1, _direction, 0);
				kpshot.SetBulletData(15,false,false,30,true);
				MainForm.AddReserved(kpshot);
			
				stopTime = 60;
			}
			actionTime++;
			if(actionTime > stopTime)
			{
				canControll = true;
				state = STATE.Stay;
				actionTime = 0;
				stopTime = 0;
			}

		}

	}
}
