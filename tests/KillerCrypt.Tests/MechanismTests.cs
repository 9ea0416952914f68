/*
 * Runs the Mechanisms, Places and Items test levels and checks each mechanism by its effect on
 * tiles or on the player: breakable walls, colour blocks, switches, rotators, doors opened by a
 * key, by coins or by clearing the enemies, teleports and entrances, signs, chests, checkpoints
 * and collectible items. Most checks wait for a door cell to become open as IsOpen defines it, or
 * for one of the player's counters to change.
 */
using KillerCrypt;
using KillerCrypt.Collectibles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace KillerCrypt.Tests
{
    [Collection("Game")]
    public class MechanismTests
    {
        private static bool IsOpen(Play play, int x, int y)
        {
            // A door counts as open only when both its cell and the cell above it (row y - 1,
            // since rows grow downward) are passable, so a two-tile door must clear fully.
            return play.Level.Tiles[x, y].Collision == TileCollision.Passable
                && play.Level.Tiles[x, y - 1].Collision == TileCollision.Passable;
        }

        [Fact]
        public void AThrownDaggerBreaksABreakableWall()
        {
            using (Play play = new Play())
            {
                play.LoadTestLevel("Mechanisms");
                // Walking right until ThrownWeapon is set picks up the dagger. The wall must still
                // be solid then, with its block's bounds equal to its cell.
                play.HoldUntil(Keys.Right, () => play.Player.ThrownWeapon != null, 60);
                Assert.Equal(TileCollision.Impassable, play.Level.Tiles[5, 6].Collision);
                Assert.Equal(play.Level.GetBounds(5, 6), ((BreakableBlock)play.Level.Tiles[5, 6].UpdateableObject).BoundingRectangle);
                // C throws the dagger, which must break the wall within 120 frames.
                play.Press(Keys.C);
                play.Until(() => play.Level.Tiles[5, 6].Collision == TileCollision.Passable, 120);
            }
        }

        [Fact]
        public void SteppingOnEveryColourBlockFiresItsActivator()
        {
            using (Play play = new Play())
            {
                play.LoadTestLevel("Mechanisms");
                play.PlaceOn(7, 6);
                // The door at 10,6 starts shut. Walking right over the blocks must open it, and
                // the block at 7,7, under the start cell, ends LockeOn with bounds equal to its
                // cell.
                Assert.False(IsOpen(play, 10, 6));
                play.HoldUntil(Keys.Right, () => IsOpen(play, 10, 6), 120);
                Assert.Equal(ColorBlock.ColorBlockState.LockeOn, ((ColorBlock)play.Level.Tiles[7, 7].UpdateableObject).State);
                Assert.Equal(play.Level.GetBounds(7, 7), ((ColorBlock)play.Level.Tiles[7, 7].UpdateableObject).BoundingRectangle);
            }
        }

        [Fact]
        public void ASwitchDrivesWhatItsMetadataLists()
        {
            using (Play play = new Play())
            {
                play.LoadTestLevel("Mechanisms");
                MovingPlatform platform = play.Level.MovingPlatforms[0];
                // The platform's start is kept to show that only using the switch moves it.
                Vector2 platformStart = platform.Position;
                play.PlaceOn(12, 6);
                // Standing on the switch cell for 30 frames changes nothing: the door at 14,6
                // stays shut, the platform stays put and 13,7 stays passable.
                play.Frames(30);
                Assert.False(IsOpen(play, 14, 6));
                Assert.Equal(platformStart, platform.Position);
                Assert.Equal(TileCollision.Passable, play.Level.Tiles[13, 7].Collision);

                // Pressing Up uses the switch, and each target must then act within 30 frames: the
                // door opens, the object at 13,4 has activated set, 13,7 and 11,5 become platforms
                // and the platform moves.
                play.Press(Keys.Up);
                play.Until(() => IsOpen(play, 14, 6), 30);
                Assert.True(Play.Field<bool>(play.Level.Tiles[13, 4].UpdateableObject, "activated"));
                Assert.Equal(TileCollision.Platform, play.Level.Tiles[13, 7].Collision);
                play.Until(() => play.Level.Tiles[11, 5].Collision == TileCollision.Platform, 30);
                play.Until(() => platform.Position != platformStart, 30);
            }
        }

        [Fact]
        public void TurningARotatorBlockToItsTargetFiresItsActivator()
        {
            using (Play play = new Play())
            {
                play.LoadTestLevel("Mechanisms");
                play.PlaceOn(26, 6);
                // One press of Up at 26,6 must lead to the door at 28,6 opening within 120 frames.
                play.Press(Keys.Up);
                play.Until(() => IsOpen(play, 28, 6), 120);
            }
        }

        [Fact]
        public void DoorsOpenByKeyByCoinsAndWhenTheEnemiesAreCleared()
        {
            using (Play play = new Play())
            {
                play.LoadTestLevel("Mechanisms");
                play.PlaceOn(15, 6);
                // Placing the player at 15,6 picks up the key. Walking into the door at 16,6 opens
                // it and uses up the key.
                Assert.IsType<Key>(play.Player.CarriedItem);
                play.HoldUntil(Keys.Right, () => IsOpen(play, 16, 6), 60);
                Assert.Null(play.Player.CarriedItem);

                foreach (int coins in new[] { 25, 50, 75 })
                {
                    // The doors for 25, 50 and 75 coins stand two columns apart: coins / 25 - 1
                    // gives 0, 1 and 2, so the doors are 18, 20 and 22, and the player starts one
                    // column to the left of each.
                    int door = 18 + (coins / 25 - 1) * 2;
                    play.PlaceOn(door - 1, 6);
                    // One coin short, 30 frames of pushing must leave the door shut; with the
                    // exact count it opens.
                    play.Player.NumOfCoins = coins - 1;
                    play.Hold(Keys.Right, 30);
                    Assert.False(IsOpen(play, door, 6));
                    play.Player.NumOfCoins = coins;
                    play.HoldUntil(Keys.Right, () => IsOpen(play, door, 6), 30);
                }

                play.Frames(60);
                // The enemy door at 24,6 stays shut while Enemies[0] lives, and must open within
                // 60 frames of its Die call.
                Assert.False(IsOpen(play, 24, 6));
                play.Level.Enemies[0].Die();
                play.Until(() => IsOpen(play, 24, 6), 60);
            }
        }

        [Fact]
        public void ATeleportAndAnEntranceMoveThePlayerToTheirDestination()
        {
            using (Play play = new Play())
            {
                // Both levels are built, with Places first and current, so the entrance can change
                // to Ground.
                play.LoadTestLevel("Places", "Ground");
                play.PlaceOn(3, 6);
                // Up at 3,6 uses the teleport, which must put the player on the floor of 17,6.
                play.Press(Keys.Up);
                play.Until(() => play.Player.Position == play.Level.GetBounds(17, 6).GetBottomCenter(), 120);

                play.PlaceOn(15, 6);
                // Up at 15,6 uses the entrance, which must change to Ground and put the player on
                // the floor of 2,7.
                play.Press(Keys.Up);
                play.Until(() => play.Level.LevelIdentifier == "Ground", 120);
                Assert.Equal(play.Level.GetBounds(2, 7).GetBottomCenter(), play.Player.Position);
            }
        }

        [Fact]
        public void ASignShowsItsMetadataMessage()
        {
            using (Play play = new Play())
            {
                play.LoadTestLevel("Places");
                Sign sign = (Sign)play.Level.Tiles[6, 6].UpdateableObject;
                // The message comes from the Places metadata. Up at the sign must set
                // displayMessage within Press's four frames.
                Assert.Equal("Beware the crypt", sign.Message);
                play.PlaceOn(6, 6);
                play.Press(Keys.Up);
                Assert.True(Play.Field<bool>(sign, "displayMessage"));
            }
        }

        [Fact]
        public void AChestOpensAndGivesItsCoin()
        {
            using (Play play = new Play())
            {
                play.LoadTestLevel("Places");
                Chest chest = (Chest)play.Level.InteractiveObjects.Find(o => o is Chest);
                // The player opens the first Chest found in InteractiveObjects by pressing Up at
                // 9,6.
                play.PlaceOn(9, 6);
                play.Press(Keys.Up);
                // The coin rises from the centre of the chest box and never sinks below it.
                float lowest = 0;
                play.Until(() =>
                {
                    if (Play.Field<bool>(chest, "isPopping"))
                    {
                        lowest = System.Math.Max(lowest, chest.Collectible.Position.Y);
                    }
                    // The chest's coin brings the count to 10; walking right afterwards must bring
                    // it to 15.
                    return play.Player.NumOfCoins == 10;
                }, 120);
                // Both ends of the range are inclusive: the lowest point must lie between one tile
                // above the box's centre and the centre itself.
                Assert.InRange(lowest, chest.BoundingRectangle.Center.Y - Tile.Height, chest.BoundingRectangle.Center.Y);
                play.HoldUntil(Keys.Right, () => play.Player.NumOfCoins == 15, 60);
            }
        }

        [Fact]
        public void AfterADeathThePlayerReturnsAtTheLastCheckpoint()
        {
            using (Play play = new Play())
            {
                play.LoadTestLevel("Places");
                // Standing on 12,6 sets the checkpoint. After OnKilled, the player must be alive
                // again within 300 frames at exactly the checkpoint's position.
                play.PlaceOn(12, 6);
                Assert.NotNull(play.Player.CheckPoint);
                play.Player.OnKilled(null);
                play.Until(() => play.Player.IsAlive, 300);
                Assert.Equal(play.Player.CheckPoint.Position, play.Player.Position);
            }
        }

        [Fact]
        public void WalkingOverTheItemsCollectsEachWithItsEffect()
        {
            using (Play play = new Play())
            {
                play.LoadTestLevel("Items");
                Player player = play.Player;
                // Starting on one hit point makes the heal visible: after the items, CurrHitPoints
                // must equal the raised maximum.
                player.CurrHitPoints = 1;
                int lives = player.Lives;
                int maxHitPoints = player.MaxHitPoints;
                // Walking until past column 13, then 30 more frames, lets every item on the way
                // take effect before the checks.
                play.HoldUntil(Keys.Right, () => player.Position.X > 13 * Tile.Width, 300);
                play.Frames(30);
                // The expected totals are 11 coins, one more heart, one more life, one relic on
                // both player and level, a GoldenAxe to throw, a Sword in hand and the level's
                // first enemy dead.
                Assert.Equal(11, player.NumOfCoins);
                Assert.Equal(maxHitPoints + 1, player.MaxHitPoints);
                Assert.Equal(player.MaxHitPoints, player.CurrHitPoints);
                Assert.Equal(lives + 1, player.Lives);
                Assert.Equal(1, player.NumOfRelics);
                Assert.Equal(1, play.Level.NumberOfCollectedRelics);
                Assert.IsType<KillerCrypt.Collectibles.Weapons.GoldenAxe>(player.ThrownWeapon);
                Assert.IsType<KillerCrypt.Collectibles.Weapons.Sword>(player.Weapon);
                Assert.True(play.Level.Enemies[0].IsDead);
            }
        }
    }
}
