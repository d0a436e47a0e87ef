/*
 * Effects attached to a character run as a small state machine driven once per frame through
 * Update. Stay runs while the effect waits to start and Play runs while it is active. Delete makes
 * Update do nothing and makes IsDelete report true, so the owner can drop the effect. Each
 * subclass picks its starting state in the constructor and overrides Stay or Play. The weight and
 * stamina fixes apply one adjustment in a single Play call, and EffectLendOfWeight applies a
 * weight change and later reverses it. The two armor effects tint the parent, collect damage and
 * refuse to coexist with another armor on the same character.
 */
using System;

namespace AltaZa
{
    public class Effect
    {
        protected enum STATE
        {
            Stay, Play, Delete
        }
        protected STATE state;

        /// <summary>
        /// Subclasses read this in Stay and Play, so SetParent has to be called before the first
        /// Update.
        /// </summary>
        protected BaseCharactor parent;
        /// <summary>
        /// Returns null when the parent is a BaseCharactor that is not a Charctor.
        /// </summary>
        public Charctor Parent
        {
            get
            {
                if (parent is Charctor)
                {
                    return parent as Charctor;
                }
                else
                {
                    return null;
                }
            }   
        }
        public void SetParent(BaseCharactor p)
        {
            parent = p;
        }

        /// <summary>
        /// Static, so every Effect instance shares one generator seeded from the tick count.
        /// </summary>
        protected static System.Random randomCore = new System.Random(System.Environment.TickCount);

        public bool IsDelete()
        {
            if (state == STATE.Delete)
            {
                return true;
            }
            return false;
        }

        public virtual void Update()
        {
            switch (state)
            {
                case STATE.Stay:
                    Stay();
                    break;
                case STATE.Play:
                    Play();
                    break;
                case STATE.Delete:
                    break;
            }
        }
        protected virtual void Stay()
        {

        }
        protected virtual void Play()
        {

        }
    }
    class EffectWeightFix : Effect
    {
        float weight;

        public EffectWeightFix(float _weight)
        {
            state = STATE.Play;
            weight = _weight;
        }

        protected override void Play()
        {
            if (!(parent is Charctor))
                return;
            //状態異常効果を切らす
            (parent as Charctor).WeightRegulate(weight);
            // Once the state is Delete, Update stops calling Play, so the adjustment is applied
            // only once.
            state = STATE.Delete;
            parent = null;
        }
    }
    class EffectStaminaFix : Effect
    {
        float stamina;

        public EffectStaminaFix(float _stamina)
        {
            state = STATE.Play;
            stamina = _stamina;
        }

        protected override void Play()
        {
            if (!(parent is Charctor))
            {
                // With no Charctor parent there is nothing to adjust, so the effect deletes itself
                // at once.
                state = STATE.Delete;
                return;
            }
            //状態異常効果を切らす
            (parent as Charctor).StaminaRegulate(stamina);
            state = STATE.Delete;
            parent = null;
        }
    }

    //いろいろと効果をつける
    class EffectLendOfWeight : Effect
    {
        /// <summary>
        /// Frame counter advanced once per Play call; effectEndTime is the count after which the
        /// weight change is reversed.
        /// </summary>
        int effectTime;
        int effectEndTime;

        float weight;
        public int EndTime
        {
            get { return effectEndTime; }
            set { effectEndTime = value; }
        }

        public EffectLendOfWeight(int time, float fixWeight)
        {
            effectTime = 0;
            effectEndTime = time;
            weight = fixWeight;
            state = STATE.Play;
        }

        protected override void Play()
        {
            // The weight is added on the second Play call, when the counter has reached 1. Example
            // with time 3: the first three calls move the counter from 0 to 3, and the second of
            // them applies weight. The fourth call moves it to 4, which exceeds 3, so -weight is
            // applied and the effect deletes.
            if (effectTime == 1)
            {
                (parent as Charctor).WeightRegulate(weight);
            }

            effectTime++;

            if (effectTime > effectEndTime)
            {
                (parent as Charctor).WeightRegulate(-weight);
                state = STATE.Delete;
            }

        }
    }
    //きわめて限定的な効果(笑
    class EffectSuperArmor : Effect
    {
        int effectTime;
        int effectEndTime;

        float damage;//たまったダメージ

        public float Damage
        {
            get { return damage; }
            set { damage = value; }
        }
        public EffectSuperArmor(int time)
        {
            effectEndTime = time;
            effectTime = 0;
            state = STATE.Stay;
        }

