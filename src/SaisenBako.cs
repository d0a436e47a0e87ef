/*
 * Builds a character that neither moves nor attacks on its own: each update applies queued damage
 * and runs only the hit-stop, damaged and fall states. Coins that hit it raise a count for the
 * joined player character that owns them, kept in a list parallel to the character list. Every
 * 1800 frames it drops dead characters from both lists and sends a Mima to the one with the lowest
 * count; the Mima fades in beside that character and kills it after 600 frames unless the
 * character dies first.
 */
using System;
using System.Collections.Generic;
using Microsoft.DirectX;
using System.Drawing;

namespace AltaZa
{
    class SaisenBako : Charctor
    {
        // 封印対象キャラクター群
        private List<Charctor> charList = new List<Charctor>();
        // 封印数
        private List<int> charaSaisenCount = new List<int>();

        public SaisenBako(string charaName, Vector2 firstPosition, MapChip[,] mc)
            : base(charaName, firstPosition, mc)
        {
            // 各パラメータを記述
            power = 10;
            defenceCoefficient = 0.1f;
            weight = 39;
            chargeSpeed = 1f;
            recoverSpeed = .2f;
            _speed = 3;
            pStamina = 10;

            // 出典を記述
            fromTitle = FROMTITLE.霊夢;

            t = new MyTexture();
            t.name = "meny";
            MainForm.SearchOfTexture(ref t, "object");

            imageWitdh = imageHeight = 48;
            _rect = new Rectangle(384, 32, imageWitdh, imageHeight);

            // Targets are the characters of the players that have joined when this is built;
            // charaSaisenCount holds one zero per target at the same index.
            foreach (Player p in MainForm.playerList)
            {
                if (p.IsJoin)
                {
                    charList.Add(p.Target);
                }
            }

            charaSaisenCount = new List<int>(charList.Count);
            for (int i = 0; i < charList.Count; i++)
            {
                charaSaisenCount.Add(0);
            }
        }

        public override void SetDamaged(EffectDamage e)
        {
            // Rebuilds each hit with the same damage and direction but 0 and true in the middle
            // arguments before the base handles it.
            e = new EffectDamage(e.Damage, 0, true, e.Direction);
            base.SetDamaged(e);
        }

        // 更新
        public override void Update()
        {
            frameCount++;

            // Only EffectDamage entries are applied and removed; walking backwards keeps the
            // indices valid while removing.
            for (int i = effects.Count - 1; i >= 0; i--)
            {
                if (effects[i] is EffectDamage)
                {
                    SetDamaged((EffectDamage)effects[i]);
                    effects.RemoveAt(i);
                }
            }

            switch (state)
            {
                // ヒットストップ
                case STATE.HitStop:
                    this.HitStop();
                    break;
                    
                // 被弾
                case STATE.Damaged:
                    this.Damaged();
                    break;
                    
                // 落下
                case STATE.Fall:
                    this.Fall();
                    break;
            }

            // ３０秒ごとに封印する
            if (frameCount % 1800 == 0)
            {
                // 封印対象の中で死んでいるキャラを削除する
                for (int i = charList.Count - 1; i >= 0; i--)
                {
                    // Removes a dead target from both lists at the same index, in reverse, so the
                    // counts stay aligned.
                    if (charList[i].IsDead())
                    {
                        charList.RemoveAt(i);
                        charaSaisenCount.RemoveAt(i);
                    }
                }

                // 最も封印回数の低いものを攻撃するため
                int min, index;

                // 最小値で一度初期化
                min = index = 1000;
                // Strict > keeps the first lowest count; e.g. counts 2, 0, 0 pick index 1. With no
                // targets index stays 1000, and no Mima is sent.
                for (int i = 0; i < charList.Count; i++)
                {
                    if (min > charaSaisenCount[i])
                    {
                        min = charaSaisenCount[i];
                        index = i;
                    }
                }

                // 音
                MainForm.SetOfSound("sukima");
                
                // 雰囲気
                if (index < charList.Count)
                {
                    Mima m = new Mima(charList[index]);
                    MainForm.AddReserved(m);
                }
            }
        }

        protected override void Damaged()
        {
            base.Damaged();

            // 生存して、無敵フラグがtrueならfalseにする
            if (damage <= 0)
            {
                // Applies once damage is zero or less after the base handling.
                _hitflag = true;
                IsUnvFlag = false;
            }
        }

        // 衝突処理
        public override void ColledAction(BaseCharactor b)
        {
            // コインの場合封印回数を加算する
            if (b is Coin)
            {
                // Coins whose Parent is not a target are not counted, but the sound still plays.
                int index = charList.LastIndexOf(((Coin)b).Parent);
                if (index >= 0)
                    charaSaisenCount[index]++;
                MainForm.SetOfSound("point");
            }

            base.ColledAction(b);
        }

        // 傘
        private class Mima : BaseCharactor
        {
            // 親
            private Charctor parent;

            // 傾き修正値
            private int fix = 1;

            /// <summary>
            /// Starts invisible at alpha 0 with hits off; its position is set from the parent on
            /// the first update.
            /// </summary>
            public Mima(Charctor _parent)
            {
                parent = _parent;
                _flag = true;
                _drawFlag = true;
                _hitflag = false;
                t = new MyTexture();
                t.name = "meny";
                MainForm.SearchOfTexture(ref t, "object");
                _rect = _rect = new Rectangle(432, 416, 32, 32);
                _v = Poler(350, 30);
                c.Initialize();
                c.Alpha = 0;
            }

            // 更新
            public override void Update()
            {
                // 親が死んでいるなら死にます
                if (parent.IsDead())
                    _flag = false;

                else
                {
                    frameCount++;

                    // Alpha rises 5 every 12 frames, reaching 250 at frame 600, when the parent is
                    // killed.
                    if (frameCount % 12 == 0)
                    {
                        c.Alpha += 5;
                    }

                    if (frameCount == 600)
                    {
                        //死ねだよ
                        parent.DirectDeath();
                        DeadEffect d = new DeadEffect(parent.Position, false);
                        MainForm.AddReserved(d);
                        MainForm.SetOfSound("pichun");
                        _flag = false;
                    }

                    // 位置ざひょうのはっしんをきめる
                    else
                    {
                        //角度の値を決める 
                        _v = Poler(350, 30 + 2 * fix);
                        // Sits at angle 350 from the parent, 32 or 28 units away as fix flips sign
                        // every 10 frames.
                        _position = parent.Position + _v;
                    }


                    // 左右に行ったり来たりさせる
                    if (frameCount % 10 == 0)
                    {
                        fix *= -1;
                    }
                    c.CheckOfFloat();
                }
            }
        }
    }
}
