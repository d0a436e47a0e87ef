/*
 * Blocks a character's skills for a number of steps while pulsing its red and green tint, then
 * allows skills again and resets the color.
 */
using Microsoft.DirectX;

using AltaZa;
namespace AltaZa{
    public class EffectSealSkill:Effect{
            private int time;

            private bool isColorUp;

            private Charctor c;




            public EffectSealSkill(int _time) {
                time = _time;
                this.state = STATE.Stay;
            }

            protected override void Play() {
                // Starting from 180, the first step flips isColorUp to true, so the tint rises by
                // 4 per step until time 120, where it flips again.
                if (time % 60 == 0) isColorUp = !isColorUp;
                if (time > 0) {
                    // CanSkill is forced false every step, so anything that sets it true in the
                    // meantime is overruled.
                    c.CanSkill = false;
                    time--;
                    c.c.Red += isColorUp ? 4 : -4;
                    c.c.Green += isColorUp ? 4 : -4;
                    c.c.CheckOfFloat();
                }
                else {
                    c.CanSkill = true;
                    state = STATE.Delete;
                    c.c.Initialize();
                }
            }

            protected override void Stay() {
                // Waits without counting down while the character is not controllable.
                if (!((Charctor)parent).Controll) return;
                c = (Charctor)parent;
                state = STATE.Play;
            }
    }
}
