/*
 * Holds one player's button mapping and input arrays. SetUpController stores the type and the
 * button codes that A, B, C, D, Pause and the four directions return, and allocates the pad, push
 * and up arrays. IsPush, IsPress and IsUp then read held, newly pressed and released state from
 * MainForm.keyParam when the type is keyboard, or from these arrays otherwise.
 */
using System;
using System.Windows.Forms;

namespace AltaZa
{
    public struct GameController
    {
        int _a;
        int _b;
        int _c;
        int _d;

        int _pause;

        int _left;
        int _right;
        int _up;
        int _down;

        public int A
        {
            get
            {
                return _a;
            }
        }
        public int B
        {
            get
            {
                return _b;
            }
        }
        public int C
        {
            get
            {
                return _c;
            }
        }
        public int D
        {
            get
            {
                return _d;
            }
        }
        public int Pause
        {
            get
            {
                return _pause;
            }
        }
        /// <summary>
        /// Returns the same stored type as Type.
        /// </summary>
        public int PadNumber
        {
            get
            {
                return t;
            }
        }

        public int Left { get { return _left; } }
        public int Right { get { return _right; } }
        public int Up { get { return _up; } }
        public int Down { get { return _down; } }

        /// <summary>
        /// All three arrays are null until SetUpController runs; the query methods index them by a
        /// button code, which must be below 256.
        /// </summary>
        public bool[] pad;
        public bool[] push;

        public bool[] up;

        int t;


        /// <summary>
        /// Must run before any query. Since this is a struct, copies made afterwards share the
        /// three arrays with the original and so see the same input.
        /// </summary>
        public void SetUpController(int type,int a,int b, int c, int d, int pause, int left, int right, int up, int down)
        {
            t = type;
            _a = a;
            _b = b;
            _c = c;
            _d = d;
            _pause = pause;

            _left = left;
            _right = right;
            _up = up;
            _down = down;
            push = new bool[256];
            pad = new bool[256];
            this.up = new bool[256];



        }


        /// <summary>
        /// True only when the type passed to SetUpController was 5; every other value reads the pad
        /// arrays.
        /// </summary>
        public bool IsKeyBorad()
        {
            if (t == 5)
            {
                return true;
            }
            return false;
        }

        public int Type { get { return t; } }

        public bool IsPush(int button)//押しっぱなし出来る
        {
            if (this.IsKeyBorad())
            {
                if (MainForm.keyParam.keys[button])
                {
                    return true;
                }
            }
            else if (pad[button])
            {
                return true;
            }

            return false;
        }
        public bool IsPress(int button)//単打での入力の時はこちら
        {

            if (this.IsKeyBorad())
            {
                if (MainForm.keyParam.keys_push[button])
                {
                    return true;
                }
            }
            else if (push[button])
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads keys_up for the keyboard and up otherwise, matching the source the other two
        /// queries use.
        /// </summary>
        public bool IsUp(int button)
        {
            if (this.IsKeyBorad())
            {
                if (MainForm.keyParam.keys_up[button])
                {
                    return true;
                }
            }
            else if (up[button])
            {
                return true;
            }
            return false;
        }
    }
}
