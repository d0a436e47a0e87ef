/*
 * Base for on-screen 2D sprites: it keeps a texture record, a position, a source rectangle, a draw
 * size, a rotation and a tint, and Draw passes them to MainForm._sprite. Update does nothing here,
 * so subclasses override it. A subclass marks itself for removal by setting state to Delete, which
 * IsDelete reports.
 */
using System.Drawing;

namespace AltaZa
{
    public class BaseWindow
    {
        protected enum STATE
        {
            Stay,Delete
        }

        protected STATE state;
        protected MyTexture _t;
        protected PointF _position;
        /// <summary>
        /// When false, the sprite is hidden without being removed; BaseBoss toggles it to make the
        /// sprite blink.
        /// </summary>
        protected bool _drawFlag;
        protected Rectangle _rect;
        protected SizeF _size;
        protected float _drawTheta;

        protected Color4 c;

        protected int _time;


        public Microsoft.DirectX.Direct3D.Texture Texture {
            get
            {
                return _t.texture;
            }
        }
        public float PositionX
        {
            get
            {
                return _position.X;
            }
            set
            {
                _position.X = value;
            }
        }
        public float PositionY
        {
            get
            {
                return _position.Y;
            }
            set
            {
                _position.Y = value;
            }
        }

        public bool IsDelete => state == STATE.Delete;


        /// <summary>
        /// Only the texture name is recorded here, and Draw skips drawing while _t.texture is null.
        /// </summary>
        public BaseWindow(string name,PointF pos)
        {
            _t = new MyTexture();
            _t.name = name;
            _drawFlag = true;
            _drawTheta = 0.0f;
            c.Initialize();
            _position = pos;
            state = STATE.Stay;
        }

        public virtual void Update()
        {

        }

        public virtual void Draw()
        {
            if (_t.texture != null && _drawFlag)
            {
                // The rotation pivot is the centre of _rect, so a 64x32 cell turns around (32,16);
                // the tint is rebuilt from c on every call.
                MainForm._sprite.Draw2D(_t.texture, _rect, _size, new PointF(_rect.Width/2f, _rect.Height/2f), _drawTheta, _position, Color.FromArgb(c.Alpha, c.Red, c.Green, c.Blue));
            }
        }
    }
}
