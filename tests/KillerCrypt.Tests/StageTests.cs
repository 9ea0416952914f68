/*
 * Plays the real stages from the title screen: starting a new game through the intro, walking
 * between levels and to the exits, jumping, pausing, quitting, the pause cheats, saving, game over
 * and continuing from a save. Tests that involve saving work with the file at SaveFile, deleting
 * or writing it before their Play is made.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using KillerCrypt;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace KillerCrypt.Tests
{
    [Collection("Game")]
    public class StageTests
    {
        private static string SaveFile
        {
            // The path is a KillerCrypt folder under LocalApplicationData, which is how the
            // storage stub lays out containers.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "KillerCrypt", "killercrypt.sav"); }
        }

        private static bool IsPaused(Play play)
        {
            return Play.Field<bool>(play.Game, "isPaused");
        }

        private static void WalkToTheExitAndContinue(Play play)
        {
            // The exit must be reached within 1500 frames. The summary then must finish within 600
            // frames before Space continues.
            play.HoldUntil(Keys.Right, () => play.Level.ReachedExit, 1500);
            StageSummary summary = Play.Field<StageSummary>(play.Game, "currStageSummary");
            play.Until(() => summary.IsFinishedDisplayingSummary, 600);
            play.Press(Keys.Space);
        }

        [Fact]
        public void NewGameShowsTheIntroThenLoadsStage1()
        {
            using (Play play = new Play())
            {
                // Space, a 70-frame wait and Space again. The intro must then begin within 100
                // frames, the loading screen within 900 and play within 100, landing in Stage1
                // level A.
                play.Press(Keys.Space);
                play.Frames(70);
                play.Press(Keys.Space);
                play.Until(() => play.State == GameState.Intro, 100);
                play.Until(() => play.State == GameState.LoadingScreen, 900);
                play.Until(() => play.State == GameState.PlayGame, 100);
                Assert.Equal("Stage1", play.Level.Stage);
                Assert.Equal("A", play.Level.LevelIdentifier);
            }
        }

        [Fact]
        public void WalkingCollectsCoinsAndCrossesIntoTheNextLevelAndBack()
        {
            using (Play play = new Play())
            {
                play.StartNewGame();
                // Walking right must reach level B within 900 frames with 3 coins picked up,
                // arriving within one tile of B's left edge. Walking back must put the player
                // within one tile of A's right edge.
                play.HoldUntil(Keys.Right, () => play.Level.LevelIdentifier == "B", 900);
                Assert.Equal(3, play.Player.NumOfCoins);
                Assert.True(play.Player.Position.X < Tile.Width);
                play.HoldUntil(Keys.Left, () => play.Level.LevelIdentifier == "A", 300);
                Assert.True(play.Player.Position.X > play.Level.TotalWidth - Tile.Width);
            }
        }

        [Fact]
        public void SpaceJumpsAndThePlayerLandsAgain()
        {
            using (Play play = new Play())
            {
                play.StartNewGame();
                // Ten frames let the player settle, so ground is the standing height. The jump
                // must rise more than a tile and then land at exactly that height.
                play.Frames(10);
                float ground = play.Player.Position.Y;
                play.HoldUntil(Keys.Space, () => play.Player.Position.Y < ground - Tile.Height, 60);
                play.Until(() => play.Player.IsOnGround, 120);
                Assert.Equal(ground, play.Player.Position.Y);
            }
        }

        [Fact]
        public void HoldingPPausesOnceFreezesTheLevelAndPResumes()
        {
            using (Play play = new Play())
            {
                play.StartNewGame();
                // Holding P for 31 frames must leave the game paused rather than toggling it
                // again. While paused, 30 frames of Right must not move the player.
                play.Hold(Keys.P, 31);
                Assert.True(IsPaused(play));
                Vector2 position = play.Player.Position;
                play.Hold(Keys.Right, 30);
                Assert.Equal(position, play.Player.Position);

                // A second hold of P resumes, and walking moves the player again.
                play.Hold(Keys.P, 30);
                Assert.False(IsPaused(play));
                play.Hold(Keys.Right, 30);
                Assert.NotEqual(position, play.Player.Position);
            }
        }

        [Fact]
        public void PauseQuitGameYesReturnsToTheTitle()
        {
            using (Play play = new Play())
            {
                play.StartNewGame();
                // P pauses, then Space, Down and Space work the pause menu. Within 10 frames the
                // title must show, with the pause cleared.
                play.Press(Keys.P);
                play.Press(Keys.Space);
                play.Press(Keys.Down);
                play.Press(Keys.Space);
                play.Until(() => play.State == GameState.TitleScreen, 10);
                Assert.False(IsPaused(play));
            }
        }

        [Fact]
        public void CheatsWhilePausedAddALifeAHeartAndEndTheLevel()
        {
            using (Play play = new Play())
            {
                play.StartNewGame();
                int lives = play.Player.Lives;
                int hearts = play.Player.MaxHitPoints;
                play.Press(Keys.P);
                // M stays down while Q, W and R are pressed in turn during the pause. Together
                // they must add a life, add a heart that is also filled, and end the level.
                play.KeyDown(Keys.M);
                play.Press(Keys.Q);
                play.Press(Keys.W);
                play.Press(Keys.R);
                play.KeyUp(Keys.M);
                Assert.Equal(lives + 1, play.Player.Lives);
                Assert.Equal(hearts + 1, play.Player.MaxHitPoints);
                Assert.Equal(hearts + 1, play.Player.CurrHitPoints);
                Assert.True(play.Level.ReachedExit);
            }
        }

        [Fact]
        public void TheExitLeadsToStage2WhichIsSavedAndItsExitToTheEnding()
        {
            // The save is deleted first, so the file read below can only have been written by
            // reaching Stage2 in this run.
            File.Delete(SaveFile);
            using (Play play = new Play())
            {
                play.StartNewGame();
                WalkToTheExitAndContinue(play);
                play.Until(() => play.State == GameState.PlayGame, 200);
                Assert.Equal("Stage2", play.Level.Stage);
                SaveGameData saved;
                using (Stream file = File.OpenRead(SaveFile))
                {
                    saved = (SaveGameData)new XmlSerializer(typeof(SaveGameData)).Deserialize(file);
                }
                Assert.Equal("Stage2", saved.Stage);
                Assert.Equal(play.Player.TotalScore, saved.Score);

                WalkToTheExitAndContinue(play);
                // Continuing past Stage2's exit goes straight to the Ending state; holding B must
                // bring the title back within 3000 frames.
                Assert.Equal(GameState.Ending, play.State);
                play.HoldUntil(Keys.B, () => play.State == GameState.TitleScreen, 3000);
            }
        }

        [Fact]
        public void LosingTheLastLifeShowsGameOverAndSpaceReturnsToTheTitle()
        {
            using (Play play = new Play())
            {
                play.StartNewGame();
                // With one life and one hit point, the first harm met while walking right ends the
                // game; the walk has up to 1500 frames.
                play.Player.Lives = 1;
                play.Player.CurrHitPoints = 1;
                play.HoldUntil(Keys.Right, () => !play.Player.IsAlive, 1500);
                Assert.Equal(0, play.Player.Lives);
                // Space returns to the title only once allowReturnToTitleScreen is set, so the
                // test waits for that flag first.
                play.Until(() => Play.Field<bool>(play.Game, "allowReturnToTitleScreen"), 600);
                play.Press(Keys.Space);
                Assert.Equal(GameState.TitleScreen, play.State);
            }
        }

        [Fact]
        public void ContinueStartsTheSavedStageWithTheSavedLivesAndScore()
        {
            // The save is written before Play is made. Play's constructor clears the save data the
            // game has already read, so the game reads this file afresh.
            Directory.CreateDirectory(Path.GetDirectoryName(SaveFile));
            using (Stream file = File.Create(SaveFile))
            {
                new XmlSerializer(typeof(SaveGameData)).Serialize(file, new SaveGameData { Stage = "Stage2", Lives = 2, Score = 40, MaxHitPoints = 3 });
            }
            using (Play play = new Play())
            {
                TitleScreen title = Play.Field<TitleScreen>(play.Game, "titleScreen");
                play.Frames(2);
                // Two frames in, the title must offer Continue. The same Space, wait, Space
                // sequence as a new game then leads to play in the saved stage with the saved
                // lives and score.
                Assert.True(title.ShowContinue);
                play.Press(Keys.Space);
                play.Frames(70);
                play.Press(Keys.Space);
                play.Until(() => play.State == GameState.PlayGame, 200);
                Assert.Equal("Stage2", play.Level.Stage);
                Assert.Equal(2, play.Player.Lives);
                Assert.Equal(40, play.Player.TotalScore);
            }
        }
    }
}
