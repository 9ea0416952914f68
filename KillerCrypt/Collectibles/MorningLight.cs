/*
 * A yellow-tinted pickup that, when collected, plays a sound, calls Die on every enemy in the
 * level's Enemies collection and then marks itself collected. The constructor stores tile and
 * position data and at once loads its texture and sound through the player's content manager, so
 * the level's player must exist before one is built.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace KillerCrypt.Collectibles
{
    /// <summary>
    /// Collectible that kills all enemies in the level when collected.
    /// </summary>
    public class MorningLight : BaseCollectible
    {
        private Texture2D texture;
        private Vector2 origin;

        private SoundEffect collectedSound;

        public readonly Color Color = Color.Yellow;

        public MorningLight(Level level, int x, int y, Vector2 position)
        {
            this.level = level;
            this.tileX = x;
            this.tileY = y;
            this.position = position;

            // Content loads last, after level, tile and position are stored, because LoadContent
            // reads the player through Level.
            LoadContent();
        }

        public void LoadContent()
        {
            texture = Level.Player.Content.Load<Texture2D>("Sprites/LifeUp");
            // Using half the texture size as origin makes Position the sprite's center rather than
            // its top-left corner, both here and for the yellow tint drawn in Draw.
            origin = new Vector2(texture.Width / 2.0f, texture.Height / 2.0f);

            collectedSound = Level.Player.Content.Load<SoundEffect>("Sounds/CoinCollected");

            LoadSparkleAnimation();
        }

        /// <summary>
        /// Called when the player has been hit by the Collectable.
        /// </summary>
        /// <param name="collectedBy">The player who was hit.</param>
        public override void OnCollected(Player collectedBy)
        {
            collectedSound.Play();

            // Kill all of the enemies!
            foreach (IEnemy enemy in Level.Enemies)
            {
                enemy.Die();
            }

            isCollected = true;
        }        

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(texture, 
                             Position, 
                             null, 
                             Color, 
                             0.0f, 
                             origin, 
                             1.0f, 
                             SpriteEffects.None, 
                             0.0f);

            DrawSparkle(gameTime, spriteBatch);
        }
    }
}
