/*
 * Stops a character from attacking for a number of steps while pulsing its red and green tint,
 * then allows attacking again and resets the color.
 */
using Microsoft.DirectX;

namespace AltaZa{
    public class EffectSealAttack:Effect{
        private int time;

        private bool isColorUp;

        private Charctor c;




        public EffectSealAttack(int _time) {
            time = _time;
            this.state = STATE.Stay;
        }

        protected override void Play() {
            // isColorUp flips whenever time is a multiple of 60, so the tint climbs by 4 per step
            // for 60 steps, then falls for 60.
            if (time % 60 == 0) isColorUp = !isColorUp;
            if (time > 0) { 
                c.CanAttack=false;
                time--;
                c.c.Red += isColorUp ? 4 : -4;
                c.c.Green += isColorUp ? 4 : -4;
                c.c.CheckOfFloat();
            }
            else {
                c.CanAttack = true;
                state = STATE.Delete;
                c.c.Initialize();
            }
        }

        protected override void Stay() {
            // Until the character is controllable, the effect keeps waiting and the timer does not
            // run.
            if (! ((Charctor)parent).Controll) return;
            c = (Charctor)parent;
            state = STATE.Play;
        }
    }
}
