/*
 * Implements a character with two forms that the charge skill swaps between: the normal form
 * charges into a small bat form, and in bat form the same skill fires a burst of returning bats
 * and then resets to normal. While in bat form, Update clamps position, drains stamina every frame
 * and forces the charge skill when stamina reaches zero; movement, dash, attack, skill, drawing
 * and hit stop each branch on isBatStyle and otherwise use the base class. Each action counts
 * actionTime up from 0, does its setup on the first call, and ends by returning control and the
 * Stay state. The nested Bat and RemiliaBite classes are the projectiles; the bite drags the
 * character along, catches a target and heals the character on the way back.
 */
using System;
using System.Collections.Generic;
using Microsoft.DirectX;
using System.Drawing;

namespace AltaZa
{
    class Remilia : Charctor
    {
        // Bat関連
        private const float BATRANGE = 4f;
        /// <summary>
        /// Bat-form speed; with BATRANGE it replaces _speed and _hitRange when the normal-form
        /// charge skill finishes, and Reset restores 3.5 and 10.
        /// </summary>
        private const float BATSPEED = 6f;
        /// <summary>
        /// Holds only the bats from the bat-form burst, so all of them can be killed at actionTime
        /// 55 and the list cleared; normal-form bats are not stored.
        /// </summary>
        private List<Bat> list;
        /// <summary>
        /// Texture for the bat sprite, looked up by name in the object group; Draw uses it in place
        /// of the character texture while in bat form.
        /// </summary>
        private MyTexture bat;
        private Boolean isBatStyle;
        /// <summary>
        /// Source rectangle of the bat sprite; CountFrameUpdate moves its X between 64 and 96 to
        /// flap.
        /// </summary>
        private Rectangle batRect;

        // 通常スキル
        private RemiliaBite skill;

        /// <summary>
        /// Built once and re-initialised by Init on each unison attack rather than recreated.
        /// </summary>
        private UnisonRemiliaFlan unisonRF;

        public Boolean IsBat
        {
            get { return this.isBatStyle; }
        }

        public Remilia(string charaName, Vector2 firstPosition, MapChip[,] mc)
            : base(charaName, firstPosition, mc)
        {
            // 各パラメータを記述
            power = 13;
            defenceCoefficient = 1.1f;
            weight = 36f;
            chargeSpeed = 1.3f;
            recoverSpeed = 0.16f;
            _speed = 3.5f;
            pStamina = 13;

            // 出典を記述
            fromTitle = FROMTITLE.紅魔郷;

            batRect = new Rectangle(64, 352, 32, 16);
            bat = new MyTexture();
            bat.name = "meny";
            MainForm.SearchOfTexture(ref bat, "object");

            list = new List<Bat>();

            skill = new RemiliaBite(this);

            unisonRF = new UnisonRemiliaFlan(this, 30);

            // Records the stats set above in DefParameter after they are assigned, so it holds
            // these starting values.
            DefParameter = default(Charctor.DefaultParameter);
            DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
        }

        // ユニゾンによる攻撃
        protected override void UnisonAttack()
        {
            // Only the normal form can unison, and only with a Flan partner; otherwise the call
            // does nothing.
            if (!isBatStyle)
            {
                if (unison is Flan)
                {
                    // Control stays locked for the whole unison attack, not just the first call,
                    // until unisonRF reports it is dead.
                    canControll = false;

                    // First call only: sound, reuse of unisonRF, a stamina change of -100, pairing
                    // registration, and invulnerability by clearing _hitflag.
                    if (actionTime == 0)
                    {
                        MainForm.SetOfSound("shot3");

                        unisonRF.Init(this);
                        SetAttack(unisonRF);

                        StaminaRegulate(-100f);
                        stopTime = 0;

                        // The pair is registered and the partner told only when the partner is not
                        // already in unison, so the pairing is not added twice.
                        if (!unison.IsUnison)
                        {
                            GameSystem.AddUnisonAttack("remilia", "flan");
                            unison.SetOfUnison(this);
                        }

                        canUnison = false;
                        isAir = true;

                        _hitflag = false;
                    }
                    actionTime++;

                    // The attack's own lifetime sets the length here; stopTime is zeroed and never
                    // compared.
                    if (unisonRF.IsDead())
                    {
                        canControll = true;
                        state = STATE.Stay;
                        actionTime = 0;
                        stopTime = 0;
                    }

                    // The character faces wherever the unison attack points, wrapped once into the
                    // 0 to 360 range.
                    _direction = unisonRF.Direction;

                    if(_direction < 0)
                    {
                        _direction += 360;
                    }
                    else if (_direction > 360)
                    {
                        _direction -= 360;
                    }

                    // Picks one of eight facing sprites per roughly 45-degree sector; e.g. a
                    // direction of 100 fails the 338, 293, 248, 203, 158 and 113 tests and matches
                    // above 68, giving pattern 2.
                    if (_direction > 338 || _direction < 22)
                        animationPattern = 0;
                    else if (_direction > 293)
                        animationPattern = 7;
                    else if (_direction > 248)
                        animationPattern = 6;
                    else if (_direction > 203)
                        animationPattern = 5;
                    else if (_direction > 158)
                        animationPattern = 4;
                    else if (_direction > 113)
                        animationPattern = 3;
                    else if (_direction > 68)
                        animationPattern = 2;
                    else if (_direction > 23)
                        animationPattern = 1;
                }
            }
        }

