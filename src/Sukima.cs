/*
 * Runs one end of a paired warp area that grows in, stays for a set time, shrinks away and then
 * reports IsDelete. Its partner must be linked through SetPartner before any collision reaches
 * ColledAction, because every teleport reads the partner's position. Collisions are enabled only
 * between the end of growth and the start of shrinking: Appearance sets _hitflag true, and Stay
 * sets it false when time runs out.
 */
using System.Drawing;
using Microsoft.DirectX;

namespace AltaZa
{
    class Sukima : BaseCharactor
    {
        /// <summary>
        /// エリア内が残っている時間です。
        /// </summary>
        int time;

        /// <summary>
        /// エリアの状態を格納する変数です。
        /// </summary>
        private STATE state;

        private Sukima partner;

        private enum STATE
        {
            /// <summary>
            /// 出現状態
            /// </summary>
            Appearance,

            /// <summary>
            /// 滞留状態
            /// </summary>
            Stay,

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
        /// スキマのコンストラクタです。
        /// </summary>
        /// <param name="_time">滞留させる時間</param>
        public Sukima(int _time)
        {
            t = new MyTexture();
            t.name = "meny";
            MainForm.SearchOfTexture(ref t, "object");
            _drawFlag = true;
            _hitflag = false;
            // The 30 offset used when teleporting exceeds this range of 12, so a moved object
            // lands beyond it from the partner's centre.
            _hitRange = 12;

            _flag = true;
            imageWitdh = 48;
            imageHeight = 48;
            _rect = new Rectangle(48, 32, imageWitdh, imageHeight);
            state = STATE.Appearance;
            time = _time;
            _scale = 0.1f;
            c.Initialize();

            // Random starting rotation of 0 to 359 degrees.
            theta = MyMath.Rad(randomCore.Next(0, 360));
        }

        /// <summary>
        /// エリアが発生する時の演出を行うメソッドです。
        /// </summary>
        private void Appearance()
        {
            // Growing from 0.1 by 10% per update, the scale passes 1.0 on the 25th update. There
            // it is clamped and hits are enabled.
            _scale *= 1.1f;
            if (_scale > 1.0f)
            {
                _scale = 1.0f;
                state = STATE.Stay;
                _hitflag = true;
            }
        }

        /// <summary>
        /// 滞留時間の処理を行うメソッドです。
        /// </summary>
        private void Stay()
        {
            // The check runs before the decrement, so with a starting time T the area leaves Stay
            // on update T+2.
            if (time < 0)
            {
                state = STATE.Lapse;
                _hitflag = false;
            }
            time--;
        }

        /// <summary>
        /// エリアが消滅する時の演出を行うメソッドです。
        /// </summary>
        private void Lapse()
        {
            // Halving from 1.0 drops below 0.01 after 7 updates, at 0.0078, and then _flag is
            // cleared.
            _scale *= 0.5f;
            if (_scale < 0.01f)
            {
                state = STATE.Delete;
                _flag = false;
            }
        }

        /// <summary>
        /// 紫が所有しているスキルのアクションです。
        /// 内部には継続時間、座標が格納されている。
        /// </summary>
        public override void Update()
        {
            switch(state)
            {
                case STATE.Appearance:
                    Appearance();
                    break;
                case STATE.Stay:
                    Stay();
                    break;
                case STATE.Lapse:
                    Lapse();
                    break;
                case STATE.Delete:
                    break;
            }
            c.CheckOfFloat();
        }

        /// <summary>
        /// スキルを削除して良いのかどうかを判別するメソッドです。
        /// </summary>
        /// <returns>削除していいのかどうかの値</returns>
        public bool IsDelete()
        {
            return state == STATE.Delete ? true : false;
        }

        public void SetPartner(Sukima s)
        {
            this.partner = s;
        }

        /// <summary>
        /// エリアに入っているキャラクターのアクションです。
        /// </summary>
        /// <param name="b">入ってきたキャラクター</param>
        public override void ColledAction(BaseCharactor b)
        {
            if (b is Charctor)
            {
                Charctor c = b as Charctor;
                if (c.IsDamaged)
                {
                    // A damaged character comes out along its damage direction and any other
                    // character along its facing, 30 past the partner's position.
                    c.Position = partner._position + Poler(c.DamageDirection, 30f);
                }
                else
                {
                    c.Position = partner._position + Poler(c.Direction, 30f);
                }
            }
            else if (!(b is Sukima) && !(b is AyaSkillCharge))
            {
                b.Position = partner._position + Poler(b.Direction, 30f);
            }
        }
    }
}
