/*
 * Runs one round-based team battle. The constructor picks a stage and fixed spawn and panel
 * corners, then InitializeGame builds characters, teams, windows and a first box. Each frame the
 * caller runs Loop, which reads input and then advances a state machine: Start counts in, Playing
 * moves and collides actors, and Finish then either credits the winning team or passes to
 * DrawGame, which rebuilds the round. Render draws separately. The static windowTask, spellCard
 * and unisonIcon are filled through the static Add methods; a set banner pauses play until it has
 * slid across the screen.
 */
using Microsoft.DirectX;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace AltaZa {
	internal class GameSystem {
		#region Staticのメンバ
		/// <summary>
		/// Static, so it is shared by every GameSystem instance; InitializeGame clears it at the
		/// start of each round.
		/// </summary>
		protected static List<BaseWindow> windowTask = new List<BaseWindow>();
		/// <summary>
		/// Set by AddSpellCard. At the end of a Playing frame a non-null value switches to the
		/// SpellCard state, and SpellCard sets it back to null after the banner leaves.
		/// </summary>
		private static SomeObjectWindow spellCard = null;
		/// <summary>
		/// Slot 0 enters from the left and slot 1 from the right. Only slot 0 is checked, both for
		/// entering UnisonAttack and for ending it.
		/// </summary>
		private static SomeObjectWindow[] unisonIcon = new SomeObjectWindow[2];
		/// <summary>
		/// Compared with the int passed to StageCreate: 0 Ice, 1 Magma, 2 Eientei.
		/// </summary>
		private enum STAGE {
			Ice, Magma, Eientei
		}
		/// <summary>
		/// DrawGame is pinned to 5, so Start, SpellCard and UnisonAttack follow as 6, 7 and 8.
		/// Update has no case for End, so once End is reached the round stops advancing and
		/// IsGameEnd reports true.
		/// </summary>
		private enum STATE {
			Playing, Finish, End, Ready, DrawGame = 5, Start, SpellCard, UnisonAttack
		}
		#endregion

		// メンバ変数
		private GAMEMODE gamemode;
		protected Stage stage;
		protected Random rand = new Random(Environment.TickCount);
		private bool isHpbattle;
		private bool isFairyBattle;
		/// <summary>
		/// time counts Playing frames for box spawning. endTime is a shared frame counter for
		/// Start, Finish and DrawGame, and each of them resets it when it moves on.
		/// </summary>
		private int time, endTime, ItemTime;
		private STATE state = STATE.Start;
		private Button drawIcon;
		private Button startIcon;
		private MyTexture black;
		/// <summary>
		/// Holds the characters built in InitializeGame. Fairies created later are never added, so
		/// team results still come from the original characters.
		/// </summary>
		private Dictionary<TEAM, List<Charctor>> teamDic;
		/// <summary>
		/// Set by the win check in Update to the last team found with a living member, or TEAM.None
		/// if there is none.
		/// </summary>
		private TEAM winTeam;

		public bool IsGameEnd { get { return this.state == STATE.End ? true : false; } }
		/// <summary>
		/// Both arrays are indexed by Player.PlayerNumber, so player numbers must lie in 0..3.
		/// </summary>
		private readonly Vector2[] firstPositions = new Vector2[4];
		private readonly PointF[] windowPositions = new PointF[4];

		// コンストラクタ
		public GameSystem(MainForm p, int stage, GAMEMODE mode, bool isHp, bool isFairy) {
			// Returns before anything is set up, so stage, the icons and teamDic stay null for
			// this mode.
			if(mode == GAMEMODE.SingleBattleMode) return;
			this.gamemode = mode;
			this.black = new MyTexture();
			this.black.name = "blackBoard";
			// The texture is looked up under "window" and later drawn as the translucent strip
			// behind the banners.
			MainForm.SearchOfTexture(ref this.black, "window");
			// Must run before InitializeGame, which reads this.stage.MapData.
			this.StageCreate(stage);
			this.startIcon = new Button("word", new Rectangle(240, 360, 440, 120), new Vector2(320f, 220f), 0f);
			this.startIcon.DrawFlag = false;
			this.startIcon.Scale = 1f;
			// Win counts are reset once per GameSystem. InitializeGame reruns after a draw and
			// leaves them unchanged.
			for(int a = 0; a < MainForm.playerList.Count; a++) {
				MainForm.playerList[a].WinCount = 0;
			}
			this.firstPositions[0] = new Vector2(150f, 110f);
			this.firstPositions[1] = new Vector2(486f, 130f);
			this.firstPositions[2] = new Vector2(170f, 350f);
			this.firstPositions[3] = new Vector2(466f, 370f);
			this.windowPositions[0] = new PointF(64f, 64f);
			this.windowPositions[1] = new PointF(570f, 64f);
			this.windowPositions[2] = new PointF(64f, 412f);
			this.windowPositions[3] = new PointF(570f, 412f);
			this.isHpbattle = isHp;
			this.isFairyBattle = isFairy;
			this.InitializeGame();
		}
		/// <summary>
		/// StageNumber must be 0, 1 or 2; any other value leaves stage unassigned.
		/// </summary>
		protected void StageCreate(int StageNumber) {
			if(StageNumber == (int)STAGE.Ice) { this.stage = new StageIce(); }
			else if(StageNumber == (int)STAGE.Magma) { this.stage = new StageMagma(); }
			else if(StageNumber == (int)STAGE.Eientei) { this.stage = new StageEientei(); }
		}
		/// <summary>
		/// Called by the constructor and again by DrawGame, so it must fully rebuild actors,
		/// windows and teams from MainForm.playerList.
		/// </summary>
		public virtual void InitializeGame() {
			MapChip[,] map = this.stage.MapData;
			GameSystem.windowTask.Clear();
			MainForm.actors.Clear();
			map.Initialize();
			this.teamDic = new Dictionary<TEAM, List<Charctor>>();
			foreach(Player item in MainForm.playerList) {
				Vector2 pos = this.firstPositions[item.PlayerNumber];
				PointF wpos = this.windowPositions[item.PlayerNumber];
				if(item.IsJoin) {
					Charctor chara = null;
					switch(item.CharaName) {
						case "reimu": chara = new Reimu("reimu", pos, map); break;
						case "marisa": chara = new Marisa("marisa", pos, map); break;
						case "chirno": chara = new Chirno("chirno", pos, map); break;
						case "meirin": chara = new Meirin("meirin", pos, map); break;
						case "sakuya": chara = new Sakuya("sakuya", pos, map); break;
						case "remilia": chara = new Remilia("remilia", pos, map); break;
						case "flan": chara = new Flan("flan", pos, map); break;
						case "lety": chara = new Lety("lety", pos, map); break;
						case "alice": chara = new Alice("alice", pos, map); break;
						case "youmu": chara = new Youmu("youmu", pos, map); break;
						case "yuyuko": chara = new Yuyuko("yuyuko", pos, map); break;
						case "ran": chara = new Ran("ran", pos, map); break;
						case "yukari": chara = new Yukari("yukari", pos, map); break;
						case "udonge": chara = new Udonge("udonge", pos, map); break;
						case "eirin": chara = new Eirin("eirin", pos, map); break;
						case "moko": chara = new Moko("moko", pos, map); break;
						case "suika": chara = new Suika("suika", pos, map); break;
						case "aya": chara = new Aya("aya", pos, map); break;
						case "tewi": chara = new Tewi("tewi", pos, map); break;
						case "yuka": chara = new Yuka("yuka", pos, map); break;
						case "eiki": chara = new Eiki("eiki", pos, map); break;
						case "minoriko": chara = new Minoriko("minoriko", pos, map); break;
						case "nitori": chara = new Nitori("nitori", pos, map); break;
						case "sanae": chara = new Sanae("sanae", pos, map); break;
						case "kanako": chara = new Kanako("kanako", pos, map); break;
						case "suwako": chara = new Suwako("suwako", pos, map); break;
						case "iku": chara = new Iku("iku", pos, map); break;
						case "tenko": chara = new Tenko("tenko", pos, map); break;
						case "yamame": chara = new Yamame("yamame", pos, map); break;
						case "parsee": chara = new Parsee("parsee", pos, map); break;
						case "yugi": chara = new Yugi("yugi", pos, map); break;
						case "orin": chara = new Rin("orin", pos, map); break;
						case "utsuho": chara = new Utsuho("utsuho", pos, map); break;
						case "koishi": chara = new Koishi("koishi", pos, map); break;
						case "murasa": chara = new Murasa("murasa", pos, map); break;
						case "hijiri": chara = new Hijiri("hijiri", pos, map); break;
						case "nue": chara = new Nue("nue", pos, map); break;
						case "yoshika": chara = new Yoshika("yoshika", pos, map); break;
						case "kyoko": chara = new Kyoko("kyoko", pos, map); break;
						case "bro": chara = new ブロリー("bro", pos, map); break;
						// stg
						case "stgmari": chara = new STGMarisa(pos, map); break;
						// Writes the picked name back to the player. A rebuild after a draw then
						// takes the named case instead of rolling again, provided that name
						// matches a case above.
						case "random": this.SetRandomName(ref chara, pos); item.CharaName = chara.CharaName; break;
						// An unknown name removes the player from the match by clearing IsJoin,
						// and that also holds for later rebuilds.
						default: item.IsJoin = false; break;
					}
					if(chara != null) {
						item.Target = chara;
						chara.Parent = item;
						// In HP battles each character gets 1000 HP and a life bar window.
						if(this.isHpbattle) {
							EffectHPSystem hp = new EffectHPSystem(1000);
							chara.SetHp(hp);
							LifeBarWindow l = new LifeBarWindow(hp, chara);
							GameSystem.windowTask.Add(l);
						}
						MainForm.actors.Add(chara);
						CharactorParameterWindow window = new CharactorParameterWindow("CharaBack", wpos, new SizeF(128, 128), item.Target, item.PlayerNumber);
						GameSystem.windowTask.Add(window);
					}
				}
			}
			// Every joined player must be on Red, Green, Blue or Yellow; any other team has no key
			// in teamDic, so the SetOfFriend lookup below would fail.
			List<Charctor> red = new List<Charctor>();
			List<Charctor> green = new List<Charctor>();
			List<Charctor> blue = new List<Charctor>();
			List<Charctor> yellow = new List<Charctor>();
			foreach(Player item in MainForm.playerList) {
				if(!item.IsJoin) { continue; }
				switch(item.Team) {
					case TEAM.Red: red.Add(item.Target); break;
					case TEAM.Green: green.Add(item.Target); break;
					case TEAM.Blue: blue.Add(item.Target); break;
					case TEAM.Yellow: yellow.Add(item.Target); break;
				}
			}
			this.teamDic[TEAM.Red] = red.ToList<Charctor>();
			this.teamDic[TEAM.Blue] = blue.ToList<Charctor>();
			this.teamDic[TEAM.Green] = green.ToList<Charctor>();
			this.teamDic[TEAM.Yellow] = yellow.ToList<Charctor>();
			foreach(Player item in MainForm.playerList) {
				if(!item.IsJoin) { continue; }
				// Each character receives its full team list, including itself.
				item.Target.SetOfFriend(this.teamDic[item.Team]);
			}
			this.stage.Init();
			Box box = new Box("box", 32, 32);
			box.SetOfMap(map);
			MainForm.actors.Add(box);
			// Next(500, 1200) yields a delay of 500 to 1199 frames before the next box.
			this.ItemTime = this.rand.Next(500, 1200);
			this.state = STATE.Start;
			this.startIcon.DrawFlag = false;
		}
		/// <summary>
		/// Replaces c with a random character that no joined player with a Target already uses.
		/// rand.Next(18) yields 0 to 17, so the pick comes from the first eighteen entries.
		/// </summary>
		protected void SetRandomName(ref Charctor c, Vector2 firstPosition) {
			MapChip[,] map = this.stage.MapData;
			bool loop = false;
			while(!loop) {
				switch(this.rand.Next(18)) {
					case 00: c = new Reimu("reimu", firstPosition, map); break;
					case 01: c = new Marisa("marisa", firstPosition, map); break;
					case 02: c = new Sakuya("sakuya", firstPosition, map); break;
					case 03: c = new Youmu("youmu", firstPosition, map); break;
					case 04: c = new Udonge("udonge", firstPosition, map); break;
					case 05: c = new Chirno("chirno", firstPosition, map); break;
					case 06: c = new Tewi("tewi", firstPosition, map); break;
					case 07: c = new Aya("aya", firstPosition, map); break;
					case 08: c = new Sanae("sanae", firstPosition, map); break;
					case 09: c = new Lety("lety", firstPosition, map); break;
					case 10: c = new Yuka("yuka", firstPosition, map); break;
					case 11: c = new Minoriko("minoriko", firstPosition, map); break;
					case 12: c = new Nitori("nitori", firstPosition, map); break;
					case 13: c = new Iku("iku", firstPosition, map); break;
					case 14: c = new Parsee("parsee", firstPosition, map); break;
					case 15: c = new Yugi("yugi", firstPosition, map); break;
					case 16: c = new Rin("orin", firstPosition, map); break;
					case 17: c = new Murasa("murasa", firstPosition, map); break;
					case 18: c = new Remilia("remilia", firstPosition, map); break;
					case 19: c = new Yuyuko("yuyuko", firstPosition, map); break;
					case 20: c = new Suika("suika", firstPosition, map); break;
					case 21: c = new Eirin("eirin", firstPosition, map); break;
					case 22: c = new Eiki("eiki", firstPosition, map); break;
					case 23: c = new Kanako("kanako", firstPosition, map); break;
					case 24: c = new Tenko("tenko", firstPosition, map); break;
					case 25: c = new Utsuho("utsuho", firstPosition, map); break;
					case 26: c = new Hijiri("hijiri", firstPosition, map); break;
					case 27: c = new Flan("flan", firstPosition, map); break;
					case 28: c = new Ran("ran", firstPosition, map); break;
					case 29: c = new Yukari("yukari", firstPosition, map); break;
					case 30: c = new Moko("moko", firstPosition, map); break;
					case 31: c = new Suwako("suwako", firstPosition, map); break;
					case 32: c = new Koishi("koishi", firstPosition, map); break;
					case 33: c = new Nue("nue", firstPosition, map); break;
					case 34: c = new Meirin("meirin", firstPosition, map); break;
					case 35: c = new Alice("alice", firstPosition, map); break;
					case 36: c = new Kyoko("kyoko", firstPosition, map); break;
				}
				// A match against any player breaks with loop false, so the roll repeats. Example:
				// if player 0 already holds reimu and the roll gives 0, another roll follows. With
				// at most four players, at most three names are taken, so a free pick always
				// exists.
				foreach(Player item in MainForm.playerList) {
					if(item.IsJoin && item.Target != null && item.CharaName == c.CharaName) {
						loop = false;
						break;
					} else { loop = true; }
				}
			}
		}
		/// <summary>
		/// Input is handled before the state update so that key presses affect this frame.
		/// </summary>
		public void Loop() {
			this.CheckKeyState();
			this.Update();
		}
		protected virtual void CheckKeyState() {
			foreach(Player item in MainForm.playerList) {
				if(item.IsJoin) {
					if(this.state == GameSystem.STATE.Playing || this.state == STATE.Finish) {
						// Input reaches a character only in Playing or Finish, and only when both
						// the player and the character allow control.
						if(item.IsControll && item.Target.Controll) {
							item.Target.CheckKeyState(item.Controller);
						}
					}

				}
			}
			// yoshikaマジックコード
			if(MainForm.keyParam.keys_push[19]) {
				// Works in any state. The enemy is queued with MainForm.AddReserved rather than
				// added to actors directly.
				EnemyYoshika yo = new EnemyYoshika("yoshika", new Vector2(320, 240), this.stage.MapData);
				MainForm.AddReserved(yo);
			}
		}
		protected virtual void Update() {
			switch(this.state) {
				case STATE.Playing: this.Playing(); break;
				case STATE.Finish: this.Finish(); break;
				case STATE.DrawGame: this.DrawGame(); break;
				case STATE.Start: this.Start(); break;
				case STATE.SpellCard: this.SpellCard(); break;
				case STATE.UnisonAttack: this.UnisonAttack(); break;
			}
			// 勝敗判定
			if(this.state == STATE.Playing) {
				int winTeamCount = 0;
				bool[] win = new bool[4];
				this.winTeam = TEAM.None;
				// Relies on the four teams preceding TEAM.None so that (int)tem indexes win[0..3].
				// Empty teams never count. Example: Red alive and Blue dead gives a count of 1 and
				// winTeam Red; all dead gives 0 and TEAM.None. Either case leads to Finish.
				for(TEAM tem = TEAM.Red; tem < TEAM.None; tem++) {
					foreach(Charctor c in this.teamDic[tem]) {
						if(c.IsDead() == false) {
							win[(int)tem] = true;
							this.winTeam = tem;
							break;
						}
					}
				}
				foreach(bool b in win) {
					if(b == true) { winTeamCount += 1; };
				}
				if(winTeamCount <= 1) { this.state = STATE.Finish; }
			}
		}
		/// <summary>
		/// Play is frozen while the banner moves, because Playing is not called. Moving from -64 at
		/// 40 px per frame reaches 216 in 7 frames; 43 frames at 2 px bring it to 302; 10 more
		/// bring it past 700. That is about 60 frames in all.
		/// </summary>
		protected void SpellCard() {
			if(spellCard.PositionX >= 700) {
				this.state = STATE.Playing;
				spellCard = null;
			} else {
				if(spellCard.PositionX < 200 || spellCard.PositionX > 300) {
					spellCard.PositionX += 40;
				} else {
					spellCard.PositionX += 2;
				}
			}
		}
		protected void UnisonAttack() {
			// Icon 1 mirrors icon 0 with the same 200–300 slow band, so the two icons slow down on
			// different frames.
			if(unisonIcon[0].PositionX >= 700) {
				this.state = STATE.Playing;
				// Clearing both slots stops Playing from re-entering this state on the next frame.
				Array.Clear(unisonIcon, 0, unisonIcon.Length);
			} else {
				if(unisonIcon[0].PositionX < 200 || unisonIcon[0].PositionX > 300) {
					unisonIcon[0].PositionX += 40;
				} else {
					unisonIcon[0].PositionX += 2;
				}
				if(unisonIcon[1].PositionX < 200 || unisonIcon[1].PositionX > 300) {
					unisonIcon[1].PositionX -= 40;
				} else {
					unisonIcon[1].PositionX -= 2;
				}
			}
		}
		/// <summary>
		/// Starting from 0.01, the scale passes 1 after 60 frames (0.01 × 1.08^60 ≈ 1.01). endTime
		/// then counts past 60 before the round is rebuilt, with win counts kept.
		/// </summary>
		protected virtual void DrawGame() {
			if(this.drawIcon.Scale < 1) {
				this.drawIcon.Scale *= 1.08f;
			} else {
				this.drawIcon.Scale = 1f;
				this.endTime++;
			}
			if(this.endTime > 60) {
				this.InitializeGame();
				this.endTime = 0;
			}
		}
		private void CreateFairy(Charctor c) {
			// A non-fairy gets a fairy only while it is still some joined player's Target. A fairy
			// that dies is always replaced.
			if(!(c is Fairy)) {
				bool living = false;
				foreach(Player item in MainForm.playerList.Where(pl => pl.IsJoin)) {
					if(c.Equals(item.Target)) {
						living = true;
						break;
					}
				}
				if(!(living)) { return; }
			}
			// The fairy spawns at the player's start point and becomes the player's Target, so
			// later checks in CheckKeyState and Finish see the fairy.
			Fairy f = new Fairy("redfairy", this.firstPositions[c.Parent.PlayerNumber], this.stage.MapData);
			c.Parent.Target = f;
			f.Parent = c.Parent;
			if(this.isHpbattle) {
				EffectHPSystem hp = new EffectHPSystem(300);
				f.SetHp(hp);
				LifeBarWindow l = new LifeBarWindow(hp, f);
				GameSystem.windowTask.Add(l);
			}
			MainForm.AddReserved(f);
		}
		protected virtual void Playing() {
			// 通常行動
			for(int a = 0; a < MainForm.actors.Count; ++a) {
				MainForm.actors[a].Update();
			}
			foreach(BaseWindow w in windowTask) {
				w.Update();
			}
			// 攻撃判定
			for(int a = MainForm.actors.Count - 1; a >= 0; a--) {
				if(MainForm.actors[a] is Charctor) {
					Charctor c = (Charctor)MainForm.actors[a];
					if(c.HasAttacked) { c.ReleaseAttack(); }
					if(c.IsDead()) {
						MainForm.actors.Remove(c);
						if(this.isFairyBattle && c.Parent != null) {
							this.CreateFairy(c);
						}
					}
				} else if(MainForm.actors[a] is Attack) {
					Attack at = (Attack)MainForm.actors[a];
					if(at.HasChild) { at.ReleaseChild(); }
					if(at.IsDead()) {
						MainForm.actors.Remove(MainForm.actors[a]);
					}
				} else if(MainForm.actors[a] is Box) {
					Box b = (Box)MainForm.actors[a];
					if(b.IsDead()) {
						if(b.HasItem()) {
							// The box's item takes the box's slot in the list.
							MainForm.actors.Insert(a, b.Item);
						}
						MainForm.actors.Remove(b);
					}
				} else if(MainForm.actors[a] is Item) {
					Item it = (Item)MainForm.actors[a];
					if(it.IsHadObject()) {
						MainForm.actors.Insert(a, it.GetObject);
					}
					// An item leaves the list once it has been picked up or has died.
					if(it.IsHadParent() || it.IsDead()) {
						MainForm.actors.Remove(it);
					}
				} else {
					if(MainForm.actors[a].Flag == false) {
						MainForm.actors.Remove(MainForm.actors[a]);
					}
				}
			}
			for(int a = windowTask.Count - 1; a >= 0; a--) {
				if(windowTask[a].IsDelete) {
					windowTask.Remove(windowTask[a]);
				}
			}
			// ステージ処理
			this.stage.Update();
			int i = 0;
			// Tests each unordered pair once and notifies both sides. The last actor has no later
			// partner, hence Count - 1.
			while(i < MainForm.actors.Count - 1) {
				BaseCharactor coll = MainForm.actors[i];
				if(coll.HitFlag) {
					for(int j = i + 1; j < MainForm.actors.Count; j++) {
						BaseCharactor pair = MainForm.actors[j];
						if(pair.HitFlag && coll.HasCollied(pair)) {
							coll.ColledAction(pair);
							pair.ColledAction(coll);
						}
					}
				}
				i++;
			}
			// time starts at 0, so a box spawns on the first Playing frame. Each later spawn waits
			// for the next multiple of the newly drawn delay, not for that many frames: at time 0
			// a new delay of 700 spawns at 700, and a following delay of 900 spawns at 900.
			if((this.time % this.ItemTime == 0)) {
				Box b = new Box("box", 32, 32);
				MainForm.actors.Add(b);
				this.ItemTime = this.rand.Next(500, 1200);
			}
			this.time++;
			if(spellCard != null) { this.state = STATE.SpellCard; }
			// Checked after spellCard, so a unison attack wins if both are pending.
			if(unisonIcon[0] != null) { this.state = STATE.UnisonAttack; }
		}
		/// <summary>
		/// endTime 1–60 shows nothing; 61–120 show the start icon, with the sound played once at
		/// 61; on the 121st frame play begins.
		/// </summary>
		protected virtual void Start() {
			this.endTime++;
			if(this.endTime > 120) {
				this.state = STATE.Playing;
				this.endTime = 0;
			} else if(this.endTime > 60) {
				this.startIcon.DrawFlag = true;
				if(this.endTime == 61) { MainForm.SetOfSound("gameStart"); }
			}
		}
		protected virtual void Finish() {
			this.endTime++;
			// The game keeps running for 59 frames, freezes for 60, and on frame 120 the result is
			// decided.
			if(this.endTime < 60) {
				this.Playing();
			} else if(this.endTime >= 60 && this.endTime < 120) {
				return;
			} else {
				// 敵がいなくなって動けないのを防ぐ。
				foreach(Player item in MainForm.playerList) {
					if(item.IsJoin && !item.Target.IsDead()) {
						// Removes EffectCantControll from every living character.
						foreach(Effect eff in item.Target.Effect) {
							if(eff is EffectCantControll) {
								(eff as EffectCantControll).EffectDelete();
							}
						}
					}
				}
				bool draw = false;
				// True when any joined player still controls a living non-fairy. Every member of
				// winTeam is then credited, including dead members, because teamDic holds the
				// original characters.
				foreach(Player item in MainForm.playerList) {
					if(!(item.Target is Fairy) && item.IsJoin && !item.Target.IsDead()) {
						draw = true;
					}
				}
				if(draw) {
					for(int a = 0; a < this.teamDic[winTeam].Count; a++) {
						this.teamDic[winTeam][a].Parent.WinCount += 1;
					}
					this.state = STATE.End;
					this.endTime = 0;
				} else {
					// With no living non-fairy the round is a draw. The new icon starts at scale
					// 0.01 for DrawGame to grow.
					this.state = STATE.DrawGame;
					this.drawIcon = new Button("word", new Rectangle(240, 240, 440, 120), new Vector2(320f, 200f), 0f);
					this.drawIcon.Scale = 0.01f;
					this.endTime = 0;
				}
			}
		}
		/// <summary>
		/// Draws the stage, then actors in DrawPriorty order, then windows, then the overlay for
		/// the current state. Banners sit on a 640×140 strip at y 148 with half alpha.
		/// </summary>
		public virtual void Render() {
			List<BaseCharactor> objList = new List<BaseCharactor>(SortOfActors(MainForm.actors));
			this.stage.Draw();
			foreach(BaseCharactor actor in objList) {
				if(actor.DrawFlag) { actor.Draw(); }
			}
			foreach(BaseWindow w in windowTask) {
				w.Draw();
			}
			if(this.state == STATE.DrawGame) {
				this.drawIcon.Draw();
			} else if(this.state == STATE.Start) {
				this.startIcon.Draw();
			} else if(this.state == STATE.SpellCard) {
				MainForm._sprite.Draw2D(this.black.texture, Rectangle.Empty,
					new SizeF(640f, 140f), new PointF(0, 148f), Color.FromArgb(128, Color.White));
				spellCard.Draw();
			} else if(this.state == STATE.UnisonAttack) {
				MainForm._sprite.Draw2D(this.black.texture, Rectangle.Empty,
					new SizeF(640f, 140f), new PointF(0, 148f), Color.FromArgb(128, Color.White));
				foreach(SomeObjectWindow icon in unisonIcon) icon.Draw();
			}
		}
		/// <summary>
		/// Zオーダーの昇順に並び変える
		/// </summary>
		/// <param name="list"></param>
		/// <returns></returns>
		protected List<BaseCharactor> SortOfActors(List<BaseCharactor> list) {
			// Insertion sort that places each actor before the first entry with an equal or higher
			// priority. Example: priorities 2a, 1, 2b give [1, 2b, 2a], so among equal priorities
			// the earlier actor is drawn last and ends up on top. An empty input gives an empty
			// list.
			List<BaseCharactor> l = new List<BaseCharactor>();
			foreach(BaseCharactor num in list) {
				if(l.Count <= 0) { l.Add(num); continue; }
				for(int a = 0; a < l.Count; a++) {
					if(num.DrawPriorty <= l[a].DrawPriorty) { l.Insert(a, num); break; }
					if(a == (l.Count - 1)) { l.Add(num); break; }
				}
			}
			return l;
		}
		#region ゲーム中ウィンドウ制御
		public static void AddLifebar(LifeBarWindow lf) {
			GameSystem.windowTask.Add(lf);
		}
		public static void AddBlastEffect(Vector2 pos) {
			AttackEffectWindow eff = new AttackEffectWindow("effect", new PointF(pos.X, pos.Y), 1f);
			GameSystem.windowTask.Add(eff);
		}
		public static void AddSpellCard(string iconName) {
			// Calling this again restarts the banner from x -64.
			GameSystem.spellCard = new SomeObjectWindow("icon", iconName,
				new PointF(-64f, 150f), 1f, 1, 1, 1, Rectangle.Empty, false);
			MainForm.SetOfSound("spell");
		}
		public static void AddDamageImage(float damage, Vector2 pos) {
			DamageWindow dm = new DamageWindow(damage, new PointF(pos.X, pos.Y - 20f));
			GameSystem.windowTask.Add(dm);
		}
		public static void AddUnisonAttack(string a, string b) {
			// Icon 0 starts off-screen at -64 and icon 1 at 764, and each slides toward the other
			// side.
			GameSystem.unisonIcon[0] = new SomeObjectWindow("icon", a, new PointF(-64f, 150f), 1f, 1, 1, 1, Rectangle.Empty, false);
			GameSystem.unisonIcon[1] = new SomeObjectWindow("icon", b, new PointF(764f, 150f), 1f, 1, 1, 1, Rectangle.Empty, false);
			MainForm.SetOfSound("spell");
		}
		public static void RemoveParemeterWindow(Charctor c) {
			// Removes every parameter window whose Target equals c; the Target of each such window
			// must be non-null.
			GameSystem.windowTask.RemoveAll(w => w is CharactorParameterWindow && ((CharactorParameterWindow)w).Target.Equals(c));
		}
		#endregion
	}
}
