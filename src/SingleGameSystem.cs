/*
 * Runs a cooperative single-player mode in which the players fight a boss and five random small
 * enemies, sharing one pool of respawns. The constructor loads the stage and start icon, then
 * calls InitializeGame. InitializeGame clears actors and windows, builds each player's character
 * with a life bar and a parameter window, makes two players friends, and queues the boss and
 * enemies. Update dispatches on the state. Playing updates actors and windows, respawns players,
 * removes dead actors and resolves collisions pairwise. The game moves to Finish when the boss's
 * Flag drops, or when no lives and no living characters remain. Finish then decides Win or Lose
 * from the boss.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AltaZa;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;

namespace AltaZa
{

    class SingleGameSystem : GameSystem
    {

        /// <summary>
        /// These are static. Playing switches to the SpellCard state whenever spellCard is
        /// non-null, and Render draws the matching overlay.
        /// </summary>
        private static SomeObjectWindow spellCard = null;
        private static SomeObjectWindow[] unisonIcon = new SomeObjectWindow[2];

        /// <summary>
        /// Keeps one countdown per player. When a character is found dead the countdown is set to
        /// 60 frames. When it reaches zero the character is reborn at its start tile if shared
        /// lives remain, and one life is spent.
        /// </summary>
        private class PlayerManager
        {
            private Player[] m_players;
            private int m_lifePoint;
            private int[] m_deadCount;
            private const int REBORNTIME = 60;

            public int LifePoint
            {
                get { return m_lifePoint; }
            }

            public PlayerManager(Player[] players,int life)
            {
                m_players = players;
                m_lifePoint = life;
                m_deadCount = new int[m_players.Length];
            }

            private void RebornCharactor(Player p)
            {
               // The spawn tile is column 4 + 2 × PlayerNumber on row 8, the same spot
               // InitializeGame uses; PlayerNumber 1 gives column 6.
               Vector2 pos = MapChip.PositionConvert(new Point(4 + p.PlayerNumber * 2, 8));
                p.Target.Reborn(pos);
                MainForm.AddReserved(p.Target);
                
            }

            public void Update()
            {
                for (int i = 0; i < m_players.Length; i++)
                {
                    // If the countdown expires with no lives left, nobody is reborn. On the next
                    // frame the counter is 0 and the character is still dead, so the 60-frame
                    // countdown starts over.
                    if (m_deadCount[i] > 0)
                    {
                        m_deadCount[i]--;
                        if (m_deadCount[i] <= 0)
                        {
                            if (m_lifePoint > 0)
                            {
                                RebornCharactor(m_players[i]);
                                m_lifePoint--;
                                
                            }
                        }
                    }
                    else if (m_players[i].Target.IsDead())
                    {
                        m_deadCount[i] = REBORNTIME;
                    }
                }

            }

        }

        private enum STAGE
        {
            Ice,
            Magma
        }
        /// <summary>
        /// DrawGame is fixed at 5, so Playing through Ready are 0–3, Start through Lose are 6–11,
        /// and no member has the value 4.
        /// </summary>
        private enum STATE
        {
            Playing,    //ゲームモード
            Finish,     //時間切れ
            End,        //ゲーム終了
            Ready,      //キャラクター選択
            DrawGame = 5,          //引き分け
            Start,      //スタート演出
            SpellCard,   //スペルカード演出
            UnisonAttack,   //合体奥義演出
            Win,
            Lose,
        }

        private GAMEMODE gamemode;
        private int time;
        private int endTime;
        private int ItemTime;
        private STATE state;
        private Button drawIcon;
        private Button startIcon;
        private MyTexture black = new MyTexture();
        private Dictionary<TEAM, List<Charctor>> teamDic;
        private TEAM winTeam;
        private int life;
        private Player[] players;
        private AltaZa.Enemy.BaseBoss boss = null;
        private PlayerManager m_pManager;


        /// <summary>
        /// A new list is made by each InitializeGame call. Enemies built afterwards take it as
        /// their shared friends list, and Playing prunes inactive ones from it.
        /// </summary>
        public static List<Charctor> EnemyList;
        
        public bool IsGameEnd
        {
            get
            {
                return state == STATE.End;
            }
        }
        public SingleGameSystem(MainForm p, int stageNum, int stage,
            Player[] player,int lifePoint)
             : base(p, stage, GAMEMODE.SingleBattleMode, false, false)
        {
            black.name = "blackBoard";
            MainForm.SearchOfTexture(ref black, "window");
            StageCreate(stage);
            startIcon = new Button("word", new Rectangle(240, 360, 440, 120), new Vector2(320, 220), 0);
            startIcon.DrawFlag = false;
            startIcon.Scale = 1;
            players = player;
            life = lifePoint;
            // lifePoint becomes one pool shared by all players, not a per-player count.
            m_pManager = new PlayerManager(players,life);
            InitializeGame();
        }
        public override void InitializeGame()
        {
            MapChip[,] map = stage.MapData;
            // Clearing windows and actors first lets InitializeGame double as a restart, which
            // DrawGame uses.
            GameSystem.windowTask.Clear();
            MainForm.actors.Clear();
            map.Initialize();
            teamDic = new Dictionary<TEAM, List<Charctor>>();
            Vector2 pos = MapChip.PositionConvert(new Point(4, 9));
            // One parameter-window position per loop index; two are given.
            PointF[] windowPos = new PointF[2] { new PointF(170,350),
                new PointF(466,370)};
            for (int i = 0; i < players.Length; i++)
            {
                pos = MapChip.PositionConvert(new Point(4 + players[i].PlayerNumber * 2, 8));
                Charctor charaTemp = null;
                switch (players[i].CharaName)
                {
                    case "reimu":
                        charaTemp = new Reimu("reimu", pos, map);
                        break;
                    case "marisa":
                        charaTemp = new Marisa("marisa", pos, map);
                        break;
                    case "chirno":
                        charaTemp = new Chirno("chirno", pos ,map);
                        break;
                    case "meirin":
                        charaTemp = new Meirin("meirin", pos, map);
                        break;
                    case "sakuya":
                        charaTemp = new Sakuya("sakuya", pos, map);
                        break;
                    case "remilia":
                        charaTemp = new Remilia("remilia", pos, map);
                        break;
                    case "flan":
                        charaTemp = new Flan("flan", pos, map);
                        break;
                    case "lety":
                        charaTemp = new Lety("lety", pos, map);
                        break;
                    case "alice":
                        charaTemp = new Alice("alice", pos, map);
                        break;
                    case "youmu":
                        charaTemp = new Youmu("youmu", pos, map);
                        break;
                    case "yuyuko":
                        charaTemp = new Yuyuko("yuyuko", pos, map);
                        break;
                    case "ran":
                        charaTemp = new Ran("ran", pos, map);
                        break;
                    case "yukari":
                        charaTemp = new Yukari("yukari", pos, map);
                        break;
                    case "udonge":
                        charaTemp = new Udonge("udonge", pos, map);
                        break;
                    case "eirin":
                        charaTemp = new Eirin("eirin", pos, map);
                        break;
                    case "moko":
                        charaTemp = new Moko("moko", pos, map);
                        break;
                    case "suika":
                        charaTemp = new Suika("suika", pos, map);
                        break;
                    case "aya":
                        charaTemp = new Aya("aya", pos, map);
                        break;
                    case "tewi":
                        charaTemp = new Tewi("tewi", pos, map);
                        break;
                    case "yuka":
                        charaTemp = new Yuka("yuka", pos, map);
                        break;
                    case "eiki":
                        charaTemp = new Eiki("eiki", pos, map);
                        break;
                    case "minoriko":
                        charaTemp = new Minoriko("minoriko", pos, map);
                        break;
                    case "nitori":
                        charaTemp = new Nitori("nitori", pos, map);
                        break;
                    case "sanae":
                        charaTemp = new Sanae("sanae", pos, map);
                        break;
                    case "kanako":
                        charaTemp = new Kanako("kanako", pos, map);
                        break;
                    case "suwako":
                        charaTemp = new Suwako("suwako", pos, map);
                        break;
                    case "iku":
                        charaTemp = new Iku("iku", pos, map);
                        break;
                    case "tenko":
                        charaTemp = new Tenko("tenko", pos, map);
                        break;
                    case "yamame":
                        charaTemp = new Yamame("yamame", pos, map);
                        break;
                    case "parsee":
                        charaTemp = new Parsee("parsee", pos, map);
                        break;
                    case "yugi":
                        charaTemp = new Yugi("yugi", pos, map);
                        break;
                    case "orin":
                        charaTemp = new Rin("orin", pos, map);
                        break;
                    case "utsuho":
                        charaTemp = new Utsuho("utsuho", pos,map);
                        break;
                    case "koishi":
                        charaTemp = new Koishi("koishi", pos, map);
                        break;
                    case "murasa":
                        charaTemp = new Murasa("murasa", pos, map);
                        break;
                    case "hijiri":
                        charaTemp = new Hijiri("hijiri", pos, map);
                        break;
                    case "nue":
                        charaTemp = new Nue("nue", pos, map);
                        break;
                    case "yoshika":
                        charaTemp = new Yoshika("yoshika", pos, map);
                        break;
                    case "kyoko":
                        charaTemp = new Kyoko("kyoko", pos, map);
                        break;
                    case "bro":
                        charaTemp = new ブロリー("bro", pos, map);
                        break;
                    case "stgmari":
                        charaTemp = new STGMarisa(pos, map);
                        break;
                    // A random pick writes the chosen character's name back to the player, so
                    // later code sees the real name.
                    case "random":
                        SetRandomName(ref charaTemp, pos);
                        players[i].CharaName = charaTemp.CharaName;
                        break;
                    // An unrecognised name marks the player as not joined and creates no
                    // character.
                    default:
                        players[i].IsJoin = false;
                        break;

                }

                // Each character gets a 1000-HP effect that its life bar also reads, is added
                // straight to actors, gets a parameter window, and points back to its Player
                // through Parent.
                if (charaTemp != null)
                {
                    players[i].Target = charaTemp;
                    charaTemp.Parent = players[i];
                    EffectHPSystem efH = new EffectHPSystem(1000);
                    charaTemp.SetHp(efH);
                    LifeBarWindow lifeBar = new LifeBarWindow(efH, charaTemp);
                    windowTask.Add(lifeBar);
                    MainForm.actors.Add(charaTemp);
                    CharactorParameterWindow window = new CharactorParameterWindow("CharaBack",
                    windowPos[i], new SizeF(128, 128), players[i].Target, 2 + players[i].PlayerNumber);
                    windowTask.Add(window);
                }
            }

            stage.Init();

            // With two or more players, the first two characters become mutual friends.
            if (players.Length > 1)
            {
                players[0].Target.Friend.Add(players[1].Target);
                players[1].Target.Friend.Add(players[0].Target);
            }


            boss = new AltaZa.Enemy.BaseBoss(stage.MapData, players);

            // The boss and enemies go through AddReserved, while player characters are added to
            // actors directly.
            MainForm.AddReserved(boss);
            // The list is created after the boss, then holds the boss and the five enemies.
            EnemyList = new List<Charctor>();
            EnemyList.Add(boss);

            state = STATE.Start;
            startIcon.DrawFlag = false;

            // Five enemies are spawned, each a 50/50 choice between the two types, on a random
            // tile with column 0–9 and row 0–6.
            for (int i = 0; i < 5; i++)
            {
                Enemy.BaseEnemy t = null;
                if (rand.Next(2) == 0)
                {
                    t = new Enemy.EnemyKedama(stage.MapData, MapChip.PositionConvert(new Point(rand.Next(10), rand.Next(7))), players);
                }
                else
                {
                    t = new Enemy.EnemyFairy(stage.MapData, MapChip.PositionConvert(new Point(rand.Next(10), rand.Next(7))), players);
                }

                EnemyList.Add(t);
                MainForm.AddReserved(t);
            }
        }

        /// <summary>
        /// Input is routed only when the player is controllable and its character currently accepts
        /// control.
        /// </summary>
        protected override void CheckKeyState()
        {
            foreach (var i in players)
            {
                if (i.IsControll && i.Target.Controll)
                    i.Target.CheckKeyState(i.Controller);

            }
        }
        /// <summary>
        /// Ready, End, Win and Lose have no per-frame work here.
        /// </summary>
        protected override void Update()
        {
            switch (state)
            {
                case STATE.Playing:
                    Playing();
                    break;
                case STATE.Finish:
                    Finish();
                    break;
                case STATE.DrawGame:
                    DrawGame();
                    break;
                case STATE.Start:
                    Start();
                    break;
                case STATE.SpellCard:
                    SpellCard();
                    break;
                case STATE.UnisonAttack:
                    UnisonAttack();
                    break;
            }

            // End checks run after the state handler. Losing the boss's Flag, or having no lives
            // and no living character, both lead to Finish.
            if (state == STATE.Playing)
            {
                if (!boss.Flag)
                {
                    state = STATE.Finish;
                }

                if (m_pManager.LifePoint <= 0 && players.Count(p => !p.Target.IsDead()) <= 0)
                {
                    state = STATE.Finish;
                }
            }
        }
        /// <summary>
        /// The draw icon grows by 8% per frame until it reaches scale 1. It then holds for 61
        /// frames before the game restarts through InitializeGame.
        /// </summary>
        protected void DrawGame()
        {
            if (drawIcon.Scale < 1)
            {
                drawIcon.Scale *= 1.08f;
            }
            else
            {
                drawIcon.Scale = 1;
                endTime++;
            }
            if (endTime > 60)
            {
                InitializeGame();
                endTime = 0;
            }
        }
        protected override void Playing()
        {
            //キャラクターとアイテムの動きを記述
            //途中で配列外参照するのでfor文でlength
            int length = MainForm.actors.Count;
            // Actors appended during these updates are first updated next frame.
            for (int i = 0; i < length; i++)
                MainForm.actors[i].Update();
            foreach (var i in windowTask)
                i.Update();

            // Respawn checks run after all actors have moved, so a death this frame starts its
            // countdown now.
            m_pManager.Update();

            //攻撃判定を出したらリストに追加、削除フラグが立ってるやつを削除
            //削除はカウント関係なく降順で
            for (int i = MainForm.actors.Count - 1; i >= 0; i--)
            {
                if (MainForm.actors[i] is Charctor)
                {
                    Charctor c = (Charctor)MainForm.actors[i];
                    // Pending attacks are released before the death check, so an actor that dies
                    // this frame still has the release called.
                    if (c.HasAttacked)
                        c.ReleaseAttack();
                    if (c.IsDead())
                    {
                        MainForm.actors.Remove(c);
                    }
                }
                else if (MainForm.actors[i] is Attack)
                {
                    Attack atk = (Attack)MainForm.actors[i];
                    if (atk.HasChild)
                        atk.ReleaseChild();
                    if (atk.IsDead())
                    {
                        MainForm.actors.Remove(MainForm.actors[i]);
                    }
                }
                else if (MainForm.actors[i] is Box)
                {
                    //アイテムが出たら渡す

                    Box b = (Box)MainForm.actors[i];
                    if (b.IsDead())
                    {
                        // A destroyed box leaves its item in its place: the item is inserted at i
                        // and the box is then removed by reference.
                        if (b.HasItem())
                        {
                            MainForm.actors.Insert(i, b.Item);
                        }
                        MainForm.actors.Remove(b);
                    }
                }
                else if (MainForm.actors[i] is Item)
                {
                    Item it = (Item)MainForm.actors[i];
                    // An item holding an object inserts that object at i. The item leaves the list
                    // once it has a parent or is dead.
                    if (it.IsHadObject())
                    {
                        MainForm.actors.Insert(i, it.GetObject);
                    }
                    if (it.IsHadParent() || it.IsDead())
                    {
                        MainForm.actors.Remove(it);
                    }
                }
                else
                {
                    // Any other actor is removed once its Flag is false.
                    if (MainForm.actors[i].Flag == false)
                        MainForm.actors.Remove(MainForm.actors[i]);
                }
            }

            for (int i = windowTask.Count - 1; i >= 0; i--)
            {
                if (windowTask[i].IsDelete)
                {
                    windowTask.Remove(windowTask[i]);
                }
            }

            // This also updates the friends list of enemies that share this list.
            EnemyList.RemoveAll(e => !e.Flag);

            stage.Update();



            //当たり判定関係
            for (int i = 0; i < MainForm.actors.Count - 1; i++)
            {
                BaseCharactor a = MainForm.actors[i];

                if (a.HitFlag)
                {
                    for (int k = i + 1; k < MainForm.actors.Count; k++)
                    {
                        BaseCharactor b = MainForm.actors[k];
                        if (b.HitFlag)
                        {
                            if (a.HasCollied(b))
                            {
                                a.ColledAction(b);
                                b.ColledAction(a);

                            }
                        }
                    }
                }
            }
            // time counts Playing frames, including those run from Finish.
            this.time++;

            // A pending spell card pauses play at the end of this frame by switching to SpellCard.
            if (spellCard != null)
            {
                state = STATE.SpellCard;
            }
        }

        /// <summary>
        /// endTime 1–60 is a blank lead-in. From 61 to 120 the start icon shows, with the sound
        /// played once at 61. At 121 play begins and endTime resets.
        /// </summary>
        protected override void Start()
        {
            endTime++;
            if (endTime > 120)
            {
                state = STATE.Playing;
                endTime = 0;
            }
            else if (endTime > 60)
            {
                startIcon.DrawFlag = true;
                if (endTime == 61)
                {
                    MainForm.SetOfSound("gameStart");
                }
            }
        }

        /// <summary>
        /// For endTime 1–119 play continues, and 120–179 is frozen. At 180 control-blocking effects
        /// are removed from joined, living characters in MainForm.playerList, then the result is
        /// set.
        /// </summary>
        protected override void Finish()
        {
            endTime++;
            if (endTime < 120)
            {
                Playing();
            }
            else if (endTime < 180)
            {
                return;
            }
            else
            {
                foreach (var i in MainForm.playerList)
                {
                    if (i.IsJoin && !i.Target.IsDead())
                    {
                        foreach (var e in i.Target.Effect)
                        {
                            if (e is EffectCantControll)
                            {
                                (e as EffectCantControll).EffectDelete();
                            }
                        }
                    }
                }
                // If the boss is still active the players lost, even when Finish was reached by
                // running out of lives; otherwise they won.
                state = boss.Flag ? STATE.Lose : STATE.Win;
                endTime = 0;
            }
        }
        /// <summary>
        /// The stage is drawn first, then visible actors in SortOfActors order, then windows, then
        /// the overlay for the current state. The spell-card and unison overlays sit on a
        /// half-transparent 640×140 band at y 148.
        /// </summary>
        public override void Render()
        {
            List<BaseCharactor> mySort = new List<BaseCharactor>(
                SortOfActors(MainForm.actors));

            stage.Draw();
            foreach (var i in mySort)
            {
                if (i.DrawFlag)
                    i.Draw();
            }
            foreach (var i in windowTask)
                i.Draw();

            if (state == STATE.DrawGame)
            {
                drawIcon.Draw();
            }

            if (state == STATE.Start)
            {
                startIcon.Draw();
            }

            if (state == STATE.SpellCard)
            {
                MainForm._sprite.Draw2D(black.texture, Rectangle.Empty,
                     new SizeF(640, 140), new PointF(0, 148), Color.FromArgb(128, Color.White));
                spellCard.Draw();
            }

            if (state == STATE.UnisonAttack)
            {
                MainForm._sprite.Draw2D(black.texture, Rectangle.Empty,
                     new SizeF(640, 140), new PointF(0, 148), Color.FromArgb(128, Color.White));
                foreach (SomeObjectWindow i in unisonIcon)
                    i.Draw();
            }

        }
        /// <summary>
        /// Adds a boss life bar to the shared window list. Bars added before InitializeGame clears
        /// that list are discarded.
        /// </summary>
        public static void AddBossLife(BossLifeBarWindow b)
        {
            GameSystem.windowTask.Add(b);
        }
        /// <summary>
        /// Only Win and Lose map to decided results; every other state, End included, reports
        /// NotDecision.
        /// </summary>
        public SceneOfSingleMode.GAMESTATE GetNowState()
        {
            if (state == STATE.Win)
                return SceneOfSingleMode.GAMESTATE.Win;
            else if (state == STATE.Lose)
                return SceneOfSingleMode.GAMESTATE.Lose;
            else
                return SceneOfSingleMode.GAMESTATE.NotDecision;
        }
    }
    class EnemyCreateManager
    {
        /// <summary>
        /// Pairs a spawn position with an integer code.
        /// </summary>
        internal struct EnemyData
        {
            public Vector2 Position { get; set; }
            public int Code { get; set; }
        }
        private int maxCount;
        private List<EnemyData> Enemies;

        public int MaxCount
        {
            get { return maxCount; }
            set { maxCount = value; }
        }
        public List<EnemyData> enemies
        {
            get { return Enemies; }
            private set { Enemies = value; }
        }
        public EnemyCreateManager(string name)
        {

        }
        /// <summary>
        /// Returns without doing anything if the file does not exist. Otherwise it reads the file
        /// line by line as Shift_JIS text, then closes the reader.
        /// </summary>
        private void LoadStageData(string file_name)
        {
            System.IO.StreamReader sr;
            string stageData;
            if (!System.IO.File.Exists(file_name)) return;
            sr = new System.IO.StreamReader(file_name,
                                System.Text.Encoding.GetEncoding("Shift_JIS"));

            while ((stageData = sr.ReadLine()) != null)
            {
            }

            sr.Close();
        }
    }
}
