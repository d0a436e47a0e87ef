using System.Drawing;
using Microsoft.DirectX;

namespace AltaZa
{
    /// <summary>
    /// Blood from a bite or a hit: the four 32-pixel frames of the "blood" sheet, one every 5
    /// frames, then it is removed.
    /// </summary>
    class Blood : BaseCharactor
    {
        public Blood(Vector2 pos)
        {
            t = new MyTexture();
            t.name = "blood";
            MainForm.SearchOfTexture(ref t, "object");
            imageWitdh = imageHeight = 32;
            _rect = new Rectangle(0, 0, imageWitdh, imageHeight);
            animationFrameMax = 4;
            _position = pos;
            _flag = true;
            _drawFlag = true;
            _scale = 1;
            c.Initialize();
            drawPriorty = 3;
        }

        public override void Update()
        {
            ++frameCount;
            if (frameCount % 5 == 0)
            {
                ++animationFrame;
                if (animationFrame >= animationFrameMax)
                {
                    _flag = false;
                }
                else
                {
                    _rect.X = imageWitdh * animationFrame;
                }
            }
        }
    }
}
