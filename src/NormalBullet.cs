/*
 * Defines four attack objects that each run as a per-frame state machine driven by Update.
 * NormalBullet waits a set number of frames, then moves by a fixed step vector computed once in
 * its constructor. AccelerateBullet runs the same cycle but rebuilds its step each frame and
 * raises its speed. Kanameishi flies straight until ColledAction sticks it to a struck character,
 * then rides along with that character, blinks and expires on a countdown. IceRock follows its
 * parent and ends when its freeze effect is deleted or the parent falls or dies. In each class,
 * IsDead only reports whether the private state has reached Dead.
 */
using System;
using System.Collections.Generic;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectSound;
using System.Drawing;
using System.Windows.Forms;
using Color = System.Drawing.Color;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;
using SizeF = System.Drawing.SizeF;
using PointF = System.Drawing.PointF;
namespace AltaZa
{
    /// <summary>
    /// 普通の弾丸
    /// </summary>
    public class NormalBullet : Attack
    {
        /// <summary>
        /// Lifecycle stage of the bullet. Update dispatches on it, Death can set it, and IsDead
        /// only reads it.
        /// </summary>
        private STATE state;

        public NormalBullet(string objectName, Rectangle rec, Charctor p, Vector2 position, float speed, float range, float scale, short direction, int waitTime)
        {
            t = new MyTexture();
            childList = new List<Attack>();
            this.effectList = new List<Effect>();
            this.myEffectList = new List<Effect>();
            t.name = objectName;
            this._position = position;
            this.hasAnimation = false;
            this._flag = true;
            this._drawFlag = true;
            this._hitflag = true;
            this._hitRange = range;

            state = STATE.Stay;

            frameCount = 0;

            _rect = rec;
            imageWitdh = _rect.Width;
            imageHeight = _rect.Height;

            _scale = scale;
            this._speed = speed;

            _direction = direction;

            // time counts the wait frames down in Stay; see Stay for a traced example.
            time = waitTime;
            c.Initialize();

            parent = p;
            frameCount = 0;

            // The step vector is built once here from direction and speed, so later changes to
            // _speed do not alter this bullet's motion.
            _v = this.Poler(this._direction, this._speed);

            theta = MyMath.Rad(_direction);
            MainForm.SearchOfTexture(ref t, "object");

            type = TYPE.Gun;
            drawPriorty = 3;
        }

        public override void Update()
        {

            //削除フラグが立ってるならばそっちに移る
            //後はエフェクトの再生
            if (this.disappearFlag)
            {
                // Disappear is polled every frame while the flag is set. The bullet counts as dead
                // only once it returns true, and no movement or effects run in the meantime.
                if (this.Disappear())
                {
                    state = STATE.Dead;
                }
            }
            else
            {
                EffectPlay();
                // While the object is under outside control, effects still play but the state
                // machine and the float check are skipped for this frame.
                if (isOutSideOperation) { return; }
                switch (state)
                {
                    case STATE.Stay:
                        Stay();
                        break;

                    case STATE.Move:
                        Move();
                        break;

                    case STATE.Dead:
                        //消滅判定がないので何もしない
                        break;
                }

                c.CheckOfFloat();
            }
        }
        private void Stay()
        {

            //動き始めるまでの時間を調整する
            time -= 1;

            // With waitTime 2, time reads 1, 0 and -1 on successive calls, so the switch to Move
            // happens on the third Update and the first step is taken on the fourth.
            if (time < 0)
            {
                //動き始める。
                state = STATE.Move;
            }
        }

        private void Move()
        {
            ////位置に速さをプラス。ベクトルだから方向にも使える
            this._position += _v;
        }

        public override bool IsDead()
        {
            //消滅状態ならばtrueを返す
            if (state == STATE.Dead) return true;
            else return false;
        }
        public override void Death()
        {
            // base.Death runs first. When a disappear sequence is underway the state is left
            // alone, so Update can finish that sequence and mark the bullet Dead itself.
            base.Death();
            if (!this.disappearFlag)
            {
                this.state = STATE.Dead;
            }
        }
        enum STATE
        {
            Stay, Move, Dead
        }
    }

