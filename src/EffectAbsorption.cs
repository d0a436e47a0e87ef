/*
 * Drains stamina from the character it is attached to and gives it to a fixed master character,
 * moving volume points each step until the counter runs out.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace AltaZa{
    public class EffectAbsorption:Effect{
        private Charctor master;

        private int time;

        private float volume;

        public EffectAbsorption(Charctor _master,int _time,float _volume) {
            master = _master;
            time = _time;
            state = STATE.Stay;
            volume = _volume;
        }

        protected override void Stay() {
            // Only characters have stamina, so any other parent drops the effect.
            if (!(parent is Charctor)) state = STATE.Delete;
            else state = STATE.Play;
        }

        protected override void Play() {
            ((Charctor)parent).StaminaRegulate(-volume);
            master.StaminaRegulate(volume);
            // The transfer comes before the check, so time 3 gives four transfers.
            if (time > 0) {
                time--;
            }
            else {
                state = STATE.Delete;
            }
        }
    }
}
