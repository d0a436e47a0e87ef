/*
 * Captures the current window contents into a texture, splits it into two side-by-side slices, and
 * animates them before returning to the title scene. The constructor must run while the window
 * still shows the previous scene, because the capture happens there, once. Each Loop call advances
 * a frame counter, updates both slices and draws them. After 300 frames it switches to the title
 * scene. Each CutObject holds its own position, velocity and frame counter, and picks its motion
 * from the direction index it was built with.
 */
using Microsoft.DirectX.Direct3D;
using System.Drawing;
using Microsoft.DirectX;
using System.Windows.Forms;

namespace AltaZa
{
    class SceneOfSecretCharactar : SceneOfBase 
    {
        /// <summary>
        /// Width 3 and Height 29 are the same offsets at which both slice rectangles start in the
        /// captured bitmap.
        /// </summary>
        private enum FORMSIZE
        {
            Width = 3,
            Height = 29
        }
        private int framecount;
        CutObject left;
        CutObject right;
        CutObject down;
        CutObject buttom;
        private Texture CutTexture { get; set; }
        public SceneOfSecretCharactar( MainForm f ) : base( f )
        {
            // The window, border and title bar included, is copied from the screen into a bitmap,
            // so the slices come from what the window shows now.
            Bitmap image = new Bitmap(f.Bounds.Width, f.Bounds.Height);
            using (Graphics g = Graphics.FromImage(image))
            {
                g.CopyFromScreen(f.Bounds.Location, Point.Empty, f.Bounds.Size);
            }
            // Pool.Managed lets Direct3D keep its own copy of the texture, which both slices
            // share.
            CutTexture = Texture.FromBitmap( MainForm.D3Ddevice, image ,Usage.None , Pool.Managed );

            // The left slice covers source X 3 to 322 and the right covers 323 to 642, each 480
            // high from Y 29. Their top-left screen positions (0,0) and (320,0) put them side by
            // side. Direction index 0 makes the left slice LeftUp; index 1 makes the right slice
            // RightUp.
            left = new CutObject(CutTexture, new Rectangle(3, 29, 320, 480), new Vector2(0, 0), 0);
            right = new CutObject(CutTexture, new Rectangle(323, 29, 320, 480), new Vector2(320, 0), 1);

            MainForm.SetOfSound("youmu");
        }
        public override void Init()
        {
            base.Init();
        }
        public override void Loop()
        {
            framecount++;
            left.Update();
            right.Update();

            // The check runs after the slices have moved, and Draw still runs in the frame that
            // requests the scene change.
            if (framecount > 300)
            {
                MainForm.SetScene(SCENE.タイトルシーン);
            }
            Draw();
        }
        public override void CheckKeyState()
        {
            base.CheckKeyState();
        }
        public override void Draw()
        {
            // The clear, the scene, sprite Begin/End and Present must nest in this order, or the
            // sprites are not submitted to a frame.
            MainForm.D3Ddevice.Clear(ClearFlags.Target | ClearFlags.ZBuffer , Color.Black, 1.0f, 0);
            MainForm.D3Ddevice.BeginScene();
            MainForm._sprite.Begin(SpriteFlags.AlphaBlend);

            left.Draw();
            right.Draw();

            MainForm._sprite.End();
            MainForm.D3Ddevice.EndScene();
            MainForm.D3Ddevice.Present();
        }

        class CutObject
        {
            public Rectangle Rect { get; private set; }
            public Texture Tex { get; private set; }
            public Vector2 Position { get; private set; }
            public Vector2 V { get; private set; }
            public float Theta { get; private set; }
            private enum DIRECTION
            {
                LeftUp, RightUp,LeftDown ,RightDown
            }
            private DIRECTION Dir;
            private int frameCount;
            public CutObject( Texture tex , Rectangle rect , Vector2 pos , int dir ) 
            {
                Tex = tex;
                Rect = rect;
                // Position is stored as the slice's centre, because Draw uses the rectangle's
                // centre as its origin. For the left slice, pos (0,0) with a 320×480 rectangle
                // gives (160,240).
                Position = new Vector2( pos.X + rect.Width / 2 , pos.Y + rect.Height / 2 );
                Dir = (DIRECTION)dir;

                // Both handled directions start at rest. Any other direction keeps V at its
                // default zero.
                switch( Dir )
                {
                    case DIRECTION.LeftUp:
                        V = new Vector2(0, 0);
                        break;
                    case DIRECTION.RightUp:
                        V = new Vector2(0, 0);
                        break;
                }
            }
            public void Update()
            {
                // The counter is advanced before dispatch, so the first Update sees 1.
                frameCount++;
                switch (Dir)
                {
                    case DIRECTION.LeftUp:
                        MoveLeftUp();
                        break;
                    case DIRECTION.LeftDown:
                        MoveLeftDown();
                        break;
                    case DIRECTION.RightUp:
                        MoveRightUp();
                        break;
                    case DIRECTION.RightDown:
                        MoveRightDown();
                        break;
                }
                
                // The velocity set by the Move method is applied after it runs, so a new V takes
                // effect in the same frame.
                Position += V;
            }
            private void MoveLeftUp()
            {
                // Frames 1 to 59 leave V at zero. Frame 60 sets (0,1), and each later frame scales
                // it by 1.1, giving downward steps of 1, 1.1, 1.21 and so on.
                if (frameCount > 60)
                {
                    V = Vector2.Multiply(V, 1.1f);
                }
                else if (frameCount == 60)
                {
                    V = new Vector2(0, 1);
                }
            }
            /// <summary>
            /// With no body, a RightUp slice keeps the zero velocity from its constructor and stays
            /// where it is.
            /// </summary>
            private void MoveRightUp()
            {
            }
            private void MoveLeftDown()
            {
                // Position is advanced here and again in Update, so this direction moves by V
                // twice per frame.
                Position += V;
                V.Multiply(1.5f);
            }            
            private void MoveRightDown()
            {
                Position += V;
                V.Multiply(1.5f);
            }
            public void Draw()
            {
                // Theta stays at its default 0, so the slice is drawn unrotated and centred on
                // Position.
                MainForm._sprite.Draw2D(Tex, Rect, new SizeF(Rect.Width, Rect.Height), new PointF(Rect.Width / 2, Rect.Height / 2), Theta, new PointF(Position.X, Position.Y), Color.White);
            }
        }
    }
}
