/*
 * Unzan is a translucent companion sprite that follows its character at a fixed offset and flips
 * between two animation columns. It switches off when either the character or the item that made
 * it is dead. UtsuhoSkillCharge is a faint projectile that moves in its starting direction while
 * shrinking until it is Dead. UthuhoSkill grows to a size set by its joule value, then moves and
 * shrinks, and its damage and knockback scale with its current size.
 */
using System.Collections.Generic;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace AltaZa
{
    /// <summary>
    /// アイテム 雲山の説明クラス
    /// </summary>

    class Unzan : BaseCharactor
    {

        //--フィールド--//
        Charctor parent;
        ItemUnzan parentItem;//製造元クラス

        //--コンストラクタ--//
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="_parent">製造元のキャラクタのクラス</param>
        /// <param name="mother">製造元のアイテムクラス</param>
        public Unzan(Charctor _parent, ItemUnzan mother)
        {
            parent = _parent;
            parentItem = mother;

            _flag = true;
            _drawFlag = true;
            // Never takes part in collisions.
            _hitflag = false;

            t = new MyTexture();
            t.texture = parentItem.Texture;
            _rect = parentItem.Rectangle;

            //座標を決定
            _v = Poler(10, 30);

            c.Initialize();
            c.Alpha = 128;
        }

        //--メソッド--//

        /// <summary>
        /// 更新処理
        /// </summary>
        public override void Update()
        {
            //座標指定
            _position = parent.Position + _v;

            //アニメーション
            frameCount++;
            if (frameCount % 10 == 0)
            {
                // Flips between x=0 and x=32 every 10 frames. Any other starting x becomes 0 on
                // the first flip.
                _rect.X = _rect.X == 0 ? 32 : 0;
            }

            //生死フラグの操作
            if(parentItem.IsDead() || parent.IsDead())
            {
                // Either owner dying switches the companion off, and nothing here turns it back
                // on.
                _flag = false;
            }

            c.CheckOfFloat();
        }
    }

    //-----------------------------------------//
    //----UTSUHO SKIL-------------//
    class UtsuhoSkillCharge : Attack
    {
        STATE state;

        public UtsuhoSkillCharge(
            string _name,
            int frameMax,
            int patternMax,
            int width,
            int height,
            bool _hasAnime,
            float speed,
            Charctor p,
            int _time,
            float range,
            float scale
            )
            : base(
            _name,
            frameMax,
            patternMax,
            width,
            height,
            _hasAnime,
            speed,
            p,
            _time,
            range,
            scale)
        {

            _rect = new Rectangle(
                143,
                64,
                imageWitdh,
                imageHeight
                );
            type = TYPE.Special;

            state = STATE.Move;
            // Velocity is fixed at construction from the direction and speed the base class set.
            _v = Poler(_direction, _speed);
            c.Alpha = 64;
        }

        //アップデート
        public override void Update()
        {
            // Only Move does any work, so once Dead the projectile stops updating.
            switch (state)
            {
                case STATE.Move:
                    Move();
                    break;
            }
        }

        //共通
        void Move()
        {
            _position += _v;
            // Scale drops by 0.01 each frame, so a starting scale of 1 reaches 0.05 after about 95
            // frames.
            _scale -= 0.01f;

            if (_scale <= 0.05f) state = STATE.Dead;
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

        enum STATE
        {
            Stay,
            Move,
            Dead
        }
    }

    class UthuhoSkill : Attack
    {
        STATE state;

        List<BaseCharactor> list;
        /// <summary>
        /// Charge value, where 500 maps to a full size of 1.2.
        /// </summary>
        float joulePoint;

        public UthuhoSkill(
             string _name,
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
             float joule
             )
            : base(
            _name,
            frameMax,
            patternMax,
            width,
            height,
            _hasAnime,
            speed,
            p,
            _time,
            range,
            scale
            )
        {
            state = STATE.Ready;
            _rect = new Rectangle(64, 144, imageWitdh, imageHeight);
            type = TYPE.Special;
            _hitflag = false;

            _scale = 0.1f;
            c.Alpha = 128;
            list = new List<BaseCharactor>();

            joulePoint = joule;
        }

        void Ready()
        {
            // Target size is 1.2 × joule/500. A joule of 1000 gives 2.4, reached from 0.1 at ×1.1
            // per frame in about 34 frames, then clamped exactly.
            if (_scale < 1.2f * (joulePoint/500f))
            {
                _scale *= 1.1f;
            }
            else
            {
                _scale = 1.2f * (joulePoint / 500f);
                state = STATE.Move;
                _hitflag = true;
            }
        }

        void Move()
        {
            _position += _v;
            _scale -= 0.01f;

            if (_scale < 0.05f)
            {
                state = STATE.Dead;
            }
        }

        public override bool IsDead()
        {
            return state == STATE.Dead;
        }

        public override void Death()
        {
            _hitflag = false;
            if (!disappearFlag)
            {
                state = STATE.Dead;
            }
        }

        public override void Update()
        {
            switch (state)
            {
                case STATE.Ready:
                    Ready();
                    break;
                case STATE.Move:
                    Move();
                    break;
                case STATE.Dead:
                    break;
            }

            theta += 0.05f;
            c.CheckOfFloat();
        }

        public override void ColledAction(BaseCharactor b)
        {
            if (b is Charctor && !CheckParent(b as Charctor) &&
                !(b as Charctor).IsUnvFlag)
            {

                // Damage is 15 × scale, and the fourth argument is 20 × scale cut to an int. At
                // scale 2 these are 30 and 40, so hits get weaker as the object shrinks.
                SetBulletData(15*_scale, false, false, (int)(20*_scale), true);
                SetDamageDirection(b);
                (b as Charctor).SetEffect(effectList[0]);
                (b as Charctor).HitParent = parent;

                GameSystem.AddBlastEffect(b.Position);
            }
        }

        void SetDamageDirection(BaseCharactor b)
        {
            EffectDamage e = effectList[0] as EffectDamage;
            e.Direction = (int)MyMath.PolarTheta(
                _position,
                b.Position);
        }

        #region Fields

        enum STATE
        {
            Ready,
            Move,
            End,
            Dead
        }

        #endregion
    }
}
