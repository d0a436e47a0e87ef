/*
 * Shares one digit texture among all instances and hands out 32×32 source rectangles that pick one
 * digit from a single row of that texture.
 */
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX;
using System.Windows.Forms;

namespace AltaZa
{
    /// <summary>
    /// 座標から数字に対応する矩形を出力するクラス
    /// </summary>
    public class ASCIICode
    {
        /// <summary>
        /// asciiコードの数字の画像が入っているテクスチャ
        /// </summary>
        private static MyTexture asciiCode = null;

        public Texture Texture
        {
            get { return asciiCode.texture; }
        }


        /// <summary>
        /// asciiコードの矩形
        /// </summary>
        private System.Drawing.Rectangle _rect;


        /// <summary>
        /// デフォルトコンストラクター
        /// </summary>
        public ASCIICode() 
        {
            // The texture field is static, so only the first constructor call loads it and later
            // instances reuse it.
            if (asciiCode == null)
            {
                asciiCode = new MyTexture();
                asciiCode.name = "ascii";
                MainForm.SearchOfTexture(ref asciiCode, "button");
            }

            _rect = new System.Drawing.Rectangle(0, 0, 32, 32);
        }

        /// <summary>
        /// 数字矩形の取得
        /// </summary>
        /// <param name="num">矩形を取得したい数字</param>
        /// <returns>入力された数字に対応した矩形</returns>
        public System.Drawing.Rectangle Number(int num)
        {
            // The left edge is num times 32, so 3 gives a cell from x 96 to 128. Negative or
            // oversized numbers are not checked.
            return new System.Drawing.Rectangle(num * 32, 0, 32, 32);
        }
    }
}
