/*
 * These tests check the title scene and its menu through Game's key and frame helpers: the logo,
 * the press-any-key step, the menu items, the option volumes, the record screen read from
 * diagram.dam, rank sharing and the secret code. Each test begins with Game.Title or Game.Menu,
 * which reset MainForm's static state. Tests that fill diagram.dam empty it again afterward.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace AltaZa.Tests
{
    public class TitleTests
    {
        [Fact]
        public void StartShowsTheTitleAndAKeyOfKeyCfgMovesItOn()
        {
            Game.Title();
            Assert.IsType<SceneOfTitle>(Game.Scene);
            Game.Frames(2);
            Assert.Equal("TitleLogo", Game.State(Game.Scene));
            Game.Press(Game.A);
            Assert.Equal("PleaseAnyKey", Game.State(Game.Scene));
            Game.Press(Game.A);
            Assert.Equal("ContentSelect", Game.State(Game.Scene));
        }

        [Fact]
        public void TheLogoEndsByItselfAndPauseSkipsIt()
        {
            Game.Title();
            object track = Game.Get(Game.Scene, "bgm");
            // Two hundred frames are enough for the logo to end without a key, and the menu's
            // track is then playing in place of the title's.
            Game.Frames(200);
            Assert.Equal("PleaseAnyKey", Game.State(Game.Scene));
            // The menu's music takes over from the title's track, which stops.
            Assert.False(Game.Playing(track));
            Assert.True(Game.Playing(Game.Get(Game.Scene, "bgm")));
            Game.Title();
            // A single press of Return skips the logo straight to PleaseAnyKey.
            Game.Press(Game.Pause);
            Assert.Equal("PleaseAnyKey", Game.State(Game.Scene));
        }

        [Fact]
        public void MenuStartsTheVersusSelectAndQuitAndEscCloseTheProgram()
        {
            Game.Menu();
            // Up on item 0 stays on 0, so Up then Down ends on 1.
            Game.Press(Game.Up, Game.Down);
            Assert.Equal(1, Game.Get(Game.Scene, "curNo"));
            Game.Press(Game.Up, Game.A);
            Assert.IsType<SceneOfSelectCharactor>(Game.Scene);

            Game.Menu();
            Game.Press(Game.Down, Game.Down);
            Assert.Equal(2, Game.Get(Game.Scene, "curNo"));
            // Step runs the input and the scene without the Close that MainLoop runs after a quit,
            // so the form stays open for later tests; Escape is checked the same way.
            Game.Step(Game.A);
            Assert.False(MainForm.isForm);

            Game.Title();
            Game.Step(Keys.Escape);
            Assert.False(MainForm.isForm);
        }

        [Fact]
        public void OptionsChangeBothVolumesInStepsOfFiveAndExit()
        {
            Game.Menu();
            Game.Press(Game.Down, Game.A);
            int bgm = BGM.GetVolume(), se = SE.GetVolume();
            Game.Press(Game.Left);
            // Left lowers the music volume by 5 and wraps from 0 to 100: 50 becomes 45, and 0
            // becomes 100. Right then restores the start value.
            Assert.Equal(bgm == 0 ? 100 : bgm - 5, BGM.GetVolume());
            Game.Frames(10);
            Game.Press(Game.Right);
            Assert.Equal(bgm, BGM.GetVolume());
            Game.Frames(10);
            Game.Press(Game.Down, Game.Right);
            // Right raises the sound-effect volume by 5 and wraps from 100 to 0.
            Assert.Equal(se == 100 ? 0 : se + 5, SE.GetVolume());
            Game.Press(Game.D, Game.D);
            Assert.True((bool)Game.Get(Game.Get(Game.Scene, "option"), "IsEnd"));
        }

        [Fact]
        public void RecordsAreShownByWinRateSortedByPlaysResetToZeroAndLeftForTheTitle()
        {
            // These are name, plays, wins. The win rates are reimu 5/10 = 50, marisa 3/4 = 75 and
            // sakuya 0/7 = 0, hence the first order below and marisa's WP of 75.
            File.WriteAllText("diagram.dam", "reimu,10,5\r\nmarisa,4,3\r\nsakuya,7,0\r\n");
            Game.Menu();
            Game.Press(Game.Down, Game.A, Game.Down, Game.Down, Game.A);
            object scene = Game.Scene;
            Assert.IsType<SceneOfDiagram>(scene);
            var datas = (System.Collections.Generic.List<ScoreData>)Game.Get(scene, "Datas");
            Assert.Equal(new[] { "marisa", "reimu", "sakuya" }, datas.Select(d => d.Name));
            Assert.Equal(75, datas[0].WP);
            // A re-sorts by play count: reimu 10, sakuya 7, marisa 4.
            Game.Press(Game.A);
            Assert.Equal(new[] { "reimu", "sakuya", "marisa" }, datas.Select(d => d.Name));
            Assert.Equal(new[] { 1, 2, 3 }, datas.Select(d => d.Rank));

            Assert.True((bool)Game.Invoke(scene, "ClearScoreData"));
            // Clearing zeroes every record but keeps the current order in the file.
            Assert.Equal(new[] { "reimu,0,0", "sakuya,0,0", "marisa,0,0" }, File.ReadAllLines("diagram.dam"));
            Game.Press(Game.Down, Game.Down, Game.A);
            Assert.IsType<SceneOfTitle>(Game.Scene);
            // The file is emptied so that later tests start with no records.
            File.WriteAllText("diagram.dam", "");
        }

        [Fact]
        public void RanksOfEqualRecordsAreShared()
        {
            var datas = new System.Collections.Generic.List<ScoreData>();
            foreach (int plays in new[] { 7, 9, 5, 7 })
            {
                var d = new ScoreData();
                d.SetScore("reimu", plays, 1);
                datas.Add(d);
            }
            Game.Title();
            datas.SortByPlayCount();
            // Play counts of 9, 7, 7 and 5 share rank 2 between the two 7s and give the 5 rank 4,
            // not 3.
            Assert.Equal(new[] { 1, 2, 2, 4 }, datas.Select(d => d.Rank));
        }

        [Fact]
        public void TheSecretCodeAddsOneCharacterToTheSelect()
        {
            Game.Title();
            Game.Press(Game.A);
            // The secret is entered on the press-any-key screen; the final A also passes that
            // screen.
            Game.Press(Game.Up, Game.Up, Game.Down, Game.Down, Game.Left, Game.Right, Game.Left, Game.Right, Game.B, Game.A);
            Assert.True(MainForm.isSecret);
            Game.Press(Game.A);
            Assert.IsType<SceneOfSelectCharactor>(Game.Scene);
            Game.Frames(1);
            // The secret adds one icon to the select: 39 with it, and 38 once Game.Menu's new
            // title has cleared isSecret.
            Assert.Equal(39, MainForm.actors.OfType<ICON>().Count());

            Game.Menu();
            Game.Press(Game.A);
            Game.Frames(1);
            Assert.Equal(38, MainForm.actors.OfType<ICON>().Count());
        }
    }
}