        // 状態を更新する
        public override void Update()
        {
            // The base update runs first; the bat-form rules below then override its rotation,
            // airborne flag and position.
            base.Update();

            // Skipped while isOutSideOperation is set, so no stamina drains and no clamping
            // happens then.
            if(isBatStyle && !isOutSideOperation)
            {
                theta = 0;
                isAir = true;
                CountFrameUpdate();
                // Flight costs 0.1 stamina per update, so 30 stamina lasts 300 updates of
                // hovering, fewer while dashing; position is then held within 0..630 by 0..430.
                StaminaRegulate(-0.1f);

                // X軸境界値チェック
                if (PositionX < 0f)
                {
                    _position.X = 0f;
                }
                else if (PositionX > 630f)
                {
                    _position.X = 630f;
                }

                // Y軸境界値チェック
                if (PositionY < 0f)
                {
                    _position.Y = 0f;
                }
                else if (PositionY > 430f)
                {
                    _position.Y = 430f;
                }

                // Running out of stamina forces the charge skill, which in bat form fires the bat
                // burst and then calls Reset to return to normal form.
                if (stamina <= 0)
                {
                    state = STATE.ChargeSkill;
                    ChargeSkill();
                }
            }
        }

        // Bat形態発動後の復帰処理
        private void Reset()
        {
            // Undoes the bat form: grounded again, speed 3.5, hit range 10, and hits re-enabled
            // after the burst's invulnerability.
            isAir = false;
            _speed = 3.5f;
            _hitRange = 10;
            this.isBatStyle = false;
            _hitflag = true;
        }

        protected override void CountFrameUpdate()
        {
            // Bat形態
            if (this.isBatStyle)
            {
                // Flaps between two frames every 5 frames: animationFrame 0 gives X 64 and 1 gives
                // X 96.
                frameCount++;
                if (frameCount % 5 == 0)
                {
                    animationFrame++;
                    if (animationFrame >= 2)
                    {
                        animationFrame = 0;
                    }

                    batRect.X = 64 + 32 * animationFrame;
                }
            }
            else
                base.CountFrameUpdate();
        }

        // 待機状態
        protected override void Stay()
        {
            // Bat形態以外
            if (!isBatStyle)
                base.Stay();
        }

        // 移動
        protected override void Move()
        {
            // Bat形態
            if (isBatStyle)
            {
                // Speed is scaled by weight through FixFromWeight and then turned into a vector
                // along _direction.
                float p = FixFromWeight(this._speed, this.weight);
                _v = Poler(_direction, p);

                Vector2 v = Position + _v;

                // Each axis moves only if its new coordinate lies strictly inside 0..630 or
                // 0..450, so at an edge the character still slides along the other axis instead of
                // stopping.
                bool[] mvFlag = new bool[2];
                if (v.X > 0 && v.X < 630)
                    mvFlag[0] = true;
                if (v.Y > 0 && v.Y < 450)
                    mvFlag[1] = true;

                if (mvFlag[0])
                    _position.X += _v.X;
                if (mvFlag[1])
                    _position.Y += _v.Y;

            }
            else
                base.Move();
        }

