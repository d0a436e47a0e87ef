/*
 * A plain stage with "ice" floor chips of durability 1500 and two water layers moving in opposite
 * directions, and no other events. Update advances the floor through base.Update and then both
 * layers. Draw paints the 128-pixel layer first, then the 64-pixel layer, then the floor grid on
 * top.
 */
using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;


namespace AltaZa
{
    class StageIce : Stage
    {
        private BGChip[,] backChip1;
        private BGChip[,] backChip2;

        public StageIce()
            : base("ice", 1500.0f)
        {
            backChip1 = new BGChip[20, 8];
            
            String chipName = "water1";
            Vector2 v = new Vector2(0.5f, 0);
            for (int i = 0; i < backChip1.GetLength(0); i++)
            {
                for (int j = 0; j < backChip1.GetLength(1); j++)
                {
                    // Columns i = 0 to 19 give x from -128.5 to 1087.5 in 64-pixel steps, with
                    // rows 0 to 448.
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
                    // Columns i = 0 to 9 give x from -127.5 to 1024.5 in 128-pixel steps, with
                    // rows 0 to 640.
                    backChip2[i, j] = new BGChip(chipName, new Vector2(-32 * 4 + 32 * 4 * i - v.X, 32 * 4 * j), v, 255);
                }
            }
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
