using Microsoft.Xna.Framework.Input;
using Xunit;
using ZenreZo.Screens;
using static ZenreZo.Tests.GameHarness;

namespace ZenreZo.Tests
{
    public class StartTests
    {
        [Fact]
        public void SplashMovesToTitleThenStartOpensMainMenu()
        {
            var game = Game;
            WaitForScreen<StartScreen>(400);
            Press(Keys.Enter);
            WaitForScreen<MainMenuScreen>();
            Assert.NotNull(game.ActivePlayer);
        }
    }
}
