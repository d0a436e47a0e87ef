/*
 * An icon that keeps showing the texture found for its starting name while its CharaName and t
 * cycle through random characters every frame. The constructor looks that starting texture up once
 * into randTex. Update then overwrites t.name and CharaName together and looks t up again, and
 * Draw renders randTex, but only while t holds a live texture.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;

namespace AltaZa
{
    class RandomSelect : ICON
    {
        MyTexture randTex;

        public RandomSelect(Vector2 pos, string name, int num)
            : base(pos, name, num)
        {
            this.randTex = new MyTexture();
            this.randTex.name = base.t.name;
            MainForm.SearchOfTexture(ref randTex, "icon");
        }

        /// <summary>
        /// After the first draw that matches a case, t.name no longer holds the starting name, so
        /// if that name was "random", ICON.Update's random branch stops applying and only this
        /// switch changes the name. A value with no case leaves both names as they were.
        /// </summary>
        public override void Update()
        {
            base.Update();

            switch (randomCore.Next(35))
            {
                case 0: t.name = CharaName = "reimu"; break;
                case 1: t.name = CharaName = "marisa"; break;
                case 2: t.name = CharaName = "sakuya"; break;
                case 3: t.name = CharaName = "youmu"; break;
                case 4: t.name = CharaName = "udonge"; break;
                case 5: t.name = CharaName = "chirno"; break;
                case 6: t.name = CharaName = "tewi"; break;
                case 7: t.name = CharaName = "aya"; break;
                case 8: t.name = CharaName = "sanae"; break;
                case 9: t.name = CharaName = "lety"; break;

                case 10: t.name = CharaName = "keine"; break;
                case 11: t.name = CharaName = "yuka"; break;
                case 12: t.name = CharaName = "minoriko"; break;
                case 13: t.name = CharaName = "nitori"; break;
                case 14: t.name = CharaName = "yamame"; break;
                case 15: t.name = CharaName = "parsee"; break;
                case 16: t.name = CharaName = "yugi"; break;
                case 17: t.name = CharaName = "murasa"; break;
                case 18: t.name = CharaName = "yuyuko"; break;
                case 19: t.name = CharaName = "suika"; break;

                case 20: t.name = CharaName = "eirin"; break;
                case 21: t.name = CharaName = "eiki"; break;
                case 22: t.name = CharaName = "kanako"; break;
                case 23: t.name = CharaName = "iku"; break;
                case 24: t.name = CharaName = "tenko"; break;
                case 25: t.name = CharaName = "utsuho"; break;
                case 26: t.name = CharaName = "hijiri"; break;
                case 28: t.name = CharaName = "flan"; break;
                case 29: t.name = CharaName = "ran"; break;
                case 30: t.name = CharaName = "yukari"; break;

                case 31: t.name = CharaName = "moko"; break;
                case 32: t.name = CharaName = "suwako"; break;
                case 33: t.name = CharaName = "koishi"; break;
                case 34: t.name = CharaName = "nue"; break;
            }
            // Looked up again every frame so t matches the name just chosen; the result decides
            // whether Draw runs.
            MainForm.SearchOfTexture(ref t, "icon");
        }

        /// <summary>
        /// Sizes the sprite by the image size times _scale and rotates it about the image centre;
        /// the tint is built from the Alpha, Red, Green and Blue of c.
        /// </summary>
        public override void Draw()
        {
            if (t.texture != null && !t.texture.Disposed)
            {
                if (_drawFlag)
                {
                    MainForm._sprite.Draw2D(randTex.texture, _rect,
                        new SizeF(imageWitdh * _scale, imageHeight * _scale),
                        new PointF(imageWitdh / 2, imageHeight / 2),
                        theta,
                        new PointF(_position.X, _position.Y),
                        Color.FromArgb(c.Alpha,c.Red, c.Green, c.Blue));


                }
            }
        }
    }
}
