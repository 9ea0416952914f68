/*
 * Drives the title screen through a Play harness with simulated key presses and frame advances,
 * reading private fields by name to check the menu options, the highlighted option, the current
 * mode and the exit flag. One test opens the menu, visits How To Play and Credits, returns from
 * each with B, and then picks Exit.
 */
using System.Collections.Generic;
using System.Linq;
using KillerCrypt;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace KillerCrypt.Tests
{
    [Collection("Game")]
    public class TitleScreenTests
    {
        /// <summary>
        /// Single throws unless exactly one option is highlighted, so this also checks that the
        /// highlight stays unique.
        /// </summary>
        private static string Highlighted(TitleScreen title)
        {
            return Play.Field<List<MenuOption>>(title, "menuOptions").Single(o => o.IsHighlighted).DisplayText;
        }

        [Fact]
        public void SpaceOpensTheMenuWhoseChoicesShowTheirPagesAndExitCloses()
        {
            using (Play play = new Play())
            {
                TitleScreen title = Play.Field<TitleScreen>(play.Game, "titleScreen");
                play.Press(Keys.Space);
                // Advances 70 frames after the press before the state is asserted.
                play.Frames(70);
                Assert.Equal(new[] { "New Game", "How To Play", "Credits", "Exit" },
                    Play.Field<List<MenuOption>>(title, "menuOptions").Select(o => o.DisplayText));

                play.Press(Keys.Down);
                Assert.Equal("How To Play", Highlighted(title));
                play.Press(Keys.Space);
                play.Frames(70);
                // The mode is read as object and compared through ToString, so these checks depend
                // on the mode's member names.
                Assert.Equal("HowToPlay", Play.Field<object>(title, "titleScreenMode").ToString());
                play.Press(Keys.B);
                Assert.Equal("Menu", Play.Field<object>(title, "titleScreenMode").ToString());

                play.Press(Keys.Down);
                play.Press(Keys.Space);
                play.Frames(70);
                Assert.Equal("Credits", Play.Field<object>(title, "titleScreenMode").ToString());
                play.Press(Keys.B);
                // Back from Credits, the highlight is still on Credits (third option), so Up lands
                // on How To Play.
                play.Press(Keys.Up);
                Assert.Equal("How To Play", Highlighted(title));

                // From How To Play, two Downs reach Exit, the fourth option.
                play.Press(Keys.Down);
                play.Press(Keys.Down);
                play.Press(Keys.Space);
                play.Frames(70);
                Assert.True(title.IsExitSelected);
            }
        }
    }
}
