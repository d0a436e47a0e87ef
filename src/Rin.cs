/*
 * Defines a character who summons fairies. Rin keeps a list of ZonbieFairy minions and adds each
 * one to her friends list, so the fairies skip each other when choosing targets. Each fairy picks
 * a random non-friend target, follows it, and explodes when it gets close, when no target is left
 * or when its own hp drops below zero. An exploded fairy is not removed; it stays as a faded,
 * unhittable husk. Rin's charge skill either revives all husks, summons one more fairy, or
 * detonates all fairies once there are six or more. Her normal skill fires a spiral of bullets and
 * sometimes makes live fairies shoot too.
 */
using System;
using Microsoft.DirectX;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
namespace AltaZa
{
    class Rin : Charctor
    {
        /// <summary>
        /// A fairy with its own hp, separate from the base damage model. Its state cycles through
        /// Stay, Move, Attack and Damaged. Damaged is the husk state, and it is left only through
        /// SetReborn.
        /// </summary>
        private class ZonbieFairy : Charctor
        {
            Charctor target;
            Rin rin;
            /// <summary>
            /// Frames left before the fairy picks a new target. A value of 0 or less makes Think
            /// call Search.
            /// </summary>
            int traceTime = 0;
            readonly float MAX_HP;
            float hp;
            bool rebornFlag;

