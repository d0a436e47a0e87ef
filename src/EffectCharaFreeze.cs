/*
 * Encases a character in ice. While frozen, the character is under outside control, shown
 * translucent and ignored by EffectDamage, and an IceRock visual and a weight effect run
 * alongside. Bosses take a flat hit instead. A player can struggle free faster by holding a
 * direction, which also shakes the character slightly. When the counter drops below zero, the
 * character is released and the weight effect is ended.
 */
using System;
using Microsoft.DirectX;
namespace AltaZa{
    public class EffectCharaFreeze:Effect{

        private int freezeTime;

        private EffectLendOfWeight lend;

        public EffectCharaFreeze(int time) {
            freezeTime = time;
            state = STATE.Stay;
        }

        protected override void Stay() {
            if (!(parent is Charctor)) { 
                state = STATE.Delete;
                return;
            }
            // Bosses are never frozen; they get a 20-damage hit that ignores invulnerability
            // instead.
            if (parent is Enemy.BaseBoss) {
                EffectDamage ed = new EffectDamage(20, 10, true, 0);
                (parent as Enemy.BaseBoss).SetEffect(ed);
                state = STATE.Delete;
                return;
            }
            foreach (Effect e in ((Charctor)parent).Effect) {
                // A freeze that is still active on the same character wins, and this one removes
                // itself.
                if (e is EffectCharaFreeze && !e.Equals(this) && !e.IsDelete()) {
                    state = STATE.Delete;
                    return;
                }
            }
            state = STATE.Play;
            IceRock ir = new IceRock("meny", 1, 1, 48, 48, false, 0, (Charctor)parent, 0, 24, parent.Scale, this);
            MainForm.AddReserved(ir);
            // The weight effect is given the same length as the freeze, but it is cut short at
            // release when struggling drains the counter faster.
            lend = new EffectLendOfWeight(freezeTime, 30);
            ((Charctor)parent).SetEffect(lend);
            MainForm.SetOfSound("freeze");
        }

        protected override void Play() {
            Charctor c = (Charctor)parent;
            c.IsOutSideOperation = true;
            c.IsUnvFlag = true;
            c.c.Alpha = 128;
            // Each step costs 1, and any held direction costs 3 more. Starting from 120, holding a
            // direction releases the character after 31 steps instead of 121.
            freezeTime--;
            if (c.Parent != null) {
                // Diagonals are tested first, so holding two directions nudges the character
                // diagonally. The angles run clockwise from 0 for up.
                if (c.Parent.Controller.IsPress(c.Parent.Controller.Left) && c.Parent.Controller.IsPress(c.Parent.Controller.Up)) {
                    c.Position += c.Poler(315, 0.5f);
                    freezeTime -= 3;
                }
                else if (c.Parent.Controller.IsPress(c.Parent.Controller.Left) && c.Parent.Controller.IsPress(c.Parent.Controller.Down)) {
                    c.Position += c.Poler(225, 0.5f);
                    freezeTime -= 3;
                }
                else if (c.Parent.Controller.IsPress(c.Parent.Controller.Right) && c.Parent.Controller.IsPress(c.Parent.Controller.Up)) {
                    c.Position += c.Poler(45, 0.5f);
                    freezeTime -= 3;
                }
                else if (c.Parent.Controller.IsPress(c.Parent.Controller.Right) && c.Parent.Controller.IsPress(c.Parent.Controller.Down)) {
                    c.Position += c.Poler(135, 0.5f);
                    freezeTime -= 3;
                }
                else if (c.Parent.Controller.IsPress(c.Parent.Controller.Left)) {
                    c.Position += c.Poler(270, 0.5f);
                    freezeTime -= 3;
                }
                else if (c.Parent.Controller.IsPress(c.Parent.Controller.Right)) {
                    c.Position += c.Poler(90, 0.5f);
                    freezeTime -= 3;
                }
                else if (c.Parent.Controller.IsPress(c.Parent.Controller.Up)) {
                    c.Position += c.Poler(0, 0.5f);
                    freezeTime -= 3;
                }
                else if (c.Parent.Controller.IsPress(c.Parent.Controller.Down)) {
                    c.Position += c.Poler(180, 0.5f);
                    freezeTime -= 3;
                }
            }
            else if (randomCore.Next(10) == 0) {
                freezeTime -= 3;
            }

            if (freezeTime < 0) { 
                c.IsUnvFlag=false;
                // Release lifts the immunity and applies a zero-damage hit with one step of hit
                // stop.
                EffectDamage ed = new EffectDamage(0, 1, true, 0);
                c.SetEffect(ed);
                c.c.Alpha = 255;
                state = STATE.Delete;
                c.IsOutSideOperation = false;
                // Ends the weight effect now, whatever time it had left.
                lend.EndTime = 0;
            }
        }
    }
}
