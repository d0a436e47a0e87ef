/*
 * Drill dash that carries its owner along: after a short backward wind-up it lunges forward, and
 * on a hit it slows to a crawl before ending. Init must be called before each use. It resets the
 * flags, places the drill 15 units ahead of the parent along the parent's facing and sets the
 * wind-up length. Update forces Dead when the parent is in hit stop, falling or outside operation,
 * then runs Back, Move or Stay. Each of these steps moves the drill and the parent by the same
 * vector, so the two stay together.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;

namespace AltaZa
{
    class IkuDrill : Attack
    {
        private enum STATE
        {
            Back,		//敵位置の初期化
            Move,		//移動.
            Stay,       //スローになる
            Dead,		//破棄
        }
        private STATE state;
        public IkuDrill(Charctor p)
            : base("meny", 1, 1, 16, 32, false, 5, p,5, 6f,1)
        {
            state = STATE.Back;
            _rect = new Rectangle(80, 240, imageWitdh, imageHeight);
            type = TYPE.Blow;
        }
        public void Init(Charctor p,int _time,float speed)
        {
            state = STATE.Back;
            _hitflag = true;
            _drawFlag = true;
            _flag = true;
            
            _speed = speed;
            _direction = parent.Direction;
            _position = Parent.Position + Poler(_direction, 15);
            time = _time;
            theta = MyMath.Rad(_direction);
            _v = Poler(_direction, _speed);
            // Only facings 315, 45 and 0 use draw priority 1; every other facing uses 3.
            if (_direction == 315 || _direction == 45 || _direction == 0)
            {
                drawPriorty = 1;
            }
            else
            {
                drawPriorty = 3;
            }
        }
        public override void Update()
        {
            if (parent.IsHitStop ||parent.IsFall||parent.IsOutSideOperation)
            {
                state = STATE.Dead;
            }
            switch (state)
            {
                case STATE.Back:
                    Back();
                    break;
                case STATE.Move:
                    Move();
                    break;
                case STATE.Stay:
                    Stay();
                    break;
            }
            c.CheckOfFloat();
        }
        /// <summary>
        /// 当たり判定を作らず、向きを反対に戻す。
        /// </summary>
        private void Back()
        {
            // The wind-up cannot hit. Each frame it pulls both drill and parent 0.5 units
            // backward. With _time 5 that lasts six frames (time 4 down to -1), a pull of 3 units,
            // before the lunge starts.
            _hitflag = false;
            time--;
            Microsoft.DirectX.Vector2 ve = Poler(_direction + 180, 0.5f);
            _position += ve;
            parent.Position += ve;
            if (time < 0)
            {
                state = STATE.Move;
                // The lunge lasts 11 frames, from time 10 down to -1, and hitting is switched back
                // on for it.
                time = 10;
                MainForm.SetOfSound("drill");
            }
        }

        private void Move()
        {
            _hitflag = true;
            time--;
            _position += _v;
            parent.Position += _v;
            if (time < 0)
            {
                state = STATE.Dead;
            }
        }
        /// <summary>
        /// スローになる
        /// </summary>
        private void Stay()
        {
            time--;
            _position += _v;
            parent.Position += _v;
            if (time < 0)
            {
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
                Charctor location = b as Charctor;
                if (!CheckParent(location))
                {
                    
                    // An invulnerable character takes no damage, but still triggers the blast
                    // effect and the HitParent record.
                    if (!location.IsUnvFlag)
                    {
                        EffectDamage tmp = new EffectDamage(0.9f, 3, false, _direction);
                        location.SetEffect(tmp);
                    }
                    GameSystem.AddBlastEffect(_position);
                    location.HitParent = parent;    //コンボ用

                    // Only the first hit switches to Stay, which adds 20 more frames at speed 0.5
                    // while still carrying the parent. Later hits during Stay still apply damage
                    // but do not restart the timer.
                    if (state != STATE.Stay)
                    {
                        state = STATE.Stay;
                        time = 20;
                        _speed = 0.5f;
                        _v = Poler(_direction, _speed);
                    }
                }
            }
            else if (b is Box)
            {
                GameSystem.AddBlastEffect(_position);
            }
        }
    }
}
