using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace KillerCrypt
{
    /// <summary>
    /// Houses the logic of the enemy.
    /// </summary>
    public class FlyingEnemy : BaseEnemy, IEnemy, IUpdateable, ISteppable, IUpdateableOffScreen
    {
        #region Fields

        const float BounceHeight = 0.3f;
        const float BounceRate = 3.0f;
        const float BounceSync = -0.75f;
        const float MoveSpeed = 128.0f;
        float bounce;
        float totalElapsedSeconds;

        Vector2 basePosition;
        Animation flyAnimation;
        Animation deadAnimation;

        bool isOnScreen;

        #endregion

        #region Constructors

        /// <summary>
        /// Boots up the enemy.
        /// </summary>
        /// <param name="level">Houses the logic so that we know what layer the enemy is
        /// on, and Content</param>
        /// <param name="position">The position of the enemy.</param>
        /// <param name="spriteSet">The Asset Name of the sprite.</param>
        public FlyingEnemy(Level level, int x, int y, Vector2 position, string spriteSet)
        {
            this.level = level;
            tileX = x;
            tileY = y;
            basePosition = new Vector2(position.X, position.Y);
            this.position = new Vector2(position.X, position.Y);
            Speed = MoveSpeed;

            LoadContent(spriteSet);

            // The origin is the bottom centre of a frame, so the position marks the feet.
            origin = new Vector2(flyAnimation.FrameWidth / 2.0f, flyAnimation.FrameHeight);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets whether or not the enemy is inside the camera's view.
        /// </summary>
        public bool IsOnScreen
        {
            get { return isOnScreen; }
            set { isOnScreen = value; }
        }
        /// <summary>
        /// Resets the bounding rectangle based off the flying enemy data.
        /// </summary>
        public override Rectangle BoundingRectangle
        {
            get
            {
                int left = (int)Math.Round(Position.X - sprite.Origin.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - sprite.Origin.Y) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Loads the enemy sprite.
        /// </summary>
        public void LoadContent(string spriteSet)
        {
            spriteSet = "Sprites/" + spriteSet + "/";

            flyAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Fly"), 0.08f, true);
            deadAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Dead"), 1f, false);
            hitSound = Level.Content.Load<SoundEffect>("Sounds/EnemyHit");
            dieSound = Level.Content.Load<SoundEffect>("Sounds/EnemyDie");

            // The collision box is 80% of the frame width and half its height, centred in the
            // frame.
            int width = (int)(flyAnimation.FrameWidth * 0.8f);
            int left = (flyAnimation.FrameWidth - width) / 2;
            int height = (int)(flyAnimation.FrameHeight * 0.5);
            int top = (flyAnimation.FrameHeight - height) / 2;
            localBounds = new Rectangle(left, top, width, height);

            sprite.PlayAnimation(flyAnimation);
        }

        #endregion

        #region Updates

        /// <summary>
        /// Updates the enemy.
        /// </summary>
        /// <param name="gameTime">Houses information about the elapsed time at both a timestep or over the entire 
        /// game's duration.</param>
        public override void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            totalElapsedSeconds += elapsed;

            if (isDead)
            {
                sprite.PlayAnimation(deadAnimation);
                FallAndRotate(elapsed);
            }
            else
            {
                // Calculate the enemy bounce
                double theta = (totalElapsedSeconds * BounceRate) + (GetRandom(tileX, 1.0f, 25.0f) * BounceSync);
                // The bob amplitude is 30% of the frame height; a 64-pixel frame swings 19.2
                // pixels either way.
                bounce = (float)Math.Sin(theta) * BounceHeight * flyAnimation.FrameHeight;

                // The probe is half the box width ahead and half the box height below the
                // position, then mapped to 64 by 48 tiles.
                float testPositionX = Position.X + (localBounds.Width / 2 * (int)direction);
                int testTileX = (int)Math.Floor((double)testPositionX / Tile.Width) - (int)direction;
                float testPositionY = Position.Y + (localBounds.Height / 2);
                int testTileY = (int)Math.Floor((double)testPositionY / Tile.Height);

                // Only solid tiles turn the enemy; it ignores ledges and gravity entirely.
                if (Level.GetCollision(testTileX + (int)direction, testTileY) ==
                    TileCollision.Impassable)
                {
                    direction = (FaceDirection)(-(int)direction);
                }

                Vector2 movement = new Vector2((int)direction * MoveSpeed * elapsed, 0.0f);
                // Motion is applied to an unbobbed base so the wave never accumulates drift in Y.
                basePosition += movement;
                Position = new Vector2(basePosition.X, basePosition.Y + bounce);
            }
        }

        #endregion

        /// <summary>
        /// Draws the flying enemy sprite.
        /// </summary>
        /// <param name="gameTime">Houses information about the elapsed time at both a timestep or over the entire 
        /// game's duration.</param>
        /// <param name="spriteBatch">Houses information about the SpriteBatch encompasing the initialization of objects
        /// both 2D and 3D in XNA.</param>
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            FlashRed(gameTime);

            if (!Level.Player.IsAlive || Level.ReachedExit)
            {
                sprite.IsPaused = true;
            }
            else
            {
                sprite.IsPaused = false;
            }

            SpriteEffects effects = ((int)Direction) > 0 ? SpriteEffects.FlipHorizontally : SpriteEffects.None;

            // This draw passes the stored bottom-centre origin, unlike the base draw.
            sprite.Draw(gameTime, spriteBatch, Position, MathHelper.ToRadians(currentRotation), effects, origin, color);
        }
    }
}
