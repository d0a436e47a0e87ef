/*
 * Defines a character whose main skill is a slide that can chain into a re-slide or a drill. A
 * single IkuDrill instance is created in the constructor, put to death at once and re-armed with
 * Init whenever it is needed; its IsDead state tells Skill whether the drill is still running. The
 * heavy attack, the mist slide and the charge skill all spend stamina on frame 0 of their action.
 * Each one returns control when actionTime passes stopTime. UnisonAttack works only when the
 * unison partner is a Tenko.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace AltaZa
{
    class Iku : Charctor
    {
        /// <summary>
        /// Starts dead (Death is called right after construction), so the first IsDead check in
        /// Skill takes the slide path.
        /// </summary>
        IkuDrill drill;
        /// <summary>
        /// Set when the slide has turned into a drill, so a second A press in the same action
        /// cannot launch another. It is cleared when the action ends.
        /// </summary>
        bool isDrill;

        //プレイヤー動作
        public Iku(string charaName, Vector2 firstPosition, MapChip[,] mc)
            : base(charaName, firstPosition, mc)
        {
            power = 9.0f; //攻撃力
            defenceCoefficient = 1.1f; //防御力
            weight = 40.0f; //重さ
            chargeSpeed = 1.2f; //チャージスピード
            recoverSpeed = .3f; //スタミナ回復率
            _speed = 1.9f; //移動速度
            pStamina = 5;
            drill = new IkuDrill(this);
            drill.Death();
            fromTitle = FROMTITLE.緋想天;

            DefParameter = new DefaultParameter();
            DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
        }

        /// <summary>
        /// Costs 100 stamina. The unison pair is registered only if the partner is not already in
        /// unison, and canUnison is cleared either way. With stopTime 1, control returns on the
        /// second update: actionTime goes 0→1, then 1→2, which is greater than 1.
        /// </summary>
        protected override void UnisonAttack()
        {
            if (unison is Tenko)
            {
                canControll = false;
                if (actionTime == 0)
                {
                    stopTime = 1;
                    StaminaRegulate(-100);
                    if (!unison.IsUnison)
                    {
                        GameSystem.AddUnisonAttack("iku", "tenko");
                        unison.SetOfUnison(this);
                    }
                    canUnison = false;
                }

                actionTime++;
                if (actionTime > stopTime)
                {
                    canControll = true;
                    state = STATE.Stay;
                    actionTime = 0;
                    stopTime = 0;
                }
            }
        }
        //スキル1　霞スライド
        protected override void Skill()
        {
            // The slide costs 4 stamina and lasts 25 frames. _hitflag is cleared on frame 0, so
            // the character cannot be hit during the moving part.
            if (stamina < 5 && canControll)
                return;

            // An outside-operation state sets stopTime to 0, which ends the action at the next
            // timer check.
            if (isOutSideOperation)
                stopTime = 0;


            canControll = false;
            if (actionTime == 0)
            {
                StaminaRegulate(-4);
                stopTime = 25;
                _hitflag = false;
            }

            // While the drill is alive, the slide logic is skipped and only the timer advances.
            // While it is dead, frames 0–9 move the character and frames from 10 onward hold a
            // fixed pose, with hit detection turned back on.
            if (drill.IsDead())
            {
                if (actionTime >= 10)
                {
                    if (actionTime == 10)
                        MainForm.SetOfSound("daretoku");
                    animationPattern = 0;
                    animationFrame = 4;
                    _hitflag = true;

                    // Frames 14–20, with more than 15 stamina and B or A pressed, let the player
                    // choose a new direction. B restarts the slide at actionTime 0, so the frame-0
                    // cost and timer apply again. A launches the drill instead.
                    if (stamina > 15 && (actionTime >= 14 && actionTime <= 20) && (parent.Controller.IsPress(parent.Controller.B) || parent.Controller.IsPress(parent.Controller.A))) 
                    {
                        GameController game = parent.Controller;
                        // Directions here treat 0 as up, 90 as right, 180 as down and 270 as left.
                        // Diagonals take the midpoints; for example, Left+Up gives 315.
                        if (game.IsPush(game.Left) && game.IsPush(game.Up))  _direction = 315;
                        else if (game.IsPush(game.Left) && game.IsPush(game.Down)) _direction = 225;
                        else if (game.IsPush(game.Left)) _direction = 270;
                        else if (game.IsPush(game.Right) && game.IsPush(game.Up))  _direction = 45;
                        else if (game.IsPush(game.Right) && game.IsPush(game.Down)) _direction = 135;
                        else if (game.IsPush(game.Right)) _direction = 90;
                        else if (game.IsPush(game.Down)) _direction = 180;
                        else if (game.IsPush(game.Up)) _direction = 0;

                        if (parent.Controller.IsPress(parent.Controller.B))
                        {
                            actionTime = 0;
                            animationFrame = 0;
                        }
                        else if (parent.Controller.IsPress(parent.Controller.A) && !isDrill)
                        {
                            // actionTime is set to 1 rather than 0 so the frame-0 branch does not
                            // charge 4 stamina again. The drill's 40-frame stopTime replaces the
                            // slide's 25.
                            actionTime = 1;
                            animationFrame = 0;
                            animationPattern = (_direction / 45);
                            drill.Init(this, 10, 7);
                            MainForm.AddReserved(drill);
                            stopTime = 40;
                            StaminaRegulate(-10);
                            isDrill = true;
                        }
                        // Returns before actionTime++, so a frame that handled a B or A press does
                        // not advance the timer.
                        return;
                    }
                }
                else
                {
                    animationPattern++;

                    if (animationPattern >= animationPatternMax)
                        animationPattern = 0;


                    // Moves 6 units per frame along _direction while cycling the animation
                    // patterns. Over frames 0–9, that is 60 units in total.
                    _v = Poler(_direction, 6);
                    _position += _v;
                }
            }

            actionTime++;

            if (actionTime > stopTime)
            {
                canControll = true;
                state = STATE.Stay;
                actionTime = 0;
                stopTime = 0;
                animationFrame = 0;
                animationPattern = (_direction / 45);
                _hitflag = true;

                isDrill = false;
            }
        }
        //スキル2　溢れ出る妖気
        protected override void ChargeSkill()
        {
            // Costs 30 stamina, spawns the charge object once on frame 0, and keeps control locked
            // for 40 frames whatever that object does.
            if (stamina < 30 && canControll)
                return;

            canControll = false;
            if (actionTime == 0)
            {
                MainForm.SetOfSound("shot1");
                IkuSkillCharge i = new IkuSkillCharge(this);
                SetAttack(i);
                StaminaRegulate(-30);
                stopTime = 40;
            }

            actionTime++;

            if (actionTime > stopTime)
            {
                canControll = true;
                state = STATE.Stay;
                actionTime = 0;
                stopTime = 0;
            }
        }

        //攻撃
        protected override void Attack()
        {
            if (stamina < pStamina && canControll)
                return;

            canControll = false;

            float a = power;
            int speed = 10;

            if (actionTime == 0 )
            {
                // The heavy attack needs more than 15 stamina and a full charge. It fires the
                // shared drill with Init(this, 1, 7) and locks control for 40 frames. Only the
                // light branch resets charge.
                if (stamina > 15 && charge >= 100)
                {
                    stopTime = 40;
                    drill.Init(this, 1, 7);
                    MainForm.AddReserved(drill);
                    StaminaRegulate(-15);
                    MainForm.SetOfSound("attackHeavy");
                }
                else
                {
                    stopTime = 5;
                    MainForm.SetOfSound("attackLight");
                    StaminaRegulate(-pStamina);

                    Attack att = new Attack("attack", 1, 1, 16, 16, false, 10, this, 5, 8, 1);
                    att.SetBulletData(a, true, false, speed, true);
                    charge = 0;
                    attackList.Add(att);
                }
            }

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
    }
}
