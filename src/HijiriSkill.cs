/*
 * Moves its holder rather than itself. After Init the skill is in Move, and each Update carries
 * the holder one step of _speed along the stored direction. The dash ends when the timer runs out,
 * or on a hit stop, a fall or outside control. Every one of these ends goes through Death, which
 * both marks the skill dead and clears the holder's IsAir.
 */
using Microsoft.DirectX;

namespace AltaZa
{
    /// <summary>
    /// 聖の空中ダッシュ。向いている方へ聖ごと飛ぶ。
    /// 飛んでいる間は IsAir なので穴の上も越えられる。使い回すので Init で飛び出す。
    /// </summary>
    class HijiriSkill : Attack
    {
        enum STATE { Move, Dead }
        STATE state;

        public HijiriSkill(Charctor p)
            : base("meny", 1, 1, 24, 32, false, 8f, p, 0, 0, 1)
        {
            // The dash itself is invisible and hits nothing; only the holder is moved.
            type = TYPE.None;
            _hitflag = false;
            _drawFlag = false;
            // Init されるまでは死んだ状態で待つ
            state = STATE.Dead;
        }

        public void Init(Charctor p)
        {
            parent = p;
            _position = p.Position;
            _direction = p.Direction;
            // Move counts this down once per call and ends the dash once it is below 0, so a dash
            // lasts 41 steps.
            time = 40;
            parent.IsAir = true;
            state = STATE.Move;
        }

        public override void Update()
        {
            switch (state)
            {
                case STATE.Move:
                    Move();
                    break;
                case STATE.Dead:
                    break;
            }
        }

        void Move()
        {
            // 被弾、落下、外からの操作で降りる
            if (parent.IsHitStop || parent.IsFall || parent.IsOutSideOperation)
            {
                Death();
                return;
            }
            // Keeps the holder facing the dash direction for the whole flight.
            parent.Direction = _direction;
            _v = Poler(_direction, _speed);
            parent.Position += _v;
            _position = parent.Position;

            time--;
            if (time < 0)
                Death();
        }

        public override bool IsDead()
        {
            if (state == STATE.Dead)
                return true;
            return false;
        }

        public override void Death()
        {
            state = STATE.Dead;
            parent.IsAir = false;
        }
    }
}
