using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace KillerCrypt
{
    /// <summary>
    /// A platform that the player can jump on.
    /// </summary>
    public class BreakawayPlatform : IUpdateablePlatform, ISteppable, IResetable, IDrawnObject
    {
        // the maximum delay time that the player can be on the breakaway platform
        private const float MaxBreakAwayDelayTime = 0.5f;

        // the wait time between two rattles
        private const float MaxRattleWaitTime = 0.05f;

        // the rattle speed that the object wobbles at.
        private const float RattleSpeed = 128.0f;

        // the fall speed of the break away platform, when it falls

        private const float FallSpeed = 384.0f;

        /// <summary>
        /// Get the appearance of the platform.
        /// </summary>
        Texture2D texture;

        /// <summary>
        /// The sound that is played when the
        /// player steps onto this platform
        /// </summary>
        SoundEffect wobbleSound;

        /// <summary>
        /// Stores the indexes of the tiles in the game level
        /// referring to this break away!
        /// </summary>
        int tileX, tileY;
     
        // the texture origin of this break away platform.
        Vector2 origin;
        
        // the direction in which the platform will be moving.
        private MovementDirection direction = MovementDirection.Down;

        // the amount of time that we have to stay on the platform before it goes
        private float breakAwayDelayTime = MaxBreakAwayDelayTime;

        // rattle wait time for how long the body stays in the rattle mode
        private float rattleWaitTime = MaxRattleWaitTime;

        // a value that the player will update flagging that it is on the platform
        bool breakAway = false;
                
        // the game world object that has this platform drawn on it
        Level level;

        // Gets the position of the platform in the world
        Vector2 position;

        // a value for the original position of the block! This is
        // so that we know where to host the boundingRectangle
        Vector2 originalPosition;
        
        // a rectangle that defines the volume of the moving platform
        // this is local space
        Rectangle localBounds;

        /// <summary>
        /// Gets the level that owns this breakable block
        /// </summary>
        public Level Level
        {
            get { return level; }
        }

        /// <summary>
        /// Gets the position of the platform in the world
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
        }

        /// <summary>
        /// Gets the bounding box of the platform in the world
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get
            {
                int left = (int)System.Math.Round(Position.X - origin.X);
                int top = (int)System.Math.Round(Position.Y - origin.Y);
                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        /// <summary>
        /// Custom constructor
        /// </summary>
        public BreakawayPlatform(Level level, int x, int y, Vector2 positionParam, string platformFileName)
        {
            // Tile indices let the platform switch its grid tile between Platform and Passable
            // collision.
            this.level = level;
            this.tileX = x;
            this.tileY = y;

            // update the original and current positions so we know where they are in world space
            this.originalPosition = new Vector2(positionParam.X, positionParam.Y);
            // originalPosition is a separate copy, so Reset can return here after the platform has
            // fallen.
            this.position = positionParam;

            // load the game content for the object
            LoadContent(platformFileName);

            // create the local bounds for this object
            this.localBounds = new Rectangle(0, 0, texture.Width, texture.Height);
        }

        /// <summary>
        /// Loads the platform texture
        /// </summary>
        public void LoadContent(string platformFileName)
        {
            // Load the sprite texture instance
            this.texture = Level.Content.Load<Texture2D>("Tiles/" + platformFileName);
            // Wobble plays once on first contact, not on each step.
            this.wobbleSound = this.Level.Content.Load<SoundEffect>("Sounds/Wobble");
            // Centre origin; BoundingRectangle subtracts it so the box matches where the texture
            // is drawn.
            this.origin = new Vector2(texture.Width / 2.0f, texture.Height / 2.0f);
        }

        // platform update animation
        public void Update(GameTime gameTime) 
        {
            // Rattle the platform while the break away delay runs down
            if ( this.breakAway && this.breakAwayDelayTime > 0.0f )
            {
                // Rattle phase: only after the player first steps on it, for MaxBreakAwayDelayTime
                // seconds.
                float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

                // Clamped at zero so a long frame still triggers a single flip and cannot go
                // negative.
                this.rattleWaitTime = System.Math.Max(0.0f, this.rattleWaitTime - elapsed);
                if (this.rattleWaitTime <= 0.0f)
                {
                    // Negating -1 or 1 flips between Up and Down; other values would not match the
                    // enum.
                    this.direction = (MovementDirection)(-(int)this.direction);
                    // Each flip moves 128 times the elapsed time, then rounds, so at 60 fps each
                    // shake is about 2 pixels.
                    this.Move(elapsed, RattleSpeed);

                    // reset the rattle wait time into oblivion
                    this.rattleWaitTime = MaxRattleWaitTime;
                }

                // Clamped at zero so the fall check below is true from this frame on.
                this.breakAwayDelayTime = System.Math.Max(0.0f, this.breakAwayDelayTime - elapsed);
                // When the delay runs out the tile stops holding the player, and the direction is
                // set Down for the fall.
                if (this.breakAwayDelayTime <= 0)
                {
                    // The grid tile goes passable before the platform starts to move down.
                    level.Tiles[tileX, tileY].Collision = TileCollision.Passable;
                    this.direction = MovementDirection.Down;
                }
            }

            // at this point
            // move the platform downwards if the delay time has elapsed
            // HOWEVER
            // only do so if the tile of the platform is to fall into the 
            // gameplay space. (i.e. is in the level bounds!)
            if (this.breakAwayDelayTime <= 0.0f)
            {
                // Falls at 384 pixels per second until Reset.
                float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
                // Converts Y to a tile row on a grid 48 pixels high: y 500 gives row 10.
                int tileIndex = (int)System.Math.Floor(Position.Y / Tile.Height);

                // Stops moving once it is more than one row below the level's height in tiles.
                if (tileIndex <= this.Level.HeightInTiles)
                    this.Move(elapsed, FallSpeed);
            }
        }

        /// <summary>
        /// Called each step; only the first starts the rattle and plays the sound.
        /// </summary>
        public void SteppedOnBy(Player player)
        {
            // play the wobble sound
            if (!this.breakAway)
                this.wobbleSound.Play();

            // Stays true until Reset, so the platform cannot rearm by stepping off.
            this.breakAway = true;
        }

        // a method to reset the wobble back to its original state.
        public void Reset()
        {
            // Restores every value that Update changes, including the tile's Platform collision.
            this.position = new Vector2(originalPosition.X, originalPosition.Y);
            this.breakAway = false;
            this.rattleWaitTime = MaxRattleWaitTime;
            this.breakAwayDelayTime = MaxBreakAwayDelayTime;
            // Sets the tile back to Platform collision even if this platform's tile was never
            // broken.
            this.level.Tiles[tileX, tileY].Collision = TileCollision.Platform;
        }

        /// <summary>
        /// Moves vertically by direction (+1 or -1) times speed times elapsed seconds.
        /// </summary>
        private void Move(float elapsed, float moveSpeed)
        {
            Vector2 motion = new Vector2(0, (int)this.direction * moveSpeed * elapsed);

            position += motion;
            // Rounding each move to whole pixels means that at very small elapsed times a move
            // under half a pixel is lost.
            position = new Vector2((float)System.Math.Round(Position.X), (float)System.Math.Round(Position.Y));
        }

        /// <summary>
        /// Drawn around its centre, matching BoundingRectangle's origin shift.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(texture, Position, null, Color.White, 0.0f, origin, 1.0f, SpriteEffects.None, 0.0f);
        }

        /// <summary>
        /// The directions the platform can move in.
        /// </summary>
        public enum MovementDirection
        {
            /// <summary>
            /// The values are signs, so casting to int gives the vertical step direction.
            /// </summary>
            Up = -1,
            Down = 1,
        };

    } // end of BreakawayPlatform class
}
