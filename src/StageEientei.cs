/*
 * Stage with "trap" floor chips of durability 2000 and a full-screen "banbu" background drawn
 * beneath the grid. Init picks eight random cells as traps, after base.Init has created them. Each
 * frame, any Charctor standing on a trap cell inflicts 60 on that cell through SetDamageOfMapChip.
 * The constructor also builds two grids of scrolling BGChip, which Update advances every frame.
 */
using System;
using System.Linq;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;

namespace AltaZa
{
    class StageEientei : Stage
    {
        const int HOLEMAX = 8;
        /// <summary>
        /// Entries point at cells of map. The same cell can be chosen twice and is then damaged
        /// twice per frame.
        /// </summary>
        MapChip[] holeMaps = new MapChip[HOLEMAX];

        BGChip[,] backChip1;
        BGChip[,] backChip2;

        MyTexture take;

        public StageEientei()
            : base("trap", 2000.0f)
        {
            take = new MyTexture();
            take.name = "banbu";
            MainForm.SearchOfTexture(ref take, "bg");

            backChip1 = new BGChip[20, 8];

            String chipName = "water1";
            Vector2 v = new Vector2(0.5f, 0);
            for (int i = 0; i < backChip1.GetLength(0); i++)
            {
                for (int j = 0; j < backChip1.GetLength(1); j++)
                {
                    // Layer 1 tiles sit 64 pixels apart, from x = -128.5 (i = 0) to 1087.5 (i =
                    // 19) and in rows 0 to 448, with velocity (0.5, 0).
                    backChip1[i, j] = new BGChip(chipName, new Vector2(-32*4 + 32 * 2 * i - v.X, 32 * 2 * j), v, 128);
                }
            }

            chipName = "water2";
            v = new Vector2(-0.5f, 0);
            backChip2 = new BGChip[10, 6];
            for (int i = 0; i < backChip2.GetLength(0); i++)
            {
                for (int j = 0; j < backChip2.GetLength(1); j++)
                {
                    // Layer 2 tiles sit 128 pixels apart, from x = -127.5 to 1024.5 and in rows 0
                    // to 640, with velocity (-0.5, 0).
                    backChip2[i, j] = new BGChip(chipName, new Vector2(-32 * 4 + 32 * 4 * i - v.X, 32 * 4 * j), v, 255);
                }
            }
        }

        public override void Init()
        {
            base.Init();
            for (int i = 0; i < HOLEMAX; i++)
            {
                // Runs after base.Init so the chosen entries are the newly built cells.
                holeMaps[i] = map[randomCore.Next(MAPX), randomCore.Next(MAPY)];
            }
        }
        //タイル
        public override void Update()
        {
            base.Update();

            foreach (BGChip backChip in backChip1)
            {
                backChip.Update();
            }
            foreach (BGChip backChip in backChip2)
            {
                backChip.Update();
            }

            foreach (MapChip mc in holeMaps)
            {                
                foreach (Charctor c in MainForm.actors.Where(ac => ac is Charctor))
                {
                    // Compares grid coordinates, so any position inside the trap cell counts.
                    if (MapChip.PositionConvert(c) == MapChip.PositionConvert(mc))
                    {
                        mc.SetDamageOfMapChip(60);
                    }
                }
            }

        }
        public override void Draw()
        {
            // Drawn first so the grid appears on top.
            MainForm._sprite.Draw2D(take.texture, PointF.Empty, 0.0f, PointF.Empty, Color.White);
            base.Draw();
        }
    }
}
