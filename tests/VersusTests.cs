/*
 * Walks the versus flow through Game helpers (frame stepping, key presses, reflection reads and
 * writes) from the title to the character select, through the C option overlay into a match, and
 * on through falls, results, pause and the diagram.dam record. The helpers build on one another:
 * Select clears held keys, sets the teams and enters the select; Match joins both players and
 * calls Start, which picks, presses options, begins with Pause and returns the GameSystem; Face,
 * Drop, Result and KeepPlaying then steer play. The state is static and shared
 * (MainForm.playerList, MainForm.actors, the current scene), so every test begins from Select.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.DirectX;
using Xunit;

namespace AltaZa.Tests
{
    /// <summary>Versus: select (job 6), match (job 7) and pause (job 8), driven by the keys of Key.cfg.</summary>
    public class VersusTests
    {
        /// <summary>
        /// Player 2's D and Pause keys. D2 backs out on the select, and Pause2 resumes from pause.
        /// </summary>
        const Keys D2 = Keys.K, Pause2 = Keys.Space;

        /// <summary>
        /// Steps one frame at a time and calls each after every frame, so a watcher sees every
        /// intermediate state. With n at zero, nothing runs.
        /// </summary>
        static void Run(int n, Action each = null)
        {
            for (int i = 0; i < n; i++)
            {
                Game.Frames(1);
                each?.Invoke();
            }
        }

        /// <summary>From a new title to the select, with the teams of the program's start.</summary>
        static object Select()
        {
            Game.Title();
            // Releases keys an earlier test may have left held, so stale input doesn't carry into
            // the title.
            foreach (Keys k in new[] { Game.Down, Game.A, Game.B, Game.C, Game.D, Game.Up2, Game.B2 }) Game.Hold(k, false);
            // Teams are set by hand because playerList outlives a test; B2 presses in other tests
            // move player 2 onto Red.
            MainForm.playerList[0].Team = TEAM.Red;
            MainForm.playerList[1].Team = TEAM.Blue;
            Game.Frames(2);
            // Presses A up to three times until the title reaches ContentSelect, then once more to
            // enter the select. The bound keeps a title that never gets there from looping, and
            // the assert below then fails.
            for (int i = 0; i < 3 && Game.State(Game.Scene) != "ContentSelect"; i++) Game.Press(Game.A);
            Game.Press(Game.A);
            Assert.IsType<SceneOfSelectCharactor>(Game.Scene);
            return Game.Scene;
        }

        /// <summary>
        /// Read by reflection from the select scene, so it is only valid while that scene is
        /// current; the index is the player number.
        /// </summary>
        static List<Cursor> Cursors { get { return (List<Cursor>)Game.Get(Game.Scene, "curList"); } }

        /// <summary>Puts player 1 or 2's cursor on a character's icon and presses that player's A.</summary>
        static void Pick(int player, string name)
        {
            // First throws if no icon has that name, so a misspelt name fails the test here.
            ICON icon = MainForm.actors.OfType<ICON>().First(i => i.CharaName == name);
            // Copies the icon's position into the cursor instead of steering with arrow keys; the
            // press that follows then decides on that icon.
            Game.Set(Cursors[player], "_position", Game.Get(icon, "_position"));
            Game.Press(player == 0 ? Game.A : Game.A2);
        }

        /// <summary>From the title to a match of player 1 (Red) against player 2 (Blue), with the
        /// option keys pressed in the C overlay; returns the GameSystem once play has begun.</summary>
        static object Match(string a, string b, bool waitStart, params Keys[] options)
        {
            Select();
            // Both players join before Start, which assumes two joined cursors.
            Game.Press(Game.A, Game.A2);
            return Start(a, b, waitStart, options);
        }

        /// <summary>Picks, options and Pause on a select where both players have joined; unless
        /// waitStart, the 120 frames of START are cut short.</summary>
        static object Start(string a, string b, bool waitStart, params Keys[] options)
        {
            Pick(0, a);
            Pick(1, b);
            Game.Press(Game.C);
            Game.Press(options);
            Game.Press(Game.C);
            Game.Press(Game.Pause);
            Assert.IsType<SceneOfMain>(Game.Scene);
            object gs = Game.Get(Game.Scene, "gs");
            if (!waitStart) Game.Set(gs, "endTime", 120);
            // Play begins after 120 frames, and its first frame brings the first box.
            Run(waitStart ? 122 : 2);
            Assert.Equal("Playing", Game.State(gs));
            return gs;
        }

        /// <summary>Option keys for the magma stage, the quickest to paint here; the row is left on
        /// the stage.</summary>
        static readonly Keys[] Magma = { Game.Down, Game.Down, Game.Right };
        /// <summary>
        /// Appends further option keys after the stage choice. With(Down, Right) gives Down, Down,
        /// Right, Down, Right: the extra Down moves off the stage row and Right changes the next
        /// row.
        /// </summary>
        static Keys[] With(params Keys[] more) { return Magma.Concat(more).ToArray(); }

        /// <summary>
        /// Read afresh on each call rather than cached, since a fallen fighter can be replaced (a
        /// Fairy in fairy mode).
        /// </summary>
        static Charctor P(int i) { return Game.Fighter(i); }

        static void Face(float x1, float x2)
        {
            // Clears boxes so none hits or blocks the fighters, then puts both at y 240 at the
            // given x values with directions 90 and 270.
            MainForm.actors.RemoveAll(a => a is Box);
            Game.Place(P(0), x1, 240, 90);
            Game.Place(P(1), x2, 240, 270);
        }

        /// <summary>A fall of the characters, then play until the round is over.</summary>
        static void Drop(params int[] players)
        {
            // Death is called on each listed player, then 200 frames let the round resolve.
            // Drop(0, 1) fells both at once.
            foreach (int i in players) P(i).Death();
            Run(200);
        }

        /// <summary>A on the result: the star, then once it rolls, the round's outcome.</summary>
        static void Result()
        {
            // The two A presses are 30 frames apart so the star can roll before the second one.
            Game.Press(Game.A);
            Run(30);
            Game.Press(Game.A);
        }

        [Fact]
        public void Job6_PlayersJoinPickSetTheRoundsAndStartTheMatch()
        {
            object scene = Select();
            Game.Press(Game.A, Game.A2);
            // Neither cursor may still be in the not-attending state after the joins.
            Assert.False(Cursors[0].IsNotAttend || Cursors[1].IsNotAttend);
            // Cursors move by holding keys for counted frames, so these counts depend on the grid
            // layout; the asserts below check where they landed.
            Game.Hold(Game.Right, true); Game.Frames(17); Game.Hold(Game.Right, false);
            Game.Hold(Game.Up, true); Game.Frames(3); Game.Hold(Game.Up, false);
            Game.Hold(Game.Up2, true); Game.Frames(3); Game.Hold(Game.Up2, false);
            // One more frame before the targets are read.
            Game.Frames(1);
            Assert.Equal("flan", Cursors[0].Target.CharaName);
            Assert.Equal("ran", Cursors[1].Target.CharaName);
            Game.Press(Game.A, Game.A2);
            Game.Frames(1);
            Assert.Equal("Stanby", Game.State(scene));
            // C opens the option overlay, and C again closes it after Right changes the first row.
            Game.Press(Game.C);
            Assert.Equal("Option", Game.State(scene));
            Game.Press(Game.Right, Game.C);
            Assert.NotEqual("Option", Game.State(scene));
            Game.Frames(1);
            Game.Press(Game.Pause);
            Assert.IsType<SceneOfMain>(Game.Scene);
            // One Right on the first row gives 4. In Job7 one Left gives 2, so the starting value
            // is 3.
            Assert.Equal(4, Game.Get(typeof(SceneOfMain), "WinCount"));
            Assert.IsType<Flan>(P(0));
            Assert.IsType<Ran>(P(1));
        }

        [Fact]
        public void StartNeedsEveryJoinedPlayerDecidedAndTwoTeams_DGoesBack()
        {
            object scene = Select();
            Game.Press(Game.A, Game.A2);
            Pick(0, "reimu");
            Game.Frames(1);
            // With only player 1 decided, the select stays in Stay.
            Assert.Equal("Stay", Game.State(scene));
            Pick(1, "reimu");
            // A character already decided by the other player can't be decided again.
            Assert.False(Cursors[1].IsDecision);
            // Three B2 presses take player 2's team from Blue round to Red, so both players are on
            // one team.
            Game.Press(Game.B2, Game.B2, Game.B2);
            Assert.Equal(TEAM.Red, MainForm.playerList[1].Team);
            Pick(1, "marisa");
            Game.Frames(1);
            // With one team, neither player's Pause can start the match.
            Game.Press(Game.Pause, Pause2);
            Assert.Equal("Stay", Game.State(scene));
            // D2 undoes player 2's decision and B2 moves the team off Red, so the next pick gives
            // two teams and Stanby.
            Game.Press(D2, Game.B2);
            Pick(1, "marisa");
            Game.Frames(1);
            Assert.Equal("Stanby", Game.State(scene));
            // Two D2 presses take player 2 back past undecided to not attending; a further D2
            // leaves for the title.
            Game.Press(D2, D2);
            Assert.True(Cursors[1].IsNotAttend);
            Game.Press(D2);
            Assert.IsType<SceneOfTitle>(Game.Scene);
        }

        [Fact]
        public void Job7_AMatchMovesHitsFallsAndRunsRoundsToTheWinCount_ThenRecordsAndSelect()
        {
            object gs = Match("reimu", "marisa", true, Game.Left);
            // Seeds the record. After one match won by player 2, the line marisa,5,2 becomes
            // marisa,6,3 and reimu is added as reimu,1,0.
            File.WriteAllText("diagram.dam", "marisa,5,2\r\n");
            Assert.Equal(2, Game.Get(typeof(SceneOfMain), "WinCount"));
            Face(200, 400);
            Game.Hold(Game.Right, true);
            Run(3);
            Assert.Equal("Move", Game.State(P(0)));
            // Right stays held while D and then A are added in turn: D gives DashMove and A gives
            // ChargeMove.
            foreach (Keys k in new[] { Game.D, Game.A })
            {
                Game.Hold(k, true);
                Run(3);
                Assert.Equal(k == Game.D ? "DashMove" : "ChargeMove", Game.State(P(0)));
                Game.Hold(k, false);
            }
            Game.Hold(Game.Right, false);
            Assert.InRange(P(0).PositionX, 215, 260);
            Run(20);
            // The fighters are 18 apart, close enough for player 1's A shot to put player 2 in
            // HitStop within 3 frames.
            Face(300, 318);
            Game.Press(Game.A);
            Run(3);
            Assert.Equal("HitStop", Game.State(P(1)));
            Run(60);
            // Player 1 falls, so the round goes to player 2, whose WinCount becomes 1.
            Drop(0);
            Assert.Equal("Result", Game.State(Game.Scene));
            Result();
            Assert.Equal(1, MainForm.playerList[1].WinCount);
            Assert.Equal("GamePlaying", Game.State(Game.Scene));
            Assert.Equal("Start", Game.State(gs));
            // 121 frames get the next round through START into play.
            Run(121);
            // Player 2's second win reaches WinCount 2, so the extra A after the result leads to
            // the select.
            Drop(0);
            Result();
            Game.Press(Game.A);
            Assert.IsType<SceneOfSelectCharactor>(Game.Scene);
            Assert.Equal(new[] { "marisa,6,3", "reimu,1,0" }, File.ReadAllLines("diagram.dam"));
            // Clears the record so it doesn't feed into another test's expected lines.
            File.WriteAllText("diagram.dam", "");
        }

        [Fact]
        public void BothFallingIsADrawAndTheRoundIsPlayedAgain()
        {
            object gs = Match("reimu", "marisa", false, Magma);
            Drop(0, 1);
            Assert.Equal("DrawGame", Game.State(gs));
            // After 130 frames of DrawGame the round restarts with no win counted for either
            // player.
            Run(130);
            Assert.Equal("Start", Game.State(gs));
            Assert.Equal(0, MainForm.playerList[0].WinCount + MainForm.playerList[1].WinCount);
        }

        [Fact]
        public void HpModeTakesHpOnHitsAndEndsTheCharacterAtZero()
        {
            // The extra Down, Right changes the row after the stage to the mode whose hits take
            // HP.
            Match("reimu", "marisa", false, With(Game.Down, Game.Right));
            Face(300, 318);
            Game.Press(Game.A);
            Run(3);
            // A single hit leaves HP above zero.
            Assert.InRange(P(1).HP.HP, 1, 999);
            // This damage finishes the character within two frames, and the round still reaches
            // Result.
            P(1).HP.SetDamage(100);
            Run(2);
            Assert.True(P(1).IsDead());
            Run(200);
            Assert.Equal("Result", Game.State(Game.Scene));
        }

        [Fact]
        public void FairyModeTurnsTheFallenIntoAFairyThatDoesNotHoldTheRound_RecordKeepsTheCharacter()
        {
            Match("reimu", "marisa", false, With(Game.Down, Game.Down, Game.Right, Game.Down, Game.Left, Game.Left));
            // The record is emptied first, so the expected lines come only from this match.
            File.WriteAllText("diagram.dam", "");
            Drop(1);
            // The fallen player 2 is replaced by a Fairy, yet the round still ends in Result and
            // counts as player 1's win.
            Assert.IsType<Fairy>(P(1));
            Assert.Equal("Result", Game.State(Game.Scene));
            Result();
            Game.Press(Game.A);
            Assert.IsType<SceneOfSelectCharactor>(Game.Scene);
            Assert.Equal(new[] { "reimu,1,1", "marisa,1,0" }, File.ReadAllLines("diagram.dam"));
            File.WriteAllText("diagram.dam", "");
        }

        [Fact]
        public void Job8_PauseFreezesTheMatchAndPauseResumesIt()
        {
            object gs = Match("reimu", "marisa", true);
            Game.Press(Game.Pause);
            Assert.Equal("Pause", Game.State(Game.Scene));
            // The round's time, sampled at the moment of pause, must be unchanged after 10 frames.
            object time = Game.Get(gs, "time");
            Game.Frames(10);
            Assert.Equal(time, Game.Get(gs, "time"));
            Game.Press(Pause2);
            Assert.Equal("GamePlaying", Game.State(Game.Scene));
        }

        [Fact]
        public void PauseMenuResumesGoesBackToSelectOrToTitle()
        {
            Match("reimu", "marisa", false, Magma);
            // Whatever the cursor did in the pause menu, D followed by A ends back in play.
            Game.Press(Game.Pause, Game.Down, Game.D, Game.A);
            Assert.Equal("GamePlaying", Game.State(Game.Scene));
            // The scene MainForm kept from before the match; Assert.Same then shows that going
            // back reuses this select object rather than building a new one.
            object select = Game.Get(typeof(MainForm), "beforeScene");
            Game.Press(Game.Pause, Game.Down, Game.A);
            Assert.Same(select, Game.Scene);
            // 38 is the 36 names in Roster plus the two kept out of it.
            Assert.Equal(38, MainForm.actors.OfType<ICON>().Count());
            // Pause on the kept select starts a match again with the earlier picks.
            Game.Press(Game.Pause);
            Assert.IsType<SceneOfMain>(Game.Scene);
            Game.Press(Game.Pause, Game.Up, Game.A);
            Assert.IsType<SceneOfTitle>(Game.Scene);
        }

        /// <summary>Starts the round again when it is over, so a long run keeps playing.</summary>
        static void KeepPlaying(object gs)
        {
            // Acts only on a finished round. It restarts the round by reflection and sets endTime
            // to 121 before stepping a frame.
            if (Game.State(gs) != "Finish") return;
            Game.Invoke(gs, "InitializeGame");
            Game.Set(gs, "endTime", 121);
            Run(1);
        }

        /// <summary>The select grid's characters but Hijiri and Yamame, who have their own tests.</summary>
        public static IEnumerable<object[]> Roster()
        {
            // Split on single spaces, so a double space would yield an empty name and Pick's First
            // would throw.
            return ("reimu marisa sakuya youmu alice udonge chirno tewi aya sanae meirin lety yuka minoriko nitori iku parsee " +
                "yugi orin murasa remilia yuyuko suika eirin eiki kanako tenko utsuho yukari flan ran moko suwako koishi nue kyoko")
                .Split(' ').Select(n => new object[] { n });
        }

        [Theory, MemberData(nameof(Roster))]
        public void EveryRosterCharacterDashesAttacksChargesAndUsesBothSkills(string name)
        {
            // The opponent is reimu, or marisa when reimu is the one being checked.
            object gs = Match(name, name == "reimu" ? "marisa" : "reimu", false, Magma);
            var seen = new HashSet<string>();
            // Records player 1's state on every frame and restarts a finished round, so long runs
            // stay in play.
            Action watch = () => { seen.Add(Game.State(P(0))); KeepPlaying(gs); };
            Action<Keys, bool> move = (k, full) =>
            {
                Face(260, 320);
                Game.Hold(k, true);
                Run(1, watch);
                // A full charge is forced between the two frames instead of holding the key until
                // it fills.
                if (full) Game.Set(P(0), "charge", 100f);
                Run(1, watch);
                Game.Hold(k, false);
                // Waits up to 300 frames for the fighter to regain control in Stay, then 5 more,
                // so each move starts clean.
                for (int i = 0; i < 300 && !(P(0).Controll && Game.State(P(0)) == "Stay"); i++) Run(1, watch);
                Run(5, watch);
            };
            // D held through the Down move gives the dash; the later moves are a plain A, a
            // charged A, two plain B skills and a charged B.
            Game.Hold(Game.D, true);
            move(Game.Down, false);
            Game.Hold(Game.D, false);
            move(Game.A, false);
            move(Game.A, true);
            move(Game.B, false);
            move(Game.B, false);
            move(Game.B, true);
            Run(60, watch);
            // Nitori's charge skill knocks her back in the frame it starts, so she is seen in
            // HitStop instead.
            Assert.Subset(seen, new HashSet<string> { "DashMove", "Attack", "Skill", name == "nitori" ? "HitStop" : "ChargeSkill" });
        }

        [Theory]
        [InlineData("remilia", "flan")]
        [InlineData("yukari", "ran")]
        [InlineData("iku", "tenko")]
        [InlineData("suwako", "kanako")]
        [InlineData("utsuho", "nitori")]
        [InlineData("suika", "yugi")]
        [InlineData("marisa", "yuka")]
        [InlineData("lety", "chirno")]
        public void PartnersChargedSideBySideOnOneTeamMakeAUnisonAttack(string a, string b)
        {
            Select();
            // Three B2 presses from Blue put player 2 on Red beside player 1, and the third player
            // on Yellow supplies the second team.
            Game.Press(Game.A, Game.A2, Game.B2, Game.B2, Game.B2);
            // Player 3 is on a game pad, and none is attached here: joined by hand, on Yellow.
            Cursor third = Cursors[2];
            Game.Set(third, "target", MainForm.actors.OfType<ICON>().First(i => i.CharaName == "reimu"));
            Game.SetEnum(third, "state", "Decision");
            object gs = Start(a, b, false, Magma);
            // Player 2 must be player 1's only friend, which the unison needs.
            Assert.Same(P(1), P(0).Friend.Single());
            Face(260, 270);
            Game.Hold(Game.B, true);
            Run(1);
            Game.Set(P(0), "charge", 100f);
            Game.Set(P(1), "charge", 100f);
            Game.Hold(Game.B, false);
            var seen = new HashSet<string>();
            // Records, frame by frame, the game system's state together with both fighters'
            // states; a single frame must show all three in UnisonAttack.
            Run(200, () => seen.Add(Game.State(gs) + "," + Game.State(P(0)) + "," + Game.State(P(1))));
            Assert.Contains("UnisonAttack,UnisonAttack,UnisonAttack", seen);
        }

        [Fact]
        public void ABoxBrokenByAShotDropsWhatItHolds_EveryItemIsPickedUpAndUsed()
        {
            object gs = Match("reimu", "marisa", false, Magma);
            Face(260, 400);
            // The box sits at x 310, between the fighters at 260 and 400, in the path of player
            // 1's shot.
            Box box = new Box("box", 32, 32);
            box.Position = new Vector2(310, 240);
            MainForm.actors.Add(box);
            Game.Press(Game.A);
            Run(3);
            Assert.True(box.IsDead());
            Assert.DoesNotContain(box, MainForm.actors);
            // Either the box held nothing, or its item is now among the actors.
            Assert.True(!box.HasItem() || MainForm.actors.Contains(box.Item));
            foreach (string name in ("Gungnir Unzan Meat Kanameishi MunenMusou SpellCard Pendant IbukiHisago PoisonMash " +
                "OpticalCamouflage RepentBar KoboldSpread Diet").Split(' '))
            {
                KeepPlaying(gs);
                Face(260, 400);
                // Each item type is found by name in the game's assembly. The last argument is
                // true only for Unzan.
                Item item = (Item)Activator.CreateInstance(typeof(Item).Assembly.GetType("AltaZa.Item" + name),
                    name == "Unzan" ? "unzan" : name == "Meat" ? "meat" : "meny", 32, 32, P(0).Position, name == "Unzan");
                MainForm.actors.Add(item);
                Run(2);
                // An item that is carried must be in player 1's hands after two frames; the name
                // labels the failure.
                Assert.True(!item.IsCarry || P(0).Item == item, name);
                Game.Press(Game.C);
                Run(60);
            }
        }

        [Fact]
        public void EverySpellCardIsCutInAndCast()
        {
            object gs = Match("reimu", "marisa", false, Magma);
            foreach (string name in "Rumia Kaguya Kisume Wriggle Komachi Satori Patchouli Kogasa Momiji".Split(' '))
            {
                KeepPlaying(gs);
                Face(260, 330);
                Type t = typeof(Item).Assembly.GetType("AltaZa.Spell" + name);
                // The Kisume spell takes a map as a third argument; the others take a fighter and
                // a number.
                object spell = name == "Kisume" ? Activator.CreateInstance(t, P(0), 200, P(0).Map) : Activator.CreateInstance(t, P(0), 300);
                MainForm.AddReserved((BaseCharactor)spell);
                // After the spell is reserved and its card registered under the lowercase name,
                // the game system must be in SpellCard within two frames; 120 more frames let it
                // play out.
                GameSystem.AddSpellCard(name.ToLower());
                Run(2);
                Assert.Equal("SpellCard", Game.State(gs));
                Run(120);
            }
        }

        [Theory]
        [InlineData(0, typeof(StageIce))]
        [InlineData(1, typeof(StageMagma))]
        [InlineData(2, typeof(StageEientei))]
        public void EveryStageIsPlayedOn_RBringsAnEnemy(int number, Type type)
        {
            // Down, Down reaches the stage row, and each Right moves one stage on: 0 Rights leaves
            // StageIce, 1 gives StageMagma, 2 gives StageEientei.
            object gs = Match("reimu", "marisa", false, Magma.Take(2).Concat(Enumerable.Repeat(Game.Right, number)).ToArray());
            object stage = Game.Get(gs, "stage");
            Assert.IsType(type, stage);
            if (stage is StageMagma)
            {
                // A shower of meteors, due within 30 frames.
                Game.Set(stage, "isMeteo", true);
                Game.Set(stage, "actionCount", 421);
            }
            bool meteor = false;
            // R must add an EnemyYoshika to the actors at once.
            Game.Press(Keys.R);
            Assert.Contains(MainForm.actors, a => a is EnemyYoshika);
            Game.Hold(Game.Down, true);
            Game.Hold(Game.Up2, true);
            // During the 200 frames with keys held, any Meteo among the actors sets meteor, which
            // is expected only on the magma stage.
            Run(200, () => { KeepPlaying(gs); meteor |= MainForm.actors.Any(a => a is Meteo); });
            Game.Hold(Game.Down, false);
            Game.Hold(Game.Up2, false);
            Run(200, () => KeepPlaying(gs));
            Assert.Equal(stage is StageMagma, meteor);
        }
    }
}
