using System.Drawing;
using Microsoft.DirectX;

namespace AltaZa
{
    /// <summary>
    /// The burst where something dies: the ten 160-pixel frames of the "dead" sheet, one every 3
    /// frames, then it is removed (30 frames). For a revival it plays the strip forward and back
    /// again, as Resurrection does, so it lasts 60 frames and ends as the downed body gets up.
    /// </summary>
    class DeadEffect : BaseCharactor
    {
        const int FRAME = 10;

        public DeadEffect(Vector2 pos, bool isReborn)
        {
            t = new MyTexture();
            t.name = "dead";
            MainForm.SearchOfTexture(ref t, "object");
            imageWitdh = 160;
            imageHeight = 160;
            _rect = new Rectangle(0, 0, imageWitdh, imageHeight);
            animationFrameMax = isReborn ? FRAME * 2 : FRAME;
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
            if (frameCount % 3 == 0)
            {
                ++animationFrame;
                if (animationFrame >= animationFrameMax)
                {
                    _flag = false;
                }
                else
                {
                    // Past the last frame the strip runs back towards frame 0.
                    _rect.X = imageWitdh * (animationFrame < FRAME ? animationFrame : FRAME * 2 - 1 - animationFrame);
                }
            }
        }
    }
}
