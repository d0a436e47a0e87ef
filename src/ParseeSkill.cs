/*
 * Accelerating shot that splits when it leaves the map. ParseeSkill flies along its heading,
 * gaining 0.1 speed each frame. When MapChip.PositionConvert reports X as -1, it queues two
 * ChildBullet objects heading roughly back the way it came and becomes Dead. Each ChildBullet
 * drifts straight at speed 1, then fades out and ends. Both classes skip their state step while
 * disappearing or outside operation, and Death moves them to Dead unless disappearFlag is set.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;

namespace AltaZa
{
    /// <summary>
    /// パルスィのスキル
    /// </summary>
    class ParseeSkill : Attack
    {
        private enum STATE
        {
            Stay,           //発射遅延.
            Move,			//移動.
            Dead			//破棄
        }
        /// <summary>
        /// パルスィの状態変数
        /// </summary>
        private STATE state;        
        /// <summary>
        /// 加速スピード
        /// </summary>
        private float accelSpeed;   
        public ParseeSkill(Charctor p, short dir)
            : base("shot1", 0, 0, 12, 18, false, 2f, p, 0, 4f, 1)
        {
            state = STATE.Move;
            _rect = new Rectangle(0, 119, imageWitdh, imageHeight);
            type = TYPE.Gun;
            accelSpeed = 0.1f;
            _direction = dir;
            theta = MyMath.Rad(_direction);
        }
        /// <summary>
        /// Move更新
        /// </summary>
        public override void Update()
        {
            if (disappearFlag == true)
            {
                if (Disappear() == true)
                {
                    state = STATE.Dead;
                }
            }
            else
            {
                EffectPlay();
                if (isOutSideOperation == true)
                {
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
        /// <summary>
        /// 普通に動く
        /// </summary>
        private void Move()
        {
            // Position advances with the velocity built on the previous frame before a new
            // velocity is made, so each speed gain shows up one frame late.
            _position += _v;
            _v = Poler(_direction, _speed);
            // Starting at 2, speed reaches 3 after 10 frames and keeps rising without a cap until
            // the shot splits.
            _speed += accelSpeed;
            //範囲外に出ると分裂する
            if (MapChip.PositionConvert(this).X == -1)
            {
                for (int i = 0; i < 2; i++)
                {
                    // Next(-45, 45) yields -45 to 44, so for heading 90 the children leave at 225
                    // to 314 degrees, roughly opposite the parent's heading.
                    ChildBullet tmp = new ChildBullet(parent, (short)(_direction + 180 + randomCore.Next(-45, 45)), _position);
                    tmp.SetBulletData(10, false, false, 5,true);
                    MainForm.AddReserved(tmp);  //予約登録

                    // Dead is set inside the loop, but the loop still completes both passes, so
                    // two children are always queued.
                    state = STATE.Dead;
                }
            }
        }
        /// <summary>
        /// 生み出される分裂弾
        /// </summary>
        private class ChildBullet : Attack
        {
            private enum STATE
            {
                Stay,           //発射遅延.
                Move,			//移動.
                Dead			//破棄
            }
            private STATE state;    //内部状態
            public ChildBullet(Charctor p,short dir,Vector2 pos)
                : base("shot1", 0, 0, 28, 28, false, 1, p, 120,7f, 1)
            {
                _rect = new Rectangle(112, 290, imageWitdh, imageHeight);
                _position = pos;
                _direction = dir;
                state = STATE.Move;
                // The velocity is set once here and never rebuilt, so a child moves in a straight
                // line at constant speed.
                _v = Poler(_direction, _speed);
                theta = MyMath.Rad(_direction);
            }
            public override void Update()
            {
                if (disappearFlag == true)
                {
                    if (Disappear() == true)
                    {
                        state = STATE.Dead;
                    }
                }
                else
                {
                    EffectPlay();
                    if (isOutSideOperation == true)
                    {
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
            /// <summary>
            /// 普通に動く
            /// </summary>
            private void Move()
            {
                _position += _v;
                // The child counts time down while it moves. Once time drops below 0, it fades by
                // 6 alpha per frame and becomes Dead when alpha goes negative.
                if (time < 0)
                {
                    c.Alpha -= 6;
                    if (c.Alpha < 0)
                    {
                        state = STATE.Dead;
                    }
                }
                else
                    time--;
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
            // While disappearFlag is set, the state is not forced to Dead, and the Disappear()
            // path in Update decides when the shot ends.
            if (disappearFlag == false)
            {
                state = STATE.Dead;
            }
        }

    }
}
