/*
 * Drives each enemy of the Enemies test level through the real game loop and checks its behaviour:
 * that it reacts once the player enters its room, pauses and turns at walls, follows its metadata,
 * and that touching, stomping and thrown weapons have their effects. Enemies are found by the
 * middle column of their room, and the player is moved in by room and column; both come from the
 * enemy's place in Codes. The last two tests load the Boss and Vampire levels and hit the enemy
 * until it dies.
 */
using System.Linq;
using KillerCrypt;
using KillerCrypt.Collectibles.Weapons;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace KillerCrypt.Tests
{
    [Collection("Game")]
    public class EnemyTests
    {
        // Levels/Enemies.csv keeps each enemy in a walled room eight tiles wide, in this order.
        private static readonly string[] Codes = "eE eT eA eW ex exb eC eJ eF eV eG eB eS eY e^0 e^2 e^3 e<2 e<3 e!B e!S e!V".Split(' ');

        /// <summary>
        /// The room is the code's position plus one and the middle column is room * 8 + 4: for eE
        /// that is room 1, column 12, and for eV (index 9) room 10, column 84. An unknown code
        /// gives IndexOf -1, so room 0 and column 4. First throws if no enemy stands in that
        /// column, and the cast throws if the enemy there is no BaseEnemy.
        /// </summary>
        private static BaseEnemy EnemyIn(Play play, string code)
        {
            int room = System.Array.IndexOf(Codes, code) + 1;
            return (BaseEnemy)play.Level.Enemies.First(enemy => enemy.TileX == room * 8 + 4);
        }

        /// <summary>
        /// Puts the player on row 6 at the given column of the code's room, counting from the
        /// room's first tile; for eE and column 2 that is tile 10.
        /// </summary>
        private static void EnterRoomOf(Play play, string code, int column)
        {
            play.PlaceOn((System.Array.IndexOf(Codes, code) + 1) * 8 + column, 6);
        }

        [Fact]
        public void EveryEnemyLoadsAndActsWhenThePlayerComesNear()
        {
            using (Play play = new Play())
            {
                Level level = play.LoadTestLevel("Enemies");
                // The level must hold as many enemies as Codes lists.
                Assert.Equal(Codes.Length, level.Enemies.Count);
                // Plenty of lives, so the hits taken while visiting room after room cannot run
                // them out.
                play.Player.Lives = 100;
                // Only the first 19 codes are checked here; the last three, e!B, e!S and e!V, are
                // left out of this loop.
                foreach (string code in Codes.Take(19))
                {
                    BaseEnemy enemy = EnemyIn(play, code);
                    Vector2 start = enemy.Position;
                    // The enemy counts as acting if it moves, changes its private rotation or has
                    // a projectile within 8 tiles of where it started; any one of the three
                    // passes.
                    float rotation = Play.Field<float>(enemy, "currentRotation");
                    EnterRoomOf(play, code, 2);
                    // Shots left over from earlier rooms are cleared, so only a projectile fired
                    // after the player enters can pass the check.
                    level.Projectiles.Clear();
                    // Up to 300 frames; the code is passed on so that a timeout names the enemy
                    // that failed to act.
                    play.Until(() => enemy.Position != start || Play.Field<float>(enemy, "currentRotation") != rotation
                        || level.Projectiles.Any(shot => Vector2.Distance(shot.Position, start) < 8 * Tile.Width), 300, code);
                }
            }
        }

        [Fact]
        public void PatrollingEnemiesPauseAtAWallShowingIdleThenTurn()
        {
            using (Play play = new Play())
            {
                play.LoadTestLevel("Enemies");
                play.Player.Lives = 100;
                BaseEnemy skeleton = EnemyIn(play, "eE");
                EnterRoomOf(play, "eE", 1);
                // eE is watched from column 1: it must start a pause (waitTime above 0), end it
                // within 60 frames and afterwards face the other way than when the pause began.
                play.Until(() => Play.Field<float>(skeleton, "waitTime") > 0, 300);
                FaceDirection facing = skeleton.Direction;
                play.Until(() => Play.Field<float>(skeleton, "waitTime") == 0, 60);
                Assert.NotEqual(facing, Play.Field<FaceDirection>(skeleton, "direction"));

                foreach (string code in new[] { "eT", "eA", "eJ" })
                {
                    BaseEnemy enemy = EnemyIn(play, code);
                    EnterRoomOf(play, code, 7);
                    // For these three the player enters at column 7. Once the pause begins, one
                    // more frame runs before the sprite's animation is compared with the enemy's
                    // idleAnimation, and the code labels a failure.
                    play.Until(() => Play.Field<float>(enemy, "waitTime") > 0, 900);
                    play.Frames(1);
                    AnimationPlayer sprite = Play.Field<AnimationPlayer>(enemy, "sprite");
                    Assert.True(Play.Field<Animation>(enemy, "idleAnimation") == sprite.Animation, code);
                }
            }
        }

        [Fact]
        public void EnemyMetadataSetsDirectionSpeedAndStartDelay()
        {
            using (Play play = new Play())
            {
                play.LoadTestLevel("Enemies");
                BaseEnemy enemy = EnemyIn(play, "eE");
                // These values come from the metadata of eE in the Enemies level: facing Right at
                // speed 120.
                Assert.Equal(FaceDirection.Right, enemy.Direction);
                Assert.Equal(120, enemy.Speed);
                Vector2 start = enemy.Position;
                EnterRoomOf(play, "eE", 1);
                // After 30 frames the skeleton must still be at its starting X, which is its start
                // delay; after 90 frames it must have moved right.
                play.Frames(30);
                Assert.Equal(start.X, enemy.Position.X);
                play.Frames(60);
                Assert.True(enemy.Position.X > start.X);
            }
        }

        [Fact]
        public void TheSpiderDropsWaitsAndClimbsBack()
        {
            using (Play play = new Play())
            {
                play.LoadTestLevel("Enemies");
                BaseEnemy spider = EnemyIn(play, "eV");
                // Screen Y grows downward, so a drop shows as a larger Position.Y.
                float top = spider.Position.Y;
                EnterRoomOf(play, "eV", 4);
                // The first pause marks the bottom of the drop. The spider must stay there for 30
                // frames and then climb back to exactly its starting height within 600 frames.
                play.Until(() => Play.Field<float>(spider, "waitTime") > 0, 120);
                float bottom = spider.Position.Y;
                Assert.True(bottom > top);
                play.Frames(30);
                Assert.Equal(bottom, spider.Position.Y);
                play.Until(() => spider.Position.Y == top, 600);
            }
        }

        [Fact]
        public void TheSentryFiresOnItsTimerAndItsFireHurts()
        {
            using (Play play = new Play())
            {
                play.LoadTestLevel("Enemies");
                int hitPoints = play.Player.CurrHitPoints;
                EnterRoomOf(play, "eS", 1);
                // The sentry's shot must appear within 120 frames and then cost the player a hit
                // point within 180 more.
                play.Until(() => play.Level.Projectiles.Count > 0, 120);
                play.Until(() => play.Player.CurrHitPoints < hitPoints, 180);
                // A hit of 1 with no weapon reports Blocked on the sentry.
                Assert.Equal(CollisionType.Blocked, EnemyIn(play, "eS").OnHit(1, null));
            }
        }

        [Fact]
        public void TouchingAnEnemyHurtsAndStompingOneKillsItForItsScore()
        {
            using (Play play = new Play())
            {
                play.LoadTestLevel("Enemies");
                Player player = play.Player;
                BaseEnemy skeleton = EnemyIn(play, "eE");
                int score = player.TotalScore;
                // Placed three tiles above the skeleton, the player falls onto it. The stomp must
                // kill it within 60 frames and add exactly its ScorePoints to the total.
                player.Position = skeleton.Position - new Vector2(0, 3 * Tile.Height);
                play.Until(() => skeleton.IsDead, 60);
                Assert.Equal(score + skeleton.ScorePoints, player.TotalScore);

                int hitPoints = player.CurrHitPoints;
                // Entering eW's room must cost a hit point within 300 frames.
                EnterRoomOf(play, "eW", 1);
                play.Until(() => player.CurrHitPoints < hitPoints, 300);

                BaseEnemy hedgehog = EnemyIn(play, "ex");
                EnterRoomOf(play, "ex", 1);
                // The hedgehog check counts any drop below MaxHitPoints as its hit, so the player
                // is reset and made vulnerable again before falling onto it from two tiles up.
                // This time the player is hurt and the enemy lives.
                player.Reset(player.Position);
                player.ResetInvulnerability();
                player.Position = hedgehog.Position - new Vector2(0, 2 * Tile.Height);
                play.Until(() => player.CurrHitPoints < player.MaxHitPoints, 60);
                Assert.False(hedgehog.IsDead);
            }
        }

        [Fact]
        public void ThrownWeaponsKillAnEnemy()
        {
            using (Play play = new Play())
            {
                play.LoadTestLevel("Enemies");
                BaseEnemy skeleton = EnemyIn(play, "eT");
                Axe axe = new Axe(play.Level, 0, 0, Vector2.Zero, 10);
                // The axe is handed to the player with 10 throws, so the test does not depend on
                // finding one in the level.
                axe.Count = 10;
                play.Player.CollectWeapon(axe);
                EnterRoomOf(play, "eT", 1);
                // Each try faces the skeleton with a short press, throws with C and waits 30
                // frames. There are at most ten tries, stopping early once it dies.
                for (int i = 0; i < 10 && !skeleton.IsDead; i++)
                {
                    play.Press(skeleton.Position.X > play.Player.Position.X ? Keys.Right : Keys.Left);
                    play.Press(Keys.C);
                    play.Frames(30);
                }
                Assert.True(skeleton.IsDead);
            }
        }

        [Fact]
        public void ABossPlaysItsMusicAndBeatingItOpensTheEnemyDoor()
        {
            using (Play play = new Play())
            {
                play.LoadTestLevel("Boss");
                // Two frames let the level start before MediaPlayer.State is read.
                play.Frames(2);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                IEnemy boss = play.Level.Enemies[0];
                while (!boss.IsDead)
                {
                    // One hit of 1 every 20 frames until the boss dies.
                    boss.OnHit(1, null);
                    play.Frames(20);
                }
                // Once the boss is dead, its music must be stopped and the door cell 14,6 must
                // turn passable within 60 frames.
                Assert.Equal(MediaState.Stopped, MediaPlayer.State);
                play.Until(() => play.Level.Tiles[14, 6].Collision == TileCollision.Passable, 60);
            }
        }

        [Fact]
        public void BeatingTheVampireEndsTheLevel()
        {
            using (Play play = new Play())
            {
                play.LoadTestLevel("Vampire");
                IEnemy vampire = play.Level.Enemies[0];
                while (!vampire.IsDead)
                {
                    vampire.OnHit(1, null);
                    play.Frames(20);
                }
                // The vampire's death alone must set ReachedExit within 120 frames; the player
                // never walks to an exit.
                play.Until(() => play.Level.ReachedExit, 120);
            }
        }
    }
}
