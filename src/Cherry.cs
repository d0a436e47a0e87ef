/*
 * Spawns a small 16x16 sprite that drifts in a straight line while spinning, lives for a given
 * number of frames, then loses alpha each frame until it clears its flag.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.AudioVideoPlayback;

namespace AltaZa
{
    class Cherry : BaseCharactor
    {
        public Cherry(Vector2 pos, short dir, int time)
        {
            t = new MyTexture();
            t.name = "meny";
            imageWitdh=imageHeight=16;
            _rect = new System.Drawing.Rectangle(48,352,imageWitdh,imageHeight);
            MainForm.SearchOfTexture(ref t, "object");
            _position = pos;
            _direction = dir;
            _flag = _drawFlag = true;
            _scale = 1f;
            c.Initialize();
            _speed = 0.5f;
            // Heading and speed become a fixed per-frame velocity once here; Update never
            // recomputes it.
            _v = Poler(_direction, _speed);
            frameCount = time;
            theta = MyMath.Rad(randomCore.Next(360));
        }
        public override void Update()
        {
            _position += _v;
            theta += 0.05f;
            frameCount--;
            // Once frameCount drops below zero, alpha falls by 10 per frame, and the flag is
            // cleared when alpha goes negative.
            if (frameCount < 0)
            {
                c.Alpha -= 10;
                if (c.Alpha < 0)
                {
                    _flag = false;
                }
            }
        }
    }
}
