/*
 * Puts the given Charctor into a floating wind mode: the constructor queues a FlowtingSanae attack
 * owned by it and clears its own _flag. Every FlowtingSanae Update makes the owner airborne,
 * invulnerable, unhittable and under outside operation. It then advances the looping animation and
 * runs Charge, then Stay. Charge waits until time falls below 0. Stay lasts 600 frames, reads the
 * owner's controller for an eight-way direction and pushes the other hittable actors along that
 * wind, then sets Dead.
 */
using System.Drawing;
using Microsoft.DirectX;

namespace AltaZa
{
    class UnisonReimuSanae : BaseCharactor
    {
        public UnisonReimuSanae(Charctor p)
        {
            FlowtingSanae fs = new FlowtingSanae(p);
            MainForm.AddReserved(fs);

            _flag = false;
        }

        class FlowtingSanae : Attack
        {
            enum STATE
            {
                Stay, Shot, Charge, Dead
            }
            STATE state;

            /// <summary>
            /// Per-frame push vector. It starts from the initial direction and speed and keeps its
            /// last value when no direction is held.
            /// </summary>
            Vector2 wind;

            public FlowtingSanae(Charctor p)
                : base("sanaFloat", 6, 1, 32, 32, false, 1.0f, p, 100, 12.0f, 1.0f)
            {
                _rect = new Rectangle(0, 0, imageWitdh, imageHeight);

                state = STATE.Charge;

                wind = Poler(_direction, _speed);

                _hitflag = false;

                theta = 0.0f;
            }



            private void Charge()
            {
                if (time < 0)
                {
                    state = STATE.Stay;
                    // Length of the wind phase: 600 frames.
                    time = 600;
                }
                else
                    time--;

            }

            public override void Update()
            {
                frameCount++;

                // Set on every Update, so the owner stays out of hits and control for as long as
                // this attack is updated. With HitFlag false the owner is also not pushed by its
                // own wind, because only actors with HitFlag are moved.
                parent.HitFlag = false;

                parent.IsAir = true;
                parent.IsOutSideOperation = true;
                parent.IsUnvFlag = true;

                if (frameCount % 10 == 0)
                {
                    animationFrame++;
                    // Frames 0 and 1 play only once. After that the loop runs from 2 to
                    // animationFrameMax - 1, switching every 10 frames.
                    if (animationFrame > animationFrameMax - 1)
                    {
                        animationFrame = 2;
                    }
                    _rect.X = imageWitdh * animationFrame;
                }

                switch (state)
                {
                    case STATE.Stay:
                        Stay();
                        break;
                    case STATE.Charge:
                        Charge();
                        break;
                }

            }
            public override bool IsDead()
            {
                return state == STATE.Dead;
            }

            bool IsMoving(BaseCharactor b)
            {
                // These attack types are never pushed by the wind.
                if (b is YukariSkill || b is AyaSkillCharge || b is MeltDown || b is UnisonKanakoSuwako.Onbashira) return false;
                return true;
            }

            void Stay()
            {
                if (time < 0)
                {
                    state = STATE.Dead;
                }
                else
                {
                    // Diagonals are tested before single directions, so Left+Up gives 315 rather
                    // than 0. Directions follow 0 up, 90 right, 180 down, 270 left.
                    GameController controller = parent.Parent.Controller;
                    if (controller.IsPush(controller.Left) && controller.IsPush(controller.Up))
                    {
                        _direction = 315;
                    }
                    else if (controller.IsPush(controller.Left) && controller.IsPush(controller.Down))
                    {
                        _direction = 225;
                    }
                    else if (controller.IsPush(controller.Right) && controller.IsPush(controller.Up))
                    {
                        _direction = 45;
                    }
                    else if (controller.IsPush(controller.Right) && controller.IsPush(controller.Down))
                    {
                        _direction = 135;
                    }
                    else if (controller.IsPush(controller.Up))
                    {
                        _direction = 0;
                    }
                    else if (controller.IsPush(controller.Right))
                    {
                        _direction = 90;
                    }
                    else if (controller.IsPush(controller.Down))
                    {
                        _direction = 180;
                    }
                    else if (controller.IsPush(controller.Left))
                    {
                        _direction = 270;
                    }

                    wind = Poler(_direction, _speed);

                    // The count is taken once, so actors appended during the loop are not pushed
                    // this frame.
                    int _size = MainForm.actors.Count;
                    for (int i = 0; i < _size; i++)
                    {
                        BaseCharactor a = MainForm.actors[i];
                        if (a.HitFlag && IsMoving(a))
                        {
                            // Characters other than the owner drift one wind step per frame,
                            // attacks drift two steps, and any other hittable actor drifts one
                            // step.
                            if (a is Charctor)
                            {
                                if (!CheckParent(a as Charctor))
                                    a.Position += wind;
                            }
                            else if (a is Attack)
                            {
                                // An attack is left in place when CheckParent holds for its
                                // Parent.
                                if (!CheckParent((a as Attack).Parent))
                                    a.Position += wind * 2.0f;
                            }
                            else
                            {
                                a.Position += wind;
                            }
                        }
                    }
                    time--;
                }
            }
        }
    }
}