    public class AccelerateBullet : NormalBullet
    {
        /// <summary>
        /// This field is separate from NormalBullet's private state, which this class's Update
        /// never reads. It starts at Stay because Stay is the enum's first member and therefore its
        /// default value.
        /// </summary>
        private STATE state;
        private float accelerate;

        public AccelerateBullet(string objectName, Rectangle rec, Charctor p, Vector2 position, float speed, float range, float scale, short direction, int waitTime, float accel)
            : base(objectName, rec, p, position, speed, range, scale, direction, waitTime)
        {
            this.accelerate = accel;
        }

        public override void Update()
        {

            //削除フラグが立ってるならばそっちに移る
            //後はエフェクトの再生
            if (this.disappearFlag)
            {
                if (this.Disappear())
                {
                    state = STATE.Dead;
                }
            }
            else
            {
                EffectPlay();
                if (isOutSideOperation) { return; }
                switch (state)
                {
                    case STATE.Stay:
                        Stay();
                        break;

                    case STATE.Move:
                        Move();
                        break;

                    case STATE.Dead:
                        //消滅判定がないので何もしない
                        break;
                }

                c.CheckOfFloat();
            }
        }
        private void Stay()
        {

            //動き始めるまでの時間を調整する
            time -= 1;

            if (time < 0)
            {
                //動き始める。
                state = STATE.Move;
            }
        }

        /// <summary>
        /// The step is rebuilt from the current _speed before moving, and the speed grows
        /// afterwards. With speed 2 and accel 0.5, the first three steps use speeds 2, 2.5 and 3.
        /// </summary>
        private void Move()
        {
            ////位置に速さをプラス。ベクトルだから方向にも使える
            _v = this.Poler(this._direction, this._speed);
            this._position += _v;
            this._speed += accelerate;
        }

        public override bool IsDead()
        {
            //消滅状態ならばtrueを返す
            if (state == STATE.Dead) return true;
            else return false;
        }
        public override void Death()
        {
            // base.Death sets NormalBullet's own state. This override then sets the state that
            // IsDead in this class actually reads.
            base.Death();
            if (!this.disappearFlag)
            {
                this.state = STATE.Dead;
            }
        }
        enum STATE
        {
            Stay, Move, Dead
        }
    }

    public class Kanameishi : Attack
    {
        private STATE state;
        /// <summary>
        /// The character this stone is stuck to; it is set only in ColledAction and read in Stick.
        /// </summary>
        private Charctor stickParent;

        public Kanameishi(string _name, int frameMax, int patternMax, int width, int height, bool _hasAnime, float speed,
            Charctor p, int _time, float range, float scale)
            : base(_name, frameMax, patternMax, width, height, _hasAnime, speed, p, _time, range, scale)
        {
            state = STATE.Move;
            type = TYPE.Special;
            _rect = new Rectangle(128, 0, 32, 32);

            // _v starts as the flight velocity and is later reused to hold the stone's offset from
            // the character it sticks to.
            this._v = this.Poler(this._direction, this._speed);

            theta = MyMath.Rad(_direction + 180);

            // The weight effect is only stored here; ColledAction hands it to the character that
            // is hit.
            EffectLendOfWeight e = new EffectLendOfWeight(_time, 20.0f);

            effectList.Add(e);
        }
        public override void Update()
        {
            EffectPlay();
            if (isOutSideOperation) { return; }
            switch (state)
            {
                case STATE.Stay:
                    break;

                case STATE.Move:
                    Move();
                    break;

                case STATE.Stick:
                    Stick();
                    break;

                case STATE.Dead:
                    break;
            }
            // Losing the parent ends the stone in any state, including while it is stuck.
            if (this.parent.IsDead())
            {
                this.state = STATE.Dead;
            }
            c.CheckOfFloat();
        }

        private void Move()
        {
            _position += _v;
        }

