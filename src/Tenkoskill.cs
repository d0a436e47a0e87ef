/*
 * A blow attack that circles its parent at a radius of _speed, turning 18 degrees per tick until
 * time drops below zero. Level picks its effects: level 1 adds an EffectDamage built with 17;
 * level 2 uses 25 and scales the sprite by 1.2; level 3 uses 30, adds seal-skill and seal-attack
 * effects, and scales it by 1.5. Touching a Charctor outside the parent's side, or any Box, ends
 * it with a blast effect. Its effects are applied only when the target's IsUnvFlag is off.
 */
using Microsoft.DirectX;
using System.Drawing;

namespace AltaZa
{
    class TenkoSkill:Attack
    {
        private enum STATE
        {
            Stay,
            Move,
            Dead
        }

        private STATE state;

        public TenkoSkill(string _name, int frameMax, int patternMax,
            int width, int height, bool _hasAnime, float speed, Charctor p, int _time,
            float range, float scale,short level)
            : base(_name, frameMax, patternMax, width, height, _hasAnime, speed, p, _time, range, scale)
        {
            antiAttack = false;
            antiGun = false;
            type = AltaZa.Attack.TYPE.Blow;
            _rect = new Rectangle(0, 240, 16, 32);
            // The circle starts 90 degrees before the inherited direction.
            _direction -= 90;
            state = STATE.Move;

            // ダメージエフェクト
            if (level == 3)
            {
				EffectSealSkill	esskill = new EffectSealSkill(299);
                EffectSealAttack esa = new EffectSealAttack(299);
                EffectDamage ed = new EffectDamage(30.0f, 30, true, parent.Direction);
                effectList.Add(esskill);
				effectList.Add(esa);
                // Inserted at index 0 so the EffectDamage comes before the seal effects in
                // effectList.
                effectList.Insert(0, ed);
                _scale *= 1.5f;
            }
            else if (level == 2)
            {
                EffectDamage ed = new EffectDamage(25.0f, 20, true, parent.Direction);
                effectList.Insert(0, ed);
                _scale *= 1.2f;
            }
            else
            {
                EffectDamage ed = new EffectDamage(17.0f, 10, true, parent.Direction);
                effectList.Insert(0, ed);
            }
        }


        public override void Update()
        {
            switch (state)
            {
                case STATE.Move:
                    Move();
                    break;
            }
            c.CheckOfFloat();
        }

        private void Move()
        {
            time--;
            // 18 degrees per tick is one full turn every 20 ticks. The position is rebuilt from
            // the parent each tick, so the circle follows it.
            _direction += 18;
            _position = parent.Position+Poler(_direction,_speed);
            theta = MyMath.Rad(_direction);
            // The test is time < 0, so Move runs time + 1 ticks before the attack dies.
            if (time < 0)
            {
                state = STATE.Dead;
            }
        }

        public override bool IsDead()
        {
            if (state == STATE.Dead) return true;
            return false;
        }

        public override void ColledAction(BaseCharactor b)
        {
            if (b is Charctor)
            {
                Charctor c = b as Charctor;
                if (!CheckParent(c))
                {
                    if (!c.IsUnvFlag)
                    {
                        foreach (Effect effect in effectList)
                        {
                            c.SetEffect(effect);
                        }
                    }
                    // Even against an invulnerable target, the blast, HitParent and death still
                    // happen, so the attack is used up.
                    GameSystem.AddBlastEffect(_position);
                    c.HitParent = parent;
                    Death();
                    state = STATE.Dead;
                }
            }
            else if (b is Box)
            {
                GameSystem.AddBlastEffect(_position);
                Death();
                state = STATE.Dead;
            }
        }

    }
}
