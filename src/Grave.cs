/*
 * Tombstone left by a dying EnemyYoshika: it is unhittable and counts down a random 120 to 1199
 * frames, with the count paused while falling. It then reserves a new EnemyYoshika at its position
 * and marks itself Dead.
 */
using System.Drawing;
using Microsoft.DirectX;

namespace AltaZa
{
	internal class Grave : Charctor
	{
		
		int rebornTime;

		public Grave(Vector2 pos,MapChip[,] map) : base("yoshika",pos,map)
		{
			t = new MyTexture();
			t.name = "meny";
            MainForm.SearchOfTexture(ref t, "object");
			_rect = new Rectangle(416,271,32,32);
			imageWitdh = imageHeight = 32;

			_hitflag = false;

			weight = 30;

			rebornTime = randomCore.Next(120,1200);
		}

		public override void Update()
		{
			if(IsFall)
			{
				Fall () ;
				return ;
			}

			rebornTime--;

            if (rebornTime <= 0)
            {
                EnemyYoshika yo = new EnemyYoshika("yoshika", Position, map);

                MainForm.AddReserved(yo);

                state = STATE.Dead;
            }
		}
	}
}
