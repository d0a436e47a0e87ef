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
            Game.Press(Game.Down);
            Assert.Equal(1, Game.Get(Game.Scene, "curNo"));
        }
    }
}
