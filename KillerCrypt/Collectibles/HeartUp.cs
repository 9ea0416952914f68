/*
 * A pickup that, on collection, raises the player's maximum hit points by one and refills current
 * hit points to the new maximum, then shows its message in place of its texture. The
 * isDisplayingOnCollectMessage flag switches what Draw renders and makes any later collection call
 * a no-op. The sparkle is drawn in either state.
 */
namespace KillerCrypt.Collectibles {
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Audio;
  using Microsoft.Xna.Framework.Graphics;

  public class HeartUp : BaseCollectible, KillerCrypt.IUpdateable {
    private Texture2D texture;
    private Vector2 origin;
    private SoundEffect collectedSound;
    public readonly Color color = Color.White;

    public HeartUp(Level level, int x, int y, Vector2 position) {
      this.level = level;
      tileX = x;
      tileY = y;
      this.position = position;

      this.LoadContent();

      OnCollectMessage = "Max Hearts Up";
    }

    public void LoadContent() {
      texture = Level.Content.Load<Texture2D>("Sprites/HeartUp");
      icon = Level.Content.Load<Texture2D>("Sprites/HeartUp");
      origin = new Vector2(texture.Width / 2.0f, texture.Height / 2.0f);
      collectedSound = Level.Content.Load<SoundEffect>("Sounds/HeartUp");

      LoadMessageFont();
      LoadSparkleAnimation();
    }

    public override void OnCollected(Player collectedBy) {
      // Stops repeated calls from raising the maximum more than once per pickup.
      if (isDisplayingOnCollectMessage) {
        return;
      }

      collectedSound.Play();
      Level.Player.MaxHitPoints += 1;
      // The order matters: with max 3 and current 1 the player ends at 4 of 4, whereas refilling
      // before the raise would leave 3 of 4.
      Level.Player.CurrHitPoints = Level.Player.MaxHitPoints;
      isDisplayingOnCollectMessage = true;
    }

    public override void Draw(GameTime gameTime, SpriteBatch spriteBatch) {
      if (isDisplayingOnCollectMessage) {
        this.DrawOnCollectMessage(gameTime, spriteBatch);
      } else {
        spriteBatch.Draw(texture, Position, null, Color, 0.0f, origin, 1.0f, SpriteEffects.None, 0.0f);
      }

      this.DrawSparkle(gameTime, spriteBatch);
    }
  }
}