        // ダッシュ
        protected override void DashMove()
        {
            if (isBatStyle)
            {
                // Under 5 stamina the dash becomes an ordinary bat move with no extra stamina
                // cost.
                if (stamina < 5)
                {
                    Move();
                    return;
                }
                else
                {
                    float p = FixFromWeight(this._speed, this.weight);
                    // Same as Move but at double speed, with an extra animation step and 0.1
                    // stamina per call.
                    _v = Poler(_direction, p * 2);

                    Vector2 v = Position + _v;

                    bool[] mvFlag = new bool[2];
                    if (v.X > 0 && v.X < 630)
                        mvFlag[0] = true;
                    if (v.Y > 0 && v.Y < 450)
                        mvFlag[1] = true;

                    if (mvFlag[0])
                        _position.X += _v.X;
                    if (mvFlag[1])
                        _position.Y += _v.Y;

                    CountFrameUpdate();
                    StaminaRegulate(-0.1f);
                }
            }
            else
                base.DashMove();
        }

        // チャージ中の移動
        protected override void ChargeMove()
        {
            if (isBatStyle)
            {
                // Charge builds while flying and is clamped to 0..100; with the starting
                // chargeSpeed of 1.3 it reaches 100 after 77 calls (1.3 × 77 = 100.1).
                this.charge += this.chargeSpeed;
                if (charge < 0)
                    charge = 0;
                else if (charge > 100)
                    charge = 100;

                Move();
            }
            else
                base.ChargeMove();
        }

        // 通常攻撃
        protected override void Attack()
        {
            // Bat形態
            if (isBatStyle)
            {
                // The stamina check applies only before the attack starts; once control is locked
                // the attack runs to its end.
                if (stamina < 5 && canControll)
                    return;

                canControll = false;

                if (actionTime == 0)
                {
                    // A full charge fires one RemiliaChargeAttack with a 30-frame lockout;
                    // otherwise a single bullet along _direction with a 5-frame lockout.
                    if (charge >= 100)
                    {
                        MainForm.SetOfSound("shot3");

                        Attack RChagre = new RemiliaChargeAttack(this);
                        RChagre.SetBulletData(20f, false, false, 35, true);
                        this.SetAttack(RChagre);

                        stopTime = 30;
                    }
                    else
                    {
                        MainForm.SetOfSound("shot2");

                        // 弾幕を生成
                        NormalBullet _b = new NormalBullet("shot1", new Rectangle(0, 100, 12, 18), this, Position, 7, 3, 1, _direction, 0);
                        _b.SetBulletData(6f, false, false, 5, true);
                        this.SetAttack(_b);
                        stopTime = 5;
                    }
                }
                actionTime++;
                // Ends when actionTime exceeds stopTime; e.g. stopTime 5 keeps control locked for
                // 6 calls.
                if (actionTime > stopTime)
                {
                    canControll = true;
                    state = STATE.Stay;
                    actionTime = 0;
                    stopTime = 0;
                }
            }

            // 槍を装備しているとき
            else if (item != null && item is ItemGungnir)
            {
                // With the spear equipped the attack needs at least pStamina (13 at start) before
                // it can begin.
                if (stamina < pStamina && canControll)
                    return;

                canControll = false;

                float st_d = -pStamina;
                float damage = 15;
                int count = 20;

                // Light swing: 15 damage, -pStamina stamina, count 20, a 10-frame lockout; with
                // more than 20 stamina and a full charge it doubles to 30 damage, twice the
                // stamina cost, count 40 and 20 frames.
                if (actionTime == 0)
                {
                    bool isHeavy;
                    if (stamina > 20 && charge >= 100)
                    {
                        damage *= 2;
                        st_d *= 2;
                        count *= 2;
                        stopTime = 20;
                        MainForm.SetOfSound("attackHeavy");

                        isHeavy = true;
                    }
                    else
                    {
                        stopTime = 10;                           
                        MainForm.SetOfSound("attackLight");

                        isHeavy = false;
                    }

                    StaminaRegulate(st_d);
                    Attack spear = new RemiliaSpear(this, isHeavy);
                    spear.SetBulletData(damage, true, false, count, true);
                    // Either swing empties the charge, and the spear goes straight into attackList
                    // rather than through SetAttack.
                    charge = 0;
                    attackList.Add(spear);
                }
                // Here actionTime is checked before it is incremented, so stopTime 10 keeps
                // control locked for 12 calls.
                if (actionTime > stopTime)
                {
                    actionTime = 0;
                    canControll = true;
                    state = STATE.Stay;
                    stopTime = 0;
                }
                else
                {
                    actionTime++;
                }
            }
            else
                base.Attack();
        }

