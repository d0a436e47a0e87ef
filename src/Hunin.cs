/*
 * Implements several skill attacks as per-frame state machines: each object's Update dispatches on
 * a private STATE enum, ColledAction reacts to whatever was touched, and IsDead reports only the
 * Dead state. Most classes share one Death pattern: base.Death runs first, and state becomes Dead
 * at once only when disappearFlag is not set; otherwise the disappear branch of Update sets Dead
 * once Disappear returns true. New bullets, bombs and helpers are handed to MainForm.AddReserved
 * rather than kept inside the spawning object. RanSkillCharge drives a set of RanSkill turrets and
 * kills them on its own death, and SuwakoSkillCharge reads the owner's controller before spawning
 * its nested RedFrog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace AltaZa
{
    /// <summary>
    /// 風縛『封縛陣』
    /// </summary>
    class FlanSkill : Attack
    {
        /// <summary>
        /// Only Move has behaviour in Update; Stay and Dead leave the shot where it is, and Dead is
        /// the state IsDead reports.
        /// </summary>
        private enum STATE
        {
            Stay,
            Move,
            Dead,
        }

        /// <summary>
        /// 状態変数
        /// </summary>
        STATE state;

        /// <summary>
        /// Starts in Move with one EffectBomb in effectList for whatever it hits; antiAttack and
        /// antiGun are set true alongside type None.
        /// </summary>
        public FlanSkill(string _name, int frameMax, int patternMax, int width,
            int height, bool _hasAnime ,float speed, Charctor p, int _time, float range,float scale)
            : base(_name, frameMax, patternMax, width, height, _hasAnime, speed, p, _time, range,scale)
        {
            type = Attack.TYPE.None;
            antiAttack = true;
            antiGun = true;

            _rect = new Rectangle(274, 128, imageWitdh, imageHeight);
            state = STATE.Move;

            EffectBomb e = new EffectBomb();
            effectList.Add(e);
            drawPriorty = 3;
        }

        /// <summary>
        /// Re-arms the shot for another throw by resetting colour state, flags, position and
        /// velocity. The velocity comes from Poler(dir, _speed), so _speed must already hold the
        /// value given to the constructor.
        /// </summary>
        public void Init(Microsoft.DirectX.Vector2 pos, short dir, Charctor _parent)
        {
            parent = _parent;

            c.Initialize();
            _position = pos;
            _direction = dir;
            _v = Poler(_direction, _speed);
            _hitflag = true;
            _drawFlag = true;
            disappearFlag = false;
            isOutSideOperation = false;
            // Both lists are cleared before a fresh EffectBomb is added, so effectList holds
            // exactly one effect after Init and nothing from an earlier throw is reapplied.
            effectList.Clear();
            myEffectList.Clear();
            state = STATE.Move;
            EffectBomb e = new EffectBomb();
            effectList.Add(e);

        }

        /// <summary>
        /// While a disappear animation runs, effects and movement are both skipped, and the shot
        /// turns Dead only on the frame Disappear reports done.
        /// </summary>
        public override void Update()
        {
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

                // When moved from outside, the state step and c.CheckOfFloat are both skipped, but
                // effects still play above.
                if (isOutSideOperation) return;
                switch (state)
                {
                    case STATE.Stay:
                        break;
                    case STATE.Move:
                        Move();
                        break;
                    case STATE.Dead:
                        break;
                }

                c.CheckOfFloat();
            }
        }

        private void Move()
        {
            // Straight-line travel: _v is fixed at Init, so each frame adds the same step.
            _position += _v;
        }
        private void Dead()
        {
            _flag = false;
            _drawFlag = false;
            _hitflag = false;
            disappearFlag = false;
        }
        public override void Death()
        {

            // base.Death runs first so disappearFlag reflects its outcome; if the flag is set
            // afterwards, state stays Move until the disappear branch of Update marks it Dead.
            base.Death();
            if (!disappearFlag)
            {
                state = STATE.Dead;
            }
        }

        public override bool IsDead()
        {
            if (state == STATE.Dead)
                return true;
            else
                return false;
        }

        public override void ColledAction(BaseCharactor b)
        {
            if (b is Charctor)
            {
                Charctor c = b as Charctor;
                if (!CheckParent(c))
                {
                    // An invulnerable character gets no EffectBomb, but the blast effect,
                    // HitParent and Death below still happen, so the shot is spent either way.
                    if (!c.IsUnvFlag)
                    {

                        foreach (Effect e in effectList)
                        {
                            c.SetEffect(e);
                        }

                    }
                    GameSystem.AddBlastEffect(_position);
                    // HitParent records this shot's owner on the character that was struck.
                    c.HitParent = parent;
                    Death();
                }
            }
            else if (b is Box || b is Item)
            {
                // A Box or Item does not receive effectList; a FlanBomb with 25 is spawned at the
                // object's position instead, and both the object and this shot die.
                FlanBomb bomb = new FlanBomb(b.Position, 25);
                MainForm.AddReserved(bomb);
                b.Death();
                Death();
                MainForm.SetOfSound("lightbomb");
            }
            else if (b is Attack)
            {
                Attack a = b as Attack;
                // Attacks from the same owner are ignored. For others, effectList is handed over
                // only when CheckIsDestraction accepts the other attack's type; this shot is not
                // killed in this branch.
                if (!object.Equals(parent, a.Parent))
                {
                    //相手の攻撃が相殺するタイプだったら
                    if (CheckIsDestraction((TYPE)a.Type))
                    {
                        a.SetEffect(effectList);
                    }
                }
            }

        }

    }

    /// <summary>
    /// Dash that drags its owner: this object and parent move together, and a character touched
    /// during the dash is caught and later bombed. The parent's HitFlag is kept false while dashing
    /// or holding.
    /// </summary>
    class FlanSkillCharge : BaseCharactor
    {

        /// <summary>
        /// Flow is Move, then Catch on touching a character, then Bomb; Move can also end by itself
        /// when time runs out.
        /// </summary>
        private enum STATE
        {
            Move,
            Catch,
            Bomb,

        }

        /// <summary>
        /// time is the countdown for both Move and Catch; Init sets it to 30 and a catch sets it to
        /// 30 again.
        /// </summary>
        STATE state;
        int time;
        Charctor parent;
        /// <summary>
        /// target stays null until ColledAction catches a character; Bomb reads its Position, so
        /// Bomb is reached only through Catch.
        /// </summary>
        Charctor target;

        public FlanSkillCharge(Charctor p)
        {
            parent = p;
            _hitflag = true;
            _hitRange = 8;

        }

        /// <summary>
        /// Must run before each use: it copies the parent's position and facing, so the dash starts
        /// where the parent stands. The parent's HitFlag is cleared here, and each exit path in
        /// Update, Move and Bomb sets it back to true.
        /// </summary>
        public void Init()
        {
            state = STATE.Move;
            // Speed 2.5 per frame along the parent's current direction.
            _v = Poler(parent.Direction, 2.5f);
            time = 30;
            target = null;
            _position = parent.Position;
            _flag = true;
            _hitflag = true;
            parent.HitFlag = false;
        }
        public override void Update()
        {
            switch (state)
            {
                case STATE.Move:
                    Move();
                    break;
                case STATE.Catch:
                    Catch();
                    break;
                case STATE.Bomb:
                    Bomb();
                    break;
            }
            // After the state step, a hit stop, fall or outside control of the parent cancels the
            // skill and makes the parent hittable again, even in the middle of a catch.
            if (parent.IsHitStop || parent.IsFall || parent.IsOutSideOperation)
            {
                _flag = false;
                parent.HitFlag = true;
            }
        }

        /// <summary>
        /// The step is applied even on the frame time runs out. From 30, frames 1 to 31 count down
        /// to -1 and frame 32 clears _flag, so an unhindered dash covers 32 × 2.5 = 80 units.
        /// </summary>
        private void Move()
        {
            if (time < 0)
            {
                _flag = false;
                parent.HitFlag = true;
            }
            else
            {
                time--;
            }

            _position += _v;
            // Moving the parent by the same _v keeps the two aligned, and obstacle handling in
            // ColledAction subtracts the same amount from both.
            parent.Position += _v;
        }

        /// <summary>
        /// Holds for the 30 frames set on catch, then switches to Bomb; during the hold this object
        /// stops hitting anything and the parent stays unhittable.
        /// </summary>
        private void Catch()
        {
            if (time < 0)
            {
                state = STATE.Bomb;

            }
            else
            {
                time--;
            }

            _hitflag = false;
            parent.HitFlag = false;
        }
        private void Bomb()
        {
            // A unit-length vector at a random angle from 0 to 359 degrees, so the FlanBomb of
            // size 60 lands one unit off the target's position.
            Microsoft.DirectX.Vector2 poler = Poler(randomCore.Next(0, 360), 1);
            FlanBomb bomb = new FlanBomb(target.Position + poler, 60);
            MainForm.AddReserved(bomb);
            // Both the caught character and the parent are made hittable again when the bomb goes
            // off.
            target.HitFlag = true;
            MainForm.SetOfSound("heavybomb");
            parent.HitFlag = true;
            // Only when parent is a Flan are FlanChargeSkillSuccess called and _flag cleared here.
            if (parent is Flan)
            {
                (parent as Flan).FlanChargeSkillSuccess();
                _flag = false;
            }
        }

        public override void ColledAction(BaseCharactor b)
        {
            // The parent and invulnerable characters fall through to the later branches and are
            // never caught.
            if (b is Charctor && !b.Equals(parent) && !(b as Charctor).IsUnvFlag)
            {
                Charctor c = b as Charctor;
                // Only a contact during Move counts, so in Catch or Bomb another character cannot
                // overwrite target or time.
                switch (state)
                {
                    case STATE.Move:
                        state = STATE.Catch;
                        // The caught character receives EffectDamage(1, 45, false, 0).
                        EffectDamage e = new EffectDamage(1, 45, false, 0);
                        c.SetEffect(e);
                        target = c;
                        time = 30;

                        break;
                }
            }
            else if (b is Box)
            {
                // Subtracts the _v that Move added this frame, halting both objects at the Box;
                // time keeps running meanwhile.
                _position -= _v;
                parent.Position -= _v;
            }
            else if (b is UnisonKanakoSuwako.Onbashira)
            {
                _position -= _v;
                parent.Position -= _v;
            }
            else if (b is Attack)
            {
                // Attacks of the three classes in CheckType are skipped, as are Gun and Special
                // types; any other attack makes the parent hittable again while the dash itself
                // carries on.
                if (!CheckType(b))
                {
                    if ((b as Attack).Type != (int)Attack.TYPE.Gun &&
                        (b as Attack).Type != (int)Attack.TYPE.Special)
                    {
                        parent.HitFlag = true;
                    }



                }
            }

        }

        /// <summary>
        /// True only for Kanameishi, YugiSkill and YukaSkill, the attacks that leave the parent's
        /// HitFlag untouched.
        /// </summary>
        private bool CheckType(BaseCharactor b)
        {
            if (b is Kanameishi || b is YugiSkill || b is YukaSkill) return true;
            else return false;
        }
    }

    /// <summary>
    /// 蝶符『天狗の投げ矢』
    /// </summary>
    class RanSkill : Attack
    {
        /// <summary>
        /// Ready fades the turret in, Stay searches for a target, Shot fires at it, and Dead ends
        /// it.
        /// </summary>
        private enum STATE
        {
            Stay,
            Shot,
            Dead,
            Ready,
        }

        STATE state;
        /// <summary>
        ///     連射間隔
        /// </summary>
        int shotInterval;
        /// <summary>
        ///     弾数
        /// </summary>
        int bulletNumber;

        /// <summary>
        ///     攻撃対象
        /// </summary>
        Charctor target;

        /// <summary>
        /// Holds the bullets fired; its length of 15 is also the shot limit, since bulletNumber
        /// indexes it and is never reset.
        /// </summary>
        NormalBullet[] bullet = new NormalBullet[15];

        bool isChargeSkill;
        /// <summary>
        /// When true, Update stops right after the theta step, so the turret neither fades, aims,
        /// shoots nor counts down time.
        /// </summary>
        public bool IsChargeSkill
        {
            get { return isChargeSkill; }
            set { isChargeSkill = value; }
        }

        /// <summary>
        /// Starts invisible (alpha 0), unhittable and in Ready, with shotInterval 5 so the first
        /// bullet comes a few frames after a target is found.
        /// </summary>
        public RanSkill(string _name, int frameMax, int patternMax, int width,
            int height, bool _hasAnime, float speed, Charctor p, int _time, float range, float scale)
            : base(_name, frameMax, patternMax, width, height, _hasAnime, speed, p, _time, range, scale)
        {
            _rect = new Rectangle(0, 0, imageWitdh, imageHeight);
            type = Attack.TYPE.None;
            _hitflag = false;
            state = STATE.Ready;
            shotInterval = 5;
            bulletNumber = 0;
            //残像効果終了
            c.Alpha = 0;
        }

        public override void Update()
        {
            // Rotation advances every frame, before the IsChargeSkill check.
            theta += 0.01f;

            if (isChargeSkill) return;

            switch (state)
            {

                case STATE.Ready:
                    Ready();
                    break;
                case STATE.Stay:
                    Stay();
                    break;
                case STATE.Shot:
                    Shot();
                    break;
                case STATE.Dead:
                    break;
            }

            // time is counted down in every state, so the turret reaches Dead when its lifetime
            // ends, even mid-burst or while still fading in.
            if (time < 0)
            {
                state = STATE.Dead;
            }
            else
            {
                time--;
            }

            c.CheckOfFloat();

        }

        /// <summary>
        /// Alpha rises by 4 per frame from 0 and first exceeds 255 after 64 frames (4 × 64 = 256);
        /// the turret then starts searching.
        /// </summary>
        private void Ready()
        {
            c.Alpha += 4;
            if (c.Alpha > 255)
            {
                state = STATE.Stay;
            }
        }

        /// <summary>
        /// Picks the nearest character that is not dead, not the owner and reported in range by
        /// HasCollied, using straight-line distance from MyMath.Hypotenuse. If any candidate was
        /// accepted, len has dropped below 1000 and the turret switches to Shot with target holding
        /// the closest one.
        /// </summary>
        private void Stay()
        {
            // Once all 15 bullets are fired, the search is skipped and the turret idles here until
            // time runs out or Death.
            if (bulletNumber >= bullet.Length) return;

            //ターゲット検索
            float len = 1000f;
            // len starts at 1000 to mean nothing found: only candidates closer than 1000 replace
            // it, and the check after the loop compares against that value.
            float l = 0f;
            // The loop variable c hides the inherited c member inside this loop.
            foreach (Charctor c in MainForm.actors.Where(a => a is Charctor))
            {
                if (!c.IsDead() && !CheckParent(c))
                {
                    if (HasCollied(c))
                    {
                        l = MyMath.Hypotenuse(_position, c.Position);
                        if (len > l)
                        {
                            target = c;
                            len = l;
                        }
                    }
                }
            }


            //ターゲットが見つかったら射撃体勢
            if (!(len == 1000f))
                state = STATE.Shot;

        }

        /// <summary>
        /// shotInterval counts down, and a bullet fires on the frame it reads 0 or less, then
        /// resets to 9. From the initial 5, the first bullet leaves on the 6th Shot frame and later
        /// ones every 10 frames, so 15 bullets span frames 6 to 146 if the target stays in range.
        /// </summary>
        private void Shot()
        {
            //ターゲット消失
            if (target.IsDead())
            {
                state = STATE.Stay;
                return;
            }


            if (shotInterval <= 0)
            {
                //ターゲットに向かって射撃
                short direction = (short)MyMath.PolarTheta(_position, target.Position);
                // Each bullet starts at the turret and is aimed at where the target stands at
                // firing time; bulletNumber is both the array index and the shot count.
                bullet[bulletNumber] = new NormalBullet("shot1", new Rectangle(108, 208, 18, 16), parent, _position, 4, 5, 1f, direction, 0);
                bullet[bulletNumber].SetBulletData(10, false, false, 3, true);
                //弾数を加算
                //なんか効果音
                MainForm.SetOfSound("shot2");
                MainForm.AddReserved(bullet[bulletNumber]);

                bulletNumber++;

                // After the 15th bullet, a charge-skill turret goes back to Stay, where the full
                // count stops the search; any other turret turns Dead.
                if (!(bulletNumber < bullet.Length))
                {
                    state = isChargeSkill ? STATE.Stay : STATE.Dead;
                }

                shotInterval = 9;
            }
            else
            {
                shotInterval--;
                // Losing the target or its range sends the turret back to Stay, but shotInterval
                // is kept, so a newly found target is fired on without a full wait.
                if (target.IsDead() || !HasCollied(target))
                {
                    state = STATE.Stay;
                }
            }
        }

        public override bool IsDead()
        {
            if (state == STATE.Dead)
            {
                return true;
            }
            else return false;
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

    /// <summary>
    ///  蝶符「天狗の投げ矢乱網斉射」
    /// </summary>
    class RanSkillCharge : Attack
    {

        /// <summary>
        /// Stay pauses and fires a ring of bullets, Move travels to the next waypoint, and Dead
        /// ends the attack.
        /// </summary>
        private enum STATE
        {
            Stay,
            Move,
            Dead,
        }

        /// <summary>
        ///     状態変数
        /// </summary>
        private STATE state;
        /// <summary>
        ///     移動座標の配列
        /// </summary>
        private List<Microsoft.DirectX.Vector2> poslist;

        /// <summary>
        /// A copy of the turrets given to the constructor so Death can kill each of them; poslist
        /// holds the waypoints, consumed from the front, with index 0 as the current destination.
        /// </summary>
        private List<RanSkill> ranSkillList;

        int stayTime;

        /// <summary>
        /// Needs at least one turret in _list, since _list[0] is read. It starts on the first
        /// turret, queues the others' positions and then the first again to close the loop, so
        /// turrets A, B and C give the route A, B, C, A. Positions are read once here, so later
        /// turret movement does not change the route.
        /// </summary>
        public RanSkillCharge(string _name, int frameMax, int patternMax, int width,
            int height, bool _hasAnime, float speed, Charctor p, int _time, float range, float scale, List<RanSkill> _list)
            : base(_name, frameMax, patternMax, width, height, _hasAnime, speed, p, _time, range,scale)
        {
            _rect = new Rectangle(416, 208, imageWitdh, imageHeight);
            type = Attack.TYPE.Special;
            state = STATE.Stay;
            ranSkillList = new List<RanSkill>(_list);
            poslist = new List<Microsoft.DirectX.Vector2>();
            _position = _list[0].Position;
            // 2個目の座標から移動点に入れる
            for (int i = 1; i < _list.Count; i++)
            {
                poslist.Add(_list[i].Position);
            }
            //全ての座標を通り終わったら、はじめのポジションに戻る為に
            //最初の座標を入れておく
            poslist.Add(_list[0].Position);
            stayTime = 30;
         }

        public override void Update()
        {
            EffectPlay();
            if (isOutSideOperation) return;

            switch (state)
            {
                case STATE.Stay:
                    Stay();
                    break;
                case STATE.Move:
                    Move();
                    break;
                case STATE.Dead:
                    break;
            }

            // Spins 0.5 per frame in every state while not under outside control.
            theta += 0.5f;
        }
        /// <summary>
        /// Waits stayTime frames (30 down to 0, acting on the 31st), then aims at poslist[0],
        /// switches to Move and fires a ring of 16 bullets.
        /// </summary>
        private void Stay()
        {
            //ちょっと止まって
            if (stayTime > 0)
            {
                stayTime--;
            }
            else
            {
                stayTime = 30;
                state = STATE.Move;
                _direction = (short)(MyMath.PolarTheta(_position, poslist[0]));
                _v = Poler(_direction, _speed);
                //弾を撃つ
                MainForm.SetOfSound("shot3");
                for (int i = 0; i < 16; i++)
                {
                    // 16 bullets at 22.5-degree steps cover the full circle: 0, 22.5, ..., 337.5
                    // degrees.
                    NormalBullet b = new NormalBullet("shot1",
                        new Rectangle(18,208,18,16),
                        parent, _position, 3, 4, 1f, (short)(22.5f * i), 0);
                    b.SetBulletData(15f, true, true, 15, true);
                    MainForm.AddReserved(b);

                }
            }
        }
        /// <summary>
        /// Arrival is accepted within 20 units, and the position snaps onto the waypoint so the
        /// next heading is computed from it exactly. A ring is fired at every stop but the last, so
        /// with three turrets rings come at A, B and C, and reaching A again calls Death.
        /// </summary>
        private void Move()
        {
            _position += _v;

            //目標の座標に着いたら
            if (MyMath.Hypotenuse(_position, poslist[0]) < 20f)
            {
                _position = poslist[0];
                poslist.RemoveAt(0);
                //もう行くところがない時は死亡
                if (!(poslist.Count > 0))
                {
                    Death();
                }
                else
                {
                    state = STATE.Stay;
                }
            }
        }

        /// <summary>
        /// Neither branch kills this object: it passes through characters and boxes, applying its
        /// effects on each character contact.
        /// </summary>
        public override void ColledAction(BaseCharactor b)
        {
            if (b is Charctor)
            {
                Charctor c = b as Charctor;
                if (!CheckParent(c))
                {
                    // SetBulletData(25, ...) runs before the effects are handed out, so each hit
                    // on a character uses this data.
                    if (!c.IsUnvFlag)
                    {
                        //粉砕前提、遮断不能。
                        SetBulletData(25, true, true, 30, true);
                        foreach (Effect e in effectList)
                        {
                            c.SetEffect(e);
                        }

                    }
                    GameSystem.AddBlastEffect(_position);
                    c.HitParent = parent;
                }
            }
            else if (b is Box)
            {
                GameSystem.AddBlastEffect(_position);
            }
        }

        public override bool IsDead()
        {
            if (state == STATE.Dead)
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Also calls Death on every turret it was built from, so the charge and its turrets end
        /// together.
        /// </summary>
        public override void Death()
        {
            base.Death();
            if (!disappearFlag)
            {
                state = STATE.Dead;
            }
            foreach (RanSkill ran in ranSkillList)
            {
                ran.Death();
            }
        }
    }

    /// <summary>
    ///  　恋愛成就の薔薇～ Unconstrained Love　
    /// </summary>
    class KoishiSkill : Attack
    {
        private enum STATE
        {
            Stay,
            Move,
            Dead,
        }

        /// <summary>
        ///     状態変数
        /// </summary>
        STATE state;

        /// <summary>
        /// 回転回数
        /// </summary>
        int rotate;

        /// <summary>
        /// fixDir is added to the _direction left by the base constructor; rotate is the turn
        /// applied per frame.
        /// </summary>
        public KoishiSkill(string _name, int frameMax, int patternMax, int width,
            int height, bool _hasAnime, float speed, Charctor p, int _time, float range, float scale,int _rotate ,short fixDir)
            : base(_name, frameMax, patternMax, width, height, _hasAnime, speed, p, _time, range,scale)
        {
            state = STATE.Move;
            _rect = new Rectangle(0, 0, imageWitdh, imageHeight);
            type = Attack.TYPE.Gun;
            rotate = _rotate;
            _direction += fixDir;

        }


        public override void Update()
        {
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

                if (isOutSideOperation) return;

                switch (state)
                {
                    case STATE.Stay:
                        break;
                    case STATE.Move:
                        Move();
                        break;
                    case STATE.Dead:
                        break;
                }

                // theta follows _direction every frame so the sprite points along its curved path.
                theta = MyMath.Rad(_direction);
            }
        }

        /// <summary>
        /// Turns by rotate on each frame while frameCount is 49 or less; at 50 rotate changes sign,
        /// and after that the heading is no longer changed here. With frameCount starting at 0 and
        /// rotate 3, the heading turns 147 degrees over 49 frames.
        /// </summary>
        private void Move()
        {

            frameCount++;

            if (frameCount <= 49)
            {
                _direction += (short)rotate;
            }
            else if (frameCount == 50)
            {
                rotate *= -1;
            }

            // Velocity is rebuilt from the heading and the current speed every frame.
            _v = Poler(_direction, _speed);
            _position += _v;

            // Speed drops 0.05 per frame, and the petal turns Dead once it is no longer positive;
            // from a speed of 5 that takes about 100 frames.
            if (_speed > 0)
            {
                _speed -= 0.05f;
            }
            else
            {
                state = STATE.Dead;
            }

        }

        /// <summary>
        /// Requires effectList[0] to be an EffectDamage; its Direction is set to the current
        /// heading before base.ColledAction applies it, so the effect carries the heading at the
        /// moment of contact.
        /// </summary>
        public override void ColledAction(BaseCharactor b)
        {
            //向きをセットして
            (effectList[0] as EffectDamage).Direction = _direction;
            base.ColledAction(b);
        }

        public override bool IsDead()
        {
            if (state == STATE.Dead)
            {
                return true;
            }
            else return false;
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



    /// <summary>
    ///　薔薇符『神代茨薔薇』
    /// </summary>
    class KoishiSkillCharge : Attack
    {

        /// <summary>
        /// Only stores the owner; the bullets themselves are the nested RoseBullet class.
        /// </summary>
        public KoishiSkillCharge(Charctor _parent)
        {
            parent = _parent;
        }

        /// <summary>
        /// Alternates between flying with a small hitbox and short blasts with a larger hitbox,
        /// higher damage and a rose sprite, moving at constant velocity throughout. The first wait
        /// comes from the _time passed to the constructor; later waits use blastInterval.
        /// </summary>
        public class RoseBullet : Attack
        {
            /// <summary>
            ///     爆破間隔
            /// </summary>
            const int blastInterval = 62;


            /// <summary>
            ///     状態変数
            /// </summary>
            private enum STATE
            {
                Stay,
                Move,
                Dead,
                Blast,
            }


            STATE state;
            int blastTime;

            /// <summary>
            /// エフェクトの画像
            /// </summary>
            private static MyTexture rose;

            /// <summary>
            /// エフェクトの矩形
            /// </summary>
            private static Rectangle roseRect;


            public RoseBullet(string _name, int frameMax, int patternMax, int width,
                int height, bool _hasAnime, float speed, Charctor p, int _time, float range, float scale)
                : base(_name, frameMax, patternMax, width, height, _hasAnime, speed, p, _time, range, scale)
            {

                // rose and roseRect are static and shared by every RoseBullet; this check makes
                // the texture lookup happen for the first bullet only.
                if (rose == null)
                {
                    rose = new MyTexture();
                    rose.name = "meny";
                    MainForm.SearchOfTexture(ref rose, "object");

                    roseRect = new Rectangle(0, 305, 48, 48);
                }

                state = STATE.Move;
                _rect = new Rectangle(0, 290, imageWitdh, imageHeight);
                type = Attack.TYPE.Gun;
            }

            /// <summary>
            /// Stay is never dispatched, and the Dead case calls an empty method.
            /// </summary>
            public override void Update()
            {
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

                    if (isOutSideOperation) return;

                    switch (state)
                    {
                        case STATE.Move:
                            Move();
                            break;
                        case STATE.Dead:
                            Dead();
                            break;
                        case STATE.Blast:
                            Blast();
                            break;
                    }
                    c.CheckOfFloat();
                }
            }

            /// <summary>
            /// Counts time down; on the frame it is below zero the bullet grows to scale 1.25,
            /// enters Blast for 9 frames and its first effect's damage becomes 25. With time 62, 63
            /// frames count down and the 64th starts the blast. Requires effectList[0] to be an
            /// EffectDamage.
            /// </summary>
            private void Move()
            {
                _position += _v;
                if (time < 0)
                {
                    _scale = 1.25f;
                    state = STATE.Blast;
                    blastTime = 9;
                    //威力を上げて
                    (effectList[0] as EffectDamage).Damage = 25;
                }
                else
                {
                    time--;
                }
            }
            /// <summary>
            /// For 9 frames the hit range is 20; on the 10th the bullet returns to scale 1, hit
            /// range 4, damage 5 and a fresh time of blastInterval, then moves again.
            /// </summary>
            private void Blast()
            {
                _position += _v;
                if (blastTime > 0)
                {
                    blastTime--;
                    _hitRange = 20;
                }
                else
                {
                    _scale = 1f;
                    time = blastInterval;
                    state = STATE.Move;
                    _hitRange = 4;
                    (effectList[0] as EffectDamage).Damage = 5;

                }
            }

            private void Stay()
            {

            }

            private void Dead()
            {
            }

            public override bool IsDead()
            {
                if (state == STATE.Dead)
                {
                    return true;
                }
                else return false;
            }

            public override void Death()
            {
                base.Death();
                if (!disappearFlag)
                {
                    state = STATE.Dead;
                }
            }

            /// <summary>
            /// In Blast the rose sprite replaces the normal one, sized 48 × _scale (60 at scale
            /// 1.25), rotated by theta about the point (24, 24) and tinted with c's colour; nothing
            /// is drawn while the texture is missing or disposed.
            /// </summary>
            public override void Draw()
            {
                if (state == STATE.Blast)
                {
                    if (rose.texture != null && !rose.texture.Disposed && _drawFlag)
                    {
                        MainForm._sprite.Draw2D(
                             rose.texture,
                             roseRect,
                             new SizeF(48f * _scale ,48f * _scale),
                             new PointF(48f/2, 48f/2),
                             theta,
                             new PointF(_position.X, _position.Y),
                             Color.FromArgb(c.Alpha,c.Red,c.Green,c.Blue)
                             );
                    }
                }
                else
                {
                    base.Draw();
                }
            }
        }

    }

    /// <summary>
    /// Projectile that flies, sticks to the first character it hits for 300 frames, then tears
    /// loose in a random new direction with more power and speed.
    /// </summary>
    class SuwakoSkill : Attack
    {
        private enum STATE
        {
            Stay,
            Move,
            Stick,
            Dead,
        }

        /// <summary>
        ///     状態変数
        /// </summary>
        STATE state;
        /// <summary>
        /// power starts at firstpower and grows by 10 on each release from a stuck target.
        /// </summary>
        const float firstpower = 10f;
        float power = firstpower;
        int stickTime;
        
        Charctor stickTarget;

        public SuwakoSkill(string _name, int frameMax, int patternMax, int width,
            int height, bool _hasAnime, float speed, Charctor p, int _time, float range, float scale)
            : base(_name, frameMax, patternMax, width, height, _hasAnime, speed, p, _time, range, scale)
        {
            state = STATE.Move;
            _rect = new Rectangle(32, 272, imageWitdh, imageHeight);
            // A placeholder Charctor so Stick and the Equals test in ColledAction have an object
            // before any real hit.
            stickTarget = new Charctor();
            type = Attack.TYPE.Gun;

        }

        public override void Update()
        {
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

                if (isOutSideOperation) return;

                switch (state)
                {
                    case STATE.Move:
                        Move();
                        break;
                    case STATE.Stick:
                        Stick();
                        break;
                }
            }
        }

        /// <summary>
        /// Constant-velocity flight, spinning 0.1 per frame.
        /// </summary>
        private void Move()
        {
            _position += _v;
            theta += 0.1f;
        }
        /// <summary>
        /// While stuck the shot cannot hit anything and is pinned 12 units behind the target along
        /// _direction.
        /// </summary>
        private void Stick()
        {
            // If the target falls or dies, Death is called, but the rest of this frame still runs.
            if(stickTarget.IsFall || stickTarget.IsDead())
                Death();


            _hitflag = false;
            stickTime++;
            _position = stickTarget.Position - Poler(_direction, 12f);
            // Release after 301 stuck frames: power gains 10, speed 5, and the heading turns by a
            // random 90 to 269 degrees. The target gets EffectDamage with the previous power,
            // aimed opposite the new heading, and the bullet data takes the new power: first
            // release 10 and 20, second 20 and 30.
            if (stickTime > 300)
            {
                power += 10;
                _speed += 5;
                _direction += (short)randomCore.Next(90, 270);
                _v = Poler(_direction, _speed);
                EffectDamage e = new EffectDamage(power - 10, 15, false, _direction + 180);
                stickTarget.SetEffect(e);
                
                SetBulletData(power, false, false, 23, false);
                
                state = STATE.Move;
                stickTime = 0;
                _hitflag = true;
                MainForm.SetOfSound("nife2");

            }
        }

        public override void ColledAction(BaseCharactor b)
        {
            // Excluding stickTarget keeps a released shot from sticking again to the character it
            // just left; a different character becomes the new stickTarget.
            if (b is Charctor && !b.Equals(stickTarget))
            {
                Charctor c = b as Charctor;
                if (!CheckParent(c))
                {
                    if (!c.IsUnvFlag)
                    {
                        foreach (Effect e in effectList)
                        {
                            c.SetEffect(e);
                        }

                    }
                    GameSystem.AddBlastEffect(_position);
                    c.HitParent = parent;
                    // A shot under outside control dies on hit; otherwise it sticks to the
                    // character.
                    if (isOutSideOperation)
                    {
                        //外部操作攻撃だったら貫通しない
                        Death();
                    }
                    else
                    {
                        state = STATE.Stick;
                        stickTarget = c;
                    }
                }
            }
            else if (b is Box)
            {
                GameSystem.AddBlastEffect(_position);
                Death();
                // State is forced to Dead after Death, so a Box ends the shot even when a
                // disappear animation was started.
                state = STATE.Dead;

            }
            else if (b is Attack)
            {
                Attack a = b as Attack;
                // The owner test here uses CheckParent on the other attack's parent.
                if (!CheckParent(a.Parent))
                {
                    //相手の攻撃が相殺するタイプだったら
                    if (CheckIsDestraction((TYPE)a.Type))
                    {
                        a.SetEffect(effectList);
                    }
                }
            }

        }


        public override bool IsDead()
        {
            return state == STATE.Dead ? true : false;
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

    /// <summary>
    /// 「赤蛙『ミシャグジ様の輪っか』」
    /// </summary>
    class SuwakoSkillCharge : Attack
    {
        /// <summary>
        /// KeyInput gathers a direction for 101 frames, Move lasts while the frog is alive, and
        /// Dead ends the skill.
        /// </summary>
        private enum STATE
        {
            KeyInput,
            Move,
            Dead,
        }
        private STATE state;
        private DIRECTION dir;

        int inputTime;

        /// <summary>
        /// 突撃するカエル
        /// </summary>
        private RedFrog frog;

        /// <summary>
        /// Reads parent.Position, relying on the base constructor to have stored p as parent. The
        /// object itself never hits, and dir starts at Up so a direction exists even without input.
        /// </summary>
        public SuwakoSkillCharge(string _name, int frameMax, int patternMax, int width, int height, bool _hasAnime,
            float speed, Charctor p, int _time, float range, float scale)
            : base(_name, frameMax, patternMax, width, height, _hasAnime, speed, p, _time, range, scale)
        {
            _position = parent.Position;
            theta = 0;
            _rect = new Rectangle(0, 0, imageWitdh, imageHeight);
            state = STATE.KeyInput;
            type = Attack.TYPE.None;
            _hitflag = false;
            drawPriorty = 1;
            dir = DIRECTION.Up;
            inputTime = 100;
        }

        /// <summary>
        /// Diagonals are tested first, so two held keys win over one; with no key the previous
        /// direction stays. inputTime is decremented before the test, so from 100 the RedFrog
        /// spawns on the 101st frame with speed 20 and the chosen direction.
        /// </summary>
        private void KeyInput()
        {
            // The controller comes from parent.Parent, the owner of the parent character.
            GameController controller = parent.Parent.Controller;

            if (controller.IsPush(controller.Left) && controller.IsPush(controller.Up))
            {
                dir = DIRECTION.LeftUp;
            }
            else if (controller.IsPush(controller.Left) && controller.IsPush(controller.Down))
            {
                dir = DIRECTION.LeftDown;
            }
            else if (controller.IsPush(controller.Right) && controller.IsPush(controller.Up))
            {
                dir = DIRECTION.RightUp;
            }
            else if (controller.IsPush(controller.Right) && controller.IsPush(controller.Down))
            {
                dir = DIRECTION.RightDown;
            }
            else if (controller.IsPush(controller.Left))
            {
                dir = DIRECTION.Left;
            }
            else if (controller.IsPush(controller.Right))
            {
                dir = DIRECTION.Right;
            }
            else if (controller.IsPush(controller.Up))
            {
                dir = DIRECTION.Up;
            }
            else if (controller.IsPush(controller.Down))
            {
                dir = DIRECTION.Down;
            }

            inputTime--;
            if (inputTime < 0)
            {
                frog = new RedFrog("meny", 1, 1, 48, 48, true, 20f,parent, 0, 13f, 1,dir);
                MainForm.AddReserved(frog);

                state = STATE.Move;
            }




        }

        /// <summary>
        /// Every frame keeps the parent unhittable and at alpha 128; when the frog dies both are
        /// restored and this object ends.
        /// </summary>
        private void Move()
        {
            parent.HitFlag = false;
            parent.c.Alpha = 128;
            if (frog.IsDead())
            {
                parent.HitFlag = true;
                parent.c.Alpha = 255;
                Death();
            }
        }

        /// <summary>
        /// Interruption is checked before the state step. HitFlag and alpha are restored only in
        /// Move, the one state that changed them, and the switch below then does nothing in Dead.
        /// </summary>
        public override void Update()
        {

            if (parent.IsHitStop || parent.IsFall || parent.IsOutSideOperation)
            {
                if (state == STATE.Move)
                {
                    parent.HitFlag = true;
                    parent.c.Alpha = 255;
                }
                state = STATE.Dead;
            }




            switch (state)
            {
                case STATE.KeyInput:
                    KeyInput();
                    break;
                case STATE.Move:
                    Move();
                    break;
            }
            // Follows the parent every frame, including after Dead, spinning 5 per frame.
            _position = parent.Position;
            theta += 5;
        }

        public override bool IsDead()
        {
            if (state == STATE.Dead)
            {
                return true;
            }
            else return false;
        }

        public override void Death()
        {
            base.Death();
            if (!disappearFlag)
            {
                state = STATE.Dead;
            }
        }


        /// <summary>
        /// Hops up to six times under player control, spraying bullets while hopping and passing
        /// through the characters and boxes it hits.
        /// </summary>
        private class RedFrog : Attack
        {
            DIRECTION nextdir;
            /// <summary>
            /// isPush latches: any direction key during Stay sets it, each launch clears it, and a
            /// pause that ends with it false kills the frog.
            /// </summary>
            bool isPush;
            private enum STATE
            {
                Stay,
                Move,
                Dead,
            }
            STATE state;

            /// <summary>
            /// moveInterval is the pause between hops, movetime the frames left in a hop, count the
            /// hops made so far.
            /// </summary>
            int moveInterval;
            int movetime;
            int count;


            /// <summary>
            /// isPush true and time 0 make the first Stay launch at once toward dir; the _v set
            /// here is replaced on that launch.
            /// </summary>
            public RedFrog(string _name, int frameMax, int patternMax, int width, int height, bool _hasAnime,
            float speed, Charctor p, int _time, float range, float scale,DIRECTION dir)
                : base(_name, frameMax, patternMax, width, height, _hasAnime, speed, p, _time, range, scale)
            {
                _position = parent.Position;
                theta = 0;
                _rect = new Rectangle(96, 305, imageWitdh, imageHeight);
                type = Attack.TYPE.Special;
                drawPriorty = 1;
                state = STATE.Stay;
                isPush = true;
                nextdir = dir;
                moveInterval = 30;
                time = 0;
                count = 0;
                _v = Poler(_direction, 20);
            }

            /// <summary>
            /// Copies the parent's tint, then samples keys every frame while the pause counts down.
            /// </summary>
            private void Stay()
            {
                c.Red = parent.c.Red;
                c.Blue = parent.c.Blue;
                c.Green = parent.c.Green;
                KeyInput();

                //インターバル
                if (time > 0)
                {
                    time--;
                }
                else
                {
                    // The DIRECTION value serves as the base angle in degrees, jittered by -10 to
                    // 9; with no key pressed during the pause the frog turns Dead instead.
                    if (isPush)
                    {
                        //向きを角度に
                        _direction = (short)((int)nextdir + randomCore.Next(-10, 10));
                        _v = Poler(_direction, _speed);
                        //すぐ死なない為の
                        movetime = 10;
                        // movetime 10 with decrement-then-check in Move gives hops of 11 frames,
                        // 220 units at speed 20.
                        state = STATE.Move;
                        count++;

                        isPush = false;

                        MainForm.SetOfSound("shot3");
                    }
                    else
                    {
                        //キーが押されてなかったらしぬ
                        state = STATE.Dead;
                    }
                }
            }

            /// <summary>
            /// 左　→左上　→上→ 右上 → 右← 右下 ↓←左下
            /// </summary>
            private void KeyInput()
            {
                // Same key priority as the outer KeyInput, but it only ever sets isPush true; the
                // launch in Stay clears it.
                GameController controller = parent.Parent.Controller;

                if (controller.IsPush(controller.Left) && controller.IsPush(controller.Up))
                {
                    nextdir = DIRECTION.LeftUp;
                    isPush = true;
                }
                else if (controller.IsPush(controller.Left) && controller.IsPush(controller.Down))
                {
                    nextdir = DIRECTION.LeftDown;
                    isPush = true;
                }
                else if (controller.IsPush(controller.Right) && controller.IsPush(controller.Up))
                {
                    nextdir = DIRECTION.RightUp;
                    isPush = true;
                }
                else if (controller.IsPush(controller.Right) && controller.IsPush(controller.Down))
                {
                    nextdir = DIRECTION.RightDown;
                    isPush = true;
                }
                else if (controller.IsPush(controller.Left))
                {
                    nextdir = DIRECTION.Left;
                    isPush = true;
                }
                else if (controller.IsPush(controller.Right))
                {
                    nextdir = DIRECTION.Right;
                    isPush = true;
                }
                else if (controller.IsPush(controller.Up))
                {
                    nextdir = DIRECTION.Up;
                    isPush = true;
                }
                else if (controller.IsPush(controller.Down))
                {
                    nextdir = DIRECTION.Down;
                    isPush = true;
                }


            }

            /// <summary>
            /// Every third frame fires three bullets about 120 degrees apart, each jittered by -40
            /// to 39. When the hop ends it returns to Stay with a 30-frame pause unless six hops
            /// are done.
            /// </summary>
            private void Move()
            {
                frameCount++;

                //弾を飛ばす
                if (frameCount % 3 == 0)
                {
                    NormalBullet n;
                    // This local _direction hides the field, so bullet angles never change the
                    // frog's heading.
                    short _direction = 0;
                    Rectangle rect = new Rectangle(0, 80, 10, 20);
                    for (int i = 0; i < 3; i++)
                    {
                        _direction = (short)(120 * i + randomCore.Next(-40, 40));
                        n = new NormalBullet("shot1", rect, parent, _position, 2, 2, 1f, _direction, 30);
                        n.SetBulletData(10, true, true, 10, false);
                        MainForm.AddReserved(n);
                    }

                }

                _position += _v;

                if (movetime > 0)
                {
                    movetime--;
                }
                else
                {
                    // count was raised at launch, so the end of the sixth hop leads to Dead.
                    if (count < 6)
                    {
                        state = STATE.Stay;
                        time = moveInterval;
                    }
                    else
                        state = STATE.Dead;

                }
            }

            /// <summary>
            /// Death is called when the owner is outside-controlled, dead or falling, but the state
            /// step still runs this frame.
            /// </summary>
            public override void Update()
            {
                if (parent.IsOutSideOperation || parent.IsDead() || parent.IsFall)
                {
                    Death();
                }

                switch (state)
                {
                    case STATE.Stay:
                        Stay();
                        break;
                    case STATE.Move:
                        Move();
                        break;

                }

            }

            /// <summary>
            /// Characters get SetBulletData(20, ...) and the effects but the frog keeps going;
            /// boxes only produce a blast effect.
            /// </summary>
            public override void ColledAction(BaseCharactor b)
            {
                if (b is Charctor)
                {
                    Charctor c = b as Charctor;
                    if (!CheckParent(c))
                    {
                        if (!c.IsUnvFlag)
                        {
                            //粉砕前提、遮断不能。
                            SetBulletData(20, true, true, 30, true);
                            foreach (Effect e in effectList)
                            {
                                c.SetEffect(e);
                            }

                        }
                        GameSystem.AddBlastEffect(_position);
                        c.HitParent = parent;
                    }
                }
                else if (b is Box)
                {
                    GameSystem.AddBlastEffect(_position);
                }
            }
            public override bool IsDead()
            {
                if (state == STATE.Dead)
                {
                    return true;
                }
                else return false;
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

}
