/*
 * Runs a timed arena event lasting 1800 frames. On its first update it drops Onbashira onto the
 * outer ring of a 13 × 10 map grid, gives every other joined, living player a private 70-point
 * health pool, and puts kanako and suwako into battle mode with super armour. Each frame it drains
 * the damage those players took into their pools, kills anyone whose pool falls below zero, and
 * occasionally launches a Tetsunowa from suwako. Onbashira fall, break their chip and then stand;
 * a Tetsunowa sticks to characters it hits, flies off harder after 300 frames, and turns when it
 * touches an Onbashira.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.DirectX;

namespace AltaZa
{
    /// <summary>
    /// 武神都市。
    /// </summary>
    class UnisonKanakoSuwako : BaseCharactor
    {
        /// <summary>
        /// Length of the whole event in frames; it is also the Onbashira lifetime, the seal
        /// duration and the super armour duration.
        /// </summary>
        private const int TIME = 1800;
        /// <summary>
        /// Starting size of each opponent's private pool, and the value that gives a full-width bar
        /// in Draw.
        /// </summary>
        private const float ENEMYHP = 70f;

        /// <summary>
        /// 御柱制御用クラス
        /// </summary>
        public class Onbashira : Attack
        {
            /// <summary>
            /// Runs Fall, then Pless for exactly one frame, then Stay until the lifetime runs out;
            /// Stay is never the first state.
            /// </summary>
            private enum STATE
            {
                Stay,
                Fall,
                Pless,
                Dead
            }

            private STATE state;
            /// <summary>
            /// Grid cell this Onbashira falls onto; Fall compares its own converted cell against
            /// this every frame.
            /// </summary>
            private Point arrivedPoint;
            private MapChip[,] map;

            /// <summary>
            /// コンストラクタ。継承元Attackを呼び出し、定数も設定
            /// </summary>
            /// <param name="p">親オブジェクト</param>
            /// <param name="chipPos">落ちてくるマップチップ位置</param>
            /// <param name="_map">マップチップの配列</param>
            /// <param name="time">寿命のフレーム数に割り当て</param>
            public Onbashira(Charctor p, Point chipPos,MapChip[,] _map,int time) :
                base("meny",1, 1, 32, 64, false, 10, p,time,16,1f)
            {
                state = STATE.Fall;
                _rect = new Rectangle(
                    0, 64+16,
                    imageWitdh,imageHeight);
                _direction = 180;
                theta = 0;
                map = _map;
                drawPriorty = 4;
                arrivedPoint = chipPos;
                state = STATE.Fall;
                MainForm.SetOfSound("fall");
                // Starts 100 above Y zero and 16 right of the target chip's X; with the 16-pixel
                // horizontal pivot in Draw, the 32-wide sprite spans the chip's X to X + 32.
                _position = new Vector2(map[arrivedPoint.X, arrivedPoint.Y].PositionX+16, -100);
            }
            
            /// <summary>
            /// アップデート。すべてのステートに対応する処理を実施する。
            /// </summary>
            public override void Update()
            {
                switch (state)
                {
                    case STATE.Stay:
                        Stay();
                        break;

                    case STATE.Fall:
                        Fall();
                        break;

                    case STATE.Pless:
                        Pless();
                        break;

                    case STATE.Dead:
                        break;
                }
            }

            /// <summary>
            /// 落ちて来る時の処理
            /// </summary>
            private void Fall()
            {
                // Falls by _speed per frame and cannot hit anything before landing. On reaching
                // the target cell, Y snaps to the chip's Y + 16, so the landing height does not
                // depend on the step size.
                _position.Y += _speed;
                if (MapChip.PositionConvert(this) == arrivedPoint)
                {
                    _position.Y = map[arrivedPoint.X, arrivedPoint.Y].PositionY+16;
                    state = STATE.Pless;
                }
                _hitflag = false;
            }

            /// <summary>
            /// マップチップを破壊する処理
            /// </summary>
            private void Pless()
            {
                // Deals 9999 damage to the target chip; hits are switched on from this frame.
                map[arrivedPoint.X, arrivedPoint.Y].SetDamageOfMapChip(9999);
                state = STATE.Stay;
                MainForm.SetOfSound("lety");
                _hitflag = true;
                type = Attack.TYPE.Special;
            }

            /// <summary>
            /// 待機処理
            /// </summary>
            private void Stay()
            {//アニメする用の当て判定
                // Counts the lifetime down; the Onbashira stays in place, and Tetsunowa keep
                // turning off it, until time drops below zero.
                time--;

                if (time < 0)
                {
                    state = STATE.Dead;
                }
            }

            /// <summary>
            /// 描写メソッド
            /// </summary>
            public override void Draw()
            {
                // The pivot is the horizontal middle, 16 pixels above the bottom edge, so the
                // sprite's base ends 16 below _position.
                if (t.texture != null && !t.texture.Disposed && _drawFlag)
                {
                    // テクスチャの描画    
                    MainForm._sprite.Draw2D(
                        t.texture,
                        _rect,
                        new SizeF(imageWitdh * _scale, imageHeight * _scale),
                        new PointF(imageWitdh / 2, imageHeight-16),
                        theta,
                        new PointF(_position.X, _position.Y),
                        Color.FromArgb(c.Alpha, c.Red, c.Green, c.Blue));
                }
            }

            /// <summary>
            /// この弾幕が死んでいるか調べる
            /// </summary>
            /// <returns>寿命切れならtrue</returns>
            public override bool IsDead()
            {
                return (state == STATE.Dead);
            }

            /// <summary>
            /// 当たった時の処理
            /// </summary>
            /// <param name="b">当たったオブジェクト</param>
            public override void ColledAction(BaseCharactor b)
            {
                // Boxes touching an Onbashira are destroyed; characters are not affected here.
                if (b is Box)
                {
                    b.Death();
                }
            }
        }


        /// <summary>
        /// 鉄輪制御用クラス
        /// </summary>
        private class Tetsunowa : Attack
        {
            /// <summary>
            /// Move is the starting state. Stick and Refrection both return to Move, and Dead comes
            /// from Death, a Box hit or the end of the disappear fade.
            /// </summary>
            private enum STATE
            {
                Stay,
                Move,
                Stick,
                Dead,
                Refrection
            }

            /// <summary>
            /// Hides the base class's state with this nested enum, so IsDead here reads only this
            /// one.
            /// </summary>
            private new STATE state;
            private int stickTime;
            /// <summary>
            /// Character currently held or recently released; ColledAction ignores it, so it is not
            /// hit again while held or just after release.
            /// </summary>
            private Charctor stickTarget;
            private Point reflecPoint;
            /// <summary>
            /// Damage carried; it rises by 10 on every release from a held target.
            /// </summary>
            private float power = 15;
            /// <summary>
            /// Frames spent moving since the last stick; Move clears stickTarget once this passes
            /// 5.
            /// </summary>
            private int leaveTime=0;



            /// <summary>
            /// 継承しているクラスのコンストラクタを呼び出すコンストラクタ。鉄輪の初期値を設定
            /// </summary>
            /// <param name="_name">名前</param>
            /// <param name="frameMax">フレーム数</param>
            /// <param name="patternMax">パターン数</param>
            /// <param name="width">コマの横幅</param>
            /// <param name="height">コマの縦幅</param>
            /// <param name="_hasAnime">アニメさせるならtrue</param>
            /// <param name="speed">速度</param>
            /// <param name="p">親オブジェクト</param>
            /// <param name="_time">オブジェクトの総寿命</param>
            /// <param name="range">ヒットボムの半径</param>
            /// <param name="scale">拡大率</param>
            public Tetsunowa(string _name, int frameMax, int patternMax, int width, int height, bool _hasAnime, float speed, Charctor p, int _time, float range, float scale)
                : base(_name, frameMax, patternMax, width, height, _hasAnime, speed, p, _time, range, scale)
            {
                state = STATE.Move;
                _rect = new Rectangle(32, 272, imageWitdh, imageHeight);
                // A fresh placeholder instance is held until the first stick replaces it.
                stickTarget = new Charctor();
                type = Attack.TYPE.Gun;
                // Launch direction is uniformly random from 0 to 359 degrees.
                _direction = (short)randomCore.Next(360);
                _v = Poler(_direction, _speed);
            }

            /// <summary>
            /// オブジェクトのアップデート
            /// </summary>
            public override void Update()
            {
                // Once a disappear fade has begun, nothing else runs; the state becomes Dead only
                // when Disappear reports the fade finished.
                if (disappearFlag)
                {
                    if (Disappear())
                    {
                        state = STATE.Dead;
                    }
                    return;
                }
                EffectPlay();
                // Under outside control, effects keep ticking but nothing moves. Stay and Dead
                // fall to default and do nothing.
                if (isOutSideOperation)
                {
                    return;
                }
                switch (state)
                {
                    case STATE.Move:
                        Move();
                        break;

                    case STATE.Stick:
                        Stick();
                        break;
                    case STATE.Refrection:
                        Reflection();
                        break;
                    default:
                        return;
                }
            }

            /// <summary>
            /// 反射
            /// </summary>
            private void Reflection()
            {
                while (_direction < 0)
                    _direction -= 360;
                while (_direction > 360)
                    _direction += 360;
                if (reflecPoint.X < 2)
                {
                    _direction = (short)randomCore.Next(0, 180);
                }
                else if (reflecPoint.X > 12)
                {
                    _direction = (short)randomCore.Next(180, 360);
                }
                else if (reflecPoint.Y < 2)
                {
                    _direction = (short)randomCore.Next(90, 270);
                }
                else if (reflecPoint.Y > 9)
                {
                    _direction = (short)randomCore.Next(-90, 90);
                }
                _direction = (short)randomCore.Next(360);
                // Rebuilds the velocity from _direction, returns to Move and turns the damage
                // effect to the new heading, then steps once in the same frame.
                _v = Poler(_direction, _speed);
                state = STATE.Move;
                (effectList[0] as EffectDamage).Direction = _direction;
                _position+=_v;
            }
            /// <summary>
            /// 移動処理
            /// </summary>
            private void Move()
            {
                // theta spins 0.1 per frame for the sprite only. After a release, leaveTime counts
                // up from 0 and reaches 6 on the sixth moving frame, which clears stickTarget so
                // that character can be hit again.
                _position += _v;
                theta += 0.1f;
                leaveTime++;
                if (leaveTime > 5)
                {
                    stickTarget = null;
                }
            }

            /// <summary>
            /// くっつく処理
            /// </summary>
            private void Stick()
            {
                // Ends if the held character falls or dies.
                if (stickTarget.IsFall || stickTarget.IsDead())
                {
                    Death();
                }
                // No hits while held; the object sits 12 units behind the target along its travel
                // direction and rides along with it.
                _hitflag = false;
                stickTime++;
                _position =stickTarget.Position-Poler(_direction, 12);
                // On the 301st held frame it is flung off. Starting from power 15, the first
                // release deals 15 through the effect given here and sets later hits to 25; the
                // next deals 25 and sets 35. Speed grows by 5 each time.
                if (stickTime > 300)
                {
                    power += 10;
                    _speed += 5;
                    // Turns the heading by 90 to 269 degrees; the effect's direction is the
                    // reverse of the new heading.
                    _direction+=(short)randomCore.Next(90,270);
                    _v = Poler(_direction, _speed);
                    EffectDamage ef = new EffectDamage(power-10,10,false,_direction+180);
                    stickTarget.SetEffect(ef);
                    SetBulletData(power, false, false, 20,true);
                    state = STATE.Move;
                    stickTime = 0;
                    _hitflag = true;
                    MainForm.SetOfSound("nife2");
                }
            }

            /// <summary>
            /// 当たった時の処理
            /// </summary>
            /// <param name="b">当たったオブジェクト</param>
            public override void ColledAction(BaseCharactor b)
            {
                // Onbashira is tested before the generic Attack branch, so Onbashira turn this
                // object aside instead of receiving its effects.
                if (b is Charctor&&!b.Equals(stickTarget))
                {
                    Charctor c = b as Charctor;
                    if (!CheckParent(c))
                    {
                        // Invulnerable targets get no effects but still cause the blast and the
                        // stick.
                        if (!c.IsUnvFlag)
                            foreach (Effect e in effectList)
                            {
                                c.SetEffect(e);
                            }
                        GameSystem.AddBlastEffect(_position);
                        c.HitParent = parent;
                        // Under outside control it is spent on its first hit instead of sticking.
                        if (isOutSideOperation)
                        {
                            Death();
                        }
                        else
                        {
                            state = STATE.Stick;
                            stickTarget = c;
                            leaveTime = 0;
                        }
                    }
                }
                else if(b is Box)
                {
                    GameSystem.AddBlastEffect(_position);
                    Death();
                    state = STATE.Dead;
                }
                else if(b is Onbashira)
                {
                    // Stores the Onbashira's grid cell and leaves the new heading to the next
                    // Update through the Refrection state.
                    reflecPoint =MapChip.PositionConvert(b);
                    state = STATE.Refrection;
                }
                else if(b is Attack)
                {
                    Attack a = b as Attack;
                    if(!CheckParent(a.Parent))
                    {
                        // Only attacks from other sides, of a type this object can destroy,
                        // receive its effect list.
                        if (CheckIsDestraction((Attack.TYPE)a.Type))
                        {
                            a.SetEffect(effectList);
                        }
                    }
                }
            }

            /// <summary>
            /// 死んでいるか調べる
            /// </summary>
            /// <returns>死んでいたらtrue</returns>
            public override bool IsDead()
            {
                return (state == STATE.Dead);
            }


            /// <summary>
            /// 自分の存在消す処理
            /// </summary>
            public override void Death()
            {
                // With a fade in progress, Dead is left to Update, which sets it when Disappear
                // completes.
                base.Death();
                if (!disappearFlag)
                {
                    state = STATE.Dead;
                }
            }
        }

        private Kanako kanako;
        private Suwako suwako;
        /// <summary>
        /// Opponents collected once by SetHp; index i pairs with hpList[i].
        /// </summary>
        List<Charctor> enemies = new List<Charctor>();
        private float[] hpList;
        /// <summary>
        /// Texture stretched into the health bars.
        /// </summary>
        private MyTexture black;
       

        /// <summary>
        /// コンストラクタ。
        /// 彼女らのエフェクト制御
        /// </summary>
        /// <param name="k">かなこ</param>
        /// <param name="s">すわこ</param>
        public UnisonKanakoSuwako(Kanako k,Suwako s)
        {
            kanako = k;
            suwako = s;
            _flag = true;
            _drawFlag = true;
            black = new MyTexture();
            black.name = "blackBoard";
            // Looks up the bar texture by name in the "window" group.
            MainForm.SearchOfTexture(ref black, "window");
        }

        /// <summary>
        /// 御柱を13×10の格子の外周に配置していく処理
        /// </summary>
        private void SetRing()
        {
           
            // Places an Onbashira on every border cell of the 13 × 10 grid and skips the 11 × 8
            // interior, giving 130 − 88 = 42 of them. Each is owned by the first player's
            // character and stands for TIME frames.
            for (int i = 0; i < 13; i++)
            {
                for (int j = 0; j < 10; j++)
                {
                    if (i > 0 && i < 12 && j>0&&j<9)
                    {
                        
                    }
                    else
                    {
                        Onbashira u = new Onbashira(MainForm.playerList[0].Target, new Point(i, j), kanako.Map, TIME);
                        MainForm.AddReserved(u);
                    }
                }
            }
        }

       /// <summary>
        /// かなことすわこ以外の敵全員のHPを設定します。
        /// </summary>
        private void SetHp()
        {
            // Collects joined, living players other than kanako and suwako. Everyone collected
            // except Sanae and Minoriko also gets their skills sealed for TIME frames.
            foreach(Player P in MainForm.playerList)
            {
                if (P.IsJoin)
                {
                    if (!P.Target.IsDead()&&!P.Target.Equals(suwako)&&! P.Target.Equals(kanako))
                    {
                        enemies.Add(P.Target);
                        if (!(P.Target is Sanae) && !(P.Target is Minoriko))
                        {
                            EffectSealSkill ef = new EffectSealSkill(TIME);
                            P.Target.SetEffect(ef);
                        }
                    }
                }
                // Reallocated after every player, so after the last one it has exactly one entry
                // per collected opponent, each set to 70.
                hpList = new float[enemies.Count];
                for (int i = 0; i < enemies.Count; i++)
                {
                    hpList[i] = ENEMYHP;
                }
            }
            
        }

        /// <summary>
        /// アップデート
        /// </summary>
        public override void Update()
        {
            // Setup runs only on the very first update. hpList is allocated there, so the loop
            // below depends on frameCount starting at 0.
            if (frameCount == 0)
            {
                SetRing();
                SetHp();
                kanako.SetBattlerMode();
                EffectSuperArmor ef1 = new EffectSuperArmor(TIME);
                EffectSuperArmor ef2 = new EffectSuperArmor(TIME);
                suwako.SetBattlerMode();
                kanako.SetEffect(ef1);
                suwako.SetEffect(ef2);
            }
            for (int i = 0; i < hpList.Length; i++)
            {
                // Damage recorded on the character since the last update is moved into the private
                // pool and zeroed. The pool must go strictly below zero, so taking exactly 70
                // leaves a player alive at 0 and any further damage kills.
                if (enemies[i].Damage > 0)
                {
                    hpList[i] -= enemies[i].Damage;
                    enemies[i].Damage = 0f;
                    if (hpList[i] < 0&&! enemies[i].IsDead())
                    {
                        MainForm.SetOfSound("pichun");
                        DeadEffect de = new DeadEffect(enemies[i].Position, false);
                        MainForm.AddReserved(de);
                        enemies[i].DirectDeath();
                    }
                }
            }
            // A 1-in-200 chance per frame, about 9 launches over the 1800 frames on average, only
            // while suwako is alive.
            if (randomCore.Next(200) == 0&&!suwako.IsDead())
            {
                MainForm.SetOfSound("shot1");
                Tetsunowa tw = new Tetsunowa("meny", 1, 1, 32, 32, false, 4, suwako, 0, 6, 1f);
                tw.SetBulletData(15f, false, false, 10,true);
                MainForm.AddReserved(tw);
            }
            frameCount++;
            // From frame 1800 on, the event clears _flag and ends battle mode for whichever of
            // kanako and suwako is still alive.
            if (frameCount>=TIME)
            {
                _flag = false;
                if(!kanako.IsDead())
                    kanako.EndBattleMode();
                if(!suwako.IsDead())
                    suwako.EndBattleMode();
            }
        }


        /// <summary>
        /// 描写メソッド
        /// </summary>
        public override void Draw()
        {
            // Bars are 20 wide at a full pool and 5 tall, scaled by the remaining pool (35 of 70
            // gives 10 wide), and drawn 20 up and to the left of each living opponent.
            for (int i = 0; i < enemies.Count; i++)
            {
                if (!enemies[i].IsDead())
                {
                    MainForm._sprite.Draw2D(
                    black.texture,
                    Rectangle.Empty,
                    new SizeF(20 * (hpList[i]/ENEMYHP), 5f),
                    new PointF(0, 0),
                    0,
                    new PointF(enemies[i].PositionX - 20, enemies[i].PositionY - 20),
                    Color.White);
                }
            }
        }
    }
}
