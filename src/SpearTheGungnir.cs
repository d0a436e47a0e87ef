/*
 * Flies a laser-type shot straight ahead by adding _v each frame, with the same disappear,
 * EffectPlay and outside-operation handling as the other shots. HasCollied replaces the base hit
 * test with a small square around _position that turns with _direction. ColledAction damages a
 * non-parent character in the travel direction unless IsUnvFlag is set, and shows a blast. It also
 * blasts on a Box.
 */
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX;
using System.Drawing;

namespace AltaZa
{
    internal class SpearTheGungnir : Attack
    {
        enum STATE
        {
            Stay,
            Move,
            Dead,
        }
        STATE state;
        Vector2 laserRange;

        public SpearTheGungnir(string _name, int frameMax, int patternMax, int width, int height, bool _hasAnime, float speed, Charctor p, int _time, float range, float scale)
            :base(_name,frameMax,patternMax,width,height,_hasAnime,speed,p,_time,range,scale)
        {
            state = STATE.Move;
            _rect = new Rectangle(0, 368, imageWitdh, imageHeight);
            type = TYPE.Laser;
            laserRange = new Vector2(imageWitdh, imageHeight);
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

                if (isOutSideOperation)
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

        private void Move()
        {
            // _v is not assigned in this class, so the travel comes from the base class or the
            // creator.
            _position += _v;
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
                return true;
            return false;
        }

        public override void Death()
        {
            base.Death();
            if (!disappearFlag)
            {
                state = STATE.Dead;
            }
        }

        public override void ColledAction(BaseCharactor b)
        {
            if (b is Charctor)
            {
                Charctor c = b as Charctor;
                // Targets on the parent's side are ignored; a target with IsUnvFlag still gets a
                // blast and HitParent but no damage.
                if (CheckParent(c) == false)
                {
                    if(! c.IsUnvFlag)
                    {
                        EffectDamage e = new EffectDamage(20, 30, true, _direction);
                        c.SetEffect(e);
                    }
                    GameSystem.AddBlastEffect(_position);
                    c.HitParent = parent;
                }
                
            } else if(b is Box)
            {
                GameSystem.AddBlastEffect (_position);
            }
        }

        public override bool HasCollied(BaseCharactor b)
        {
            // Corners lie 20 units from _position at 135, 45, -45 and -135 degrees off the facing,
            // forming a square about 28.3 units wide (20 * √2). Each test starts at one corner and
            // runs along the edge toward the next.
            Vector2 extra = Poler(_direction + 135, 20);
            float crs = 0;
            Vector2 vec;

            vec = b.Position - (_position + extra);
            // For _direction 0, the corner at 135 degrees and the edge heading 0 form the first
            // side.
            crs = Vector2.Ccw(Poler(_direction, 1), vec);
            if (crs > 0)
                return false;

            extra = Poler(_direction + 45, 20);
            vec = b.Position - (_position + extra);
            crs = Vector2.Ccw(Poler(_direction - 90, 1), vec);
            if (crs > 0)
                return false;

            extra = Poler(_direction + -45, 20);
            vec = b.Position - (_position + extra);
            crs = Vector2.Ccw(Poler(_direction + 180, 1), vec);
            if (crs > 0)
                return false;

            extra = Poler(_direction - 135, 20);
            vec = b.Position - (_position + extra);
            crs = Vector2.Ccw(Poler(_direction + 90, 1), vec);
            if (crs > 0)
                return false;


            // b counts as hit only when all four cross products are zero or negative, meaning it
            // lies on the same side of every edge.
            return true;
        }
    }
}
