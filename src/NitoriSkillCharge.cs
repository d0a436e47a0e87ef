/*
 * Moves a projectile straight ahead by adding _v every frame, unless it is disappearing or
 * IsOutSideOperation is set. Each Death plays a heavy explosion sound and queues a FlanBomb at its
 * position. Disappear returning true while disappearFlag is set also ends it.
 */
using System.Drawing;

namespace AltaZa
{
    internal class NitoriSkillCharge : Attack
    {
        enum STATE
        {
            Stay,
            Move,
            Dead,
        }
        STATE state;

        public NitoriSkillCharge(string _name, int frameMax, int patternMax, int width, int height, bool _hasAnime, float speed, Charctor p, int _time, float range, float scale)
            :base(_name,frameMax,patternMax,width,height,_hasAnime,speed,p,_time,range,scale)
        {
            state = STATE.Move;
            _rect = new Rectangle(32, 80, imageWitdh, imageHeight);
            type = TYPE.Gun;
        }

        public override void Update()
        {
            // While disappearFlag is set, Disappear is the only work done; a true result ends the
            // shot.
            if (disappearFlag)
            {
                if (Disappear())
                {
                    state = STATE.Dead;
                }
            }
            else
            {

                // EffectPlay runs before the outside-operation check, so effects keep ticking even
                // when movement is held.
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
            // _v is not assigned in this class, so the travel comes from whatever the base class
            // or the creator left in it.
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
            MainForm.SetOfSound("heavybomb");
            // The bomb is queued on every call, whether or not disappearFlag kept the state from
            // changing, so each Death call adds one.
            MainForm.AddReserved(new FlanBomb(_position, 40f) { Scale = 2 });
        }
    }
}
