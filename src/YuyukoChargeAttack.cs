/*
 * A fire projectile travels by its velocity and animates. When it hits another character, it
 * applies an absorption effect and surrounds the victim with four circling ghost sprites. Update
 * either runs the disappear sequence or plays effects, then moves and animates. ColledAction
 * reacts separately to characters, boxes and other attacks. The nested Ghost ends when its victim
 * dies or when the absorption effect it was spawned with is deleted.
 */
using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.AudioVideoPlayback;

namespace AltaZa
{
    class YuyukoChargeAttack : Attack
    {
        private enum STATE
        {
            Stay, Move, Dead,
        }
        private STATE state;

        public YuyukoChargeAttack(Charctor p)
            : base("fire", 4,1,16,16, false, 4, p, 0, 4.0f, 1.0f)
        {
            state = STATE.Move;
            _rect = new System.Drawing.Rectangle(0, 0, imageWitdh, imageHeight);
            type = TYPE.Gun;
            theta = 0;
        }

        public override void Update()
        {
            if (disappearFlag)
            {
                if (Disappear())
                {
                    state = STATE.Dead;
                }
            }
            else
            {
                EffectPlay();

                // While isOutSideOperation is set, movement, animation and the color check are
                // skipped for the frame, but effects still play.
                if (isOutSideOperation)
                    return;
                
                switch (state)
                {
                    case STATE.Move:
                        Move();
                        break;
                    case STATE.Dead:
                        Dead();
                        break;
                }

                frameCount++;
                if (frameCount % 5 == 0)
                {
                    // Cycles frames 0 to animationFrameMax-1, one step per 5 updates; each frame
                    // is 16 pixels wide in the sheet.
                    animationFrame = (animationFrame < animationFrameMax - 1) ? animationFrame + 1 : 0;
                    _rect.X = 16 * animationFrame;
                }

                c.CheckOfFloat();
            }
        }

        private void Move()
        {
            _position += _v;
        }

        private void Stay()
        {

        }

        private void Dead()
        {

        }

        public override bool IsDead()
        {
            if (state == STATE.Dead)
            {
                return true;
            }
            return false;
        }

        public override void Death()
        {
            base.Death();
            if (!disappearFlag)
                state = STATE.Dead;
        }

        public override void ColledAction(BaseCharactor b)
        {
            if (b is Charctor)
            {
                Charctor bb = b as Charctor;
                if (!CheckParent(bb))
                {
                    // A new absorption effect is appended on every hit on another character. Every
                    // effect in the list, not only the new one, is applied unless the target's
                    // IsUnvFlag is set.
                    EffectAbsorption effect = new EffectAbsorption(parent, 600, 0.25f);
                    effectList.Add(effect);
                    if (!bb.IsUnvFlag)
                    {
                        foreach (Effect ef in effectList)
                        {
                            bb.SetEffect(ef);
                        }
                    }
                    // Ghosts, the blast and HitParent are skipped for TenkoKamameishi and Seed,
                    // but the projectile still calls Death below in every non-parent character
                    // case.
                    if (!(b is TenkoKamameishi)&&!(b is Seed))
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            Ghost ob = new Ghost(bb,effect);
                            MainForm.AddReserved(ob);
                        }
                        GameSystem.AddBlastEffect(_position);
                        bb.HitParent = parent;
                    }

                    Death();
                }
            }
            else if (b is Box)
            {
                GameSystem.AddBlastEffect(_position);
                Death();
                // Death sets Dead only when disappearFlag is clear, so the state is forced here to
                // end the projectile after a box hit either way.
                state = STATE.Dead;
            }
            else if (b is Attack)
            {
                Attack attack = b as Attack;
                if (!(CheckParent(attack.Parent)))
                {
                    // An attack from another owner whose type passes CheckIsDestraction receives
                    // this projectile's whole effect list.
                    if (CheckIsDestraction((TYPE)attack.Type))
                    {
                        attack.SetEffect(effectList);
                    }
                }
            }
        }

        /// <summary>
        /// Circles its target at a varying radius. The position is recomputed from the target's
        /// position every frame, so the ghost follows it.
        /// </summary>
        class Ghost : BaseCharactor
        {
            private EffectAbsorption masterEffect;
            private Charctor target;
            private bool isDirectionUp;
            private bool isSpeedUp;
            public Ghost(Charctor _target, EffectAbsorption e)
            {
                _flag = _drawFlag = true;
                _scale = 1;
                c.Initialize();
                imageWitdh = imageHeight = 16;
                animationFrameMax = 4;
                t = new MyTexture();
                t.name = "fire";
                MainForm.SearchOfTexture(ref t, "object");
                _rect = new System.Drawing.Rectangle(0, 0, imageWitdh, imageHeight);
                target = _target;
                _position = _target.Position;
                // Random start: angle 0..359 degrees and radius (_speed) 0..49.
                _direction = (short)randomCore.Next(0, 360);
                _speed = randomCore.Next(0, 50);
                masterEffect = e;
                drawPriorty = 3;
            }

            public override void Update()
            {
                if (target.IsDead())
                {
                    _flag = false;
                }
                frameCount++;
                if (frameCount % 5 == 0)
                {
                    animationFrame = (animationFrame < animationFrameMax - 1) ? animationFrame + 1 : 0;
                    _rect.X = 16 * animationFrame;
                }
                // The angle moves 2 degrees per frame and flips its turning sense with a 1-in-20
                // chance each frame. The radius moves 2 per frame and turns back once it is above
                // 50 or below 0; for example, from 1 it goes to -1, flips, and returns to 1.
                _direction += (short)((isDirectionUp)?2:-2);
                _speed += (isSpeedUp) ? 2 : -2;
                if (randomCore.Next(0, 20) == 1)
                {
                    isDirectionUp = !isDirectionUp;
                }
                if (_speed > 50)
                {
                    isSpeedUp = false;
                }
                else if (_speed < 0)
                {
                    isSpeedUp = true; ;
                }
                _position = target.Position + Poler(_direction, _speed);
                // The ghost also clears its flag once its absorption effect reports deletion,
                // which ties its life to that effect.
                if (masterEffect.IsDelete()) _flag = false;
            }
        }
    }
}