        // チャージ動作
        protected override void Charge()
        {
            base.Charge();

            // In bat form charging also applies StaminaRegulate with -recoverSpeed on top of
            // whatever base.Charge does.
            if (isBatStyle)
                // スタミナの回復
                StaminaRegulate(-this.recoverSpeed);
        }

        // スキル発動
        protected override void Skill()
        {
            // Bat-form skill: one RemiliaSkill volley for 3 stamina with no stamina check;
            // stopTime 0 means control returns in the same call, once actionTime becomes 1.
            if (isBatStyle)
            {
                canControll = false;

                if (actionTime == 0)
                {
                    MainForm.SetOfSound("shot1");

                    RemiliaSkill remiliaSkill = new RemiliaSkill(this, 30);
                    remiliaSkill.SetBulletData(12, true, false, 10, false);
                    this.SetAttack(remiliaSkill);
                    StaminaRegulate(-3);
                    stopTime = 0;
                }
                actionTime++;

                if (actionTime > stopTime)
                {
                    canControll = true;
                    state = STATE.Stay;
                    actionTime = 0;
                    stopTime = 0;
                }
            }
            else
            {
                // The normal-form skill needs 10 stamina to start and launches the shared
                // RemiliaBite.
                if (stamina < 10 && canControll)
                    return;

                canControll = false;

                // The bite is restarted only when it is not already active, and it is queued
                // through AddReserved.
                if (actionTime == 0 && !skill.Flag)
                {
                    MainForm.SetOfSound("flanmove");

                    skill.Init();
                    MainForm.AddReserved(skill);
                    StaminaRegulate(-10);
                    // stopTime 999 is never compared in this branch; the action ends as soon as
                    // skill.Flag reads false, so the bite's own states decide how long control
                    // stays locked.
                    stopTime = 999;
                }
                actionTime++;

                if (!skill.Flag)
                {
                    canControll = true;
                    state = STATE.Stay;
                    actionTime = 0;
                    stopTime = 0;
                }
            }
        }

        // 一定のスタミナを使い特殊スキルが発動する
        protected override void ChargeSkill()
        {
            // BatにならずSkillを使う場合
            // スタミナが足りないなら更新しない
            if (stamina < 15 && canControll && !isBatStyle)
            { }

            else
            {
                // Reached when in bat form, when control is already locked by a running charge
                // skill, or with at least 15 stamina.
                canControll = false;

                // Bat形態
                if (isBatStyle)
                {
                    // このSP動作中、被弾はしない
                    this._hitflag = false;

                    // Volleys fire at actionTime 0, 6 and 12, ten returning bats each, 30 in all,
                    // and each is also stored in list.
                    if (actionTime < 15)
                        if (actionTime % 6 == 0)
                        {
                            stopTime = 60;
                            // 発射
                            for (int i = 0; i < 10; i++)
                            {
                                // The random offset added to _direction is cast to short;
                                // returning bats (true) replace this heading with their own in
                                // Bat's constructor.
                                Bat bat = new Bat(this, ((short)(_direction + randomCore.Next(-45, 45))), true);
                                bat.SetBulletData(0.5f, false, false, 10, false);
                                MainForm.AddReserved(bat);

                                list.Add(bat);
                            }
                        }

                    // 更新
                    actionTime++;

                    // At actionTime 55 every stored bat is forced dead, ahead of the form reset at
                    // 61.
                    if (actionTime == 55)
                    {
                        foreach (Bat bat in list)
                        {
                            bat.RemiliaSetDeath();
                        }
                        list.Clear();
                    }

                    // With stopTime 60, Reset runs on the call that makes actionTime 61, putting
                    // the character back in normal form.
                    if (actionTime > stopTime)
                    {
                        Reset();
                        canControll = true;
                        state = STATE.Stay;
                        actionTime = 0;
                        stopTime = 0;
                    }
                }

                // 通常状態
                else
                {
                    // Normal form: pays 15 stamina once and opens with 5 bats within 45 degrees
                    // either side of _direction.
                    if (actionTime == 0)
                    {
                        MainForm.SetOfSound("amulet");

                        StaminaRegulate(-15);
                        stopTime = 40;
                        for (int i = 0; i < 5; i++)
                        {
                            Bat bat = new Bat(this, ((short)(_direction + randomCore.Next(-45, 45))), false);
                            bat.SetBulletData(0.5f, false, false, 10, false);
                            MainForm.AddReserved(bat);
                        }
                    }

                    // 更新
                    actionTime++;
                    // 5 more bats, spread up to 90 degrees either way, on every fifth call; at
                    // actionTime 5, 10 … 40 that is 8 volleys, 45 bats counting the opening ones.
                    if (actionTime % 5 == 0)
                    {
                        for (int i = 0; i < 5; i++)
                        {
                            Bat bat = new Bat(this, ((short)(_direction + randomCore.Next(-90, 90))), false);
                            bat.SetBulletData(0.5f, false, false, 5, false);
                            MainForm.AddReserved(bat);
                        }
                    }
                    // At actionTime 41 the character becomes a bat: hit range 4, speed 6, control
                    // returned.
                    if (actionTime > stopTime)
                    {
                        isBatStyle = true;
                        _hitRange = BATRANGE;
                        _speed = BATSPEED;
                        canControll = true;
                        state = STATE.Stay;
                        actionTime = 0;
                        stopTime = 0;
                    }
                }
            }
        }

