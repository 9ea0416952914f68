/*
 * Base for collectible items. Each frame, Update advances the pickup message and applies gravity.
 * HandleCollisions then pushes the item out of level tiles and onto moving platforms, and Update
 * carries the item along with any platform it rests on. State passes between frames through
 * previousBottom, which tells whether the item was above a surface last frame.
 * currUpdateablePlatform is set in HandleCollisions and read later in Update. While
 * isDisplayingOnCollectMessage is true, the message rises for half a second, and isCollected turns
 * true after one second. Call LoadMessageFont before setting OnCollectMessage, and
 * LoadSparkleAnimation before drawing with sparkle on.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace KillerCrypt.Collectibles
{
    public abstract class BaseCollectible : ICollectible, IUpdateable
    {
        protected AnimationPlayer sprite;
        protected AnimationPlayer sparkleSprite;
        protected SpriteFont messageFont;
        protected Animation sparkleAnimation;
        /// <summary>
        /// Counts down in DrawSparkle. Starting at zero makes the sparkle play on the first drawn
        /// frame.
        /// </summary>
        protected float sparkleWaitTime = 0.0f;
        /// <summary>
        /// Seconds between sparkle replays.
        /// </summary>
        protected const float MaxSparkleWaitTime = 5.0f;
        /// <summary>
        /// The message rises only during its first 0.5 s, which at MessageMoveSpeed is a lift of 64
        /// pixels.
        /// </summary>
        protected const float MaxMessageMoveTime = 0.50f;
        /// <summary>
        /// Once the message has shown this long, DisplayOnCollectMessage sets isCollected.
        /// </summary>
        protected const float MaxMessageDisplayTime = 1.0f;

        protected const float FallSpeed = 254.0f;

        /// <summary>
        /// Falling speed grows by 2500 px/s each second and is clamped to ±600 px/s, so from rest
        /// the cap is reached after 0.24 s.
        /// </summary>
        private const float GravityAcceleration = 2500.0f;
        private const float MaxFallSpeed = 600.0f;
        private const float MessageMoveSpeed = 128.0f;

        protected Color color = Color.White;
        protected Level level;
        protected int pointValue = 0;
        protected int tileX;
        protected int tileY;
        protected bool sparkle = true;

        /// <summary>
        /// Cleared and recomputed by every HandleCollisions call.
        /// </summary>
        private bool isOnGround = false;
        private IUpdateablePlatform currUpdateablePlatform = null;

        protected Vector2 position;
        protected Vector2 fallVelocity = new Vector2(0f, 0f);

        protected string name;
        protected Texture2D icon;
        /// <summary>
        /// Bottom edge of the bounds at the end of the last HandleCollisions. A tile or platform
        /// counts as ground only if this was at or above its top, so the item must have come from
        /// above.
        /// </summary>
        protected float previousBottom;
        protected bool isCollected;

        private string onCollectMessage = "Item Collected";
        private Vector2 messagePosition = new Vector2();
        protected bool isDisplayingOnCollectMessage = false;
        /// <summary>
        /// Accumulated by DisplayOnCollectMessage; it drives both the rise of the message and the
        /// end of its display.
        /// </summary>
        protected float messageDisplayTime;
        protected Vector2 currVelocity = new Vector2();

        #region ICollectible Implementation 

        public Color Color
        {
            get { return this.color; }
        }

        public Level Level
        {
            get { return this.level; }
        }

        public int PointValue
        {
            get { return this.pointValue; }
            set { this.pointValue = value; }
        }

        public int TileX
        {
            get { return this.tileX; }
        }

        public int TileY
        {
            get { return this.tileY; }
        }

        public bool IsOnGround
        {
            get { return this.isOnGround; }
            set { this.isOnGround = value; }
        }

        public IUpdateablePlatform CurrUpdateablePlatform
        {
            get { return this.currUpdateablePlatform; }
            set { this.currUpdateablePlatform = value; }
        }

        public virtual Vector2 Position
        {
            get
            {
                return this.position;
            }
            set
            {
                this.position = value;
            }
        }

        public abstract void OnCollected(Player collectedBy);

        public virtual string Name
        {
            get
            {
                return name;
            }
            set
            {
                this.name = value;
            }
        }

        public virtual Texture2D Icon
        {
            get
            {
                return this.icon;
            }
        }

        public float PreviousBottom
        {
            get { return this.previousBottom; }
            set { this.previousBottom = value; }
        }

        public bool IsCollected
        {
            get { return this.isCollected; }
            set { this.isCollected = value; }
        }

        public string OnCollectMessage
        {
            get { return this.onCollectMessage; }
            // Repositions the message for the new text, so messageFont must already be loaded by
            // LoadMessageFont; with a null font the MeasureString call fails.
            set 
            { 
                this.onCollectMessage = value;
                this.CalculateMessagePosition();
            }
        }

        public Vector2 MessagePosition
        {
            get { return this.messagePosition; }
            set { this.messagePosition = value; }
        }

        public virtual Circle BoundingCircle
        {
            get
            {
                // A radius of 21.333334 gives a diameter that BoundingRectangle truncates to 42
                // pixels.
                return new Circle(this.Position, 21.333334f);
            }
        }

        public virtual Rectangle BoundingRectangle
        {
            get
            {
                // Square around the circle, truncated to whole pixels: Position (100, 200) gives
                // left 78, top 178, and width and height 42.
                return new Rectangle((int)(BoundingCircle.Center.X - BoundingCircle.Radius),
                   (int)(BoundingCircle.Center.Y - BoundingCircle.Radius),
                   (int)(BoundingCircle.Radius * 2),
                   (int)(BoundingCircle.Radius * 2)
               );
            }
        }

        public virtual Vector2 CurrVelocity
        {
            get
            {
                return this.currVelocity;
            }
        }

        #endregion

        protected void LoadMessageFont()
        {
            this.messageFont = Level.Content.Load<SpriteFont>("Fonts/Sign");
        }

        private void CalculateMessagePosition()
        {
            // Places the text one bounding height (42 px) above Position and centres it on
            // Position.X. For example, a 100-pixel-wide message at X 300 starts at X 250.
            float posY = this.Position.Y - this.BoundingRectangle.Height;
            float textWidth = this.messageFont.MeasureString(this.onCollectMessage).X;
            float posX = this.Position.X - textWidth / 2f;

            this.messagePosition = new Vector2(posX, posY);
        }

        protected void LoadSparkleAnimation()
        {
            this.sparkleAnimation =
                             new Animation(Level.Content.Load<Texture2D>("Sprites/Sparkle"), 0.1f, false);
            this.sparkleSprite.PlayAnimation(this.sparkleAnimation);
        }

        /// <summary>
        /// Recomputes bounds after each push so that later tests see the new position, and leaves
        /// isOnGround, currUpdateablePlatform and previousBottom for the rest of Update and the
        /// next frame.
        /// </summary>
        protected void HandleCollisions()
        {
            Rectangle bounds = new Rectangle((int)(this.BoundingCircle.Center.X - this.BoundingCircle.Radius),
                                             (int)(this.BoundingCircle.Center.Y - this.BoundingCircle.Radius),
                                             (int)(this.BoundingCircle.Radius * 2.0f),
                                             (int)(this.BoundingCircle.Radius * 2.0f)
            );

            // Range of tile cells the bounds overlap. Right and Bottom are exclusive, hence
            // ceiling minus one: for tiles 40 wide, bounds from 78 to 120 cover columns 1 and 2,
            // not 3.
            int leftTile = (int)Math.Floor((float)bounds.Left / Tile.Width);
            int rightTile = (int)Math.Ceiling((float)bounds.Right / Tile.Width) - 1;
            int topTile = (int)Math.Floor((float)bounds.Top / Tile.Height);
            int bottomTile = (int)Math.Ceiling((float)bounds.Bottom / Tile.Height) - 1;

            // Reset flag to search for ground collision.
            this.isOnGround = false;

            int xStep = 1;
            int startX = leftTile;
            int endX = rightTile;
            bool scansLeftToRight = true;
            // Moving left scans columns right to left. Because bounds change after each push, the
            // scan order decides which tile pushes first.
            if (this.currVelocity.X < 0)
            {
                startX = rightTile;
                endX = leftTile;
                xStep = -1;
                scansLeftToRight = false;
            }

            // Collide against the collision layer and prevent moving through walls.
            for (int y = topTile; y <= bottomTile; ++y)
            {
                for (int x = startX; scansLeftToRight ? x <= endX : x >= endX; x += xStep)
                {
                    // If this tile is collidable,
                    TileCollision collision = Level.GetCollision(x, y, this);
                    Level.GetCollisionEffect(x, y);
                    if (collision != TileCollision.Passable)
                    {
                        // Determine collision depth (with direction) and magnitude.
                        Rectangle tileBounds = Level.GetBounds(x, y);

                        Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, tileBounds);
                        if (depth != Vector2.Zero)
                        {
                            float absDepthX = Math.Abs(depth.X);
                            float absDepthY = Math.Abs(depth.Y);

                            // Resolve the collision along the shallow axis.
                            if (absDepthY <= absDepthX || collision == TileCollision.Platform)
                            {
                                if (this.previousBottom <= tileBounds.Top)
                                {
                                    this.isOnGround = true;
                                }

                                // Impassable tiles always push vertically. A platform tile pushes
                                // only when isOnGround is set, as by the landing test just above.
                                if (collision == TileCollision.Impassable || this.IsOnGround)
                                {
                                    position = new Vector2(this.Position.X, this.Position.Y + depth.Y);
                                    bounds = this.BoundingRectangle;
                                }
                            }
                            else if (collision == TileCollision.Impassable) // Ignore platforms on horizontal
                            {
                                if (this.previousBottom <= tileBounds.Top)
                                {
                                    this.isOnGround = true;
                                }

                                // Resolve the collision along the X axis.
                                position = new Vector2(Position.X + depth.X, Position.Y);

                                // Perform further collisions with the new bounds.
                                bounds = this.BoundingRectangle;
                            }
                        }
                    }
                }
            }


            // Set when a moving platform catches the item; if none does, the tracked platform is
            // cleared below.
            bool checkedCollision = false;
            // Check for collision with moving platforms
            foreach (MovingPlatform platform in Level.MovingPlatforms)
            {
                Rectangle platformRectangle = platform.BoundingRectangle;
                // Calculate the depth that this object has colided with the platform and determine whether
                // we need to resolve the collision horizontally or vertically based on which axis has less
                // depth.
                Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, platformRectangle);
                if (depth != Vector2.Zero)
                {
                    float absDepthX = Math.Abs(depth.X);
                    float absDepthY = Math.Abs(depth.Y);
                    
                    // Only a landing from above on the shallower vertical axis counts. Side or
                    // underside contact with a moving platform is left unresolved.
                    if ((absDepthY <= absDepthX) && 
                        (this.previousBottom <= platformRectangle.Top))
                    {
                        // Resolve the collision along the Y axis.
                        this.IsOnGround = true;
                        Position = new Vector2(Position.X, Position.Y + depth.Y);

                        // Perform further collisions with the new bounds.
                        bounds = this.BoundingRectangle;

                        // Track current platform
                        this.currUpdateablePlatform = platform;
                        checkedCollision = true;
                    }
                }
            }

            if (checkedCollision == false)
            {
                this.currUpdateablePlatform = null;
            }

            // Save the new bounds bottom.
            this.previousBottom = bounds.Bottom;
        }

        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Draws the sprite first and then the sparkle, so the sparkle appears over it.
            this.sprite.Draw(gameTime, spriteBatch, Position, SpriteEffects.None, Color.White);

            this.DrawSparkle(gameTime, spriteBatch);
        }

        public virtual void DrawSparkle(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (this.sparkle == false)
            {
                return;
            }

            // The sparkle timer advances on draw calls, not in Update.
            this.sparkleWaitTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Every 5 seconds the sparkle animation restarts from its first frame.
            if (this.sparkleWaitTime <= 0.0f)
            {
                this.sparkleSprite.Reset();
                this.sparkleSprite.PlayAnimation(this.sparkleAnimation);
                this.sparkleWaitTime = MaxSparkleWaitTime;
            }

            if (this.sparkleAnimation.Texture != null)
            {
                this.sparkleSprite.Draw(gameTime, spriteBatch, this.Position, SpriteEffects.None, Color.White);
            }
        }

        public virtual void DrawOnCollectMessage(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (this.isDisplayingOnCollectMessage)
            {
                // A black copy, offset one pixel down and right and drawn first, sits under the
                // white text as a shadow.
                spriteBatch.DrawString(this.messageFont, this.OnCollectMessage, this.MessagePosition + new Vector2(1, 1), Color.Black);
                spriteBatch.DrawString(this.messageFont, this.OnCollectMessage, this.MessagePosition, Color.White);
            }
        }

        /// <summary>
        /// Does nothing here; overriding classes supply their own reset.
        /// </summary>
        public virtual void Reset()
        {
        }

        protected void DisplayOnCollectMessage(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            this.messageDisplayTime += elapsed;

            // From 0 to 0.5 s the text rises at 128 px/s; from 0.5 s to 1 s it holds still.
            if (this.messageDisplayTime < MaxMessageMoveTime)
            {
                this.messagePosition.Y -= MessageMoveSpeed * elapsed;
            }

            if (this.messageDisplayTime >= MaxMessageDisplayTime)
            {
                // Marks the item finished one second after the message began.
                this.isCollected = true;
            }
        }

        public virtual void Update(GameTime gameTime)
        {
            // The item keeps falling and colliding while its message shows.
            if (this.isDisplayingOnCollectMessage)
            {
                this.DisplayOnCollectMessage(gameTime);
            }

            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Gravity step: at 60 frames per second each frame adds about 41.7 px/s, clamped to
            // ±600.
            this.fallVelocity.Y = MathHelper.Clamp(this.fallVelocity.Y + GravityAcceleration * elapsed, -MaxFallSpeed, MaxFallSpeed);

            this.position.Y += this.fallVelocity.Y * elapsed;

            // Must follow the fall step so the push-out acts on this frame's position.
            this.HandleCollisions();

            // If the collision stopped us from moving, reset the velocity to zero.
            if (this.IsOnGround)
            {
                this.fallVelocity.Y = 0;
            }
            
            // Rounding Y here keeps the item on whole pixels before any platform step is added.
            this.position.Y = (float)Math.Round(this.Position.Y);

            // A platform's CurrVelocity is its whole step for this frame, so adding it moves the
            // item exactly as far as the platform it rides.
            if (this.currUpdateablePlatform != null && this.currUpdateablePlatform is IMovingPlatform)
            {
                this.position.X += ((IMovingPlatform)this.CurrUpdateablePlatform).CurrVelocity.X;
                this.position.Y += ((IMovingPlatform)this.CurrUpdateablePlatform).CurrVelocity.Y;
            }

            // Final rounding keeps the position on whole pixels for the next frame.
            position = new Vector2((float)Math.Round(this.Position.X), (float)Math.Round(this.Position.Y));
        }
    }
}
