/*
 * Drives an extending arm that grabs what it touches. Move pushes the tip out from the parent with
 * a reach that grows by accel each frame. ColledAction or a map check then calls Death, which
 * switches to Return. Return shrinks the reach back, carrying an Item, and on arrival goes to
 * Catch if a character was grabbed, otherwise Dead. A private dummy Charctor is the anchor for the
 * EffectStick handed to targets, and Update keeps it just ahead of the tip. SetRelease leads to
 * Release, which frees a held character with a damage effect, and Draw fills the gap with
 * segments.
 */
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX;
using AltaZa.Enemy;
using System.Drawing;

namespace AltaZa
{
    internal class NitoriSkill : Attack
    {       
        /// <summary>
        /// The values are fixed explicitly: Move 1, Return 2, Release 3, Dead 4, Catch 5. The
        /// field's default of 0 matches no member, so the switch does nothing until Init sets Move.
        /// </summary>
        enum STATE
        {
            Move = 1,
            Return,
            Release,
            Catch = 5,
            Dead = 4,
        }
        STATE state;

        //オブジェクトをキャッチしてるかどうか
        bool isCatch;

        //自分と発射点の距離
        float distance;

        /// <summary>
        /// Anchor whose position is reset every Update; the EffectStick built in Init is tied to
        /// it.
        /// </summary>
        Charctor dummy;

        /// <summary>
        /// Per-frame change of _speed, equal to the launch speed, so the reach grows and shrinks in
        /// equal steps.
        /// </summary>
        float accel;

        /// <summary>
        /// What the arm has taken hold of: a Charctor, an Item or an Attack, or null when nothing
        /// is held.
        /// </summary>
        BaseCharactor catchTarget;

        public NitoriSkill(string _name, int frameMax, int patternMax, int width, int height, bool _hasAnime, float speed, Charctor p,int _time,float range,float scale )
            :base(_name,frameMax,patternMax,width,height,_hasAnime,speed,p,_time,range,scale )
        {
            type = TYPE.None;

            _rect = new Rectangle(0, 0, imageWitdh, imageHeight);
            dummy = new Charctor();
        }

        public override void Update()
        {
            // When the parent is interrupted, any EffectStick on a held character is flagged for
            // deletion and the arm is set Dead. The Dead case below then does nothing.
            if(parent.IsHitStop || parent.IsOutSideOperation || parent.IsFall)
            {
                if(catchTarget != null)
                {
                    if(catchTarget is Charctor)
                    {
                        foreach (Effect e in (catchTarget as Charctor).Effect)
                        {
                            if (e is EffectStick)
                            {
                                (e as EffectStick).SetDelete();
                            }

                        }
                    }
                }
                dummy.Death();
                SetOfDeath();
            }

            switch(state)
            {
                case STATE.Move:
                    Move();
                    break;
                case STATE.Catch:
                    Catch();
                    break;
                case STATE.Return:
                    Return();
                    break;
                case STATE.Release:
                    Release();
                    break;
                case STATE.Dead:
                    break;

            }
            // This runs after the state step, so it overrides the position Catch gives dummy; the
            // anchor ends every frame 10 units ahead of the tip.
            dummy.Position = _position + Poler(_direction, 10);
            // Draw uses distance to decide how many segments to lay out.
            distance = MyMath.Hypotenuse(parent.Position, _position);
            if(catchTarget != null)
            {
                // A held character that falls is let go: its stick effects are cancelled and
                // isCatch is cleared. If that happens before the arm is back, Return ends in Dead
                // instead of Catch.
                if (catchTarget is Charctor && (catchTarget as Charctor).IsFall)
                {
                    foreach (Effect e in (catchTarget as Charctor).Effect)
                    {
                        if (e is EffectStick)
                        {
                            (e as EffectStick).SetDelete();
                        }
                           
                    }
                    catchTarget = null;
                    isCatch = false;
                }
            }
        }

        public void Init( Charctor p,float speed)
        {
            parent = p;
            _direction = parent.Direction;
            _position = parent.Position;
            _rect.X = 0;
            // The sprite row follows the facing in 45-degree steps; for example, direction 90
            // gives row 2, so Y = 2 * imageHeight (integer division).
            _rect.Y = _direction == 0 ? 0 : imageHeight * (_direction/45);
            _speed = speed;
            // For a launch speed of 4, Move places the tip at 4, 8, 12 ... units on successive
            // frames.
            accel = speed;
            state = STATE.Move;
            _flag = true;
            _drawFlag = true;
            _hitflag = true;
            _scale = 2;

            // A fresh dummy and a fresh EffectStick tied to it are made on every launch, replacing
            // whatever effectList held.
            dummy = new Charctor();

            EffectStick effect = new EffectStick(3, dummy, Vector2.Empty);
            effectList.Clear();
            effectList.Add(effect);
            isCatch = false;
            catchTarget = null;
            theta = 0;
        }

        private void Move()
        {
            _v = Poler(_direction, _speed);
            // The position is measured from the parent each frame rather than accumulated, so the
            // arm stays attached when the parent moves.
            _position = parent.Position + _v;
            _speed += accel;
            if (MapChip.PositionConvert(this).X == -1)
                Death();
        }

