/*
 * Defines two attacks. MarisaSkill flies along _direction, gaining 0.5 speed each frame. When a
 * hit leaves it dead it adds a ShockWave, unless the thing struck was a YukariSkillCharge.
 * MarisaSkillCharge is a beam pinned to the parent: Init starts it and Move adds a segment every
 * second frame until there are more than 10. Big then widens it after 15 frames, enables hits from
 * scale 0.3 and ends it after 70. Update rebuilds four corner points from length and _scale, which
 * HasCollied tests against.
 */
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX;
using System.Drawing;

namespace AltaZa
{
    class MarisaSkill : Attack
    {
        enum STATE
        {
            Stay,
            Move,
            Dead,
        }
        STATE state;

        float accelerate;
        public MarisaSkill( Charctor p)
            :base("meny",1,1,16,32,false,0.1f,p,0,5,1)
        {
            _rect = new Rectangle(64, 240, imageWitdh, imageHeight);
            state = STATE.Move;
            accelerate = 0.5f;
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
                    case STATE.Stay:
                        Stay();
                        break;
                    case STATE.Move:
                        Move();
                        break;
                    case STATE.Dead:
                        break;
                }
                c.CheckOfFloat();
            }
            
        }

        /// <summary>
        /// The constructor starts in Move, so this countdown runs only if state is set to Stay; it
        /// then waits out time before moving.
        /// </summary>
        private void Stay()
        {
            time--;
            if(time < 0)
            {
                state = STATE.Move;
            }
        }

        private void Move()
        {
            _v =Poler( _direction, _speed);
            _position += _v;
            // Speed rises linearly: after ten frames it is 5 higher than at launch.
            _speed += accelerate;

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
            // The base handles the hit first; a ShockWave appears only if the state is Dead
            // afterwards.
            base.ColledAction(b);
            if (IsDead() && ! (b is YukariSkillCharge))
            {
                ShockWave s = new ShockWave(parent, _position, 11f);
                MainForm.AddReserved(s);
            }
        }
    }

    class MarisaSkillCharge : Attack
    {
        enum STATE
        {
            Stay,
            Move,
            Big,
            Dead,
        }
        STATE state;

        /// <summary>
        /// Source rectangle for the repeated beam body; _rect is the piece drawn at the parent.
        /// </summary>
        Rectangle laser;
        /// <summary>
        /// Corners of the hit rectangle, rebuilt every Update and read by HasCollied.
        /// </summary>
        Vector2[] points = new Vector2[4];
        /// <summary>
        /// Number of beam segments; Move stops adding at 11.
        /// </summary>
        int length;
        public MarisaSkillCharge(Charctor p)
            : base("meny", 1, 1, 48, 60, false, 0,p, 0, 10,1)
        {
            // Starts Dead so nothing runs until Init is called.
            state = STATE.Dead;
            _rect = new Rectangle(64, 80, imageWitdh, imageHeight);
            laser = new Rectangle(112, 81, imageWitdh, imageHeight);
            type = TYPE.Laser;
            _hitflag = false;
            length = 0;
            _scale = 0.1f;
            drawPriorty = 4;
        }

        public void Init(Charctor p)
        {
            state = STATE.Move;
            length = 0;
            _scale = 0.1f;
            _hitflag = false;
            time = 0;
            _flag = true;
            _drawFlag = true;
            _position = Parent.Position;
            _direction = parent.Direction;
            theta = MyMath.Rad(_direction);
        }

        public override void Update()
        {
            // The beam is pinned to the parent every frame, before the state step and before the
            // corners are rebuilt.
            _position = parent.Position;
            // An interrupted parent ends the beam at once.
            if(parent.IsHitStop || parent.IsOutSideOperation ||parent.IsFall)
            {
                state = STATE.Dead;
            }
            switch(state)
            {
                case STATE.Move:
                    Move();
                    break;
                case STATE.Dead:
                    Dead();
                    break;
                case STATE.Big:
                    Big();
                    break;
            }
            c.CheckOfFloat();

            // The half-width is 24 * _scale and each segment adds 64 units of length. For example,
            // at _scale 1 and length 11 the box is 48 wide and 704 long.
            points[0] = _position + Poler(_direction + 90, 24 * _scale);
            points[1] = _position + Poler(_direction, 64 * length) + Poler(_direction + 90, 24 * _scale);
            points[2] = _position + Poler(_direction, 64 * length) + Poler(_direction - 90, 24 * _scale);
            points[3] = _position + Poler(_direction - 90, 24 * _scale);
        }

        private void Move()
        {
            frameCount++;
            // Length grows on even frames only, so reaching 11 takes 22 frames if frameCount
            // starts at 0.
            if(frameCount % 2 == 0)
            {
                length++;
                if(length > 10)
                {
                    state = STATE.Big;
                }
            }
        }
        private void Big()
        {
            time++;
            // In Big, the first 15 frames hold still. From frame 16 the scale rises 0.1 per frame
            // up to about 1.5, with hits on from about 0.3. Past frame 70 the beam ends.
            if(time > 70)
            {
                state = STATE.Dead;
                time = 0;
            }else if(time > 15)
            {
                if( _scale < 1.5f)
                _scale += 0.1f;

                if(_scale >= 0.3f)
                {
                    _hitflag = true;
                }
            }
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

        public override void Draw()
        {
            if (t.texture != null && !t.texture.Disposed && _drawFlag)
            {
                // Only the width follows _scale; the height stays full, and the origin is placed
                // at (imageWitdh / 2, imageHeight) using integer division.
                MainForm._sprite.Draw2D(
                    t.texture,
                    _rect,
                    new SizeF(imageWitdh * _scale, imageHeight),
                    new PointF(imageWitdh / 2, imageHeight),
                    theta,
                    new PointF(_position.X, _position.Y),
                    Color.FromArgb(c.Alpha, c.Red, c.Green, c.Blue));
            }
            // Body segments are drawn 58 units apart, the first 58 units out from the parent.
            for (int i = 0; i < length; i++)
            {
                Vector2 p = _position + Poler(_direction, 58 * (i + 1));
                MainForm._sprite.Draw2D(
                    t.texture,
                    laser,
                    new SizeF(imageWitdh * _scale, imageHeight),
                    new PointF(imageWitdh / 2, imageHeight),
                    theta,
                    new PointF(p.X, p.Y),
                    Color.FromArgb(c.Alpha, c.Red, c.Green, c.Blue));
            }
        }

        public override bool HasCollied(BaseCharactor b)
        {
            float crs = 0;
            // The same four-edge test as SpearTheGungnir uses: points[0] to points[1] runs along
            // _direction, and b is inside only when every cross product is zero or negative.
            Vector2 vec = b.Position - points[0];
            crs = Vector2.Ccw(Poler(_direction, 1), vec);
            if (crs > 0)
                return false;
            crs = 0;
            vec = b.Position - points[1];
            crs = Vector2.Ccw(Poler(_direction-90, 1), vec);
            if (crs > 0)
                return false;
            crs = 0;
            vec = b.Position - points[2];
            crs = Vector2.Ccw(Poler(_direction - 180, 1), vec);
            if (crs > 0)
                return false;
            crs = 0;
            vec = b.Position - points[3];
            crs = Vector2.Ccw(Poler(_direction + 90, 1), vec);
            if (crs > 0)
                return false;


            return true;
        }

        public override void ColledAction(BaseCharactor b)
        {
            if (b is Charctor)
            {
                Charctor c = b as Charctor;
                if (CheckParent(c) == false)
                {
                    if(! c.IsUnvFlag)
                    {
                        EffectDamage e = new EffectDamage(0.7f, 5, false, _direction,true);
                        c.SetEffect(e);
                    }

                    // HitParent is recorded even when IsUnvFlag blocked the damage.
                    c.HitParent = parent;
                }
            }
        }
    }

}
