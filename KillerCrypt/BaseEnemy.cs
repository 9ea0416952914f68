using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace KillerCrypt
{
    /// <summary>
    /// Creates a base enemy that is expected to be inherited by other enemies.
    /// </summary>
    public abstract class BaseEnemy : IEnemy, ISteppable
    {
        protected const float GravityAcceleration = 2500.0f;
        protected const float MaxFallSpeed = 600.0f;
        protected const float MaxFlashTime = 0.2f;
        protected const float MaxWaitTime = 0.5f;
        protected const float FallSpeed = 320.0f;

        protected AnimationPlayer sprite;
        protected SoundEffect dieSound;
        protected SoundEffect hitSound;
        protected float currentRotation;
        protected float rotationSpeed = 120.0f;
        protected Color color = Color.White;
        protected bool flash;
        protected float flashTime;
        protected int tileX;
        protected int tileY;
        protected Vector2 origin;
        protected bool isHarmful = true;
        protected int hitPoints = 1;
        protected int scorePoints = 20;
        protected bool isStompable = true;
        protected bool isDead;
        protected bool walksOffLedges;
        protected Vector2 fallVelocity = new Vector2(0.0f, 0.0f);
        protected float delayTime;
        protected float originalDelayTime;
        protected FaceDirection direction = FaceDirection.Left;
        protected FaceDirection originalDirection = FaceDirection.Left;
        protected float speed = 64.0f;
        protected float originalSpeed = 64.0f;

        protected Level level;
        protected bool isOnGround;
        protected bool isInvulnerable;
        protected bool isImpervious;
        protected Vector2 position;
        protected float previousBottom;
        protected Rectangle localBounds;
        protected Vector2 currVelocity;
        protected float waitTime;

        #region Properties

        /// <summary>
        /// Get the current tile position of the enemy on the x/y axis.
        /// </summary>
        public int TileX
        {
            get { return tileX; }
        }
        public int TileY
        {
            get { return tileY; }
        }
        /// <summary>
        /// Get whether or not the enemy has been defeated.
        /// </summary>
        public bool IsDead
        {
            get { return isDead; }
        }
        /// <summary>
        /// Get whether or not the enemy is harmful. 
        /// </summary>
        public bool IsHarmful
        {
            get { return isHarmful; }
        }
        /// <summary>
        /// Houses the flag that specifies whether or not the enemy will walk off of ledges.
        /// </summary>
        public bool WalksOffLedges
        {
            get { return walksOffLedges; }
        }
        /// <summary>
        /// Gets or sets the current delay time of the enemy.
        /// </summary>
        public float DelayTime
        {
            get { return delayTime; }
            set { delayTime = value; }
        }
        /// <summary>
        /// Gets or sets the original delay time that the enemy starts with when it's initially created.
        /// </summary>
        public float OriginalDelayTime
        {
            get { return originalDelayTime; }
            // Setting the original delay also restarts the current delay.
            set { delayTime = value; originalDelayTime = value; }
        }
        /// <summary>
        /// Gets the number of hit points the enemy has. Usually 1. If this value
        /// reaches 0, the enemy is considered "dead" or "defeated".
        /// </summary>
        public int HitPoints
        {
            get { return hitPoints; }
        }
        /// <summary>
        /// Returns the level that the enemy exists in.
        /// </summary>
        public Level Level
        {
            get { return level; }
        }
        /// <summary>
        /// Gets or sets whether the enemy exists on the ground tile or not.
        /// </summary>
        public bool IsOnGround
        {
            get { return isOnGround; }
            set { isOnGround = value; }
        }
        /// <summary>
        /// Retrieves the points that the enemy is worth.
        /// </summary>
        public int ScorePoints
        {
            get { return scorePoints; }
        }
        /// <summary>
        /// Gets whether or not the enemy can be stepped on.
        /// </summary>
        public bool IsStompable
        {
            get { return isStompable; }
        }
        /// <summary>
        /// Gets whether or not the enemy can take damage.
        /// </summary>
        public bool IsInvulnerable
        {
            get { return isInvulnerable; }
        }
        /// <summary>
        /// Gets if the enemy is totally impervious or not.
        /// </summary>
        public bool IsImpervious
        {
            get { return isImpervious; }
        }
        /// <summary>
        /// Gets or sets the position of the enemy.
        /// </summary>
        public virtual Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }
        /// <summary>
        /// Gets or sets the previous "Bottom" of the boundingRectangle of the enemy.
        /// </summary>
        public float PreviousBottom
        {
            get { return previousBottom; }
            set { previousBottom = value; }
        }
        /// <summary>
        /// Retrieves the bounding rectangle for the sprite.
        /// </summary>
        public virtual Rectangle BoundingRectangle
        {
            get
            {
                int left = (int)Math.Round(Position.X - sprite.Origin.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - sprite.Origin.Y) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }
        /// <summary>
        /// Retrieves the current velocity of the enemy.
        /// </summary>
        public Vector2 CurrVelocity
        {
            get { return currVelocity; }
        }
        /// <summary>
        /// Gets or sets the direction the enemy will be facing.
        /// </summary>
        public FaceDirection Direction
        {
            get { return direction; }
            set { direction = value; originalDirection = value; }
        }
        /// <summary>
        /// Gets or sets the speed of the enemy.
        /// </summary>
        public float Speed
        {
            get { return speed; }
            set { speed = value; originalSpeed = value; }
        }

        #endregion

        /// <summary>
        /// Delays movement based off an elapsed time.
        /// </summary>
        /// <param name="elapsed">The amount of time that has elapsed since the last frame.</param>
        /// <returns>True while the enemy is still delayed, false otherwise.</returns>
        protected bool DelayMovement(float elapsed)
        {
            // Delay runs until it drops below zero, so a delay of exactly zero still holds for one
            // frame.
            if (delayTime >= 0.0f)
            {
                delayTime -= elapsed;
                return true;
            }

            return false;
        }
        /// <summary>
        /// Causes the enemy sprite to fall into gravity instead of simply disappearing.
        /// </summary>
        /// <param name="elapsed">The amount of time that has elapsed since the last frame.</param>
        protected void FallAndRotate(float elapsed)
        {
            // The death fall is a constant 320 pixels per second with no gravity build-up,
            // spinning at the rotation speed in degrees per second.
            Vector2 deathFall = new Vector2(0, FallSpeed * elapsed);
            position += deathFall;
            currentRotation += rotationSpeed * elapsed;
        }
        /// <summary>
        /// Moves the enemies left and right if they are alive, and handles the falling if they are not.
        /// </summary>
        /// <param name="gameTime">HOLDS information about the elapsed time at both a timestep or over the entire 
        /// game's duration.</param>
        /// <param name="elapsed">How much time has elapsed since the last frame.</param>
        protected void MoveLeftAndRight(GameTime gameTime, float elapsed)
        {
            if (isDead)
            {
                return;
            }

            // The bottom is recorded before moving so collision handling can tell whether the
            // enemy came from above a tile.
            PreviousBottom = BoundingRectangle.Bottom;

            Vector2 previousPosition = new Vector2(position.X, position.Y);

            // The probe point is the leading edge: half the collision width (rounded up) ahead of
            // the centre in the facing direction, since the direction value is used as a signed
            // unit step.
            float testPositionX = Position.X + (float)(Math.Ceiling(localBounds.Width / 2.0) * (int)direction);
            // Subtracting the direction here and adding it back in the checks below means the tile
            // tested is the one containing the leading edge; with a 64-pixel tile width, an edge
            // at X = 130 facing right gives tile 2 - 1 + 1 = 2.
            int testTileX = (int)Math.Floor((double)testPositionX / Tile.Width) - (int)direction;
            // Position.Y is the sprite's feet, so with 48-pixel rows this is the row just below
            // the enemy; the wall check looks one row up and the ledge check looks at this row.
            int testTileY = (int)Math.Floor((double)Position.Y / Tile.Height);

            // While pausing, the enemy does not move; the turn happens only on the frame the pause
            // runs out, so the enemy waits at the wall or ledge before reversing.
            if (waitTime > 0.0f)
            {
                waitTime = Math.Max(0.0f, waitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                if (waitTime <= 0.0f)
                {
                    direction = (FaceDirection)(-(int)direction);
                }
            }
            else if (isOnGround && !DelayMovement(elapsed))
            {
                // Resetting the fall speed on the ground keeps gravity from building up while
                // walking along a floor.
                fallVelocity.Y = 0;
                // Stop for a solid tile directly ahead at body height, or, for enemies that stay
                // on ledges, for an empty tile ahead at floor level.
                if (Level.GetCollision(testTileX + (int)direction, testTileY - 1)
                    == TileCollision.Impassable ||
                    (WalksOffLedges == false &&
                    Level.GetCollision(testTileX + (int)direction, testTileY) == TileCollision.Passable))
                {
                    waitTime = MaxWaitTime;
                    currVelocity.X = 0.0f;
                }
                else
                {
                    // Speed is in pixels per second, so scaling by elapsed keeps the walk rate
                    // independent of frame rate; at 64 and 1/60 s this is about 1.07 pixels per
                    // frame.
                    currVelocity = new Vector2((int)direction * speed * elapsed, 0.0f);
                    position += currVelocity;
                }
            }

            HandleFalling(elapsed);
            // The reported velocity is the net movement of the whole frame, including falling and
            // collision push-back, not just the walk step.
            currVelocity = position - previousPosition;
        }
        /// <summary>
        /// Handles the falling.
        /// </summary>
        /// <param name="elapsed">The amount of time that's elapsed since the last
        /// frame.</param>
        protected void HandleFalling(float elapsed)
        {
            // Gravity adds 2500 per second squared, clamped to +/-600; from rest it takes 0.24 s
            // to reach the cap.
            fallVelocity.Y = MathHelper.Clamp(fallVelocity.Y + GravityAcceleration * elapsed, -MaxFallSpeed, MaxFallSpeed);
            position.Y += fallVelocity.Y * elapsed;
            // Collisions must resolve before rounding so the push-out depth is measured against
            // the unrounded position.
            HandleCollisions();
            // Rounding Y avoids sub-pixel jitter when resting on a tile.
            position.Y = (float)Math.Round(Position.Y);
        }
        /// <summary>
        /// Handles the collisions.
        /// </summary>
        protected void HandleCollisions()
        {
            Rectangle bounds = BoundingRectangle;
            // Ceiling minus one keeps a right edge lying exactly on a tile boundary from counting
            // the next tile; a right edge of 128 gives tile 1, not 2.
            int leftTile = (int)Math.Floor((float)bounds.Left / Tile.Width);
            int rightTile = (int)Math.Ceiling(((float)bounds.Right / Tile.Width)) - 1;
            int topTile = (int)Math.Floor((float)bounds.Top / Tile.Height);
            int bottomTile = (int)Math.Ceiling(((float)bounds.Bottom / Tile.Height)) - 1;
            // Ground contact is recomputed from scratch each pass, so it stays false unless a tile
            // below is touched this frame.
            isOnGround = false;

            int start = leftTile;
            int end = rightTile;
            int dir = 1;
            bool scansLeftToRight = true;
            // Tiles are scanned in the direction of travel, so the first tile the enemy moves into
            // is resolved first.
            if (currVelocity.X < 0.0f)
            {
                start = rightTile;
                end = leftTile;
                dir = -1;
                scansLeftToRight = false;
            }

            for (int y = topTile; y <= bottomTile; ++y)
            {
                for (int x = start; scansLeftToRight ? x <= end : x >= end; x += dir)
                {
                    TileCollision collision = Level.GetCollision(x, y, this);
                    // The effect call's result is not used; it runs for every tile overlapped,
                    // solid or not.
                    Level.GetCollisionEffect(x, y);

                    if (collision != TileCollision.Passable)
                    {
                        Rectangle tileBounds = Level.GetBounds(x, y);
                        Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, tileBounds);

                        if (depth != Vector2.Zero)
                        {
                            float absDepthX = Math.Abs(depth.X);
                            float absDepthY = Math.Abs(depth.Y);

                            // A shallower vertical overlap is resolved vertically; platforms are
                            // always resolved vertically so they can only be stood on, never
                            // pushed against from the side.
                            if (absDepthY <= absDepthX || collision == TileCollision.Platform)
                            {
                                // Only counts as landing if the bottom was at or above the tile
                                // top last frame, which lets enemies rise through platforms from
                                // below.
                                if (previousBottom <= tileBounds.Top)
                                {
                                    IsOnGround = true;
                                }

                                // Platforms push the enemy up only when it is landing on them;
                                // solid tiles always push.
                                if (collision == TileCollision.Impassable || IsOnGround)
                                {
                                    position = new Vector2(Position.X, Position.Y + depth.Y);
                                    // Bounds are refreshed after each push so later tiles measure
                                    // depth against the corrected position.
                                    bounds = BoundingRectangle;
                                }
                            }
                            else if (collision == TileCollision.Impassable)
                            {
                                if (previousBottom <= tileBounds.Top)
                                {
                                    IsOnGround = true;
                                }
                                position = new Vector2(Position.X + depth.X, Position.Y);
                                bounds = BoundingRectangle;
                            }
                        }
                    }
                }
            }

            // Stored for the next frame's landing test.
            PreviousBottom = bounds.Bottom;
        }
        /// <summary>
        /// Resets the logic of the enemy.
        /// </summary>
        public virtual void Reset()
        {
            // Each setter below also rewrites the stored original, so the originals stay unchanged
            // through a reset.
            position = new Vector2(origin.X, origin.Y);
            Direction = originalDirection;
            Speed = originalSpeed;
            DelayTime = OriginalDelayTime;
        }
        /// <summary>
        /// Determines whether or not the player in in sight of the enemy.
        /// </summary>
        /// <returns>True if the player is in sight, false if not.</returns>
        protected bool IsPlayerInSight()
        {
            // The player must be on the side the enemy faces, and their top or bottom edge must
            // lie within the enemy's vertical span.
            if (Direction == FaceDirection.Left && level.Player.Position.X < position.X ||
                Direction == FaceDirection.Right && level.Player.Position.X > position.X)
            {
                if (level.Player.BoundingRectangle.Bottom >= this.BoundingRectangle.Top &&
                    level.Player.BoundingRectangle.Bottom <= this.BoundingRectangle.Bottom ||
                    level.Player.BoundingRectangle.Top >= this.BoundingRectangle.Top &&
                    level.Player.BoundingRectangle.Top <= this.BoundingRectangle.Bottom)
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Subtracts a certain number of hit points when the enemy gets hit, causing the enemy to die when none are left.
        /// </summary>
        /// <param name="strength">The amount of damage to inflict when the player hits an enemy.</param>
        public virtual CollisionType OnHit(int strength, object hitter)
        {
            CollisionType hitType = CollisionType.None;

            // Impervious enemies report a block and take no damage; invulnerable ones ignore the
            // hit and report none.
            if (isImpervious)
            {
                return CollisionType.Blocked;
            }
            if (isInvulnerable)
            {
                return hitType;
            }

            hitPoints -= strength;

            hitType = CollisionType.Hit;

            if (hitPoints <= 0)
            {
                Die();
            }
            else
            {
                // Melee and stomp hits grant invulnerability until the red flash ends; projectile
                // hits do not, so repeated shots can land during the flash.
                if (hitter == null || !(hitter is Projectile))
                {
                    isInvulnerable = true;
                }

                if (hitSound != null)
                {
                    hitSound.Play();
                }

                flash = true;
            }

            return hitType;
        }
        /// <summary>
        /// Adds to the level score, plays the die sound, and sets the enemy to dead.
        /// </summary>
        public virtual void Die()
        {
            // Score is awarded on each call, so calling this more than once adds the points again.
            level.Player.AddScorePoints(scorePoints);
            isDead = true;

            if (dieSound != null)
            {
                dieSound.Play();
            }
        }
        /// <summary>
        /// Handles the player stepping on the enemy: a stompable enemy takes damage, otherwise the
        /// player gets hit. The player bounces off in both cases.
        /// </summary>
        /// <param name="player">The player stepping on the enemy.</param>
        public virtual void SteppedOnBy(Player player)
        {
            if (isStompable)
            {
                // While invulnerable from a recent stomp, standing on the enemy does nothing, so
                // no bounce is applied either.
                if (!IsInvulnerable)
                {
                    // The enemy passes itself as the hitter, which is not a projectile, so a
                    // surviving enemy becomes invulnerable.
                    OnHit(player.StompStrength, this);
                    player.ForceBounce(0.3f, -3000.0f, 0.1f);
                }
            }
            else
            {
                player.OnHit(null, BoundingRectangle.Center.X);
                player.ForceBounce(0.3f, -3000.0f, 0.1f);
            }
        }
        /// <summary>
        /// Gets a random float value between a minimum and maximum value.
        /// </summary>
        /// <param name="seed">A seed value to help generate a more varied number.</param>
        /// <param name="min">The minimum value.</param>
        /// <param name="max">The maximum value.</param>
        protected float GetRandom(int seed, float min, float max)
        {
            // Seeding with the given value makes the result repeat for the same seed; the result
            // is in [min, max) as whole numbers, and a max below 1 makes Next throw.
            return Math.Max(min, new Random(seed).Next((int)max));
        }

        #region Draw

        /// <summary>
        /// Draws the enemy sprite.
        /// </summary>
        /// <param name="gameTime">Houses information about the elapsed time at both a timestep or over the entire 
        /// game's duration.</param>
        /// <param name="spriteBatch">Houses information about the SpriteBatch encompasing the initialization of objects
        /// both 2D and 3D in XNA.</param>
        protected void DrawEnemy(GameTime gameTime, SpriteBatch spriteBatch)
        {
            FlashRed(gameTime);

            // The animation freezes while the player is dead or the exit is reached, but the enemy
            // still draws.
            if (!Level.Player.IsAlive || Level.ReachedExit)
            {
                sprite.IsPaused = true;
            }
            else
            {
                sprite.IsPaused = false;
            }

            // Sprites face left by default; a positive direction value flips them to face right.
            SpriteEffects effects = ((int)Direction) > 0 ? SpriteEffects.FlipHorizontally : SpriteEffects.None;

            sprite.Draw(gameTime, spriteBatch, Position, MathHelper.ToRadians(currentRotation), effects, color);
        }
        /// <summary>
        /// Draw method that may be overridden.
        /// </summary>
        /// <param name="gameTime">Houses information about the elapsed time at both a timestep or over the entire 
        /// game's duration.</param>
        /// <param name="spriteBatch">Houses information about the SpriteBatch encompasing the initialization of objects
        /// both 2D and 3D in XNA.</param>
        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            DrawEnemy(gameTime, spriteBatch);
        }
        /// <summary>
        /// Causes the enemy's sprite to flash between white and red when under attack.
        /// </summary>
        /// <param name="gameTime">Houses information about the elapsed time at both a timestep or over the entire 
        /// game's duration.</param>
        protected void FlashRed(GameTime gameTime)
        {
            if (!flash)
            {
                return;
            }

            // The flash lasts 0.2 s of game time, counted only while drawing, and its end also
            // clears invulnerability.
            flashTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (flashTime >= MaxFlashTime)
            {
                flashTime = 0;
                color = Color.White;
                flash = false;
                isInvulnerable = false;
            }
            else
            {
                color = Color.Red;
            }
        }
        #endregion

        #region Abstract Functions

        public abstract void Update(GameTime gameTime);

        #endregion
    }
}