        private void Stick()
        {
            // If the host falls or dies, the stone goes through Death, which marks it Dead unless
            // a disappear sequence is running.
            if (stickParent.IsFall || stickParent.IsDead())
            {
                this.Death();
            }
            else
            {
                // Once stuck, the stone stops dealing hits.
                this._hitflag = false;
                // time counts down to zero and the stone is marked Dead when it gets there; the
                // position update below still runs on that last frame.
                if (time > 0)
                {
                    time--;
                }
                else
                {
                    state = STATE.Dead;
                }
                // Applies the offset captured at impact, so the stone keeps its place relative to
                // the host as the host moves.
                this._position = stickParent.Position + _v;

                //点滅する
                if (time < 200)
                {
                    // With fewer than 200 frames left, drawing toggles every frame and is shown on
                    // even counts.
                    this._drawFlag = (time % 2 == 0) ? true : false;
                }
            }
        }

        public override void ColledAction(BaseCharactor b)
        {
            // Inside this method, this local c hides the colour field c.
            Charctor c;
            Attack at;
            if (b is Charctor)
            {
                c = b as Charctor;
                //一応、親の判断はする
                if (!CheckParent(c))
                {
                    //カナミを引っ付けた人の親を、カナミを引っ付けたやつに変える
                    //意図が違ってくるからね
                    c.HitParent = this.parent;
                    // Sticking to a character that is not this stone's parent sets the character's
                    // HitParent to the stone's parent, passes the stored effects to it, plays a
                    // blast at the impact point, and records the offset that Stick uses.
                    this.stickParent = c;
                    foreach (Effect ef in effectList)
                    {
                        this.stickParent.SetEffect(ef);
                    }
                    GameSystem.AddBlastEffect(_position);
                    this.state = STATE.Stick;
                    _v = new Vector2(_position.X - stickParent.PositionX, _position.Y - stickParent.PositionY);
                }
            }
            else if (b is Attack)
            {
                at = b as Attack;
                // Hitting another attack hands that attack's type to CheckIsDestraction.
                CheckIsDestraction((TYPE)at.Type);
            }
        }
        public override bool IsDead()
        {
            if (this.state == STATE.Dead)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Unlike the bullets, this override does not call base.Death.
        /// </summary>
        public override void Death()
        {
            if (!this.disappearFlag)
            {
                this.state = STATE.Dead;
            }
        }
        enum STATE
        {
            Stay, Move, Stick, Dead
        }

    }

    public class IceRock : Attack
    {
        private STATE state;

        public IceRock(string _name, int frameMax, int patternMax, int width, int height
            , bool _hasAnime, float speed, Charctor p, int _time
            , float range, float scale, EffectCharaFreeze effect) : base(_name, frameMax, patternMax
            , width, height, _hasAnime, speed, p, _time
            , range, scale)
        {
            antiAttack = false;
            antiGun = false;

            type = TYPE.Special;

            state = STATE.Stay;

            _rect = new Rectangle(0, 32 * 1, 48, 48);
            theta = 0;

            this.ef = effect;
        }

        public override void Update()
        {
            // Each frame the rock ends if the freeze effect has been deleted or the parent falls
            // or dies. Otherwise it sits on the parent's position with alpha 128.
            if (ef.IsDelete() || parent.IsFall || this.parent.IsDead())
            {
                state = STATE.Dead;
            }
            else
            {
                this._position = parent.Position;
                c.Alpha = 128;
            }

            c.CheckOfFloat();

            //人形の場合は特殊判定
            if (this.parent is StrawDoll)
            {
                if (parent.IsDead())
                {
                    this.state = STATE.Dead;
                }
            }
        }

        public override bool IsDead()
        {
            if (this.state == STATE.Dead)
            {
                return true;
            }
            else
            {
                return false;
            }
        }



        /// <summary>
        /// Collisions with the rock trigger nothing.
        /// </summary>
        public override void ColledAction(BaseCharactor b)
        {
            //何もしなくていいっしょ
        }


        /// <summary>
        /// The freeze effect whose deletion ends the rock.
        /// </summary>
        EffectCharaFreeze ef;

        enum STATE
        {
            Stay, Dead
        }
    }
}
