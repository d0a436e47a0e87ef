/*
 * Cuts the parent's speed by a fraction for a number of steps, then restores exactly the amount it
 * removed. SetDelete restores it early.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace AltaZa{
    public class EffectSpeedFix:Effect{
        private int time;

        private float speedFix;

        private float parentSpeed;

        public EffectSpeedFix(int _time,float _speed) {
            time = _time;
            speedFix = _speed;
            state = STATE.Stay;
        }

        protected override void Stay() {
            // Speed 6 with speedFix 0.5 removes 3, and 3 is added back later.
            parentSpeed = parent.Speed*speedFix;
            parent.Speed -= parentSpeed;
            state = STATE.Play;
        }

        protected override void Play() {
            // With time 10, the speed is restored on the eleventh Play step.
            if (time > 0) {
                time--;
            }
            else {
                parent.Speed += parentSpeed;
                state = STATE.Delete;
            }
        }

        public void SetDelete() {
            parent.Speed += parentSpeed;
            state = STATE.Delete;
        }

    }
}
