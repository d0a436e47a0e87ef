/*
 * Defines a melee character with a timed powered-up mode. SetOfNamusan starts the mode: it swaps
 * in an alternate texture, raises speed, charge and recovery, lowers the defence coefficient and
 * starts a countdown. Update runs that countdown and, while the mode lasts, a teleport that lets
 * the character jump behind the owner of a nearby attack. When the countdown ends, Update swaps
 * the texture back and restores the constructor's stats. Attack, Skill and ChargeSkill are
 * frame-stepped actions that spend stamina on their first frame and return control once their
 * timer or spawned object ends.
 */
using System;
using Microsoft.DirectX;
using System.Linq;
using Microsoft.DirectX.Direct3D;
using System.Drawing;
namespace AltaZa
{
    class Hijiri : Charctor
    {
        /// <summary>
        /// Holds the alternate texture; swap exchanges it with the one in use, so it alternates
        /// between the normal and the powered-up look.
        /// </summary>
        MyTexture hijiri;
        bool isNamusan;
        /// <summary>
        /// Frames left in the powered-up mode, decremented once per Update.
        /// </summary>
        int namusanTime;
        MyTexture namusan;
        /// <summary>
        /// Remaining Draw calls during which the overhead word sprite is shown; set to 20 by a
        /// powered-up attack.
        /// </summary>
        int namusanWordTime;
        Vector2 namuPos;
        HijiriSkillCharge h;
        /// <summary>
        /// Created once in the constructor and re-armed with Init on every Skill use, so its IsDead
        /// state also marks when the dash is over.
        /// </summary>
        HijiriSkill airDash;

        public bool IsNamusan
        {
            get { return isNamusan; }
        }
        public Hijiri(string charaName, Vector2 firstPosition, MapChip[,] mc)
            : base(charaName, firstPosition, mc)
        {
            power = 12; //攻撃力
            defenceCoefficient = 1.1f; //防御力
            weight = 50; //重さ
            chargeSpeed = 0.8f; //チャージスピード
            recoverSpeed = .25f; //スタミナ回復率
            _speed = 2.8f; //移動速度
            pStamina = 11;
            fromTitle = FROMTITLE.星蓮船;

            hijiri = new MyTexture();
            hijiri.name = "namusan";
            MainForm.SearchOfTexture(ref hijiri, "chara");

            namusan = new MyTexture();
            namusan.name = "meny";
            MainForm.SearchOfTexture(ref namusan, "object");

            namusanWordTime = 0;

            airDash = new HijiriSkill(this);
            DefParameter = new DefaultParameter();
            DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
        }
        /// <summary>
        /// Runs only while the character can act and is not in hit-stop, falling or dead, and only
        /// on a press of the controller's D button. Every Attack within 50 units leaves an
        /// afterimage at the current position. If that attack is type 1 and belongs to another
        /// character, Hijiri moves to 30 units behind its owner (owner direction + 180) and faces
        /// the same way. For example, an owner facing 135 gives animation pattern 135 / 45 = 3.
        /// </summary>
        void Teleportation()
        {
            if (canControll && !IsHitStop && !IsFall && !IsDead())
            {
                if (parent.Controller.IsPress(parent.Controller.D))
                {
                    foreach (Attack att in from act in MainForm.actors where act is Attack select act)
                        if (MyMath.Hypotenuse(att.Position, this.Position) <= 50)
                        {
                            Zanzo z = new Zanzo(this.Position, this._rect);
                            MainForm.AddReserved(z);

                            if (att.Type == 1 && !att.Parent.Equals(this))
                            {
                                Charctor o = att.Parent;
                                this.Position = o.Position + Poler(o.Direction + 180, 30);
                                this.Direction = o.Direction;
                                this.animationPattern = (Direction / 45);
                            }
                        }
                }
            }
        }
        public override void Update()
        {
            base.Update();
            if (isNamusan)
            {
                Teleportation();

                // When the countdown reaches zero, the stats are reset to the same values the
                // constructor set. swap runs a second time so the normal texture returns.
                namusanTime--;
                if (namusanTime <= 0)
                {
                    isNamusan = false;
                    swap();
                    defenceCoefficient = 1.1f;
                    chargeSpeed = 0.8f;
                    recoverSpeed = .25f;
                    _speed = 2.8f;
                }

            }
            if (!airDash.IsDead())
            {
                // Copies the dash direction into the 0–360 range and maps it to one of eight
                // 45-degree facing patterns. For example, 200 is above 158 but not above 203, so
                // it gives pattern 4 (left).
                short dir = airDash.Direction;

                if (dir < 0)
                    dir += 360;
                else if (dir > 360)
                    dir -= 360;
                if (dir > 338 || dir < 22)//右
                    animationPattern = 0;
                else if (dir > 293)//右上
                    animationPattern = 7;
                else if (dir > 248)//上
                    animationPattern = 6;
                else if (dir > 203)//左上
                    animationPattern = 5;
                else if (dir > 158)//左
                    animationPattern = 4;
                else if (dir > 113)//左下
                    animationPattern = 3;
                else if (dir > 68)//下
                    animationPattern = 2;
                else if (dir > 23)//右下
                    animationPattern = 1;
            }
        }


