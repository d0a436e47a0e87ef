/*
 * A combined snowfall attack that runs once per activation through three states: Stay, Snow and
 * Dead. On its first update it applies a 600-frame weight effect, using the parent's weight, to
 * every joined, living opponent. It then moves to Snow, where for about 600 frames it spawns
 * falling snowflake sprites. At random moments it also freezes either bullets or characters. The
 * shot-freeze branch records the attacks it has frozen in iceList, so each attack is frozen at
 * most once per activation.
 */
using System;
using System.Collections.Generic;
using Microsoft.DirectX;
using System.Drawing;

namespace AltaZa
{
    class UnisonChirnoLety : Attack
    {
        private enum STATE
        {
            Stay,
            Dead,
            Snow
        }
        private STATE state;
        public UnisonChirnoLety(Charctor p)
        {
            state = STATE.Stay;
            parent = p;
            // The attack itself is never drawn or hit. Its effects come from the flakes and from
            // the effects it applies.
            _drawFlag = false;
            _hitflag = false;
            t = new MyTexture();
            childList = new System.Collections.Generic.List<Attack>();
            iceList = new List<Attack>();
        }
        private List<Attack> iceList;
        private class Snows : BaseCharactor
        {
            /// <summary>
            /// The texture and source rectangle are static and loaded lazily by the first flake, so
            /// every later flake reuses them instead of looking up the texture again.
            /// </summary>
            static MyTexture iceTex;
            static Rectangle rect;
            public Snows()
            {
                if (iceTex == null)
                {
                    iceTex = new MyTexture();
                    iceTex.name = "shot1";
                    MainForm.SearchOfTexture(ref iceTex, "object");
                    rect = new Rectangle(84, 0, 12, 12);
                }
                imageWitdh = imageHeight = 12;
                // Flakes start 100 pixels above the top, at X from randomCore.Next(320, 700). The
                // direction comes from randomCore.Next(200, 260), and the speed from
                // randomCore.Next(300, 1000)/100, roughly 3 to 10 per frame.
                _position = new Vector2(randomCore.Next(320, 700), -100.0f);
                _direction = (short)randomCore.Next(200, 260);
                _speed = randomCore.Next(300, 1000) / 100.0f;
                _v = Poler(_direction, _speed);
                c.Initialize();
                c.Alpha = 200;
                _flag = true;
                _drawFlag = true;
                drawPriorty = 4;
            }
            /// <summary>
            /// A flake moves in a straight line at the velocity fixed in its constructor.
            /// </summary>
            public override void Update()
            {
                _position += _v;
            }
            public override void Draw()
            {
                // Origin (6,6) is the centre of the 12×12 source area, so rotation and placement
                // use the flake's centre.
                MainForm._sprite.Draw2D(iceTex.texture, rect, new SizeF(imageWitdh, imageHeight),
                    new PointF(6, 6), theta,
                    new PointF(_position.X, _position.Y),
                    Color.FromArgb(c.Alpha, c.Red, c.Green, c.Blue));
            }
        }
        private void Stay()
        {
            // Only players who have joined, are alive and are not on the parent's side receive the
            // weight effect.
            foreach (Player p in MainForm.playerList)
            {
                if (p.IsJoin && !p.Target.IsDead() && !CheckParent(p.Target))
                {
                    EffectLendOfWeight e = new EffectLendOfWeight(600, parent.Weight);
                    p.Target.SetEffect(e);
                }
            }
            MainForm.SetOfSound("snow");
            // Stay runs once, because the state changes to Snow immediately after it.
            state = STATE.Snow;
        }
        public override void Update()
        {
            switch (state)
            {
                case STATE.Stay:
                    Stay();
                    break;
                case STATE.Snow:
                    Snow();
                    break;
                case STATE.Dead:
                    break;
            }
        }
        private void Snow()
        {
            frameCount++;
            // Five flakes are spawned on every even frame. Starting from frameCount 0, frames 2 to
            // 600 give 300 bursts, or 1500 flakes.
            if (frameCount % 2 == 0)
            {
                for (int i = 0; i < 5; i++)
                {
                    Snows shot = new Snows();
                    MainForm.AddReserved(shot);
                }
            }

            if (frameCount > 600)
            {
                state = STATE.Dead;
                iceList.Clear();
            }

            // Each frame has a 1 in 30 chance of the shot freeze. The character freeze draws a
            // second number only when the first fails, giving about 29/30 × 1/120, or roughly
            // 0.8%, per frame.
            if (randomCore.Next(30) == 0)
            {
                foreach (BaseCharactor b in MainForm.actors)
                {
                    if (b.HitFlag && b is Attack)
                    {
                        Attack a = b as Attack;
                        // iceList keeps the same attack from being frozen again by a later roll.
                        if (!iceList.Contains(a))
                        {
                            EffectBulletFreeze e = new EffectBulletFreeze(60);
                            List<Effect> el = new List<Effect>();
                            el.Add(e);
                            a.SetEffect(el);
                            iceList.Add(a);
                        }
                    }
                }
            }
            else if (randomCore.Next(120) == 0)
            {
                // Each hittable, non-invulnerable character outside the parent's side gets a
                // 200-frame freeze. An IceRock linked to that same effect is reserved next to it.
                for (int i = 0; i < MainForm.actors.Count; i++)
                {
                    if (MainForm.actors[i] is Charctor)
                    {
                        Charctor c = MainForm.actors[i] as Charctor;
                        if (c.HitFlag && !c.IsUnvFlag && !CheckParent(c))
                        {
                            EffectCharaFreeze e2 = new EffectCharaFreeze(200);
                            c.SetEffect(e2);
                            IceRock freeze = new IceRock("meny", 1, 1, 48, 48, false, 0.0f,
                                                    c, 0, 24f, c.Scale, e2);
                            MainForm.AddReserved(freeze);
                        }
                    }
                }
            }
        }
        public override bool IsDead()
        {
            return (state == STATE.Dead) ? true : false;
        }
    }
}
