/*
 * Hides an attack inside a NueUFO. Stay makes the attack invisible, harmless and externally
 * driven, and spawns the UFO. Play keeps the attack pinned to the UFO's position, direction and
 * owner until the UFO dies, then shows the attack again and returns control of it. A newcomer
 * removes itself if another one is already on the attack.
 */
using System;

using Microsoft.DirectX.Direct3D;

namespace AltaZa{
    public class EffectNueSkills:Effect{

        private Nue nueOfParent;
        private Attack hiddenObj;
        private NueUFO ufo;

        public EffectNueSkills(Charctor ufoParent) {
            nueOfParent = ufoParent as Nue;
        }

        protected  override void Stay() {
            if (!(parent is Attack)) {
                state = STATE.Delete;
            }
            else {
                foreach (Effect e in ((Attack)parent).MyEffect) {
                    if (e is EffectNueSkills && !e.Equals(this)) {
                        state = STATE.Delete;
                        return;
                    }
                }
                hiddenObj = (Attack)parent;
                hiddenObj.HitFlag = false;
                hiddenObj.DrawFlag = false;
                hiddenObj.IsOutSideOperation = true;
                state = STATE.Play;
                ufo = new NueUFO(nueOfParent, (Attack)parent);
                MainForm.AddReserved(ufo);
            }
        }

        protected override void Play() {
            // Reapplied every step so that nothing else turns the hidden attack back on.
            hiddenObj.HitFlag = false;
            hiddenObj.IsOutSideOperation = true;
            hiddenObj.Position = ufo.Position;
            hiddenObj.Direction = ufo.Direction;
            // Kanameishi is drawn turned half a turn from its direction.
            if (hiddenObj is Kanameishi) {
                hiddenObj.Theta = MyMath.Rad(hiddenObj.Direction + 180);
            }
            // The owner is copied across, so the attack belongs to whoever currently holds the
            // UFO.
            if (!hiddenObj.Parent.Equals(ufo.Parent)) {
                hiddenObj.Parent = ufo.Parent;
            }

            if (ufo.IsDead()) {
                state = STATE.Delete;
                hiddenObj.DrawFlag = true;
                hiddenObj.IsOutSideOperation = false;
            }
        }
    }
}