        //攻撃
        protected override void Attack()
        {
            // The stamina check applies only while control is still free. Once the action has
            // begun, canControll is false, so later frames skip the check and the attack runs to
            // completion.
            if (stamina < pStamina && canControll)
                return;

            canControll = false;

            float mp = -pStamina;
            float a = power;
            float size = 1;
            int speed = 10;

            if (actionTime == 0)
            {
                // The heavy version needs more than twice the base cost in stamina and a full
                // charge. It doubles power, cost, size and speed. With pStamina 11, the player
                // needs more than 22 stamina, and the attack deducts 22.
                if (stamina > pStamina * 2 && charge >= 100)
                {
                    a *= 2;
                    mp *= 2;
                    size *= 2;
                    speed *= 2;
                    stopTime = 10;
                    MainForm.SetOfSound("attackHeavy");
                }
                else
                {
                    stopTime = 5;
                    MainForm.SetOfSound("attackLight");
                }

                StaminaRegulate(mp);
                Attack att;
                // In the powered-up mode, the normal hit is replaced by a dedicated attack with 3
                // extra power, and the word sprite is shown for 20 draws.
                if (isNamusan)
                {
                    att = new HijiriNamusanAttack(this, a + 3, size, speed);
                    namusanWordTime = 20;
                }
                else
                {
                    att = new Attack("attack", 1, 1, 16, 16, false, 10, this, 5, 8, size);
                    att.SetBulletData(a, true, false, speed, true);
                }
                charge = 0;
                attackList.Add(att);
            }

            // The attack ends on the first frame where actionTime exceeds stopTime. A light attack
            // (stopTime 5) therefore locks control for about six updates, and a heavy one
            // (stopTime 10) for about eleven.
            if (actionTime > stopTime)
            {
                actionTime = 0;
                canControll = true;
                state = STATE.Stay;
                stopTime = 0;
            }
            else
                actionTime++;
        }
        //スキル1
        protected override void Skill()
        {

            if (stamina < 10 && canControll)
                return;

            canControll = false;

            // The dash object, stamina cost and sound are all set up only on frame 0. Afterwards
            // the action just waits for airDash to die before giving control back.
            if (actionTime == 0)
            {
                MainForm.SetOfSound("flanmove");
                airDash.Init(this);
                SetAttack(airDash);
                StaminaRegulate(-10);
                stopTime = 0;
            }


            actionTime++;

            if (airDash.IsDead())
            {
                canControll = true;
                state = STATE.Stay;
                actionTime = 0;
                stopTime = 0;
            }
        }
        //スキル2
        protected override void ChargeSkill()
        {
            // base.ChargeSkill runs on every frame of this action, before the stamina check.
            base.ChargeSkill();

            if (stamina < 50 && canControll)
                return;

            if (actionTime == 0)
            {
                MainForm.SetOfSound("kanakoCharge");
                // The spawned object stands in for the character. Drawing is turned off until the
                // object dies, and then drawing and hit detection are switched back on.
                h = new HijiriSkillCharge("byakuren", 11, 1, 64, 64, false, 0f, this, 300, 0f, 1);
                SetAttack(h);
                StaminaRegulate(-50);
                stopTime = 900;
                _drawFlag = false;
                canControll = false;
            }

            actionTime++;

            if (h.IsDead())
            {
                canControll = true;
                state = STATE.Stay;
                _hitflag = true;
                _drawFlag = true;
                actionTime = 0;
                stopTime = 0;
            }

        }
        /// <summary>
        /// Stores the current texture in the hijiri slot and puts the previously held one into t.
        /// Calling it once on entering and once on leaving the powered-up mode alternates the two
        /// looks.
        /// </summary>
        void swap()
        {
            Texture temp = hijiri.texture;
            hijiri.texture = this.Texture;
            this.t.texture = temp;
        }
        /// <summary>
        /// time is counted in Update calls. Stats change here without saving the old values; Update
        /// restores fixed constants when the time runs out.
        /// </summary>
        public void SetOfNamusan(int time)
        {
            namusanTime = time;
            isNamusan = true;
            swap();
            _speed = 4f;
            defenceCoefficient = 0.95f;
            chargeSpeed = 1.2f;
            recoverSpeed = .35f;
        }

        public override void Draw()
        {

            base.Draw();
            if (namusanWordTime > 0)
            {
                // Cuts a 48x32 region from the object texture, centred on its middle and drawn 23
                // pixels above the character. Because the counter falls inside Draw, the duration
                // is counted in draw calls.
                MainForm._sprite.Draw2D(namusan.texture, new Rectangle(128, 416, 48, 32), new SizeF(48, 32), new PointF(24, 16), 0,
                    new PointF(_position.X, _position.Y - 23), Color.White);
                namusanWordTime--;
            }
        }
        /// <summary>
        /// An afterimage that uses the powered-up texture with the caster's frame rectangle. It
        /// never collides, and it fades by lowering alpha 5 per Update until alpha drops below
        /// zero, which clears its alive flag.
        /// </summary>
        class Zanzo : BaseCharactor
        {
            public Zanzo(Vector2 pos, Rectangle rect)
            {
                t = new MyTexture();
                t.name = "namusan";
                MainForm.SearchOfTexture(ref t, "chara");
                _flag = true;
                _drawFlag = true;
                _hitflag = false;
                Position = pos;
                _rect = rect;
                c.Initialize();
                imageWitdh = 24;
                imageHeight = 32;
            }
            public override void Update()
            {
                frameCount++;
                c.Alpha -= 5;
                if (c.Alpha < 0)
                    _flag = false;

            }
        }
    }
}
