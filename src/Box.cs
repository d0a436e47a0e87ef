/*
 * A crate on the arena grid. The constructor places it at a random spot that is free if a free one
 * turns up. Collisions decide its fate: an attack either launches it or breaks it, and a moving
 * crate breaks when it reaches a character other than its launcher or touches another crate.
 * Update dispatches on the state each frame and refreshes the crate's map cell. Death looks at the
 * tile under the crate: a standing tile rolls random contents into item, which is read through
 * Item and HasItem, while any other position makes the crate shrink away. The static map must be
 * set through SetOfMap before Death runs on the grid.
 */
using System;
using System.Collections.Generic;
using Microsoft.DirectX;

namespace AltaZa
{
    /// <summary>
    /// アイテム　→ 何か特典を渡すもの
    /// </summary>
    public class Box : BaseCharactor
    {
        /// <summary>
        /// ステータス
        /// </summary>
        private enum STATE
        {
            Stay, Move, Dead,Fall
        }

        /// <summary>
        /// Collects the effects handed to a character struck by the moving crate; each such hit
        /// appends one damage effect before the whole list is passed on.
        /// </summary>
        private List<Effect> effectList;

        /// <summary>
        /// ステータス
        /// </summary>
        private STATE state;
        /// <summary>
        /// The crate's grid cell, recomputed at the end of every Update; it is (-1,-1) while the
        /// crate is off the grid.
        /// </summary>
        private System.Drawing.Point mapPos;
        /// <summary>
        /// アイテムのプロパティ
        /// </summary>
        private Item item;

        /// <summary>
        /// box出した野郎
        /// </summary>
        private Charctor parent;

        /// <summary>
        /// 中に詰めるアイテムのプロパティ
        /// </summary>
        public Item Item
        {
            get { return this.item; }
        }

        /// <summary>
        /// 出した野郎のプロパティ
        /// </summary>
        public Charctor Parent
        {
            get { return this.parent; }
        }

        /// <summary>
        /// Static, so one grid serves every Box and the latest SetOfMap call applies to all of
        /// them.
        /// </summary>
        private static MapChip[,] map;
        public void SetOfMap(MapChip[,] mapChip)
        {
            map = mapChip;
        }

        public Box(string name, int width, int height)
        {
            this.t = new MyTexture();
            t.name = "meny";
            imageWitdh = width;
            imageHeight = height;
            // Collision radius, which ReCollied also scales when it checks whether an attacker
            // stands close.
            this._hitRange = 16f;

            this._hitflag = true;
            this._flag = true;
            this._drawFlag = true;
            this.hasAnimation = false;
            this.theta = 0;

            c.Initialize();

            // The resting frame of the object sheet; Move later switches X to 208 or 240 to
            // suggest spinning.
            this._rect = new System.Drawing.Rectangle(176, 416, this.imageWitdh, this.imageHeight);

            MainForm.SearchOfTexture(ref t, "object");

            
            this.effectList = new List<Effect>();

            // アイテムを配置する位置を決める
            // その位置に他のオブジェクトが存在していたら再抽選をする
            int searchCount = 0;
            // Makes at most four random draws. If every draw collides, or the actor list is empty
            // so the flag is never cleared, the fourth position is kept anyway.
            bool isContinue = true;
            while (isContinue && searchCount < 4)
            {
                // Random.Next excludes its upper bound, so x falls in 110–415 and y in 80–319,
                // both inside the range MapChip.PositionConvert maps to cells.
                this._position = new Vector2(randomCore.Next(110, 416),randomCore.Next(80, 320));
                foreach(BaseCharactor b in MainForm.actors)
                {
                    if (b.HitFlag && HasCollied(b))
                    {
                        isContinue = true;
                        break;
                    }
                    // Reached only when the current actor does not overlap. A later overlapping
                    // actor sets the flag back and breaks, so the search stops only after a draw
                    // clears every hit-enabled actor.
                    isContinue = false;
                }
                searchCount++;
            }

            
            //boxは地雷下に分類する
            this.drawPriorty = 2;
        }

