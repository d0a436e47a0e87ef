/*
 * Builds the on-screen status panels and floating indicators as BaseWindow subclasses, each
 * updated and drawn once per frame. CharactorParameterWindow is one player's corner panel. It
 * holds small value-type gauges for stamina and charge, along with a weight icon, the held item,
 * the win count, and an optional character-specific AnotherParameterWindow that it positions,
 * updates and draws in turn. NewclearParameterWindow and TenkoParameterWindow are two such extras.
 * The remaining windows are short-lived: an attack animation, a general timed animation, rising
 * damage digits, and life bars that follow a character or sit at the top of the screen. Each of
 * these sets state to Delete when its time is up.
 */
using System.Collections.Generic;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Color = System.Drawing.Color;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;
using SizeF = System.Drawing.SizeF;
using PointF = System.Drawing.PointF;
using System.Drawing;
using System.Windows.Forms;
namespace AltaZa
{
    class CharactorParameterWindow : BaseWindow
    {
        /// <summary>
        /// The three gauge structs are value types held in fields, so their Initialize and Update
        /// calls change those fields in place. Copying a gauge into a local variable would update
        /// only the copy.
        /// </summary>
        private struct CharaIconWindow
        {
            //キャラクターアイコン用データ
            public MyTexture t;
            public SizeF size;
            public Color4 c;

            public void Initialize(Charctor c)
            {
                // Loads the icon texture named after the character, drawn at 96 by 96.
                t = new MyTexture();
                t.name = c.CharaName;
                size = new SizeF(96, 96);
                MainForm.SearchOfTexture(ref t, "icon");
                this.c.Initialize();
            }
        }

        private struct StaminaWindow
        {
            //スタミナ用データ
            public MyTexture t;
            public Rectangle rect;
            public SizeF size;

            public void Initialize()
            {
                t = new MyTexture();
                t.name = "state";
                rect = new Rectangle(0, 176, 96, 32);
                size = new SizeF(0, 16);
                MainForm.SearchOfTexture(ref t, "window");
            }

            public void Update(Charctor c)
            {
                if (c.Stamina < 0) 
                {
                    size.Width = 0;
                }
                else
                {
                    // Width scales stamina out of 100 across the 96-pixel cell, so stamina 50
                    // gives 48. Negative stamina shows nothing.
                    size.Width = rect.Width * (c.Stamina / 100f);
                }
            }
        }

        private struct ChargeWindow
        {
            //気チャージ用データ
            public MyTexture t;
            public Rectangle rect;
            public SizeF size;
            public PointF _position;
            public Color4 col;
            /// <summary>
            /// Counts frames spent at exactly full charge; it drives the blink.
            /// </summary>
            private int frameCount;

            public void Initialize()
            {
                t = new MyTexture();
                t.name = "state";
                rect = new Rectangle(0, 176, 96, 32);
                size = new SizeF(0, 8);
                MainForm.SearchOfTexture(ref t, "window");
                col.Initialize();
            }
            public void Update(Charctor c)
            {
                if (c.Charges < 0)
                {
                    size.Width = 0;
                }
                else if (c.Charges >= 100)
                {
                    size.Width = 96;
                }
                else
                {
                    // Below full, the source crop is cut to the same width, so the cell is trimmed
                    // rather than squeezed. Charge 25 gives width 24 for both.
                    size.Width = 96f * (c.Charges / 100f);
                    this.rect.Width = (int)size.Width;
                }

                // Only an exact value of 100 blinks: the colour goes black on even frames and is
                // reset on odd ones. Any other value keeps it reset.
                if (c.Charges == 100)
                {
                    frameCount++;
                    if (frameCount % 2 == 0) //交互で点滅させる
                    {
                        col.Red = 0;
                        col.Blue = 0;
                        col.Green = 0;
                    }
                    else
                    {
                        col.Initialize();
                    }
                }
                else
                {
                    col.Initialize();
                }
            }
        }

