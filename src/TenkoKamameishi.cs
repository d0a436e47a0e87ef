/*
 * A Charctor that orbits its Tenko parent at a fixed distance of 46. It fades in before it can be
 * hit, takes damage into HP while adding the same amount to the parent's UtyoutenGauge, and fades
 * out once HP goes below zero or SetOfEnd is called. Update first drains effects, turning every
 * EffectDamage into accumulated damage and a HitStop state, then runs the handler for the current
 * state. Release replaces it with a Kanameishi bullet fired from its current orbit angle, with a
 * speed value set by level.
 */
using System;
using System.Collections.Generic;
using Microsoft.DirectX;
using System.Drawing;

namespace AltaZa
{
    class TenkoKamameishi : Charctor
    {
        /// <summary>
        /// Orbit radius, used by both the constructor and Stay.
        /// </summary>
        private const float distance = 46;
        private Tenko tenko;
        private short HP;
        private short level;
        public TenkoKamameishi(MapChip[,] mc,Charctor _parent,short lv,short dir):base("",Vector2.Empty,mc)
        {
            // 親情報
			friends = new System.Collections.Generic.List<Charctor>();
			friends.Add(_parent);
			friends.AddRange(_parent.Friend);
            weight = 40;
            defenceCoefficient = 1.0f;
            // tenko is read later for the position, the orbit, the gauge and the bullet owner, so
            // the parent is expected to be a Tenko.
            if (_parent is Tenko)
            {
                tenko = _parent as Tenko;
            }

            // 画像
            t.name = "meny";
            MainForm.SearchOfTexture(ref t, "object");
            imageWitdh = 32;
            imageHeight = 32;
            _rect = new Rectangle(128, 0, imageWitdh, imageHeight);
            state = AltaZa.Charctor.STATE.Charge;

            c.Initialize();
			// Starts invisible; Charge fades it in.
			c.Alpha = 0;
            
            level = lv;
            _direction = dir;
            isAir = true;
            _hitflag = false;
            drawPriorty = 3;

            // 目的地
            _position = tenko.Position + Poler(_direction, distance);
            // Level 1, 2 and 3 give 30, 50 and 70 HP; any other level leaves HP at 0.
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

        protected override void Charge()
        {
            // Rising 10 per tick from 0, alpha reaches 250 after 25 ticks, and the next tick snaps
            // it to 255 and turns hits on, so the fade-in takes 26 ticks.
            if (c.Alpha < 245)
                c.Alpha += 10;
            else
            {
                c.Alpha = 255;
                _hitflag = true;
                state = STATE.Stay;
            }
        }

        #region 形態
        // 攻撃を受けた時の形態
        protected override void HitStop()
        {
            // 攻撃被弾フラグがり
            if (_hitflag == false)
            {
                // _hitflag is false during the fade-in and the fade-out, so a hit in either goes
                // straight into fading out.
                state = STATE.Damaged;
                Damaged();
                return;
            }
            else
            {
                // Keeps orbiting during the hit-stop tick.
                Stay();
                // The same damage, truncated to short, goes to HP and the gauge. It is then zeroed
                // so the next hit starts fresh.
                HP -= (short)damage;
                tenko.UtyoutenGauge += (short)damage;
                MainForm.SetOfSound((damage >= 20) ? "hitHeavy" : "hitLight");
                damage = 0;
                // Strictly below zero. A level 1 stone with 30 HP that takes exactly 30 is left at
                // 0 and keeps orbiting.
                if (HP < 0)
                {
                    state = Charctor.STATE.Damaged;
                    _hitflag = false;
                }
                else
                {
                    state = Charctor.STATE.Stay;
                }
            }
        }
		// 消滅してるか
        protected override void Damaged()
        {
            _hitflag = false;
            // Losing 6 per tick from 255, alpha falls to 3 after 42 ticks, and the next tick sets
            // it to 0 and kills it, 43 ticks in all.
            if (c.Alpha > 6)
				c.Alpha -= 6;
            else
            {
				c.Alpha   = 0;
                state = Charctor.STATE.Dead;
                _drawFlag = false;
            }
        }
        public override void Update()
        {
            // Several damage effects in one tick add up into a single HitStop.
            foreach (Effect et in effects)
            {
                if (et is EffectDamage)
                {
                    damage += (et as EffectDamage).Damage;
                    state = Charctor.STATE.HitStop;
                }
            }
            // Cleared each tick so no effect is counted twice.
            effects.Clear();
            switch (state)
            {
                case AltaZa.Charctor.STATE.Charge:
                    Charge();
                    break;
                case AltaZa.Charctor.STATE.Fall:
                    Fall();
                    break;
                case AltaZa.Charctor.STATE.Stay:
                    Stay();
                    break;
                case AltaZa.Charctor.STATE.HitStop:
                    HitStop();
                    break;
                case AltaZa.Charctor.STATE.Damaged:
                    Damaged();
                    break;
            }
        }
        #endregion

        public void SetOfEnd()
        {
            state = Charctor.STATE.Damaged;
        }

        protected override void Stay()
        {
            // 3 degrees per tick is a full turn in 120 ticks. The position is rebuilt from the
            // parent, so the stone follows it.
            _direction += 3;
            _position = tenko.Position+Poler(_direction,distance);
        }

        public void Release()
        {
            // スキル用
            float bSpeed = 0;
            // Levels 1, 2 and 3 give 10, 15 and 22; any other level leaves 0.
            switch (level)
            {
                case 1:
                    bSpeed = 10;
                    break;

                case 2:
						bSpeed = 15;
                    break;

                case 3:
						bSpeed = 22;
                    break;
            }
            // The bullet belongs to tenko and starts from this stone's position, heading along the
            // orbit angle, which points away from the parent. Its Theta is turned 180 degrees from
            // that heading.
            Kanameishi bullet = new Kanameishi("meny", 1, 1, 32, 32, true, 9, tenko, 600, 16, 1.0f);
			bullet.Position    = _position;
			bullet.Direction   = _direction;
			bullet.V           = Poler(bullet.Direction, 9);
			bullet.Theta       = MyMath.Rad(_direction + 180);
			bullet.SetBulletData(bSpeed, false, false, 30, true);
			MainForm.AddReserved(bullet);
			// The stone itself ends once its bullet is queued.
			state = Charctor.STATE.Dead;


        }
        public override void ColledAction(BaseCharactor b)
        {
            if (b is Charctor)
            {
                Charctor c = b as Charctor;
                // Reacts only to characters that are currently damaged, and only while unvFlag is
                // off.
                if (c.IsDamaged && !unvFlag)
                {
                    // Skips a character whose HitParent is already this stone, so one contact is
                    // not taken again.
                    if ((c.HitParent == null) || !c.HitParent.Equals(this))
                    {
						GameSystem.AddBlastEffect(_position);
						// ダメージエフェクト
						EffectDamage ed = new EffectDamage(c.Damage, 20, true, 0);
						ed.SetParent(this);
						effects.Add(ed);
						// The character's Damage is copied into an EffectDamage that the next
						// Update turns into a hit, and that character's Damage is then set to 1.
						c.Damage = 1;
                        hitParent = c;
                    }
                }
            }
        }
    }
}
