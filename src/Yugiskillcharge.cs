/*
 * An effect that follows its parent. It waits in Charge until time drops below 180, then leaves
 * the parent unhittable at half alpha and fires a NormalBullet every third tick from a random spot
 * near (660, -10) until time reaches 0; with isSuper a second bullet comes each time from near (0,
 * -10). The scale pulses because scaleFix flips sign every 30 ticks. Death, which comes early if
 * the parent is in hit stop, outside operation or falling, restores the parent's HitFlag and
 * colour.
 */
using Microsoft.DirectX;
using System.Drawing;

namespace AltaZa
{
    class YugiSkillCharge : Attack
    {
        private enum STATE
        {
            Stay,
            Charge,
            Attack,
            Dead
        }
        private float scaleFix;
        private STATE state;
        private bool isSuper;
        public YugiSkillCharge(string _name, int frameMax, int patternMax,
            int width, int height, bool _hasAnime, float speed, Charctor p, int _time,
            float range, float scale,bool _isSuper)
            : base(_name, frameMax, patternMax, width, height, _hasAnime, speed, p, _time, range, scale)
        {
            _position = parent.Position;
            theta = 0;
            _rect = new Rectangle(0, 0, imageWitdh, imageHeight);	// パターン・方向初期化
            state = STATE.Charge;
            type = AltaZa.Attack.TYPE.None;
            _hitflag = false;
            drawPriorty = 1;
            scaleFix = 0.02f;
            isSuper = _isSuper;
        }

        public override void Update()
        {
            // Stuck to the parent's position every tick.
            _position = parent.Position;
            switch (state)
            {
                case STATE.Stay:
                    break;
                case STATE.Charge:
                    Charge();
                 break;

                case STATE.Attack:
                    Attack();
                    break;

                case STATE.Dead:
                    break;
            }
            // 時間経過で消滅
            time--;

            // 形態か操作不能の場合死亡
            if (time % 30 == 0)
                scaleFix *= -1;
            _scale += scaleFix;
            theta += 3;
            if (parent.IsHitStop || parent.IsOutSideOperation)
            {
                Death();
            }
            else if (parent.IsFall)
            {
                Death();
            }
            c.CheckOfFloat();

        }

        private void Charge()
        {
            // time is decremented after the switch, so the attack phase begins on the first tick
            // that sees a value below 180.
            if (time < 180)
            {
                parent.HitFlag = false;
                parent.c.Alpha = 128;
                state = STATE.Attack;
            }
        }
        private void Attack()
        {
            // 左右からぽんぽん弾ぶつけてくるよー
            if (time > 0)
            {
                // 三フレームに一回
                if (time % 3 == 0)
                {
                    MainForm.SetOfSound("shot1");
                    // Next(190, 265) gives 190 to 264. The start point is moved across that
                    // heading by Next(-100, 100), from -100 to 99 units.
                    short dir = (short)BaseCharactor.randomCore.Next(190, 265);
                    Vector2 pos = new Vector2(660f, -10f) + Poler(dir + 90, BaseCharactor.randomCore.Next(-100, 100));
                    Rectangle rect = new Rectangle(320, 0, 64, 64);
                    // Next(200, 1000) / 100 gives a value from 2.00 to 9.99.
                    NormalBullet normal = new NormalBullet("shot1", rect, parent,
                        pos, BaseCharactor.randomCore.Next(200, 1000) / 100.0f, 15, 1.0f, dir, 0);
                    normal.SetBulletData(30, false, false, 30, true);
                    normal.c.Alpha = 128;
                    MainForm.AddReserved(normal);

                    // Super
                    if (isSuper)
                    {
                        // The second bullet heads from 100 to 177 degrees, starting from the other
                        // corner.
                        dir = (short)BaseCharactor.randomCore.Next(100, 178);
                        pos = new Vector2(0f, -10f) + Poler(dir + 90, BaseCharactor.randomCore.Next(-100, 100));
                        normal = new NormalBullet("shot1", rect, parent,
                            pos, BaseCharactor.randomCore.Next(200, 1000) / 100.0f, 15, 1.0f, dir, 0);
                        normal.SetBulletData(30, false, false, 30, true);
                        normal.c.Alpha = 128;
                        MainForm.AddReserved(normal);
                    }
                }
            }
            else
            {
                // When the countdown runs out the parent becomes hittable and opaque again.
                parent.HitFlag = true;
                state = STATE.Dead;
                parent.c.Alpha = 255;
            }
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
            state = STATE.Dead;
            // Also restored here, so an early end does not leave the parent unhittable or faded.
            parent.HitFlag = true;
            parent.c.Initialize();
        }
    }
}
