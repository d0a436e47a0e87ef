/*
 * Runs spell-card controllers owned by a Charctor that spawn attacks or sub-objects through
 * MainForm.AddReserved and end themselves by clearing _flag. Each subclass reads the shared time
 * field in its own way, as a countdown before acting, a firing clock, or a counter. SpellKisume
 * runs a state machine that waits, picks an opposing player's character, drops onto a Shadow
 * placed under that character and damages the map tile where it lands. SpellSatori creates two
 * other spell cards chosen at random, and SpellMomiji fires timed waves of accelerating bullets
 * from two edges of the field.
 */
using System;
using System.Collections.Generic;
using Microsoft.DirectX;
using System.Drawing;

namespace AltaZa
{
    /// <summary>
    /// スペルカード
    /// </summary>
    class Spell : BaseCharactor
    {
        /// <summary>
        /// Owner of every attack the spell creates; targeting logic excludes it and its Friend
        /// list.
        /// </summary>
        protected Charctor parent;
        protected int time;

        public Spell(Charctor _parent, int _time)
        {
            parent = _parent;
            time = _time;
            // Subclasses end the spell by clearing this flag.
            _flag = true;
        }
    }

    /// <summary>
    /// スキマのスペルカード
    /// </summary>
    class SpellRumia : Spell
    {
        RumiaSkillCharge r;
        Vector2 pos;
        public SpellRumia(Charctor _parent, int _time)
            : base(_parent, _time)
        {
        }

        /// <summary>
        /// Acts on its first Update only: spawns 2 to 4 charges (Next excludes its upper bound) at
        /// x 110 to 525 and y 80 to 399, then ends.
        /// </summary>
        public override void Update()
        {
            int count = randomCore.Next(2, 5);
            for (int i = 0; i < count; i++)
            {
                pos = new Vector2(randomCore.Next(110, 526), randomCore.Next(80, 400));
                r = new RumiaSkillCharge(pos, randomCore.Next(300, 450));
                MainForm.AddReserved(r);
            }
            this._flag = false;
            MainForm.SetOfSound("sukima");
        }
    }

    /// <summary>
    /// 輝夜のスペルカード
    /// </summary>
    class SpellKaguya : Spell
    {
        NormalBullet n;
        Rectangle r;
        public SpellKaguya(Charctor _parent, int _time)
            : base(_parent, _time)
        {
            r = new Rectangle(60, 50, 30, 30);
            _flag = true;
        }

        public override void Update()
        {
            // Fires on frames where time is a multiple of 60; starting at 485 that means volleys
            // at 480, 420, down to 0, nine volleys in all.
            if (time % 60 == 0)
            {
                // The row starts at x 0, y -10 and each bullet is placed 30 units to the right of
                // the previous one.
                Vector2 v = new Vector2(0, -10);
                int random = randomCore.Next(5, 18);
                for (int i = 0; i < 22; i++)
                {
                    // Two adjacent slots are skipped to leave a gap: with random 7, indices 7 and
                    // 8 (x 210 and 240) get no bullet, so each volley has 20 bullets.
                    if (i != random && i - 1 != random)
                    {
                        n = new NormalBullet("shot1", r, parent, v, 3, 11, 1, 180, 0);
                        n.SetBulletData(15, false, false, 10, true);
                        MainForm.AddReserved(n);
                    }
                    v.X += 30;
                }
                MainForm.SetOfSound("shot1");
            }

            // The spell ends on the Update after time reaches 0, which is also the frame of the
            // last volley.
            if (time > 0)
            {
                time--;
            }
            else
            {
                this._flag = false;
            }
        }
    }

    /// <summary>
    /// キスメのスペルカード
    /// </summary>
    class SpellKisume : Spell
    {
        /// <summary>
        /// Progresses Stay, SetFall, Fall, Pless in that order; each step sets the next state.
        /// </summary>
        enum STATE { Stay, Fall, SetFall, Pless }
        STATE state;
        Charctor target;
        Shadow s;
        MapChip[,] map;

        public SpellKisume(Charctor _parent, int _time, MapChip[,] _map)
            : base(_parent, _time)
        {
            t = new MyTexture();
            t.name = "meny";
            MainForm.SearchOfTexture(ref t, "object");
            // The falling object cannot hit anything until it lands in Fall.
            this._hitflag = false;
            this.state = STATE.Stay;
            // Starts above the visible area; SetFall moves it horizontally over the target.
            this._position = new Vector2(0,-50);
            this.map = _map;
            this._drawFlag = true;
            c.Initialize();
            this._scale = 1.0f;
            this._rect = new Rectangle(0, 272, 32, 32);
            this.imageWitdh = this.imageHeight = 32;
            this._hitRange = 8.0f;
        }

