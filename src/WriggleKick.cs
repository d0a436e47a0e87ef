/*
 * Fast flying kick that damages each character it meets and slows down briefly after striking a
 * new target. In Move it travels straight at speed 20. A hit on a character that is neither the
 * owner nor invulnerable sets the damage data, aims the knockback from the kick toward the target,
 * applies the first effect and records HitParent. Nothing in Update ends the kick; only Death
 * moves it to Dead.
 */
using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;

namespace AltaZa
{
    /// <summary>
    /// リグルのスキル、キックを表すクラス
    /// </summary>
    class WriggleKick : Attack
    {
        private enum STATE
        {
            Stay,           //発射遅延.
            Move,           //移動.
            Dead,           //破棄
            Slow,           //蹴ったターゲットと共に減速する。
        }
        private STATE state;		//リグルの行動状態
        private Charctor kickTarget;        //キックで吹き飛ばしたキャラ. 
        public WriggleKick(Charctor p, short dir, Vector2 pos)
            : base("meny", 1, 1, 48, 48, false, 20, p, 0, 19f, 1)
        {
            state = STATE.Move;
            _rect = new Rectangle(144, 305,imageWitdh, imageHeight);
            type = TYPE.Special;
            
            _position = pos;
            _direction = dir;
            _v = Poler(_direction, _speed);
            // The sprite is drawn rotated 225 degrees back from the heading.
            theta = MyMath.Rad(_direction - 225);
            kickTarget = null;
        }
        /// <summary>
        /// Move更新
        /// </summary>
        public override void Update()
        {
            switch (state)
            {
                case STATE.Move:
                    Move();
                    break;
                case STATE.Dead:
                    Dead();
                    break;
                case STATE.Slow:
                    Slow();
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
        }
        /// <summary>
        /// スロー
        /// </summary>
        private void Slow()
        {
            // Slow moves at one twenty-fifth of the speed, 0.8 units per frame at speed 20, for 41
            // frames (time 40 down to -1), then returns to Move at full speed.
            _position += Poler(_direction, _speed / 25);
            time--;
            if (time < 0)
            {
                state = STATE.Move;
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
            if (b is Charctor)
            {
                if (!CheckParent(b as Charctor)&& !(b as Charctor).IsUnvFlag)
                {
                    // The damage data is reset on every hit, before the direction is written into
                    // effectList[0] and that effect is applied.
                    SetBulletData(30,false,false,40,true);                      //ダメを与える
                    this.SetDamageDirection(b);                 //ダメージ方向を設定する.
                    (b as Charctor).SetEffect(effectList[0]);   //ダメージを与える
                    (b as Charctor).HitParent = parent;
                    // Only a character other than the last one kicked restarts Slow. Repeated
                    // contact with the same character still applies damage each time, but the
                    // current state is kept.
                    if (kickTarget == null || !kickTarget.Equals((b as Charctor)))
                    {
                        kickTarget = b as Charctor;
                        state = STATE.Slow;
                        time = 40;
                    }
                }
            }
        }
        /// <summary>
        /// ダメージ方向設定
        /// </summary>
        /// <param name="b">対象</param>
        private void SetDamageDirection(BaseCharactor b)
        {
            EffectDamage setFrom = (EffectDamage)effectList[0];
            // The knockback angle runs from the kick's position to the target, so the target is
            // pushed away along that line.
            setFrom.Direction = (int)MyMath.PolarTheta(_position, b.Position);
        }

    }
}
