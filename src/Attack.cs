/*
 * Runs a moving hit object fired by a Charctor. The constructor places it 10 units ahead of its
 * owner along the owner's facing and fixes a per-frame velocity. Update moves it until frameCount
 * passes time; once disappearFlag is set by cancellation, Update instead fades it out until it
 * reports Dead. On collision, characters other than the owner and the owner's friends receive
 * every effect in effectList, boxes destroy it, and opposing attacks may cancel it through
 * CheckIsDestraction. Effects received from other attacks go to myEffectList, which EffectPlay
 * advances and prunes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace AltaZa
{
    /// <summary>
    /// 攻撃判定を持つキャラクターの基底クラス。
    /// </summary>
    public class Attack : BaseCharactor
    {
        /// <summary>
        /// Only Dead is ever tested, by IsDead; Stay is the state for the whole active life and the
        /// fade-out.
        /// </summary>
        protected enum STATE
        {
            Stay,//エフェクト用
            Dead//消滅
        }
        STATE state;

        /// <summary>
        /// Type exposes these as raw ints (None 0, Blow 1, Gun 2, Special 3, Laser 4), and
        /// CheckIsDestraction compares them to decide cancellation.
        /// </summary>
        public enum TYPE
        {
            Blow = 1,       //殴る攻撃
            Gun = 2,        //撃つ攻撃
            Special = 3,
            None = 0,        //攻撃では無い
            Laser = 4
        };

        protected TYPE type;
        /// <summary>
        /// Lifetime in frames; Update increments frameCount before comparing, so with time 60 Death
        /// is called on the 61st Update.
        /// </summary>
        protected int time;

        protected Charctor parent;
        public Charctor Parent { get { return parent; } set { parent = value; } }

        /// <summary>
        /// Set by SetBulletData; CheckIsDestraction reads them to cancel this attack when it meets
        /// a Blow or a Gun attack respectively.
        /// </summary>
        protected bool antiAttack;
        protected bool antiGun;

        public bool IsAntiAttack { get { return antiAttack; } }
        public bool IsAntiGun { get { return antiGun; } }

        public bool HasEffect { get { if (effectList.Count > 0) return true; else return false; } }
        /// <summary>
        /// Effects handed to each character hit; SetBulletData puts the damage effect at index 0.
        /// </summary>
        protected List<Effect> effectList;
        public List<Effect> Effect { get { return effectList; } }

        /// <summary>
        /// Effects given to this attack by another attack's SetEffect call, advanced by EffectPlay.
        /// </summary>
        protected List<Effect> myEffectList;
        public List<Effect> MyEffect { get { return myEffectList; } }

        protected List<Attack> childList;
        public bool HasChild { get { if (childList.Count > 0) return true; else return false; } }

        protected int disappearTime;
        /// <summary>
        /// Set when this attack is cancelled; it switches Update to the fade-out and stops Death
        /// from marking the attack Dead at once.
        /// </summary>
        protected bool disappearFlag;

        public int Type { get { return (int)type; } }
        public bool IsTypeOfSpecial { get { if (type == TYPE.Special) return true; else return false; } }

        public Attack()
        {

        }

        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="_name">画像位置</param>
        /// <param name="p">当たらない相手</param>
        public Attack(string _name, int frameMax, int patternMax, int width, int height, bool _hasAnime, float speed, Charctor p, int _time, float range,float scale)
        {
            t = new MyTexture();
            childList = new List<Attack>();
            effectList = new List<Effect>();
            myEffectList = new List<Effect>();

            t.name = _name;
            this._position = p.Position + Poler(p.Direction, 10);
            this.hasAnimation = _hasAnime;
            this._flag = true;
            this._drawFlag = true;
            this._hitflag = true;
            this._hitRange = range;
            this.state = STATE.Stay;
            this.frameCount = 0;
            this.animationFrameMax = frameMax;
            this.animationPatternMax = patternMax;
            this.imageWitdh = width;
            this.imageHeight = height;
            this._scale = scale;
            this._speed = speed;
            this._direction = p.Direction;
            this._rect = new Rectangle(0, 0, 16, 16);
            this.c.Initialize();
            this.parent = p;
            this.time = _time;
            this.frameCount = 0;

            // The velocity is computed once here, so Update keeps the same step each frame even if
            // _direction is changed later.
            _v = Poler(_direction, _speed);
            theta = MyMath.Rad(_direction);

            // The texture is looked up after its name is assigned above, since the search uses
            // that name.
            MainForm.SearchOfTexture(ref t, "object");
            type = TYPE.Blow;
            drawPriorty = 3;
        }

        /// <summary>
        /// 弾幕の情報のセッター
        /// </summary>
        /// <param name="_power"></param>
        /// <param name="AntiAttack"></param>
        /// <param name="AntiGun"></param>
        public void SetBulletData(float _power, bool AntiAttack, bool AntiGun, int HitStopTime,bool isUnvFlag = true)
        {
            // The damage effect takes the direction this attack has when the call is made.
            EffectDamage e = new EffectDamage(_power, HitStopTime,isUnvFlag,_direction);
            // Inserting at the front makes SearchOfDamageEffect find the newest damage effect
            // first if this is called more than once.
            effectList.Insert(0, e);
            this.antiAttack = AntiAttack;
            this.antiGun = AntiGun;
        }

        /// <summary>
        /// Returns the first EffectDamage in effectList, or null when none has been set.
        /// </summary>
        public EffectDamage SearchOfDamageEffect()
        {
            foreach(Effect e in effectList)
            {
                if(e is EffectDamage)
                {
                    return (e as EffectDamage);
                }
            }
            return null;
        }

        public override void Update()
        {
            // A cancelled attack stops moving and only fades; it turns Dead when Disappear reports
            // alpha has reached 0.
            if (disappearFlag)//スペカラム消滅処理
            {
                if (Disappear()) { state = STATE.Dead; }
            }
            else
            {
                this._position += _v;
                frameCount++;
                if (frameCount > time)
                {
                    this.Death();
                }
                base.Update();
            }
        }

        protected void EffectPlay()
        {
            foreach (Effect e in myEffectList)
            {
                e.Update();
            }
            // Removal runs backwards so deleting an item does not shift the indexes still to be
            // checked.
            for (int i = myEffectList.Count - 1; i >= 0; i--)
            {
                if (myEffectList[i].IsDelete())
                {
                    myEffectList.Remove(myEffectList[i]);
                }
            }
        }
        
        public virtual bool IsDead()
        {
            if (state == STATE.Dead)
            {
                return true;
            }
            else { return false; }
        }

        /// <summary>
        /// The hit flag is always cleared, but while disappearFlag is set the state stays alive so
        /// the fade-out can finish.
        /// </summary>
        public override void Death()
        {
            _hitflag = false;
            if (!disappearFlag)
            {
                state = STATE.Dead;
            }
        }

        public override void ColledAction(BaseCharactor b)
        {
            base.ColledAction(b);
            if (b is Charctor)
            {
                Charctor c = b as Charctor;
                // CheckParent is true for the owner and its friends, so only other characters are
                // affected.
                if (!this.CheckParent(c)) //親が当たらない設定をしていた場合。
                {
                    // Invulnerable characters receive no effects, but the blast, HitParent and
                    // Death below still happen.
                    if (!c.IsUnvFlag)
                    {
                        foreach (Effect e in this.effectList)
                        {
                            c.SetEffect(e);
                        }
                    }
                    GameSystem.AddBlastEffect(_position);
                    c.HitParent = parent;
                    this.Death();
                }
            }
            else if (b is Box)
            {
                GameSystem.AddBlastEffect(_position);
                this.Death();
                // Forces Dead even if a fade-out had begun, so a box hit always ends the attack at
                // once.
                state = STATE.Dead;
            }else if (b is Attack)
            {
                Attack a = b as Attack;
                if (!this.CheckParent(a.parent))
                {
                    //相殺処理を行う。
                    if (this.CheckIsDestraction(a.type))
                    {
                        a.SetEffect(effectList);
                    }
                }
            }
        }

        protected internal bool CheckIsDestraction(Attack.TYPE t)
        {
            // A Laser is never cancelled by anything.
            if (type == TYPE.Laser) { return false; }
            // This attack is cancelled when the other is Special, when the other is a Laser and
            // this is not Special, when this has antiAttack and the other is Blow, or when this
            // has antiGun and the other is Gun.
            if (t == TYPE.Special || (t == TYPE.Laser && type != TYPE.Special) || (antiAttack && t == Attack.TYPE.Blow) || (antiGun && t == Attack.TYPE.Gun)) //相手の弾幕を消す効果があるのなら
            {
                disappearFlag = true;
                // disappearFlag is set before Death so Death leaves the state alive and Update
                // fades the attack out.
                this.Death();//相殺処理を行う効果を持っていたら、
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Attackが持つ弾幕の放出。
        /// </summary>
        public void ReleaseChild() 
        {           
            // Moves every held child into the live actor list, then empties childList so they
            // cannot be released twice.
            foreach (Attack n in childList)
            {
                MainForm.actors.Add(n);
            }
            childList.Clear();
        }

        /// <summary>
        /// 消える時のフェードアウトメソッド
        /// </summary>
        /// <returns></returns>
        protected bool Disappear() 
        {
            _hitflag = false;
            // Alpha drops 10 per call; starting from 255 it reaches 5 after 25 calls and goes
            // below 0 on the 26th, which clamps to 0 and returns true.
            c.Alpha -= 10;
            if (c.Alpha < 0)
            {
                c.Alpha = 0;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Effectをセットする。
        /// </summary>
        /// <param name="effect"></param>
        public void SetEffect(List<Effect> effect)
        {
            foreach(Effect e in effect)
            {
                // Each effect is re-parented to this attack before being stored.
                e.SetParent(this);
                myEffectList.Add(e);
            }
        }

        public bool CheckParent(Charctor target)
        {
            if (parent.Equals(target))
                return true;
            // The owner may have no friend list, in which case only the owner itself counts.
            if (parent.Friend != null)
            {
                foreach (Charctor c in parent.Friend)
                {
                    if (c.Equals(target))
                        return true;
                }
            }
            return false;
        }
    }
    
}
