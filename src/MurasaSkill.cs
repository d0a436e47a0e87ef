/*
 * Fires a short sideways-sweeping burst of bullets. Every fourth frame, Update builds a
 * NormalBullet with a random speed and heading spread, gives it a stamina effect and queues it
 * through MainForm.AddReserved. It also plays a sound and shifts the emitter 4 units. When
 * frameCount reaches 30 the state becomes Dead, which is what IsDead reports.
 */
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX;
using System.Drawing;

namespace AltaZa
{
    internal class MurasaSkill : Attack
    {
        enum STATE
        {
            Stay,
            Dead,
        }
        STATE state;

        NormalBullet n;

        public MurasaSkill(string _name, int frameMax, int patternMax, int width, int height, bool _hasAnime, float speed, Charctor p,int _time,float range,float scale)
            :base( _name,  frameMax,  patternMax,  width,  height,  _hasAnime,  speed,  p, _time,range,scale)
        {
            _rect = new Rectangle(0, 352, imageWitdh, imageHeight);
            type = TYPE.Gun;
            _hitflag = false;
            _drawFlag = false;

            // Starts the emitter 10 units to the side of the facing (direction minus 90 degrees).
            _position += Poler(_direction - 90, 10);

            state = STATE.Stay;
        }

        public override void Update()
        {
            frameCount++;
            // By the time frameCount hits 30, frames 4 to 28 have fired seven bullets; Next(200,
            // 500) * 0.01 gives speeds from 2.00 to 4.99.
            if(frameCount % 4 == 0)
            {
                n = new NormalBullet("meny", _rect, parent, _position, (float)(randomCore.Next(200, 500) * 0.01), 2, 1, (short)(_direction + randomCore.Next(-30, 30)), 0);
                n.SetBulletData(10, false, false, 15,true);
                EffectStaminaFix effect = new EffectStaminaFix(-20);
                n.Effect.Add(effect);
                MainForm.AddReserved(n);
                MainForm.SetOfSound("shot2");
                // Each shot steps the emitter 4 units the opposite way from the constructor's
                // offset, so the shots sweep across the firing line.
                _position += Poler(_direction + 90, 4);
            }
            if(frameCount == 30)
            {
                state = STATE.Dead;
            }          
        }

        public override bool IsDead()
        {
            if (state == STATE.Dead)
                return true;
            return false;
        }

        public override void Death()
        {
            base.Death();
            if (!disappearFlag)
            {
                state = STATE.Dead;
            }
        }
    }
}
