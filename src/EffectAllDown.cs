/*
 * Slows the parent by a fraction of its current speed for a number of steps, then gives back
 * exactly the amount it removed.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace AltaZa{
    public class EffectAllDown:Effect{
        private int time;

        private float speedFix;

        private float parentSpeed;

        public EffectAllDown(int _time,float _speed) {
            time = _time;
            speedFix = _speed;
            state = STATE.Stay;
        }

        protected override void Stay() {
            // The removed amount is stored rather than recomputed. Speed 4 with a fix of 0.25
            // removes 1, and 1 is added back at the end even if speed changed in between.
            parentSpeed = parent.Speed*speedFix;
            parent.Speed -= parentSpeed;
            state = STATE.Play;
        }

        protected override void Play() {
            if (time > 0) {
                time--;
            }
            else {
                parent.Speed += parentSpeed;
                state = STATE.Delete;
            }
        }
    }
}
