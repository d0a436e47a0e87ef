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
        readonly int frames;
        readonly int interval;

        public DeadEffect(Vector2 pos, bool isReborn)
            : this("dead", 160, 10, 3, pos)
        {
            animationFrameMax = isReborn ? frames * 2 : frames;
        }

        /// <summary>A strip of square frames of an object sheet, one every interval frames.</summary>
        protected DeadEffect(string name, int size, int frames, int interval, Vector2 pos)
        {
            t = new MyTexture();
            t.name = name;
            MainForm.SearchOfTexture(ref t, "object");
            imageWitdh = size;
            imageHeight = size;
            _rect = new Rectangle(0, 0, imageWitdh, imageHeight);
            this.frames = frames;
            this.interval = interval;
            animationFrameMax = frames;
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
            if (frameCount % interval == 0)
            {
                ++animationFrame;
                if (animationFrame >= animationFrameMax)
                {
                    _flag = false;
                }
                else
                {
                    // Past the last frame the strip runs back towards frame 0.
                    _rect.X = imageWitdh * (animationFrame < frames ? animationFrame : frames * 2 - 1 - animationFrame);
                }
            }
        }
    }
}
