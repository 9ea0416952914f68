/*
 * A collectible key, tinted gold and drawn centred on its Position with a sparkle effect.
 * Collecting it plays a sound, makes it the player's carried item and marks it collected. Its
 * content is loaded from the player's content manager rather than the level's.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace KillerCrypt.Collectibles
{
    public class Key : BaseCollectible
    {
        private Texture2D texture;
        private Vector2 origin;
        SoundEffect collectedSound;

        public Key(Level level, int x, int y, Vector2 position)
        {
            this.level = level;
            this.tileX = x;
            this.tileY = y;
            this.position = position;
            this.color = Color.Gold;
            LoadContent();
        }
        public void LoadContent()
        {
            texture = Level.Player.Content.Load<Texture2D>("Sprites/Key");
            icon = Level.Player.Content.Load<Texture2D>("Sprites/Key");
            // The centre origin makes Position the middle of the key.
            origin = new Vector2(texture.Width / 2.0f, texture.Height / 2.0f);
            collectedSound = Level.Player.Content.Load<SoundEffect>("Sounds/CoinCollected");
            LoadSparkleAnimation();
        }

        public override void OnCollected(Player collectedBy)
        {
            collectedSound.Play();
            // This replaces whatever item the player was carrying before.
            collectedBy.CarriedItem = this;
            isCollected = true;
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(texture, Position, null, color, 0.0f, origin, 1.0f, SpriteEffects.None, 0.0f);
            DrawSparkle(gameTime, spriteBatch);
        }
    }
}
