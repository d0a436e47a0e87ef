/*
 * Converts an integer character state to the private STATE enumeration and back. Every branch of
 * Think's switch is empty, so the value passed in is the value returned.
 */
using System;
using System.Collections.Generic;
using AltaZa.Enemy;

namespace AltaZa
{
    public class AI
    {
        /// <summary>
        /// 乱数のコア
        /// </summary>
        private static Random randomCore = new Random(Environment.TickCount);


        private static List<BaseCharactor> actors;

        /// <summary>
        /// 親
        /// </summary>
        private Charctor parent;


        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public AI(Charctor p) { this.parent = p; }

        public int Think(int state)
        {
            // The cast does not check the range. An argument of 20 becomes an unnamed STATE,
            // matches no case, and is returned as 20.
            STATE s = (STATE)state;
            switch (s)
            {
                case STATE.Charge:

                    break;

                //移動
                case STATE.ChargeMove:
                    break;
                case STATE.DashMove:
                    break;
                case STATE.Move:
                    break;
                case STATE.Stay:
                    break;
            }

            return (int)s;
        }

        private int ThinkStay(int state)
        {
            STATE s = (STATE)state;
            return (int)s;
        }

        /// <summary>
        /// キャラクターの状態
        /// </summary>
        private enum STATE
        {
            /// <summary>
            /// Declaration order sets the numbers that callers pass as ints: Stay is 0, Move is 1,
            /// Charge is 7 and UnisonAttack is 13.
            /// </summary>
            Stay, Move, Dead, Attack, DashMove, Damaged, Skill, Charge, ChargeMove, HitStop, ItemUse, ChargeSkill, Fall, UnisonAttack
        };

    }
}