        //キャラクターのアイコンを表示
        CharaIconWindow icon;
        //スタミナを表示する
        StaminaWindow stamina;
        //気チャージを表示する
        ChargeWindow charge;
        //固有データ用ウィンドウの有無
        bool hasAnother;
        /// <summary>
        /// Extra panel taken from the target's HasAnotherWindow; it is used only when hasAnother is
        /// set.
        /// </summary>
        AnotherParameterWindow anotherWindow;

        //天子気象用のデータ
        MyTexture weightTex;
        /// <summary>
        /// Cell of the weight icon, picked from one of three columns by weight.
        /// </summary>
        Rectangle weightRec;

        //左上の数値
        PointF scorePos;

        //気象用のポジション
        PointF weightPos;
        //アイテム用ポジション
        PointF itemPos;

        //出典作品の文字
        MyTexture wordTex;
        Rectangle wordRec;

        /// <summary>
        /// Backing field for Target, which only this class can set.
        /// </summary>
        private Charctor cl;
        //uniquestateを呼ぶためのターゲットデータ
        public Charctor Target
        {
            private set { cl = value; }
            get { return cl; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="name">テクスチャ名</param>
        /// <param name="pos">位置</param>
        /// <param name="s">大きさ</param>
        /// <param name="_target">キャラクター</param>
        /// <param name="number">該当プレイヤー番号</param>
        public CharactorParameterWindow(string name, PointF pos,
            SizeF s, Charctor _target, int number)
            : base(name, pos)
        {
            wordTex = new MyTexture();
            wordTex.name = "moji";
            MainForm.SearchOfTexture(ref this.wordTex, "window");

            //文字だよ文字
            switch (_target.FromTitle)
            {
                // Each title picks a 128-pixel cell from the word texture, four per row, reading
                // left to right and then down. A title not listed leaves wordRec unchanged.
                case FROMTITLE.紅魔郷:
                    wordRec = new Rectangle(0, 0, 128, 128);
                    break;
                case FROMTITLE.妖々夢:
                    wordRec = new Rectangle(128, 0, 128, 128);
                    break;
                case FROMTITLE.萃夢想:
                    wordRec = new Rectangle(256, 0, 128, 128);
                    break;
                case FROMTITLE.永夜抄:
                    wordRec = new Rectangle(384, 0, 128, 128);
                    break;
                case FROMTITLE.花映塚:
                    wordRec = new Rectangle(0, 128, 128, 128);
                    break;
                case FROMTITLE.風神録:
                    wordRec = new Rectangle(128, 128, 128, 128);
                    break;
                case FROMTITLE.地霊殿:
                    wordRec = new Rectangle(256, 128, 128, 128);
                    break;
                case FROMTITLE.緋想天:
                    wordRec = new Rectangle(384, 128, 128, 128);
                    break;
                case FROMTITLE.星蓮船:
                    wordRec = new Rectangle(0, 256, 128, 128);
                    break;
                case FROMTITLE.霊夢:
                    wordRec = new Rectangle(128, 256, 128, 128);
                    break;
                case FROMTITLE.魔理沙:
                    wordRec = new Rectangle(256, 256, 128, 128);
                    break;
                case FROMTITLE.DB:
                    wordRec = new Rectangle(384, 256, 128, 128);
                    break;
            }
            //固有データ用のウィンドウが存在するならば取得する。
            if ((anotherWindow = _target.HasAnotherWindow) != null) hasAnother = true;

            //ターゲットの登録とポジションの確定。直書き11行は反吐がでる
            Target = _target;
            // number is the player slot and picks a screen corner: 0 top-left, 1 top-right, 2
            // bottom-left, 3 bottom-right. Top panels put the weight icon 48 below and the win
            // count 96 below; bottom panels put them 96 and 116 above. The item slot sits 64 from
            // the weight icon toward the screen centre. Any other number leaves these positions as
            // they were.
            switch (number)
            {
                case 0:
                    this._position = new PointF(48, 48);
                    weightPos = new PointF(this._position.X - 48, this._position.Y + 48);
                    itemPos = new PointF(weightPos.X + 64, weightPos.Y);
                    scorePos = new PointF(this._position.X, this._position.Y + 96);
                    if (hasAnother)
                    {
                        anotherWindow.SetPosition(0, _position);
                    }
                    break;

                case 1:
                    this._position = new PointF(582, 48);
                    weightPos = new PointF(this._position.X + 16, this._position.Y + 48);
                    itemPos = new PointF(weightPos.X - 64, weightPos.Y);
                    scorePos = new PointF(this._position.X, this._position.Y + 96);
                    if (hasAnother)
                    {
                        anotherWindow.SetPosition(1, _position);
                    }
                    break;

                case 2:
                    this._position = new PointF(48, 430);
                    weightPos = new PointF(this._position.X - 48, this._position.Y - 96);
                    itemPos = new PointF(weightPos.X + 64, weightPos.Y);
                    scorePos = new PointF(this._position.X, this._position.Y - 116);
                    if (hasAnother)
                    {
                        anotherWindow.SetPosition(2, _position); 
                    }
                    break;
                case 3:
                    this._position = new PointF(582, 430);
                    weightPos = new PointF(this._position.X + 16, this._position.Y - 96);
                    itemPos = new PointF(weightPos.X - 64, weightPos.Y);
                    scorePos = new PointF(this._position.X, this._position.Y - 116);
                    if (hasAnother)
                    {
                        anotherWindow.SetPosition(3, _position);
                    }
                    break;
            }

            //背景セット
            this.SetOfBack();

            //既定値入力。
            this._size = new SizeF(96, 96);
            MainForm.SearchOfTexture(ref this._t, "window");

            // The gauges are set up only after Target is assigned, because the icon reads its
            // name.
            stamina.Initialize();
            icon.Initialize(Target);
            charge.Initialize();

            weightTex = new MyTexture();
            weightTex.name = "state";
            MainForm.SearchOfTexture(ref weightTex, "window");
            // Weight below 40 uses column 128, below 50 uses 160, and otherwise 192, so weight 45
            // picks 160. Update repeats this choice every frame, so weight changes show on screen.
            weightRec = new Rectangle(128, 0, 32, 32);
            //体重に応じた初期値をセット
            if (Target.Weight < 40)
            {
                weightRec.X = 128;
            }
            else if (Target.Weight < 50)
            {
                weightRec.X = 160;
            }
            else
            {
                weightRec.X = 192;
            }
        }
        public override void Update()
        {
            base.Update();
            stamina.Update(Target);
            charge.Update(Target);
            // The extra panel is updated only when one exists.
            if (this.hasAnother) this.anotherWindow.Update();

            if (Target.Weight < 40)
            {
                weightRec.X = 128;
            }
            else if (Target.Weight < 50)
            {
                weightRec.X = 160;
            }
            else
            {
                weightRec.X = 192;
            }
        }

        /// <summary>
        /// 描画。
        /// </summary>
        public override void Draw()
        {
            //まずは自分
            base.Draw();
            //文字データ
            MainForm._sprite.Draw2D(this.wordTex.texture,
                this.wordRec, this._size, 
                new PointF(_rect.Width / 2f, _rect.Height / 2f), _drawTheta,
            new PointF(_position.X, _position.Y),
            Color.FromArgb(c.Alpha, c.Red, c.Green, c.Blue));

            //キャラクターアイコン
            MainForm._sprite.Draw2D(icon.t.texture, Rectangle.Empty,
                icon.size, new PointF(64, 64), 0,
                new PointF(_position.X, _position.Y),
                Color.FromArgb(c.Alpha, c.Red, c.Green, c.Blue));

            //スタミナゲージ
            MainForm._sprite.Draw2D(stamina.t.texture, stamina.rect, stamina.size,
                PointF.Empty, 0, new PointF(_position.X - 48, _position.Y + 20), Color.White);

            //気チャージゲージ
            MainForm._sprite.Draw2D(charge.t.texture, charge.rect, charge.size,
                PointF.Empty, 0, new PointF(_position.X - 48, _position.Y + 36),
                Color.FromArgb(charge.col.Red, charge.col.Green, charge.col.Blue));

            //体重
            MainForm._sprite.Draw2D(weightTex.texture, weightRec, new SizeF(32,32),
                PointF.Empty, 0, weightPos, Color.White);

            //アイテム
            if (Target.Item != null)
            {
                // The item cell is drawn only while Target holds an item.
                MainForm._sprite.Draw2D(Target.Item.Texture, Target.Item.Rectangle, new SizeF(32, 32),
                    PointF.Empty, 0, itemPos, Color.White);
            }

            //固有データ用のアレがあるならば
            if (hasAnother) this.anotherWindow.Draw();

            // The dead overlay is drawn after every gauge, so it covers them. It comes before the
            // win count, which therefore stays visible.
            if (Target.IsDead())
            {
                MainForm._sprite.Draw2D(this._t.texture, new Rectangle(128, 128, 128, 128), this._size,
                    new PointF(_rect.Width / 2f, _rect.Height / 2f), _drawTheta,
                    new PointF(_position.X, _position.Y),
                    Color.FromArgb(200, c.Red, c.Green, c.Blue));
            }
            //最後に勝ち星を描く

            MainForm._sprite.Draw2D(MainForm.code.Texture, MainForm.code.Number(this.Target.Parent.WinCount),
                new SizeF(48, 48), new PointF(16, 16), 0,
                this.scorePos,
                Color.Black);
        }
        /// <summary>
        /// Chooses the background cell from the owner's team along the top row of the window
        /// texture. The constructor calls it after Target is set, since it reads Target.Parent. A
        /// team not listed keeps the current _rect.
        /// </summary>
        private void SetOfBack()
        {
            switch (Target.Parent.Team)
            {
                case TEAM.Red:
                    this._rect = new Rectangle(0, 0, 128, 128);
                    break;

                case TEAM.Blue:
                    this._rect = new Rectangle(128, 0, 128, 128);
                    break;

                case TEAM.Yellow:
                    this._rect = new Rectangle(256, 0, 128, 128);
                    break;

                case TEAM.Green:
                    this._rect = new Rectangle(384, 0, 128, 128);
                    break;
            }
        }
    }

    /// <summary>
    /// Base class for character-specific extra panels. SetPosition does nothing here, so any
    /// subclass that needs placement overrides it.
    /// </summary>
    public class AnotherParameterWindow : BaseWindow
    {
        private Charctor target;
        public AnotherParameterWindow(string name, PointF pos, Charctor c)
            : base(name, pos)
        {
            this.target = c;
            MainForm.SearchOfTexture(ref this._t, "window");
        }
        public virtual void SetPosition(int number, PointF cpwPos) { }
    }

    class NewclearParameterWindow : AnotherParameterWindow
    {
        /// <summary>
        /// Source cell of the energy bar, one row below the frame; its width carries the gauge
        /// value.
        /// </summary>
        Rectangle barRect;
        private Utsuho oku;
        public NewclearParameterWindow(PointF pos, Charctor c)
            : base("state", pos, c)
        {
            this._rect = new Rectangle(0, 64, 128, 32);
            this.barRect = new Rectangle(this._rect.X,
                this._rect.Y + 32, 0, 32);
            // Update reads oku.Joule every frame, so c must be a Utsuho.
            this.oku = c as Utsuho;
            this._size = new SizeF(128, 32);
        }
        public override void Update()
        {
            base.Update();
            // Joule is mapped onto 128 pixels against a full scale of 1020, so Joule 510 gives 64.
            if (oku.Joule <= 0)
                barRect.Width = 0;
            else
                barRect.Width = (int)(128f * (oku.Joule / 1020f));
        }
        /// <summary>
        /// Left-side slots place the bar 64 right of the panel position. Right-side slots start it
        /// 192 left, so its 128-pixel width ends 64 left of the panel. Top slots raise it by 32;
        /// bottom slots keep the panel's Y.
        /// </summary>
        public override void SetPosition(int number, PointF cpwPos)
        {
            switch (number)
            {
                case 0:
                    _position = new PointF(cpwPos.X + 64, cpwPos.Y - 32);
                    break;

                case 1:
                    _position = new PointF(cpwPos.X - 192, cpwPos.Y - 32);
                    break;

                case 2:
                    _position = new PointF(cpwPos.X + 64, cpwPos.Y);
                    break;

                case 3:
                    _position = new PointF(cpwPos.X - 192, cpwPos.Y);
                    break;
            }
        }
        public override void Draw()
        {
            // Nothing is drawn until the texture is loaded and drawing is enabled. The layers go
            // black backing first, then the bar, then the frame on top.
            if (this._t.texture != null && this._drawFlag)
            {
                //背景
                MainForm._sprite.Draw2D(this._t.texture,
                    new Rectangle(0, 176, 128, 32), this._size,
                    PointF.Empty, this._drawTheta, this._position,
                    Color.Black);
                //ゲージ
                MainForm._sprite.Draw2D(this._t.texture,
                    barRect, new SizeF(barRect.Width, 32), PointF.Empty,
                    this._drawTheta, this._position,
                    Color.FromArgb(c.Alpha, c.Red, c.Green, c.Blue));
                //枠
                MainForm._sprite.Draw2D(this._t.texture,
                    this._rect, this._size, PointF.Empty, this._drawTheta, this._position,
                    Color.FromArgb(c.Alpha, c.Red, c.Green, c.Blue));
            }
        }
    }
    class TenkoParameterWindow : AnotherParameterWindow
    {
        private Tenko tenko;
        public TenkoParameterWindow(PointF pos, Charctor c)
            : base("state", pos, c)
        {
            // tenko must be a Tenko, because Draw reads its Level and Parent.
            this.tenko = c as Tenko;
            this._rect = new Rectangle(32, 32, 24, 24);
        }
        public override void Draw()
        {
            base.Draw();
            float widthOffset = 0;
            // Left-side slots lay the markers out to the right, and right-side slots lay them out
            // to the left.
            switch (tenko.Parent.PlayerNumber)
            {
                case 0:
                case 2:
                    widthOffset = 24;
                    break;

                case 1:
                case 3:
                    widthOffset = -24;
                    break;
            }

            // Draws Level minus one markers spaced by widthOffset. At level 3 in slot 0 they sit
            // 24 and 48 pixels right; at level 1 or below, none are drawn.
            for (int i = 1; i < tenko.Level; i++)
            {
                MainForm._sprite.Draw2D(this._t.texture,
                    this._rect, this._size,
                    new PointF(_rect.Width / 2f, _rect.Height / 2f), this._drawTheta,
                    new PointF(_position.X + widthOffset * i, _position.Y),
                    Color.FromArgb(c.Alpha, c.Red, c.Green, c.Blue));
            }
        }

        /// <summary>
        /// Offsets from the panel position: 64 toward the screen centre, then 32 up for top slots
        /// or 32 down for bottom slots.
        /// </summary>
        public override void SetPosition(int number, PointF cpwPos)
        {
            switch (number)
            {
                case 0:
                    _position = new PointF(cpwPos.X + 64, cpwPos.Y - 32);
                    break;

                case 1:
                    _position = new PointF(cpwPos.X - 64, cpwPos.Y - 32);
                    break;

                case 2:
                    _position = new PointF(cpwPos.X + 64, cpwPos.Y + 32);
                    break;

                case 3:
                    _position = new PointF(cpwPos.X - 64, cpwPos.Y + 32);
                    break;
            }
        }
    }
    class AttackEffectWindow : BaseWindow
    {
        private float scale;
        private int animationFrame;
        private int animationPattern;
        private int frameCount;

        public AttackEffectWindow(string name, PointF pos, float _scale)
            : base(name, pos)
        {
            //画像を探してアニメの初期化
            MainForm.SearchOfTexture(ref this._t, "object");
            animationFrame = 0;
            _rect = new Rectangle(0, 0, 64, 64);
            frameCount = 0;
            _size = SizeF.Empty;
        }
        public override void Update()
        {
            frameCount++;
            // Every third frame shows the next 64-pixel cell. Updates 3, 6, 9 and 12 show X at 0,
            // 64, 128 and 192; at update 12 the frame index reaches 4 and the window is marked
            // Delete.
            if (frameCount % 3 == 0)
            {
                _rect.X = _rect.Width * animationFrame++;
                if (this.animationFrame > 3)
                {
                    this.state = STATE.Delete;
                }
            }
        }
    }
    class SomeObjectWindow : BaseWindow
    {
        private bool isEndless;
        private float _scale;
        private int animationFrame;
        private int animationPattern;
        private int animationFrameMax;
        private int frameCount;
        private int changeFrame;

        /// <summary>
        /// 四つのうちの任意の場所に対して指定したアニメーションで描くウィンドウを作る
        /// </summary>
        /// <param name="objectName">テクスチャファイル名</param>
        /// <param name="name">テクスチャ名</param>
        /// <param name="pos">位置</param>
        /// <param name="scale">拡大縮小値</param>
        /// <param name="frameMax">アニメの最大数</param>
        /// <param name="time">表示時間</param>
        /// <param name="frameChangeInterval">アニメーションの移行間隔</param>
        /// <param name="rect">使用するテクスチャの範囲</param>
        /// <param name="isEnd">無限ループフラグ</param>
        public SomeObjectWindow(string objectName, string name, PointF pos, float scale
            , int frameMax, int time, int frameChangeInterval, Rectangle rect, bool isEnd)
            : base(name, pos)
        {
            //登録
            MainForm.SearchOfTexture(ref this._t, objectName);
            //アニメは0番からスタート
            this.animationFrame = 0;
            animationFrameMax = frameMax;
            changeFrame = frameChangeInterval;
            this._scale = scale;
            this._rect = rect;

            frameCount = 0;
            this._size = new SizeF(_rect.Width, _rect.Height);
            _time = time;

            isEndless = isEnd;
        }
        public override void Update()
        {
            if (this.state == STATE.Stay)
            {
                this.Stay();
            }
        }

        private void Stay()
        {
            frameCount++;
            // Advances one cell every changeFrame frames and stops at animationFrameMax;
            // changeFrame must be nonzero because it is the modulus. X is recomputed from zero, so
            // the rect's starting X is used only before the first step.
            if (frameCount % changeFrame == 0 && animationFrame < animationFrameMax)
            {
                animationFrame++;
                _rect.X = animationFrame * _rect.Width;
            }

            // The window lives while frameCount stays at or below _time.
            if (this.frameCount > this._time)
            {
                this.state = STATE.Delete;
            }
        }
    }

    class DamageWindow : BaseWindow
    {
        /// <summary>
        /// Largest value shown; larger inputs are clamped to it.
        /// </summary>
        private const float MAXDAMAGE = 9999;
        private const int WIDTH = 12;
        private const int HEIGHT = 16;
        List<Rectangle> rects = new List<Rectangle>();

        public DamageWindow(float damage, PointF pos)
            : base("damage", pos)
        {
            MainForm.SearchOfTexture(ref this._t, "window");
            //ダメージを取得して10倍
            damage *= 10;

            // Damage is scaled by ten first, so 60 becomes 600 and turns red. Negative damage
            // turns green and is shown as its absolute value.
            if (damage > 500)
            {
                c.Red = 255;
                c.Blue = 0;
                c.Green = 0;
            }
            else if (damage < 0)
            {
                c.Red = 0;
                c.Blue = 0;
                c.Green = 255;
                damage *= -1;
            }
            // Digits are emitted from the highest rank down, and each GetNumber call subtracts its
            // share from damage, so 235 yields 2, 3 and 5.
            for (int i = GetRank(ref damage); i > 0; i--)
            {
                Rectangle r = new Rectangle(WIDTH * GetNumber(ref damage, i), 0, WIDTH, HEIGHT);
                rects.Add(r);
            }
        }

        private int GetRank(ref float data)
        {

            // Values up to 1 are raised to 1, so zero damage still shows a single digit.
            if (data <= 1)
            {
                data = 1;
                return 1;
            }
            else if (data > MAXDAMAGE)
            {
                // Clamped to 9999 with rank 6, so the display gets six cells whose first two are
                // zero.
                data = MAXDAMAGE;
                return 6;
            }
            else
            {

                // Counts the powers of ten that do not exceed data: 235 passes 1, 10 and 100,
                // giving 3.
                int i = 1;
                int cnt = 0;
                while (data >= i)
                {
                    cnt++;
                    i *= 10;
                }
                return cnt;
            }
        }

        private int GetNumber(ref float data, int rank)
        {
            int i = 1;
            int cnt = 0;
            // i becomes 10 to the power rank minus 1. Subtracting it as often as possible leaves
            // the digit in cnt and, through ref, the remainder in data.
            for (int j = 0; j < rank - 1; j++) i *= 10;
            while (data >= i)
            {
                data -= i;
                cnt++;
            }
            return cnt;
        }
        public override void Update()
        {
            _time++;
            // Rises 4 pixels per update while _time is below 5, and is marked Delete once _time
            // passes 50.
            if (_time < 5) _position.Y -= 4;
            if (_time > 50) state = STATE.Delete;
        }
        public override void Draw()
        {
            int length = rects.Count;
            bool isEven = (length % 2 == 0);
            int halfLength = length / 2;
            PointF pos = _position;
            for (int i = 0; i < length; i++)
            {
                // Digits are spaced 10 apart around _position, starting half the count to the
                // left, so three digits sit at -10, 0 and 10. Even counts shift a further 2 left.
                pos = new PointF(_position.X + (i - halfLength) * 10, _position.Y);
                if (isEven)
                {
                    pos.X -= 2.0f;
                }
                PutitDraw(rects[i], pos);
            }
        }

        private void PutitDraw(Rectangle r, PointF p)
        {
            MainForm._sprite.Draw2D(this._t.texture, r, this._size,
                new PointF(_rect.Width / 2f, _rect.Height / 2f), this._drawTheta,
                new PointF(p.X, p.Y),
                Color.FromArgb(c.Alpha, c.Red, c.Green, c.Blue));
        }
    }

    class LifeBarWindow : BaseWindow
    {
        private Charctor cm;
        public Charctor Parent
        {
            private set { cm = value; }
            get { return cm; }
        }

        private EffectHPSystem cn;
        public EffectHPSystem HP
        {
            private set { cn = value; }
            get { return cn; }
        }

        /// <summary>
        /// HP at construction, used as the full-bar reference.
        /// </summary>
        private readonly float Max_Hp;
        Color col;
        SizeF lifeBerSize;
        SizeF lifeBerFrameSize;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LifeBarWindow(EffectHPSystem ef, Charctor p)
            : base("state", PointF.Empty)
        {
            MainForm.SearchOfTexture(ref this._t, "window");
            this.Parent = p;
            this.HP = ef;
            Max_Hp = ef.HP;

            // Single-texel source cell that each bar is drawn from, at the sizes set below.
            _rect = new Rectangle(11, 183, 1, 1);
            // Frame width grows with max HP at 42 pixels per 1000, so max 1500 gives 63. The inner
            // bar is 2 pixels shorter in height, leaving a one-pixel border.
            this.lifeBerFrameSize = new SizeF(42 * (this.Max_Hp / 1000), 7);
            this.lifeBerSize = new SizeF(42 * (HP.HP / 1000), 5);
            this._drawFlag = p.DrawFlag;
        }
        public override void Update()
        {

            //まずはエフェクト側のHPからゲージの大きさを計算
            if (this.HP.HP <= 0 || Parent.IsDead())
            {
                this.state = STATE.Delete;
            }
            else
            {
                // Inner width follows current HP on the same scale, minus 2 for the border.
                this.lifeBerSize.Width = 42 * (this.HP.HP / 1000) - 2;
            }
            // Colour bands by HP fraction: above half is white, above 0.3 yellow, otherwise red. A
            // fraction of 0.4 gives yellow.
            float rank = this.HP.HP / this.Max_Hp;
            // Alpha and visibility track the parent every frame.
            c.Alpha = Parent.c.Alpha;

            /*
             * 5割を超えたら白、3割を超えたら黄、それ以下が赤
             */

            if (rank > 0.5f) col = Color.White;
            else if (rank > 0.3f) col = Color.Yellow;
            else col = Color.Red;
            this._drawFlag = Parent.DrawFlag;
        }

        public override void Draw()
        {
            // The frame sits 21 pixels above the parent and the bar 20 above, starting one pixel
            // in from the frame's left edge, which is computed from the frame width.
            if (this._drawFlag)
            {
                //枠全体
                MainForm._sprite.Draw2D(this._t.texture, _rect,
                    this.lifeBerFrameSize, new PointF(0.5f, 0), 0,
                    new PointF(Parent.PositionX, Parent.PositionY - 21),
                    Color.FromArgb(c.Alpha, Color.Black));
                //枠内
                MainForm._sprite.Draw2D(this._t.texture, _rect,
                    this.lifeBerSize, PointF.Empty, 0,
                    new PointF(Parent.PositionX - lifeBerFrameSize.Width / 2 + 1, Parent.PositionY - 20),
                    Color.FromArgb(c.Alpha, col));
            }
        }
    }
    class BossLifeBarWindow : BaseWindow
    {
        private Charctor co;
        public Charctor Parent
        {
            private set { co = value; }
            get { return co; }
        }

        private EffectHPSystem cp;
        public EffectHPSystem HP
        {
            private set { cp = value; }
            get { return cp; }
        }

        private readonly float Max_Hp;
        Color col;
        SizeF lifeBerSize;
        SizeF lifeBerFrameSize;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BossLifeBarWindow(EffectHPSystem ef, Charctor p)
            : base("state", PointF.Empty)
        {
            MainForm.SearchOfTexture(ref this._t, "window");
            this.Parent = p;
            this.HP = ef;
            Max_Hp = ef.HP;

            _rect = new Rectangle(11, 183, 1, 1);
            // Fixed 420 by 21 frame at (320, 30), independent of max HP.
            this.lifeBerFrameSize = new SizeF(420, 21);
            this.lifeBerSize = new SizeF(420, 19);
            // _drawFlag is copied from the parent only here, not in Update.
            this._drawFlag = p.DrawFlag;

            this.PositionX = 320;
            this.PositionY = 30;
        }
        public override void Update()
        {
            //まずはエフェクト側のHPからゲージの大きさを計算
            if (this.HP.HP <= 0 || Parent.IsDead())
            {
                this.state = STATE.Delete;
            }
            else
            {
                // Width and colour both follow HP over Max_Hp. At 300 of 1200, rank 0.25 gives
                // width 103 and colour (255, 63, 63), so the bar fades from white at full HP
                // toward red near empty.
                this.lifeBerSize.Width = 420 * (this.HP.HP / Max_Hp) - 2;
                float rank = this.HP.HP / Max_Hp;
                col = Color.FromArgb(255, (int)(255 * rank), (int)(255 * rank));
            }
        }

        public override void Draw()
        {
            // The frame is always drawn, but the inner bar is skipped at zero HP.
            if (this._drawFlag)
            {
                //枠全体
                MainForm._sprite.Draw2D(this._t.texture, _rect,
                    this.lifeBerFrameSize, new PointF(0.5f, 0), 0,
                    new PointF(PositionX, PositionY - 21),
                    Color.FromArgb(c.Alpha, Color.Black));
                //枠内
                if (HP.HP > 0)
                {
                    MainForm._sprite.Draw2D(this._t.texture, _rect,
                        this.lifeBerSize, PointF.Empty, 0,
                        new PointF(PositionX - lifeBerFrameSize.Width / 2 + 1,
                            PositionY - 20),
                        Color.FromArgb(c.Alpha, col));
                }
            }
        }
    }
}
