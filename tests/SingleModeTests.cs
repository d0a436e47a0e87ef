/*
 * These tests play the single mode through the Game helper, with the keys of Key.cfg and whole
 * frames of MainLoop, and read private fields by reflection to check scene and round states. Menu
 * moves the cursor from the title to a menu item, Pick has one player join the single select and
 * choose, and Stage chains them with Game.Title. Stage also writes the eye-catch's "time" and the
 * round's "endTime" directly, so that a test starts in a round that is already Playing. GameOver
 * forces a final death through the life count. MainForm's state is static and shared, so every
 * test starts with Game.Title, or with Stage, which calls it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.DirectX;
using AltaZa.Enemy;
using Xunit;

namespace AltaZa.Tests
{
    /// <summary>The single mode, joined to the title's fourth menu item.</summary>
    public class SingleModeTests
    {
        /// <summary>From a new title, moves the menu cursor to item n and pushes it.</summary>
        static void Menu(int n)
        {
            Game.Frames(1);
            while (Game.State(Game.Scene) != "ContentSelect") Game.Press(Game.A);
            // Up on the top item leaves the cursor there, since Up then Down ends on item 1 in
            // TitleTests. Three Ups therefore bring the cursor to item 0 from any of items 0 to 3,
            // and the Downs below count from there.
            Game.Press(Game.Up, Game.Up, Game.Up);
            // With n = 3 the cursor reaches the fourth item, the single mode; with n = 0 it
            // reaches the versus select.
            for (int i = 0; i < n; i++) Game.Press(Game.Down);
            Game.Press(Game.A);
        }

        /// <summary>A player joins the single select, walks the cursor up to the top row and picks.</summary>
        static void Pick(Keys a, Keys up, Keys right, int rightFrames)
        {
            Game.Press(a);
            // Fifty held frames are counted on to walk the cursor to the top row from where it
            // appears.
            Game.Hold(up, true); Game.Frames(50); Game.Hold(up, false);
            // The number of held frames chooses the icon: 5 for player 1 lands on Reimu and 2 for
            // player 2 lands on Sakuya, as the first test asserts.
            Game.Hold(right, true); Game.Frames(rightFrames); Game.Hold(right, false);
            Game.Press(a);
        }

        /// <summary>
        /// This is only valid while the current scene is a single-mode round that holds a "gs".
        /// </summary>
        static Charctor Boss { get { return (Charctor)Game.Get(Game.Get(Game.Scene, "gs"), "boss"); } }

        /// <summary>
        /// Player 1 picks Reimu, or the named character with the cursor put on its icon, and
        /// starts, or player 2 alone picks Sakuya and starts; the eye-catch and START are cut short.
        /// </summary>
        static object Stage(bool second = false, string name = null)
        {
            Game.Title();
            Menu(3);
            // In this branch only player 2 joins, so the round has a single player who uses the
            // second key set.
            if (second) Pick(Game.A2, Game.Up2, Game.Right2, 2);
            else if (name == null) Pick(Game.A, Game.Up, Game.Right, 5);
            else
            {
                // Player 1 joins. Its cursor is then moved straight onto the icon with that name,
                // and one frame runs so that the select sees the cursor over the icon before the
                // press that picks.
                Game.Press(Game.A);
                ((System.Collections.Generic.List<Cursor>)Game.Get(Game.Scene, "curList"))[0].Position =
                    MainForm.actors.OfType<ICON>().First(i => i.CharaName == name).Position;
                Game.Frames(1);
                Game.Press(Game.A);
            }
            // Player 2 starts with Space, while player 1 starts with Return (Game.Pause).
            Game.Press(second ? Keys.Space : Game.Pause);
            // The first test needs 121 frames to get from EyeCatch to GamePlaying; writing 120
            // into the eye-catch's time ends that wait on the next frame.
            Game.Set(Game.Get(Game.Scene, "eContent"), "time", 120);
            Game.Frames(1);
            object gs = Game.Get(Game.Scene, "gs");
            // Writing 120 to endTime likewise cuts short the START wait that takes 122 frames in
            // the first test, so the round reads Playing one frame later.
            Game.Set(gs, "endTime", 120);
            Game.Frames(1);
            Assert.Equal("Playing", Game.State(gs));
            return gs;
        }

        /// <summary>With no lives left the player dies; the round finishes and the game-over prompt shows.</summary>
        static void GameOver(object gs, Player p)
        {
            // With the life count at zero, the death that follows cannot be revived, and the round
            // ends.
            Game.Set(Game.Get(gs, "m_pManager"), "m_lifePoint", 0);
            p.Target.HP.SetDamage(100);
            Game.Frames(2);
            Assert.Equal("Finish", Game.State(gs));
            // 179 leaves the finish wait one frame from its end, and that next frame turns the
            // scene to Lose.
            Game.Set(gs, "endTime", 179);
            Game.Frames(1);
            Assert.Equal("Lose", Game.State(Game.Scene));
        }

        [Fact]
        public void TitleItemLeadsThroughSelectAndEyeCatchToAStageWhereBossAndPlayersHitEachOther()
        {
            Game.Title();
            object title = Game.Scene;
            Menu(3);
            Assert.IsType<SceneOfSingleSelectCharactor>(Game.Scene);
            // Leaving the title stops the title's music.
            Assert.False(Game.Playing(Game.Get(title, "bgm")));

            Pick(Game.A, Game.Up, Game.Right, 5);
            Pick(Game.A2, Game.Up2, Game.Right2, 2);
            // "Stanby" is the state name as the code spells it.
            Assert.Equal("Stanby", Game.State(Game.Scene));
            Game.Press(Game.Pause);
            Assert.IsType<SceneOfSingleMode>(Game.Scene);
            Assert.Equal("EyeCatch", Game.State(Game.Scene));
            Game.Frames(121);
            Assert.Equal("GamePlaying", Game.State(Game.Scene));
            Game.Frames(122);
            Assert.Equal("Playing", Game.State(Game.Get(Game.Scene, "gs")));

            Charctor me = MainForm.playerList[0].Target, you = MainForm.playerList[1].Target;
            Assert.IsType<Reimu>(me);
            Assert.IsType<Sakuya>(you);
            Charctor boss = Boss;
            Assert.Contains(boss, MainForm.actors);
            Assert.Contains(me, MainForm.actors);
            Assert.Contains(you, MainForm.actors);
            // Small enemies are already on the field when play begins.
            Assert.NotEmpty(MainForm.actors.OfType<BaseEnemy>());

            // Without the small enemies and shots, Reimu under the boss, facing up, attacks it.
            MainForm.actors.RemoveAll(a => a is BaseEnemy || a is Attack);
            // The fighter is set 40 units below the boss (y grows downward) and facing 0, which is
            // up, so its attack points at the boss.
            Game.Set(me, "_position", new Vector2(boss.Position.X, boss.Position.Y + 40));
            Game.Set(me, "_direction", (short)0);
            // The test tries at most three attacks, each a two-frame press followed by ten frames,
            // and stops as soon as the boss's HP leaves 4000, its starting value.
            for (int i = 0; i < 3 && boss.HP.HP == 4000; i++) { Game.Press(Game.A); Game.Frames(10); }
            Assert.True(boss.HP.HP < 4000);

            // Below 12 HP the boss shoots every frame; its shots seek the players.
            float hp = me.HP.HP + you.HP.HP;
            // The amount is the HP left, minus 6, divided by 10: from 3990 HP it is 398. In
            // BossDeathEndsInTheWinScreenThenANewRound, SetDamage(400) ends a 4000-HP boss, a rate
            // of 10 HP per unit, so 398 takes 3980 and leaves 10, under 12.
            boss.HP.SetDamage((boss.HP.HP - 6) / 10);
            Game.Frames(90);
            // The players' combined HP is compared, so a hit on either one passes.
            Assert.True(me.HP.HP + you.HP.HP < hp);
        }

        [Fact]
        public void PlayerTwoAlonePlaysItsPickUnderItsOwnKeys()
        {
            object gs = Stage(true);
            Player p = MainForm.playerList[1];
            Assert.Equal(new[] { p }, (Player[])Game.Get(gs, "players"));
            // The eye-catch shows one icon, Sakuya's, because only player 2 joined.
            Assert.Equal("sakuya", ((ICON[])Game.Get(Game.Get(Game.Scene, "eContent"), "playerIcon")).Single().CharaName);
            Assert.IsType<Sakuya>(p.Target);
            Assert.Contains(p.Target, MainForm.actors);
            // Enemies and shots are removed so that the move below is not disturbed.
            MainForm.actors.RemoveAll(a => a is BaseEnemy || a is Attack);
            float x = p.Target.PositionX;
            Game.Hold(Game.Right2, true); Game.Frames(10); Game.Hold(Game.Right2, false);
            Assert.True(p.Target.PositionX > x);

            // Game over, and player 2's retry starts a round with player 2 again.
            GameOver(gs, p);
            // The retry is pushed with player 2's A key, and the new round's players are again
            // only player 2.
            Game.Press(Game.A2);
            Assert.Equal("EyeCatch", Game.State(Game.Scene));
            Assert.Equal(new[] { p }, (Player[])Game.Get(Game.Get(Game.Scene, "gs"), "players"));
        }

        [Fact]
        public void ParseeAloneCastsHerChargeSkillWithNoFoeToCurse()
        {
            object gs = Stage(name: "parsee");
            Charctor parsee = MainForm.playerList[0].Target;
            Assert.IsType<Parsee>(parsee);
            // The charge is filled by hand so that B casts the charge skill at once.
            Game.Set(parsee, "charge", 100f);
            Game.Press(Game.B);
            Game.Frames(45);
            // No StrawDoll appears because there is no opponent, and after 45 frames Parsee has
            // control again while the round goes on.
            Assert.Empty(MainForm.actors.OfType<StrawDoll>());
            Assert.True(parsee.Controll);
            Assert.Equal("Playing", Game.State(gs));
        }

        [Fact]
        public void BossDeathEndsInTheWinScreenThenANewRound()
        {
            object gs = Stage();
            Boss.HP.SetDamage(400);
            Game.Frames(2);
            // Two frames after the fatal damage the boss's Flag is down and the round reads
            // Finish.
            Assert.False(Boss.Flag);
            Assert.Equal("Finish", Game.State(gs));
            Game.Set(gs, "endTime", 179);
            Game.Frames(1);
            Assert.Equal("Win", Game.State(Game.Scene));
            // Writing 120 into the result content's time ends the win screen on the next frame; a
            // new round then begins with a new GameSystem.
            Game.Set(Game.Get(Game.Scene, "rContent"), "time", 120);
            Game.Frames(1);
            Assert.Equal("EyeCatch", Game.State(Game.Scene));
            Assert.NotSame(gs, Game.Get(Game.Scene, "gs"));
        }

        [Fact]
        public void LivesRevivePlayersThenGameOverOffersRetryOrTitle()
        {
            object gs = Stage();
            object lives = Game.Get(gs, "m_pManager");
            Player p = MainForm.playerList[0];
            p.Target.HP.SetDamage(100);
            // After 63 frames the dead player is up again, and one of the three lives is spent.
            Game.Frames(63);
            Assert.False(p.Target.IsDead());
            Assert.Equal(2, Game.Get(lives, "m_lifePoint"));

            GameOver(gs, p);
            // On the game-over prompt, A retries, and the new round starts again with all 3 lives.
            Game.Press(Game.A);
            Assert.Equal("EyeCatch", Game.State(Game.Scene));
            object retry = Game.Get(Game.Scene, "gs");
            Assert.NotSame(gs, retry);
            Assert.Equal(3, Game.Get(Game.Get(retry, "m_pManager"), "m_lifePoint"));

            // The scene is put back to Lose directly, without a second death, so that D can take
            // the prompt's way back to the title.
            Game.SetEnum(Game.Scene, "state", "Lose");
            Game.Press(Game.D);
            Assert.IsType<SceneOfTitle>(Game.Scene);
            Assert.False(Game.Playing(SceneOfSingleMode.bgm));
        }

        [Fact]
        public void PauseResumesOrGoesBackToTheSelectOrTheTitle()
        {
            object gs = Stage();
            Game.Press(Game.Pause);
            Assert.Equal("Pause", Game.State(Game.Scene));
            Game.Press(Game.Pause);
            Assert.Equal("GamePlaying", Game.State(Game.Scene));

            // Back to the select: its pick is kept, and Pause starts a new round.
            Game.Press(Game.Pause, Game.Down, Game.A);
            Assert.IsType<SceneOfSingleSelectCharactor>(Game.Scene);
            Assert.False(Game.Playing(SceneOfSingleMode.bgm));
            Game.Press(Game.Pause);
            Assert.Equal("EyeCatch", Game.State(Game.Scene));
            Assert.NotSame(gs, Game.Get(Game.Scene, "gs"));

            // Forcing GamePlaying skips the eye-catch, so that the pause menu opens; its third
            // item leads to the title.
            Game.SetEnum(Game.Scene, "state", "GamePlaying");
            Game.Press(Game.Pause, Game.Down, Game.Down, Game.A);
            Assert.IsType<SceneOfTitle>(Game.Scene);
        }

        [Fact]
        public void BackFromTheSelectToTheTitleLeavesEachItemItsOwnScene()
        {
            Game.Title();
            Menu(3);
            // D backs out of the single select to the title, and the same menu item then reaches
            // the select again.
            Game.Press(Game.D);
            Assert.IsType<SceneOfTitle>(Game.Scene);
            Menu(3);
            Assert.IsType<SceneOfSingleSelectCharactor>(Game.Scene);
            // Nobody has picked: Pause starts nothing.
            Game.Press(Game.Pause);
            Assert.IsType<SceneOfSingleSelectCharactor>(Game.Scene);
            Game.Press(Game.D);
            Menu(0);
            Assert.IsType<SceneOfSelectCharactor>(Game.Scene);
        }
    }
}