        /// <summary>
        /// アイテムを持っているかどうか調べる
        /// </summary>
        /// <returns>持っていたら真</returns>
        public bool HasItem()
        {
            if (this.item != null)
                return true;
            else 
                return false;
        }

        public bool IsFall
        {
            get { return state == STATE.Fall; }
        }

        public void SetParent(Charctor c)
        {
            this.parent = c;
        }
        /// <summary>
        /// The state field starts at Stay, the enum's zero value. The Stay and Dead handlers do
        /// nothing, so a resting or broken crate only gets its map cell refreshed.
        /// </summary>
        public override void Update()
        {
            switch (state)
            {
                case STATE.Stay:
                    this.Stay();
                    break;
                case STATE.Move:
                    this.Move();
                    break;
                case STATE.Fall:
                    this.Fall();
                    break;
                case STATE.Dead:
                    this.Dead();
                    break;
            }
            mapPos = MapChip.PositionConvert(this);
        }


        /// <summary>
        /// Box同士が協議したときの行動
        /// </summary>
        /// <param name="b">衝突対象</param>
        public override void ColledAction(BaseCharactor b)
        {
            //bがAttackのとき
            if (b is Attack && !(b is AyaSkill))
            {
                // For any attack except AyaSkill, the hit sound plays first. The crate is launched
                // only if the attack's owner is within 1.2 times the summed radii: it then flies
                // at speed 5 along the attack's heading, and the owner becomes the parent that it
                // will not damage. An attack from farther away breaks the crate through Death.
                MainForm.SetOfSound("hitLight");
                Attack a = (Attack)b;
                if (this.ReCollied(a.Parent, 1.2f))
                {
                    this._speed = 5f;
                    this._direction = a.Direction;
                    this._v = Poler(_direction, _speed);
                    this.state = STATE.Move;
                    this.parent = a.Parent;
                }
                else
                {
                    Death();
                }
            }
            else if (b is Charctor)
            {
                // Only a moving crate hurts, and never the character that launched it. The damage
                // effect carries the crate's heading, every collected effect goes to the
                // character, and the crate then breaks.
                if (this.state == STATE.Move && !this.parent.Equals(b))
                {
                    EffectDamage ed = new EffectDamage(20, 20, true, _direction);
                    this.effectList.Add(ed);
                    foreach (Effect e in this.effectList)
                        ((Charctor)b).SetEffect(e);
                    Death();
                }
            }
            else if (b is Box)
            {
                // When either crate is moving, both break, each through its own Death and tile
                // check. Two resting crates ignore each other.
                Box a = (Box)b;
                if (IsMove() || a.IsMove())
                {
                    Death();
                    a.Death();
                }
            }
        }

        /// <summary>
        /// Circle overlap test with both radii multiplied by the parameter, which hides the _scale
        /// member that Fall shrinks. For radii 16 and 10 at 1.2 the limit is 31.2, so centres 30
        /// apart count as touching, compared as squared distances.
        /// </summary>
        private bool ReCollied(BaseCharactor b, float _scale)
        {
            float p0x = this._position.X;
            float p0y = this._position.Y;

            float p1x = b.PositionX;
            float p1y = b.PositionY;

            float dx = (float)Math.Pow((double)(p0x - p1x), 2);
            float dy = (float)Math.Pow((double)(p0y - p1y), 2);

            //当たった場合
            if (dx + dy < Math.Pow((double)(this._hitRange * _scale + b.HitRange * _scale), 2))
            {
                return true;
            }
            else
            {
                return false;
            }
        }



        /// <summary>
        /// Boxの内容物をセットする
        /// </summary>
        /// <param name="i">boxの内容物を渡す</param>
        public void GetItem(Item i)
        {
            // Stores i as the crate's content. Death overwrites it on most rolls, but the
            // enemy-spawning band leaves whatever was stored here.
            this.item = i;
        }

        /// <summary>
        /// 停止中
        /// </summary>
        private void Stay()
        {

        }