        /// <summary>
        /// Only one EffectSuperArmor acts on a character: if the parent already carries another
        /// one, this new one deletes itself without ever playing.
        /// </summary>
        protected override void Stay()
        {
            foreach (Effect e in (parent as Charctor).Effect)
            {
                if (e is EffectSuperArmor && !e.Equals(this))
                {
                    state = STATE.Delete;
                    return;
                }
            }
            state = STATE.Play;
        }
        protected override void Play()
        {
            // Zeroing green and blue every frame keeps the parent tinted red while the armor
            // lasts.
            parent.c.Green = 0;
            parent.c.Blue = 0;

            // After the time runs out, the armor can end only while the parent is not under
            // outside operation.
            if (effectTime > effectEndTime && !((parent as Charctor).IsOutSideOperation))
            {
                // Returning here skips the counter increment, so the armor stays until the parent
                // is neither invulnerable nor unhittable.
                if ((parent as Charctor).IsUnvFlag || !((parent as Charctor).HitFlag))
                    return;

                state = STATE.Delete;

                parent.c.Initialize();

                //ダメージの保存

                if (damage > 0.0f)
                {
                    // Damage soaked during the armor is released as a single EffectDamage aimed
                    // opposite the parent's Direction (Direction + 180).
                    EffectDamage ed = new EffectDamage(damage, 60, true, parent.Direction + 180);
                    (parent as Charctor).SetEffect(ed);
                }
            }
            //点滅
            //効果時間の終わりまで
            else if (effectTime > effectEndTime - 2 * 60)
            {
                // Blinks during the last 120 frames. With an end time of 300, frames 181 to 300
                // flash, and on every fourth frame green and blue drop to 0 so the red tint shows.
                parent.c.Green = effectTime % 4 == 0 ? 0 : 255;
                parent.c.Blue = effectTime % 4 == 0 ? 0 : 255;
            }
            effectTime++;
        }

        public void Accumulation(float d)
        {

            // Only adds to the total; Play releases the total when the armor ends.
            damage += d;
        }
    }
    class EffectMeirinArmor : Effect
    {
        int effectTime;
        int effectEndTime;

        float damage;//たまったダメージ
        readonly int MAX;

        EffectSpeedFix ep;

        public float Damage
        {
            get { return damage; }
            set { damage = value; }
        }

        public EffectMeirinArmor(int time,int max)
        {
            MAX = max;
            effectEndTime = time;
            effectTime = 0;
            state = STATE.Stay;
        }

        protected override void Stay()
        {
            // Refuses to start if the parent already has any other armor of either kind.
            foreach (Effect e in (parent as Charctor).Effect)
            {
                if ((e is EffectSuperArmor || e is EffectMeirinArmor) && !e.Equals(this))
                {
                    state = STATE.Delete;
                    return;
                }
            }
            // ep is created only here, so the breaking paths in Play and Accumulation rely on Stay
            // having run first. It gets the same effectEndTime as the armor and is kept so it can
            // be cancelled on a break.
            ep = new EffectSpeedFix(effectEndTime,0.5f);
            (parent as Charctor).SetEffect(ep);

            state = STATE.Play;
        }
        protected override void Play()
        {
            parent.c.Green = 255;
            parent.c.Blue = 100;
            parent.c.Red = 255;

            // Timed end: it waits the same way as EffectSuperArmor, then resets the color and
            // plays the crash sound.
            if (effectTime > effectEndTime && !((parent as Charctor).IsOutSideOperation))
            {
                if ((parent as Charctor).IsUnvFlag || !((parent as Charctor).HitFlag))
                    return;

                state = STATE.Delete;

                parent.c.Initialize();
                MainForm.SetOfSound("crash");
            }
            else if (damage > MAX)
            {
                // Damage above MAX breaks the armor early and also cancels the EffectSpeedFix it
                // started.
                state = STATE.Delete;
                MainForm.SetOfSound("crash");
                parent.c.Initialize();
                ep.SetDelete();
            }

            effectTime++;
        }

        /// <summary>
        /// Adds damage and breaks the armor at once when the total exceeds MAX, returning true so
        /// the caller knows it broke. With MAX 100, hits of 60 and 50 give 110, so the second call
        /// returns true.
        /// </summary>
        public bool Accumulation(float d)
        {

            damage += d;
            if (damage > MAX)
            {
                state = STATE.Delete;
                MainForm.SetOfSound("crash");
                parent.c.Initialize();

                ep.SetDelete();
                return true;
            }
            else
                return false;
            
        }
    }
}
