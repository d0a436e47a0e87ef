/*
 * Turns an attack into an explosion: on its first active step it spawns a FlanBomb at the attack's
 * position, kills the attack and plays a sound.
 */
using Microsoft.DirectX;
namespace AltaZa{
    public class EffectBomb:Effect{

        protected override void Stay() {
            // Parents that are not attacks are dropped with no effect.
            if (!(parent is Attack)) {
                state = STATE.Delete;
            }
            else state = STATE.Play;
        }

        protected override void Play() {
            Attack a = (Attack)parent;
            FlanBomb fb = new FlanBomb(a.Position, 22);
            MainForm.AddReserved(fb);
            a.Death();
            state = STATE.Delete;
            MainForm.SetOfSound("lightbomb");
        }
    }
}
