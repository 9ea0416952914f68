/*
 * A thrown, rotating weapon whose throw speed is 350 instead of the base 256 and whose count comes
 * from the constructor. LoadContent loads its textures and sound and preloads the strike textures
 * into the level's content manager. It also loads the message font and sparkle. OnCollected hands
 * the weapon to the player once, plays a sound and switches Draw to the collect message.
 */
using System;
using KillerCrypt.Collectibles.Weapons;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace KillerCrypt.Collectibles.Weapons
{
    /// <summary>
    /// The Golden Axe is a thrown, rotating weapon.
    /// </summary>
    public class GoldenAxe : BaseWeapon
    {
        SoundEffect collectedSound;
        public GoldenAxe(Level level, int x, int y, Vector2 position, int count)
        {
            this.level = level;
            this.tileX = x;
            this.tileY = y;
            this.count = count;
            this.position = position;
            this.isThrown = true;
            this.rotates = true;
            this.throwSpeed = 350;
            name = "G. Axe";

            LoadContent();
            // The message carries the count; a count of 3 reads "Golden Axe + 3".
            this.OnCollectMessage = String.Format("Golden Axe + {0}", count);
        }

        public void LoadContent()
        {
            texturePath = "Sprites/Weapons/GoldenAxe/GoldenAxe";
            texture = Level.Player.Content.Load<Texture2D>(texturePath);
            icon = Level.Player.Content.Load<Texture2D>(texturePath);
            origin = new Vector2(texture.Width / 2.0f, texture.Height / 2.0f);
            collectedSound = Level.Player.Content.Load<SoundEffect>("Sounds/HeartUp");

            // Preload the textures used when the weapon strikes.
            Level.Content.Load<Texture2D>(texturePath);
            Level.Content.Load<Texture2D>("Sprites/Projectiles/Pop");
            Level.Content.Load<Texture2D>("Sprites/Projectiles/Hit");
            LoadMessageFont();
            LoadSparkleAnimation();
        }

        public override void OnCollected(Player player)
        {
            // While the message is showing, further overlaps with the player return at once, so
            // the weapon is not collected twice.
            if (isDisplayingOnCollectMessage)
            {
                return;
            }
            this.OnCollectedByPlayer(player);
            collectedSound.Play();
            isDisplayingOnCollectMessage = true;
        }
    }
}
