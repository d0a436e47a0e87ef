/*
 * Implements a character whose charge skill summons a straw doll bound to one opponent, together
 * with the doll and its break-apart pieces. Parsee remembers the last character that damaged it,
 * resolving summoned helpers back to their owner, and the charge skill aims the doll at that
 * character or else at a random valid foe. The doll fades in ahead of the caster, forwards every
 * effect it receives to its target, and once its HP drops below zero splits into a head piece and
 * a timed body piece and fires a projectile. Parsee's Update slowly restores doll HP between uses.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Microsoft.DirectX;

namespace AltaZa
{
    class Parsee : Charctor
    {
        /// <summary>
        /// Last character that hurt Parsee, set in SetDamaged and cleared in Update once it is
        /// dead; the charge skill prefers it as the doll's target.
        /// </summary>
        private Charctor skillTarget;
        /// <summary>
        /// One doll per Parsee, created in the constructor and re-initialised on each charge cast.
        /// </summary>
        private StrawDoll strawDoll;

        public Parsee(string charaName,Vector2 firstPosition,MapChip[,] mc) :base(charaName,firstPosition,mc)
        {
            this.power = 10;
            this.defenceCoefficient = 1F;
            this.weight = 40;
            this.chargeSpeed = 1F;
            this.recoverSpeed = 0.2f;
            this._speed = 3;
            this.pStamina = 10;

            this.strawDoll = new StrawDoll(this.map,this);
            this.fromTitle = FROMTITLE.地霊殿;
            this.DefParameter = new DefaultParameter();
            this.DefParameter.SetPatameter(this.power,this.defenceCoefficient,this.weight,this.chargeSpeed,this.recoverSpeed,this._speed,this.pStamina);
        }

        protected override void Skill()
        {
            if (this.stamina < 6 && this.canControll) return;
            canControll = false;
            // With stopTime 21, shots fire at actionTime 0, 4, 8, 12, 16 and 20, six shots costing
            // 6 stamina each, and control returns at 22.
            if (this.actionTime == 0 || this.actionTime % 4 == 0)
            {
                MainForm.SetOfSound("shot1");
                // The shot direction is the facing plus a random offset from
                // randomCore.Next(-5,5), spreading the burst.
                Attack a = new ParseeSkill(this,(short)(this._direction + randomCore.Next(-5,5)));
                a.SetBulletData(3F,false,false,7,false);
                this.SetAttack(a);
                this.StaminaRegulate(-6);
                this.stopTime = 21;

            }
            this.actionTime++;
            if (this.actionTime > this.stopTime)
            {
                this.canControll = true;
                this.state = STATE.Stay;
                this.actionTime = 0;
                this.stopTime = 0;
            }
        }

        public override void Update()
        {
            base.Update();
            // While the doll reports dead but its flag is still set, one HP comes back every 20
            // frames until MAX_HP; 100 HP from zero needs 2000 frames.
            if (this.strawDoll.Flag && this.strawDoll.IsDead())
            {
                if (this.strawDoll.HP < this.strawDoll.MAX_HP && this.frameCount % 20 == 0)
                {
                    this.strawDoll.HP += 1;
                }
            }
            if (this.skillTarget != null && this.skillTarget.IsDead())
            {
                this.skillTarget = null;
            }
        }

        protected override void ChargeSkill()
        {
            if (this.stamina < 25 && this.canControll) return;
            canControll = false;
            // The doll is only re-summoned when it is not active, and only on the first frame of
            // the action.
            if (this.actionTime == 0 && this.strawDoll.IsDead() && this.strawDoll.Flag)
            {
                MainForm.SetOfSound("sukima");
                if (this.skillTarget == null)
                {
                    List<Charctor> target = new List<Charctor>();
                    // A candidate is a joined player's current character that is alive, is not
                    // Parsee and is not in Parsee's friend list.
                    foreach (Player player in MainForm.playerList)
                    {
                        if (player.IsJoin && !player.Target.IsDead() && !player.Target.Equals(this) && !this.friends.Contains(player.Target))
                        {
                            target.Add(player.Target);
                        }
                    }
                    // The doll starts 100 units ahead along the facing; Init then pulls it back if
                    // that spot is off the map.
                    Vector2 pos = _position + Poler(_direction,100);
                    // The doll is summoned only when at least one foe qualifies.
                    if (target.Count > 0)
                    {
                        this.strawDoll.Init(target[randomCore.Next(target.Count)],pos,this);
                        MainForm.AddReserved(this.strawDoll);
                    }
                }
                else
                {
                    Vector2 pos = _position + Poler(_direction,100);
                    this.strawDoll.Init(this.skillTarget,pos,this);
                    MainForm.AddReserved(this.strawDoll);
                }
                // Stamina and the 40-frame lock apply even when no candidate was found and nothing
                // was summoned.
                this.StaminaRegulate(-25);
                this.stopTime = 40;

            }
            this.actionTime++;
            if (this.actionTime > this.stopTime)
            {
                this.canControll = true;
                this.state = STATE.Stay;
                this.actionTime = 0;
                this.stopTime = 0;
            }
        }

        public override void SetDamaged(EffectDamage e)
        {
            base.SetDamaged(e);
            // Fairy hits are ignored, so they never become the doll's target.
            if (this.hitParent is Charctor && !(this.hitParent is Fairy))
            {
                // Seed and Sizuha are summoned objects, so the remembered target is the character
                // in their own HitParent rather than the object.
                if (this.hitParent is Seed || this.hitParent is Sizuha)
                {
                    skillTarget = ((this.hitParent as Charctor).HitParent as Charctor);
                }
                else if (this.hitParent is AliceDoll)
                {
                    skillTarget = (this.hitParent as AliceDoll).Alice;
                }
                else
                {
                    skillTarget = this.hitParent as Charctor;
                }
            }
        }
    }

    class StrawDoll : Charctor
    {
        /// <summary>
        /// Top 17 rows of the doll sprite, launched when the doll breaks; it flies out, turns back
        /// and falls, then stays where it stops.
        /// </summary>
        private class DollNeck : BaseCharactor
        {
            private enum STATE
            {
                Fly,
                Fall,
                Stay,
            }
            private STATE state;
            private float vertex;
            private float maxVertex;

            public DollNeck(MyTexture mt,Rectangle rect,StrawDoll parent,float ver)
            {
                this.t = mt;
                this.imageWitdh = 32;
                this.imageHeight = 17;
                this._rect = new Rectangle(rect.X,rect.Y,this.imageWitdh,this.imageHeight);
                this._position = parent.Position + Poler(0,17);
                this.state = STATE.Fly;
                this._direction = 0;
                this.c.Initialize();
                this._flag = true;
                this._drawFlag = true;
                this._hitflag = false;
                // The launch speed is the damage that broke the doll, so harder final hits throw
                // the head farther.
                this.maxVertex = ver;
                this.vertex = this.maxVertex;
            }

            public override void Update()
            {
                switch (this.state)
                {
                    case STATE.Fly :
                        this.Fly();
                        break;
                    case STATE.Fall :
                        this.Fall();
                        break;
                    case STATE.Stay :
                        this.Stay();
                        break;
                }
                this.theta = MyMath.Rad(this._direction);
            }

            private void Fly()
            {
                // Moves by the current speed, then lowers it by one; with ver 10 it moves 10, 9,
                // down to 0, then the speed becomes -1 and the piece switches to Fall.
                this._position += Poler(this._direction, this.vertex--);
                if (this.vertex < 0)
                {
                    this.state = STATE.Fall;
                    // Turning 180 degrees sends the piece back the way it came during Fall.
                    this._direction += 180;
                }
            }

            private void Fall()
            {
                this._position += Poler(_direction, this.vertex);
                // Speed grows by 0.5 per frame; from -1 with ver 10 it passes 5 after 13 Fall
                // frames and the piece stops.
                this.vertex+=0.5F;
                if (this.vertex > this.maxVertex / 2)
                {
                    this.state = STATE.Stay;
                }
            }

            private void Stay()
            {

            }
        }

        /// <summary>
        /// Bottom 15 rows of the doll sprite, left where the doll broke; after 180 frames its flag
        /// is cleared.
        /// </summary>
        private class DollBody : BaseCharactor
        {
            int time;
            public DollBody(MyTexture mt,Rectangle rect,StrawDoll parent)
            {
                this.t = mt;
                this.imageWitdh = 32;
                this.imageHeight = 15;
                // Offsetting Y by 17 takes the rows below the 17-row head, so head and body
                // together cover the 32-pixel cell.
                this._rect = new Rectangle(rect.X,rect.Y + 17,this.imageWitdh,this.imageHeight);
                this._position = parent.Position + Poler(180,7);
                this.time = 180;
                this.c.Initialize();
                this._scale = 1;
                this._flag = true;
                this._drawFlag = true;
                this._hitflag = false;
            }

            public override void Update()
            {
                this.time--;
                if (this.time < 0)
                {
                    this._flag = false;
                }
            }
        }

        /// <summary>
        /// Full doll HP; MAX_HP exposes it so Parsee's Update can cap regeneration.
        /// </summary>
        private const float MAXHP = 100;
        private Charctor parentChar;
        private Charctor target;
        private float hp;
        /// <summary>
        /// Size of the most recent damage, kept so Damaged can give the head piece its launch
        /// speed.
        /// </summary>
        private float lastDamage;
        public float HP { get { return this.hp; } set { this.hp = value; } }
        public float MAX_HP { get { return StrawDoll.MAXHP; } }

        public StrawDoll(MapChip[,] mc,Charctor _parent) : base("",Vector2.Empty,mc)
        {
            this.t.name = "wara";
            MainForm.SearchOfTexture(ref this.t,"object");
            this.imageWitdh = 32;
            this.imageHeight = 32;
            this._rect = new Rectangle(0,0,this.imageWitdh,this.imageHeight);
            this.hp = MAXHP;
            this.parentChar = _parent;
            // Starting in Dead leaves the doll idle until Init puts it in Move.
            this.state = STATE.Dead;

        }

        /// <summary>
        /// Picks the doll's face from the target's CharaName as a grid cell in the object texture,
        /// scaled by 32 pixels per cell; for "marisa", cell (0,1) gives rect X 0 and Y 32.
        /// </summary>
        private void SetOfFace()
        {
            Point ConvertPoint;
            switch (this.target.CharaName)
            {
                case "reimu":     ConvertPoint = new Point(0,0); break;
                case "marisa":    ConvertPoint = new Point(0,1); break;
                case "chirno":    ConvertPoint = new Point(0,3); break;
                case "meirin":    ConvertPoint = new Point(4,5); break;
                case "sakuya":    ConvertPoint = new Point(0,4); break;
                case "remilia":   ConvertPoint = new Point(3,6); break;
                case "flan":      ConvertPoint = new Point(0,5); break;
                case "lety":      ConvertPoint = new Point(1,6); break;
                case "alice":     ConvertPoint = new Point(4,3); break;
                case "youmu":     ConvertPoint = new Point(0,2); break;
                case "yuyuko":    ConvertPoint = new Point(3,7); break;
                case "ran":       ConvertPoint = new Point(2,7); break;
                case "yukari":    ConvertPoint = new Point(0,6); break;
                case "udonge":    ConvertPoint = new Point(0,7); break;
                case "eirin":     ConvertPoint = new Point(1,0); break;
                case "moko":      ConvertPoint = new Point(2,6); break;
                case "suika":     ConvertPoint = new Point(2,2); break;
                case "aya":       ConvertPoint = new Point(1,1); break;
                case "tewi":      ConvertPoint = new Point(2,1); break;
                case "yuka":      ConvertPoint = new Point(2,4); break;
                case "eiki":      ConvertPoint = new Point(3,0); break;
                case "minoriko":  ConvertPoint = new Point(3,5); break;
                case "nitori":    ConvertPoint = new Point(3,2); break;
                case "sanae":     ConvertPoint = new Point(2,0); break;
                case "kanako":    ConvertPoint = new Point(1,2); break;
                case "suwako":    ConvertPoint = new Point(2,5); break;
                case "iku":       ConvertPoint = new Point(1,3); break;
                case "tenko":     ConvertPoint = new Point(1,7); break;
                case "parsee":    ConvertPoint = new Point(4,1); break;
                case "yugi":      ConvertPoint = new Point(1,5); break;
                case "orin":      ConvertPoint = new Point(3,3); break;
                case "utsuho":    ConvertPoint = new Point(1,4); break;
                case "koishi":    ConvertPoint = new Point(2,3); break;
                case "murasa":    ConvertPoint = new Point(3,1); break;
                case "hijiri":    ConvertPoint = new Point(3,4); break;
                case "nue":       ConvertPoint = new Point(4,0); break;
                case "kyoko":     ConvertPoint = new Point(4,4); break;
                case "yoshika":   ConvertPoint = new Point(4,2); break;
                // For a name not in the list the doll goes straight to Dead, so no doll appears
                // for that target.
                default: 
                    this.state = STATE.Dead;
                    ConvertPoint = Point.Empty; 
                    break;
            }
            this._rect.X = 32 * ConvertPoint.X;
            this._rect.Y = 32 * ConvertPoint.Y;
        }

        public override void Update()
        {
            // Dead and Stay are not handled here, so a Stay doll only processes incoming effects.
            switch (this.state)
            {
                case STATE.Fall :
                    this.Fall();
                    break;
                case STATE.Damaged :
                    this.Damaged();
                    break;
                case STATE.Move :
                    this.Move();
                    break;
            }
            // Every damage effect lowers the doll's HP, and every effect of any kind is passed to
            // the target unless the target's IsUnvFlag is set.
            if (this.effects.Count > 0)
            {
                foreach (Effect e in this.effects)
                {
                    if (e is EffectDamage)
                    {
                        this.hp -= ((e as EffectDamage).Damage);
                        this.lastDamage = (e as EffectDamage).Damage;
                    }
                    if (!this.target.IsUnvFlag)this.target.SetEffect(e);
                }
                this.effects.Clear();
            }
            // The check is strictly below zero, so HP of exactly 0 does not break the doll;
            // Damaged then runs on the next Update.
            if (this.hp < 0)
            {
                this.state = STATE.Damaged;
                this._hitflag = false;
            }
            this.c.CheckOfFloat();
        }

        /// <summary>
        /// Runs once: spawns the two sprite pieces from the current face rectangle, takes the doll
        /// out of play with HP set to 0, and fires a DarkSpilits projectile from the doll's
        /// position involving the target and the caster.
        /// </summary>
        protected override void Damaged()
        {
            DollNeck a = new DollNeck(this.t,this._rect,this,this.lastDamage);
            DollBody b = new DollBody(this.t,this._rect,this);
            MainForm.AddReserved(a);
            MainForm.AddReserved(b);
            this.state = STATE.Dead;
            this._flag = false;
            this.hp = 0;
            DarkSpilits aa = new DarkSpilits(this.target,parentChar,this._position);
            aa.SetBulletData(40F,false,false,30,true);
            MainForm.AddReserved(aa);
            MainForm.SetOfSound("sukima");
        }

        protected override void Move()
        {
            // Fades in by 5 alpha per frame; from 0 it reaches 255 after 51 frames, and only then
            // can it be hit.
            if (this.c.Alpha < 255)
            {
                this.c.Alpha += 5;
            }
            else
            {
                this.state = STATE.Stay;
                this._hitflag = true;
            }
        }

        public override void ColledAction(BaseCharactor b)
        {
            // Touching the caster sets the doll to Dead without breaking it, so no pieces or
            // projectile are spawned.
            if (b.Equals(this.parentChar))
            {
                this.state = STATE.Dead;
            }
        }

        /// <summary>
        /// Re-arms the doll for a new target. HP is not reset here, so the doll keeps whatever HP
        /// it had regained.
        /// </summary>
        public void Init(Charctor _target,Vector2 pos,Charctor _parent)
        {
            this.parentChar = _parent;
            this._position = pos;
            this.target = _target;
            this.state = STATE.Move;
            this._hitflag = false;
            this.c.Alpha = 0;
            // Steps back 20 units against the caster's facing until the position falls on a map
            // cell whose Flag is set.
            while (true)
            {
                Point tate_yoko = MapChip.PositionConvert(this);
                if (tate_yoko.X != -1 && this.map[tate_yoko.X,tate_yoko.Y].Flag)
                {
                    break;
                }
                else
                {
                    this._position -= Poler(_parent.Direction,20);
                }
            }
            // Runs after the target is set, since the face is chosen from the target's name.
            this.SetOfFace();
        }
    }
}
