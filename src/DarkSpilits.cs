/*
 * Homing bullet that first drifts for a delay and then steers toward a given character every
 * frame. Update runs the Stay or Move step for the current state, then advances the sprite column
 * every fifth frame. Stay counts time down and switches to Move, and Move turns the heading toward
 * the target while that target is alive. Death moves the bullet to Dead unless disappearFlag is
 * set, and IsDead reports that state to the caller.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;

namespace AltaZa
{
    /// <summary>
    /// ミスティア分裂弾.
    /// </summary>
    class DarkSpilits : Attack
    {
        private enum STATE
        {
            Stay,           //発射遅延.
            Move,            //移動
            Dead,           //破棄
        }
        private STATE state;    //攻撃の状態
        /// <summary>
        /// 操作されていないキャラ。格納しなければ消える。
        /// </summary>
        private Charctor target;
        public DarkSpilits(Charctor p, Charctor _target,Vector2 pos)
            : base("fire", 4, 1, 16, 16, false, 5, p, 30, 4f, 1)
        {
            // The target may be null, or may die later; Move then leaves the heading alone and the
            // bullet flies straight.
            target = _target;

            
            _rect= new Rectangle(0, 0, imageWitdh, imageHeight);
            state = STATE.Stay;

            
            type = TYPE.Special;
            theta = 0;


            _position = pos;
        }
        /// <summary>
        /// Move更新
        /// </summary>
        public override void Update()
        {
            // Disappear() runs here, but it does not stop the state step below from running in the
            // same frame.
            if (disappearFlag == true)
            {
                Disappear();
            }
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
            frameCount++;
                // The sprite column advances once every five frames and wraps to 0 on reaching
                // animationFrameMax.
                if (frameCount % 5 == 0)
                {
                    animationFrame++;
                    if (!(animationFrame < animationFrameMax))
                    {
                        animationFrame = 0;
                    }
                }
                _rect.X = imageWitdh * animationFrame;

            c.CheckOfFloat();
        }
        /// <summary>
        /// 普通に動く
        /// </summary>
        private void Move()
        {
            if (target != null && !target.IsDead())
            {
                Vector2 go = new Vector2(target.PositionX - _position.X, target.PositionY - _position.Y);
                // Vector2.Ccw takes the cross product of the current unit heading and the vector
                // to the target, so its sign tells which way to turn. The heading then changes by
                // a fixed 8 degrees per frame, which limits how tightly the bullet can curve.
                float policy = Vector2.Ccw(Poler(_direction, 1), go);
                if (policy > 0)
                {
                    _direction += 8;
                }
                else
                {
                    _direction -= 8;
                }
            }
            _v = Poler(_direction, _speed);
            _position += _v;
        }
        private void Stay()
        {
            // time is decremented before the check, so a time of 3 gives four Stay frames (2, 1,
            // 0, -1) before Move starts.
            time--;
            _position += Poler(0, 1);	//上へ
            //ホーミング
            if (time < 0)
            {
                state = STATE.Move;
            }
        }

        public override bool IsDead()
        {
            if (state == STATE.Dead )
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 向きを確定させて、インターバルも起こす。
        /// </summary>
        public override void ColledAction(BaseCharactor b)
        {
            (effectList[0] as EffectDamage).Direction = _direction;
            // Before this call the damage effect's direction is set to the current heading, so the
            // knockback follows the bullet's flight when the base applies the hit.
            base.ColledAction(b);
        }
        /// <summary>
        /// 死ぬときに思わず呼んじゃう。
        /// </summary>
        public override void Death()
        {
            base.Death();
            // While disappearFlag is set, the state is not forced to Dead, so IsDead stays false
            // here.
            if (disappearFlag == false)
            {
                state = STATE.Dead;
            }
        }
    }
}
