/*
 * The base for pickups lying on the arena. An item starts in Stay, where it blinks late in its
 * life and then dies; setting a parent moves it to Play. Touching a character that has a Parent
 * switches it to HadParent and gives that character to every effect. Subclasses fill effects and
 * override Play, Update and ColledAction to hand the effects on, then call Destract to mark the
 * item dead and drop its parent and effects.
 */
using System.Collections.Generic;
using Microsoft.DirectX;

namespace AltaZa
{
    /// <summary>
    /// アイテムの基底クラス
    /// </summary>
    public class Item : BaseCharactor
    {
        /// <summary>
        /// ステータス
        /// </summary>
        protected enum STATE
        {
            Stay, Dead, Play, HadParent
        }

        /// <summary>
        /// ステータス
        /// </summary>
        protected STATE state;

        /// <summary>
        /// 使用者
        /// </summary>
        protected Charctor parent;

        /// <summary>
        /// Exposed through GetObject; IsHadObject reports whether it is set.
        /// </summary>
        protected Attack _object;

        /// <summary>
        /// アイテムの効果
        /// </summary>
        protected List<Effect> effects;

        protected bool isCarry;

        /// <summary>
        /// 取得時の効果音の名前
        /// </summary>
        protected string seName;

        public bool IsCarry
        {
            get { return isCarry; }
        }

        public BaseCharactor GetObject
        {
            get { return _object; }
        }

        public string SeName
        {
            get { return seName; }
        }

        public Item(string name, int width, int height, Vector2 pos, bool hasAnime)
        {
            t = new MyTexture();
            t.name = name;
            state = STATE.Stay;
            c.Initialize();
            imageWitdh = width;
            imageHeight = height;
            _position = pos;
            hasAnimation = hasAnime;
            _flag = true;
            _drawFlag = true;
            _hitflag = true;
            effects = new List<Effect>();
            MainForm.SearchOfTexture(ref t, "object");
            _hitRange = 10f;
            drawPriorty = 2;
        }

        public void SetParent(Charctor p)
        {
            parent = p;
        }

        /// <summary>
        /// frameCount rises here and again in Stay, so a lying item gains 2 per update. The count
        /// is even inside Stay, so from about the 201st update _drawFlag flips every update, and at
        /// the 300th update the count reaches 600 and the item dies. With a parent set, Play runs
        /// before the switch and again in the Play state.
        /// </summary>
        public override void Update()
        {
            frameCount++;
            if (parent != null)
                Play();

            switch (state)
            {
                case STATE.Stay:
                    Stay();
                    break;
                case STATE.Play:
                    Play();
                    break;
                case STATE.Dead:
                    break;
            }
        }

        public override void ColledAction(BaseCharactor b)
        {
            // Only characters whose Parent is non-null count. Each effect gets that character,
            // while the item's own parent field is left unchanged for subclasses to set.
            if (b is Charctor && (b as Charctor).Parent != null)
            {
                Charctor ch = (Charctor)b;
                state = STATE.HadParent;
                foreach (Effect e in effects)
                    e.SetParent(ch);
            }
        }

        public bool IsDead()
        {
            if (state == STATE.Dead)
                return true;
            else return false;
        }

        public override void Death()
        {
            state = STATE.Dead;
        }

        public bool IsHadParent()
        {
            if (state == STATE.HadParent)
                return true;
            else return false;
        }

        public bool IsHadObject()
        {
            if (_object != null)
                return true;
            else return false;
        }

        protected virtual void Play()
        {
        }

        /// <summary>
        /// 置かれている間。時間が経つと点滅して消える
        /// </summary>
        protected virtual void Stay()
        {
            if (parent != null)
                state = STATE.Play;

            frameCount++;
            // Past 400, every even count flips visibility.
            if (frameCount > 400 && frameCount % 2 == 0)
                _drawFlag = !_drawFlag;

            if (frameCount >= 600)
                state = STATE.Dead;
        }

        /// <summary>
        /// The effects list is emptied here, so subclasses hand their effects to the character
        /// before calling this.
        /// </summary>
        protected virtual void Destract()
        {
            state = STATE.Dead;
            parent = null;
            effects.Clear();
        }

        public virtual void OverrideItem()
        {
        }
    }
}
