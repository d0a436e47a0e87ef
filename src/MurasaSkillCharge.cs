/*
 * Runs a thrown object through a grow, fly, wait, come-back cycle. Init resets it from the parent
 * and starts it in Big, where it scales up before arming hits. Move then accelerates it until
 * MapChip.PositionConvert gives X of -1, and Stop waits out time. Return homes on the parent with
 * rising speed and calls Death within 15 units. The constructor leaves it Dead, so it idles until
 * Init runs. ColledAction hands effectList[0] to struck characters after aiming it from this
 * object toward them.
 */
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX;
using System.Drawing;

namespace AltaZa
{
    internal class MurasaSkillCharge : Attack
    {
        enum STATE
        {
            Big,
            Move,
            Dead,
            Stop,
            Return,
        }
        STATE state;

        public MurasaSkillCharge(string _name, int frameMax, int patternMax, int width, int height, bool _hasAnime, float speed, Charctor p, int _time, float range, float scale )
            :base(_name,frameMax,patternMax,width,height,_hasAnime,speed,p,_time,range,scale)
        {
            state = STATE.Dead;

            _rect = new Rectangle(49, 304, imageWitdh, imageHeight-1);
            type = TYPE.Special;
            // theta is the rotation handed to drawing; while flying out it points 180 degrees from
            // the travel direction.
            theta = MyMath.Rad(_direction + 180);
            _hitflag = false;
        }

        public void Init(Charctor p, float speed,int _time)
        {
            parent = p;
            // Big adds 0.1 per frame from this 0.1, so the scale reaches 2 after about 19 or 20
            // frames, and only then are hits turned on.
            _scale = 0.1f;
            state = STATE.Big;
            _direction = p.Direction;
            _hitflag = false;
            _flag = true;
            _drawFlag = true;
            _speed = speed;
            _position = parent.Position;
            theta = MyMath.Rad(_direction + 180);
            time = _time;
        }

        public override void Update()
        {
            // Death sets the state to Dead, and the switch below has no Dead case, so a dead
            // parent stops all further movement this frame.
            if (parent.IsDead())
            {
                Death();
            }

            
            if(isOutSideOperation)
            {
                return;
            }

            switch(state)
            {
                case STATE.Move:
                    Move();
                    break;
                case STATE.Stop:
                    Stop();
                    break;
                case STATE.Return:
                    Return();
                    break;
                case STATE.Big:
                    Big();
                    break;
            }
            c.CheckOfFloat();
        }

        private void Big()
        {
            if (_scale < 2)
            {
                _scale += 0.1f;
            }
            else
            {
                state = STATE.Move;
                _hitflag = true;
            }
        }

        private void Move()
        {
            _v = Poler(_direction, _speed);
            _position += _v;
            // Speed grows 0.07 per frame; a start speed of 3 becomes 3.7 after ten frames.
            _speed += 0.07f;

            // A converted X of -1 stops the flight, with a sound played once on the switch to
            // Stop.
            if (MapChip.PositionConvert(this).X == -1)
            {
                state = STATE.Stop;
                MainForm.SetOfSound("pless");
            }
                

            theta = MyMath.Rad(_direction + 180);
        }

        private void Stop()
        {
            if(time > 0)
            {
                time--;
            }
            else
            {
                state = STATE.Return;
                // The way back restarts slow, at 0.1, and Return adds 0.06 each frame.
                _speed = 0.1f;
            }
        }

        private void Return()
        {
            // The heading is recomputed toward the parent every frame, so the object follows the
            // parent even while it moves.
            _direction = (short)MyMath.PolarTheta(_position, parent.Position);
            _v = Poler(_direction, _speed);
            _position += _v;
            _speed += 0.06f;
            theta = MyMath.Rad(_direction );
            // Ending by distance rather than by time means the object is finished only once it
            // actually reaches the parent.
            if(MyMath.Hypotenuse(_position,parent.Position) < 15)
            {
                Death();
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
            state = STATE.Dead;
        }

        public override void ColledAction(BaseCharactor b)
        {
            // Only characters that CheckParent does not match and that lack IsUnvFlag take the
            // hit.
            if (b is Charctor && !CheckParent(b as Charctor)&& ! (b as Charctor).IsUnvFlag)
            {

                SetBulletData(30,false,false,40,true);
                // The direction is written into effectList[0] before that same instance is handed
                // to the target, so the target receives the updated direction.
                SetDamageDirection(b);
                (b as Charctor).SetEffect(effectList[0]);
                (b as Charctor).HitParent = parent;
                GameSystem.AddBlastEffect( b.Position);
            }            
        }

        private void SetDamageDirection(BaseCharactor b)
        {
            // The cast requires effectList[0] to be an EffectDamage; any other effect type there
            // throws InvalidCastException.
            EffectDamage e = (EffectDamage)effectList[0];
            e.Direction = (int)MyMath.PolarTheta(_position, b.Position);
        }

    }

    
}
