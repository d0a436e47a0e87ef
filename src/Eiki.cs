/*
 * Defines a playable character with three special actions. Holding an ItemRepentBar gives it a bar
 * swing, and a fully charged swing first turns it toward the heaviest opponent. Its skill launches
 * one reusable DanmakuSaiban object. Its charge skill summons a fresh character of the same kind
 * as another joined player's, placed in front of it. Each action method raises actionTime by one
 * per call, spends stamina and spawns objects on the call where actionTime is 0, and returns
 * control in the Stay state when its end condition holds. skillTarget is shared by CreateCharactor
 * and ChargeSkill, and the charge skill stays locked until that summoned character reports IsDead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Windows.Forms;
using AltaZa;
using Device = Microsoft.DirectX.Direct3D.Device;

namespace AltaZa
{
    class Eiki:Charctor
    {
        /// <summary>
        /// Character built by the charge skill. It starts as a plain Charctor so ChargeSkill can
        /// call Death and IsDead on it before any summon exists, and it is replaced on each
        /// successful CreateCharactor.
        /// </summary>
        Charctor skillTarget;
        /// <summary>
        /// A single DanmakuSaiban instance, re-initialised and reserved again on every Skill use
        /// rather than recreated.
        /// </summary>
        DanmakuSaiban danmaku;
        /// <summary>
        /// Sets this character's base stats, then copies the same values into DefParameter through
        /// SetPatameter, so a stat changed here must be changed in both places.
        /// </summary>
        public Eiki(string charaName, Vector2 firstPosition,MapChip[,] mc)
            : base(charaName, firstPosition, mc)
        {
        power=13;
        defenceCoefficient=0.90f;
        weight=44;
        chargeSpeed=1.0f;
        recoverSpeed=0.25f;
        _speed=3.5f;
            pStamina=10;
            skillTarget = new Charctor();
            danmaku = new DanmakuSaiban();
            fromTitle = FROMTITLE.花映塚;
            DefParameter = new DefaultParameter();
            DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
        }


        bool CreateCharactor(Vector2 firstPosition)
        {
            // Holds candidate names: each joined player whose character is not named eiki adds
            // one, and i ends as the number collected.
            string[] list = new string[3];
            int i = 0;
            foreach (Player player in MainForm.playerList)
            {
                if (player.IsJoin)
                {
                    if (!"eiki".Equals(player.Target.CharaName))
                    {
                        list[i++] = player.Target.CharaName;
                    }
                }
            }
            // Picks one collected name at random from indexes 0 to i-1. An unfilled slot is null,
            // and a null name, like any name not listed below, falls to default and returns false.
            switch (list[randomCore.Next(0, i)])
            {
                case "reimu": skillTarget = new Reimu("reimu", firstPosition, map); break;
                case "marisa": skillTarget = new Marisa("marisa", firstPosition, map); break;
                case "chirno": skillTarget = new Chirno("chirno", firstPosition, map); break;
                case "meirin": skillTarget = new Meirin("meirin", firstPosition, map); break;
                case "sakuya": skillTarget = new Sakuya("sakuya", firstPosition, map); break;
                case "remilia": skillTarget = new Remilia("remilia", firstPosition, map); break;
                case "flan": skillTarget = new Flan("flan", firstPosition, map); break;
                case "lety": skillTarget = new Lety("lety", firstPosition, map); break;
                case "alice": skillTarget = new Alice("alice", firstPosition, map); break;
                case "youmu": skillTarget = new Youmu("youmu", firstPosition, map); break;
                case "yuyuko": skillTarget = new Yuyuko("yuyuko", firstPosition, map); break;
                case "ran": skillTarget = new Ran("ran", firstPosition, map); break;
                case "yukari": skillTarget = new Yukari("yukari", firstPosition, map); break;
                case "udonge": skillTarget = new Udonge("udonge", firstPosition, map); break;
                case "eirin": skillTarget = new Eirin("eirin", firstPosition, map); break;
                case "moko": skillTarget = new Moko("moko", firstPosition, map); break;
                case "suika": skillTarget = new Suika("suika", firstPosition, map); break;
                case "aya": skillTarget = new Aya("aya", firstPosition, map); break;
                case "tewi": skillTarget = new Tewi("tewi", firstPosition, map); break;
                case "yuka": skillTarget = new Yuka("yuka", firstPosition, map); break;
                case "eiki": skillTarget = new Eiki("eiki", firstPosition, map); break;
                case "minoriko": skillTarget = new Minoriko("minoriko", firstPosition, map); break;
                case "nitori": skillTarget = new Nitori("nitori", firstPosition, map); break;
                case "sanae": skillTarget = new Sanae("sanae", firstPosition, map); break;
                case "kanako": skillTarget = new Kanako("kanako", firstPosition, map); break;
                case "suwako": skillTarget = new Suwako("suwako", firstPosition, map); break;
                case "iku": skillTarget = new Iku("iku", firstPosition, map); break;
                case "tenko": skillTarget = new Tenko("tenko", firstPosition, map); break;
                case "yamame": skillTarget = new Yamame("yamame", firstPosition, map); break;
                case "parsee": skillTarget = new Parsee("parsee", firstPosition, map); break;
                case "yugi": skillTarget = new Yugi("yugi", firstPosition, map); break;
                case"orin":skillTarget = new Rin("orin", firstPosition, map);break;
                case "utsuho":skillTarget=new Utsuho("utsuho",firstPosition,map);break;
                case "koishi": skillTarget = new Koishi("koishi", firstPosition, map); break;
                case "murasa":skillTarget=new Murasa("murasa",firstPosition,map);break;
                case "hijiri": skillTarget = new Hijiri("hijiri", firstPosition, map); break;
                case "nue": skillTarget = new Nue("nue", firstPosition, map); break;
                case "kyoko": skillTarget = new Kyoko("kyoko", firstPosition, map); break;
                case "yoshika": skillTarget = new Yoshika("yoshika", firstPosition, map); break;
                case "bro": skillTarget = new ブロリー("bro", firstPosition, map); break;
                default: return false;
            }
            skillTarget.Parent = parent;
            skillTarget.c.Blue = 0;
            skillTarget.c.Red = 0;
            skillTarget.c.Green = 0;
            return true;
        }

        protected override void ChargeSkill()
        {
            if (stamina < 20 && canControll) { return; }
            canControll = false;
            if (actionTime == 0)
            {
                MainForm.SetOfSound("sukima");
                // The summon appears 100 units ahead along the current facing direction, computed
                // by Poler from _direction.
                Vector2 firstPosition = Position + Poler(_direction, 100);
                // If no character could be made, the current skillTarget is killed instead, so
                // that the IsDead test below can end the action rather than leave control locked.
                if (!CreateCharactor(firstPosition)) { skillTarget.Death(); }
                else
                {
                    // The summon gets a new list made of this character's friends plus this
                    // character itself; the friends list of this character is not modified.
                    List<Charctor> list = new List<Charctor>(friends);
                    list.Add(this);
                    skillTarget.SetOfFriend(list);
                    // An EffectEikiSkillCharactor built with 300 and parent is attached to the
                    // summon before it is queued with MainForm.AddReserved.
                    EffectEikiSkillCharactor effect = new EffectEikiSkillCharactor(300, parent);
                    skillTarget.SetEffect(effect);
                    MainForm.AddReserved(skillTarget);
                    StaminaRegulate(-30);
                    stopTime = 0;
                }
            }
            actionTime++;
            // The charge skill has no fixed length: control stays locked and actionTime keeps
            // counting until the summoned character reports IsDead.
            if (skillTarget.IsDead())
            {
                canControll = true;
                state = STATE.Stay;
                actionTime = 0;
                stopTime = 0;
            }
        }

        protected override void Skill()
        {
            // The stamina check only matters while canControll is true, which is the entry call;
            // once control is locked, later calls continue the action whatever the stamina.
            if (stamina < 25 && canControll) { return; }
            canControll = false;
            if (actionTime == 0)
            {
                MainForm.SetOfSound("sukima");
                // Re-initialises the shared DanmakuSaiban with this character and 420 and queues
                // that same object again.
                danmaku.Init(this, 420);
                MainForm.AddReserved(danmaku);
                StaminaRegulate(-25);
                stopTime = 10;
            }

            actionTime++;
            // With stopTime 10 the action ends on the 11th call: after each increment actionTime
            // runs 1 to 11, and the test first holds at 11.
            if (actionTime > stopTime)
            {
                canControll = true;
                state = STATE.Stay;
                actionTime = 0;
                stopTime=0;
            }
        }

        protected override void Attack()
        {
            // The bar routine only runs when the held item is an ItemRepentBar; base.Attack below
            // is called in every case.
            if (item != null && item is ItemRepentBar)
            {
                if (stamina < pStamina && canControll) { return; }
                canControll = false;
                // A normal swing costs pStamina, which is 10 for this character; the charged
                // branch doubles it to 20.
                float regulation = -pStamina;
                // power and interval are locals that hide the fields of the same name, so doubling
                // them changes only these locals.
                float power = 15;
                int interval=20;
                if (actionTime == 0)
                {
                    bool flag;
                    // A full charge needs charge of at least 100 and stamina above 20. It then
                    // locks control for stopTime 100 instead of 10 and skips the light attack
                    // sound.
                    if (stamina > 20 && charge >= 100.0f)
                    { power *= 2; regulation *= 2; interval *= 2; stopTime = 100; flag = true; }
                    else { stopTime = 10;flag=false; MainForm.SetOfSound("attackLight"); }
                    StaminaRegulate(regulation);
                    Attack attack;
                    // Only the charged swing calls Search first, turning toward the heaviest
                    // opponent before EikiRepentBarCharge is built; the EikiRepentBar path always
                    // receives flag false.
                    if(flag){Search();attack=new EikiRepentBarCharge(this);}
                    else { attack = new EikiRepentBar(this,flag); }
                    // Charge is spent whether or not the swing was charged.
                    charge = 0.0f;
                    attackList.Add(attack);
                }
                // Unlike the skills, actionTime only increments while the swing lasts. With
                // stopTime 10 this takes 12 calls: actionTime goes 0 to 10, then the call that
                // finds 11 ends the swing.
                if (actionTime > stopTime)
                {
                    actionTime = 0;
                    canControll = true;
                    state = STATE.Stay; stopTime = 0;
                }
                else { actionTime++; }
            }
            base.Attack();
        }

        void Search()
        {
            Vector2 target = Vector2.Empty;
            // Only characters heavier than 1.0 can be chosen. The heaviest seen so far wins, and
            // on a tie the earlier one is kept. If none qualifies, target stays Vector2.Empty.
            float maxweight = 1.0f;
            Charctor player;
            foreach (Player p in MainForm.playerList)
            {
                if (p.Target == null) { continue; }
                player = p.Target;
                // Skips this character itself and every member of Friend.
                if (!player.Equals(this) && !Friend.Contains(player))
                {
                    if (player.Weight > maxweight)
                    {
                        target = player.Position;
                        maxweight = player.Weight;
                    }
                }
                // Direction is recomputed on every pass from the best target found so far, so
                // after the loop it points at the final choice.
                _direction = (short)MyMath.PolarTheta(_position, target);
                while (_direction < 0)_direction+=360;while(_direction>360)_direction-=360;
                // Maps the angle to one of eight facing frames in roughly 45-degree sectors. For
                // example, 330 takes the >293 branch and gives pattern 7, while 100 gives pattern
                // 2.
                if (_direction > 338 || _direction < 22) { animationPattern = 0; }
                else if (_direction > 293) { animationPattern = 7; }
                else if (_direction > 248) { animationPattern = 6; }
                else if (_direction > 203) { animationPattern = 5; }
                else if (_direction > 158) { animationPattern = 4; }
                else if (_direction > 113) { animationPattern = 3; }
                else if (_direction > 68) { animationPattern = 2; }
                else if (_direction > 23) { animationPattern = 1; }
            }
        }
    }
}
