/*
 * A throwable dagger pickup that does not rotate in flight and has a throw speed of 400.
 * Collecting it passes it to the player through OnCollectedByPlayer, plays a sound and raises a
 * message such as "Dagger + 2" when count is 2.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace KillerCrypt.Collectibles.Weapons
{
    public class Dagger : BaseWeapon
    {
        private SoundEffect collectedSound;

        public Dagger(Level level, int x, int y, Vector2 position, int count)
        {
            this.level = level;
            this.tileX = x;
            this.tileY = y;
            this.count = count;
            this.position = position;
            this.isThrown = true;
            this.rotates = false;
            this.throwSpeed = 400.0f;
            this.name = "Dagger";

            LoadContent();

            OnCollectMessage = string.Format("Dagger + {0}", count);
        }

        /// <summary>
        /// Loads the dagger image and collected sound.
        /// </summary>
        public void LoadContent()
        {
            texturePath = "Sprites/Weapons/Dagger/Dagger";
            this.texture = Level.Player.Content.Load<Texture2D>(texturePath);
            this.icon = Level.Player.Content.Load<Texture2D>(texturePath);
            this.origin = new Vector2(texture.Width / 2.0f, texture.Height / 2.0f);
            this.collectedSound = Level.Player.Content.Load<SoundEffect>("Sounds/HeartUp");

            // Only the caching matters here: these loads put the dagger and projectile textures
            // into Level.Content ahead of use, and the returned textures are not kept.
            Level.Content.Load<Texture2D>(texturePath);
            Level.Content.Load<Texture2D>("Sprites/Projectiles/Pop");
            Level.Content.Load<Texture2D>("Sprites/Projectiles/Hit");

            LoadMessageFont();

            LoadSparkleAnimation();
        }

        /// <summary>
        /// Called when the player has been hit by the Collectable.
        /// </summary>
        /// <param name="player">The player who was hit.</param>
        public override void OnCollected(Player player)
        {
            // Once the message is showing, later overlaps stop here, so the dagger is not granted
            // and the sound does not play again while the flag stays set.
            if (isDisplayingOnCollectMessage)
            {
                return;
            }

            OnCollectedByPlayer(player);

            collectedSound.Play();

            isDisplayingOnCollectMessage = true;
        }
    }
}