        // 描画
        public override void Draw()
        {
            // Bat形態
            if (isBatStyle)
            {
                // The visibility checks use the character texture t and _drawFlag; the sprite
                // drawn is bat.texture with batRect, 32 by 16 scaled, rotated about its centre
                // (16, 8) and tinted by c.
                if (t.texture != null && !t.texture.Disposed && _drawFlag)
                {
                    MainForm._sprite.Draw2D(
                            bat.texture,
                            batRect,
                            new SizeF(32 * _scale, 16 * _scale),
                            new PointF(16, 8),
                            theta,
                            new PointF(_position.X, _position.Y),
                            Color.FromArgb(c.Alpha, c.Red, c.Green, c.Blue)
                        );
                }
            }
            else
            {
                base.Draw();
            }
        }

        /// <summary>
        /// In bat form any hit stop is fatal at once: a death effect, the Dead state, and no
        /// further hits.
        /// </summary>
        protected override void HitStop()
        {
            if (isBatStyle)
            {
                DeadEffect d = new DeadEffect(_position, false);
                MainForm.AddReserved(d);

                // プレイヤーを死亡概念にして
                state = STATE.Dead;

                MainForm.SetOfSound("pichun");
                _hitflag = false;
            }
            else
                base.HitStop();
        }

        // コウモリ
        private class Bat : Attack
        {
            /// <summary>
            /// Set to Move on creation and to Dead by a finished Disappear, by Death or by
            /// RemiliaSetDeath; IsDead reads it.
            /// </summary>
            private STATE state;

            // 戻るか戻らないか
            private bool isReturn;

            /// <summary>
            /// A returning bat ignores dir: it spawns 500 units from the parent at a random angle
            /// and heads at the parent at speed 17; otherwise it flies along dir at the speed set
            /// by the base constructor.
            /// </summary>
            public Bat(Charctor p, short dir, bool isTurn)
                : base("meny", 2, 1, 32, 16, true, 6f, p, 0, 0, 1)
            {
                this.state = STATE.Move;
                _rect = new Rectangle(64, 352, imageWitdh, imageHeight);
                type = TYPE.Gun;
                isReturn = isTurn;

                if (isReturn)
                {
                    _position = parent.Position + Poler(randomCore.Next(360), 500);
                    _direction = (short)MyMath.PolarTheta(_position, parent.Position);
                    _speed = 17;
                }
                else
                    _direction = dir;

                // Velocity is fixed once here, so a bat flies straight and does not turn toward a
                // parent that moves.
                _v = Poler(_direction, _speed);
                theta = 0;

            }
            public override void Update()
            {
                // While disappearing only the fade runs; the bat turns Dead when Disappear reports
                // it is done.
                if (disappearFlag)
                {
                    if (Disappear())
                    {
                        state = STATE.Dead;
                    }
                }
                else
                {
                    EffectPlay();

                    // Effects still play while isOutSideOperation is set, but movement and
                    // animation pause.
                    if (isOutSideOperation)
                    {
                        return;
                    }

                    // 各状態処理
                    switch (state)
                    {
                        case STATE.Move:
                            Move();
                            break;
                        case STATE.Dead:
                            Dead();
                            break;
                    }

                    frameCount++;
                    if (frameCount % 5 == 0)
                    {
                        animationFrame++;
                        if (animationFrame >= animationFrameMax)
                        {
                            animationFrame = 0;
                        }

                        // Each animation step moves the source rectangle right by one frame width,
                        // starting from X 64.
                        _rect.X = 64 + imageWitdh * animationFrame;
                    }
                    c.CheckOfFloat();
                }

            }
            // 移動動作
            private void Move()
            {
                // A returning bat stops moving once it is within 20 units of the parent's current
                // position.
                if (isReturn && (MyMath.Hypotenuse(this._position, this.parent.Position) < 20))
                {
                }
                else
                {
                    this._position += this._v;
                }

            }
            // 停留
            private void Stay()
            {
            }
            // 退去
            private void Dead()
            {
            }

