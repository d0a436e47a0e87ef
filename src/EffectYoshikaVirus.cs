/*
 * Turns a character into Yoshika for a while. Without an owning player, the character is killed
 * and replaced for good by an EnemyYoshika. With a player, a Yoshika becomes the player's Target,
 * and the original is taken out of the actor list and carried along at Yoshika's position. When
 * the timer ends, the original is put back, Yoshika is removed, and the player targets the
 * original again.
 */
using System.Collections.Generic;

namespace AltaZa{
    public class EffectYoshikaVirus:Effect{

        Yoshika yoshika;

        Charctor target;

        private int playTime;

        public EffectYoshikaVirus(int time) {
            playTime = time;
        }

        protected override void Stay() {
            // Yoshika characters are immune.
            if (Parent != null && !(Parent is Yoshika) && !(Parent is EnemyYoshika)) {
                target = Parent;
                if (target.Parent == null) {
                    EnemyYoshika ey=new EnemyYoshika("yoshika", target.Position, target.Map);
                    MainForm.AddReserved(ey);
                    target.Death();
                    state=STATE.Delete;
                }
                else {
                    yoshika = new Yoshika("yoshika", target.Position, target.Map);
                    target.Parent.Target = yoshika;
                    yoshika.Parent = target.Parent;
                    MainForm.AddReserved(yoshika);
                    MainForm.actors.Remove(target);
                    state = STATE.Play;
                    // The effect moves onto the Yoshika, and so does the target's HP effect, so
                    // the original's HP pool keeps running on the Yoshika.
                    yoshika.SetEffect(this);
                    if (target.HP != null) {
                        yoshika.SetEffect(target.HP);
                    }
                }
            }
            else {
                state = STATE.Delete;
            }
        }

        protected override void Play() {
            target.Position = yoshika.Position;
            playTime--;
            if (!(playTime > 0)) {
                MainForm.AddReserved(target);
                yoshika.DirectDeath();
                target.Parent.Target = target;
                state = STATE.Delete;
            }
        }

        /// <summary>
        /// Kills the hidden original directly.
        /// </summary>
        public void SetOfDeath() {
            target.DirectDeath();
        }
    }
}
