using System.Drawing;
using Microsoft.DirectX;

namespace AltaZa
{
    /// <summary>
    /// パチュリーのスペルカードの効果
    /// Light gathers on the caster for TIME frames: a magic circle turns under it, fading in and
    /// out, while the caster regains 0.5 stamina a frame and, in HP mode, 20 HP every 60 frames.
    /// It ends early if the caster dies.
    /// </summary>
    class Photosynthesis : BaseCharactor
    {
        const int TIME = 300;
        Charctor parent;

        public Photosynthesis(Charctor p)
        {
            t = new MyTexture();
            t.name = "circle_s";
            MainForm.SearchOfTexture(ref t, "object");
            imageWitdh = imageHeight = 64;
            _rect = new Rectangle(0, 0, imageWitdh, imageHeight);
            parent = p;
            _position = p.Position;
            _flag = true;
            _drawFlag = true;
            _scale = 1;
            c.Initialize();
            c.Alpha = 0;
            drawPriorty = 1;
        }

        public override void Update()
        {
            frameCount++;
            _position = parent.Position;
            theta += 0.05f;

            // Fades in by 5 a frame, and out over the last 51 frames.
            if (frameCount > TIME - 51)
                c.Alpha -= 5;
            else
                c.Alpha += 5;

            parent.StaminaRegulate(0.5f);
            if (frameCount % 60 == 0 && parent.HP != null)
            {
                parent.HP.SetDamage(-2);
                GameSystem.AddDamageImage(-2, parent.Position);
            }

            if (frameCount >= TIME || parent.IsDead())
            {
                _flag = false;
            }
            c.CheckOfFloat();
        }
    }
}
