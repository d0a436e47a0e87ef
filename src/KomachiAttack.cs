/*
 * Side-crossing projectile that enters from a random screen side, pins the characters it touches
 * to itself and re-enters from the opposite side several times. A hidden dummy Charctor is moved
 * to the projectile's position every Update. Each hit attaches the character to that dummy through
 * an EffectStick, so stuck characters travel along with it. Move handles leaving the field and
 * turning back when an Eiki character is close. list keeps a character from being stuck twice in
 * one pass. An edge crossing ends the projectile once more than maxReflec reversals have happened.
 */
using System;
using System.Collections.Generic;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;

namespace AltaZa
{
    /// <summary>
    /// こまちの遠距離攻撃用クラス
    /// </summary>
    class KomachiAttack : Attack
    {
        private enum STATE
        {
            Stay,           //発射遅延.
            Move,           //移動.
            Dead,           //破棄
        }
        /// <summary>
        /// 状態変数
        /// </summary>
        private STATE state;        
        /// <summary>
        /// 方向によって場所を変えるテクスチャ
        /// </summary>
        private int dirRect;
        /// <summary>
        /// 反射した回数
        /// </summary>
        private int reflectCount;
        /// <summary>
        /// 反射の合計回数
        /// </summary>
        private int maxReflec;
        /// <summary>
        /// スティックの表示用ダミー変数
        /// </summary>
        private Charctor dummy;
        /// <summary>
        /// すでにスティックにしたキャラリスト
        /// </summary>
        private List<Charctor> list;

        public KomachiAttack(Charctor p)
            :base("meny",1,1,48,48,false,10,p,0,15f,1f)
           
        {
            
            state = STATE.Move;
            // Direction 90 enters from the left at x = -50 and 270 from the right at x = 690, at a
            // random height from 80 to 399. dirRect picks the matching sprite column, 192 or 240.
            _direction = randomCore.Next(2) == 0 ? (short)90 :(short)270;
            dirRect = _direction < 180 ? 0 : 1;
            _position = new Vector2(dirRect == 0 ? -50 : 690, randomCore.Next(80, 400));
            _rect = new Rectangle(192+imageWitdh * dirRect, 305, imageWitdh, imageHeight);
            type = TYPE.Special;
            
            _v = Poler(_direction, _speed);
            dummy = new Charctor();
            reflectCount = 0;
            // Next(5, 10) yields 5 to 9.
            maxReflec = randomCore.Next(5,10);
            theta = 0;
            MainForm.SetOfSound("shot3");
            list = new List<Charctor>();
        }

        /// <summary>
        /// 更新
        /// </summary>
        public override void Update()
        {
            dummy.Position = _position;
            switch (state)
            {
                case STATE.Move:
                    Move();
                    break;
                case STATE.Dead:
                    Dead();
                    break;

            }
            c.CheckOfFloat();
        }
        /// <summary>
        /// 普通に動く
        /// </summary>
        private void Move()
        {
            _position += _v;

            bool isReflecDir = EikiSearch();//エーキさんが当たり判定内にいるか探し、内にいたらそのままのキャラを位置と位置の関係で反対側に返す
            
            //_positionが使っている界面からなら反射する
            if (_position.X < -100||_position.X > 740 || isReflecDir)
            {
                // reflectCount counts both edge reversals and Eiki reversals. With maxReflec 5,
                // the crossing that finds reflectCount at 6 ends the projectile, so at most
                // maxReflec + 1 reversals happen. An Eiki reversal never ends it.
                if (reflectCount > maxReflec && !isReflecDir)
                {
                    state = STATE.Dead;
                }
                else
                {
                    _direction = dirRect == 0 ? (short)270 : (short)90;
                    dirRect = dirRect == 1 ? 0 : 1;
                    // Only an edge reversal re-enters at a new random height and clears list. An
                    // Eiki reversal turns in place, so characters already stuck on this pass are
                    // not stuck again.
                    if (!isReflecDir)
                    {
                        _position = new Vector2(dirRect == 0 ? 50 : 690, randomCore.Next(80, 400));
                        MainForm.SetOfSound("shot3");
                        list.Clear();
                    }
                    _rect.X = 192 + imageWitdh * dirRect;
                    _v = Poler(_direction, _speed);
                    reflectCount++;
                }
            }
        }
        /// <summary>
        /// エーキさんを探し、その位置関係で反射するかを返す
        /// </summary>
        /// <returns>反射するときtrue</returns>
        private bool EikiSearch()
        {
            // The first live, joined Eiki within 40 units decides the result. The sound plays
            // whenever one is that close, even when the result is false. The result is true when
            // the projectile is left of or level with Eiki and its direction is below 180, or
            // right of Eiki and its direction is 180 or more.
            float length;
            //エーキさんを探す
            foreach (Player pl in MainForm.playerList)
            {
                if (pl.IsJoin && pl.Target is Eiki && !pl.Target.IsDead())
                {
                    length = MyMath.Hypotenuse(_position, pl.Target.Position);
                    if (length < 40)
                    {
                        MainForm.SetOfSound("chibidead");
                        if (_position.X <= pl.Target.PositionX)
                        {
                            return _direction < 180 ? true : false;
                        }
                        else
                        {
                            return _direction < 180 ? false : true;
                        }
                    }
                }
            }
            return false;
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
            return false;
        }
        /// <summary>
        /// 死ぬときに思わず呼んじゃう。
        /// </summary>
        public override void Death()
        {
            base.Death();
            if (disappearFlag == false)
            {
                state = STATE.Dead;
            }
        }
        public override void ColledAction(BaseCharactor b)
        {
            // A character is stuck only if it is not the owner, not invulnerable and not already
            // in list for this pass.
            if((b is Charctor)&&!CheckParent(b as Charctor)&& !(b as Charctor).IsUnvFlag && !list.Contains(b as Charctor))
            {
                // A Remilia in bat form is killed outright with a death effect and a sound, and
                // the stick effect is then applied to it as well.
                DeadEffect de;
                //コンボ
                if(b is Remilia && (b as Remilia).IsBat)
                {
                    de = new DeadEffect(b.Position,false);
                    MainForm.AddReserved(de);
                    MainForm.SetOfSound("pichun");
                    (b as Remilia).DirectDeath();
                }
                // The stuck character is held at an X offset of +40 or -40 from the dummy, with
                // the sign taken from the travel direction.
                float dir = _direction < 180 ? 40 : -40;
                EffectStick es = new EffectStick(5, dummy, new Vector2(dir,0));
                (b as Charctor).SetEffect(es);
                MainForm.SetOfSound("arm");
                list.Add(b as Charctor);
                
            }
        }
    }
}
