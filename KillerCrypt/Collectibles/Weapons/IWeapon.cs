#region File Description
//-----------------------------------------------------------------------------
// IWeapon.cs
//
// Interface for the weapons.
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
    /// Weapons are collectibles too, so they share pickup, reset and draw with other items.
    /// </summary>
    public interface IWeapon : ICollectible
    {
         /// <summary>
        /// Damage the weapon does
        /// </summary>
        int Strength { get; set; }

        /// <summary>
        /// The thrown Speed of the weapon
        /// </summary>
        float ThrowSpeed { get; set; }

        /// <summary>
        /// Is the weapon thrown
        /// </summary>
        bool IsThrown { get; set; }

        /// <summary>
        /// The count of the Weapon
        /// </summary>
        int Count { get; set; }

        /// <summary>
        /// If the weapon rotates, as if it has been thrown
        /// </summary>
        bool Rotates { get; set; }

        /// <summary>
        /// The Animation for the characte swings the word while crouching or jumping
        /// </summary>
        Animation LowSwingAnimation { get; }

        /// <summary>
        /// The Animation for the character swings the weapon
        /// </summary>
        Animation SwingAnimation { get; }

        /// <summary>
        /// The Texture for when the character is swinging
        /// </summary>
        Texture2D Texture { get; }

        /// <summary>
        /// Path of the swing texture, given so the texture can be loaded by name.
        /// </summary>
        string TexturePath { get; }

        /// <summary>
        /// Draws the Swing animation
        /// </summary>
        /// <param name="gameTime">The game time</param>
        /// <param name="spriteBatch">The sprite batch</param>
        void DrawSwing(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position,
            SpriteEffects flip);

        /// <summary>
        /// Draws the Low Swing animation
        /// </summary>
        /// <param name="gameTime">The game time</param>
        /// <param name="spriteBatch">The sprite batch</param>
        void DrawLowSwing(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position,
            SpriteEffects flip);

        /// <summary>
        /// Draws the Strike
        /// </summary>
        /// <param name="gameTime">The game time</param>
        /// <param name="spriteBatch">The sprite batch</param>
        void DrawStrike(GameTime gameTime, SpriteBatch spriteBatch, SpriteEffects flip);
    }
}