            // 存在チェック
            public override bool IsDead()
            {
                if (state == STATE.Dead)
                {
                    return true;
                }
                return false;
            }

            // 画面外処理
            public override void Death()
            {

                // After base.Death, the bat is marked Dead only while inside the extended area
                // -50..660 by -50..520; outside it the state is left as it was.
                base.Death();

                if (_position.X < -50 || _position.X > 640 + 20 || _position.Y < -50 || _position.Y > 480 + 40)
                {

                }
                else
                    state = STATE.Dead;
            }

            /// <summary>
            /// Lets the owner kill a bat directly; the bat-form burst does so at actionTime 55.
            /// </summary>
            public void RemiliaSetDeath()
            {
                state = STATE.Dead;
            }

            private enum STATE
            {
                Stay,
                Move,
                Dead,
            }
        }

        // Remilia.bite
        private class RemiliaBite : BaseCharactor
        {

            /// <summary>
            /// Cycles through Move, Catch, Bomb and Return; Update dispatches on it each frame.
            /// </summary>
            private STATE state;

            // Remiliaに戻す値
            private int time;

            /// <summary>
            /// parent is dragged along by the bite; target is set only when a catch happens and is
            /// read in Catch and Bomb.
            /// </summary>
            private Charctor parent;
            private Charctor target;

            // 動作の再利用回数
            private int returnPoint;

            /// <summary>
            /// Built once in Remilia's constructor; Init must run before each use to reset
            /// position, state and timers.
            /// </summary>
            public RemiliaBite(Charctor p)
            {
                this.parent = p;

                _hitflag = true;

                _hitRange = 8f;

                t = new MyTexture();
                t.name = "remilia";
                MainForm.SearchOfTexture(ref t, "object");

                imageWitdh = 24;
                imageHeight = 32;

                _rect = new Rectangle(0, 0, imageWitdh, imageHeight);

                theta = 0;
            }

            // 初期化
            public void Init()
            {
                state = STATE.Move;
                _direction = parent.Direction;

                // The lunge moves 10 units per frame along the parent's facing.
                _v = Poler(_direction, 10);
                time = 8;
                target = null;
                _position = parent.Position;
                _flag = true;
                _hitflag = true;
                returnPoint = 0;

                // One animation pattern per 45 degrees of facing.
                animationPattern = _direction / 45;
                _drawFlag = true;
                _hitflag = true;
                c.Initialize();
            }

            // 状態を更新する
            public override void Update()
            {
                switch (state)
                {
                    // 移動状態（当たり判定有り）
                    case STATE.Move:
                        Move();
                        break;

                    // 捉えた状態（当たり判定なし）
                    case STATE.Catch:
                        Catch();
                        break;

                    // 丸めて相手を爆発させる状態（当たり判定なし）
                    case STATE.Bomb:
                        Bomb();
                        break;

                    case STATE.Return:
                        Return();
                        break;
                }
                // If the parent enters hit stop, falls or leaves operation, the bite ends at once
                // and the parent's hits are re-enabled, so the invulnerability from Catch does not
                // outlast it.
                if (this.parent.IsHitStop || this.parent.IsFall || this.parent.IsOutSideOperation)
                {
                    this._flag = false;
                    this.parent.HitFlag = true;
                }
            }

            // 移動（被当たり判定有り）
            private void Move()
            {
                // time counts 7 down to 0 while the bite and the parent each move 10 per frame, 80
                // units in all; from -1 the bite cannot be hit, and below -30 it removes itself.
                time--;

                // ダメージ後の硬直（当たり判定無し）
                if (time < 0)
                {
                    _hitflag = false;

                    if (time < -30)
                    {
                        // 時間が余ると自身がいなくなる
                        _flag = false;
                    }
                }
                else
                {
                    // 描画位置を加算する
                    _position += _v;

                    // 親描画位置を加算する
                    parent.Position += _v;
                    
                }


            }

