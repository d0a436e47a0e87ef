/*
 * Keeps a hit-point pool for a character. SetDamage lowers the pool, and Play kills the character
 * with a death effect and sound once it reaches zero.
 */
using Microsoft.DirectX;

namespace AltaZa{
    public class EffectHPSystem:Effect{

        private readonly float Max_Hp;

        private float hp;

        private Charctor parentChara;

        public float HP {
            get { return hp; }
            private set { hp = value; }
        }

        public Charctor Parent {
            get { return parentChara; }
            private set { parentChara = value; }
        }

        public EffectHPSystem(int hp) {
            this.Max_Hp = hp;
            this.HP = hp;
        }

        protected override void Stay() {
            Parent = (Charctor)parent;
            state = STATE.Play;
        }

        protected override void Play() {
            // The effect deletes itself in the same step, so the death happens only once.
            if (HP <= 0f) {
                state = STATE.Delete;
                Parent.DirectDeath();
                DeadEffect de = new DeadEffect(Parent.Position,false);
                MainForm.SetOfSound("pichun");
                MainForm.AddReserved(de);
            }
        }

        public void SetDamage(float damage) {
            // Damage is scaled by ten, so 2.5 damage costs 25 HP. Negative damage heals, but never
            // above the starting value.
            HP -= damage*10f;
            if (HP > Max_Hp) HP = Max_Hp;
        }
    }
}
