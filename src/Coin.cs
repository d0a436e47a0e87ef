using System.Drawing;
using Microsoft.DirectX;

namespace AltaZa
{
    /// <summary>
    /// The coin item's shot: a coin thrown straight ahead of its holder that hits like a bullet
    /// for the given power. The offering box (SaisenBako) counts each coin for its Parent.
    /// </summary>
    class Coin : Attack
    {
        public Coin(Charctor p, int power)
            : base("meny", 1, 1, 16, 16, false, 6, p, 100, 8, 1)
        {
            _rect = new Rectangle(192, 350, imageWitdh, imageHeight);
            type = TYPE.Gun;
            SetBulletData(power, false, false, 10, true);
        }
    }
}
