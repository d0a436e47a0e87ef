/*
 * An enemy driven by its own AI that first rises from a grave: it grows from a small scale, then
 * hops, before it can act. After that it pauses, takes short steps toward the nearest living
 * target of a joined player, or lunges with a bite when that target is within 50 units. Skill
 * resets and reserves one reusable bite object. The bite drags its owner forward, grabs the first
 * character it touches and holds it, then puts a virus effect on the victim. It then pulls the
 * owner back and passes -5 to the owner's SetDamage. Update runs rebirth first, then effects, then
 * the state switch, then the think and step cycle, which stopTime and stepTime gate. On
 * DirectDeath it leaves either a Grave or a spell card item.
 */
using System;
using System.Drawing;
using System.Linq;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace AltaZa
{
	internal class EnemyYoshika : Charctor
	{
        /// <summary>
        /// Bite hitbox that moves together with its owner. Its states run Move, then Catch after a
        /// hit, then Bomb for one frame, then Return. Clearing _flag ends it.
        /// </summary>
        class YoshikaBite : BaseCharactor
        {
            STATE state;

            /// <summary>
            /// Frame counter that each state reuses: it counts down from 10 while lunging and from
            /// 30 while holding a target.
            /// </summary>
            int time;
            Charctor parent;
            Charctor target;
            /// <summary>
            /// Length of the backward pull: Return passes 8, 7, ..., 1 to Poler over eight frames,
            /// then ends.
            /// </summary>
            int returnPoint;
            
            /// <summary>
            /// Hit detection is on from construction, with a radius of 8.
            /// </summary>
            public YoshikaBite(Charctor p)
            {
                parent = p;
                _hitflag = true;
                _hitRange = 8.0f;
            }

            /// <summary>
            /// Must run before each reuse. It resets to Move, aims along the owner's facing, places
            /// the bite 5 ahead of the owner and sets time to 10 for ten frames of lunge.
            /// </summary>
            public void Init()
            {
                state = STATE.Move;
                _direction = parent.Direction;
                _v = Poler(_direction, 5);
                time = 10;
                target = null;
                _position = parent.Position + Poler(parent.Direction, 5);

                _flag = true;
                _hitflag = true;
                returnPoint = 0;
                _hitflag = true;
                c.Initialize();
            }

            /// <summary>
            /// After the state step, the bite is cancelled whenever the owner is hit-stopped,
            /// falling or out of operation. The owner's hit detection, which Catch turns off, is
            /// restored at the same time.
            /// </summary>
            public override void Update()
            {
                switch (state)
                {
                    case STATE.Move :

                        Move();

                        break ;
                    case STATE.Catch :
						Catch();
                        break ;
                    case STATE.Bomb :
                        Bomb();
                        break ;
                    case STATE.Return :
                        Return();
                        break ;

                }

                if (parent.IsHitStop || parent.IsFall || parent.IsOutSideOperation)
                {
                    _flag = false;
                    parent.HitFlag = true;
                }
            }

            /// <summary>
            /// Trace from time 10: frames 1 to 10 leave time at 9..0 and move both bite and owner.
            /// At frame 11 (time -1) hitting stops. At frame 41 (time -31) a missed bite is
            /// removed.
            /// </summary>
            void Move()
            {
                
                time--;
                if(time < 0)
                {
                    _hitflag = false;

                    if(time < -30)
                    {
                        _flag = false;
                    }
                    return ;
                }
                

               	_position += _v;
				parent.Position += _v;
            }

            /// <summary>
            /// Entered with time 30. Each frame keeps bite and owner unhittable. Time reaches 20 on
            /// the tenth frame, which spawns blood at the target. On the frame after time hits -1,
            /// the state turns to Bomb.
            /// </summary>
            void Catch()
            {
                if(time < 0)
                {
                    state = STATE.Bomb;
                }
				else
                {
             		time--;
                }

                _hitflag = false;
                parent.HitFlag = false;

                if (time == 20)
                {
                    Blood b = new Blood(target.Position);
                    MainForm.AddReserved(b);
                }
            }

            /// <summary>
            /// Runs for one frame only. It restores hit detection on both target and owner, puts a
            /// virus effect created with 300 on the target, and starts the Return pull at length 8.
            /// </summary>
            void Bomb()
            {
                target.HitFlag = true;
                EffectYoshikaVirus view = new EffectYoshikaVirus(300);
                target.SetEffect(view);
                MainForm.SetOfSound("yoshikabite");
                parent.HitFlag = true;

                returnPoint = 8;
                state = STATE.Return;
            }

            /// <summary>
            /// Only the owner is moved, opposite the bite direction. Once returnPoint reaches 0,
            /// the -5 is applied and the bite ends.
            /// </summary>
            void Return()
            {
                _v = Poler(_direction + 180, returnPoint--);
                parent.Position += _v;

                if(returnPoint <= 0)
                {
                    // HP may be null, so it is guarded; the -5 image is shown either way.
                    if (parent.HP != null)
                        parent.HP.SetDamage(-5f);

                    GameSystem.AddDamageImage(-5, parent.Position);

                    _flag=false;
                }
            }

            /// <summary>
            /// Only during Move does a touch on a non-owner, non-invulnerable Charctor that is not
            /// a TenkoKamameishi grab it. Later touches are ignored. Boxes and Onbashira undo one
            /// velocity step on both bite and owner, cancelling that frame's advance.
            /// </summary>
            public override void ColledAction(BaseCharactor b)
            {
                if (b is Charctor && !b.Equals(parent) && !(b as Charctor).IsUnvFlag && !(b is TenkoKamameishi))
                {
                    Charctor c = b as Charctor;
                    
					switch (state)
                    {
                        case STATE.Move :

                            state = STATE.Catch;
                            EffectDamage ed = new EffectDamage(1,45,false,0);
                            c.SetEffect(ed);
                            target = c;
                            time = 30;
                            // The bite is hidden while it holds its target.
                            _drawFlag = false;
                            break ;
                        default :
                            break ;
                    }
                }
                else if(b is Box)
                {
					_position -= _v;
					parent.Position -= _v;
                }
                else if(b is UnisonKanakoSuwako.Onbashira)
                {
					_position -= _v;
					parent.Position -= _v;
                }
            }

            enum STATE
            {
                Move,
                Catch,
                Bomb,
                Return
            }
        }

        /// <summary>
        /// Set while a step is running; Update calls Move only while it is true.
        /// </summary>
        public bool isStep;
		
		/// <summary>
		/// Frames left in the current step; Update only calls Think when this is not positive.
		/// </summary>
		int stepTime;
        /// <summary>
        /// Vertical offsets 9 down to -9 are applied over 19 frames and sum to zero, so the hop
        /// lands at its starting height.
        /// </summary>
        int jump = 9;
        /// <summary>
        /// Set by HitStop and cleared by Damaged once damage is used up; while set, thinking and
        /// stepping are skipped.
        /// </summary>
        bool isDamaging;
        /// <summary>
        /// While set, Update runs only the rebirth animation.
        /// </summary>
        bool reborn;

        YoshikaBite skill;

		/// <summary>
		/// Sets the stats, creates 1000 HP with a life bar, creates the single bite object reused
		/// for every skill use, and starts the rebirth.
		/// </summary>
		public EnemyYoshika(string charaName, Vector2 firstPosition, MapChip[,] mc) : base(charaName, firstPosition, mc)
		{
			power = 13;
			defenceCoefficient = 0.5f;
			weight = 40;
			chargeSpeed = 1.3f;
			recoverSpeed = 0.2f;
			_speed = 2;
			pStamina = 10;
			animationFrame = 2;
			fromTitle = FROMTITLE.神霊廟;

			EffectHPSystem ehp = new EffectHPSystem(1000);
			
			SetHp(ehp);
			GameSystem.AddLifebar(new LifeBarWindow(ehp,this));

			skill = new YoshikaBite(this);

			RebornYoshika();
		}

		/// <summary>
		/// Rebirth starts at scale 0.1 with hit detection off.
		/// </summary>
		public void RebornYoshika()
		{
			MainForm.SetOfSound("yoshika");
			reborn = true;
			_hitflag = false;

			_scale = 0.1f;
		}

        /// <summary>
        /// Scale grows by 0.1 per frame until it reaches 1, then the hop runs. Hit detection and
        /// the normal state return once jump passes -9.
        /// </summary>
        void Reborn()
        {
            isAir = true;
            if (_scale < 1)
            {
                _scale += 0.1f;
            }
            else
            {
                Position += new Vector2(0, -(jump--));

                if (jump < -9)
                {
                    _hitflag = true;
                    reborn = false;
                    isAir = false;
                }
            }
        }

        /// <summary>
        /// On the first frame, if the bite is not already active, it is reset and reserved.
        /// stopTime is parked at 999 so Think stays idle. Control stays locked until the bite
        /// clears its flag; then the state returns to Stay with a 20-frame pause.
        /// </summary>
        protected override void Skill()
		{
			canControll = false;
			if(actionTime == 0 && !skill.Flag)
			{
				MainForm.SetOfSound("flanmove");
				skill.Init();
				MainForm.AddReserved(skill);
				StaminaRegulate(0);
				stopTime = 999;
			}

			actionTime++;
			if(!skill.Flag)
			{
				canControll = true;
				state = STATE.Stay;
				actionTime = 0;
				stopTime = 20;
			}
		}
		/// <summary>
		/// stopTime is waited out first. min starts at 10000, so targets farther away than that are
		/// never chosen, and Yoshika targets are skipped.
		/// </summary>
		void Think()
		{
			if(stopTime > 0)
			{
				stopTime--;
				return ;
			}
			float value;
			float min = 10000;
			Charctor parent = null;
            foreach (Player p in MainForm.playerList.Where((Player pl) => pl.IsJoin))
            {
                if (!p.Target.IsDead() && !(p.Target is Yoshika))
                {
                    value = MyMath.Abs(MyMath.Hypotenuse(Position, p.Target.Position));
                    if (min > value)
                    {
                        min = value;
                        parent = p.Target;
                    }
                }
            }


			if(parent != null)
			{
				int theta = (int)MyMath.PolarTheta(Position,parent.Position);
				// PolarTheta can be negative, so the angle is shifted into 0-360 before the facing
				// search.
				if(theta < 0)theta += 360;
                // Eight-way facing: the first i with theta <= 45*i picks 45*(i-1). For example,
                // theta 100 fails for i=1 and i=2 and passes at i=3, giving 90.
                for (int i = 1; i < 9; i++)
                {
                    if ((theta > 45 * i) == false)
                    {
                        SetDirection((DIRECTION)(45 * (i - 1)));
                        break;
                    }
                }

                if (min < 50)
                {
                    state = STATE.Skill;
                    // The bite aims at the exact angle rather than the snapped eight-way facing.
                    Direction = (short)theta;
                }
                else
                {
					isStep = true;
					stepTime = 20;
					MainForm.SetOfSound("step");
					Speed = 2;
				}
			}
			else
			{
				// With no target, a 20-frame step at speed 0 keeps the step timing while standing
				// still.
				isStep = true;
				stepTime = 20;
				MainForm.SetOfSound("step");
				
				Speed = 0;
			}
		}
		/// <summary>
		/// While reborn, nothing else runs, not even effects. Out of operation and not falling, the
		/// frame stops after effects are updated.
		/// </summary>
		public override void Update()
		{
			if(reborn)
			{
				Reborn () ;
				return ;
			}

            effects.ForEach((Effect e) => e.Update());
            effects.RemoveAll((Effect e) => e.IsDelete());

			if(IsOutSideOperation && !IsFall)return ;
			switch(state)
			{
				case STATE.HitStop :
					HitStop();
					break ;
				case STATE.Damaged :
					Damaged();
					break ;
				case STATE.Fall :
					Fall();
					break ;
				case STATE.Dead :
					Dead();
					break ;
				case STATE.Skill :
					Skill();
					break ;
				case STATE.Attack :
					break ;
				case STATE.DashMove :
					break ;
			}

			// Think runs only when no step is active, and a step it starts moves on the same
			// frame.
			if(!isDamaging)
			{
				if(!(stepTime > 0))
				{		
					Think();
				}
				if(isStep && !IsFall)
				{
					Move();
				}
			}
			CountFrameUpdate();
			// Sprite column comes from animationFrame (1 while stepping); row comes from the
			// facing index.
			_rect = new Rectangle(animationFrame * Width,animationPattern * Height,Width,Height);
           
			c.CheckOfFloat();
		}
		/// <summary>
		/// A hit cancels any step and pauses thinking until Damaged finishes.
		/// </summary>
		protected override void HitStop()
		{
			base.HitStop ();
			isStep = false;
			isDamaging = true;
		}
		/// <summary>
		/// Once damage is used up, thinking resumes after a 15-frame pause, with stepTime and
		/// invulnerability cleared.
		/// </summary>
		protected override void Damaged()
		{
			base.Damaged ();

			if(damage <= 0)
			{
				isDamaging = false;
				stepTime = 0;
				stopTime = 15;

                unvFlag = false;
			}
		}
		/// <summary>
		/// When stepTime runs out, the step ends with a 20-frame pause before the next Think.
		/// </summary>
		protected override void Move()
		{
			V = Poler(Direction,Speed);
			Position += V;
			stepTime--;
			if(!(stepTime > 0))
			{
				isStep  = false;
				stopTime = 20;
			}
		}
		/// <summary>
		/// The animation frame only reflects whether a step is running.
		/// </summary>
		protected override void CountFrameUpdate()
		{
			animationFrame = isStep ? 1 : 0;
		}

		/// <summary>
		/// Facing is stored in degrees; dividing by 45 gives the sprite row 0-7.
		/// </summary>
		void SetDirection(DIRECTION dir)
		{
			_direction = (short)dir;
			animationPattern = _direction / 45;
		}
		public override void DirectDeath ()
		{
			base.DirectDeath ();
            // Next(100) values 0-39 give a Grave, which later spawns a new EnemyYoshika; the other
            // 60 give the item.
            if (randomCore.Next(100) < 40)
            {
                Grave g = new Grave(Position, map);
                MainForm.AddReserved(g);
            }
            else
            {
				ItemSpellCard item = new ItemSpellCard ("meny", 32, 32, Position, false);
                MainForm.AddReserved(item);
            }
		}

		/// <summary>
		/// Only Boxes matter: a stationary box, or one whose Parent is this enemy, undoes one
		/// velocity step.
		/// </summary>
		public override void ColledAction (BaseCharactor b)
		{			
			if(b is Box)
			{
				Box box = b as Box ;
				
                if (!box.IsMove() || box.Parent.Equals(this))
                {
	                _position -= _v;
				}
			}
		}
	}
}