            public ZonbieFairy(Vector2 firstPosition, MapChip[,] mc, Rin parent)
                : base("fairy", firstPosition, mc)
            {
                power = 10; //攻撃力
                defenceCoefficient = 1.0f; //防御力
                weight = 30; //重さ
                chargeSpeed = 1.0f; //チャージスピード
                recoverSpeed = .2f; //スタミナ回復率
                // Next(-25, 25) gives -25 to 24, so the speed is between 0.25 and 0.74.
                _speed = .5f + randomCore.Next(-25, 25) / 100f; //移動速度
                pStamina = 10;
                // A 1-in-100 roll makes a giant fairy: scale 3 and 120 hp instead of scale 0.9 and
                // 20 hp. The scale also sizes its explosions.
                if (BaseCharactor.randomCore.Next(100) == 0)
                {
                    _scale = 3f;
                    MAX_HP = 120f;
                }
                else
                {
                    _scale = .9f;
                    MAX_HP = 20;
                }
                fromTitle = FROMTITLE.地霊殿;
                rin = parent;

                isAir = true;
                hp = MAX_HP;
                animationFrameMax = 1;
                // A placeholder target, so Move can read a position before the first Search runs.
                target = new Charctor();
            }
            public override void Update()
            {
                // Fairies never hold items; any item they pick up is dropped on the next Update.
                if (item != null)
                    item = null;

                // Think is skipped while the fairy is a husk, so a husk neither searches nor moves
                // until it is revived.
                if (state != STATE.Damaged)
                    Think();

                base.Update();
                // When Rin dies, every fairy is set to Dead on its next update.
                if (rin.IsDead())
                    state = STATE.Dead;
            }
            void Think()
            {
                if (IsDead())
                    return;
                if (isOutSideOperation)
                {
                    state = STATE.Stay;
                    return;
                }

                if (traceTime <= 0)
                    Search();
                else
                    if (state != STATE.Attack)
                        state = STATE.Move;


                if (_direction < 0)
                    _direction += 360;
                else if (_direction > 360)
                    _direction -= 360;

                // Maps the 0–360 direction to one of eight 45-degree animation patterns. For
                // example, 100 is above 68 but not above 113, so it gives pattern 2 (down).
                if (_direction > 338 || _direction < 22)//右
                    animationPattern = 0;
                else if (_direction > 293)//右上
                    animationPattern = 7;
                else if (_direction > 248)//上
                    animationPattern = 6;
                else if (_direction > 203)//左上
                    animationPattern = 5;
                else if (_direction > 158)//左
                    animationPattern = 4;
                else if (_direction > 113)//左下
                    animationPattern = 3;
                else if (_direction > 68)//下
                    animationPattern = 2;
                else if (_direction > 23)//右下
                    animationPattern = 1;
            }
            /// <summary>
            /// Collects every living Charctor that is neither the fairy itself nor in its friends
            /// list. With none left, the fairy explodes; otherwise it picks one at random. Either
            /// way it follows the choice for 300 frames.
            /// </summary>
            void Search()
            {
                List<Charctor> l = new List<Charctor>();
                foreach (Charctor c in from a in MainForm.actors where a is Charctor select a)
                {
                    if (c == this || c.IsDead() || friends.Contains(c))
                        continue;
                    l.Add(c);
                }
                if (l.Count == 0)
                    Bomb();
                else
                    target = l[randomCore.Next(l.Count)];
                traceTime = 300;
            }
            /// <summary>
            /// Once in Attack state, the fairy explodes after more than 10 frames. Bomb then sets
            /// it to Damaged, which ends the attack.
            /// </summary>
            protected override void Attack()
            {
                actionTime++;
                if (actionTime > 10)
                {
                    Bomb();
                }
            }
            protected override void Move()
            {
                // Adds a random -45 to 44 degree wobble only for the base movement step, then
                // subtracts it again. The path zigzags while the stored direction, and so the
                // animation, stays on the target line.
                short sub = (short)randomCore.Next(-45, 45);
                _direction = (short)(MyMath.PolarTheta(_position, target.Position) + sub);

                base.Move();

                _direction -= sub;

                traceTime--;
                // Getting within 15 units of the target starts the Attack countdown. A dead target
                // forces traceTime to 0, so Search runs in the same call.
                if (MyMath.Hypotenuse(_position, target.Position) < 15)
                    state = STATE.Attack;

                if (target.IsDead())
                    traceTime = 0;
                if (traceTime < 0)
                    Search();
            }
            public override void SetDamaged(EffectDamage e)
            {
                // Moves the damage computed by the base class into the fairy's own hp and clears
                // it. Instead of going invulnerable, the fairy stays hittable. A small fairy with
                // 20 hp survives two hits of 10 (exactly 0) and explodes on the third, because
                // only hp below 0 triggers Bomb.
                base.SetDamaged(e);

                hp -= damage;
                damage = 0;
                state = STATE.Stay;
                _hitflag = true;
                IsUnvFlag = false;
                if (hp < 0)
                    Bomb();
            }
            void Bomb()
            {
                MainForm.SetOfSound("lightbomb");
                Death();
                // The shock wave gets 30 for a giant fairy and 20 otherwise. Its scale is 1.5 ×
                // scale / 0.9, which is 1.5 for a normal fairy and 5 for a giant one.
                ShockWave s = new ShockWave(this, _position, (_scale == 3f ? 30 : 20));
                s.Scale = 1.5f * _scale / .9f;
                MainForm.AddReserved(s);
            }
            protected override void Damaged()
            {
                // Outside a revive, the Damaged state does nothing, so a husk waits for SetReborn.
                // Once more than stopTime (60) frames have passed, the fairy's colour and hp are
                // restored. target is cleared so that Think calls Search before the next Move.
                if (rebornFlag)
                {
                    actionTime++;
                    if (actionTime > stopTime)
                    {
                        c.Initialize();
                        _hitflag = true;
                        hp = MAX_HP;
                        rebornFlag = false;
                        state = STATE.Stay;
                        actionTime = 0;
                        stopTime = 0;
                        traceTime = 0;
                        target = null;
                    }
                }
            }
            /// <summary>
            /// Replaces normal death: the fairy stays in the actor list as a half-transparent,
            /// unhittable husk in Damaged state. Rin's charge skill looks for exactly this state.
            /// </summary>
            public override void Death()
            {
                state = STATE.Damaged;
                c.Alpha = 128;
                _hitflag = false;
            }
            public void SetReborn()
            {
                DeadEffect d = new DeadEffect(_position, true);
                MainForm.AddReserved(d);
                stopTime = 60;
                rebornFlag = true;
            }
            public void SetBomb()
            {
                // Used when Rin detonates all fairies. The FlanBomb is sized like the shock wave,
                // and the fairy is marked Dead, so it is not left as a husk.
                MainForm.AddReserved(new FlanBomb(_position, 30f) { Scale = 1f * _scale / .9f });
                state = STATE.Dead;
            }
            public void SetOfAttack()
            {
                Rectangle r = new Rectangle(320, 0, 64, 64);
                for (int i = 0; i < 1; i++)
                {
                    NormalBullet nb = new NormalBullet("shot1", r, this, _position, 2.5f, 24, 1f, (short)randomCore.Next(0, 360), 0);
                    nb.SetBulletData(15, false, false, 30);
                    MainForm.AddReserved(nb);
                }
                MainForm.SetOfSound("shot1");
            }
            public override void ColledAction(BaseCharactor b)
            {
                    // Hitting a Box pushes the fairy back by its last velocity. The only exception
                    // is a moving box whose parent is a different character, which leaves the
                    // fairy's position alone.
                    if (b is Box)
                    {
                        Box bx = b as Box;
                        if (bx.IsMove() && (!bx.Parent.Equals(this))) { }
                        else
                            _position -= _v;
                    }
            }
        }
        /// <summary>
        /// Rin's live fairies and husks. Each entry is also in friends until the fairies are
        /// detonated.
        /// </summary>
        List<ZonbieFairy> fairyz;

