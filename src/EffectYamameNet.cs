/*
 * Holds its parent in a net at a fixed position. Each step the parent is placed at v plus a small
 * wiggle and kept under outside control. A controlling player frees itself by pressing directions,
 * and the hold also ends when the net attack dies. A caught character is then released with a
 * damaging hit credited to the net's owner.
 */
using System;
using Microsoft.DirectX;
namespace AltaZa{
    public class EffectYamameNet:Effect{

        private int playTime;

        /// <summary>
        /// The net attack whose death ends the hold.
        /// </summary>
        private Attack stickParent;

        private int time;

        /// <summary>
        /// An absolute position, not an offset from the net.
        /// </summary>
        private Vector2 _v;

        private Vector2 fix;

        private Player p;

        public EffectYamameNet(int _time,Attack StickParent,Vector2 v) {
            stickParent = StickParent;
            time = _time;
            _v = v;
            state = STATE.Stay;
            fix = Vector2.Empty;
            playTime = 0;
        }

        protected override void Stay() {
            if (parent is Charctor) {
                p = ((Charctor)parent).Parent;
            }
            else if (parent is Attack) {
                Attack a = (Attack)parent;
                foreach (Effect e in a.MyEffect) {
                    // A newcomer releases itself if an active net is already on the attack.
                    if (e is EffectYamameNet && !e.Equals(this) && !e.IsDelete()) { 
                        SetDelete();
                        return;
                    }
                }
            }
            parent.IsOutSideOperation = true;
            state = STATE.Play;
        }

        protected override void Play() {
            if (stickParent.IsDead())
            {
                time = 0;
            }
            playTime++;
            parent.Position =  _v + fix;
            parent.IsOutSideOperation = true;

            if (p != null )
            {
                // Each held direction takes one from time and shifts the wiggle by one unit.
                // Without input, time only reaches zero when the net attack dies.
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
                    EffectDamage ed = new EffectDamage(5, 0, true, r.Next(0, 360));
                    // Damage of 5 in a random direction, credited to the character that owns the
                    // net.
                    Parent.HitParent=stickParent.Parent;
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

            // The net's death also releases the parent, from Update.
            if (stickParent.IsDead()) {
                SetDelete();
            }
        }
    }
}
