/*
 * Runs a paired special attack whose two instances are linked through Brother. Init launches each
 * one from the parent's position toward a fixed point, either above or below. Update then steps it
 * through Move, Wait, Big, Rolling and Dead. Each instance waits at its point until its partner
 * has also arrived, then both switch to Big together, grow, linger while the timer counts down,
 * and shrink away. Death on either one also kills the partner. Damage scales with the joule value
 * given to Init.
 */
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace AltaZa
{
    class MeltDown : Attack
    {
        STATE state;
        Vector2 arrivedPoint;
        /// <summary>
        /// Partner instance. Wait reads and writes its state and Death cascades to it, so it must
        /// be assigned through Brother before either instance reaches those steps.
        /// </summary>
        MeltDown brother;

        /// <summary>
        /// Charge value from Init, divided by 400 in ColledAction. For example, 400 gives a base
        /// damage of 20 and 200 gives 10.
        /// </summary>
        float joulePoint;

        public MeltDown(string _name,
            int frameMax,
            int patternMax,
            int width,
            int height,
            bool _hasAnime,
            float speed,
            Charctor p,
            int _time,
            float range,
            float scale,
            bool directionOfup
            )
            : base(
            _name,
            frameMax,
            patternMax,
            width,
            height,
            _hasAnime,
            speed,
            p,
            _time,
            range,
            scale)
        {
            _rect = new Rectangle(64, 144, imageWitdh, imageHeight);
            type = TYPE.Special;
            state = STATE.Stay;
            c.Alpha = 192;
            arrivedPoint = directionOfup ? new Vector2(320, -70)
                : new Vector2(320, 560);
        }

        public void Init(float joule)
        {
            joulePoint = joule;
            _position = parent.Position;
            _drawFlag = true;
            _hitflag = true;
            _flag = true;

            // Starts small. Big multiplies the scale by 1.5 each frame until it reaches 8, which
            // from 0.5 takes seven frames (0.5·1.5^7 ≈ 8.54).
            _scale = 0.5f;

            float r = MyMath.PolarTheta(_position, arrivedPoint);

            // The angle is cut to a short before Poler turns it into a velocity, and that velocity
            // stays fixed for the whole of Move, so the path is a straight line.
            _v = Poler((short)r, _speed);

            state = STATE.Move;

            // Frames the fully grown pair lingers in Rolling before it starts to shrink.
            time = 300;
        }

        public MeltDown Brother
        {
            set { brother = value; }
        }

        //アップデート
        public override void Update()
        {
            switch (state)
            {
                case STATE.Move:
                    Move();
                    break;
                case STATE.Big:
                    Big();
                    break;
                case STATE.Rolling:
                    Rolling();
                    break;
                case STATE.Wait:
                    Wait();
                    break;
            }
            theta += 0.01f;
        }

        //共通
        void Move()
        {
            // If the parent is in hit stop, falling or out of operation, the attack is cancelled
            // in flight, and Death cancels the brother too.
            if (parent.IsHitStop || parent.IsFall ||
                parent.IsOutSideOperation)
            {
                Death();
            }

            _position += _v;

            // Arrival uses a 10-unit tolerance, because a fixed step rarely lands exactly on the
            // point.
            if (MyMath.Hypotenuse(arrivedPoint, _position) <= 10)
            {
                state = STATE.Wait;
            }
        }

        void Wait()
        {
            // Only the second one to arrive triggers this. It sets both states at once, so the
            // pair grows in step and the sound plays a single time; after that, neither instance
            // is in Wait.
            if (brother.state == STATE.Wait)
            {
                state = STATE.Big;
                brother.state = STATE.Big;
                MainForm.SetOfSound("meteo");
            }
        }

        void Big()
        {
            _scale *= 1.5f;
            if (_scale >= 8)
            {
                state = STATE.Rolling;
            }
        }

        void Rolling()
        {
            --time;
            if (time < 0)
            {
                // Once time drops below zero, the scale decays by 10% per frame. From about 8.54
                // it takes roughly 43 frames to fall below 0.1.
                _scale *= 0.9f;
                if (_scale < 0.1f)
                {
                    state = STATE.Dead;
                }
            }
        }

        public override bool IsDead()
        {
            if (state == STATE.Dead)
            {
                return true;
            }
            else return false;
        }

        public override void Death()
        {
            base.Death();
            // When disappearFlag is false, the instance dies at once and takes its partner with
            // it. The partner's own check sees this one already dead, so the calls do not bounce
            // back and forth.
            if (!disappearFlag)
            {
                state = STATE.Dead;
                if (!brother.IsDead())
                {
                    brother.Death();
                }
            }
        }

        public override void ColledAction(BaseCharactor b)
        {
            if (b is Charctor && !CheckParent(b as Charctor) &&
                !(b as Charctor).IsUnvFlag)
            {

                // Damage is 20 × joule/400, so a joule of 600 gives 30.
                SetBulletData(20 * (joulePoint / 400), false, false, 40, true);
                SetDamageDirection(b);
                (b as Charctor).SetEffect(effectList[0]);
                (b as Charctor).HitParent = parent;

                GameSystem.AddBlastEffect(b.Position);
            }
        }

        void SetDamageDirection(BaseCharactor b)
        {
            EffectDamage e = effectList[0] as EffectDamage;
            // Knockback points from this attack's centre toward the target.
            e.Direction = (int)MyMath.PolarTheta(
                _position,
                b.Position);
        }

        enum STATE
        {
            Stay,
            Move,
            Big,
            Wait,
            Dead,
            Rolling
        }
    }
}
