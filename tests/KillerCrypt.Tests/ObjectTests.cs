/*
 * Loads the Everything and Ground test levels and checks the basic tiles and objects. Every object
 * code must load and run, and walls and platforms must stop the player. Spikes, spike traps,
 * breakaway platforms, springs and moving platforms must each act on the player.
 */
using System;
using KillerCrypt;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace KillerCrypt.Tests
{
    [Collection("Game")]
    public class ObjectTests
    {
        [Fact]
        public void ALevelWithEveryObjectCodeLoadsAndPlays()
        {
            using (Play play = new Play())
            {
                Level level = play.LoadTestLevel("Everything");
                Assert.Same(level, play.Level);
                // Every dynamic tile must be drawn or interactive, and the type name labels a
                // failing one. Then 30 frames of play must run without throwing.
                Assert.All(level.DynamicTiles, tile => Assert.True(tile is IDrawnObject || tile is IInteractive, tile.GetType().Name));
                play.Frames(30);
            }
        }

        [Fact]
        public void WallsAndPlatformsHoldThePlayer()
        {
            using (Play play = new Play())
            {
                play.LoadTestLevel("Ground");
                // Dropped at 3,3, the player must stand on ground after 60 frames with feet at 5 *
                // Tile.Height, the top of row 5.
                play.PlaceOn(3, 3);
                play.Frames(60);
                Assert.True(play.Player.IsOnGround);
                Assert.Equal(5 * Tile.Height, play.Player.Position.Y);

                play.PlaceOn(1, 7);
                // From 1,7, 90 frames of walking right must leave the player's right side at or
                // left of column 5's left edge.
                play.Hold(Keys.Right, 90);
                Assert.True(play.Player.BoundingRectangle.Right <= 5 * Tile.Width);
            }
        }

        [Fact]
        public void SpikesAndAnActiveSpikeTrapCostAHit()
        {
            using (Play play = new Play())
            {
                play.LoadTestLevel("Ground");
                int hitPoints = play.Player.CurrHitPoints;
                play.PlaceOn(6, 7);
                play.HoldUntil(Keys.Right, () => play.Player.CurrHitPoints < hitPoints, 60);

                // After 90 frames, invulnerability is reset so that the protection left from the
                // spike hit cannot hide the trap's hit.
                play.Frames(90);
                play.Player.ResetInvulnerability();
                hitPoints = play.Player.CurrHitPoints;
                play.PlaceOn(9, 7);
                // Standing still at 9,7, the player must be hurt by the trap within 240 frames.
                play.Until(() => play.Player.CurrHitPoints < hitPoints, 240);
            }
        }

        [Fact]
        public void ABreakawayPlatformDropsThePlayer()
        {
            using (Play play = new Play())
            {
                play.LoadTestLevel("Ground");
                play.PlaceOn(11, 7);
                // The platform holds the player for the first 20 frames, then must give way so the
                // player falls below row 9 within 300 frames.
                play.Frames(20);
                Assert.True(play.Player.IsOnGround);
                play.Until(() => play.Player.Position.Y > 9 * Tile.Height, 300);
            }
        }

        [Fact]
        public void ASpringBouncesThePlayer()
        {
            using (Play play = new Play())
            {
                play.LoadTestLevel("Ground");
                // The spring's bounds must match its cell 14,8. Dropped from 14,6, the player must
                // be thrown above 5 * Tile.Height within 60 frames.
                Assert.Equal(play.Level.GetBounds(14, 8), ((Spring)play.Level.Tiles[14, 8].UpdateableObject).BoundingRectangle);
                play.PlaceOn(14, 6);
                play.Until(() => play.Player.Position.Y < 5 * Tile.Height, 60);
            }
        }

        [Fact]
        public void AMovingPlatformCarriesThePlayer()
        {
            using (Play play = new Play())
            {
                play.LoadTestLevel("Ground");
                play.PlaceOn(18, 7);
                float x = play.Player.Position.X;
                // Carried means moving more than half a tile sideways within 120 frames while
                // still counted as on the ground.
                play.Until(() => Math.Abs(play.Player.Position.X - x) > Tile.Width / 2, 120);
                Assert.True(play.Player.IsOnGround);
            }
        }
    }
}