        public override void Update()
        {
            switch (this.state)
            {
                case STATE.Stay:
                    this.Stay();
                    break;
                case STATE.Fall:
                    this.Fall();
                    break;
                case STATE.SetFall:
                    this.SetFall();
                    break;
                case STATE.Pless:
                    this.Pless();
                    break;

            }            
        }

        /// <summary>
        /// Counts time down to 0, leaving time at 0 for Pless to use as a fresh counter.
        /// </summary>
        private void Stay()
        {
            if (time > 0)
            {
                time--;
            }
            else
            {
                state = STATE.SetFall;
            }
        }

        private void Fall()
        {
            // Moves 10 units per frame along direction 180, which raises Y until it passes the
            // shadow.
            this._position += Poler(180, 10);
            if (_position.Y > s.PositionY)
            {
                // Snaps to 3 units above the shadow, enables hitting, removes the shadow and
                // starts Pless.
                _position.Y = s.PositionY - 3;
                this._hitflag = true;
                s.Death();
                state = STATE.Pless;
            }
        }
        private void Pless()
        {
            // time is 0 on the first Pless frame, so sound, tile damage and disabling the hit
            // happen once; the hit stays enabled only until this first Pless update.
            if (time == 0)
            {
                MainForm.SetOfSound("pless");
                Point p = MapChip.PositionConvert(this);
                // PositionConvert signals an off-map position with X of -1, in which case no tile
                // is damaged.
                if (p.X != -1)
                {
                    this.map[p.X, p.Y].SetDamageOfMapChip(800);
                }
                _hitflag = false;
            }
            time++;
            // Counting from 0, the spell ends after 101 Pless updates.
            if (time > 100)
            {
                _flag = false;
            }
        }

        public override void ColledAction(BaseCharactor b)
        {
            // Applies a 25-power damage effect with hit-stop 30 to a character, then clears the
            // hit flag after that first character.
            if (b is Charctor)
            {
                Charctor c = b as Charctor;
                EffectDamage e = new EffectDamage(25, 30, true, 180);
                c.SetEffect(e);
                this._hitflag = false;
            }
        }

        /// <summary>
        /// 仲間以外をターゲットにセットし、影の生成
        /// </summary>
        private void SetFall()
        {
            List<Charctor> players = new List<Charctor>();
            foreach (Player p in MainForm.playerList)
            {
                // Candidates are characters of joined players that are alive, are not the owner
                // and are not in the owner's Friend list.
                if (p.IsJoin && !p.Target.IsDead() && !p.Target.Equals(parent) && !parent.Friend.Contains(p.Target))
                {
                    players.Add(p.Target);
                }
            }
            // With no candidates the spell calls Death and no shadow is created.
            if (players.Count <= 0)
            {
                Death();
                return;
            }

            target = players[randomCore.Next(0, players.Count)];
            // The shadow is placed at the target's position at this moment and does not follow
            // later movement; the drop is aligned to the same X.
            s = new Shadow(target.Position, this);
            MainForm.AddReserved(s);
            state = STATE.Fall;
            _position.X = target.PositionX;
            MainForm.SetOfSound("fall");
        }

        /// <summary>
        /// 影の生成クラス
        /// </summary>
        private class Shadow : BaseCharactor
        {
            /// <summary>
            /// The shadow ends itself once this owning object's Flag turns false.
            /// </summary>
            BaseCharactor parent;
            public Shadow(Vector2 position, BaseCharactor b)
            {
                t = new MyTexture();
                t.name = "meny";
                MainForm.SearchOfTexture(ref t, "object");
                this._position = position;
                this._scale = 1.0f;
                this.c.Initialize();
                this._flag = true;
                this._drawFlag = true;
                this._rect = new Rectangle(416, 0, 32, 32);
                this.imageWitdh = this.imageHeight = 32;
                parent = b;
                // Drawn at priority 0 and alpha 150 so it appears as a faint mark.
                drawPriorty = 0;
                this.c.Alpha = 150;
            }

            public override void Update()
            {
                if (!parent.Flag) { _flag = false; }
            }

            public override void Death()
            {
                this._flag = false;
            }
        }
    }

    /// <summary>
    /// ウィルパールのスペルカード
    /// </summary>
    class SpellWriggle : Spell
    {
        public SpellWriggle(Charctor _parant, int _time)
            : base(_parant, _time)
        {
        }

