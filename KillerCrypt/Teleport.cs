#region File Description
//-----------------------------------------------------------------------------
// Teleport.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace KillerCrypt
{
    /// <summary>
    /// A Teleport to a new level, with a destination an level that Player is loaded to
    /// </summary>
    public class Teleport : IInteractive, IUpdateable
    {
        #region Constants and Fields
        Texture2D texture;
        /// <summary>
        /// Bottom-centre of the texture or animation frame, so Position marks where the teleport's
        /// base stands; BoundingRectangle also uses it.
        /// </summary>
        Vector2 origin;
        Animation teleportAnimation;
        Animation bossDoorClosedAnimation;
        Animation bossDoorOpenAnimation;
        /// <summary>
        /// Plays the looping teleport or boss-door animation; the Entrance type leaves it unused
        /// and draws texture instead.
        /// </summary>
        protected AnimationPlayer sprite;
        /// <summary>
        /// Loaded only for the Teleport type and null for the others, which is why PlaySound checks
        /// it.
        /// </summary>
        private SoundEffect teleportSound;
        private SoundEffect openSound;
        /// <summary>
        /// Set once when the player first touches a boss door, so Update stops testing overlap and
        /// the open sound plays a single time.
        /// </summary>
        private bool isOpen = false;
        int tileX;
        int tileY;
        Level level;
        /// <summary>
        /// White unless the constructor's color replaces it; every Draw branch tints with it.
        /// </summary>
        Color color = Color.White;
        string levelDestination;
        /// <summary>
        /// Tile coordinates that OnInteract hands to the player as the arrival point.
        /// </summary>
        int tileXDestination;
        int tileYDestination;
        Vector2 position;
        TeleportType teleportType;
        /// <summary>
        /// Hit box relative to the top-left of the texture or frame, usually narrower and shorter
        /// than the sprite; LoadContent fills it per type.
        /// </summary>
        Rectangle localBounds;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the x.
        /// </summary>
        public int TileX
        {
            get { return tileX; }
        }

        /// <summary>
        /// Gets the y.
        /// </summary>
        public int TileY
        {
            get { return tileY; }
        }

        /// <summary>
        /// Gets the level this teleport is located in.
        /// </summary>
        public Level Level
        {
            get { return level; }
        }
        
        /// <summary>
        /// The drawing color of the teleport
        /// </summary>
        public Color Color
        {
            get { return color; }
        }

        /// <summary>
        /// The level to load to
        /// </summary>
        public string LevelDestination
        {
            get { return levelDestination; }
            set { levelDestination = value; }
        }

        /// <summary>
        /// The tileX cord to load to
        /// </summary>
        public int TileXDestination
        {
            get { return tileXDestination; }
            set { tileXDestination = value; }
        }

        /// <summary>
        /// The tileY cord to load to
        /// </summary>
        public int TileYDestination
        {
            get { return tileYDestination; }
            set { tileYDestination = value; }
        }


        /// <summary>
        /// The position in the world
        /// </summary>
        public Vector2 Position
        {
            get 
            {
                return position;
            }
        }

        /// <summary>
        /// Type of teleport
        /// </summary>
        public TeleportType TeleportType
        {
            get { return teleportType; }
        }

        /// <summary>
        /// Gets the bounding rectangle of the Teleport in world space.
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get
            {
                // Recomputed on each call from the current Position, for example a 64x64 Teleport
                // frame at (100,200) gives origin (32,64) and localBounds (13,20,38,44), so left
                // is 68+13=81, top is 136+20=156, and the result is (81,156,38,44).
                int left = (int)Math.Round(Position.X - origin.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - origin.Y) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }
        #endregion

        #region Initialization

        /// <summary>
        /// Constructs a new Teleport.
        /// </summary>
        public Teleport(Level level, int x, int y, Vector2 positionParam, string teleportFilename, TeleportType type, Color color)
        {
            this.level = level;
            this.tileX = x;
            this.tileY = y;
            this.teleportType = type;
            this.color = color;

            position = positionParam;

            // Must come after teleportType is set, since LoadContent branches on it.
            LoadContent(teleportFilename);
        }

        /// <summary>
        /// Loads the item content.
        /// </summary>
        public void LoadContent(string teleportFilename)
        {   
            // Any type other than Entrance or Teleport falls to the last branch and is treated as
            // a boss door.
            if (teleportType == TeleportType.Entrance)
            {
                texture = Level.Content.Load<Texture2D>(teleportFilename);
                origin = new Vector2(texture.Width / 2.0f, texture.Height);

                // Entrance hit box is the middle 60% of the width at full height, so an
                // 80-pixel-wide texture gives width 48 starting at x 16, with top 0.
                int width = (int)(texture.Width * 0.6);
                int left = (texture.Width - width) / 2;
                int height = texture.Height;
                int top = texture.Height - height;

                localBounds = new Rectangle(left, top, width, height);
            }
            else if (teleportType == TeleportType.Teleport)
            {
                teleportAnimation = new Animation(Level.Content.Load<Texture2D>(teleportFilename), 0.05f, true);
                // Starts the looping animation now, so it plays from the first Draw.
                sprite.PlayAnimation(teleportAnimation);
                teleportSound = Level.Content.Load<SoundEffect>("Sounds/Teleport");

                // Teleport hit box is 60% of the frame width, centred, and only the lower 70% of
                // its height, anchored at the bottom.
                origin = new Vector2(teleportAnimation.FrameWidth / 2.0f, teleportAnimation.FrameHeight);
                int width = (int)(teleportAnimation.FrameWidth * 0.6);
                int left = (teleportAnimation.FrameWidth - width) / 2;
                int height = (int)(teleportAnimation.FrameHeight * 0.7);
                int top = teleportAnimation.FrameHeight - height;

                localBounds = new Rectangle(left, top, width, height);
            }
            else //boss door
            {
                // Both door animations come from the same base name with "Open" and "Closed"
                // appended; neither loops, and the door starts closed.
                bossDoorOpenAnimation = new Animation(Level.Content.Load<Texture2D>(teleportFilename + "Open"), 0.2f, false);
                bossDoorClosedAnimation = new Animation(Level.Content.Load<Texture2D>(teleportFilename + "Closed"), 0.2f, false);
                sprite.PlayAnimation(bossDoorClosedAnimation);
                openSound = Level.Content.Load<SoundEffect>("Sounds/OpenDoor");

                // Origin and hit box come from the open animation's frames and are also used while
                // the door is closed; width is 50% and height the lower 70%.
                origin = new Vector2(bossDoorOpenAnimation.FrameWidth / 2.0f, bossDoorOpenAnimation.FrameHeight);
                int width = (int)(bossDoorOpenAnimation.FrameWidth * 0.5);
                int left = (bossDoorOpenAnimation.FrameWidth - width) / 2;
                int height = (int)(bossDoorOpenAnimation.FrameHeight * 0.7);
                int top = bossDoorOpenAnimation.FrameHeight - height;

                localBounds = new Rectangle(left, top, width, height);

            }
        }
        
        /// <summary>
        /// Plays the sound when player touches the teleport.
        /// </summary>
        public void PlaySound()
        {
            // Only the Teleport type has this sound, so for Entrance and boss doors the call does
            // nothing.
            if (teleportSound != null)
            {
                teleportSound.Play();
            }
        }
        #endregion

        #region Update and collect of the Teleport
        /// <summary>
        /// Collection when player interacts with the Teleport
        /// </summary>
        /// <param name="player">The Player</param>
        public void OnInteract(Player player)
        {
            // Passes the destination tiles and this teleport itself, leaving the player to carry
            // out the move.
            player.BeginTeleporting(tileXDestination, tileYDestination, this);
        }

        /// <summary>
        /// Updates the Teleport.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Only boss doors change state here; other types have nothing to update.
            if(teleportType == TeleportType.BossDoor)
            {
                if (!isOpen)
                {
                    Rectangle playerBounds = Level.Player.BoundingRectangle;
                    // Tests the player's current bounds against this door's computed bounds on
                    // each frame until the door opens.
                    if (playerBounds.Intersects(BoundingRectangle) || Level.Player.BoundingRectangle.Contains(BoundingRectangle))
                    {
                        openSound.Play();
                        // Switching to the non-looping open animation leaves the door showing its
                        // last frame once it has played.
                        sprite.PlayAnimation(bossDoorOpenAnimation);
                        isOpen = true;
                    }
                }
            }
        }

        #endregion

        #region Draw
        /// <summary>
        /// Draws the Teleport
        /// </summary>
        /// <param name="gameTime">The game time</param>
        /// <param name="spriteBatch">The sprite batch</param>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Entrance draws its single texture around origin, while the other types draw the
            // current animation frame, each tinted with color.
            if (teleportType == TeleportType.Entrance)
            {
                spriteBatch.Draw(texture, Position, null, color, 0.0f, origin, 1.0f, SpriteEffects.None, 0.0f);
            }
            else
            {
                sprite.Draw(gameTime, spriteBatch, Position, SpriteEffects.None, color);
            }
        }

        #endregion
    }
}
