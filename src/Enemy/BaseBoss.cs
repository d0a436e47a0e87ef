/*
 * Boss enemy whose 4000-point HP pool is shared with an on-screen life bar. Each frame, Update
 * advances its effects, counts down hit stop, blinking and invulnerability, sometimes spawns a
 * random minion, and fires a bullet skill that becomes more likely as HP falls. SetDamaged scales
 * incoming damage by weight, defence and a combo count. The combo count is reset only when the
 * invulnerability that follows a hit stop runs out.
 */
using System.Drawing;

namespace AltaZa.Enemy
{
    class BaseBoss : Charctor
    {
        /// <summary>
        /// Sets the number of frames of blinking and invulnerability after a hit stop ends, and the
        /// combo count above which damage is scaled down.
        /// </summary>
        protected const int REVISION = 30;


        protected int m_combo;//hit調整用
        protected Player[] m_players;//Playerの座標が取れる

        protected EffectHPSystem HP;

        /// <summary>
        /// The same EffectHPSystem goes to the life bar and is kept as HP, so damage applied
        /// through HP shows on the bar; the boss starts at map chip (5,0).
        /// </summary>
        public BaseBoss(MapChip[,] m,Player[] pl) : base("chara_kanako",MapChip.PositionConvert(new Point(5,0)),m)
        {
            EffectHPSystem eff = new EffectHPSystem(4000);
            SetHp(eff);
            BossLifeBarWindow b = new BossLifeBarWindow(eff, this);
            SingleGameSystem.AddBossLife(b);
            weight = 40;
            isAir = true;
            defenceCoefficient = 1.0f;
            friends = SingleGameSystem.EnemyList;
            m_players = pl;
            HP = eff;
        }

        /// <summary>
        /// Attack, Charge, ChargeSkill, ChargeMove, Damaged, Dead and Stay only forward to
        /// Charctor.
        /// </summary>
        protected override void Attack()
        {
            base.Attack();
        }

        protected override void Charge()
        {
            base.Charge();
        }

        protected override void ChargeSkill()
        {
            base.ChargeSkill();
        }

        protected override void ChargeMove()
        {
            base.ChargeMove();
        }

        protected override void Damaged()
        {
            base.Damaged();
        }

        protected override void Dead()
        {
            base.Dead();
        }

        public override void Update()
        {
            // friends is re-read from SingleGameSystem.EnemyList every frame, so it matches the
            // list that spawned minions are added to.
            friends = SingleGameSystem.EnemyList;
            _rect.X = _rect.Width * animationFrame;
            _rect.Y = _rect.Height * animationPattern;

            int imax = effects.Count;
            for (int i = 0; i < imax; i++)
            {
                effects[i].Update();
            }
            // Effects are updated first and the finished ones are removed afterwards, so the list
            // is not changed while it is being looped over.
            effects.RemoveAll(e => e.IsDelete());


            if (hitStopTime > 0)
            {
                HitStop();
            }
            if (blinkTime > 0)
            {
                // The sprite is hidden while blinkTime % 4 is below 2, giving two hidden frames
                // then two shown; when the count ends the sprite is forced visible.
                _drawFlag = (blinkTime % 4 < 2) ? false : true;
                blinkTime--;
                if (blinkTime <= 0)
                {
                    _drawFlag = true;
                }
            }


            if (unvirisivTime > 0)
            {
                unvFlag = true;
                unvirisivTime--;
                if (unvirisivTime <= 0)
                {
                    unvFlag = false;
                    // The combo count is reset only here, when invulnerability expires, so hits
                    // that land before then keep raising it.
                    m_combo = 0;
                }
            }

            //仮雑魚
            if (randomCore.Next(200) == 0)
            {
                // A minion spawns when Next(200) returns 0. It goes to a random chip with column
                // below 11 and row below 8, and is added to both MainForm's reserve and the enemy
                // list.
                BaseEnemy e = null;
                if (randomCore.Next(2) == 0)
                {
                    e = new EnemyAya(map, MapChip.PositionConvert(new Point(randomCore.Next(11), randomCore.Next(8))), m_players);
                }
                else
                {
                    e = new EnemyKedama(map, MapChip.PositionConvert(new Point(randomCore.Next(11), randomCore.Next(8))), m_players);
                }
                MainForm.AddReserved(e);
                SingleGameSystem.EnemyList.Add(e);
            }

            if (HP.HP > 0)
            {
                // The bound is HP/12, so lower HP gives a smaller bound and more frequent fire:
                // 4000 HP gives 333, 1200 HP gives 100.
                if (randomCore.Next((int)(HP.HP / 12)) == 0)
                {
                    MainForm.SetOfSound("shot3");
                    KanakoSkill k = new KanakoSkill("okayu", 1, 1, 20, 38, false, 8, this, 10, 10, 1.0f);
                    k.SetBulletData(20, true, false, 15, true);
                    SetAttack(k);
                }
            }
        }

        protected override void Stay()
        {
            base.Stay();
        }

        protected override void HitStop()
        {
            // When the hit stop ends, 30 frames of invulnerability and blinking start, and Update
            // counts them down.
            hitStopTime--;
            if (hitStopTime <= 0)
            {
                unvirisivTime = REVISION;
                blinkTime = REVISION;
            }
        }
        /// <summary>
        /// 攻撃からのダメージ受けつけ
        /// </summary>
        public override void SetDamaged(EffectDamage e)
        {
            if (state == STATE.Damaged || state == STATE.Dead) return;
            // Locked damage skips the weight and defence adjustment, and also the combo scaling
            // below.
            float damage = e.IsLock ? e.Damage : FixFromWeight(e.Damage, weight) * defenceCoefficient;
            if (m_combo > REVISION && !e.IsLock)
            {
                // Past 30 hits, the damage is scaled to 30/m_combo of itself: at m_combo 60 it is
                // halved.
                damage *= (float)REVISION / m_combo;
            }
            GameSystem.AddDamageImage(damage, Position);
            HP.SetDamage(damage);
            this.damage += damage;
            hitStopTime = e.HitStopTime;
            unvFlag = e.IsUnrivaled;
            hitUnv = e.IsUnrivaled;
            if (unvFlag)
            {
                // For an unrivaled hit, invulnerability covers the hit stop; when the hit stop
                // ends, HitStop replaces it with 30 frames.
                unvirisivTime = hitStopTime;
            }
            // Damage of 20 or more plays the heavy sound and any other non-zero amount plays the
            // light one; zero damage plays nothing.
            if (damage >= 20)
            {
                MainForm.SetOfSound("hitHeavy");
            }
            else if(damage!=0)
            {
                MainForm.SetOfSound("hitLight");
            }
            m_combo++;
        }
    }
}
