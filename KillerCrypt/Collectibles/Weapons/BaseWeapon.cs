/*
 * Abstract base for weapons: it holds their stats, the swing animations and the drawing shared by
 * all weapon kinds. The default stats are strength 1, throw speed 256 and count 1, and subclasses
 * override them in their constructors. Picking a weapon up hands it to Player.CollectWeapon. The
 * swing and strike draw methods render the weapon in use. Draw renders it as a pickup, showing the
 * collect message in place of the item once that flag is set.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace KillerCrypt.Collectibles.Weapons
{
    /// <summary>
    /// Holds information about the weapon. 
    /// Can be used to create a 'generic' collectible weapon, or inherited by each weapon type to create a specific more complex weapon.
    /// All weapons should have a base strength (warps or kills an enemy) of at least 1.
    /// </summary>
    public abstract class BaseWeapon : BaseCollectible, IWeapon
    {
        protected int strength = 1;
        protected float throwSpeed = 256f;
        protected bool isThrown;
        protected int count = 1;
        protected bool rotates;

        /// <summary>
        /// Subclasses must set the swing animations before a swing is drawn, because both swing
        /// methods pass them straight to the sprite player.
        /// </summary>
        protected Animation lowSwingAnimation;
        protected Animation swingAnimation;

        protected Texture2D texture;
        protected string texturePath;
        /// <summary>
        /// Texture origin, set by each subclass; DrawStrike and Draw both place the texture around
        /// Position with it.
        /// </summary>
        protected Vector2 origin;

        public int Strength { get { return strength; } set { this.strength = value; } }
        public float ThrowSpeed { get { return throwSpeed; } set { this.throwSpeed = value; } }
        public bool IsThrown { get { return isThrown; } set { this.isThrown = value; } }
        public int Count { get { return count; } set { this.count = value; } }
        public bool Rotates { get { return rotates; } set { this.rotates = value; } }
        public Animation LowSwingAnimation { get { return lowSwingAnimation; } }
        public Animation SwingAnimation { get { return swingAnimation; } }
        public Texture2D Texture { get { return texture; } }
        public string TexturePath { get { return texturePath; } }

        public virtual void OnCollectedByPlayer(Player player)
        {
            player.CollectWeapon(this);
        }

        /// <summary>
        /// Both swing methods drive the same inherited sprite player, so the animation set last is
        /// the one drawn.
        /// </summary>
        public virtual void DrawSwing(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, SpriteEffects flip)
        {
            sprite.PlayAnimation(swingAnimation);
            sprite.Draw(gameTime, spriteBatch, position, flip);
        }

        public virtual void DrawLowSwing(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, SpriteEffects flip)
        {
            sprite.PlayAnimation(lowSwingAnimation);
            sprite.Draw(gameTime, spriteBatch, position, flip);
        }

        /// <summary>
        /// This uses the weapon's own Position rather than a position passed in, so the caller
        /// moves the weapon before drawing the strike.
        /// </summary>
        public virtual void DrawStrike(GameTime gameTime, SpriteBatch spriteBatch, SpriteEffects flip)
        {
            spriteBatch.Draw(texture, Position, null, Color.White, 0f, origin, 1f, flip, 0f);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // While the collect message is showing, it replaces the item texture; the sparkle is
            // drawn in both cases.
            if (isDisplayingOnCollectMessage)
            {
                DrawOnCollectMessage(gameTime, spriteBatch);
            }
            else
            {
                spriteBatch.Draw(texture, Position, null, Color, 0f, origin, 1f, SpriteEffects.None, 0f);
            }
            DrawSparkle(gameTime, spriteBatch);
        }
    }
}
