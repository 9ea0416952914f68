/*
 * A platform that slides back and forth along one axis. It moves continuously with a short pause
 * at each end, or, when activator-driven, makes one out-and-back trip per activation. Update first
 * burns off an optional start delay and then picks the mode. Move applies the frame's step, lifts
 * a player it meets with vertical platforms, rounds to whole pixels and records the actual step in
 * CurrVelocity for riders to copy. Travel is measured as distance from origin against
 * maxMoveDistance, and direction is reversed by negating the enum's integer. Reset restores
 * position, direction, delay and the activator.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace KillerCrypt
{
    public class MovingPlatform : IMovingPlatform, IUpdateablePlatform, IUpdateable, IResetable, IActivateable
    {
        /// <summary>
        /// Pixels per second; Move scales it by elapsed time.
        /// </summary>
        private const float DefaultMoveSpeed = 128.0f;
        /// <summary>
        /// Seconds a continuous platform pauses at each end before reversing.
        /// </summary>
        private const float MaxWaitTime = 0.3f;

        private Texture2D texture;

        /// <summary>
        /// Start position as a top-left corner. All travel is measured from here, and Reset returns
        /// here.
        /// </summary>
        private Vector2 origin;

        private int tileX;

        private int tileY;

        private bool activatorDriven = false;

        private bool activated = false;

        private IActivator activator = null;

        private MovementDirection direction = MovementDirection.RightOrDown;

        /// <summary>
        /// Value Direction was last set to; Reset restores it.
        /// </summary>
        private MovementDirection originalDirection = MovementDirection.RightOrDown;

        private MovementDirectionType movementDirectionType;

        protected float delayTime = 0.0f;

        protected float originalDelayTime = 0.0f;

        /// <summary>
        /// Travel length in tiles, multiplied by the tile size on the movement axis to give
        /// maxMoveDistance.
        /// </summary>
        private int distance = 4;

        private int maxMoveDistance;

        private float moveSpeed = MovingPlatform.DefaultMoveSpeed;

        /// <summary>
        /// Seconds left in the end-of-travel pause in continuous mode; zero means the platform is
        /// moving.
        /// </summary>
        private float waitTime;

        public int TileX
        {
            get { return this.tileX; }
        }

        public int TileY
        {
            get { return this.tileY; }
        }

        public bool ActivatorDriven
        {
            get { return this.activatorDriven; }
            set { this.activatorDriven = value; }
        }

        /// <summary>
        /// Changing the axis does not recompute maxMoveDistance, which keeps the tile size of the
        /// axis in force when Distance was last set or the constructor ran.
        /// </summary>
        public MovementDirectionType MovementDirectionType
        {
            get { return this.movementDirectionType; }
            set { this.movementDirectionType = value; }
        }

        public MovementDirection Direction
        {
            get { return this.direction; }
            // Also becomes the direction Reset restores.
            set
            {
                this.direction = value;
                this.originalDirection = value;
            }
        }

        public float DelayTime
        {
            get { return this.delayTime; }
            set { this.delayTime = value; }
        }

        public float OriginalDelayTime
        {
            get { return this.originalDelayTime; }
            // Sets both the live countdown and the value Reset restores.
            set
            {
                this.delayTime = value;
                this.originalDelayTime = value;
            }
        }

        public int Distance
        {
            get { return this.distance; }
            set
            {
                this.distance = value;
                this.AdjustMaxDistance();
            }
        }

        public float MoveSpeed
        {
            get { return this.moveSpeed; }
            set { this.moveSpeed = value; }
        }

        #region IMovingPlatform Implementation

        private Level level;
        public Level Level
        {
            get { return this.level; }
        }

        private Vector2 position;
        public Vector2 Position
        {
            get { return this.position; }
        }

        private Vector2 currVelocity;
        public Vector2 CurrVelocity
        {
            get { return this.currVelocity; }
        }

        private Rectangle localBounds;
        public Rectangle BoundingRectangle
        {
            get
            {
                // Position is the top-left corner, and the rectangle spans the texture size.
                int left = (int)Math.Round(this.Position.X);
                int top = (int)Math.Round(this.Position.Y);

                return new Rectangle(left, top, this.localBounds.Width, this.localBounds.Height);
            }
        }

        #endregion

        public MovingPlatform(Level level, int x, int y, Vector2 positionParam, string platformFileName, MovementDirectionType directionType)
        {
            this.level = level;

            this.tileX = x;
            this.tileY = y;

            this.LoadContent(platformFileName);

            // The constructor receives a centre point and turns it into the top-left corner, so
            // the texture must be loaded first.
            this.position = new Vector2(positionParam.X - this.texture.Width / 2f, positionParam.Y - this.texture.Height / 2f);

            this.origin = new Vector2(this.position.X, this.position.Y);

            this.movementDirectionType = directionType;

            this.distance = 4;
            // Uses the direction type assigned just above: with 4 tiles, the platform travels 4
            // tile widths or 4 tile heights.
            this.AdjustMaxDistance();

            this.localBounds = new Rectangle(0, 0, this.texture.Width, this.texture.Height);
        }

        private void AdjustMaxDistance()
        {
            int moveConstant = 0;
            if (this.movementDirectionType == MovementDirectionType.Horizontal)
            {
                moveConstant = Tile.Width;
            }
            else
            {
                moveConstant = Tile.Height;
            }

            this.maxMoveDistance = this.distance * moveConstant;
        }

        /// <summary>
        /// Returns true, spending the frame, while delayTime is zero or more. A delay of 0 still
        /// costs one frame: it drops below zero, and movement begins on the next Update.
        /// </summary>
        protected bool DelayMovement(float elapsed)
        {
            if (this.delayTime >= 0.0f)
            {
                this.delayTime = this.delayTime - elapsed;
                return true;
            }

            return false;
        }

        public void LoadContent(string platformFileName)
        {
            this.texture = this.Level.Content.Load<Texture2D>("Tiles/" + platformFileName);
        }

        public void Reset()
        {
            this.position = new Vector2(this.origin.X, this.origin.Y);
            this.activated = false;

            // Re-enables the activator that was driving this platform.
            if (this.activator != null)
            {
                this.activator.AllowActivate = true;
            }

            this.currVelocity = new Vector2(0.0f, 0.0f);

            this.direction = this.originalDirection;

            this.waitTime = 0.0f;

            this.DelayTime = this.OriginalDelayTime;
        }

        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (this.DelayMovement(elapsed))
            {
                return;
            }

            // Activator-driven mode makes one trip out to maxMoveDistance and back per activation.
            if (this.activatorDriven)
            {
                if (activated == true)
                {
                    this.Move(elapsed);

                    if (this.movementDirectionType == MovementDirectionType.Horizontal)
                    {
                        // Back home: flip direction so the next trip leaves outward again, end
                        // this run and let the activator fire again. Move already stepped away
                        // this frame, so this is reached on the return, unless a step rounds to
                        // zero pixels at home.
                        if ((Math.Abs(this.position.X - this.origin.X) == 0.0f))
                        {
                            this.direction = (MovementDirection)(-(int)this.direction);
                            this.activated = false;
                            this.activator.AllowActivate = true;
                            return;
                        }
                        else if (Math.Abs(this.position.X - this.origin.X) >= this.maxMoveDistance)
                        {
                            this.direction = (MovementDirection)(-(int)this.direction);
                            return;
                        }
                    }
                    else
                    {
                        if ((Math.Abs(this.position.Y - this.origin.Y) == 0.0f))
                        {
                            this.direction = (MovementDirection)(-(int)this.direction);
                            this.activated = false;
                            this.activator.AllowActivate = true;
                            return;
                        }
                        else if (Math.Abs(this.position.Y - this.origin.Y) >= this.maxMoveDistance)
                        {
                            this.direction = (MovementDirection)(-(int)this.direction);
                        }
                    }
                }
                else
                {
                    // Idle platforms report zero velocity so that riders are not carried by the
                    // last step.
                    this.currVelocity = new Vector2(0.0f, 0.0f);
                }

                return;
            }
            else
            {
                // Paused at an end: when the pause runs out, reverse and take the first step back
                // in the same frame.
                if (this.waitTime > 0)
                {
                    this.waitTime = Math.Max(0.0f, this.waitTime - elapsed);

                    if (this.waitTime <= 0.0f)
                    {
                        this.direction = (MovementDirection)(-(int)this.direction);
                        this.Move(elapsed);
                    }
                }
                else
                {
                    if (this.movementDirectionType == MovementDirectionType.Horizontal)
                    {
                        // At either end (at or past the far limit, or exactly at origin) a 0.3 s
                        // pause starts. A fresh platform starts at origin, so it pauses first, and
                        // its first move goes opposite to Direction.
                        if(Math.Abs(this.position.X - this.origin.X) >= this.maxMoveDistance || Math.Abs(this.position.X - this.origin.X) == 0.0f)
                        {
                            this.waitTime = MovingPlatform.MaxWaitTime;
                            this.currVelocity = new Vector2(0.0f, 0.0f);
                        }
                        else
                        {
                            this.Move(elapsed);
                        }
                    }
                    else
                    {
                        if (Math.Abs(this.position.Y - this.origin.Y) >= this.maxMoveDistance ||
                           Math.Abs(this.position.Y - this.origin.Y) == 0.0f)
                        {
                            this.waitTime = MovingPlatform.MaxWaitTime;
                            this.currVelocity = new Vector2(0.0f, 0.0f);
                        }
                        else
                        {
                            this.Move(elapsed);
                        }
                    }
                }
            }
        }

        private void Move(float elapsed)
        {
            if (this.movementDirectionType == MovementDirectionType.Horizontal)
            {
                // CurrVelocity is the movement for this frame in pixels, not pixels per second.
                // For example, 128 × 1/60 is about 2.13 pixels, which the rounding below makes 2.
                // Riders add it straight to their own position.
                this.currVelocity = new Vector2((int)this.direction * this.MoveSpeed * elapsed, 0.0f); // only move on X axis
            }
            else
            {
                this.currVelocity = new Vector2(0.0f, (int)this.direction * this.MoveSpeed * elapsed); // only move on Y axis
            }

            Vector2 oldPosition = new Vector2(this.position.X, this.position.Y);
            this.position += this.currVelocity;

            // Only vertical platforms push the player. If the player overlaps, is not already
            // riding something, and the platform's top reached or passed the player's Position.Y
            // going up this step, the player is moved by the overlap depth and attached as a
            // rider.
            if (this.movementDirectionType == MovementDirectionType.Vertical)
            {
                // Handle collisions between player and platform
                Vector2 depth = RectangleExtensions.GetIntersectionDepth(this.Level.Player.BoundingRectangle, 
                                                                                     this.BoundingRectangle);
                if (depth != Vector2.Zero
                        && this.level.Player.CurrUpdateablePlatform == null
                        && this.position.Y <= this.level.Player.Position.Y
                        && oldPosition.Y >= this.level.Player.Position.Y)
                {
                    this.level.Player.Position = new Vector2(this.level.Player.Position.X, 
                                                                        this.level.Player.Position.Y + depth.Y); // Resolve the collision along the Y axis.
                    this.level.Player.CurrUpdateablePlatform = this;
                }
            }

            // Rounding to whole pixels keeps the exact-equality test for reaching home usable. Any
            // fraction of a pixel left from the step is dropped, from the riders' step as well.
            position = new Vector2((float)Math.Round(this.Position.X), (float)Math.Round(this.Position.Y));
            // The recorded step is the rounded change in position, which riders add in their own
            // Update.
            this.currVelocity = this.position - oldPosition;
        }

        /// <summary>
        /// Only the first activation takes effect. The activator is then disabled, so it cannot
        /// fire again until this platform returns home or resets.
        /// </summary>
        public void Activate(IActivator activator)
        {
            if (activated == false)
            {
                this.activated = true;
                this.activator = activator;
                this.activator.AllowActivate = false;
            }
        }

        /// <summary>
        /// Drawn at the top-left Position with no origin offset.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(this.texture, this.Position, Color.White);
        }
    }
}