        private void Return()
        {
            // Source X 16 shows the holding frame on the way back, 0 when empty.
            _rect.X = isCatch ? 16 : 0;
            _v = Poler(_direction, _speed);
            _position = parent.Position + _v;
            // For example, launch speed 4 struck at reach 12 leaves _speed at 16. Return then
            // places the tip at 16, 12, 8 and 4 units and stops at 4, inside the 5-unit check.
            _speed -= accel;
            // An Item is carried by being moved onto the tip each frame.
            if(catchTarget is Item)
            {
                (catchTarget as Item).Position = _position;
            }
            if(MyMath.Hypotenuse(parent.Position,_position) <= 5)
            {
                // isCatch is set only for characters, so a returned Item or Attack ends in Dead.
                state = isCatch ? STATE.Catch : STATE.Dead;

                // A grabbed Attack is let go on arrival by flagging its stick effects for
                // deletion.
                if(catchTarget is Attack)
                {
                    foreach(Effect e in (catchTarget as Attack).MyEffect)
                    {
                        if (e is EffectStick)
                        {
                            (e as EffectStick).SetDelete();
                        }
                    }
                }

                // Ending empty switches off updating, drawing, hits and effects together.
                if (state == STATE.Dead)
                {
                    _flag = false;
                    _drawFlag = false;
                    effectList.Clear();
                    _hitflag = false;
                }
            }
        }

        private void Catch()
        {
            // The hold lasts only while the caught character has IsOutSideOperation set.
            // Otherwise, including a null or non-character target, the arm stays 15 units in front
            // of the parent and turns with it.
            if(catchTarget is Charctor && ! catchTarget.IsOutSideOperation)
            {
                SetOfDeath();
            }
            else
            {
                // Source X imageWitdh is the holding sprite, with the row taken from the parent's
                // facing as in Init.
                _rect.X = imageWitdh;
                _rect.Y = parent.Direction == 0 ? 0 : imageHeight * (parent.Direction / 45);
                _direction = parent.Direction;
                _position = parent.Position + Poler(_direction, 15);
                dummy.Position = _position;
            }
            
        }

        public bool IsCatch
        {
            get { return state == STATE.Catch; }
        }

        public void SetRelease()
        {
            state = STATE.Release;
        }

        public void SetOfDeath()
        {
            state = STATE.Dead;
        }

        private void Release()
        {
            // Releasing with nothing held simply ends the arm.
            if (catchTarget == null)
            {
                state = STATE.Dead;
                return;
            }

            if (catchTarget is Charctor)
            {
                Charctor c = catchTarget as Charctor;
                foreach (Effect e in (catchTarget as Charctor).Effect)
                {
                    if (e is EffectStick)
                    {
                        (e as EffectStick).SetDelete();
                    }

                }
                // Control goes back to the character before it receives a damage effect aimed
                // along the arm's direction.
                c.IsOutSideOperation = false;
                                
                EffectDamage a = new EffectDamage(15, 0, true, _direction);
                a.SetParent(c);
                c.SetEffect(a);
                c.HitParent = parent;
            }
            state = STATE.Dead;
        }

        public override bool IsDead()
        {
            if (state == STATE.Dead)
                return true;
            return false;
        }

        /// <summary>
        /// Death does not end the arm: it only stops hits and starts the retraction. SetOfDeath is
        /// what makes IsDead true.
        /// </summary>
        public override void Death()
        {
            state = STATE.Return;
            _hitflag = false;
        }

        public override void ColledAction(BaseCharactor b)
        {
            EffectDamage e;
            // StrawDoll and AliceDoll skip this branch and fall through to the checks below.
            if (b is Charctor && !(b is StrawDoll) && !(b is AliceDoll))
            {
                // Bosses take damage but are never grabbed; the arm retracts empty.
                if (b is BaseBoss)
                {
                    e = new EffectDamage(15f, 1, true, 0);
                    (b as BaseBoss).SetEffect(e);
                    Death();
                    return;
                }
                var c = b as Charctor;
                // Own-side targets and those with IsUnvFlag are ignored, and the arm keeps
                // extending.
                if (CheckParent(c) || c.IsUnvFlag)
                {
                    return;
                }
                // Hands over the EffectStick from Init, tying the character to dummy.
                foreach (Effect a in this.effectList)
                {
                    c.SetEffect(a);
                }
                catchTarget = c;
                c.HitParent = parent;
                isCatch = true;
                Death();
                MainForm.SetOfSound("arm");
            }
            else
            if (b is Box)
            {
                GameSystem.AddBlastEffect( _position);
                Death();
                return;
            }
            else
            if (b is Item)
            {
                catchTarget = b;
                Death();
                return;
            }
            else
            if (b is Attack)
            {
                var a = b as Attack;
                if (CheckParent(a.Parent))
                {
                    return;
                }
                // An Attack is tied by receiving the effect list through its own SetEffect;
                // isCatch stays false, so Return ends in Dead.
                a.SetEffect(this.effectList);
                Death();
                catchTarget = b;
                MainForm.SetOfSound("arm");
            }
        }

        public override void Draw()
        {          
            // While holding, no segments are drawn and only base.Draw runs.
            if(state != STATE.Catch)
            { 
            // One segment per 28 units of reach: at distance 100, three segments are drawn, 20, 48
            // and 76 units out from the parent.
            int number = (int)distance / 28;
            Vector2 range = Poler(_direction, 28);
            Vector2 air = Poler(_direction, 20);

            for (int i = 0; i < number;i++)
            {
                if (t.texture != null && !t.texture.Disposed && _drawFlag)
                {
                    MainForm._sprite.Draw2D(
                        t.texture,
                        new Rectangle(33, _rect.Y, 16, 16),
                        new SizeF(imageWitdh * _scale, imageHeight * _scale),
                        new PointF(imageWitdh / 2f, imageHeight / 2f),
                        theta,
                        new PointF(parent.PositionX + air.X + range.X * i, parent.PositionY + air.Y + range.Y * i),
                        Color.FromArgb(c.Alpha, c.Red, c.Green, c.Blue));
                }
            }
            }
            //外のやつ書く
            base.Draw();
        }

    }
}
