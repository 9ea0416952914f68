using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace KillerCrypt
{
    /// <summary>
    /// A Zelda style rotator block that will allow the player to jump with them.
    /// This will be a 1-90 degree rotated platform that will not bear weight and 
    /// allow the player to jump with it. Once it hits 360 it will reset the orientation
    /// (if that behavior was chosen).
    /// 
    /// Can be activated by offensive projectiles or by the player standing next to them.
    /// </summary>
    public class RotatorBlock : IInteractive, IUpdateable
    {
        // A rotation angle of 90' or 270, that allow the player
        // to just jump over this block. The zelda style blocks.
        private const float MaxRotationInDegrees = 90;


        // the positionin world space of this platform.
        private Vector2 position;

        // the origin for the platform in world space
        private Vector2 origin;

        // the level that this object is being drawn in.
        private Level level;

        // The texture for the rotating wheel.
        private Texture2D rotatorWheelTexture;

        // The tiles for the covering of the rotator
        private Texture2D coverTexture;

        // The local space for bounding box within the image.
        private Rectangle localBounds;

        // Sound effect to play when we turn!
        private SoundEffect turnSound;

        // The tile that this rotator block is drawn on!
        private int tileX;
        /// <summary>
        /// Exposed through TileX and TileY; this class does not use them otherwise.
        /// </summary>
        private int tileY;

        // Flags determining what should happen on rotation completion
        // as well as when the player may activate the block!
        private bool allowActivate = true;
        /// <summary>
        /// When set, a turn that ends at 360 or beyond snaps back to zero.
        /// </summary>
        private bool resetAt360 = true;

        // Store the target rotation from the 'switch' component of the
        // image. This is the destination for the platform to roate towards
        // in degrees.
        private float targetRotation = -1;

        // the rotation speed, which determines the rotation smoothness for when
        // it is activated.
        private float rotationSpeed = 80;

        // flag to determine whether or not it is currently rotating.
        private bool isRotating;

        // the new rotation destination that the block should rotate towards
        private float newRotationDest = 0;


        // the current rotation of the item that it has, in degrees
        private float currentRotation = 0;

        /// <summary>
        /// Gets the tile x used for saving
        /// </summary>
        public int TileX
        {
            // Returned unchanged from the constructor argument.
            get { return tileX; }
        }

        /// <summary>
        /// Gets the tile y used for saving
        /// </summary>
        public int TileY
        {
            get { return tileY; }
        }

        /// <summary>
        /// Gets the level that this object has been drawn in.
        /// </summary>
        public Level Level
        {
            // LoadContent reads Content through this, so level is set before loading.
            get { return level; }
        }

        /// <summary>
        /// Gets/Sets whether the player should be able to active the platform.
        /// </summary>
        public bool AllowActivate
        {
            get { return allowActivate; }
            set { allowActivate = value; }
        }

        /// <summary>
        /// Gets/Sets whether the platform should reset itself at 360 and start
        /// the ratation cycle again.
        /// </summary>
        public bool ResetAt360
        {
            get { return resetAt360; }
            set { resetAt360 = value; }
        }

        /// <summary>
        /// Gets the position in the world of where it has been drawn.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
        }

        /// <summary>
        /// Gets the bounding rectangle of this world in world space, accounting for the altered
        /// bounding box we have defined.
        /// </summary>
        public Rectangle BoundingRectangle
        {
            // Shifts by the centre origin, then applies the inset local bounds.
            get {
                int left = (int) Math.Round(Position.X - origin.X) +
                        localBounds.X;
                int top = (int) Math.Round(Position.Y - origin.Y) +
                        localBounds.Y;

                return new Rectangle(left, top, localBounds.Width,
                        localBounds.Height);
            }
        }

        /// <summary>
        /// Gets the current rotation of the block.
        /// </summary>
        public float CurrentRotation
        {
            // In degrees; Draw converts it to radians.
            get { return currentRotation; }
        }

        /// <summary>
        /// Rotation - 1 to 360 degrees of rotation. There is a soft resetting of
        /// the platform towards the target and then afterwards there is the way that the object
        /// will reset itself.... but that's subject to the class member
        /// </summary>
        public float TargetRotation
        {
            // Neither Update nor OnInteract reads this; the turn target is newRotationDest.
            get { return targetRotation; }
            set { targetRotation = value; }
        }

        /// <summary>
        /// Constructs a new rotator block in the given level!
        /// </summary>
        /// <param name="level">the level that this platform will be drawn in, game time etc.</param>
        /// <param name="positionParam">the position in the game world</param>
        /// <param name="imgFileName">the filename for the texture to be drawn</param>
        public RotatorBlock(Level level, int x, int y, Vector2 positionParam, string imgFileName)
        {
            // Level must be set before LoadContent, which loads through it.
            this.level = level;
            this.tileX = x;
            this.tileY = y;
            this.position = positionParam;

            // Must run before the bounds below, which read the wheel texture size.
            this.LoadContent(imgFileName);


            // Create a local bound on the sprite which contains only the inner portion of the sprite
            // for collision detection.
            int left = (int)(rotatorWheelTexture.Width * 0.6); // the image is about 80% blank, so if we're 60 then it'll be ample.
            // Centred: 60% of a 50-wide wheel gives width 30 and a left inset of 10.
            int localLeft = (rotatorWheelTexture.Width - left) / 2;

            // Sits on the bottom edge: 80% of a 50-high wheel gives 40 high and a top inset of 10.
            int height = (int)(rotatorWheelTexture.Height * 0.8);
            int localTop = (rotatorWheelTexture.Height - height);

            // Computed once from the unrotated texture; it does not turn with the wheel.
            this.localBounds = new Rectangle(localLeft, localTop, left, height);

        } // end of Constructor for the Rotator Block

        /// <summary>
        /// A method that loads the content
        /// </summary>
        public void LoadContent(string imgFileName)
        {
            // Load the sprite texture instance
            this.rotatorWheelTexture = Level.Content.Load<Texture2D>("Tiles/" + imgFileName);
            // The cover uses the wheel's origin, so it lines up only if both textures are the same
            // size.
            this.coverTexture = Level.Content.Load<Texture2D>("Tiles/RotatorWheelCover");
            this.origin = new Vector2(rotatorWheelTexture.Width / 2.0f, rotatorWheelTexture.Height / 2.0f);
            // Played once per turn, when the turn starts.
            this.turnSound = this.Level.Content.Load<SoundEffect>("Sounds/RotateDial");
        }

        /// <summary>
        /// For when the player stands on the game tile, performs the behavior that is for this object, which is
        /// to mess with the current rotation of the block.
        /// </summary>
        /// <param name="player"></param>
        public void OnInteract(Player player)
        {
            // Ignores interaction during a turn, so each turn adds exactly 90 degrees.
            // AllowActivate is not checked here.
            if ( ! this.isRotating)
            {
                // Adds 90 to the destination each time: 0, 90, 180, 270, 360.
                this.newRotationDest += RotatorBlock.MaxRotationInDegrees;
                // Update clears this flag once the destination is reached.
                this.isRotating = true; // so we can handle this.
                this.turnSound.Play();
            }
        }

        // Our update method of this word.
        public void Update(GameTime gameTime)
        {
            // Turn the block towards its rotation destination
            if (this.isRotating)
            {
                // At 80 degrees per second a 90-degree turn takes about 1.1 s.
                float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
                // Rotation only increases, so the block always turns the same way.
                this.currentRotation += this.rotationSpeed * elapsed;

                // If the target roatation is where we want to go stop rotating.
                if (this.currentRotation >= this.newRotationDest)
                {
                    // Snaps to the exact destination so the overshoot of the last frame does not
                    // accumulate.
                    this.currentRotation = this.newRotationDest;

                    // do we want to reset at 360 or leave 0 - 720
                    if (this.resetAt360 && this.newRotationDest >= 360)
                    {
                        // Both values go to zero together so the next turn starts from 0 toward
                        // 90.
                        this.newRotationDest = 0;
                        // 360 and 0 draw the same, so the snap back is not visible.
                        this.currentRotation = 0;
                    }

                    // otherwise, stop making the object rotate
                    this.isRotating = false;
                } // end of if  for rotation checking
            } // end of if for update

        } // end of update method

        /// <summary>
        /// Draws the rotator block and its cover
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="spriteBatch"></param>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Draw the rotation adjusted block.
            spriteBatch.Draw(rotatorWheelTexture, this.Position, null, Color.White, 
                MathHelper.ToRadians(currentRotation), origin, 1.0f, SpriteEffects.None, 0.0f);

            // Draw the top most layer of the rotator block
            spriteBatch.Draw(coverTexture, this.Position, null, Color.White, 0.0f,
                origin, 1.0f, SpriteEffects.None, 0.0f);
        } // end of draw method



    } // end of RotatorBlock class
} // end of KillerCrypt namespace
