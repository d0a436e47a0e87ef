/*
 * A clickable menu item whose texture is looked up by name under "button", driven by a three-state
 * machine. ColledAction moves it to Pointing when a Cursor touches it, and each Update drops
 * Pointing back to Stay, so IsPointing reads true only for contact since the last Update. The
 * second constructor also stores animation frame and pattern limits and turns animation on.
 */
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;

namespace AltaZa
{
    class Button:BaseCharactor
    {
        STATE state=STATE.Stay;
        enum STATE
        {
            Stay=0,
            Push=1,
            Pointing=2
        }

        /// <summary>
        /// Width and height of the image come from rect, so the drawn size follows the rectangle
        /// passed in; scale is fixed at 1 here.
        /// </summary>
        public Button(string name, Rectangle rect, Vector2 position,float range)
        {
            this._drawFlag = true;
            this.t = new MyTexture();
            this.t.name = name;
            this._rect = rect;
            this.imageWitdh = _rect.Width;
            this.imageHeight = _rect.Height;
            this._scale = 1.0f;
            this._position = position;
            this._hitRange = range;

            c.Initialize();

            this.hasAnimation = false;


            // t is passed by ref, so the lookup may replace t itself and not only its fields.
            MainForm.SearchOfTexture(ref this.t, "button");
            
        }

        public Button(string name, Rectangle rect, Vector2 position, float range,int frameMax,int patternMax)
        {
            this._drawFlag = true;
            this.t = new MyTexture();
            this.t.name = name;
            this._rect = rect;
            this.imageWitdh = _rect.Width;
            this.imageHeight = _rect.Height;
            this._position = position;
            this._hitRange = range;

            this.animationFrameMax = frameMax;
            this.animationPatternMax = patternMax;
            c.Initialize();

            this.hasAnimation = true;

            MainForm.SearchOfTexture(ref this.t, "button");

        }

        public override void Update()
        {
            switch (state)
            {
                case STATE.Stay:
                    Stay();
                    break;
                case STATE.Push:
                    Push();
                    break;
                case STATE.Pointing:
                    Pointing();
                    break;
            }
        }

        void Stay()
        {

        }
        void Push()
        {

        }
        /// <summary>
        /// Runs on the Update after a contact; going back to Stay means a button that is no longer
        /// touched stops reporting IsPointing.
        /// </summary>
        void Pointing()
        {
            this.state = STATE.Stay;
        }

        public bool IsPointing()
        {
            if (state == STATE.Pointing)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only moves _rect.X to num; state is not touched.
        /// </summary>
        public void SetPointing(int num)
        {
            this._rect.X = num;
        }

        public override void ColledAction(BaseCharactor b)
        {
            base.ColledAction(b);
            // Becomes Pointing on contact with a Cursor; Update switches it back to Stay, so it
            // stays Pointing only while contact continues.
            if (b is Cursor)
            {
                this.state = STATE.Pointing;
            }

        }

    }
}
