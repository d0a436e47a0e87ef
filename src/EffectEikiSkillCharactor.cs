/*
 * Lets a player steer another character. Each step the target reads the player's controller and
 * cannot be hit. The target is killed when it dies, when the player presses C, or when the
 * player's own Target is in hit stop or falling.
 */
namespace AltaZa{
    public class EffectEikiSkillCharactor:Effect{
        private Player player;

        private Charctor target;

        private int time;

        public EffectEikiSkillCharactor(int _time,Player _parent) {
            time = _time;
            player = _parent;
            state = STATE.Stay;
        }

        public override void Update() {
            base.Update();
            if (player.Target.IsHitStop || player.Target.IsFall)
            {
                target.Death();
            }
        }

        protected override void Stay() {
            // The target is fixed at the first step and used by every later step.
            target = (Charctor)parent;
            state = STATE.Play;
        }

        private void Death() {
            target.Death();
            state = STATE.Delete;
        }

        protected override void Play() {
            target.HitFlag = false;
            // Input is only passed on while both the player and the target are controllable.
            if (player.IsControll&&target.Controll) { 
                target.CheckKeyState(player.Controller);
                if (target.IsDead()||
                    player.Controller.IsPress(player.Controller.C)) {
                    Death();
                }
            }
        }
    }
}
