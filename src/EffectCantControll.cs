/*
 * Takes control away from a player-owned character. Stay saves the owning player's controller and
 * installs another one set up with the same button layout, and Play restores the saved original
 * when either side falls or time runs out. EffectDelete restores it on demand. A newcomer removes
 * itself if another such effect is already present.
 */
using System;

using Microsoft.DirectX.Direct3D;

namespace AltaZa{
    public class EffectCantControll:Effect{

        /// <summary>
        /// The controller installed on the player while the effect runs.
        /// </summary>
        private GameController gc;

        /// <summary>
        /// The player's own controller, saved so that each exit path can put it back.
        /// </summary>
        private GameController dummy;

        private int time;

        private Charctor attackParent;

        public Charctor AttackParent {
            get { return attackParent; }
            set { attackParent = value; }
        }

        public EffectCantControll(int _time,Charctor ap) {
            state = STATE.Stay;
            time = _time;
            attackParent = ap;
        }

        protected  override void Stay() {
            // The effect needs a character owned by a player, because it works on that player's
            // controller.
            if (!(parent is Charctor) || ((Charctor)parent).Parent == null) { 
                state=STATE.Delete;
                return;
            }

            foreach (Effect e in Parent.Effect) {
                if (e is EffectCantControll && !e.Equals(this)) {
                    state = STATE.Delete;
                    return;
                }
            }
            // The visual companion is given a reference to this effect.
            UdongeSkillCharge.CrazyEye ce = new UdongeSkillCharge.CrazyEye((Charctor)parent, this);
            MainForm.AddReserved(ce);
            dummy = Parent.Parent.Controller;
            gc.SetUpController(dummy.Type, dummy.A, dummy.B, dummy.C, dummy.D, dummy.Pause, dummy.Right, dummy.Left, dummy.Down, dummy.Up);
            Parent.Parent.Controller = gc;
            state=STATE.Play;
        }

        protected override void Play() {
            if (Parent.IsFall || attackParent.IsFall) {
                Parent.Parent.Controller = dummy;
                state = STATE.Delete;
            }
            else {
                time--;
                // With time 60, the controller is restored on the 61st Play step, together with
                // the character's color.
                if (time < 0) {
                    Parent.c.Initialize();
                    Parent.Parent.Controller = dummy;
                    state = STATE.Delete;
                    parent = null;
                }
            }
        }

        public void EffectDelete() {
            Parent.Parent.Controller = dummy;
            state = STATE.Delete;
        }
    }
}
