/*
 * An RGBA colour held as four ints: Initialize sets every channel to 255 and CheckOfFloat clamps
 * each channel into 0 to 255.
 */
namespace AltaZa
{
    public struct Color4
    {
        public int Red;
        public int Blue;
        public int Green;
        public int Alpha;
        public void Initialize()
        {
            Red = 255; Blue = 255; Green = 255; Alpha = 255;
        }
        /// <summary>
        /// Clamps in place, channel by channel; for example Red 300 becomes 255 and Alpha -20
        /// becomes 0.
        /// </summary>
        public void CheckOfFloat()
        {
            if (Red < 0)
            {
                Red = 0;
            }
            else if (Red > 255)
            {
                Red = 255;
            }

            if (Blue < 0)
            {
                Blue = 0;
            }
            else if (Blue > 255)
            {
                Blue = 255;
            }

            if (Green < 0)
            {
                Green = 0;
            }
            else if (Green > 255)
            {
                Green = 255;
            }

            if (Alpha < 0)
            {
                Alpha = 0;
            }
            else if (Alpha > 255)
            {
                Alpha = 255;
            }
        }
    }

}