            // 捕らえた状態
            private void Catch()
            {
                // Starting from 30, after 31 calls time is -1, and the next call switches to Bomb.
                if (time < 0)
                {
                    state = STATE.Bomb;
                }
                else
                    time--;

                //レミリアは死なない
                _hitflag = false;
                // The parent cannot be hit during the catch; Bomb and the cancel in Update turn
                // its hits back on.
                parent.HitFlag = false;
                if (time == 20)
                {
                    Blood b = new Blood(target.Position);
                    MainForm.AddReserved(b);
                }
            }

            // 丸めてレミリアに戻す
            private void Bomb()
            {
                // Runs for one frame: makes the target hittable, applies damage, speed and
                // absorption effects, then starts the return.
                target.HitFlag = true;
                EffectDamage t = new EffectDamage(
                            10, 0, false, _direction, true);
                EffectSpeedFix ef = new EffectSpeedFix(300, 0.3f);
                EffectAbsorption ea = new EffectAbsorption(parent, 0, 15);

                target.SetEffect(t);
                target.SetEffect(ef);
                target.SetEffect(ea);


                MainForm.SetOfSound("lightBomb");

                parent.HitFlag = true;
                returnPoint = 10;
                this.state = STATE.Return;
            }

            private void Return()
            {
                // Moves the parent back, opposite _direction, by 10, 9 … 1 units, 55 in total over
                // 10 frames.
                this._v = this.Poler(this._direction + 180, returnPoint--);

                this.parent.Position += this._v;

                // At the end the parent heals 5 through a negative SetDamage if it has HP, a -5
                // number is shown, and the bite ends.
                if (returnPoint <= 0)
                {
                    // 回復する
                    if (parent.HP != null)
                        parent.HP.SetDamage(-5);

                    // 体力回復を画像で表す
                    GameSystem.AddDamageImage(-5, parent.Position);

                    // 消す
                    this._flag = false;
                }

            }

            // 当たり判定処理 引数 相手座標
            public override void ColledAction(BaseCharactor b)
            {
                // 相手がprayerの場合（親・無敵・TenkoKamameishi以外）
                if (b is Charctor && !b.Equals(parent) && !(b as Charctor).IsUnvFlag && !(b is TenkoKamameishi))
                {
                    // Only another, hittable Charctor that is not a TenkoKamameishi can be caught,
                    // and only while lunging.
                    Charctor target = b as Charctor;

                    // 突進中の時
                    if (this.state == STATE.Move)
                    {
                        // 捕まえる状態に変更

                        this.state = STATE.Catch;

                        // The catch deals a small hit, stores the target, gives 30 of time for
                        // Catch and hides the bite sprite.
                        EffectDamage d = new EffectDamage(
                            1, 45, false, 0);

                        target.SetEffect(d);

                        this.target = target;
                        time = 30;

                        // 描画しない
                        _drawFlag = false;
                    }
                }

                // 通り過ぎ後に親キャラを追いかける
                else if (b is Box)
                {
                    // Against a Box or an Onbashira the step just taken is undone for both the
                    // bite and the parent, so the lunge stops at the obstacle.
                    _position -= _v;
                    parent.Position -= _v;
                }

                // 通り過ぎ後に親キャラを追いかける
                else if (b is UnisonKanakoSuwako.Onbashira)
                {
                    _position -= _v;
                    parent.Position -= _v;
                }
            }

            // 描画処理
            public override void Draw()
            {

                if (_drawFlag)
                {
                    // Draws two afterimages 10 and 5 units behind the bite along its direction;
                    // nothing is drawn at _position itself.
                    for (int i = 2; i > 0; i--)
                    {
                        // 前の前を描画する
                        Vector2 revision = _position + Poler(_direction + 180, 5 * i);

                        MainForm._sprite.Draw2D(
                        t.texture,
                        _rect,
                        new SizeF(imageWitdh * _scale, imageHeight * _scale),
                        new PointF(imageWitdh / 2, imageHeight / 2),
                        theta,
                        new PointF(revision.X, revision.Y),
                        Color.FromArgb(c.Alpha, c.Red, c.Green, c.Blue)
                        );
                    }
                }
            }

            private enum STATE
            {
                Move,
                Catch,
                Bomb,
                Return
            }

        }
    }
}
