using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace KillerCrypt
{
    /// <summary>
    /// Hangs at its spawn point, drops once the player is within two tiles sideways and inside the
    /// drop column below, pauses MaxWaitTime seconds, then climbs back at RetreatSpeed until it is
    /// at its origin again.
    /// </summary>
    public class DroppingEnemy : BaseEnemy, IEnemy, IUpdateable, ISteppable, IUpdateableOffScreen
    {
        #region Fields

        // State flags.
        private bool isOnScreen;
        private bool includeTrail;
        private bool isRetreating;
        private bool isDropping;

        private const float MaxWaitTime = 1.3f;         // Time to wait after dropping before retreating.
        private const float RetreatSpeed = 64f;

        // Information on how far we should drop down before retreating.
        private int distance = 4;
        /// <summary>
        /// Pixel depth of the drop, always distance times 48; kept in step through the Distance
        /// setter and the constructor.
        /// </summary>
        private int maxMoveDistance;

        private void AdjustMaxDistance()
        {
            // Floor tile height determines move distance.
            int dropDistanceAdjust = Tile.Height;
            // With the default distance of 4 the enemy drops 4 * 48 = 192 pixels, matching four
            // tiles of Tile.Height.
            maxMoveDistance = this.distance * dropDistanceAdjust;
        }

        // Animations.
        Animation dropAnimation;
        Animation deadAnimation;
        Animation idleAnimation;
        Animation retreatAnimation;
        Texture2D trailTexture;

        #endregion

        #region Properties

        public bool IsOnScreen
        {
            get { return isOnScreen; }
            set { isOnScreen = value; }
        }

        public bool IncludeTrail
        {
            get { return includeTrail; }
        }

        public bool IsRetreating
        {
            get { return isRetreating; }
        }

        public bool IsDropping
        {
            get { return isDropping; }
        }

        public int Distance
        {
            get { return this.distance; }
            set
            {
                this.distance = value;
                // Recomputes maxMoveDistance so a changed distance takes effect on the next drop.
                this.AdjustMaxDistance();
            }
        }

        #endregion

        #region Constructors

        public DroppingEnemy(Level level, int x, int y, Vector2 position, string spriteSet, bool includeTrail)
        {
            this.level = level;

            this.tileX = x;
            this.tileY = y;

            this.position = position;
            // Origin is a copy of the spawn position; retreat stops there and the trail is
            // measured from it.
            this.origin = new Vector2(position.X, position.Y);

            this.includeTrail = includeTrail;

            // Runs here as well, so an enemy whose Distance is never set still has a 192 pixel
            // drop.
            this.AdjustMaxDistance();
            LoadContent(spriteSet);
        }

        public void LoadContent(string spriteSet)
        {
            // Load animations.
            spriteSet = "Sprites/" + spriteSet + "/";
            dropAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Drop"), 0.5f, true);
            deadAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Dead"), 0.5f, true);
            idleAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Idle"), 0.5f, true);
            retreatAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Retreat"), 0.08f, true);

            // Does this enemy have a trail?
            if (includeTrail)
            {
                // Only loaded with a trail; Draw reads trailTexture only when includeTrail is set.
                trailTexture = Level.Content.Load<Texture2D>(spriteSet + "Trail");
            }

            // Load sounds.
            dieSound = Level.Content.Load<SoundEffect>("Sounds/EnemyDie");
            hitSound = Level.Content.Load<SoundEffect>("Sounds/EnemyHit");

            sprite.PlayAnimation(idleAnimation);

            // Calculate bounds within texture size.
            int width = idleAnimation.FrameWidth;
            int left = (idleAnimation.FrameWidth - width) / 2;
            // The hit box keeps the full frame width and only the lower 60% of the frame height,
            // sitting on the frame bottom; with a 48 pixel frame that is 28 pixels high and 20
            // from the top.
            int height = (int)(idleAnimation.FrameHeight * 0.6);
            int top = idleAnimation.FrameHeight - height;
            localBounds = new Rectangle(left, top, width, height);
        }
        #endregion

        #region Update

        public override void Update(GameTime gameTime)
        {
            // Get the time that's passed since previous Update.
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // If dead, simulate falling. Don't worry about avoiding tiles.
            if (isDead)
            {
                // Play dead animation.
                sprite.PlayAnimation(deadAnimation);
                FallAndRotate(elapsed);
                return;
            }

            // Count down the pause after reaching max distance.
            if (waitTime > 0)
            {
                // Clamped at zero so the check below fires on the one frame the pause ends.
                waitTime = Math.Max(0.0f, waitTime - elapsed);
                if (waitTime <= 0)
                {
                    // Time to retreat.
                    isRetreating = true;
                    sprite.PlayAnimation(retreatAnimation);
                }
            }

            // Update vertical position.
            if (isRetreating)
            {
                // Rise back up until the starting position is reached.
                if (position.Y <= origin.Y)
                {
                    // Stop retreating.
                    isRetreating = false;
                    // Snaps to the origin, because the last step can rise past it by up to
                    // RetreatSpeed * elapsed.
                    position.Y = origin.Y;
                    sprite.PlayAnimation(idleAnimation);
                }
                else
                {
                    // Use the following vector direction:  < 0, -1, 0 >
                    Vector2 retreatVelocity = new Vector2(0, RetreatSpeed * elapsed);
                    position -= retreatVelocity;
                }
            }
            else if (isDropping)
            {
                // Make sure missle doesn't descend further than max distance.
                if (Math.Abs(this.position.Y - this.origin.Y) >= maxMoveDistance)
                {
                    // Starting the pause here takes the enemy out of the dropping state, and the
                    // timer then blocks a new trigger until the retreat begins.
                    waitTime = MaxWaitTime;

                    // Stop dropping and wait before retreating.
                    isDropping = false;
                }
                else
                {
                    // Use the following vector direction:  < 0, 1, 0 >
                    Vector2 dropVelocity = new Vector2(0, FallSpeed * elapsed);
                    // The drop can overshoot maxMoveDistance by one frame's movement before the
                    // check above stops it.
                    position += dropVelocity;
                }
            }
                // If we've paused and we detect the player nearby, attack!
            else if (waitTime <= 0 && !isDropping && (Level.Player.Position.X >= position.X - Tile.Width * 2)
                && (Level.Player.Position.X <= position.X + Tile.Width * 2)
                && (Level.Player.Position.Y >= position.Y + Tile.Height)
                && (Level.Player.Position.Y <= position.Y + this.distance * Tile.Height))
            {
                // Start dropping.
                this.isDropping = true;
                this.sprite.PlayAnimation(dropAnimation);
            }
        }
        #endregion

        #region Draw

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (!isDead)
            {
                if (includeTrail)
                {
                    // A trail is drawn only while the enemy is below its origin, that is while
                    // dropping, pausing or retreating.
                    if (this.position.Y > origin.Y)
                    {
                        // Missle is dropping. Draw trail over entire length down to curent position.
                        // Figure out the height of the drop.
                        float height = this.position.Y - origin.Y;

                        // Figure out how many trail textures we need to draw.
                        int numTrailsNeeded = (int)(height + dropAnimation.FrameHeight) / trailTexture.Height;

                        // Starting trail Y component is the retreat origin minus the size of the missle.
                        float trailStartYPosition = this.origin.Y - dropAnimation.FrameHeight;
                        int spriteMidpoint = dropAnimation.FrameWidth / 2;

                        for (int i = 0; i < numTrailsNeeded; i++)
                        {
                            // Pieces are stacked one texture height apart, starting one frame
                            // height above the origin.
                            spriteBatch.Draw(trailTexture, new Vector2(position.X - spriteMidpoint,
                                                trailStartYPosition), Color.White);
                            trailStartYPosition += trailTexture.Height;
                        }
                    }
                }
            }

            // Draw the enemy on top of the trail.
            this.DrawEnemy(gameTime, spriteBatch);
        }
        #endregion
    }
}
