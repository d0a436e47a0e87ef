/*
 * Runs a timed field around a character that fades in, waits, and now and then fires back a burst
 * of bullets sized by how many foreign attacks are on screen. Init must be called before Update,
 * because it copies the parent, position and lifetime and resets alpha and counters; this also
 * lets one instance be reused. Update walks through Appearance, Stay, Attack and Lapse. Stay is
 * the only state that counts time down and the only one that turns hits on, and Delete clears
 * _flag.
 */
using System;
using System.Drawing;
using Microsoft.DirectX;

namespace AltaZa
{
    /// <summary>
    /// 霊を無効化するオブジェクトDanmakuSaiban
    /// </summary>
    class DanmakuSaiban : BaseCharactor
    {
        private int interval;

        private STATE state;

        private enum STATE
        {
            Appearance,

            Stay,

            Attack,

            /// <summary>
            /// 消滅状態
            /// </summary>
            Lapse,

            /// <summary>
            /// 削除状態
            /// </summary>
            Delete
        }

        /// <summary>
        /// 消滅するまでの時間
        /// </summary>
        private int time;

        private Charctor parant;

        /// <summary>
        /// Number of bullets for the current burst, set by SetOfAttack and capped at 50.
        /// </summary>
        private int countBullet;

        /// <summary>
        /// Sprite region used for every bullet the Attack state fires.
        /// </summary>
        private Rectangle kaigo_rect = new Rectangle(120, 460, 15, 32);

        /// <summary>
        /// Bullets fired so far in the current burst. Attack compares it with countBullet to end
        /// the burst.
        /// </summary>
        private int nowBulletCount;

        /// <summary>
        /// DanmakuSaibanのコンストラクタ
        /// </summary>
        public DanmakuSaiban()
        {
            t = new MyTexture();
            t.name = "shot1";

            MainForm.SearchOfTexture(ref t, "object");

            _hitflag = false;
            _flag = true;
            imageWitdh = 96;
            imageHeight = 96;
            _rect = new Rectangle(385, 417, imageWitdh, imageHeight);
            c.Initialize();
            interval = 5;
            drawPriorty = 2;
            _scale = 1f;
        }

        /// <summary>
        /// 霊を消失させるオブジェクトの初期化メゾット
        /// </summary>
        /// <param name="p">親オブジェクトの情報[キャラクター情報]</param>
        /// <param name="_time">交代禁止時間</param>
        public void Init(Charctor p,int _time)
        {
            time = _time;
            parant = p;
            _position = parant.Position;
            _hitflag = false;
            _flag = true;
            _drawFlag = true;
            c.Initialize();
            // Alpha starts at zero so that Appearance can fade the field in.
            c.Alpha = 0;
            interval = 5;
            state = STATE.Appearance;
            countBullet = 0;
            nowBulletCount = 0;
        }

        /// <summary>
        /// 霊を消去するオブジェクトの更新メゾット
        /// </summary>
        public override void Update()
        {
            switch (state)
            {
                case STATE.Appearance:
                    Appearance();
                    break;
                case STATE.Stay:
                    Stay();
                    break;
                case STATE.Lapse:
                    Laspe();
                    break;
                case STATE.Delete:
                    _flag = false;
                    break;
                case STATE.Attack:
                    Attack();
                    break;
            }
            c.CheckOfFloat();
        }

        /// <summary>
        /// 霊を消去するオブジェクトが出現した時
        /// </summary>
        private void Appearance()
        {
            // Alpha rises by 2 per update from zero. The check first passes at 130 on the 66th
            // update, which then ends at 132.
            if (c.Alpha > 128)
            {
                state = STATE.Stay;
            }
            c.Alpha += 2;
        }

        /// <summary>
        /// 霊を消失させるオブジェクトが滞留状態のアクション
        /// </summary>
        private void Stay()
        {
            time--;
            _hitflag = true;
            // A burst can start on any Stay update where randomCore.Next(50) returns 0.
            if (randomCore.Next(50) == 0)
            {
                SetOfAttack();
            }
            // This check runs after SetOfAttack, so running out of time in the same update
            // replaces a burst that was just armed with Lapse.
            if (time < 0)
            {
                state = STATE.Lapse;
            }

            if (interval > 0)
            {
                interval--;
            }
        }

        private void SetOfAttack()
        {
            // Bursts start only from Stay. A request during a burst, the fade-in or the fade-out
            // is ignored.
            if (state == STATE.Attack || state == STATE.Appearance
                || state == STATE.Lapse) return;
            countBullet = 0;

            // Counts every Attack in MainForm.actors whose parent is not this field's character.
            // For example, 12 such shots give a 12-bullet burst and 80 give 50.
            foreach (BaseCharactor b in MainForm.actors)
            {
                if (b is Attack && !(b as Attack).Parent.Equals(parant))
                {
                    // 霊の発射する数
                    countBullet++;
                }
            }
            state = STATE.Attack;
            if (countBullet > 50)
            {
                countBullet = 50;
            }
        }

        /// <summary>
        /// 霊を消失させるオブジェクトが消滅状態のアクション
        /// </summary>
        private void Laspe()
        {
            // Alpha falls by 2 per update, so from 132 it takes 66 updates to reach Delete.
            c.Alpha -= 2;
            if (c.Alpha <= 0)
            {
                state = STATE.Delete;
            }
            _hitflag = false;
        }

        /// <summary>
        /// 霊を消失させるオブジェクトが攻撃を行う状態
        /// </summary>
        private void Attack()
        {
            frameCount++;
            // One bullet is fired every 5 frames, with random arguments of 2.00 to 4.99 and 0 to
            // 359. A 50-bullet burst therefore lasts about 250 frames.
            if (frameCount % 5 == 0)
            {
                MainForm.SetOfSound("shot2");
                NormalBullet a = new NormalBullet("shot1", kaigo_rect, parant, _position, randomCore.Next(200, 500) * 0.01f, 5f, 1f, (short)randomCore.Next(0, 360), 0);
                a.SetBulletData(15f, false, false, 15, true);
                MainForm.AddReserved(a);
                nowBulletCount++;
            }
            // The field returns to Stay once the count is reached. With a countBullet of 0 this
            // happens on the first Attack update.
            if (countBullet <= nowBulletCount)
            {
                countBullet = 0;
                nowBulletCount = 0;
                state = STATE.Stay;
            }
        }
    }
}
