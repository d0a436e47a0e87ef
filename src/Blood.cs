using Microsoft.DirectX;

namespace AltaZa
{
    /// <summary>
    /// Blood from a bite or a hit: the four 32-pixel frames of the "blood" sheet, one every 5
    /// frames, then it is removed.
    /// </summary>
    class Blood : DeadEffect
    {
        public Blood(Vector2 pos)
            : base("blood", 32, 4, 5, pos)
        {
        }
    }
}
