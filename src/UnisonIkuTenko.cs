/*
 * Runs a scripted two-character attack as a small state machine. The constructor takes control of
 * tenko and iku and starts in Up, where both rise off the top of the screen. Stay then waits with
 * both hidden, Down drops the attack's sprite from above, and Press shakes and realigns the map,
 * fires a ring of shots and finally hands control back. Update re-forces both characters' air,
 * invulnerable and outside-operation flags every frame, and End is the only place that clears
 * them. The inherited time field is reused as the countdown for each state.
 */
using System;
using Microsoft.DirectX;
using System.Drawing;

namespace AltaZa
{
    /// <summary>
    /// 鯉雷砲。イクとてんこの共同品。
    /// </summary>
    class UnisonIkuTenko : Attack
    {
        /// <summary>
        /// States run in the order Up, Stay, Down, Press, Dead; the constructor starts at Up, so
        /// Stay is never the first state.
        /// </summary>
        private enum STATE
        {
            Stay,
            Up,
            Down,
            Press,
            Dead,
        }

        private STATE state;
        private Tenko tenko;
        private Iku iku;
        /// <summary>
        /// Grid indexed [column, row]: Down damages every chip, and Press shakes and realigns every
        /// chip by column.
        /// </summary>
        private MapChip[,] map;

        /// <summary>
        /// コンストラクタ。鯉雷砲のエフェクトの初期値を設定
        /// </summary>
        /// <param name="_tenko">てんこ</param>
        /// <param name="_iku">イク</param>
        /// <param name="_map">マップ</param>
        public UnisonIkuTenko(Tenko _tenko, Iku _iku, MapChip[,] _map)
            : base("press", 1, 1, 64, 80, false, 10, _tenko, 600, 32f, 1f)
        {
            _rect = new Rectangle(0, 0, 64, 80);
            tenko = _tenko;
            iku = _iku;
            // The fixed direction 180 gives the velocity Down adds each frame, starting from the Y
            // of -80 that Stay sets.
            _v = Poler(180, _speed);
            this.map = _map;
            _hitflag = false;
            _drawFlag = false;
            theta = 0;
            tenko.IsOutSideOperation = true;
            iku.IsOutSideOperation = true;
            state = STATE.Up;
        }

        /// <summary>
        /// アップデート。ステートによって行動が異なります。
        /// </summary>
        public override void Update()
        {
            // These flags are reasserted every frame rather than only in the constructor, so any
            // other change to them on either character is overridden until End runs.
            tenko.IsAir = true;
            tenko.HitFlag = false;
            tenko.IsUnvFlag = true;
            iku.HitFlag = false;
            iku.IsAir = true;
            iku.IsUnvFlag = true;
            tenko.IsOutSideOperation = true;
            iku.IsOutSideOperation = true;
            switch (state)
            {
                case STATE.Stay:
                    Stay();
                    break;

                case STATE.Up:
                    Up();
                    break;

                case STATE.Down:
                    Down();
                    break;


                case STATE.Press:
                    Press();
                    break;

                case STATE.Dead:
                    break;
            }
        }

        /// <summary>
        /// 終了メソッド。値を戻します。
        /// </summary>
        private void End()
        {
            // Undoes everything Update forces each frame and turns hits and drawing back on for
            // both characters; it is called once, on the Press frame that moves to Dead.
            tenko.IsAir = tenko.IsUnvFlag = tenko.IsOutSideOperation = iku.IsOutSideOperation = iku.IsAir = iku.IsUnvFlag = false;
            tenko.HitFlag = tenko.DrawFlag = iku.HitFlag = iku.DrawFlag = true;
        }

        /// <summary>
        /// 待機メソッド。
        /// </summary>
        private void Stay()
        {
            // Both characters are hidden and pinned to the attack's position while the 120-frame
            // countdown set by Up runs out.
            iku.Position = _position;
            iku.DrawFlag = false;
            tenko.Position = _position;
            tenko.DrawFlag = false;
            if (time > 0)
                time--;
            else
            {
                // The drop restarts at X 320, 80 above Y zero; the attack sprite becomes visible
                // here, and Down takes over on the next frame.
                _position = new Vector2(320f, -80f);
                state = STATE.Down;
                _drawFlag = true;
                MainForm.SetOfSound("fall");
            }
        }

        /// <summary>
        /// ダウンメソッド。
        /// </summary>
        private void Down()
        {
            _position += _v; //座標移動
            // The landing check is an open 20-unit window, so it is always hit as long as the
            // vertical step per frame is under 20; for example, a step of 10 from -80 lands on
            // 230.
            if (_position.Y > 220f && _position.Y < 240f)//移動幅を調節
            {
                state = STATE.Press;
                // Press counts this down: it shakes while time is above 1, fires shots at 70 and
                // ends below 0.
                time = 90;
                MainForm.SetOfSound("lety");
                int widthMax = map.GetLength(0);
                int heightMax = map.GetLength(1);
                for (int i = 0; i < widthMax; i++)
                {
                    for (int j = 0; j < heightMax; j++)
                    {
                        // Deals 500 damage to every chip in the grid at once.
                        map[i, j].SetDamageOfMapChip(500f);//ダメージをマップに与え壊す
                    }
                }
                _hitflag = true;
                foreach (Player p in MainForm.playerList)
                {
                    // Only joined, living players that are hittable, not invulnerable, on the
                    // ground and not the attack's owner get the damage effect; airborne players
                    // escape it.
                    if (p.IsJoin && !p.Target.IsDead())
                    {
                        if (p.Target.HitFlag && !p.Target.IsUnvFlag && !p.Target.Equals(parent) && !p.Target.IsAir) //プレイヤーごとにダメージ処理
                        {
                            EffectDamage ef = new EffectDamage(0f, 80,false,0);
                            p.Target.SetEffect(ef);
                            p.Target.HitParent = parent;
                        }
                    }
                }
            }
            // Keeps both hidden characters travelling with the falling sprite.
            iku.Position = _position;
            tenko.Position = _position;
        }

