/*
 * A controllable special attack for its owner. Each tick it reads the owner's controller:
 * direction keys steer it while its scale shrinks, and a B press locks it into a snap phase that
 * turns hits on under a red tint until time runs out. It ends when the scale drops below 0.5, when
 * the owner is in hit stop or outside operation, or when the snap time runs out. ColledAction
 * handles each target only once through hitList, and the values it passes to SetBulletData grow as
 * the scale shrinks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.DirectX;
using System.Drawing;

namespace AltaZa
{
    class AyaSkillCharge : Attack
    {
        /// <summary>
        /// Stay and Move shrink the sprite each tick, Snap counts time down with hits enabled, and
        /// Dead is the only state IsDead reports as finished.
        /// </summary>
        private enum STATE
        {
            Stay,
            Move,
            Snap,
            Dead,
        }

        /// <summary>
        /// Never set in the constructor, so it starts at the enum default, Stay.
        /// </summary>
        private STATE state;
        private GameController gc;
        /// <summary>
        /// Objects already handled by ColledAction; anything in here is skipped, so each target is
        /// processed at most once per attack.
        /// </summary>
        private List<BaseCharactor> hitList;
        private MyTexture black;

        public AyaSkillCharge(string _name, int frameMax, int patternMax, int width, int height, bool _hasAnime,
            float speed, Charctor p, int _time, float range, float scale
            )
            : base(_name, frameMax, patternMax, width, height, _hasAnime, speed, p, _time, range, scale)
        {
            antiAttack = false;
            antiGun = false;
            type = AltaZa.Attack.TYPE.Special;
            _hitflag = false;
            theta = 0.0f;
            // パターン・方向初期化
            _rect = new Rectangle(0, 144, 64, 64);
            _scale = 4.0f;
            hitList = new List<BaseCharactor>();
            drawPriorty = 4;
            black = new MyTexture ();
            black.name = "blackBoard";
            // Texture looked up by name; Draw lays it over the attack only while snapping.
            MainForm.SearchOfTexture(ref black, "window");
        }

        public override void Update()
        {
            // Input is read before the switch, so a state picked from this tick's keys takes
            // effect in the same tick.
            CheckKeyState();
            switch(state){
                case STATE.Stay:
                    // Starting from 4.0 and losing 0.04 per tick, the scale drops below 0.5 after
                    // 88 ticks of Stay or Move: (4.0 - 0.5) / 0.04 = 87.5.
                    _scale -= 0.04f;	// 徐々に小さくなる
                    break;

                case STATE.Move:
                    _scale -= 0.04f;
                    Move();
                    break;

                case STATE.Snap:
                    Snap();
                    break;

                case STATE.Dead:
                    break;
            }
            
            // Snap leaves the scale alone, so only shrinking in Stay or Move can trigger this.
            if (_scale < 0.5f)
            {
                state = STATE.Dead;
            }

            // 形態か操作不能の場合死亡
            if (parent.IsHitStop || parent.IsOutSideOperation)
            {
                state = STATE.Dead;
            }

            c.CheckOfFloat();
        }

        private void CheckKeyState()
        {
            // Once snapping, input is ignored, so the snap cannot be steered or cancelled.
            if (state == STATE.Snap) return;
            gc = parent.Parent.Controller;
			// 斜め
			if(gc.IsPush(gc.Left) && gc.IsPush(gc.Up)){
				state = STATE.Move;
				_direction = 315;
			}
			else if(gc.IsPush(gc.Left) && gc.IsPush(gc.Down)){
				state = STATE.Move;
				_direction = 225;
			}
			else if(gc.IsPush(gc.Right) && gc.IsPush(gc.Down)){
				state = STATE.Move;
				_direction = 135;
			}
			else if(gc.IsPush(gc.Right) && gc.IsPush(gc.Up)){
				state = STATE.Move;
				_direction = 45;
			}
			// 方向3次
			else if(gc.IsPush(gc.Left)){
				state = STATE.Move;
				_direction = 270;
			}
			else if(gc.IsPush(gc.Right)){
				state = STATE.Move;
				_direction = 90;
			}
			else if(gc.IsPush(gc.Up)){
				state = STATE.Move;
				_direction = 0;
			}
			else if(gc.IsPush(gc.Down)){
				state = STATE.Move;
				_direction = 180;
			}
			else{
				// With no key held it stays put but keeps shrinking.
				state = STATE.Stay;
			}
	
			// ボタンが押されたら当たり判定
			if (gc.IsPress(gc.B))
			{
                MainForm.StopOfSound("ayaSkill");
				// SEを出す
                MainForm.SetOfSound("ayaShutter");
				state = STATE.Snap;
            }
        }

        private void Move()
        {
            // The velocity is rebuilt from the current direction and speed every tick, so the
            // direction keys steer it at once.
            _v = Poler(_direction, _speed);
            _position += _v;
        }

        private void Snap()
        {
            // The snap lasts as many ticks as time holds. Each of them keeps hits enabled and the
            // red tint; when time reaches 0 the colour is reset, hits stop and the attack dies.
            if (time > 0)
            {
                time--;
                _hitflag = true;
                c.Red = 120;
                c.Blue = 0;
                c.Green = 0;
                c.Alpha = 120;
            }
            else
            {
                c.Initialize();
                state = STATE.Dead;
                _hitflag = false;
            }
        }

        public override bool IsDead()
        {
            return (state == STATE.Dead) ? true : false;
        }

        public override void Draw()
        {
            base.Draw();
            if (state == STATE.Snap)
            {
                // Overlay at alpha 128, sized to the image times the current scale, so a smaller
                // snap gives a smaller overlay.
                MainForm._sprite.Draw2D(black.texture, Rectangle.Empty, new SizeF(imageWitdh * _scale, imageHeight * _scale), new PointF(64, 64), 0, new PointF(_position.X, _position.Y), Color.FromArgb(128, Color.White));
            }
        }

        public override void ColledAction(BaseCharactor b)
        {
            if (hitList.Contains(b)){
                return;
            }
            // Any other object, including the owner's side as judged by CheckParent, is just
            // recorded so later contacts are ignored.
            if (b is Charctor && !CheckParent(b as Charctor))
            {
                // Both the first and fourth arguments are 25 / _scale. A snap at scale 1.0 gives
                // 25, at 0.5 gives 50, and at 2.0 gives 12.5 and 12 after the int cast.
                SetBulletData(25.0f * (1.0f / _scale), false, false, (int)(25.0f * (1.0f / _scale)), true);
                // effectListベクターの変化に弱い
                SetDamageDirection(b);
                (b as Charctor).SetEffect(effectList[0]);
                hitList.Add(b);
                (b as Charctor).HitParent = parent;
            }
            else
            {
                hitList.Add(b);
            }
        }

        private void SetDamageDirection(BaseCharactor b)
        {
            // The direction points from the attack's position to the target, truncated to an int.
            EffectDamage ed = effectList[0] as EffectDamage;
            ed.Direction = (int)MyMath.PolarTheta(_position, b.Position);
        }
    }
}
