/*
 * Stage with "ice" floor chips of durability 1500 under two water layers scrolling in opposite
 * directions. Init places a SaisenBako at the screen centre (320, 240) and hands it the floor
 * grid. Update drops an ItemCoin at a random spot every 300 frames. Draw paints the 128-pixel
 * layer, then the 64-pixel layer, then the floor, so each one covers the one before.
 */
using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;

namespace AltaZa
{
    class StageHakureiJinja : Stage
    {
        private BGChip[,] backChip1;
        private BGChip[,] backChip2;

        public StageHakureiJinja()
            : base("ice", 1500.0f)
        {
            backChip1 = new BGChip[20, 8];
            String chipName = "water1";
            Vector2 v = new Vector2(0.5f, 0);
            for (int i = 0; i < backChip1.GetLength(0); i++)
            {
                for (int j = 0; j < backChip1.GetLength(1); j++)
                {
                    // 64-pixel spacing from x = -128.5 to 1087.5, wider than the 640-pixel screen,
                    // moving at (0.5, 0).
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
                    // 128-pixel spacing from x = -127.5 to 1024.5, moving the opposite way at
                    // (-0.5, 0).
                    backChip2[i, j] = new BGChip(chipName, new Vector2(-32 * 4 + 32 * 4 * i - v.X, 32 * 4 * j), v, 255);
                }
            }
        }

        public override void Init()
        {
            base.Init();

            // Added after base.Init, so map already holds the new cells when it is passed in.
            SaisenBako sb = new SaisenBako("", new Vector2(320, 240),map);
            MainForm.AddReserved(sb);
        }
        public override void Update()
        {
            base.Update();
            //背景
            foreach (BGChip backChip in backChip1)
            {
                backChip.Update();
            }
            foreach (BGChip backChip in backChip2)
            {
                backChip.Update();
            }

            //お賽銭
            if (frameCount % 300 == 0)
            {
                // frameCount is incremented in base.Update before this test, so the first coin
                // appears on frame 300. The spawn range is x 110 to 525 and y 80 to 399, because
                // Next excludes its upper bound.
                ItemCoin ic = new ItemCoin("meny",16,16,new Vector2(randomCore.Next(110, 526), randomCore.Next(80, 400)),false);
                MainForm.AddReserved(ic);
            }
        }

        public override void Draw()
        {
            for (int i = 0; i < backChip2.GetLength(0); i++)
            {
                for (int j = 0; j < backChip2.GetLength(1); j++)
                {
                    backChip2[i, j].Draw();
                }
            }
            for (int i = 0; i < backChip1.GetLength(0); i++)
            {
                for (int j = 0; j < backChip1.GetLength(1); j++)
                {
                    backChip1[i, j].Draw();
                }
            }
            base.Draw();
        }
    }
}
