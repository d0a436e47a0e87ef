/*
 * A reusable net that is built dead, thrown by Init, and then runs through Move, Catch and Dead.
 * In Move it flies along a velocity fixed at Init. The first character it touches that passes
 * CheckParent and is not IsUnvFlag stops it on that spot, receives an EffectYamameNet, and
 * switches the net to Catch. In Catch the net stays put until its time runs out. Attacks from
 * other parents are passed to CheckIsDestraction.
 */
using System.Drawing;

namespace AltaZa
{
    /// <summary>
    /// ヤマメの網。まっすぐ飛び、当たったキャラクターに EffectYamameNet を渡してその場に捕らえる。
    /// 網は捕らえてから time の間残り、網が消えると相手も放される。使い回すので Init で投げる。
    /// </summary>
    class YamameSkill : Attack
    {
        enum STATE { Move, Catch, Dead }
        STATE state;

        public YamameSkill(Charctor p)
            : base("yamamenet", 1, 1, 32, 32, false, 5f, p, 0, 12, 1)
        {
            _rect = new Rectangle(0, 0, imageWitdh, imageHeight);
            type = TYPE.Gun;
            // Init されるまでは死んだ状態で待つ
            state = STATE.Dead;
        }

        public void Init(Charctor p)
        {
            parent = p;
            _position = p.Position + Poler(p.Direction, 10);
            _direction = p.Direction;
            // The velocity is fixed here, so turning the thrower later does not bend the throw.
            _v = Poler(_direction, _speed);
            time = 40;
            // Reset for reuse, so a net that was caught or faded before can hit again.
            _hitflag = true;
            disappearFlag = false;
            c.Initialize();
            state = STATE.Move;
        }

        public override void Update()
        {
            if (disappearFlag)
            {
                if (Disappear())
                    state = STATE.Dead;
            }
            else
            {
                switch (state)
                {
                    case STATE.Move:
                        Move();
                        break;
                    case STATE.Catch:
                        Catch();
                        break;
                    case STATE.Dead:
                        break;
                }
                c.CheckOfFloat();
            }
        }

        void Move()
        {
            _position += _v;
            // Move shares Catch's countdown, so a throw that catches nothing lasts 41 updates from
            // time 40.
            Catch();
        }

        void Catch()
        {
            // 捕らえた後は止まったまま網の時間を数える
            time--;
            // Sets Dead directly, which skips Death and any fade.
            if (time < 0)
                state = STATE.Dead;
        }

        public override void ColledAction(BaseCharactor b)
        {
            if (b is Charctor)
            {
                Charctor ch = b as Charctor;
                // Only in Move, so one throw catches at most one character.
                if (state == STATE.Move && !CheckParent(ch) && !ch.IsUnvFlag)
                {
                    // 相手の今の位置に網を止め、網の時間だけそこに留める
                    _position = ch.Position;
                    // The same 60 goes to the net's own countdown and to the EffectYamameNet.
                    time = 60;
                    ch.SetEffect(new EffectYamameNet(time, this, _position));
                    ch.HitParent = parent;
                    GameSystem.AddBlastEffect(_position);
                    _hitflag = false;
                    state = STATE.Catch;
                }
            }
            else if (b is Attack)
            {
                Attack a = b as Attack;
                if (!CheckParent(a.Parent))
                    CheckIsDestraction((TYPE)a.Type);
            }
        }

        public override bool IsDead()
        {
            if (state == STATE.Dead)
                return true;
            return false;
        }

        public override void Death()
        {
            base.Death();
            // If base.Death started a fade, Update's Disappear branch sets Dead when the fade
            // ends; otherwise the net ends here.
            if (!disappearFlag)
                state = STATE.Dead;
        }
    }
}
