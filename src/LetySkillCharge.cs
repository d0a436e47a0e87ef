/*
 * A ground-pound skill that drives its owner through a jump and then shakes the map grid. Up lifts
 * the owner by 10, 9, ..., 1 pixels per frame (55 in all) and Down drops it by 0, 1, ..., 10,
 * keeping it airborne and invulnerable. Pless then, on its first frame, damages the 3 by 3 block
 * of chips around the owner's starting tile and hits every eligible player target, and on every
 * frame moves all chips 5 left or right until actionTime passes time. END puts the chips' X back
 * in column layout, restores an owner cut off mid-jump, and marks Dead.
 */
using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;

namespace AltaZa
{
    /// <summary>
    /// レティ2
    /// </summary>
    class LetySkillCharge : BaseCharactor
    {
        /// <summary>
        /// 動作状態
        /// </summary>
        enum STATE
        {
            /// <summary>
            /// 滞留状態
            /// </summary>
            Stay,

            /// <summary>
            /// 浮き
            /// </summary>
            Up,

            /// <summary>
            /// 落ち
            /// </summary>
            Down,
            
            /// <summary>
            /// 空に向けて時たらしを開始
            /// </summary>
            Pless,

            /// <summary>
            /// 死亡
            /// </summary>
            Dead
        };

        /// <summary>
        /// 動作状態
        /// </summary>
        STATE state;

        Charctor parent;

        /// <summary>
        /// The shared map grid; Pless moves its chips and END restores their X positions.
        /// </summary>
        MapChip[,] map;

        /// <summary>
        /// Vertical step in pixels; Up counts it down from 10 to 0 and Down back up to 11.
        /// </summary>
        int vertex;

        /// <summary>
        /// Owner's tile at construction; CrushOfMapChip centres on it.
        /// </summary>
        Point targetPos;

        /// <summary>
        /// Number of shake frames; END runs on the first frame actionTime exceeds it.
        /// </summary>
        int time;

        int actionTime;

        MapChip m = null;

        /// <summary>
        /// レティ2のコンストラクタ
        /// </summary>
        public LetySkillCharge(Charctor _parent, MapChip[,] _map, int _time)
        {
            parent = _parent;

            _position = parent.Position;

            map = _map;

            state = STATE.Up;
            vertex = 10;

            time = _time;

            actionTime = 0;

            // _hitflag stays off through the jump and is turned on in Pless.
            _hitRange = 45;

            _hitflag = false;

            targetPos = MapChip.PositionConvert(parent);
        }

        /// <summary>
        /// 更新
        /// </summary>
        public override void Update()
        {
            if (parent.IsFall || parent.IsHitStop || parent.IsOutSideOperation || parent.IsDead())
            {
                // Checked before the state step, so END runs and the switch then takes the Dead
                // branch in the same frame.
                END();

                state = STATE.Dead;
            }

            switch (state)
            {
                case STATE.Up:
                    Up();
                    break;
                case STATE.Down:
                    Down();
                    break;
                case STATE.Pless:
                    Pless();
                    break;
                case STATE.Dead:
                    _flag = false;
                    break;
            }

            c.CheckOfFloat();
        }

        /// <summary>
        /// 上昇
        /// </summary>
        private void Up()
        {
            parent.HitFlag = false;
            parent.IsAir = true;
            parent.IsUnvFlag = true;


            //とりあえずてきにしかあたらないと思うので 上昇下降中は無敵状態
              if (vertex > 0)
              {
                  // Post-decrement: the first frame moves 10 and the last moves 1; the frame
                  // vertex reaches 0 moves nothing and switches to Down.
                  parent.Position -= new Vector2(0, vertex--);
              }
              else
              {
                  state = STATE.Down;
              }
        }


        /// <summary>
        /// 下降
        /// </summary>
        private void Down()
        {
            if (vertex <= 10)
            {
                // Moves 0 first, then 1, ..., 10, matching the 55-pixel rise so the owner comes
                // back to its starting height.
                parent.Position += new Vector2(0, vertex++);
            }
            else
            {
                parent.IsAir = false;
                parent.HitFlag = true;
                parent.IsUnvFlag = false;
                // Landing restores the owner; Pless repeats these same assignments on its first
                // frame.
                state = STATE.Pless;
            }
        }


