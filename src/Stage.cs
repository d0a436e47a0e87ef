/*
 * Base for arenas built on a 13 × 10 grid of MapChip floor cells. Init fills every cell with the
 * stage's chip name and durability. Update checks each actor against the floor and then updates
 * the cells that still exist, and Draw draws the whole grid. A Charctor or Box standing where
 * there is no cell, or where the cell's Flag is false, is killed unless it is already falling. A
 * grounded Charctor on a live cell instead feeds that cell's DuableUpdate. Subclasses call
 * base.Init, base.Update and base.Draw and add their own backgrounds and events.
 */
using System;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;

namespace AltaZa
{
    abstract class Stage
    {
        protected const int MAPX = 13;
        protected const int MAPY = 10;

        /// <summary>
        /// Indexed [x, y]. Init must run before Update or Draw, since the cells start out null.
        /// </summary>
        protected MapChip[,] map = new MapChip[MAPX, MAPY];

        /// <summary>
        /// Frames since the stage started, incremented at the start of Update; subclasses time
        /// periodic events from it.
        /// </summary>
        protected int frameCount;

        private float duable;
        private string chipName;

        public MapChip[,] MapData
        {
            get { return map; }
        }

        protected System.Random randomCore = new System.Random(Environment.TickCount);

        public Stage(String name,float _duable)
        {
            chipName = name;
            duable = _duable;
        }
        public virtual void Init()
        {
            for (int i = 0; i < MAPX; i++)
            {
                for (int j = 0; j < MAPY; j++)
                {
                    map[i, j] = new MapChip(chipName, i, j, duable, true);
                }
            }
        }
        public virtual void Update()
        {
            frameCount++;
            foreach(BaseCharactor a in MainForm.actors)
            {
                if (a is Charctor && !(a as Charctor).IsDead())
                {
                    Charctor c = a as Charctor;
                    // Airborne characters neither fall through gaps nor wear the floor.
                    if (!c.IsAir)
                    {
                        Point Pos = MapChip.PositionConvert(a);
                        // A converted X of -1 means off the grid; testing it first keeps the array
                        // index in range.
                        if (Pos.X == -1 || !map[Pos.X, Pos.Y].Flag)
                        {
                            if (!c.IsFall && !c.IsDead())
                            {
                                a.Death();
                            }
                        }
                        else
                        {
                            map[Pos.X, Pos.Y].DuableUpdate(a as Charctor);
                        }
                    }
                }
                else if (a is Box)
                {
                    Box b = a as Box;
                    Point Pos = MapChip.PositionConvert(a);
                    if (Pos.X == -1 || !map[Pos.X, Pos.Y].Flag)
                    {
                        if (!b.IsFall)
                        {
                            b.Death();
                        }
                    }
                }
                else if (a is Attack)
                {
                    // Attacks are killed once they are more than 100 pixels outside the 640 × 480
                    // area, for example at an X below -100 or above 740.
                    if (a.PositionX < -100.0f || a.PositionX > 640.0f + 100f || a.PositionY < -100.0f || a.PositionY > 480.0f + 100f)
                    {
                        a.Death();
                    }

                    // A SuikaSkill over a gap starts falling instead of dying.
                    if (a is SuikaSkill)
                    {
                        Point Pos = MapChip.PositionConvert(a);
                        if (Pos.X == -1 || !map[Pos.X, Pos.Y].Flag)
                        {
                            (a as SuikaSkill).SetOfFall();
                        }
                    }
                }
            }

            for (int i = 0; i < MAPX; i++)
            {
                for (int j = 0; j < MAPY; j++)
                {
                    // Cells whose Flag is false are skipped here but are still drawn.
                    if (map[i, j].Flag)
                    {
                        map[i, j].Update();

                    }
                }
            }
        }
        public virtual void Draw()
        {
            for (int i = 0; i < MAPX; i++)
            {
                for (int j = 0; j < MAPY; j++)
                {
                    map[i, j].Draw();
                }
            }
        }
    }
}
