/*
 * Base for on-screen game objects: it holds position, velocity, scale, rotation, hit radius, flags
 * and sprite-sheet animation state, and draws itself through the shared sprite of MainForm. Static
 * sine and cosine tables, filled once by BaseInitialize, back Poler, which turns a whole-degree
 * heading into a velocity vector. HasCollied tests circle overlap between two objects. Update,
 * ColledAction, Draw and Death are virtual hooks for subclasses. BaseInitialize must run before
 * any Poler call, since the tables start at zero.
 */
using System;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;
using Microsoft.DirectX;
using System.Windows.Forms;
using System.Drawing;

namespace AltaZa
{
    //Baseクラス
    public class BaseCharactor
    {
        protected MyTexture t;
        /// <summary>
        /// Angles are clockwise degrees from straight up, matching the headings Poler produces from
        /// its lookup tables.
        /// </summary>
        protected enum DIRECTION
        {
            Up = 0, RightUp = 45, Right = 90, RightDown = 135, Down = 180, LeftDown = 225, Left = 270, LeftUp = 315,
        }

        protected int seed = 0;
        /// <summary>
        /// Shared by every instance; index i holds the value at i + 90 degrees, which together with
        /// the sign flip in Poler makes index 0 point up the screen.
        /// </summary>
        protected static float[] sinTable = new float[360];
        protected static float[] cosTable = new float[360];
        protected static float[] tanTable = new float[360];
        protected static Random randomCore;
        protected Vector2 _position;
        protected Vector2 _v;
        protected float _scale = 1.0f;
        protected float theta = 0;
        protected float _speed;
        protected bool _flag;
        protected bool _drawFlag;
        protected float _hitRange;
        protected bool _hitflag;
        protected short _direction;

        protected int frameCount;
        protected bool hasAnimation = false;
        protected int animationFrame = 0;
        protected int animationFrameMax = 0;
        protected int animationPattern = 0;
        protected int animationPatternMax = 0;

        protected int imageWitdh = 0;
        protected int imageHeight = 0;
        /// <summary>
        /// Source region of the texture that Draw passes to Draw2D.
        /// </summary>
        protected Rectangle _rect;
        public  Color4 c;
        protected int blinkTime;
        protected int drawPriorty;
        protected bool isOutSideOperation = false;

        public float PositionX { get { return _position.X; } }
        public float PositionY { get { return _position.Y; } }
        public Vector2 Position
        {
            get { return _position; }
            set { _position = value; }
        }
        public bool Flag { get { return _flag; } }
        public bool DrawFlag
        {
            get { return _drawFlag; }
            set { _drawFlag = value; }
        }
        public bool HitFlag
        {
            get { return _hitflag; }
            set { _hitflag = value; }
        }
        public float Theta
        {
            get { return theta; }
            set { theta = value; }
        }
        public float HitRange
        {
            get { return _hitRange; }
            set { _hitRange = value; }
        }
        public int Width { get { return imageWitdh; } }
        public int Height { get { return imageHeight; } }
        public short Direction
        {
            get { return _direction; }
            set { _direction = value; }
        }
        public Microsoft.DirectX.Direct3D.Texture Texture
        {
            get { return t.texture; }
        }
        public Vector2 V
        {
            get { return _v; }
            set { _v = value; }
        }
        public Rectangle Rectangle
        {
            get { return _rect; }
        }
        public float Scale
        {
            get { return _scale; }
            set { _scale = value; }
        }
        public float Speed
        {
            get { return _speed; }
            set { _speed = value; }
        }
        public int DrawPriorty
        {
            get { return drawPriorty; }
        }
        public bool IsOutSideOperation
        {
            get { return isOutSideOperation; }
            set { isOutSideOperation = value; }
        }
        /// <summary>
        /// Seeds the shared Random from the tick count and fills the three tables; 0.017453292 is
        /// pi/180, converting degrees to radians.
        /// </summary>
        public static void BaseInitialize()
        {
            randomCore = new Random(Environment.TickCount);
            float t = 0.017453292f;
            for (int i = 0; i < 360; i++)
            {
                sinTable[i] = (float)Math.Sin((i + 90) * t);
                cosTable[i] = (float)Math.Cos((i + 90) * t);
                tanTable[i] = (float)Math.Tan((i + 90) * t);
            }
        }
        public BaseCharactor()
        {

        }
        public virtual void Update()
        {
            c.CheckOfFloat();
        }
        public virtual void ColledAction(BaseCharactor b)
        {

        }
        public virtual void Draw()
        {
            // Nothing is drawn while the texture is missing or disposed, or while DrawFlag is off.
            // The pivot is the image centre in unscaled pixels, using integer division, so a
            // 33-pixel-wide image pivots at 16.
            if (t.texture != null && !t.texture.Disposed && _drawFlag)
                MainForm._sprite.Draw2D(t.texture, _rect, new SizeF(imageWitdh * _scale, imageHeight * _scale), new PointF(imageWitdh / 2, imageHeight / 2), theta, new PointF(_position.X, _position.Y), Color.FromArgb(c.Alpha, c.Red, c.Green, c.Blue));

        }
        public virtual bool HasCollied(BaseCharactor b)
        {
            // When b is an Attack whose Type is 4, the test is handed to b's own HasCollied with
            // this object as the argument.
            if (b is Attack && (b as Attack).Type == 4) return b.HasCollied(this);

            // Overlap holds when the squared centre distance is below the squared sum of the
            // scaled radii, which avoids a square root. For example, radii 10 and 10 at scale 1
            // and 15 pixels apart give 225 < 400, a hit.
            float t_x = _position.X;
            float t_y = _position.Y;
            float c_x = b.PositionX;
            float c_y = b.PositionY;
            float t_sa_X = MyMath.Pow(t_x - c_x, 2);
            float t_sa_Y = MyMath.Pow(t_y - c_y, 2);

            if (t_sa_X + t_sa_Y < MyMath.Pow(_hitRange * _scale + b.HitRange * b._scale, 2))
                return true;
            else return false;
        }
        public Vector2 Poler(int theta, float speed)
        {
            // Wraps theta into 0..359 so it can index the tables: -30 becomes 330 and 725 becomes
            // 5.
            if (theta < 0) { while (theta < 0) theta += 360; }
            else if (!(theta < 360)) { while (!(theta < 360)) theta -= 360; }
            // Both components are negated so that, with the 90-degree table shift, theta 0 gives
            // (0, -speed), straight up on screen, and theta 90 gives (speed, 0), to the right.
            Vector2 yy = new Vector2(cosTable[theta] * speed, sinTable[theta] * speed);
            yy.X = (yy.X) * -1;
            yy.Y = (yy.Y) * -1;
            return yy;
        }
        public virtual void Death()
        {

        }
    }
}
