/*
 * Bounces an attack back in a single step. The attack gets a new owner and its direction turns by
 * the given amount. Its sprite turns half a turn, its velocity is rebuilt from the new direction
 * and speed, and its damage knockback is aimed the same way.
 */
using System;

namespace AltaZa{
    /// <summary>
    /// 攻撃反射
    /// </summary>
    public class EffectReflection:Effect {

        Random randomCore;

        private Charctor parentChara;

        private short direction;

        public EffectReflection(Charctor c,short _direction) {
            state = STATE.Play;
            randomCore =new Random(System.Environment.TickCount);
            parentChara = c;
            direction = _direction;
        }

                protected override void Play(){
            Attack a = (Attack)parent;
            // The previous owner must be saved here, before it is overwritten below.
            if (a is ReimuSkillCharge) {
                ((ReimuSkillCharge)a).target = a.Parent;
            }
                    a.Parent = parentChara;
                    a.Direction += direction;
                    a.Theta += MyMath.Rad(180);
                                a.V = a.Poler(a.Direction, a.Speed);
            if (a.Effect.Count>0&&a.Effect[0] is EffectDamage) {
                ((EffectDamage)a.Effect[0]).Direction = a.Direction;
            }
                    state = STATE.Delete;
                    }
                }


            }
