/*
 * Stage with "magma" floor chips of durability 2200, one slow magma background layer and a
 * red-tinted backdrop whose red channel pulses every frame. While no shower is running, each frame
 * has a 1 in 1200 chance to start a meteor shower. MeteoAction then plays a warning, waits, and
 * drops one to four Meteo attacks before the stage goes idle again.
 */
using System;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;

namespace AltaZa
{
    class StageMagma : Stage
    {
        bool isMeteo;

        BGChip[,] chip;

        int actionCount;
        int meteoCount;

        MyTexture bg;

        int bgColor;
        int bgFix;

        public StageMagma():base("magma",2200.0f)
        {
            String chipName = "magma";
            chip = new BGChip[10, 6];
            for (int i = 0; i < chip.GetLength(0); i++)
            {
                for (int j = 0; j < chip.GetLength(1); j++)
                {
                    chip[i, j] = new BGChip(chipName, new Vector2(-32*4 + 32*4 * i,32*4 * j), new Vector2(-0.05f, 0), 255);
                }
            }
            

            bg = new MyTexture();
            bg.name = "blackBoard";
            MainForm.SearchOfTexture(ref bg, "window");
        }

        public override void Init()
        {
            base.Init();
            isMeteo = false;

            bgColor = 100;
            bgFix = 2;
        }
        public override void Update()
        {
            base.Update();

            foreach (BGChip backChip in chip)
            {
                backChip.Update();
            }
            //メテオ
            if (isMeteo)
            {
                MeteoAction();
            }
            else
            {
                // Next(1200) returns 0 to 1199, so a shower starts on about one frame in 1200.
                if (randomCore.Next(1200) == 0)
                {
                    isMeteo = true;
                    actionCount = 0;
                }
            }

            bgColor += bgFix;
            // The red channel steps by 2. From 100 it climbs to 256, is clamped to 255 and turns
            // down. On the way down it reaches 99 before turning, so it stays within 99 to 255.
            if (bgColor < 100 || bgColor >= 255)
            {
                bgFix *= -1;
            }
            if (bgColor > 255)
            {
                bgColor = 255;
            }
        }
        void MeteoAction()
        {
            if (actionCount == 0)
            {
                MainForm.SetOfSound("caution");

                // Next(1, 5) gives 1 to 4 meteors.
                meteoCount = randomCore.Next(1, 5);
            }
            
            // Warning delay of 420 frames. The first meteor falls at actionCount 450, the next
            // multiple of 30, so three meteors fall at 450, 480 and 510.
            if (actionCount > 7 * 60)
            {
                if (actionCount % 30 == 0)
                {
                    MainForm.SetOfSound("meteo");

                    // Strength 600 to 1199, placed at x 50 to 589 and y 50 to 429.
                    Meteo m = new Meteo(randomCore.Next(600, 1200)){Position = new Vector2(randomCore.Next(50, 590),randomCore.Next(50, 430))};
                    MainForm.AddReserved(m);

                    meteoCount--;

                    if (meteoCount == 0)
                        isMeteo = false;
                }
            }
            
            actionCount++;
        }

        public override void Draw()
        {
            // Alpha 100 with red bgColor and no green or blue gives the pulsing red wash.
            MainForm._sprite.Draw2D(bg.texture, Rectangle.Empty, new SizeF(640.0f, 480.0f), PointF.Empty, Color.FromArgb(100, bgColor, 0, 0));
            for (int i = 0; i < chip.GetLength(0); i++)
            {
                for (int j = 0; j < chip.GetLength(1); j++)
                {
                    chip[i, j].Draw();
                }
            }
            
            base.Draw();
        }
        
    }
}
