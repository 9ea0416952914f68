/*
 * A collectible relic loads its sprite, collect sound, message font and sparkle animation when it
 * is built. On its first collection it plays the sound, adds to the player's relic count and score
 * and to the level's collected-relic tally, then switches to its "Relic Found!" message. Draw
 * shows either that message or the centred relic sprite, with the sparkle drawn over it in both
 * cases.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace KillerCrypt.Collectibles
{
    public class Relic : BaseCollectible
    {
        private Texture2D texture;
        private Vector2 origin;

        private SoundEffect collectedSound;
    

        public Relic(Level level, int x, int y, Vector2 position, string fileName, int pointValue)
        {
            // level is assigned before LoadContent runs, because LoadContent reaches the content
            // manager through Level.Player.
            this.level = level;
            this.tileX = x;
            this.tileY = y;
            this.position = position;
            this.pointValue = 500;
            LoadContent(fileName);
            this.OnCollectMessage = "Relic Found!";
        }

        public void LoadContent(string fileName)
        {
            string assetName = "Sprites/Relics/" + fileName;
            texture = this.Level.Player.Content.Load<Texture2D>(assetName);
            origin = new Vector2(texture.Width / 2.0f, texture.Height / 2.0f);
            this.collectedSound = this.Level.Player.Content.Load<SoundEffect>("Sounds/SpecialCollect");

            this.LoadMessageFont();

            this.LoadSparkleAnimation();
        }

        public override void OnCollected(Player collectedBy)
        {
            // Once the message is showing, later calls change nothing, so one relic adds to the
            // score and the counts only once.
            if (this.isDisplayingOnCollectMessage)
            {
                return;
            }

            this.collectedSound.Play();

            this.level.Player.NumOfRelics += 1;

            this.level.Player.AddScorePoints(this.PointValue);

            this.level.NumberOfCollectedRelics += 1;

            this.isDisplayingOnCollectMessage = true;
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (this.isDisplayingOnCollectMessage) {
                this.DrawOnCollectMessage(gameTime, spriteBatch);
            }
            else
            {
                // The centre origin places the sprite's middle on Position.
                spriteBatch.Draw(texture, Position, null, this.Color, 0.0f, origin, 1.0f, SpriteEffects.None, 0.0f);
            }

            this.DrawSparkle(gameTime, spriteBatch);
            
        }
    }
}
