/*
 * Declares LoadResourceDelegate, a callback type that takes one string and returns a bool.
 */
using System.Runtime;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;
using Microsoft.DirectX.DirectSound;
using Microsoft.DirectX.AudioVideoPlayback;
using System.Windows.Forms;

namespace AltaZa
{
    #region delegate

    internal delegate bool LoadResourceDelegate(string s);

    #endregion


}
