/*
 * Sticks its parent to another character at a fixed offset. The parent cannot be hit and is moved
 * every step to that character's position, plus the offset, plus a small wiggle. A controlling
 * player shortens the hold by pressing directions, and the hold also ends when the holder dies or
 * falls. A stuck character is then released with a damaging hit credited to the holder.
 */
using System;
using Microsoft.DirectX;
namespace AltaZa{
    /// <summary>
    /// ペタリ
    /// </summary>
    public class EffectStick:Effect{

        private int playTime;

        private Charctor stickParent;

        private int time;

        private Vector2 _v;

        /// <summary>
        /// Extra offset from held directions. It is cleared every ten steps, so it never builds up
        /// far.
        /// </summary>
        private Vector2 fix;

        private Player p;

        public EffectStick(int _time,Charctor StickParent,Vector2 v) {
            stickParent = StickParent;
            time = _time;
            _v = v;
            state = STATE.Stay;
            fix = Vector2.Empty;
            playTime = 0;
        }

        protected override void Stay() {
            // Only a character with an owning player can struggle; other parents keep p null.
            if (parent is Charctor) {
                p = ((Charctor)parent).Parent;
            }
            else if (parent is Attack) {
                Attack a = (Attack)parent;
                // On an attack, a stick that is already active wins, and this one releases itself.
                foreach (Effect e in a.MyEffect) {
                    if (e is EffectStick && !e.Equals(this) && !e.IsDelete()) { 
                        SetDelete();
                        return;
                    }
                }
            }
            parent.HitFlag = false;
            parent.IsOutSideOperation = true;
            state = STATE.Play;
        }

        protected override void Play() {
            // A dead holder ends the hold on this step.
            if (stickParent.IsDead())
            {
                time = 0;
            }
            playTime++;
            parent.Position = stickParent.Position + _v+fix;
            parent.IsOutSideOperation = true;
            parent.HitFlag = false;

            if (p != null )
            {
                // Time only falls while a direction is held, by one per step. Without input, the
                // hold lasts until the holder dies or falls.
                if (p.Controller.IsPress(p.Controller.Left)) {
                    fix.Add(new Vector2(-1, 0));
                    time--;
                }
                else if (p.Controller.IsPress(p.Controller.Right)) {
                    fix.Add(new Vector2(1, 0));
                    time--;
                }
                else if (p.Controller.IsPress(p.Controller.Up)) {
                    fix.Add(new Vector2(0, -1));
                    time--;
                }
                else if (p.Controller.IsPress(p.Controller.Down)) {
                    fix.Add(new Vector2(0, 1));
                    time--;
                }
            }

            if (!(time > 0)) {
                if (parent is Charctor){
                    Random r = new Random(System.Environment.TickCount);
                    // The damage of 5 goes in a random direction and is credited to the holder
                    // through HitParent.
                    EffectDamage ed = new EffectDamage(5, 0, true, r.Next(0, 360));
                    Parent.HitParent=stickParent;
                    Parent.SetEffect(ed);
                    Parent.IsOutSideOperation = false;
                    Parent.IsUnvFlag = false;
                    Parent.HitFlag = true;
                }
                SetDelete();
            }
            if (playTime % 10==0) fix =Vector2.Empty;
        }

        public void SetDelete() {
            parent.HitFlag = true;
            parent.IsOutSideOperation = false;
            state = STATE.Delete;
        }

        public override void Update() {
            base.Update();

            // A falling holder also releases the parent, from Update.
            if (stickParent.IsFall) {
                SetDelete();
            }
        }
    }
}