        public override void Update()
        {
            // Acts once time is below 0: with time 60 the checks see 60 down to 0 over 61 updates
            // and the kick is launched on the 62nd.
            if (time < 0)
            {
                Charctor target;
                List<Charctor> players = new List<Charctor>();
                foreach (Player p in MainForm.playerList)
                {
                    // Same target rule as SpellKisume: joined, alive, not the owner, not a friend.
                    if (p.IsJoin && !p.Target.IsDead() && !p.Target.Equals(parent) && !parent.Friend.Contains(p.Target))
                    {
                        players.Add(p.Target);
                    }
                }
                if (players.Count <= 0)
                {
                    Death();
                    return;
                }
                target = players[randomCore.Next(0, players.Count)];

                // The kick starts from a fixed point above the right edge and is aimed at the
                // target's current position.
                Vector2 p2 = new Vector2(650, -70);
                short theta = (short)MyMath.PolarTheta(p2, target.Position);
                WriggleKick w = new WriggleKick(parent, theta, p2);

                MainForm.AddReserved(w);
                MainForm.SetOfSound("shot3");
                _flag = false;
            }
            time--;
        }
    }

    /// <summary>
    /// 小町のスペルカード
    /// </summary>
    class SpellKomachi : Spell
    {
        public SpellKomachi(Charctor _parant, int _time)
            : base(_parant, _time)
        {

        }

        public override void Update()
        {
            // Same timing as SpellWriggle: with time 10 the attack is created on the 12th Update.
            if (time < 0)
            {
                KomachiAttack k = new KomachiAttack(parent);
                MainForm.AddReserved(k);
                _flag = false;
            }
            time--;
        }
    }

    /// <summary>
    /// さとりのスペルカード
    /// </summary>
    class SpellSatori : Spell
    {
        const int MAX = 8;

        public SpellSatori(Charctor _parent, int _time)
            : base(_parent, _time)
        {
            // index falls in 1 to 7; the first pick is below index and the second is from index to
            // 7, so the two spells always differ.
            int index = randomCore.Next(MAX - 1) + 1;
            SetSpell(randomCore.Next(index));
            SetSpell(randomCore.Next(index,MAX));
        }

        /// <summary>
        /// Each number maps to a spell with its own preset time; both values from the constructor
        /// are in 0 to 7, so every call creates a spell.
        /// </summary>
        private void SetSpell(int num) 
        {
            Spell s;
            switch (num)
            {
                case 0:
                    s = new SpellRumia(parent, 0);
                    break;
                case 1:
                    s = new SpellKaguya(parent, 485);
                    break;
                case 2:
                    s = new SpellKisume(parent, randomCore.Next(100, 300), parent.Map);
                    break;
                case 3:
                    s = new SpellWriggle(parent, randomCore.Next(60, 300));
                    break;
                case 4:
                    s = new SpellKomachi(parent, 10);
                    break;
                case 5:
                    s = new SpellPatchouli(parent, 0);
                    break;
                case 6:
                    s = new SpellKogasa(parent, 360);
                    break;
                case 7:
                    s = new SpellMomiji(parent, 600);
                    break;
                default:
                    s = null;
                    break;
            }
            MainForm.AddReserved(s);
        }
    }

    /// <summary>
    /// パチュリーのスペルカード
    /// </summary>
    class SpellPatchouli : Spell
    {
        public SpellPatchouli(Charctor _parant, int _time)
            : base(_parant, _time)
        {

        }

        public override void Update()
        {
            // Waits like SpellKomachi, then creates one Photosynthesis and ends.
            if (time < 0)
            {
                Photosynthesis p = new Photosynthesis(parent);
                MainForm.AddReserved(p);
                _flag = false;
                MainForm.SetOfSound("pathu");
            }
            time--;
        }        
    }

    /// <summary>
    /// 小傘のスペルカード
    /// </summary>
    class SpellKogasa : Spell
    {
        Rectangle r;
        string shotN;

        public SpellKogasa(Charctor _parent, int _time)
            : base(_parent, _time)
        {
            shotN = "shot1";
            imageWitdh = imageHeight = 28;
            r = new Rectangle(112, 290, imageWitdh, imageHeight);
            _flag = true;
        }

        public override void Update()
        {
            // Each frame pushes every character in the actor list 1.5 units along direction 135.
            foreach (BaseCharactor b in MainForm.actors)
            {
                if (b is Charctor)
                {
                    Charctor c = b as Charctor;
                    c.Position += Poler(135, 1.5f);
                }
            }

            if (time == 360) MainForm.SetOfSound("snow");
            time--;
            // time is decremented before this test, so from 360 bullets fire at 356, 352, down to
            // 0, ninety bullets in all.
            if (time % 4 == 0)
            {
                Vector2 v = new Vector2( -50, randomCore.Next(-90,350));
                // Bullets start at x -50 with y from -90 to 349; the integer division yields only
                // 4, 5, 6 or 7, and the direction runs from 91 to 139.
                NormalBullet n = new NormalBullet(shotN, r, parent, v, (randomCore.Next(400, 800) / 100), 6, 1, (short)randomCore.Next(91, 140), 0);
                n.SetBulletData(13, false, false, 20, true);
                MainForm.AddReserved(n);
            }
             

            if (time < 0)
            {
                this._flag = false;
            }
        }
    }

