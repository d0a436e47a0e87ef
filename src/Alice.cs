/*
 * Alice is a fighter who summons helper AliceDoll units, arranges them, throws them and gives them
 * orders to shoot. Skill spawns a doll while fewer than six exist; otherwise it changes the
 * formation of the dolls gathered around her. ChargeSkill throws the gathered dolls, or recalls
 * every doll into the current formation if none are gathered. Attack tells every doll to shoot, or
 * to fire its laser at full charge. The dolls list and the friends list stay in step: a doll joins
 * both when spawned, and Update removes it from both once it is dead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.DirectX;

namespace AltaZa
{
    public class Alice:Charctor
    {
        /// <summary>
        /// Upper bound on dolls alive at once; at the cap, Skill stops spawning and changes
        /// formation instead.
        /// </summary>
        private const int DOLLS_MAX = 6;
        private List<AliceDoll> dolls = new List<AliceDoll>();
        /// <summary>
        /// Formation that the next SetOfFormation call applies; Skill advances it one enum value at
        /// a time.
        /// </summary>
        private AliceDoll.FORMATION dollsFormtion = AliceDoll.FORMATION.Circle;


        public Alice(string charaName, Vector2 firstPosition,MapChip[,]mc):base(charaName,firstPosition,mc)
        {
            power = 8;
            defenceCoefficient = 1f;
            weight = 43;
            chargeSpeed = 1.1f;
            recoverSpeed = 0.2f;
            _speed = 3.2f;
            pStamina = 15;
            fromTitle = FROMTITLE.妖々夢;

            DefParameter = new DefaultParameter();
            DefParameter.SetPatameter(power, defenceCoefficient, weight, chargeSpeed, recoverSpeed, _speed, pStamina);
        }

        protected override void Skill()
        {
            // With stamina under 10 and control still held, the call does nothing. Once an action
            // has begun (canControll false), it runs to completion whatever the stamina.
            if (stamina < 10 && canControll)
            {

            }
            else
            {
                canControll = false;
                if (actionTime == 0)
                {
                    if (dolls.Count < DOLLS_MAX)
                    {
                        AliceDoll d = new AliceDoll(Position, map, this);
                        MainForm.SetOfSound("shot1");
                        // The new doll's friend list is a copy of Alice's friends plus Alice. The
                        // doll is then added to Alice's friends and to every existing doll's
                        // friends, so Alice, her allies and all dolls count one another as
                        // friends.
                        var temp = new List<Charctor>(friends);
                        temp.Add(this);
                        d.SetOfFriend(temp);
                        friends.Add(d);
                        dolls.ForEach(new Action<AliceDoll>((dl) => dl.SetOfNewDoll(d)));
                        dolls.Add(d);
                        MainForm.AddReserved(d);
                    }
                    else
                    {
                        List<AliceDoll> around = dolls.Where((d) => d.IsAround == true).ToList();
                        if (around.Count > 0)
                        {
                            MainForm.SetOfSound("nife");
                            // Moving onto the End sentinel wraps back to Circle, so the cycle runs
                            // Circle, Front, Side, Circle.
                            dollsFormtion = (AliceDoll.FORMATION)((int)dollsFormtion + 1);
                            if (dollsFormtion == AliceDoll.FORMATION.End) dollsFormtion = AliceDoll.FORMATION.Circle;
                            SetOfFormation(around);
                        }

                    }
                    StaminaRegulate(-15);
                    // actionTime climbs from 1 until it passes stopTime, so this action lasts 11
                    // calls before control returns.
                    stopTime = 10;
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

        public override void Update()
        {
            base.Update();
            // Walks backwards so that RemoveAt never shifts an unvisited doll into the index just
            // checked.
            for (int i = dolls.Count - 1; i >= 0; i--)
            {
                if (dolls[i].IsDead())
                {
                    friends.Remove(dolls[i]);
                    dolls.RemoveAt(i);
                }
            }
        }

        protected override void Attack()
        {
            if (actionTime == 0)
            {
                // The laser fires only at exactly 100 charge; anything lower makes every doll
                // shoot instead.
                if (charge == 100) dolls.ForEach((d) => d.SetOfLaser());
                else dolls.ForEach((d) => d.SetOfShot());
            }
            base.Attack();
            // On the second call, after base.Attack has run once, the stop time is multiplied by
            // five if any doll is gathered around Alice.
            if (actionTime == 1)
            {
                if (dolls.Where((d) => d.IsAround == true).Count() > 0)
                {
                    stopTime *= 5;
                }
            }
        }

        /// <summary>
        /// 人形達をフォーメーションに合わせて並ばせる
        /// </summary>
        /// <param name="doll"></param>
        private void SetOfFormation(List<AliceDoll> doll)
        {
            // a is the value handed to each doll in turn and grows by interval per doll. Callers
            // pass only non-empty lists, so doll.Count is never zero in the divisions below.
            int a = 0;
            int interval = 0;

            switch (dollsFormtion)
            {
                // For example, 4 dolls give interval 90 and angles 0, 90, 180 and 270.
                case AliceDoll.FORMATION.Circle:
                    interval = 360 / doll.Count;
                    break;
                // For example, 4 dolls give interval 25 and offsets -40, -15, 10 and 35 from
                // Alice's facing.
                case AliceDoll.FORMATION.Front:
                    a = -40;
                    interval = 100 / doll.Count;
                    break;
                // For example, 4 dolls give a = -90 + 45/2 = -68 (integer division), then -38, -8
                // and 22. FormationSide uses these as sideways distances, so negative values sit
                // on the opposite side.
                case AliceDoll.FORMATION.Side:
                    a = -90 + (180 / doll.Count / 2);
                    interval = 30;
                    break;
            }

            doll.ForEach((d) =>
            {
                d.SetOfGather(a, dollsFormtion);
                a += interval;
            });
            
            
        }

        protected override void ChargeSkill()
        {
            if (stamina < 20 && canControll)
            {

            }
            else
            {
                canControll = false;
                if (actionTime == 0)
                {
                    // Gathered dolls are all thrown. Otherwise, if any dolls exist, all of them
                    // are called back into the current formation. Either way stamina drops by 20
                    // and the action lasts 31 calls.
                    List<AliceDoll> around = dolls.Where((dl) => dl.IsAround == true).ToList();
                    if (around.Count > 0)
                    {
                        MainForm.SetOfSound("amulet");
                        around.ForEach((dl) => dl.SetOfStrowDoll());
                    }
                    else if (dolls.Count > 0)
                    {
                        MainForm.SetOfSound("amulet");
                        SetOfFormation(dolls);
                    }

                    StaminaRegulate(-20);
                    stopTime = 30;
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

    }
}
