/*
 * Moves one background texture by a fixed velocity on every Update and draws it at its position in
 * white tinted by a fixed alpha, wrapping it horizontally between -128 and 1152 so it leaves one
 * side and re-enters from the other.
 */
using System.Drawing;
using Microsoft.DirectX;


namespace AltaZa
{
    internal class BGChip
    {
        enum FIELD
        {
            Start = -128,
            End = 1024 + 128
        }
        MyTexture t;
        Vector2 _position;
        Vector2 _v;

        
        int alpha;

        public BGChip(string name, Vector2 pos, Vector2 v, int a)
        {
            t = new MyTexture();
            t.name = name;
            MainForm.SearchOfTexture(ref t, "bg");

            this._v = v;
            this._position = pos;
            this.alpha = a;
        }

        /// <summary>
        /// 更新処理
        /// 壁の飛び出し防止で端に行った場合逆の端に移動
        /// </summary>
        public void Update()
        {
            this._position += _v;
            if (this._position.X < (int)FIELD.Start)
            {
                // The wrap keeps one step of velocity: X = -130 with v.X = -2 lands at 1152 - 2 =
                // 1150.
                this._position.X = (int)FIELD.End + _v.X;
            }
            else if (this._position.X > (int)FIELD.End)
            {
                this._position.X = (int)FIELD.Start + _v.X;
            }

        }

        public void Draw()
        {
            MainForm._sprite.Draw2D(t.texture, Rectangle.Empty, SizeF.Empty, new PointF(this._position.X,this._position.Y), Color.FromArgb(alpha, Color.White));



        }
    }

}
