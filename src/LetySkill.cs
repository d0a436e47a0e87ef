/*
 * A dash attack that carries its owner: while time remains, each Move frame pushes the shot along
 * a fixed velocity, places the owner on it and keeps the owner invulnerable. Clear gives the owner
 * its vulnerability back and marks Dead; it runs when time runs out or when the owner is in hit
 * stop, falling or out of operation. Characters it touches take damage and hit stop scaled by the
 * owner's Weight.
 */
using System;
using Microsoft.DirectX;
using System.Drawing;

namespace AltaZa
{
    /// <summary>
    /// レティ１
    /// </summary>
    class LetySkill : Attack
    {
        /// <summary>
        /// 動作状態
        /// </summary>
        enum STATE
        {
            /// <summary>
            /// 停止
            /// </summary>
            Stay,
            /// <summary>
            /// 移動
            /// </summary>
            Move,

            /// <summary>
            /// 死亡
            /// </summary>
            Dead
        };

        /// <summary>
        /// 動作状態
        /// </summary>
        STATE state;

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
        public LetySkill(string _name, int frameMax, int patternMax, int width, int height, bool _hasAnime, float speed, Charctor p, int _time, float range, float scale)
            : base(_name, frameMax, patternMax, width, height, _hasAnime, speed, p, _time, range, scale)
        {
            _rect = new Rectangle(96, 32, imageWitdh, imageHeight);
            type = TYPE.Blow;
            state = STATE.Move;

            antiAttack = true;

            // Speed is fixed at 4 in the facing direction, and theta is set from the same angle so
            // the sprite points along the dash.
            _v = Poler(_direction, 4f);
            theta = MyMath.Rad(_direction);

            c.Alpha = 128;
        }

        /// <summary>
        /// 更新
        /// </summary>
        public override void Update()
        {
            // Decremented before Move looks at it, so a starting time of N gives N - 1 moving
            // frames.
            time--;
            
            switch (state)
            {
                case STATE.Move:
                    Move();
                    break;
                case STATE.Dead:
                    break;
            }

            // Checked after the state step on every frame, so an interrupted owner is released
            // even mid-dash.
            if (parent.IsHitStop || parent.IsFall || parent.IsOutSideOperation)
            {
                Clear();
            }

            c.CheckOfFloat();
        }

        /// <summary>
        /// 移動
        /// </summary>
        void Move()
        {
            if (time > 0)
            {
                _position += _v;
                // Setting the owner's position every frame is what carries it along with the dash.
                parent.Position = _position;
                parent.IsUnvFlag = true;
            }
            else
            {
                Clear();
            }
        }

        /// <summary>
        /// 死んだかどうか
        /// </summary>
        public override bool IsDead()
        {
            return state == STATE.Dead ? true : false;
        }

        /// <summary>
        /// Every exit path goes through here; without it the owner would stay invulnerable after
        /// the dash.
        /// </summary>
        void Clear()
        {
            parent.IsUnvFlag = false;
            state = STATE.Dead;
        }

        /// <summary>
        /// 当たり判定時の動作
        /// </summary>
        /// <param name="b">対象</param>
        public override void ColledAction(BaseCharactor b)
        {
            if (b is Charctor)
            {
                Charctor target = b as Charctor;

                if (!CheckParent(target))
                {
                    if (!target.IsUnvFlag)
                    {
                        // At Weight 40 the damage is 13; at Weight 60 the hit stop is 20 * 1.5 =
                        // 30.
                        float damege = 13 * (parent.Weight / 40);
                        float hitStop = 20 * (parent.Weight / 60 * 1.5f);

                        EffectDamage effect = new EffectDamage(damege, (int)hitStop, true, _direction);
                        target.SetEffect(effect);
                    }

                    GameSystem.AddBlastEffect(_position);
                    target.HitParent = parent;
                }
            }
            else if (b is Box) 
            {
                GameSystem.AddBlastEffect(_position);
            }
            else if (b is UnisonKanakoSuwako.Onbashira)
            {
                // Hitting an Onbashira undoes this frame's step for both the shot and the owner,
                // so the dash stalls against it.
                _position -= _v;
                parent.Position -= _v;
            }
            else if(b is Attack)
            {
                Attack target = b as Attack;

                if (!CheckParent(target.Parent)) 
                {
                    if (CheckIsDestraction((TYPE)target.Type))
                    {
                        // This hides the shot and disables its hits but leaves the state
                        // untouched, so the dash and the owner's invulnerability continue until
                        // time runs out.
                        _hitflag = false;
                        _drawFlag = false;
                    }
                }
            }
        }
    }
}