    /// <summary>
    /// もみじのスペルカード
    /// </summary>
    class SpellMomiji : Spell
    {
        /// <summary>
        /// count rises by 2 per Attack frame (0, 2, up to 12), so a wave lasts 7 frames of 4
        /// bullets each, 28 bullets.
        /// </summary>
        const int MAXCOUNT = 13;
        enum STATE { Stay, Attack, Dead };
        STATE state;

        AccelerateBullet n;
        Rectangle r;
        int count;
        int shotInterval;
        int laybesCount;

        Vector2[] basePos = new Vector2[2];

        public SpellMomiji(Charctor _parent, int _time)
            : base(_parent, _time)
        {
            r = new Rectangle(0, 0, 20, 38);
            _flag = true;
            basePos[0] = new Vector2(0,30);
            basePos[1] = new Vector2(640, 450);
            state = STATE.Attack;
        }

        public override void Update()
        {
            // laybesCount grows by one per wave, so the spell ends on the Update after the sixth
            // wave.
            if(laybesCount > 5)
            {
                _flag = false;
            }
            switch (state)
            {
                case STATE.Stay:
                    Stay();
                    break;
                case STATE.Attack:
                    this.Attack();
                    break;
                case STATE.Dead:
                    break;
            }
        }

        private void Stay()
        {
            shotInterval--;
            if (shotInterval < 0)
            {
                state = STATE.Attack;
                MainForm.SetOfSound("shot3");
            }
        }

        /// <summary>
        /// Offset that rises by 1 per Attack frame and resets with each wave.
        /// </summary>
        int a = 0;

        private void Attack()
        {
            for (int i = 0; i < 2; i++)
            {
                // The integer argument MAXCOUNT - count + a drops by 1 each frame of a wave: 13,
                // 12, 11 down to 7.
                n = new AccelerateBullet("okayu", r, parent, basePos[0] + new Vector2(50 * (count + i) , 0), 0, 7, 1, 180, MAXCOUNT - count + a, 0.1f);
                n.SetBulletData(15, true, false, 10, true);
                MainForm.AddReserved(n);

                // Mirrors the top row from the lower-right base, stepping 50 units leftwards from
                // x 675.
                n = new AccelerateBullet("okayu", r, parent, basePos[1] + new Vector2(-50 * (count + i) + 35, 0), 0, 7, 1, 0, MAXCOUNT - count + a, 0.1f);
                n.SetBulletData(15, true, false, 10, true);
                MainForm.AddReserved(n);
            }
            a++;
            count += 2;

            if (count >= MAXCOUNT)
            {
                laybesCount++;
                state = STATE.Stay;
                // The pause before the next wave shrinks by 10 each wave: 80 after the first, 40
                // after the fifth.
                shotInterval = 90 - (laybesCount * 10);
                count = 0;
                a = 0;
            }
        }

        /// <summary>
        /// 射的運用の種
        /// </summary>
        class LaybesByte : Attack
        {
            enum STATE { Stay, Move, Dead };
            STATE state;
            /// <summary>
            /// Builds a standard Attack with a lifetime of interval, then overrides position,
            /// direction (0 if isUp, otherwise 180) and time.
            /// </summary>
            public LaybesByte(Charctor p,Vector2 pos,bool isUp,int interval):
                base("shot1",1,1,18,28,false,3,p,interval,5,1)
            {
                _position = pos;
                _direction = (short)(isUp ? 0 : 180);
                time = interval;
                state = STATE.Move;
            }

            public override void Update()
            {
                switch (state)
                {
                    case STATE.Stay:
                        Stay();
                        break;
                    case STATE.Move:
                        Move();
                        break;
                    case STATE.Dead:
                        Dead();
                        break;
                }
            }

            private void Move() 
            {
            }

            private void Stay()
            {

            }

            private void Dead() 
            {
                
            }

            /// <summary>
            /// Reports death from this class's own state instead of the base Attack state.
            /// </summary>
            public override bool IsDead()
            {
                return state == STATE.Dead ? true : false;
            }

            /// <summary>
            /// Unlike Attack.Death, this leaves the hit flag unchanged and only marks the state
            /// Dead when no fade-out is in progress.
            /// </summary>
            public override void Death()
            {
                if (!disappearFlag)
                {
                    state = STATE.Dead;
                }
            }
        }
    }
}
