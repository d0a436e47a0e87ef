/*
 * Carries one hit to a character. It starts directly in the Play state and hands itself to the
 * character's SetDamaged unless the character is invulnerable. It is deleted after that single
 * step either way. The character reads the damage, hit stop, knockback direction and the two flags
 * from it.
 */
namespace AltaZa{
    public class EffectDamage:Effect{

        /// <summary>
        /// ダメージ量
        /// </summary>
        private float _damage;

        /// <summary>
        /// 硬直時間
        /// </summary>
        private int _hitStopTime;

        /// <summary>
        /// Set from the constructor's unrivaled argument and exposed read-only.
        /// </summary>
        private bool isUnrivaled;

        /// <summary>
        /// Other effects rewrite this after turning a bullet, so the knockback follows the new
        /// heading.
        /// </summary>
        private int _direction;

        public float Damage {
            get { return _damage; }
            set { _damage = value; }
        }

        public int HitStopTime {
            get { return _hitStopTime; }
        }

        /// <summary>
        /// 無敵貫通フラグ
        /// </summary>
        public bool IsUnrivaled {
            get { return isUnrivaled; }
        }

        public int Direction {
            get { return _direction; }
            set { _direction = value; }
        }

        private bool isLock;

        /// <summary>
        /// ピチュられてるかフラグ
        /// </summary>
        public bool IsLock {
            get { return isLock; }
        }

        /// <summary>
        /// This form leaves IsLock false.
        /// </summary>
        public EffectDamage(float damage,int hitStopTime,bool unrivaled,int direction) {
            _damage = damage;
            _hitStopTime = hitStopTime;
            isUnrivaled = unrivaled;
            _direction = direction;
            state = STATE.Play;
        }

        public EffectDamage(float damage, int hitStopTime, bool unrivaled, int direction,bool _isLock) {
            _damage = damage;
            _hitStopTime = hitStopTime;
            isUnrivaled = unrivaled;
            _direction = direction;
            state = STATE.Play;
            isLock = _isLock;
        }

        protected override void Play() {
            // An invulnerable character simply loses the hit; it is not retried later.
            if (parent is Charctor && !((Charctor)parent).IsUnvFlag) { 
                ((Charctor)parent).SetDamaged(this);
            }
            state = STATE.Delete;
        }

 
    }
}
