/*
 * A floor tile of the arena's 13-by-10 grid of 32-pixel cells, which starts at screen point (110,
 * 80). Durability starts at a randomised value, drops 0.15 per Update and drops further under
 * heavy characters through DuableUpdate. The source rectangle changes, and a cue plays, as
 * durability falls past half and then a fifth of the unrandomised default. After it goes below
 * zero, the tile breaks 61 updates later. The two static PositionConvert methods translate between
 * screen positions and cells.
 */
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace AltaZa
{
    /// <summary>
    /// マップのチップを表すクラス
    /// </summary>
    public class MapChip : BaseCharactor
    {
        //マップ上の座標
        private int _mapx;
        private int _mapy;

        /// <summary>
        /// マップチップの耐久値
        /// </summary>
        private float _duable;

        /// <summary>
        /// Counts the cues already played, from 0 to 3. Each cue requires the previous rank, so
        /// each plays at most once and in order.
        /// </summary>
        private int chipRank;

        /// <summary>
        /// 開始時のDuableを渡す
        /// </summary>
        private readonly float _DefaultDuable;
        /// <summary>
        /// 開始時のDuableを渡す
        /// </summary>
        public float DefaultDuable
        {
            get { return _DefaultDuable; }
        }

        /// <summary>
        /// 座標を変換
        /// </summary>
        /// <param name="b">対象のキャラ</param>
        /// <returns>変換後の座標</returns>
        public static Point PositionConvert(BaseCharactor b)
        {
            int x, y;
            x = y = 0;
            //マップの外ならエラーのチップの数を返す。
            if (b.PositionX < 110 || b.PositionX > 526 || b.PositionY < 80 || b.PositionY > 400)
                return new Point(-1, -1);
            else
            {
                // Takes the first column whose right edge exceeds X, minus one. For example, X =
                // 150 stops at i = 2, since 150 < 174, and gives column 1. Rows work the same way:
                // Y = 200 stops at i = 4 and gives row 3.
                for (int i = 0; i <= 13; i++)
                {
                    if (b.PositionX < 110 + 32 * i) { x = i - 1; break; }
                }

                for (int i = 0; i <= 10; i++)
                {
                    if (b.PositionY < 80 + 32 * i) { y = i - 1; break; }
                }

                return new Point(x, y);
            }
        }

        /// <summary>
        /// 座標を変換
        /// </summary>
        /// <param name="pos">対象の座標</param>
        /// <returns>変換後の座標</returns>
        public static Vector2 PositionConvert(Point pos)
        {
            int x = 110;
            int y = 80;

            // Returns the cell centre. For example, cell (2, 3) maps to (190, 192).
            float resultx = x + 32 * pos.X + 16;
            float resulty = y + 32 * pos.Y + 16;

            return new Vector2(resultx, resulty);
        }

        /// <summary>
        /// マップチップのDuableアップデート
        /// </summary>
        public void SetDamageOfMapChip(float damage)
        {
            this._duable -= damage;
        }


        /// <summary>
        /// マップチップのコンストラクタ
        /// </summary>
        /// <param name="x">マップチップのx座標</param>
        /// <param name="y">マップチップのy座標</param>
        public MapChip(string name, int x, int y, float durable, bool hasAnime)
        {
            this._DefaultDuable = durable;

            t = new MyTexture();
            t.name = name;

            this._mapx = x;
            this._mapy = y;
            // Stores the cell's top-left corner, whereas PositionConvert(Point) returns the
            // centre.
            this._position = new Vector2(110 + 32 * x, 80 + 32 * y);

            // Actual durability is the given value plus an offset from -400 to 399. DefaultDuable
            // keeps the given value, so the thresholds in Update do not move; durable 1000 starts
            // between 600 and 1399.
            this._duable = durable + randomCore.Next(-400,400);

            this.c.Initialize();
            this.hasAnimation = hasAnime;
            this._flag = true;
            this._drawFlag = true;
            this.frameCount = 0;
            this._rect = new Rectangle(0, 0, 32, 32);
            MainForm.SearchOfTexture(ref t, "mapchip");

            this.chipRank = 0;

        }

        /// <summary>
        /// MapChipのdurableが0を下回ったとき 
        /// →フラグを削ってあたり判定を消去 
        /// →rect.x = 96
        /// </summary>
        public override void Update()
        {
            // Once durability is below zero, frameCount counts up; from the 61st such update
            // Destract runs on every update, and chipRank lets its cue play only once.
            if (_duable < 0f)
            {
                frameCount++;
                if (frameCount > 60)
                    Destract();

            }
            else {
                _duable -= 0.15f;
                // With a default of 1000, the tile shows column 0 above 500, column 32 above 200
                // with the first cue, and column 64 below that with the second.
                if (_duable > _DefaultDuable / 2f)
                {
                    _rect.X = 0;
                }
                else if (_duable > _DefaultDuable / 5f)
                {
                    if (chipRank == 0)
                    {
                        MainForm.SetOfSound("ice1");
                        chipRank++;
                    }
                    _rect.X = 32;
                }
                else {
                    if (chipRank == 1)
                    {
                        MainForm.SetOfSound("ice2");
                        chipRank++; 
                    }
                    _rect.X = 64;
                }

               
    
            }
        }

        private void Destract()
        {
            _flag = false;
            // Shows the broken frame and clears _flag, which removes the tile's collision.
            _rect.X = 96;
            if (chipRank == 2)
            {
                MainForm.SetOfSound("ice3");
                chipRank++;
            }
        }

        /// <summary>
        /// Charctor.Weightをもらって減らす
        /// </summary>
        /// <param name="p">キャラクター</param>
        public void DuableUpdate(Charctor p)
        {
            // Broken tiles ignore weight. Weight of 40 or less costs nothing, 50 costs 1.25
            // (weight/40), and above 60 the cost is 2 plus weight/60, so 90 costs 3.5. The cost
            // jumps from 1.5 at 60 to about 3.02 at 61.
            if (_duable < 0f)
            {
                //durable<0だと動作しない。
                return;
            }
            else
            {
                if (p.Weight <= 40f)
                {
                    //durabelを気にしない重さ
                    return;
                }
                else if (p.Weight > 60f)
                {
                    //重すぎる
                    _duable -= 2f + p.Weight / 60f;
                }
                else
                {
                    //普通
                    _duable -= 1f * (p.Weight / 40f);
                }
            }

        }
    }
}
