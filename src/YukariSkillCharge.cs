/*
 * Defines five skill objects, each driven by an Update override that dispatches on a private STATE
 * enum. YukariSkillCharge shrinks and hides its parent, then steers itself by the parent's
 * direction keys while the parent's position follows it; touching objects removes them or damages
 * bosses and costs stamina. SuikaSkill is a homing shot that sticks to a character and sometimes
 * damages it. SuikaSkillCharge grows around its parent, pulls nearby objects in and sticks those
 * it touches, then can throw them outward. RumiaSkillCharge is a fade-in, hold, fade-out overlay,
 * and TewiSkill is a shot that curves by a random turn rate. Removal is signalled through IsDead
 * or by clearing _flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Microsoft.DirectX;
namespace AltaZa
{
    /// <summary>
    /// Charge skill with three working states: Ready shrinks the parent, Move hides the parent and
    /// drives this object, and End grows the parent back to scale 1 before IsDead turns true.
    /// During Move and End the parent is positioned at this object, and the parent cannot be hit
    /// from the constructor until End finishes.
    /// </summary>
    class YukariSkillCharge : Attack
    {
        private enum STATE
        {
            Ready,           // セットアップ
            Move,            // 移動状態
            End,             // 効果終了状態
            Dead,            // 消滅状態
        }

        private STATE state;                   // STATE型の変数を宣言
        /// <summary>
        /// Texture that each SukimaEffect spawned in ColledAction draws with; it is looked up once
        /// here and shared by all of them.
        /// </summary>
        private MyTexture sukima;
        /// <summary>
        /// Counts Move calls. The first 29 calls fade the object out, and each multiple of 120
        /// starts a blink.
        /// </summary>
        private int moveTime;
        /// <summary>
        /// While true, VisibleFunction runs on each Update call until its 30-call blink cycle ends.
        /// </summary>
        private bool visibleSwitch;
        /// <summary>
        /// Position inside the blink cycle, from 1 to 30; it is reset to 0 when the cycle ends.
        /// </summary>
        private short visibleUpTime;
        /// <summary>
        /// Direction of the alpha step in a blink: +1 for the first 15 calls and -1 for the last
        /// 15.
        /// </summary>
        private short sign;
        /// <summary>
        /// コンストラクタ・初期化を行います
        /// </summary>
        public YukariSkillCharge(string _name, int frameMax, int patternMax, int width, int height, bool _hasAnime, float speed, Charctor p, int _time, float range, float scale)
            : base(_name, frameMax, patternMax, width, height, _hasAnime, speed, p, _time, range, scale)
        {
            antiAttack = false;
            antiGun = false;
            type = TYPE.Special;
            state = STATE.Ready;
            // The parent stays unhittable until End sets HitFlag back to true, which happens just
            // before STATE.Dead.
            parent.HitFlag = false;
            parent.IsAir = true;
            sukima = new MyTexture();
            sukima.name = "meny";
            MainForm.SearchOfTexture(ref sukima, "object");
            // Source rectangle (48,32) sized 48x48 in the object sheet; SukimaEffect uses the same
            // rectangle.
            _rect = new Rectangle(48, 32, 48, 48);
            drawPriorty = 1;
            // Hidden at first; Ready turns drawing on from its first call.
            _drawFlag = false;
            moveTime = 0;
            visibleSwitch = false;
            visibleUpTime = 0;
            sign = 1;
        }

        public override void Update()
        {
            // Reading input before the state switch means the heading also changes during Ready
            // and End, not only in Move.
            CheckKeyState();
            switch (state)
            {
                case STATE.Ready:
                    this.Ready();
                    break;
                case STATE.Move:
                    this.Move();
                    break;
                case STATE.End:
                    this.End();
                    break;
            }
            // The blink runs outside the state switch, so a blink started in Move still completes
            // after the state has changed.
            if (visibleSwitch) VisibleFunction();
            // Alpha is clamped because Move subtracts 8 and VisibleFunction adds or subtracts 17
            // per call, which can overshoot the 0..255 range.
            if (c.Alpha > 255) c.Alpha = 255;
            else if (c.Alpha < 0) c.Alpha = 0;
            // Keeps the position inside a box from 0 to 600 on X and 0 to 400 on Y. Move copies
            // _position into parent.Position, so the parent stays inside the same box.
            if (_position.X < 0)
            {
                _position.X = 0;
            }
            else if (_position.X > 600)
            {
                _position.X = 600;
            }
            if (_position.Y < 0)
            {
                _position.Y = 0;
            }
            else if (_position.Y > 400)
            {
                _position.Y = 400;
            }
        }
        /// <summary>
        /// Turns the held keys into a heading where Up is 0, Right 90, Down 180 and Left 270.
        /// Diagonal pairs are tested first, so holding Left and Up gives 315 rather than 270. With
        /// no key held, _direction keeps its last value and the object keeps moving that way.
        /// </summary>
        private void CheckKeyState()
        {
            GameController gc = parent.Parent.Controller;
            if (gc.IsPush(gc.Left) && gc.IsPush(gc.Up))
            {
                _direction = 315;
            }
            else if (gc.IsPush(gc.Left) && gc.IsPush(gc.Down))
            {
                _direction = 225;
            }
            else if (gc.IsPush(gc.Right) && gc.IsPush(gc.Up))
            {
                _direction = 45;
            }
            else if (gc.IsPush(gc.Right) && gc.IsPush(gc.Down))
            {
                _direction = 135;
            }
            else if (gc.IsPush(gc.Left))
            {
                _direction = 270;
            }
            else if (gc.IsPush(gc.Right))
            {
                _direction = 90;
            }
            else if (gc.IsPush(gc.Up))
            {
                _direction = 0;
            }
            else if (gc.IsPush(gc.Down))
            {
                _direction = 180;
            }
        }
        /// <summary>
        /// Runs for `time` calls, taking 0.02 off the parent's scale each call. For example, time
        /// 30 lowers the scale by 0.6. Hits stay off until the countdown reaches 0.
        /// </summary>
        private void Ready()
        {
            if (time > 0)
            {
                time--;
                parent.Scale -= 0.02f;
                _drawFlag = true;
                _hitflag = false;
            }
            else
            {
                // At the end of the countdown the parent is hidden and this object takes over as
                // the hittable body.
                state = STATE.Move;
                parent.DrawFlag = false;
                _hitflag = true;
            }
        }
        private void Move()
        {
            moveTime++;
            // moveTime 1 to 29 keeps the object drawn while its alpha drops 8 per call. After that
            // it is hidden except while a blink is running.
            if (moveTime < 30)
            {
                _drawFlag = true;
                c.Alpha -= 8;
            }
            else
            {
                _drawFlag = false;
            }
            // On every 120th call, alpha restarts at 0 so the blink fades in from invisible.
            if (moveTime % 120 == 0)
            {
                visibleSwitch = true;
                c.Alpha = 0;
            }
            // The speed is fixed at 2.5 in the heading set by CheckKeyState.
            _v = Poler(_direction, 2.5f);
            _position += _v;
            parent.Position = _position;
            // ColledAction takes 10 stamina for each contact, so enough contacts lead here. The
            // sound plays once and End takes over.
            if (parent.Stamina <= 0)
            {
                //スキマぁぁぁ！！！！（´；ω；｀）
                MainForm.SetOfSound("sukima");
                state = STATE.End;
                // Resets the colour, so End draws at the initialized alpha rather than a faded
                // one.
                c.Initialize();
            }
        }
        /// <summary>
        /// One blink lasts 30 calls. Calls 1 to 15 add 17 each, taking alpha from 0 to 255, and
        /// sign flips on call 15. Calls 16 to 30 subtract 17 each, back to 0. Call 30 clears the
        /// switch, counter and sign and hides the object again.
        /// </summary>
        private void VisibleFunction()
        {
            _drawFlag = true;
            visibleUpTime++;
            c.Alpha += 17 * sign;
            if (visibleUpTime == 15)
            {
                sign = -1;
            }
            else if (visibleUpTime == 30)
            {
                visibleSwitch = false;
                visibleUpTime = 0;
                sign = 1;
                _drawFlag = false;
            }
        }
        /// <summary>
        /// Grows the parent by 0.02 per call, up to just past 1. For example, after a Ready shrink
        /// of 0.6, this takes about 31 calls. It then snaps the scale to 1, makes the parent
        /// hittable again and ends the skill.
        /// </summary>
        private void End()
        {
            _hitflag = false;
            parent.Position = this.Position;
            _drawFlag = true;
            parent.DrawFlag = true;
            if (parent.Scale <= 1)
            {
                parent.Scale += 0.02f;
            }
            else
            {
                parent.Scale = 1f;
                parent.Position = _position;
                parent.HitFlag = true;
                state = STATE.Dead;
            }
        }
        
        /// <summary>
        /// Contacts with the parent are ignored. Every other hit that is accepted costs the parent
        /// 10 stamina.
        /// </summary>
        public override void ColledAction(BaseCharactor b)
        {
            if (b.Equals(parent)) return;
            // とりあえず判定
            if (b is Charctor || b is Attack || b is Box)
            {
                // A boss is not removed. If its IsUnvFlag is false it gets an EffectDamage
                // instead; if it is set, nothing happens and no stamina is spent.
                if (b is AltaZa.Enemy.BaseBoss)
                {
                    AltaZa.Enemy.BaseBoss bs = b as AltaZa.Enemy.BaseBoss;
                    if (!bs.IsUnvFlag)
                    {
                        EffectDamage wingDoublyDamage = new EffectDamage(30f, 1, true, 0);
                        bs.SetEffect(wingDoublyDamage);
                        SukimaEffect eff = new SukimaEffect(Position, 60, sukima);
                        MainForm.AddReserved(eff);
                        MainForm.SetOfSound("sukima");
                        parent.StaminaRegulate(-10);
                    }
                }
                else
                {
                    // A non-boss Charctor, Attack or Box is removed through Death, and a gap
                    // effect is left at this object's position.
                    SukimaEffect eff = new SukimaEffect(Position, 60, sukima);
                    MainForm.AddReserved(eff);
                    MainForm.SetOfSound("sukima");
                    parent.StaminaRegulate(-10);
                    b.Death();
                }
            }
        }
        public override bool IsDead()
        {
            return (state == STATE.Dead);
        }

        /// <summary>
        /// Short-lived visual that stays at full scale for `time` calls, then shrinks by 0.02 per
        /// call. It clears _flag once the scale is 0.1 or less. With the 60 passed from
        /// ColledAction, that is 60 calls of holding plus about 45 calls of shrinking.
        /// </summary>
        class SukimaEffect : BaseCharactor
        {
            private int _time;
            public SukimaEffect(Vector2 pos, int time, MyTexture _t)
            {
                _rect = new Rectangle(48, 32, 48, 48);
                this.imageWitdh = 48;
                imageHeight = 48;
                t = _t; _position = pos;
                _time = time;
                _scale = 1f;
                _flag = true;
                _drawFlag = true;
                this.drawPriorty = 1;
                c.Initialize();
            }
            public override void Update()
            {
                if (_time > 0)
                {
                    _time--;
                }
                else
                {
                    _scale -= 0.02f;
                }
                if (_scale <= 0.1f)
                {
                    _flag = false;
                }
                c.CheckOfFloat();
            }
        }
    }

    /// <summary>
    /// Homing shot with these states: Search picks a target once, Move steers toward it for up to
    /// 120 calls, and Stick rides on a character it has hit. Fall shrinks it away, and Dead ends
    /// it.
    /// </summary>
    class SuikaSkill : Attack
    {
        private enum PATTERN
        {
            Up,
            RightUp,
            Right,
            RightDown,
            Down,
            LeftDown,
            Left,
            LeftUp,
        }
        private enum STATE
        {
            Stay,            // ただの画像出力
            Search,          // 状態変化時
            Move,            // 通常状態
            Fall,
            Dead,            // 消滅状態
            Stick,
        }
        private STATE state;                   // STATE型の変数を宣言


        /// <summary>
        /// Set by Search and replaced by ColledAction on contact. Stick reads it without a null
        /// check, so it must be set before STATE.Stick, which ColledAction does.
        /// </summary>
        private Charctor target;
        private bool isSuper;
        
        public SuikaSkill(float speed, Charctor p, int _time, bool _isSuper)
        {
            t = new MyTexture();
            t.name = "suika";
            MainForm.SearchOfTexture(ref t, "chara");
            effectList = new System.Collections.Generic.List<Effect>();
            myEffectList = new System.Collections.Generic.List<Effect>();
            childList = new System.Collections.Generic.List<Attack>();
            isSuper = _isSuper;
            isOutSideOperation = false;
            animationFrameMax = 4;
            animationPatternMax = 8;
            imageWitdh = 24; imageHeight = 32;
            _rect = new Rectangle(0, 0, imageWitdh, imageHeight);
            _flag = true;
            _drawFlag = true;
            _hitflag = true;
            c.Initialize();
            time = _time;
            parent = p;
            // Each shot gets a random speed between 0.5 and 1.5 times the given speed, so shots
            // fired together spread out.
            _speed = speed * ((float)(randomCore.NextDouble() + 0.5));
            state = STATE.Search;
            _hitRange = 12;
            drawPriorty = 3;
            _position = parent.Position;
            // The super version is drawn at full size and the normal one at 0.7.
            _scale = isSuper ? 1.0f : 0.7f;
            frameCount = 0;
            _direction = parent.Direction;
            // The speed effect is stored in effectList, and ColledAction passes it on to whatever
            // the shot sticks to.
            EffectSpeedFix f = new EffectSpeedFix(time, isSuper ? 0.3f : 0.15f);
            effectList.Add(f);
            antiAttack = true;
            antiGun = true;
            type = TYPE.None;
        }

        public override void Update()
        {
            switch (state)
            {
                case STATE.Search:
                    this.Search();
                    break;
                case STATE.Move:
                    this.Move();
                    break;
                case STATE.Stay:
                    break;
                case STATE.Fall:
                    this.Fall();
                    break;
                case STATE.Dead:
                    break;
                case STATE.Stick:
                    this.Stick();
                    break;
            }
            this.c.CheckOfFloat();
        }

        /// <summary>
        /// Runs once and moves to STATE.Move whatever it finds. Among the living Charctors not
        /// owned by the parent, it keeps the one with the greatest distance, because dist starts at
        /// 0 and is replaced whenever a larger distance appears. With no candidate, target stays
        /// null.
        /// </summary>
        private void Search()
        {
            float dist = 0;
            float n = 0;
            foreach (Charctor e in MainForm.actors.Where(a => (a is Charctor)))
            {
                if (!CheckParent(e))
                {
                    if (!e.IsDead())
                    {
                        n = MyMath.Hypotenuse(_position, e.Position); if (dist < n)
                        {
                            dist = n; target = e;
                        }
                    }
                }
            }
            state = STATE.Move;
        }

        private void Move()
        {
            // Only one wrap is done per call. That is enough because Move changes the heading by 4
            // degrees at a time.
            if (_direction < 0)
            {
                _direction += 360;
            }
            else if (_direction > 360)
            {
                _direction -= 360;
            }
            // Splits the circle into eight 45-degree sectors that pick the sprite row. For
            // example, 100 is above 68, so Right is chosen. The values 22 and 23 match no branch,
            // so the previous pattern stays.
            if (_direction > 338 || _direction <22)
            {
                animationPattern = (short)PATTERN.Up;
            }
            else if (_direction > 293)
            {
                animationPattern = (short)PATTERN.LeftUp;
            }
            else if (_direction > 248)
            {
                animationPattern = (short)PATTERN.Left;
            }
            else if (_direction > 203)
            {
                animationPattern = (short)PATTERN.LeftDown;
            }
            else if (_direction > 158)
            {
                animationPattern = (short)PATTERN.Down;
            }
            else if (_direction > 113)
            {
                animationPattern = (short)PATTERN.RightDown;
            }
            else if (_direction > 68)
            {
                animationPattern = (short)PATTERN.Right;
            }
            else if (_direction > 23)
            {
                animationPattern = (short)PATTERN.RightUp;
            }
            // The frame advances every 5 calls and wraps at animationFrameMax (4), so the cycle
            // lasts 20 calls.
            frameCount++;
            if (frameCount % 5 == 0)
            {
                animationFrame++;
                if (!(animationFrame < animationFrameMax)) animationFrame = 0;
            }
            // Picks the sprite cell by column = frame and row = pattern. For example, frame 2 with
            // Right (2) gives X 48 and Y 64 for 24x32 cells.
            _rect.X = animationFrame * _rect.Width;
            _rect.Y = animationPattern * _rect.Height;
            if (target != null && !target.IsDead())
            {
                Vector2 v2 = new Vector2(target.PositionX - this._position.X, target.PositionY - this._position.Y);
                // The sign of the 2D cross product between the current heading and the vector to
                // the target tells which side the target is on. The heading turns 4 degrees toward
                // that side each call.
                if (Vector2.Ccw(Poler(_direction, 1.0f),v2)>0)
                {
                    _direction+=4;
                }
                else
                {
                    _direction-=4;
                }
            }
            else
            {
                // Without a living target the shot flies straight ahead at a fixed speed of 5.
                _speed = 5f;
            }
            _v = Poler(_direction, _speed);
            _position += _v;
            // frameCount also drives the animation; after 120 Move calls the shot removes itself
            // through Death.
            if (frameCount> 120)
            {
                Death();
            }
        }

        public void SetOfFall()
        {
            // The guard makes the fall sound play only once, however often this is called.
            if (state == STATE.Fall) return;
            MainForm.SetOfSound("fall");
            state = STATE.Fall;
        }
        private void Fall()
        {
            // Shrinks by 0.02 per call. From 0.7 this takes about 33 calls before STATE.Dead.
            if (_scale > 0.05f) _scale -= 0.02f;
            else
            {
                state = STATE.Dead;
            }
        }
        /// <summary>
        /// Rides on the target until `time` runs out or the target falls or dies. Hits stay off so
        /// the shot does not collide again.
        /// </summary>
        private void Stick()
        {
            _hitflag = false;
            if (time > 0) time--;
            else
            {
                state = STATE.Dead;
            }
            // Keeps the shot offset from the target by twice its last velocity, against the
            // direction it was travelling when it struck.
            _position = target.Position - (_v * 2f);
            // Each call has a 1 in 300 chance of dealing damage: 10 for super, 3 otherwise. The
            // parent is credited through HitParent.
            if (randomCore.Next(0, 300) == 1)
            {
                EffectDamage damage = new EffectDamage((isSuper ? 10 : 3), 10, false, _direction);
                target.HitParent = parent;
                target.SetEffect(damage);
            }
            if (target.IsFall || target.IsDead())
            {
                state = STATE.Dead;
            }
        }
        public override bool IsDead()
        {
            return (state == STATE.Dead);
        }
        /// <summary>
        /// Besides setting STATE.Dead, this leaves a DeadEffect sized at 0.8 of the shot's current
        /// scale.
        /// </summary>
        public override void Death()
        {
            MainForm.SetOfSound("chibidead");
            DeadEffect de = new DeadEffect(_position, false);
            de.Scale = _scale * 0.8f;
            MainForm.AddReserved(de);
            state = STATE.Dead;
        }
        public override void ColledAction(BaseCharactor b)
        {
            // Hitting a Charctor not owned by the parent passes every stored effect to it and
            // switches to Stick.
            if (b is Charctor)
            {
              
                Charctor c = b as Charctor;
                if (!CheckParent(c))
                {
                    foreach (var item in effectList)
                    {
                        c.SetEffect(item);
                    }
                    target = b as Charctor;
                    state = STATE.Stick;
                    GameSystem.AddBlastEffect(_position);
                }
            }
            else if (b is Box)
            {
                // A Box stops the shot with a blast.
                GameSystem.AddBlastEffect(_position);
                this.Death();
                state = STATE.Dead;
            }
            else if (b is Attack)
            {
                // Another owner's attack receives this shot's effects only when CheckIsDestraction
                // accepts its type.
                Attack ac = b as Attack;
                if (!CheckParent(ac.Parent))
                {
                    if (CheckIsDestraction((Attack.TYPE)ac.Type))
                    {
                        ac.SetEffect(this.effectList);
                    }
                }
            }
        }
    }


    /// <summary>
    /// スイカのチャージ
    /// </summary>
    class SuikaSkillCharge : BaseCharactor 
    {
        /// <summary>
        /// The skill fills out in Ready, pulls and catches objects in Attract, and shrinks away in
        /// End. Release throws caught objects outward. Stay and Dead clear _flag.
        /// </summary>
        enum STATE
        {
            Stay,            // ただの画像出力
            Ready,
            Attract,
            Release,
            Dead,            // 消滅状態
            End
        }
        private STATE state;                   // STATE型の変数を宣言
        /// <summary>
        /// Objects currently stuck to this skill. attractTime is filled alongside it, one entry per
        /// ColledAction add, and counts the checks made on each entry.
        /// </summary>
        private List<BaseCharactor> attractList;
        private List<int> attractTime;
        Charctor _parent;
        bool isSuper;
        int _time;
        /// <summary>
        /// True while at least one caught object is still held.
        /// </summary>
        public bool IsAttractObject { get { return (attractList.Count > 0); } }
        public bool IsStay { get { return (state == STATE.Stay); } }
        public bool IsAttract { get { return (state == STATE.Attract); } }
        public SuikaSkillCharge(int time,Charctor parent,bool _isSuper)
        {
            isSuper = _isSuper;
            t = new MyTexture();
            t.name = "meny";
            MainForm.SearchOfTexture(ref t, "object");
            imageWitdh = 32; imageHeight = 32;
            _rect = new Rectangle(416, 0, imageWitdh, imageHeight);
            _parent = parent;
            // The position is copied from the parent here and again on each Update, so the skill
            // always sits on the parent.
            _position = _parent.Position;
            _direction = 0;
            _flag = true;
            _drawFlag = true;
            _hitflag = false;
            c.Initialize();
            state = STATE.Ready;
            _time = time;
            _hitRange = 14;
            // Starts almost invisible; Ready grows it, and hits stay off until it is full size.
            _scale = .01f;
            attractList = new List<BaseCharactor>();
            attractTime = new List<int>();
            drawPriorty = 1;
        }
        public override void Update()
        {
            _position = _parent.Position;
            // If the parent falls or is in hit stop during any state, the skill drops to Stay,
            // which clears _flag.
            if (_parent.IsFall ||_parent.IsHitStop)
            {
                state = STATE.Stay;
            }
            switch (state)
            {
                case STATE.Stay:
                    this.Stay();
                    break;
                case STATE.Ready:
                    this.Ready();
                    break;
                case STATE.Attract:
                    this.Attract();
                    break;
                case STATE.Release:
                    this.Release();
                    break;
                case STATE.End:
                    this.End();
                    break;
                case STATE.Dead:
                    this.Dead();
                    break;
            }
            this.c.CheckOfFloat();
        }
        private void Ready()
        {
            // Grows by 0.05 per call up to 2, or 4 for super, which takes about 40 or 80 calls. It
            // then snaps to the exact size, enables hits and starts attracting.
            if (_scale < (isSuper ? 4 : 2))
            {
                _scale += 0.05f;
            }
            else
            {
                _scale = isSuper ? 4 : 2;
                state = STATE.Attract;
                _hitflag = true;
                MainForm.SetOfSound("suikacharge");
            }
        }
        private void Dead()
        {
            _flag = false;            
        }
        private void Stay()
        {
            // スイカ引き寄せに関する処理
            _flag = false;
            CheckOfAttractList();
        }
        private void CheckOfAttractList()
        {
            bool flag = false;
            // Walks backward so removing an entry does not shift the entries still to be visited.
            for (int i = attractList.Count - 1; 0 <= i; i--)
            {
                // Entries whose Flag has been cleared are dropped first.
                if (!attractList[i].Flag)
                {
                    attractList.Remove(attractList[i]);
                }
                else
                {
                    flag = false;
                    // A caught Charctor stays in the list only while it still carries an
                    // EffectStick.
                    if (attractList[i] is Charctor)
                    {
                        foreach (var item in (attractList[i] as Charctor).Effect)
                        {
                            if (item is EffectStick)
                            {
                                flag = true;
                                break;
                            }
                        }
                        if (!flag)
                        {
                            attractList.Remove(attractList[i]);
                        }
                    }
                    else if (attractList[i] is Attack)
                    {
                        // An Attack is checked from its second pass onward and dropped once it is
                        // no longer IsOutSideOperation.
                        if (attractTime[i] >= 1)
                        {
                            //スイカの玉はメニューによって変形する為、検査機関を設けかつ特別チェックにして無限の伸びを防ぐ。
                            if (!(attractList[i].IsOutSideOperation))
                            {
                                attractList.Remove(attractList[i]);
                            }
                        }
                    }
                    attractTime[i]++;
                }
            }
        }
        /// <summary>
        /// Throws every held object outward from the parent. Charctors lose their EffectStick and
        /// take 50 damage (30 normally), directed by the angle from the parent to them. Attacks are
        /// handed to the parent and launched outward at speed 15 (9 normally). Each entry is
        /// removed and the state becomes Dead. With an empty list the state is left unchanged.
        /// </summary>
        private void Release()
        {
            MainForm.SetOfSound("shot3");
            for (int i = attractList.Count - 1; 0 <= i; i--)
            {
                attractList[i].HitFlag = true;
                if (attractList[i] is Charctor)
                {
                    foreach (var item in (attractList[i] as Charctor).Effect)
                    {
                        if (item is EffectStick)
                        {
                            (item as EffectStick).SetDelete();
                            break;
                        }
                    }
                    Charctor c = attractList[i] as Charctor;
                    c.IsOutSideOperation = false;
                    // The damage direction is the polar angle from the parent to the caught
                    // character.
                    EffectDamage damage = new EffectDamage((isSuper ? 50 : 30), 1, true, (int)MyMath.PolarTheta(_parent.Position,c.Position));
                    damage.SetParent(c);
                    c.SetEffect(damage);
                    c.HitParent = _parent;
                }
                else if (attractList[i] is Attack)
                {
                    Attack attack = attractList[i] as Attack;
                    foreach (var item in (attractList[i] as Attack).MyEffect)
                    {
                        if (item is EffectStick)
                        {
                            (item as EffectStick).SetDelete();
                            break;
                        }
                    }
                    int dir = (int)MyMath.PolarTheta(_parent.Position, attack.Position);
                    // Ownership moves to the parent, so the thrown attack now counts as the
                    // parent's own.
                    attack.Parent = _parent;
                    attack.HitFlag = true;
                    attack.Speed = (isSuper ? 15 : 9);
                    attack.Direction = (short)(dir
                        );
                    attack.V = Poler(dir, attack.Speed);
                    // Only the first effect is redirected, and only when it is an EffectDamage.
                    if (attack.Effect.Count > 0)
                    {
                        if (attack.Effect[0] is EffectDamage) ((attack.Effect[0] as EffectDamage)).Direction = dir;
                    }
                }
                attractList.Remove(attractList[i]);
                state = STATE.Dead;
            }
        }

        /// <summary>
        /// Public entry point that throws immediately, whatever the current state.
        /// </summary>
        public void SetOfRelease()
        {
            Release();
        }

        private void Attract()
        {
            // スイカでの引き寄せの処理
            if (_parent.IsHitStop || _parent.IsOutSideOperation||_parent.IsFall)
            {
                _parent.IsUnvFlag = false;
                Dead();
                return;
            }
            // The parent is kept invulnerable on each call while attracting; End or an
            // interruption clears it.
            _parent.IsUnvFlag = true;
            CheckOfAttractList();
            // Counts down `_time`, then moves to End with a sound. The pull below still runs on
            // the call where the switch happens.
            if (_time > 0) _time--;
            else
            {
                state = STATE.End;
                MainForm.SetOfSound("warp01");
            }
            // Iterates over a copy of the actor list, so moving actors here does not disturb the
            // shared list.
            List<BaseCharactor> cList = new List<BaseCharactor>(MainForm.actors);
            int n = cList.Count;
            for (int i = 0; i < n; i++)
            {
                if (cList[i].Equals(_parent)) continue;
                if (!(cList[i].HitFlag)) continue;
                if (cList[i] is Attack || cList[i] is Item || (cList[i] is Charctor && (!_parent.Friend.Contains(cList[i] as Charctor))))
                {
                    // These types, and bosses, are never pulled.
                    if (cList[i] is AyaSkillCharge || cList[i] is YukariSkill || cList[i] is YukariSkillCharge || cList[i] is MeltDown || cList[i] is UnisonKanakoSuwako.Onbashira || cList[i] is StrawDoll || cList[i] is Meteo || cList[i] is AltaZa.Enemy.BaseBoss)
                    {
                        continue;
                    }
                    // Moves each other actor by 2 units (8 when super), against the angle from
                    // this skill to it, so it is drawn toward the centre.
                    cList[i].Position -= Poler((int)MyMath.PolarTheta(_position, cList[i].Position), (isSuper ? 8 : 2));
                }
            }
        }

        /// <summary>
        /// Shrinks by 0.05 per call. Once at 0.01 or below, it removes invulnerability, clears
        /// _flag and gives the parent an EffectDamage built with all-zero values.
        /// </summary>
        private void End()
        {
            _hitflag = false;
            if (_scale > 0.01f) _scale -= 0.05f;
            else
            {
                _parent.IsUnvFlag = false;
                this._flag = false; state = STATE.Stay;
                EffectDamage e = new EffectDamage(0, 0, false, 0);
                _parent.SetEffect(e);
            }
        }

        public override void ColledAction(BaseCharactor b)
        {
            // スイカでの当たり判定処理
            if (b.Equals(_parent) || attractList.Contains(b) || b is StrawDoll || b is Pendant) return;
            List<Effect> _effectList = new List<Effect>();
            if (b is Attack)
            {
                Attack attack = b as Attack;
                // A caught attack is stuck for 30 with a pull vector whose length is random, from
                // 5 to 24 (Next's upper bound is exclusive).
                EffectStick eStick = new EffectStick(30, _parent, Poler((int)MyMath.PolarTheta(_position, b.Position), randomCore.Next(5, 25)));
                _effectList.Add(eStick);
                attack.SetEffect(_effectList);
                attractList.Add(attack);
                attractTime.Add(0);
                MainForm.SetOfSound("nife2");
            }
            else if (b is Charctor && !(b is AltaZa.Enemy.BaseBoss))
            {
                Charctor c = b as Charctor;
                // A character is caught only if it is free: not dead, falling, invulnerable, in
                // hit stop, damaged, or carrying an EffectDamage. It is then stuck for 60 (40
                // normally).
                if (c.IsDead() || c.IsFall || c.IsUnvFlag || c.IsHitStop || c.IsDamaged) return;
                foreach (var item in c.Effect)
                {
                    if(item is EffectDamage)
                    {
                        return;
                    }
                }
                EffectStick eStick = new EffectStick(isSuper ? 60 : 40, _parent, Poler((int)MyMath.PolarTheta(_position, b.Position), 15f));
                c.SetEffect(eStick);
                attractList.Add(c);
                attractTime.Add(0);
                MainForm.SetOfSound("nife2");
            }
        }
    }

    /// <summary>
    /// Overlay that fades in by 4 alpha per call until it reaches 255, holds for `time` calls, then
    /// fades out by 6 per call and clears both _flag and _drawFlag.
    /// </summary>
    class RumiaSkillCharge : BaseCharactor
    {
        private enum STATE
        {
            Ready,           // セットアップ状態
            Play,
            End,
            Dead,            // 消滅状態
        }
        private STATE state;                   // STATE型の変数を宣言
        
        /// <summary>
        /// Countdown for the Play hold, taken from the constructor's _time.
        /// </summary>
        private int time;
        public RumiaSkillCharge(Vector2 pos,int _time)
        {
            _position = pos;
            t = new MyTexture();
            t.name = "meny";
            imageWitdh = 32; imageHeight = 32;
            _rect = new Rectangle(416, 0, imageWitdh, imageHeight);
            c.Initialize();
            state = STATE.Ready;
            c.Alpha = 0;
            _flag = true;
            _drawFlag = true;
            time = _time;
            // The lookup uses the name set above, so t.name must be assigned first.
            MainForm.SearchOfTexture(ref t, "object");
            drawPriorty = 6;
            _scale = 4;
        }
        public override void Update()
        {
            switch (state)
            {
                case STATE.Ready:
                    this.Ready();
                    break;
                case STATE.Play:
                    this.Play();
                    break;
                case STATE.End:
                    this.End();
                    break;
            }
            this.c.CheckOfFloat();
        }
        /// <summary>
        /// Starting from 0 alpha, 4 per call reaches 256 after 64 calls; the next call moves to
        /// Play.
        /// </summary>
        private void Ready()
        {
            if (c.Alpha < 255)
            {
                c.Alpha+=4;
            }
            else
            {
                state = STATE.Play;
            }
        }
        private void Play()
        {
            if (time > 0)
            {
                time--;
            }
            else
            {
                state = STATE.End;
            }
        }
        /// <summary>
        /// Once alpha is at or below 0 the overlay is hidden and released. The state stays End, so
        /// later calls only repeat that branch.
        /// </summary>
        private void End()
        {
            if (c.Alpha > 0)
            {
                c.Alpha-=6;
            }
            else
            {
                this._flag = false;this._drawFlag = false;
            }
        }
    }

    /// <summary>
    /// Gun-type shot that turns by a random rate each call until its accumulated turn reaches 180
    /// degrees, then flies straight.
    /// </summary>
    class TewiSkill : Attack
    {       
        private enum STATE
        {
            Stay,            // ただの画像出力
            Move,            // 通常状態
            Dead,            // 消滅状態
        }
        private STATE state;
        private const int RotateMax = 180;
        private int rotate;
        /// <summary>
        /// Random turn per call, from -10 to 9 degrees. At 0 the shot never curves.
        /// </summary>
        private int rotateSpeed;

        public TewiSkill(string _name, int frameMax, int patternMax, int width, int height, bool _hasAnime, float speed, Charctor p, int _time, float range, float scale) 
            : base(_name, frameMax, patternMax, width, height, _hasAnime, speed, p, _time, range, scale)
        {
            _rect = new Rectangle(128, 158, width, height);
            type = TYPE.Gun;
            antiAttack = false;
            antiGun = false;
            state = STATE.Move;
            rotate = 0;
            rotateSpeed = randomCore.Next(-10, 10);
        }

        public override void Update()
        {
            // While disappearFlag is set only Disappear runs; the shot becomes dead when Disappear
            // reports it has finished.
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
                // While moved from outside, effects still play but the shot neither moves nor
                // turns.
                if (isOutSideOperation) return;
                switch (state)
                {
                    case STATE.Move:
                        this.Move();
                        break;
                }
                // theta is kept in radians matching the current heading.
                this.theta = MyMath.Rad(_direction);
                this.c.CheckOfFloat();
            }
        }
        private void Move()
        {
            _v = Poler(_direction, _speed);
            _position += _v;
            rotate += rotateSpeed;
            // The check is made after adding the step. For example, with rotateSpeed 7, turning
            // continues while rotate is 7 to 175, which is 25 calls and 175 degrees in total.
            if (MyMath.Abs(rotate) < RotateMax)
            {
                _direction += (short)rotateSpeed;
            }
        }
        public override bool IsDead()
        {
            return (state ==STATE.Dead);
        }
        public override void Death()
        {
            base.Death();
            // A shot already disappearing is left to finish in Update instead of being marked dead
            // here.
            if (!disappearFlag)
            {
                state = STATE.Dead;
            }
        }
        public override void ColledAction(BaseCharactor b)
        {
            // Before base handling, the first effect is updated to the current heading, so the
            // damage carries the shot's latest direction of travel.
            if (this.effectList[0] is EffectDamage)
            {                
                (effectList[0] as EffectDamage).Direction = this._direction;
            }
            base.ColledAction(b);
        }
    }
}
