/*
 * Slices an attack. On its first step it spawns a CutObject built from the attack's texture, its
 * source rectangle and the given direction, then kills the attack and plays a sound. It deletes
 * itself inside Stay and does no per-step work.
 */
namespace AltaZa{
    public class EffectCut:Effect{
        private short youmuDirection;

        public EffectCut(short dir) {
            youmuDirection = dir;
        }

        protected override void Stay() {
            if (!(parent is Attack)) state = STATE.Delete;
            else {
                Attack objectOfParent = (Attack)parent;
                CutObject cutObj=new CutObject(objectOfParent.Texture,objectOfParent.Rectangle,objectOfParent,youmuDirection);
                objectOfParent.Death();
                MainForm.AddReserved(cutObj);
                state = STATE.Delete;
                MainForm.SetOfSound("youmu");
            }
        }
    }
}
