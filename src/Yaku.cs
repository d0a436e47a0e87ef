using System.Drawing;

namespace AltaZa
{
    /// <summary>
    /// 藍1
    /// </summary>
    class Yaku : Attack
    {
        /// <summary>
        /// 動作状態
        /// </summary>
        enum STATE
        {
            /// <summary>
            /// 移動
            /// </summary>
            Move,
            /// <summary>
            /// 停止中
            /// </summary>
            Stay,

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
        public Yaku(string _name, int frameMax, int patternMax, int width, int height, bool _hasAnime, float speed, Charctor p, int _time, float range, float scale)
            : base(_name, frameMax, patternMax, width, height, _hasAnime, speed, p, _time, range, scale)
        {
            _rect = new Rectangle(316, 166, imageWitdh, imageHeight);
            type = TYPE.Gun;
            state = STATE.Move;

            _v = Poler(_direction, 4f);

            //効果をランダムに設定する
            Effect newEffect = null;

            //4種類
            switch (randomCore.Next(0, 4))
            {
                case 0:
                    newEffect = new EffectLendOfWeight(300, 30);//MAX60
                    break;
                case 1:
                    newEffect = new EffectLendOfWeight(300, -30);
                    break;
                case 2:
                    newEffect = new EffectSpeedFix(300, 0.5f);
                    break;
                case 3:
                    newEffect = new EffectSealSkill(300);
                    break;
            }

            effectList.Add(newEffect);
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
                    state = STATE.Dead;
                }
            }
            else
            {
                EffectPlay();

                //操作不能状態なら何もしない(それ故 エフェクトが付与された物体には攻撃出来ない)
                if (isOutSideOperation)
                {
                    return;
                }

                switch (state)
                {
                    case STATE.Move:
                        Move();
                        break;
                    case STATE.Stay:
                        Stay();
                        break;
                    case STATE.Dead:
                        break;
                }

                c.CheckOfFloat();
            }
        }

        /// <summary>
        /// 移動
        /// </summary>
        void Move()
        {
            // After its flight time, it waits a further 300 frames.
            if (time < 0)
            {
                state = STATE.Stay;
                time = 300;
            }
            
            time--;

            _position += _v;
        }

        /// <summary>
        /// 停止
        /// </summary>
        void Stay()
        {
            // Death is called once the wait ends; it only sets Dead once disappearFlag is off, and
            // sets nothing when it is on.
            time--;
            if (time < 0)
            {
                disappearFlag = true;
                Death();
            }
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
                state = STATE.Dead;
            }
        }
    }
}
