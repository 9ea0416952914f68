#region File Description
//-----------------------------------------------------------------------------
// Sword.cs - Weapon
// Sword Pickup
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace KillerCrypt.Collectibles.Weapons
{
    /// <summary>
    /// The Great Sword Weapon
    /// </summary>
    public class Sword : BaseWeapon
    {
        #region Fields
        /// <summary>
        /// Played on pickup; loaded alongside the weapon assets.
        /// </summary>
        private SoundEffect collectedSound;
        #endregion

        #region Initialization

        /// <summary>
        /// Constructs a new Great Sword Weapon.
        /// </summary>
        /// <param name="level">The Level the weapon was constructed for.</param>
        /// <param name="x">The X coordinate in the world.</param>
        /// <param name="y">The Y coordinate in the world.</param>
        public Sword(Level level, int x, int y, Vector2 position)
        {
            // Sets protected fields from BaseWeapon directly instead of calling a base constructor
            // with these values.
            this.level = level;
            this.tileX = x;
            this.tileY = y;
            this.position = position;
            this.isThrown = false;
            this.rotates = false;
            // Name shown for this weapon, even though its assets come from the GreatSword folder.
            this.name = "Short Sword";

            LoadContent();
        }

        /// <summary>
        /// Loads the weapon content.
        /// </summary>
        public void LoadContent()
        {
            // Loads through the player's content manager, so Level.Player must already exist when
            // a Sword is built.
            texture = Level.Player.Content.Load<Texture2D>("Sprites/Weapons/GreatSword/Strike");
            icon = Level.Player.Content.Load<Texture2D>("Sprites/Weapons/GreatSword/Icon");
            swingAnimation = new Animation(Level.Player.Content.Load<Texture2D>("Sprites/Weapons/GreatSword/Swing"), 0.07f, true);
            lowSwingAnimation = new Animation(Level.Player.Content.Load<Texture2D>("Sprites/Weapons/GreatSword/LowSwing"), 0.07f, true);

            // Centre origin, unlike the bottom-centre origin used by the checkpoint and teleports.
            origin = new Vector2(texture.Width / 2.0f, texture.Height / 2.0f);
            collectedSound = Level.Player.Content.Load<SoundEffect>("Sounds/HeartUp");
            // Called after texture and origin are set, following the load order used here.
            LoadSparkleAnimation();
        }
        #endregion

        #region Update and collect of the Collectible
        /// <summary>
        /// Collects the Weapon
        /// </summary>
        /// <param name="player">The player who collected it</param>
        public override void OnCollected(Player player)
        {
            // Runs the base collection first, then plays the sound, then marks the weapon
            // collected.
            OnCollectedByPlayer(player);
            collectedSound.Play();
            isCollected = true;
        }
        #endregion

        #region Draw

        /// <summary>
        /// Draws the Weapon
        /// </summary>
        /// <param name="gameTime">The game time</param>
        /// <param name="spriteBatch">The sprite batch</param>
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The world pickup draws the icon with the texture's origin, so both images should
            // share a size to stay centred.
            spriteBatch.Draw(icon, Position, null, Color.White, 0.0f, origin, 1.0f, SpriteEffects.None, 0.0f);
            DrawSparkle(gameTime, spriteBatch);
        }

        /// <summary>
        /// Draws the weapon swing.
        /// </summary>
        /// <param name="gameTime">The game time</param>
        /// <param name="spriteBatch">The sprite batch</param>
        /// <param name="flip">The sprite effects to apply</param>
        public override void DrawStrike(GameTime gameTime, SpriteBatch spriteBatch, SpriteEffects flip)
        {
            // Strike uses the weapon's own Position; flip mirrors it to match the facing
            // direction.
            spriteBatch.Draw(texture, Position, null, Color.White, 0.0f, origin, 1.0f, flip, 0.0f);
        }
        #endregion
    }
}
