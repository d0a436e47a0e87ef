/*
 * A projectile attack that moves by its velocity every frame while its sprite spins, carrying a
 * damage effect and a weight-modifying effect in the inherited effect list. Update either runs the
 * disappear animation, turning the state to Dead once Disappear reports it finished, or plays the
 * effects and steps the state machine. Death defers to the base and sets Dead directly only when
 * no disappear is pending, and IsDead reads that state.
 */
using System.Drawing;

namespace AltaZa
{
    /// <summary>
    /// 永琳1
    /// </summary>
    class EirinSkill : Attack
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
        public EirinSkill(string _name, int frameMax, int patternMax, int width, int height, bool _hasAnime, float speed, Charctor p, int _time, float range, float scale)
            : base(_name, frameMax, patternMax, width, height, _hasAnime, speed, p, _time, range, scale)
        {
            // Starts in Move; nothing in this class ever sets Stay, so Move and Dead are the only
            // states reached.
            state = STATE.Move;
            _rect = new Rectangle(448, 0, imageWitdh, imageHeight);
            type = TYPE.Gun;

            EffectDamage e = new EffectDamage(9, 5, true, _direction, true);
            // Inserted at index 0 rather than appended, so the damage effect sits first in the
            // list ahead of anything already there; the weight effect is appended after it.
            effectList.Insert(0, e);

            EffectWeightFix edf = new EffectWeightFix(-3);
            effectList.Add(edf);
        }

        /// <summary>
        /// 更新
        /// </summary>
        public override void Update()
        {
            if (disappearFlag)
            {
                if (Disappear())
                {
                    // Dead is set on this path only once the disappear animation has finished, not
                    // on the frame disappearFlag is raised.
                    state = STATE.Dead;
                }
            }
            else
            {
                EffectPlay();

                //操作不能状態なら何もしない(それ故 エフェクトが付与された物体には攻撃出来ない)
                if (isOutSideOperation)
                {
                    // Returning here also skips the state step and CheckOfFloat for this frame.
                    return;
                }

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
        }

        void Move()
        {
            _position += _v;
            // theta grows 0.1 per frame, so the sprite turns once roughly every 63 frames (2π /
            // 0.1 ≈ 62.8).
            theta += 0.1f;
        }

        /// <summary>
        /// 停止
        /// </summary>
        void Stay()
        {

        }

        /// <summary>
        /// 死ぬ
        /// </summary>
        void Dead()
        {

        }

        /// <summary>
        /// 死んだか
        /// </summary>
        public override bool IsDead()
        {
            if (state == STATE.Dead)
            {
                return true;
            }
            return false;
        }

        public override void Death()
        {
            base.Death();

            if (!disappearFlag)
            {
                // With disappearFlag set the state is left alone, and Update's disappear branch
                // marks Dead once Disappear completes.
                state = STATE.Dead;
            }
        }
    }
}
