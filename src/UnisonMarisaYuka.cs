/*
 * A beam attack anchored to its parent, which grows out, widens, damages by area and can be
 * steered. It is built in the Dead state and activated through Init. In Move it lengthens by one
 * segment every second frame. In Big it widens and becomes hittable, and the parent's left/right
 * input turns it until time passes 240. Update recomputes four corner points each frame, and
 * HasCollied uses them for a point-in-quad test.
 */
using Microsoft.DirectX;
using System.Drawing;

namespace AltaZa
{
    class UnisonMarisaYuka : Attack
    {
        enum STATE
        {
            Stay,
            Move,
            Big,
            Dead
        }
        STATE state;
        Rectangle laser;
        /// <summary>
        /// length counts beam segments. Drawing spaces them 58 pixels apart, and the hit quad
        /// extends 64 pixels per segment.
        /// </summary>
        int length;
        Vector2[] points = new Vector2[4];
        int keyFrame = 0; 
        public UnisonMarisaYuka(Charctor p)
            : base("meny", 1, 1, 48, 60, false, 0.0f, p, 0, 10.0f, 1.0f)
        {
            // The beam starts inactive, so IsDead reports true until Init is called.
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
            time = 0;
            length = 0;
            _scale = 0.1f;
            _hitflag = false;
            _flag = true;
            _drawFlag = true;
            // The beam starts at the parent's current position, facing the parent's direction.
            _position = Parent.Position;
            _direction = parent.Direction;
            theta = MyMath.Rad(_direction);
        }
        public override void Update()
        {
            _position = parent.Position;
            // Hit stop, outside operation or falling on the parent ends the beam in the same
            // frame.
            if (parent.IsHitStop || parent.IsOutSideOperation || parent.IsFall)
            {
                state = STATE.Dead;
            }
            switch (state)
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
            // The corners form a rectangle around the beam's axis, 24×_scale to each side and
            // 64×length forward. At length 11 and scale 3.0, that is 704 long and 144 wide.
            points[0] = _position + Poler(_direction + 90, 24 * _scale);
            points[1] = _position + Poler(_direction, 64 * length) + Poler(_direction + 90, 24 * _scale);
            points[2] = _position + Poler(_direction, 64 * length) + Poler(_direction - 90, 24 * _scale);
            points[3] = _position + Poler(_direction - 90, 24 * _scale);
            theta = MyMath.Rad(_direction);
        }
        private void Move()
        {
            frameCount++;
            // The length grows by one on every second frame. When it passes 10 (length 11) the
            // state becomes Big, about 22 frames after activation.
            if (frameCount % 2 == 0)
            {
                length++;
                if (length > 10)
                {
                    state = STATE.Big;
                }
            }
        }
        private void Big()
        {
            time++;
            if (time > 240)
            {
                state = STATE.Dead;
                time = 0;
            }
            else if (time > 15)
            {
                if (_scale < 3.0f)
                    _scale += 0.1f;
                if (_scale >=0.3f)
                {
                    _hitflag = true;
                }
                GameController c = parent.Parent.Controller;
                // Holding one direction changes keyFrame by one per frame, and releasing both
                // resets it. A turn of one unit happens once the count passes 5, so holding Right
                // turns the beam once every 6 frames.
                if (c.IsPush(c.Right))
                {
                    keyFrame++;
                }
                else if (c.IsPush(c.Left))
                {
                    keyFrame--;
                }
                else keyFrame = 0;
                if (keyFrame != 0)
                {
                    if (keyFrame > 5)
                    {
                        _direction++;
                        keyFrame = 0;
                    }
                    else if (keyFrame < -5)
                    {
                        _direction--;
                        keyFrame = 0;
                    }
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
            if (state == STATE.Dead) return true;
            else return false;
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
                // The origin is the bottom centre of the sprite, and only the width is scaled by
                // _scale, so the beam widens without lengthening.
                MainForm._sprite.Draw2D(t.texture, _rect, new SizeF(imageWitdh * _scale, imageHeight),
                    new PointF(imageWitdh / 2, imageHeight), theta,
                    new PointF(_position.X, _position.Y),
                    Color.FromArgb(c.Alpha, c.Red, c.Green, c.Blue));
            }
            for (int i = 0; i < length; i++)
            {
                Vector2 p = _position + Poler(_direction,58* (i+1));

                MainForm._sprite.Draw2D(t.texture, laser, new SizeF(imageWitdh * _scale, imageHeight),
                    new PointF(imageWitdh / 2, imageHeight), theta,
                    new PointF(p.X, p.Y),
                    Color.FromArgb(c.Alpha, c.Red, c.Green, c.Blue));
            }
        }
        public override bool HasCollied(BaseCharactor b)
        {
            float s = 0.0f;
            Vector2 v = b.Position - points[0];
            // Each edge is tested with the cross product of its direction and the vector from its
            // start corner to the target. A positive value on any edge puts the target outside the
            // quad. The corners come from the last Update.
            s = Vector2.Ccw(Poler(_direction,1.0f), v);
            if (s > 0) return false;

            s = 0.0f;
            v = b.Position - points[1];
            s = Vector2.Ccw(Poler(_direction - 90, 1.0f), v);
            if (s > 0) return false;

            s = 0.0f;
            v = b.Position - points[2];
            s = Vector2.Ccw(Poler(_direction - 180, 1.0f), v);
            if (s > 0) return false;

            s = 0.0f;
            v = b.Position - points[3];
            s = Vector2.Ccw(Poler(_direction + 90, 1.0f), v);
            if (s > 0) return false;

            return true;
        }
        public override void ColledAction(BaseCharactor b)
        {
            if (b is Charctor)
            {
                Charctor c = b as Charctor;
                if (!CheckParent(c))
                {
                    if (!c.IsUnvFlag)
                    {
                        // Invulnerable characters take no damage but still get HitParent set to
                        // this beam's owner.
                        EffectDamage e = new EffectDamage(0.7f, 5, false, _direction, true);
                        c.SetEffect(e);
                    }
                    c.HitParent = parent;
                }
            }
        }
    }
}