        /// <summary>
        /// 時たらし
        /// </summary>
        private void Pless()
        {

            _hitflag = true;

            // All damage happens once, on the first Pless frame; later frames only shake the map.
            if (actionTime == 0)
            {
                parent.IsAir = false;
                parent.HitFlag = true;
                parent.IsUnvFlag = false;

                CrushOfMapChip();
                GameSystem.AddBlastEffect(parent.Position);

                foreach (Player item in MainForm.playerList)
                {
                    if (item.IsJoin && !item.Target.IsDead())
                    {
                        // Skipped: unhittable, invulnerable or airborne targets, and the owner
                        // itself.
                        if (!item.Target.HitFlag
                            || item.Target.IsUnvFlag
                            || item.Target.Equals(parent)
                            || item.Target.IsAir)
                        {
                            continue;
                        }

                        // Targets out of range still get an effect, with damage 0, direction 0 and
                        // the full hit stop; at Weight 40 an in-range target takes 20 damage and
                        // every target gets 30 hit stop.
                        float damage = 0;
                        int dir = 0;

                        if (HasCollied(item.Target))
                        {
                            //ダメージ計算とノックバック方向計算
                            damage = 20 * (parent.Weight / 40);

                            dir = (int)MyMath.PolarTheta(parent.Position, item.Target.Position);
                        }
                        float hitStop = 30 * (parent.Weight / 40);

                        //エフェクトにして相手にかける
                        EffectDamage effect = new EffectDamage(damage, (int)hitStop, false, dir);
                        item.Target.SetEffect(effect);

                        item.Target.HitParent = parent;
                    }
                }

                MainForm.SetOfSound("pless");
            }

            //動作時間をカウント
            actionTime++;

            //二次元配列全てを5or-5で移動

            int maxX = map.GetLength(0);
            int maxY = map.GetLength(1);

            // actionTime is already incremented, so the first shake frame moves -5, the second +5,
            // and so on; after an even count the grid is back in place, after an odd one it sits 5
            // to the left.
            float d = 5 * (actionTime % 2 == 0 ? 1 : -1);

            for (int x = 0; x < maxX; x++)
            {
                for (int y = 0; y < maxY; y++)
                {
                    map[x, y].Position += new Vector2(d, 0);
                }
            }

            if (actionTime > time)
            {
                // Ending always goes through END, which re-aligns the grid whatever offset the
                // last shake left.
                END();
            }
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        void END()
        {
            // Only the first chip is tested; the reset rewrites each chip's X as 110 + 32 per
            // column, e.g. 206 for column 3, and keeps its Y.
            if (map[0, 0].Position.X != 110)
            {
                //Positionを初期位置に戻す
                int maxX = map.GetLength(0);
                int maxY = map.GetLength(1);

                for (int x = 0; x < maxX; x++)
                {
                    for (int y = 0; y < maxY; y++)
                    {
                        map[x, y].Position = new Vector2(110 + 32 * x, map[x, y].PositionY);
                    }
                }
            }

            // Interrupted mid-jump: give the parent back its grounded, hittable state.
            if (state == STATE.Up || state == STATE.Down)
            {
                parent.IsAir = false;
                parent.HitFlag = true;
                parent.IsUnvFlag = false;
            }

            // Dead is set here as well, so callers of END need not set it themselves.
            state = STATE.Dead;
        }

        /// <summary>
        /// 死んだか
        /// </summary>
        public bool IsDead()
        {
            return state == STATE.Dead ? true : false;
        }

        /// <summary>
        /// 周りのマップを死なせる
        /// </summary>
        private void CrushOfMapChip()
        {

            // Covers the 3 by 3 block of tiles around targetPos, skipping indexes outside a 13 by
            // 10 grid.
            for (int i = -1; i < 2; i++)
            {

                if (targetPos.X + i < 0 || targetPos.X + i >= 13)
                {
                    continue;
                }


                for (int j = -1; j < 2; j++)
                {
                    if (targetPos.Y + j < 0 || targetPos.Y + j >= 10)
                    {
                        continue;
                    }

                    m = map[targetPos.X + i, targetPos.Y + j];

                    if (m.Flag)
                    {
                        // At Weight 60 a chip takes 400 * 1.2 = 480 damage; chips whose Flag is
                        // off are skipped.
                        float damage = 400 * (parent.Weight / 60 * 1.2f);

                        m.SetDamageOfMapChip(damage);
                    }
                }
            }
        }

        public override void Death()
        {
            // Death routes through END so the map and owner are restored.
            END();
        }
    }
}