        /// <summary>
        /// 発射中
        /// </summary>
        private void Move()
        {
            //実際の移動
            this._position += this._v;

            //回転してる感じを出す
            while (_direction < 0)
                _direction += 360;
            // Together with the loop above, this wraps the heading into 0–360; -90 becomes 270 and
            // selects the frame at x 240, while headings under 180 select 208.
            while (_direction > 360)
                _direction -= 360;
            //回転してる感じよろ
            if (_direction < 180)
                _rect.X = 208;
            else
                _rect.X = 240;
        }

        /// <summary>
        /// 死んだ
        /// </summary>
        private void Dead()
        {

        }

        /// <summary>
        /// 死んだか調べる
        /// </summary>
        /// <returns>死んでいたら真</returns>
        public bool IsDead()
        {
            if (this.state == STATE.Dead)
                return true;
            else return false;
        }

        /// <summary>
        /// ColledAction uses this to decide whether two touching crates break each other.
        /// </summary>
        public bool IsMove()
        {
            if (this.state == STATE.Move)
                return true;
            else return false;
        }

        /// <summary>
        /// Shrinks the drawing scale by 10% per frame. Starting from 1, the scale reaches 0.0097
        /// after 44 frames, and the crate then counts as dead.
        /// </summary>
        private void Fall()
        {
            //描画が小さくなったら消す
            _scale *= 0.9f;
            if (_scale <= 0.01f)
            {
                state = STATE.Dead;
            }
        }


        /// <summary>
        /// 死ぬ
        /// Box内のアイテムをランダムで定めておく。
        /// </summary>
        public override void Death()
        {
            // A position off the grid gives X = -1, and the short-circuit stops the map from being
            // indexed with it. Contents are rolled only over a tile whose Flag is set; otherwise
            // the fall sound plays and the crate enters Fall.
            System.Drawing.Point p = MapChip.PositionConvert(this);
            if (p.X != -1 && map[p.X, p.Y].Flag)
            {
                //消える
                this.state = STATE.Dead;

                //アイテムをランダムで出す
                int r = randomCore.Next(0, 125);
                // Each constructor call assigns f and passes that same value as the animation
                // flag; only the second band passes true.
                bool f;
                if (r < 5)
                    this.item = new ItemGungnir("meny", 32, 32, this._position, f = false);
                else if (r < 15)
                    this.item = new ItemUnzan("unzan", 32, 32, this._position, f = true);
                else if (r < 30)
                    this.item = new ItemMeat("meat", 32, 32, this._position, f = false);
                else if (r < 50)
                    this.item = new ItemKanameishi("meny", 32, 32, this._position, f = false);
                else if (r < 65)
                    this.item = new ItemMunenMusou("meny", 32, 32, this._position, f = false);
                else if (r < 75)
                    this.item = new ItemSpellCard("meny", 32, 32, this._position, f = false);
                else if (r < 80)
                    this.item = new ItemPendant("meny", 32, 32, this._position, f = false);
                else if (r < 85)
                    this.item = new ItemIbukiHisago("meny", 32, 32, this._position, f = false);
                else if (r < 90)
                    this.item = new ItemPoisonMash("meny", 32, 32, this._position, f = false);
                else if (r < 95)
                    this.item = new ItemOpticalCamouflage("meny", 32, 32, this._position, f = false);
                else if (r < 100)
                    this.item = new ItemRepentBar("meny", 32, 32, this._position, f = false);
                else if (r < 105)
                    this.item = new ItemKoboldSpread("meny", 32, 32, this._position, f = false);
                else if (r < 120)
                {
                    EnemyYoshika str = new EnemyYoshika("yoshika", this._position, map);
                    MainForm.AddReserved(str);
                }
                else
                    this.item = new ItemDiet("meny", 32, 32, this._position, f = false);

            }else{
                //落下ゥゥゥ
                MainForm.SetOfSound("fall");
                state = STATE.Fall;
            }
        }
    }
}
