using System.Drawing;
using Microsoft.DirectX;

namespace AltaZa
{
    /// <summary>
    /// ペンダント本体
    /// The pendant item's helper. It circles its holder, knocks away the other fighters it touches
    /// and, being Special, cancels the shots it meets. It ends when ItemPendant tells it to (600
    /// held frames, or the item is replaced), when the holder falls or dies, or when a Special or
    /// Laser attack cancels it.
    /// </summary>
    class Pendant : Attack
    {
        STATE state;
        int angle;

        public Pendant(Charctor p, ItemPendant mother)
            : base("meny", 1, 1, 32, 32, false, 0, p, 0, 10, 1)
        {
            _rect = mother.Rectangle;
            type = TYPE.Special;
            state = STATE.Move;
            angle = p.Direction;
            _position = p.Position + Poler(angle, 40);
        }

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
                if (isOutSideOperation) { return; }

                // 40 pixels out from the holder, 6 degrees further round each frame.
                angle = (angle + 6) % 360;
                _position = parent.Position + Poler(angle, 40);

                if (parent.IsFall || parent.IsDead())
                {
                    Death();
                }
                c.CheckOfFloat();
            }
        }

        public override void ColledAction(BaseCharactor b)
        {
            if (b is Charctor && !CheckParent(b as Charctor) && !(b as Charctor).IsUnvFlag)
            {
                // Knocked away from the holder. The pendant stays.
                EffectDamage e = new EffectDamage(10, 20, true, (int)MyMath.PolarTheta(parent.Position, b.Position));
                (b as Charctor).SetEffect(e);
                (b as Charctor).HitParent = parent;
                GameSystem.AddBlastEffect(_position);
            }
            else if (b is Attack && !CheckParent((b as Attack).Parent))
            {
                CheckIsDestraction((TYPE)(b as Attack).Type);
            }
        }

        public override bool IsDead()
        {
            return state == STATE.Dead;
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
            Move, Dead
        }
    }
}
