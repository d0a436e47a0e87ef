/*
 * Three 256-entry key tables; because this is a struct, they stay null until Initialize allocates
 * them.
 */
using System.Windows.Forms;

namespace AltaZa
{
    public struct KeyParameters
    {
        public bool[] keys;
        public bool[] keys_push;
        public bool[] keys_up;

        public void Initialize()
        {
            keys = new bool[256];
            keys_push = new bool[256];
            keys_up = new bool[256];
        }
    }
}
