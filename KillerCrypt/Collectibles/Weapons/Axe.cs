/*
 * A throwable weapon pickup. The constructor fixes its throw settings (rotating, speed 350) and
 * loads its art. Collecting it hands it to the player through OnCollectedByPlayer, plays a sound
 * and starts showing a message such as "Axe + 3" for a count of 3.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace KillerCrypt.Collectibles.Weapons
{
    public class Axe : BaseWeapon
    {
        private SoundEffect collectedSound;

        public Axe(Level level, int x, int y, Vector2 position, int count)
        {
            this.level = level;
            this.tileX = x;
            this.tileY = y;
            this.count = count;
            this.position = position;
            this.isThrown = true;
            this.rotates = true;
            this.throwSpeed = 350.0f;
            this.name = "Axe";

            LoadContent();

            OnCollectMessage = string.Format("Axe + {0}", count);
        }

        /// <summary>
        /// Loads the axe image and collected sound.
        /// </summary>
        public void LoadContent()
        {
            texturePath = "Sprites/Weapons/Axe/Axe";
            this.texture = Level.Player.Content.Load<Texture2D>(texturePath);
            this.icon = Level.Player.Content.Load<Texture2D>(texturePath);
            this.origin = new Vector2(texture.Width / 2.0f, texture.Height / 2.0f);
            this.collectedSound = Level.Player.Content.Load<SoundEffect>("Sounds/HeartUp");

            // These results are discarded; loading them into Level.Content only caches the axe and
            // projectile textures in that manager, so later loads of the same names reuse them.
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
            // While the message shows, repeated overlap on following frames returns here instead
            // of granting the weapon and playing the sound again.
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
