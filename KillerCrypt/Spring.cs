using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace KillerCrypt
{
    /// <summary>
    /// A spring that bounces the player up when stepped on.
    /// </summary>
    public class Spring : IUpdateablePlatform, ISteppable, IDrawnObject
    {
        // the amount of time that we need to 'bounce' the player
        private const float PlayerBounceTime = 0.45f;

        // The launch velocity of the player
        private const float PlayerBounceLaunchVelocity = -4500.0f;

        // when the plater bounces up, this is the amount we're allowed
        // to control the in-game vellocity because of the bounce.
        private const float PlayerBounceControlPower = 0.16f;

        // the maximum amount of time that the spring stays sprung
        private const float MaxSprungTime = 0.3f;

        // the standard spring texture when unsprung
        Texture2D springTexture;

        // the sprung texture when it is on top of a sprung spring
        Texture2D sprungTexture;

        // Gets the texture origin for the spring
        Vector2 origin;

        // the spring sound that should be played when the player steps on it.
        SoundEffect springSound;

        // the amount of time that the spring has been sprung for
        private float sprungTime;

        // determine whether the spring has been sprung
        private bool isSprung = false;

        // The level that the spring is being drawn on, as well as the position that it is on
        // within the game world.
        private Level level;
        /// <summary>
        /// Used as the draw position, where the bottom-centre origin places the spring's base.
        /// </summary>
        private Vector2 position;
        /// <summary>
        /// Full texture size; BoundingRectangle shifts it by the origin.
        /// </summary>
        private Rectangle localBounds;

        /// <summary>
        /// Gets the level that owns this spring
        /// </summary>
        public Level Level
        {
            get { return level; }
        }

        /// <summary>
        /// Get the position of the spring in world space
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
        }

        /// <summary>
        /// Gets the bounding rectangle when not sprung
        /// </summary>
        public Rectangle BoundingRectangle
        {
            // Like Draw, this subtracts the bottom-centre origin, so box and sprite line up.
            get
            {
                int left = (int)System.Math.Round(Position.X - origin.X);
                int top = (int)System.Math.Round(Position.Y - origin.Y);
                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        /// <summary>
        /// Constructs a new spring for the given game level.
        /// </summary>
        /// <param name="level">game level</param>
        /// <param name="positionParam">the 'at rest' position in the world space for the spring</param>
        /// <param name="springFileName">the filename for the normal spring image.</param>
        public Spring(Level level, Vector2 positionParam, string springFileName) 
        {
            // LoadContent loads through Level, so level is assigned first.
            this.level = level;
            this.position = positionParam;
            this.LoadContent(springFileName);
            // Sized from the unsprung texture, whatever the sprung texture's size.
            this.localBounds = new Rectangle(0, 0, springTexture.Width, springTexture.Height);
        }
        
        /// <summary>
        /// Loads the spring textures and sound
        /// </summary>
        public void LoadContent(string springFileName) 
        {
            // Load the sprite texture instance
            this.springTexture = Level.Content.Load<Texture2D>("Tiles/" + springFileName);
            // The sprung texture name is the spring's file name with "Sprung" appended.
            this.sprungTexture = Level.Content.Load<Texture2D>("Tiles/" + springFileName + "Sprung");
            // Bottom-centre origin, so both textures line up at their base when swapped.
            this.origin = new Vector2(springTexture.Width / 2.0f, springTexture.Height);
            // Played on every step, with no check that the spring is already sprung.
            this.springSound = this.Level.Content.Load<SoundEffect>("Sounds/Spring");
        }

        // member function to handle the updating of the spring
        // e.g. coming back to non-sprung mode etc.
        public void Update(GameTime gameTime) 
        {
            // Count the time the spring has been sprung for
            if (isSprung)
            {
                // Shows the sprung texture for 0.3 s after the last step.
                sprungTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                // Restarts from zero; stepping again while sprung only sets the flag, so the timer
                // is not reset.
                if (sprungTime >= MaxSprungTime)
                {
                    // Clears the flag and timer together so the next spring starts a full 0.3 s.
                    this.isSprung = false;
                    this.sprungTime = 0.0f;
                }
            } // end of if for update
        }

        // custom method to handle the effects of the bounce on the player. 
        public void SteppedOnBy(Player player)
        {
            // Start the bounce of the player and play the spring sounds.
            this.springSound.Play();
            // Negative Y is upward, so -4500 launches the player up, for 0.45 s with 0.16 air
            // control.
            player.ForceBounce(PlayerBounceTime, PlayerBounceLaunchVelocity, PlayerBounceControlPower);
            // Each step bounces the player again, even while already sprung.
            this.isSprung = true;
        }

        /// <summary>
        /// The sprite swap is cosmetic; the bounce is applied in SteppedOnBy.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Draw the sprung texture when sprung, otherwise the normal spring texture
            Texture2D t = (this.isSprung ? this.sprungTexture : this.springTexture);
            // Bottom-centre origin, so Position is the spring's base.
            spriteBatch.Draw(t, Position, null, Color.White, 0.0f, origin, 1.0f, SpriteEffects.None, 0.0f);
        }

    } // end of Spring class
}