        /// <summary>
        /// マップを振動させる処理
        /// </summary>
        private void ShakeOfMap()
        {
            int widthMax = map.GetLength(0);
            int heightMax = map.GetLength(1);
            // The sign flips with the parity of time, so consecutive frames cancel. Press calls
            // this for time 89 down to 2, an even 88 frames, so the net drift is zero before the
            // reset at time 0.
            float amplitude = (time % 2 == 0) ? 10f : -10f;
            for (int i = 0; i < widthMax; i++)
            {
                for (int j = 0; j < heightMax; j++)
                {
                    map[i, j].Position += new Vector2(amplitude, 0);
                }
            }
        }

        /// <summary>
        /// プレスメソッド。着地と同時に振動した後に、爆発します。
        /// </summary>
        private void Press()
        {
            // The first Press frame turns 90 into 89.
            time--;
            if (time > 1)
            {
                ShakeOfMap();
            }
            else if (time == 0)
            {
                // Snaps each column back to X = 110 + 32 × column (column 3 gives X 206) and keeps
                // each chip's Y. Chip [0,0] already at X 110 is taken to mean the whole grid is
                // aligned.
                if (map[0, 0].Position.X != 110f)//x座標が１１０でないならば処理
                {
                    int widthMax = map.GetLength(0);
                    int heightMax = map.GetLength(1);
                    for (int i = 0; i < widthMax; i++)
                    {
                        for (int j = 0; j < heightMax; j++)
                        {
                            map[i, j].Position = new Vector2(110f + 32f * i, map[i, j].Position.Y);
                        }
                    }
                }
            }
            // This frame is reached while the map is still shaking. It fires twelve shots 30
            // degrees apart, each jittered by -15 to 14 degrees, because the upper bound of Next
            // is exclusive.
            if (time == 70)//70フレーム経過したら弾幕発射
            {
                for (int i = 0; i < 12; i++)
                {
                    MainForm.AddReserved(new IkuSkillCharge(parent) { Direction = (short)(30 * i + randomCore.Next(-15, 15)) });
                }
                MainForm.SetOfSound("shot1");
            }

            // time reaches -1 one frame after the realignment at 0, so Dead and End happen on the
            // 91st Press frame.
            if (time < 0)
            {
                state = STATE.Dead;
                End();
            }
        }

        /// <summary>
        /// アップメソッド。
        /// </summary>
        private void Up()
        {
            // These locals shadow the fields, so the characters are reached through this.
            bool tenko = false, iku = false;
            // Each character climbs 20 per frame until its Y is -40 or less. The state only
            // advances once both have arrived, so the faster one waits.
            if (this.tenko.Position.Y > -40f)
            {
                this.tenko.Position += new Vector2(0, -20f);
            }
            else
                tenko = true;

            if (this.iku.Position.Y > -40f)
            {
                this.iku.Position += new Vector2(0, -20f);
            }
            else
                iku = true;

            if (tenko && iku)
            {
                state = STATE.Stay;
                time = 120;
            }
        }

        /// <summary>
        /// 鯉雷砲が終了しているか調べるメソッド
        /// </summary>
        /// <returns>終了していたら<c>true</c></returns>
        public override bool IsDead()
        {
            return (state == STATE.Dead);
        }

        /// <summary>
        /// 当たった時の処理を行います
        /// </summary>
        /// <param name="b">当たったオブジェクト</param>
        public override void ColledAction(BaseCharactor b)
        {
            // Skips anything that is not a Charctor, the owner and invulnerable targets. The first
            // effect is set to 60 damage and aimed along the line from the attack to the target,
            // and only then applied.
            if (b is Charctor&&!CheckParent(b as Charctor)&&!(b as Charctor).IsUnvFlag)
            {
                SetBulletData(60f, false, false, 40, true);
                SetDamageDirection(b);
                (b as Charctor).SetEffect(effectList[0]);
                (b as Charctor).HitParent = parent;
            }
        }

        /// <summary>
        /// ダメージエフェクトの向きを自動的に設定するメソッド
        /// </summary>
        /// <param name="b">目標</param>
        private void SetDamageDirection(BaseCharactor b)
        {
            // Assumes the first entry of effectList is an EffectDamage; the cast throws otherwise.
            EffectDamage ef = (EffectDamage)effectList[0];
            ef.Direction = (int)MyMath.PolarTheta(_position, b.Position);
        }
    }
}
