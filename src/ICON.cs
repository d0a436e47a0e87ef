/*
 * A character icon: it looks up a texture under "icon" by the given name, sets a 128 by 128 image
 * size and a scale of 0.65, and keeps the character name and a number. When its texture name is
 * "random", each Update rewrites CharaName from a random draw while the texture name stays, so the
 * picture stays fixed and only the reported name changes.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace AltaZa
{
    class ICON : BaseCharactor
    {

        string charaName;

        /// <summary>
        /// The setter is protected, so subclasses such as RandomSelect can change the name while
        /// callers only read it.
        /// </summary>
        public string CharaName
        {
            get { return charaName; }
            protected set { charaName = value; }
        }


        int number;

        public int Number
        {
            get { return number; }
        }

        /// <summary>
        /// num is only stored and read back through Number; the hit range is fixed at 25 whatever
        /// the position.
        /// </summary>
        public ICON(Vector2 pos, string name, int num)
        {
            this.t = new MyTexture();
            charaName = name;
            t.name = name;
            _drawFlag = true;
            _position = pos;
            hasAnimation = false;
            _hitRange = 25;
            imageWitdh = 128;
            imageHeight = 128;
            MainForm.SearchOfTexture(ref t, "icon");
            c.Initialize();
            _scale = 0.65f;
            number = num;

        }

        /// <summary>
        /// The base update runs first. The switch has no default, so a draw that matches no case
        /// leaves charaName as it was.
        /// </summary>
        public override void Update()
        {
            base.Update();
            // Compares against t.name, not charaName, so this branch keeps running every frame
            // even after charaName has been replaced.
            if (t.name == "random")
            {
                switch (randomCore.Next(35))
                {
                    case 0: this.charaName = "reimu"; break;
                    case 1: this.charaName = "marisa"; break;
                    case 2: this.charaName = "sakuya"; break;
                    case 3: this.charaName = "youmu"; break;
                    case 4: this.charaName = "udonge"; break;
                    case 5: this.charaName = "chirno"; break;
                    case 6: this.charaName = "tewi"; break;
                    case 7: this.charaName = "aya"; break;
                    case 8: this.charaName = "sanae"; break;
                    case 9: this.charaName = "lety"; break;

                    case 10: this.charaName = "keine"; break;
                    case 11: this.charaName = "yuka"; break;
                    case 12: this.charaName = "minoriko"; break;
                    case 13: this.charaName = "nitori"; break;
                    case 14: this.charaName = "yamame"; break;
                    case 15: this.charaName = "parsee"; break;
                    case 16: this.charaName = "yugi"; break;
                    case 17: this.charaName = "murasa"; break;
                    case 18: this.charaName = "yuyuko"; break;
                    case 19: this.charaName = "suika"; break;

                    case 20: this.charaName = "eirin"; break;
                    case 21: this.charaName = "eiki"; break;
                    case 22: this.charaName = "kanako"; break;
                    case 23: this.charaName = "iku"; break;
                    case 24: this.charaName = "tenko"; break;
                    case 25: this.charaName = "utsuho"; break;
                    case 26: this.charaName = "hijiri"; break;
                    case 28: this.charaName = "flan"; break;
                    case 29: this.charaName = "ran"; break;
                    case 30: this.charaName = "yukari"; break;

                    case 31: this.charaName = "moko"; break;
                    case 32: this.charaName = "suwako"; break;
                    case 33: this.charaName = "koishi"; break;
                    case 34: this.charaName = "nue"; break;
                    case 35: this.charaName = "meirin"; break;
                }
            }
        }
    }
}
