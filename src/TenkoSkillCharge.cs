/*
 * Builds a ring of TenkoKamameishi around the parent: levels 1, 2 and 3 give 3, 5 and 7 stones,
 * spaced 120, 72 and 51 degrees apart. Each stone is queued with MainForm.AddReserved and kept in
 * kanameishiList, while this object itself has no sprite and no hits. Update drops dead stones,
 * tells the rest to fade out when time runs out or the parent dies, and marks this object dead
 * then or once no stones remain. Release plays a sound and fires every remaining stone as a
 * bullet. The nested SkillKanameishi is an Attack-based orbiter with its own fade-in, orbit,
 * release and fade-out cycle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.DirectX;
using System.Drawing;

namespace AltaZa
{
	class TenkoSkillCharge : Attack
	{
        /// <summary>
        /// Hands out the live list, so callers see removals as Update makes them.
        /// </summary>
        public List<AltaZa.Charctor> KanameList
        {
            get{ return kanameishiList;}
        }
        private List<Charctor> kanameishiList = new List<Charctor>();
		
		private enum STATE
		{
			Stay,
			Dead
		}

		private STATE state;

		public TenkoSkillCharge(string _name, int frameMax, int patternMax,
			int width, int height, bool _hasAnime, float speed, Charctor p, int _time,
			float range, float scale,short level,MapChip[,] mc)
			: base(_name, frameMax, patternMax, width, height, _hasAnime, speed, p, _time, range, scale)
		{
			antiAttack = false;
			antiGun = false;
			type = AltaZa.Attack.TYPE.None;
			_hitflag = false;
			_drawFlag = false;
			state = STATE.Stay;
			// A level outside 1–3 creates no stones, and the first Update then finds the list
			// empty and dies.
			TenkoKamameishi tenko;
            switch (level)
            {
                case 1:
                    for (short i = 0; i < 3; i++)
                    {
						tenko = new TenkoKamameishi(mc,parent,level,(short)(120*i));
                        kanameishiList.Add(tenko);
                        MainForm.AddReserved(tenko);
                    }
                    break;

                case 2:
                    for (short i = 0; i < 5; i++)
                    {
						tenko = new TenkoKamameishi(mc,parent,level,(short)(72*i));
                        kanameishiList.Add(tenko);
                        MainForm.AddReserved(tenko);
                    }
                    break;

                case 3:
                    for (short i = 0; i < 7; i++)
                    {
						// 51 × 6 = 306, so the seventh stone sits 54 degrees before the first,
						// spacing the seven nearly evenly.
						tenko = new TenkoKamameishi(mc,parent,level,(short)(51*i));
                        kanameishiList.Add(tenko);
                        MainForm.AddReserved(tenko);
                    }
                    break;
            }
        }


		public override void Update()
		{
			time--;
            // Walks backwards so that removing an item does not skip the next one.
            for (int i = kanameishiList.Count - 1; i >= 0; i--)
            {
                if (kanameishiList[i].IsDead()) kanameishiList.Remove(kanameishiList[i]);
            }
            // 時間切れ
            if (time <= 0||parent.IsDead())
            {
                foreach(Charctor t in kanameishiList)
                {
                    (t as TenkoKamameishi).SetOfEnd();

                    // Set inside the loop, so it only happens when stones remain; an empty list is
                    // handled by the check below. The stones are queued separately, so they finish
                    // fading out on their own after this object is dead.
                    state = STATE.Dead;
                }
            }
			// 要石が存在しない
            if (kanameishiList.Count <= 0)
            {
                state = STATE.Dead;
            }
		}

		public override bool IsDead()
		{
			if (state == STATE.Dead) return true;
			return false;
		}

		public void Release()
		{
            // スキル用
            MainForm.SetOfSound("shot3");
			// Every item was added as a TenkoKamameishi, so the cast matches.
			foreach(Charctor k in kanameishiList)
			{
				(k as TenkoKamameishi) .Release();
            }
        }

        #region テンコーかなめいし
        /// <summary>
        /// An Attack that orbits the parent like TenkoKamameishi. It fades in (Ready), orbits with
        /// hits on (Move), can be fired through SetOfRelease, and fades out (End) once HP reaches
        /// 0, the parent dies, or the parent is not a Tenko. HP is lowered by Attacks from other
        /// owners and by moving Boxes.
        /// </summary>
        private class SkillKanameishi:Attack
        {
            private enum STATE
            {
                Ready,
                Move,
                End,
                Release,
                Dead
            }
            private const float distance = 46;
            private STATE state;
            private short HP;
            private short level;
            private bool isdown;
            public SkillKanameishi(string _name, int frameMax, int patternMax,
                int width, int height, bool _hasAnime, float speed, Charctor p, int _time,
                float range, float scale, short Level, short direction)
                : base(_name, frameMax, patternMax, width, height, _hasAnime, speed, p, _time, range, scale)
            {
                level = Level;
                _rect = new Rectangle(128, 0, imageWitdh, imageHeight);
                c.Initialize ();
                c.Alpha = 0;
                state = STATE.Ready;
                _hitflag = false;
                antiAttack = false;
                antiGun = false;
                type = Attack.TYPE.Special;
                _direction = direction;
                theta = 0;
                switch (level)
                {
                    case 1:
                        HP = 30;
                        break;
                    case 2:
                        HP = 50;
                        break;
                    case 3:
                        HP = 70;
                        break;
                }
            }
            public override void Update()
            {
                // Checked before the switch, so a dead parent starts the fade-out this very tick.
                if (parent.IsDead()) state = STATE.End;
                switch (state)
                {
                    case STATE.Ready:
                        Ready();
                        break;
                    case STATE.Move:
                        Move();
                        break;
                    case STATE.End:
                        End();
                        break;
                    case STATE.Release:
                        Release();
                        break;
                }
                if (!(parent is Tenko)) 
                    state = STATE.End;
                // Dead is left out so a released or finished stone is not sent back into End.
                if (state != STATE.Dead && HP <= 0)
                {
                    state = STATE.End;
                }
                c.CheckOfFloat();
            }

            private void Ready()
            {
                _position = parent.Position + Poler(_direction, distance);
                // Rising 4 per tick from 0, alpha reaches 252 after 63 ticks, and the 64th tick
                // sets 255, turns hits on and starts the orbit.
                if (c.Alpha < 251)
                {
                    c.Alpha += 4;
                }
                else
                {
                    c.Alpha = 255;
                    state = STATE.Move;
                    _hitflag = true;
                }
            }
            private void Move()
            {
                _direction += 3;
                _position = parent.Position + Poler(_direction, distance);
            }
            private void End()
            {
                _hitflag = false;
                // Losing 4 per tick from 255, alpha reaches 3 after 63 ticks, and the 64th tick
                // sets 0 and ends it.
                if (c.Alpha >= 4)
                {
                    c.Alpha -= 4;
                }
                else
                {
                    c.Alpha = 0;
                    state = STATE.Dead;
                }

            }
            public override bool IsDead()
            {
                if (state == STATE.Dead) return true;
                return false;
            }
            private void Release()
            {
                float bspeed = 0;
                switch (level)
                {
                    case 1:
                        bspeed = 10;
                        break;
                    case 2:
                        bspeed = 15;
                        break;
                    case 3:
                        bspeed = 22;
                        break;
                }
                Kanameishi bullet = new Kanameishi("meny", 1, 1, 32, 32, true, 9, parent, 600, 16, 1.0f);
                bullet.Position = _position;
                bullet.Direction = _direction;
                bullet.V = Poler(bullet.Direction, 9);
                bullet.Theta = MyMath.Rad(_direction + 180);
                bullet.SetBulletData(bspeed, false, false, 30, true);
                MainForm.AddReserved(bullet);
                state = STATE.Dead;
            }

            public void SetOfEnd()
            {
                state = STATE.End;
            }

            public void SetOfRelease()
            {
                // Only an orbiting stone can be fired; one still fading in or out ignores the
                // call.
                if (state == STATE.Move)
                    state = STATE.Release;
            }

            public override void ColledAction(BaseCharactor b)
            {
                // Other stones and characters cause no reaction here.
                if ((b is SkillKanameishi)) return;
                if(b is Charctor)
                {
                }
                else if (b is Attack && !(b as Attack).Parent.Equals(parent))
                {
					MainForm.SetOfSound("hitLight");
					Attack a = b as Attack;
					EffectDamage ed = a.SearchOfDamageEffect();
					if (ed != null)
					{
						// The damage taken also fills the parent's UtyoutenGauge, which requires
						// the parent to be a Tenko.
						HP -= (short)ed.Damage;
						(parent as Tenko).UtyoutenGauge += (int)ed.Damage;
					}
                }
				// 箱(Attack)
                else if (b is Box)
                {
					// A Box costs 20 HP only while it is moving.
					if ((b as Box).IsMove())
					{
						HP -= 20;
					}
                }
            }
			public override void Death()
			{
				base.Death();
				state = STATE.Dead;
			}
        }
		#endregion
    }
}