        MyTexture circle;
        /// <summary>
        /// Rotation of the circle drawn during the charge skill. It accumulates across uses and is
        /// never reset.
        /// </summary>
        float circleTheta;
        //プレイヤー動作
        public Rin(string charaName, Vector2 firstPosition, MapChip[,] mc)
            : base(charaName, firstPosition, mc)
        {
            power = 11; //攻撃力
            defenceCoefficient = 1.1f; //防御力
            weight = 38; //重さ
            chargeSpeed = 1.0f; //チャージスピード
            recoverSpeed = .2f; //スタミナ回復率
            _speed = 3.3f; //移動速度
            pStamina = 11;
            fromTitle = FROMTITLE.地霊殿;

            fairyz = new List<ZonbieFairy>();

            circle = new MyTexture();
            circle.name = "circle_s";
            MainForm.SearchOfTexture(ref circle, "object");
            DefParameter = new DefaultParameter();
            DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
        }

        protected override void Skill()
        {
            if (stamina < 5 && canControll)
                return;

            canControll = false;

            if (actionTime == 0)
                stopTime = 30;

            // Fires on even frames while stamina is above 2. With stopTime 30, that means frames
            // 0, 2, …, 30: 16 shots at 2 stamina each. The angle is actionTime × 12 plus -10 to 9,
            // so successive shots turn about 24 degrees and form a spiral.
            if((actionTime % 2) == 0 && stamina > 2)
            {
                MainForm.SetOfSound("shot2");
                Rectangle r = new Rectangle(90, 12, 18, 18);
                Attack bullet = new NormalBullet("shot1", r, this, _position, 3, 4, 1, (short)(actionTime * 12 + randomCore.Next(-10, 10)), 0);
                bullet.SetBulletData(10, false, false, 5);
                SetAttack(bullet);
                StaminaRegulate(-2);

                foreach (ZonbieFairy z in fairyz)
                {
                    // Each shot frame gives every fairy that is not a husk and not outside
                    // operation a 1-in-10 chance to fire its own random bullet.
                    if (z.IsDamaged == false && !z.IsOutSideOperation && randomCore.Next(10) == 0)
                        z.SetOfAttack();

                }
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
        protected override void ChargeSkill()
        {
            if (stamina < 20 && canControll)
                return;

            canControll = false;
            if (actionTime == 0)
            {

                // Any husk switches the skill to revive mode. Otherwise, six or more fairies
                // detonate and are removed from friends and the list, and fewer than six adds one
                // new fairy.
                bool flag = true;
                foreach (ZonbieFairy zf in fairyz)
                {
                    ZonbieFairy z = zf;
                    if (z.IsDamaged)
                    {
                        flag = false;
                        break;
                    }
                }
                if (flag)
                {
                    if (fairyz.Count >= 6)
                    {
                        MainForm.SetOfSound("heavybomb");
                        foreach (ZonbieFairy zf in fairyz)
                        {
                            ZonbieFairy z = zf;
                            z.SetBomb();
                            friends.Remove(z);
                        }
                        fairyz.Clear();

                    }
                    else
                    {
                        for (int i = 0; i < 1; i++)
                        {
                            Vector2 v = Vector2.Empty;
                            ZonbieFairy z = new ZonbieFairy(_position + v, map, this);
                            MainForm.AddReserved(z);
                            fairyz.Add(z);
                            friends.Add(z);
                        }
                        MainForm.SetOfSound("sukima");
                        // Gives every fairy the same friend list: Rin's friends, Rin herself and
                        // all fairies. A new fairy therefore ignores Rin and her allies, and
                        // existing fairies learn about the new one.
                        List<Charctor> list = new List<Charctor>(friends);
                        list.Add(this);
                        list.AddRange(from a in fairyz select (Charctor)a);
                        foreach (ZonbieFairy z in fairyz)
                            z.SetOfFriend(list);
                    }

                    stopTime = 30;
                    StaminaRegulate(-20);
                }
                else
                {
                    // Revives every husk at once. Each revival starts a 60-frame timer in the
                    // fairy, and the skill itself locks Rin for 40 frames.
                    foreach (ZonbieFairy zf in fairyz)
                    {
                        ZonbieFairy z = zf;
                        if (z.IsDamaged)
                            z.SetReborn();
                        MainForm.SetOfSound("kanakoCharge");
                    }
                    StaminaRegulate(-20);
                    stopTime = 40;
                }
            }
            actionTime++;
            // The angle step is integer division of 40 by actionTime: 40, then 20, then 13. From
            // frame 21 to 40 it adds 1, and after that 0, so the spin slows down over the skill.
            circleTheta += 40 / actionTime;
            if (actionTime > stopTime)
            {
                canControll = true;
                state = STATE.Stay;
                actionTime = 0;
                stopTime = 0;
            }
        }
        public override void Draw()
        {
            // The circle is drawn before the character, so it appears underneath. It is scaled by
            // Rin's scale, centred on her position and tinted with her current colour and alpha.
            if (state == STATE.ChargeSkill)
                MainForm._sprite.Draw2D(circle.texture, new Rectangle(0, 0, 64, 64), new SizeF(64 * _scale, 64 * _scale), new PointF(32, 32),
                    circleTheta, new PointF(_position.X, _position.Y), Color.FromArgb(c.Alpha, c.Red, c.Green, c.Blue));
            base.Draw();
        }

    }
}
