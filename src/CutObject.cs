/*
 * Splits the sprite of an existing attack into two halves that slide apart and fade. The
 * constructor copies color, size, position, heading, rotation and scale from the attack. It halves
 * either the width or the height, depending on the cut direction and the attack's heading, and
 * sets each half's source rectangle and rotation pivot. Update widens the gap between the halves,
 * first quickly, then slowly while alpha drops. Draw renders both halves offset in opposite
 * directions by that gap.
 */
using System.Collections.Generic;
using Direct3d = Microsoft.DirectX.Direct3D;
using System.Drawing;
using Microsoft.DirectX;

namespace AltaZa
{
    /// <summary>
    /// 2Dの物体を分割するクラスです。
    /// </summary>
    class CutObject : Attack
    {
        private int cutDir;
        private Rectangle rect2;
        private Vector2 pos2;
        private float interval = 0;
        private PointF[] dest = new PointF[2];

        public CutObject(Direct3d.Texture tex,Rectangle r,Attack a,short dir)
        {
            _flag = _drawFlag = true;
            _hitflag = false;
            c = a.c;

            t = new MyTexture();
            t.texture = tex;
            _rect = r;
            rect2 = r;
            imageWitdh = a.Width;
            imageHeight = a.Height;
            _position = a.Position;
            pos2 = a.Position;
            _direction = a.Direction;
            theta = a.Theta;
            _scale = a.Scale;
            effectList = new List<Effect>();
            childList = new List<Attack>();

            //角度の調整
            int angle = _direction;
            while (angle < 0) angle += 360;
            while (angle > 360) angle -= 360;

            //分割式
            if (dir == 0 || dir == 180)
            {
                // The heading has been normalised to 0..360 first (e.g. -90 becomes 270). This
                // test is true when the attack points within 45 degrees of either horizontal
                // direction. With a cut direction of 0 or 180 the width is then halved; the other
                // branch below swaps the two cases.
                if (angle <= 45 || angle >= 315 || angle <= 225 && angle >= 135)
                {
                    // Example: a 32x32 attack gives _rect the right 16x32 half (X moved by 16) and
                    // rect2 the left half, with pivots on the cut edge at (0,16) and (16,16).
                    imageWitdh /= 2;
                    rect2.Width = _rect.Width = imageWitdh;
                    _rect.X += imageWitdh;
                    dest[0] = new PointF(0, imageHeight / 2);
                    dest[1] = new PointF(imageWitdh, imageHeight / 2);
                    cutDir = 90;
                }
                else
                {
                    // For a height split, _rect takes the lower half and rect2 the upper half,
                    // with pivots at the top center and bottom center of the halves.
                    imageHeight /= 2;
                    rect2.Height = _rect.Height = imageHeight;
                    _rect.Y += imageHeight;
                    dest[0] = new PointF(imageWitdh / 2, 0);
                    dest[1] = new PointF(imageWitdh / 2, imageHeight);
                    cutDir = 180;
                }

            }
            else
            {
                if (angle <= 45 || angle >= 315 || angle <= 225 && angle >= 135)
                {
                    imageHeight /= 2;
                    rect2.Height = _rect.Height = imageHeight;
                    _rect.Y += imageHeight;
                    dest[0] = new PointF(imageWitdh / 2, 0);
                    dest[1] = new PointF(imageWitdh / 2, imageHeight);
                    cutDir = 180;
                }
                else
                {
                    imageWitdh /= 2;
                    rect2.Width = _rect.Width = imageWitdh;
                    _rect.X += imageWitdh;
                    dest[0] = new PointF(0, imageHeight / 2);
                    dest[1] = new PointF(imageWitdh, imageHeight / 2);
                    cutDir = 90;
                }
            }

        }

        public override void Update()
        {
            // The gap grows by 5 per frame until it reaches 40 after eight updates. After that it
            // grows by 0.1 per frame while alpha drops by 10, until a negative alpha calls Death.
            if (interval < 40)
                interval += 5;
            else
            {
                interval += 0.1f;
                c.Alpha -= 10;
                if (c.Alpha < 0)
                {
                    Death();
                }
            }
        }

        public override bool IsDead()
        {
            if (!_flag)
            {
                return true;
            }
            return false;
        }

        public override void Death()
        {
            _flag = false;
        }

        public override void Draw()
        {
            // Each half is pushed interval pixels along the heading plus cutDir: _rect's half
            // forward and rect2's half backward. Both are rotated by theta around their own pivot
            // from dest.
            Vector2 v = Poler(_direction + cutDir, interval);
            if (t.texture != null && !(t.texture.Disposed) && _drawFlag)
            {
                MainForm._sprite.Draw2D(t.texture, _rect, new SizeF(imageWitdh * _scale, imageHeight * _scale), dest[0], theta, new PointF(_position.X + v.X, _position.Y + v.Y), Color.FromArgb(c.Alpha, c.Red, c.Green, c.Blue));
                MainForm._sprite.Draw2D(t.texture, rect2, new SizeF(imageWitdh * _scale, imageHeight * _scale), dest[1], theta, new PointF(_position.X - v.X, _position.Y - v.Y), Color.FromArgb(c.Alpha, c.Red, c.Green, c.Blue));
            }
        }
    }
}
