/*
 * Implements a flying enemy that moves in straight lines toward the player, either in long moves
 * separated by pauses or by re-aiming every fraction of a second, and that may shoot orbs at the
 * player on a timer. The constructor copies its settings, loads content that depends on isBoss
 * being set first, and can replace the collision bounds with a smaller box. Each Update starts
 * boss music once, handles death, defers to the base class movement delay, then runs one of two
 * movement routines followed by the firing timer. Both movement routines share waitTime, moveTime
 * and floatDirection, and ChangeDirectionTowardsPlayer is the only place the direction is set.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace KillerCrypt
{
    public class Floater : BaseEnemy, IEnemy, IUpdateable, ISteppable
    {
        /// <summary>
        /// Accumulated hit strength at which a boss growls; the total then starts again from zero.
        /// </summary>
        private const int MaxHitsUntilGrowl = 10;

        protected const float MaxMoveTime = 3.0f;
        protected const float MaxWaitTime = 0.5f;
        protected const float MaxMoveBeforeAdjustingDirectionTime = 0.2f;

        // Used for movement
        private Vector2 floatDirection;
        /// <summary>
        /// moveTime starts at 3 seconds while floatDirection starts as the zero vector, so in
        /// either movement routine the floater stays put until its first re-aim.
        /// </summary>
        protected float moveTime = MaxMoveTime;
        protected float waitTime;

        private Animation floatAnimation;
        private Animation deadAnimation;

        /// <summary>
        /// The first shot comes 1.5 seconds of active updates after the floater starts; later shots
        /// wait maxFiringWaitTime each.
        /// </summary>
        protected float fireWaitTime = MaxMoveTime / 2.0f;
        protected float maxFiringWaitTime = 2.7f; // time between shots
        protected bool firesProjectiles;
        protected Color projectileColor;

        private SoundEffect orbSound; // orb shooting sound
        private SoundEffect beholderGrowlSound; // growl sound for beholder boss
        private SoundEffect beholderDeathSound; // beholder death sound

        private bool isBoss;
        private Song bossMusic; // music for the beholder boss
        private bool isPlayingMusic;
        /// <summary>
        /// Sum of hit strengths since the last growl, used only by bosses.
        /// </summary>
        private int hitCount;

        private bool isAlwaysFollowing;

        public Floater(Level level, int x, int y, Vector2 position, string spriteSet,
            int hitPoints, bool isAlwaysFollowing, bool isStompable, bool firesProjectiles, float maxFiringWaitTime, Color projectileColor,
            bool isInvulnerable, bool isBoss, bool isBrain)
        {
            this.level = level;
            tileX = x;
            tileY = y;

            this.position = position;
            origin = new Vector2(position.X, position.Y);
            this.isAlwaysFollowing = isAlwaysFollowing;
            this.isStompable = isStompable;
            this.hitPoints = hitPoints;
            this.firesProjectiles = firesProjectiles;
            this.maxFiringWaitTime = maxFiringWaitTime;
            this.projectileColor = projectileColor;
            this.isInvulnerable = isInvulnerable;
            this.isBoss = isBoss;
            // a floating boss is worth 1000 points
            if (isBoss)
                scorePoints = 1000;

            // isBoss must already be assigned here, because LoadContent chooses the boss music and
            // sounds from it.
            LoadContent(spriteSet);

            // Brain floaters replace the default bounds set by LoadContent with a smaller box: for
            // a 64-pixel-wide frame the width is 28 (64 × 0.45 = 28.8, truncated), centred with
            // left 18, and the top sits 6 pixels down (64 × 0.1 = 6.4).
            if (isBrain)
            {
                #region Calculate Bounds within texture size
                int width = (int)(floatAnimation.FrameWidth * 0.45);
                int left = (floatAnimation.FrameWidth - width) / 2;
                int height = (int)(floatAnimation.FrameHeight * 0.35);
                int top = (int)(floatAnimation.FrameWidth * 0.1);

                localBounds = new Rectangle(left, top, width, height);
                #endregion
            }
        }

        /// <summary>
        /// Creates and returns a floater with default movement.
        /// </summary>
        public Floater(Level level, int x, int y, Vector2 position, string spriteSet) :
            this(level, x, y, position, spriteSet, 1, false, false, false, 0.0f, Color.White, false, false, false)
        {
        }

        /// <summary>
        /// Loads the floater's animations and sounds.
        /// </summary>
        public void LoadContent(string spriteSet)
        {
            // Textures come from Sprites/<set>/Float and Sprites/<set>/Dead.
            spriteSet = "Sprites/" + spriteSet + "/";
            floatAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Float"), 0.1f, true);
            deadAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Dead"), 0.1f, false);
            hitSound = Level.Content.Load<SoundEffect>("Sounds/EnemyHit");
            orbSound = Level.Content.Load<SoundEffect>("Sounds/Orb");

            Texture2D projectileTexture = Level.Content.Load<Texture2D>("Sprites/Projectiles/Orb");

            // Boss floaters load music, a growl and a separate death sound; other floaters leave
            // bossMusic and the growl unset, and Update and OnHit only touch those when isBoss is
            // true.
            if (isBoss)
            {
                // setting the bosses music here
                bossMusic = Level.Content.Load<Song>("Music/Mistake the Getaway");
                beholderGrowlSound = Level.Content.Load<SoundEffect>("Sounds/BeholderGrowl");
                dieSound = Level.Content.Load<SoundEffect>("Sounds/BeholderDeath");
            }
            else
            {
                dieSound = Level.Content.Load<SoundEffect>("Sounds/EnemyDie");
            }

            sprite.PlayAnimation(floatAnimation);

            #region Calculate Bounds within texture size
            // Default bounds cover the central 80% of the frame: a 64×64 frame gives width 51 and
            // left (64 - 51) / 2 = 6, and likewise 51 and 6 for height and top.
            int width = (int)(floatAnimation.FrameWidth * 0.8);
            int left = (floatAnimation.FrameWidth - width) / 2;
            int height = (int)(floatAnimation.FrameHeight * 0.8);
            int top = (floatAnimation.FrameHeight - height) / 2;

            localBounds = new Rectangle(left, top, width, height);
            #endregion
        }

        /// <summary>
        /// Handles the update cycle for the floater.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Playing the boss fight music if theres a boss in this level
            if (!isPlayingMusic && isBoss && bossMusic != null)
            {
                // isPlayingMusic limits this call to the first update of a boss floater.
                MediaPlayer.Play(bossMusic);
                isPlayingMusic = true;
            }

            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // A dead floater only plays its death animation and runs the base FallAndRotate each
            // frame; movement and firing stop.
            if (isDead)
            {
                sprite.PlayAnimation(deadAnimation);
                FallAndRotate(elapsedTime);
                return;
            }

            // While the base class DelayMovement returns true, the floater neither moves nor
            // fires.
            if (DelayMovement(elapsedTime))
                return;

            #region Movement Code

            if (isAlwaysFollowing)
                Follow(elapsedTime);
            else
                MoveandWait(elapsedTime);

            #endregion

            // The firing timer only runs on frames that reach this point, so it pauses during the
            // movement delay and stops after death.
            if (firesProjectiles)
            {
                fireWaitTime -= elapsedTime;

                if (fireWaitTime <= 0)
                {
                    FireProjectile();

                    fireWaitTime = maxFiringWaitTime;
                }
            }
        }

        /// <summary>
        /// Floater follows the player around the level.
        /// </summary>
        private void Follow(float elapsed)
        {
            // Not finished waiting --- stop and wait.
            if (waitTime > 0.0f)
            {
                // When the pause after touching the player ends, moveTime is set to 0.2 seconds so
                // the floater re-aims shortly after resuming.
                waitTime -= elapsed;
                if (waitTime <= 0)
                {
                    moveTime = MaxMoveBeforeAdjustingDirectionTime;
                }
                return;
            }

            if (moveTime > 0.0f)
            {
                // While following, the floater re-aims every 0.2 seconds; moveTime is reset right
                // after each re-aim, so the moving branch always has time left.
                moveTime -= elapsed;
                if (moveTime <= 0)
                {
                    ChangeDirectionTowardsPlayer();
                    moveTime = MaxMoveBeforeAdjustingDirectionTime;
                }
            }

            // Outside the wait the floater moves every frame, using the base Speed and the unit
            // direction from the last re-aim.
            position += floatDirection *
                Speed * elapsed;

            // Touching the player starts a 0.5-second pause before movement resumes.
            if (BoundingRectangle.Intersects(Level.Player.BoundingRectangle))
            {
                waitTime = MaxWaitTime;
            }
        }

        /// <summary>
        /// Floater moves and wait's for a certain period before continuing on again.
        /// </summary>
        private void MoveandWait(float elapsed)
        {
            if (waitTime > 0.0f)
            {
                // Clamping at zero keeps the timer from going negative; when the wait ends the
                // floater re-aims and gets a fresh 3-second move, but does not move on that frame.
                waitTime = Math.Max(0.0f, waitTime - elapsed);
                if (waitTime <= 0.0f)
                {
                    ChangeDirectionTowardsPlayer();
                    moveTime = MaxMoveTime;
                    return;
                }
            }

            if (moveTime > 0.0f)
            {
                // Each move keeps one fixed direction for MaxMoveTime seconds; with a Speed of 100
                // it covers about 300 pixels, then stops for 0.5 seconds before re-aiming.
                moveTime = Math.Max(0.0f, moveTime - elapsed);

                position += floatDirection *
                    Speed * elapsed;

                if (moveTime <= 0.0f)
                {
                    waitTime = MaxWaitTime;
                }
            }
        }

        public override CollisionType OnHit(int strength, Object hitter)
        {
            // The base class applies the hit; the boss logic below only adds the growl.
            CollisionType collision = base.OnHit(strength, hitter);

            if (isBoss)
            {
                // Hit strengths add up: three hits of strength 3 give 9 and no growl, a fourth
                // gives 12 and a growl, and the total resets to 0, dropping the extra 2.
                hitCount += strength;
                if (!isDead && hitCount >= MaxHitsUntilGrowl)
                {
                    beholderGrowlSound.Play();
                    hitCount = 0;
                }
            }

            return collision;
        }

        /// <summary>
        /// Change direction towards the player's position
        /// </summary>
        private void ChangeDirectionTowardsPlayer()
        {
            Point floaterCenter = BoundingRectangle.Center; ;
            Point playerCenter = Level.Player.BoundingRectangle.Center;

            // The direction runs between the two bounding-box centres at the moment of the call
            // and does not follow the player until the next re-aim.
            floatDirection = new Vector2(playerCenter.X, playerCenter.Y) - new Vector2(floaterCenter.X, floaterCenter.Y);

            // A zero X, with the player directly above or below, counts as facing right.
            if (floatDirection.X < 0)
            {
                direction = FaceDirection.Left;
            }
            else
            {
                direction = FaceDirection.Right;
            }

            // Normalizing is skipped for a zero vector, which leaves the floater still when its
            // centre already matches the player's.
            if (floatDirection != Vector2.Zero)
                floatDirection.Normalize();

        }

        public override void Die()
        {
            base.Die();

            if (isBoss)
            {
                // Stopping the media player ends the boss music started in Update.
                MediaPlayer.Stop();
            }
        }

        /// <summary>
        /// Fires a projectile at the player's position from center position
        /// </summary>
        private void FireProjectile()
        {
            // Determining where we need to launch the projectile from
            // and where to aim it
            Point projectileRenderCoordinates = new Point(BoundingRectangle.Center.X, BoundingRectangle.Top);
            // Orbs leave from the top centre of the floater's bounds and aim at the player's
            // centre as it was when fired.
            Point projectileTarget = Level.Player.BoundingRectangle.Center;

            Level.Projectiles.Add(new Projectile(Level,
                new Vector2(projectileRenderCoordinates.X, projectileRenderCoordinates.Y),
                new Vector2(projectileTarget.X, projectileTarget.Y),
                true, MaxFallSpeed, "Sprites/Projectiles/Orb",
                projectileColor, ProjectileType.HarmfulToPlayer));

            orbSound.Play();
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            FlashRed(gameTime);

            // Every living branch shows the float animation; only a dead floater switches to the
            // death animation.
            if (!isDead && (!Level.Player.IsAlive || Level.ReachedExit || waitTime > 0))
            { 
                sprite.PlayAnimation(floatAnimation);
            }
            else if (isDead)
            {
                sprite.PlayAnimation(deadAnimation);
            }
            else
            {
                sprite.PlayAnimation(floatAnimation);
            }

            // A positive direction value draws the sprite mirrored.
            SpriteEffects flip = direction > 0 ? SpriteEffects.FlipHorizontally : SpriteEffects.None;

            // currentRotation is held in degrees and converted to radians for drawing.
            sprite.Draw(gameTime, spriteBatch, Position, MathHelper.ToRadians(currentRotation), flip, color);
        }
    }
}
