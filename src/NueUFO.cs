/*
 * Disguise that carries another attack hidden inside it and flies it around as a saucer. It copies
 * the hidden attack's type, anti flags and position, fades in during Stay, then in Move travels in
 * a straight line while rocking its sprite. It bounces off the field edges a random two to four
 * times. Every collision is forwarded to the hidden attack. Once the UFO itself is dead the hidden
 * attack is made drawable, and once the hidden attack is dead the UFO stops hitting and starts
 * disappearing.
 */
using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;

namespace AltaZa
{
    /// <summary>
    /// 移動系のNuek.
    /// </summary>
    class NueUFO : Attack
    {
        private enum STATE
        {
            Stay,           //発射遅延.
            Move,           //移動.
            Dead,           //破棄
            Reflection,     //反射.
        }
        //隠されているオブジェクト(実弾系).
        private Attack hiddenObj;
        private STATE state;        //内部状態
        private bool isRotateLeft;  //回転の方向.

        private int MaxReflection;  //反射の最大値.
        private int reflecCount;    //反射のカウント数。
        public NueUFO(Charctor p,Attack hidden)
            : base("meny", 1, 1, 32, 32, false, 3.0f, p, randomCore.Next(200,600), 10f, 1f)
        {
            state = STATE.Stay;
            _rect = new Rectangle(256+32*randomCore.Next(0,3), 271, imageWitdh, imageHeight);
            _v = Poler(_direction, _speed);
            theta = 0;
            isRotateLeft = true;
            hiddenObj = hidden;
            // The UFO takes the hidden attack's type and anti flags, so collision rules that check
            // them see the hidden attack's values.
            type = (TYPE)hiddenObj.Type;
            antiAttack = hiddenObj.IsAntiAttack;
            antiGun = hiddenObj.IsAntiGun;
            _position = hiddenObj.Position;
            // A random heading from 0 to 359 is also written to the hidden attack's damage effect,
            // when it has one, so the knockback matches the flight direction.
            _direction = (short)randomCore.Next(0,360);
            _v = Poler(_direction, _speed);
            if (hiddenObj.SearchOfDamageEffect() != null)
            {
                hiddenObj.SearchOfDamageEffect().Direction = _direction;
            }
            // Next(2, 5) yields 2 to 4 bounces.
            MaxReflection = randomCore.Next(2,5);
            _hitflag = false;
            c.Alpha = 0;
            theta = MyMath.Rad(randomCore.Next(-40, 40));//初期角度を少しランダムにする.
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
                    case STATE.Stay:
                        Stay();
                        break;
                    case STATE.Move:
                        Move();
                        break;
                    case STATE.Reflection:
                        Reflection();
                        break;
                    case STATE.Dead:
                        break;
                }
                c.CheckOfFloat();
            }
        }
        /// <summary>
        /// 出現モーションの代わり.
        /// </summary>
        private void Stay()
        {
                // Alpha rises by 4 per frame from 0, and collisions stay off until it passes 255.
                c.Alpha += 4;
            if (c.Alpha > 255)
            {
                _hitflag = true;
                state = STATE.Move;
            }
        }
        /// <summary>
        /// UFO移動
        /// </summary>
        private void Move()
        {

            // The sprite rocks between -40 and +40 degrees at 3 degrees per frame, reversing once
            // it passes either limit.
            if (theta > MyMath.Rad(40))         //回転の処理
                isRotateLeft = true;
            else if (theta < MyMath.Rad(-40))
                isRotateLeft = false;
            theta += MyMath.Rad((isRotateLeft ? -3 : 3));
            
            

            _position += _v;

            // Once the bounce budget is used up, this check no longer fires and the UFO keeps
            // flying in a straight line.
            if ((_position.X < 30 || _position.X > 640 || _position.Y < 30 || _position.Y > 450)
                && MaxReflection > reflecCount)
            {
                state = STATE.Reflection;
            }
        }

        /// <summary>
        /// 反射方向を定める.
        /// </summary>
        private void Reflection()
        {
            // The loops bring the heading into the range 0 to 360 so that 90 and 270 can match;
            // for example, -270 becomes 90.
            while (_direction < 0)
            {
                _direction += 360;
            }
            while(_direction > 360)
            {
                _direction -= 360;
            }
            switch (_direction)
            {
                case 90:
                case 270:
                    // Headings 90 and 270 are always negated. For other headings, negation is used
                    // at the left or right bound and 180 minus the heading at the top or bottom.
                    // For example, 30 at the top becomes 150, and 30 at the left becomes -30.
                    _direction *= -1;
                    break;
                default:
                    if (_position.X < 30 || _position.X > 640)
                    {
                        _direction *= -1;
                    }
                    else
                    {
                        _direction = (short)(_direction * -1 + 180);
                    }
                    break;
            }
            _v = Poler(_direction, _speed);
            state = STATE.Move;
            reflecCount ++;
            if (hiddenObj.SearchOfDamageEffect() != null)
            {
                hiddenObj.SearchOfDamageEffect().Direction = _direction;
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
            // The hidden attack is ended together with the UFO only when the UFO is more than 100
            // units beyond the field's edges.
            if(PositionX < -100 ||PositionX > 700 
                || PositionY < -100 || PositionY > 480+100){
                    hiddenObj.Death();
                }
            
        }
        public override void ColledAction(BaseCharactor b)
        {
            if (b is Charctor)
            {
                Charctor tmp = b as Charctor;
                // Touching any character other than the owner calls Death on the UFO, and the
                // check below then reveals the hidden attack.
                if (!CheckParent(tmp))
                    Death();  
            }
            else if (b is Box)
            {
                GameSystem.AddBlastEffect(_position);
            }
            else if (b is Attack)
            {
                Attack atk = b as Attack;
                // Another attack is affected only if it does not belong to this UFO's owner and
                // its type passes CheckIsDestraction. It then receives this UFO's own effects.
                if (!CheckParent(atk.Parent))
                {
                    if (CheckIsDestraction((TYPE)atk.Type))
                    {
                        atk.SetEffect(effectList);
                    }
                }
            }
                hiddenObj.ColledAction(b);  //内容オブジェクトにも渡しておく。
            if (IsDead())   //死んでいたら中身を見せる
            {
                hiddenObj.DrawFlag = true;
            }
            if (hiddenObj.IsDead())     //内容オブジェクトも死んでいたらNueUFOも行動を止める
            {
                _hitflag = false;
                disappearFlag = true;
            }
        }
    }
}
