/*
 * A Direct3D texture paired with its lookup name; SetTexture loads it from a stream, and Dispose
 * clears only the name.
 */
using System.IO;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace AltaZa
{
    public class MyTexture
    {
        public Texture texture;
        public string name;

        /// <summary>
        /// Width and height of 0 let the loader take the image size. The last argument is the
        /// colour key, whose pixels load as transparent, and the texture lives in the managed pool.
        /// </summary>
        public void SetTexture(ref Device _device, MemoryStream ms, string _name)
        {
            texture = TextureLoader.FromStream(_device, ms, 0, 0, 0, 
                                                Usage.None, 
                                                Format.Unknown, 
                                                Pool.Managed, 
                                                Filter.None, 
                                                Filter.Linear, 
                                                unchecked((int)0xffff00ff));

            name = _name;
        }

        public void Dispose()
        {
            name = null;
            return;
        }
    }

}
