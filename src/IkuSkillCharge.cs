/*
 * Charged orb that slides out, slows down, swells and then bursts into four secondary bullets. The
 * outer class moves along _direction while its speed drops by 0.2 per frame. In Blast it grows its
 * scale by 0.1 per frame until the scale passes 3, queues four BlastBullet objects through
 * MainForm.AddReserved and goes Dead. Each BlastBullet flies briefly, waits, then swells and ends.
 * Both classes damage any non-parent character they touch, pushing it away from their own centre.
 * Both stop advancing while isOutSideOperation is set, although EffectPlay still runs.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;

namespace AltaZa
{
    /// <summary>
    /// イクのスキルチャージを目に見える形にしたもの
    /// </summary>
    class IkuSkillCharge : Attack
    {
        private enum STATE
        {
            Move,			//移動.
            Blast,          //炸裂.
            Dead,			//破棄
        }
        private STATE state;
        public IkuSkillCharge(Charctor p)
            : base("thunder", 4, 1, 32,32, false, 7f, p, 30,9f, 1f)
        {
            type = TYPE.Special;
            state = STATE.Move;
            _rect = new Rectangle(0, 0, imageWitdh, imageHeight);
        }
        public override void Update()
        {
            // Once disappearing, the state step is skipped, and the orb becomes Dead only when
            // Disappear() reports that it has finished.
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
                    case STATE.Blast:
                        Blast();
                        break;
                    case STATE.Dead:
                        break;

                }
                // The sprite row changes every five frames and cycles through rows 0 to 3. theta
                // grows by 2 every frame, which spins the drawn sprite.
                frameCount++;
                if (frameCount % 5 == 0)
                {
                    animationFrame++;
                    if (animationFrame >= 4)
                    {
                        animationFrame = 0;
                    }
                }
                _rect.Y = imageHeight * animationFrame;
                theta += 2f;
            }
        }
        private void Move()
        {
            // The velocity is built from the current speed before the speed is reduced, so the
            // first frame moves at full speed. Speed is only lowered while it is positive, so from
            // 7 it falls by 0.2 per frame to roughly zero and the orb coasts to a stop.
            _v = Poler(_direction, _speed);
            time--;
            _position += _v;
            if (_speed > 0)
                _speed-=0.2f;
            // Blast begins once time drops below 0.
            if (time < 0)
            {
                state = STATE.Blast;
            }
        }
        private void Blast()
        {
            // Starting from a scale of 1, this takes 21 frames to exceed 3 (1 + 0.1 × 21 = 3.1).
            _scale += 0.1f;
            if (_scale > 3)
            {
                //それぞれに45度separateさせて出す。
                Vector2 v;
                for(int i = 0;i < 4;i++)
                {
                    // The children are offset at 45, 135, 225 and 315 degrees, each 30 units from
                    // the centre. The same angle is passed as each child's direction, so every
                    // child travels outward along the line of its own offset.
                    v = Poler(90 * i + 45,30);
                    BlastBullet tmp = new BlastBullet(parent, (short)(90*i+45), _position+v);
                    MainForm.AddReserved(tmp);  //予約でアタック生成
                }
                state = STATE.Dead;
            }
        }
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
            if (disappearFlag == false)
            {
                state = STATE.Dead;
            }
        }
        public override void ColledAction(BaseCharactor b)
        {
            if (b is Charctor)
            {
                //あたる
                Charctor tmp = b as Charctor;
                if (!CheckParent(tmp))
                {
                    if (!tmp.IsUnvFlag)
                    {
                        // The knockback direction is the angle from the orb's centre to the
                        // target, so targets are pushed outward from the orb.
                        short dir = (short)MyMath.PolarTheta(_position, tmp.Position);
                        EffectDamage tmpDamage = new EffectDamage(20f, 10, true, dir);
                        tmp.SetEffect(tmpDamage);
                    }
                    GameSystem.AddBlastEffect(_position);
                    tmp.HitParent = parent;    //コンボ用
                }
            }
            else if (b is Box)
            {
                GameSystem.AddBlastEffect(_position);
            }
        }
        /// <summary>
        /// 2つ目の炸裂オブジェクト
        /// </summary>
        private class BlastBullet : Attack
        {
            private enum STATE
            {
                Move,			//移動.
                Blast,          //炸裂.
                Dead,			//破棄
                Stay,            //止まる
            }
            /// <summary>
            /// The constructor does not assign state, so it starts at the enum's default value,
            /// Move, which is the first member.
            /// </summary>
            private STATE state;
            public BlastBullet(Charctor p, short dir, Vector2 pos)
                : base("thunder", 4, 1, 32, 32, false, 3f, p, 30, 9f, 1f)
            {
                type = TYPE.Special;
                _position = pos;
                _direction = dir;
                _rect = new Rectangle(32, 0, imageWitdh, imageHeight);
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
                        case STATE.Blast:
                            Blast();
                            break;
                        case STATE.Dead:
                            break;
                        case STATE.Stay:
                            Stay();
                            break;

                    }
                    frameCount++;
                      // animationFrame is changed only inside the state steps; this line just maps
                      // it to the sprite row.
                      _rect.Y = imageHeight * animationFrame;
                    theta += 2f;
                }
            }
            private void Move()
            {
                // Unlike the outer orb, Move advances the sprite row every frame and wraps it at
                // animationFrameMax.
                animationFrame++;
                if (animationFrame >= animationFrameMax)
                    animationFrame = 0;
                // The bullet moves only while time is above 10. For the last frames before Stay it
                // stands still while the counter runs out.
                if (time > 10)
                {
                    _v = Poler(_direction, _speed);
                    _position += _v;
                }
                time--;
                if (time < 0)
                {
                    // Stay then holds position for 61 frames (time 60 down to -1) before Blast
                    // starts.
                    state = STATE.Stay;
                    time = 60;
                }
                // Column 32 holds the travelling sprite. Stay leaves the column unchanged, and
                // Blast switches it to 64.
                _rect.X = 32;
            }
            private void Stay()
            {
                animationFrame ++;
                if(animationFrame >= animationFrameMax)
                    animationFrame = 0;
                time--;
                if (time < 0)
                {
                    state = STATE.Blast;
                }
            }
            private void Blast()
            {
                // Scale grows by 10% per frame. From 1 it passes 2 after 8 frames (1.1^8 ≈ 2.14),
                // and the row cycles from 0 to 2 in the meantime.
                _scale *= 1.1f;
                animationFrame++;
                if (animationFrame > 2)
                {
                    animationFrame = 0;
                }
                if (_scale > 2)
                {
                        state = STATE.Dead;
                }

                _rect.X = 64;
            }
            public override void ColledAction(BaseCharactor b)
            {
                if (b is Charctor)
                {
                    //あたる
                    Charctor tmp = b as Charctor;
                    if (!CheckParent(tmp))
                    {
                        if (!tmp.IsUnvFlag)
                        {
                            short dir = (short)MyMath.PolarTheta(_position, tmp.Position);
                            // Same outward knockback as the orb, but the damage effect is built
                            // with smaller values (15 and 3 instead of 20 and 10).
                            EffectDamage tmpDamage = new EffectDamage(15f, 3, true, dir);
                            tmp.SetEffect(tmpDamage);
                        }
                        GameSystem.AddBlastEffect(_position);
                        tmp.HitParent = parent;    //コンボ用
                    }
                }
                else if (b is Box)
                {
                    GameSystem.AddBlastEffect(_position);
                }
            }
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
                if (disappearFlag == false)
                {
                    state = STATE.Dead;
                }
            }
        }
    }
}
