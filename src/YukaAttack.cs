/*
 * A melee attack that snapshots its damage effect on its first update and then either spins around
 * its owner or dashes with it until its time drops below zero. While active it sends other
 * attacks, except YukaSkill, away with double speed and a reflection effect, and puts the first
 * listed effect on characters it touches. list records what has already been handled, so each
 * object is processed at most once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.DirectX;
using System.Drawing;

namespace AltaZa
{
    /// <summary>
    /// 幽々子
    /// </summary>
    class YukaAttack : Attack
    {
        /// <summary>
        /// 停止
        /// </summary>
        enum STATE
        {
            Stay,

            Dead,
            /// <summary>
            /// 通常攻撃
            /// </summary>
            Normal,

            /// <summary>
            /// チャージ攻撃
            /// </summary>
            Charge
        };

        /// <summary>
        /// A character is recorded only when it actually took the effect, so an invulnerable one is
        /// not recorded and is handled again on later contacts.
        /// </summary>
        List<BaseCharactor> list;

        /// <summary>
        /// 状態変数
        /// </summary>
        STATE state;

        //Charge版かどうか
        bool isCharge;

        /// <summary>
        /// Copy of the damage effect taken in Stay; ColledAction feeds its values back through
        /// SetBulletData.
        /// </summary>
        EffectDamage damageTemp;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="_name">モデル名</param>
        /// <param name="frameMax">パターン最大数</param>
        /// <param name="patternMax">アニメーション間隔</param>
        /// <param name="width">横幅</param>
        /// <param name="height">縦幅</param>
        /// <param name="_hasAnime">アニメーションを持つかどうか</param>
        /// <param name="speed">速さ</param>
        /// <param name="p">親</param>
        /// <param name="_time">生存時間</param>
        /// <param name="range">ダメージ範囲</param>
        public YukaAttack(string _name, 
                           int frameMax, 
                           int patternMax, 
                           int width, 
                           int height, 
                           bool _hasAnime, 
                           float speed, 
                           Charctor p, 
                           int _time, 
                           float range, 
                           float scale, 
                           bool _isCharge)
            : base(_name, frameMax, patternMax, width, height,_hasAnime, speed, p, _time, range, scale)
        {
            // Uses the width and height arguments directly for the source rectangle.
            _rect = new Rectangle(16, 240, width, height);

            list = new List<BaseCharactor>();

            state = STATE.Stay;

            type = TYPE.Blow;

            //初期状態では攻撃判定がない
            _hitflag = false;

            isCharge = _isCharge;
        }

        /// <summary>
        /// 停止
        /// </summary>
        void Stay()
        {
            EffectDamage temp = SearchOfDamageEffect();

            // Copied once, before any hit, so later SetBulletData calls reuse the values as they
            // were at the start.
            damageTemp = new EffectDamage(temp.Damage,temp.HitStopTime,temp.IsUnrivaled,temp.Direction);

            state = isCharge ? STATE.Charge : STATE.Normal;

            // Hits start only after this first frame; the constructor left _hitflag off.
            _hitflag = true;

            if (isCharge)
            {
                // Charge starts 15 further out along its direction; Normal turns back 90 degrees
                // so the spin starts a quarter turn behind the facing.
                _position += Poler(_direction, 15);
            }
            else 
            {
                _direction -= 90;
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        public override void Update()
        {
            // Dead has no case, so a dead attack only runs CheckOfFloat.
            switch (state)
            {
                case STATE.Stay:
                    Stay();
                    break;
                case STATE.Normal:
                    NormalAttack();
                    break;
                case STATE.Charge:
                    ChargeAttack();
                    break;
            }

            c.CheckOfFloat();
        }

        /// <summary>
        /// 通常攻撃
        /// </summary>
        void NormalAttack()
        {
            time--;

            //位置はシード使用者に依存する
            _direction += 360 / 20;


            // At 360 / 20 = 18 degrees per frame the attack circles the owner at radius 20 once
            // every 20 frames, with theta keeping the sprite aligned.
            _position = parent.Position + Poler(_direction, 20);

            //回転
            theta = MyMath.Rad(_direction);

            // With a starting time of T the state turns Dead on the frame time reaches -1, after T
            // + 1 frames.
            if (time < 0)
            {
                state = STATE.Dead;
            }
        }

        /// <summary>
        /// チャージ攻撃
        /// </summary>
        void ChargeAttack()
        {
            // The owner is moved by the same velocity, so it travels with the charge.
            parent.Position += _v;
            _position += _v;

            time--;

            if (time < 0)
            {
                state = STATE.Dead;
            }
        }

        /// <summary>
        /// 当たり判定時の動作
        /// </summary>
        public override void ColledAction(BaseCharactor b)
        {

            // Anything already in list is ignored, so each reflection or hit happens once.
            if (list.Contains(b)) return;

            if (b is Attack)
            {
                if (!(b is YukaSkill )) 
                {
                    // Speed doubles once per attack, and the reflection effect gets a random
                    // direction from 90 up to 270.
                    b.Speed *= 2;

                    EffectReflection eREfle = new EffectReflection(parent, (short)randomCore.Next(90,270));
                    List<Effect> temp = new List<Effect>();

                    temp.Add(eREfle);

                    (b as Attack).SetEffect(temp);

                    list.Add(b);
                    MainForm.SetOfSound("nife2");
                }
            }
            else if (b is Charctor)
            {
                Charctor target = b as Charctor;

                if (!CheckParent(target))
                {
                    if (!target.IsUnvFlag)
                    {
                        // Only the first entry of effectList is applied.
                        target.SetEffect(effectList[0]);
                        list.Add(target);
                    }

                    GameSystem.AddBlastEffect(_position);
                    target.HitParent = parent;
                    // Bullet data is reset from the Stay snapshot after every character hit.
                    SetBulletData(damageTemp.Damage, true, false, damageTemp.HitStopTime, damageTemp.IsUnrivaled);
                }
            }
            else if (b is Box)
            {
                GameSystem.AddBlastEffect(_position);
            }
        }

        public override void Death()
        {
            // base.Death is not called; hits stop, and Dead is set only when no disappear is
            // pending.
            _hitflag = false;

            if (!disappearFlag)
            {
                state = STATE.Dead;
            }
        }
        public override bool IsDead()
        {
            return state == STATE.Dead ? true : false;
        }
    }
}
