/*
 * Freezes a bullet. Stay cuts a non-special attack loose from its owner, picks a random heading
 * and locks its damage knockback to that heading. Play tints the bullet and holds it still for a
 * set number of steps, then lets it drift slowly along that heading. A newcomer removes itself if
 * another freeze is already on the attack.
 */
using System;
using Microsoft.DirectX;
namespace AltaZa{
    /// <summary>
    /// 弾幕固定
    /// </summary>
    public class EffectBulletFreeze:Effect{
        /// <summary>
        /// One shared generator, seeded once, so bullets frozen in the same tick still get
        /// different headings.
        /// </summary>
        private static Random randomCore =new Random(Environment.TickCount);

        private int _time;

        private Vector2 v;
        
        public EffectBulletFreeze(int time) {
            _time = time;
            state = STATE.Stay;
        }

        protected override void Stay() {
            if (parent is Attack && !((Attack)parent).IsTypeOfSpecial) {
                Attack a = (Attack)parent;
                foreach (Effect e in a.MyEffect) {
                    if (e is EffectBulletFreeze && !e.Equals(this)) {
                        state = STATE.Delete;
                        return;
                    }
                }
                // A fresh, empty character becomes the owner, detaching the bullet from whoever
                // fired it.
                Charctor c = new Charctor();
                a.Parent = c;
                state = STATE.Play;
                a.IsOutSideOperation = true;
                a.Direction = (short)randomCore.Next(0, 360);
                a.Theta = MyMath.Rad(a.Direction);
                v = a.Poler(a.Direction, 1f);
                // The knockback direction of the attack's damage follows the new heading.
                if (a.Effect.Count>0&&a.Effect[0] is EffectDamage) {
                    ((EffectDamage)a.Effect[0]).Direction = a.Direction;
                }
                MainForm.SetOfSound("freeze");
            }
            else {
                state = STATE.Delete;
            }
        }

        protected override void Play() {
            if (parent is Attack) {
                parent.Theta = MyMath.Rad(parent.Direction);
                parent.c.Alpha = 128;
                parent.c.Red = 0;
                parent.c.Green = 64;
                ((Attack)parent).IsOutSideOperation = true;
                // Position only changes after the countdown; v is one unit per step along the
                // random heading.
                if (_time > 0) {
                    _time--;
                }
                else {
                    parent.Position += v;
                }
            }
            else {
                state = STATE.Delete;
            }
        }
    }
}
