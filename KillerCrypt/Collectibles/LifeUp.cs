/*
 * A pickup that, on collection, plays a sound, adds one life to the player and then shows its
 * message in place of its texture. The isDisplayingOnCollectMessage flag switches what Draw
 * renders and makes any later collection call a no-op, so each pickup grants a single life. The
 * sparkle is drawn in either state.
 */
namespace KillerCrypt.Collectibles {
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Audio;
  using Microsoft.Xna.Framework.Graphics;

  public class LifeUp : BaseCollectible, KillerCrypt.IUpdateable {
    private Texture2D texture;
    private Vector2 origin;
    private SoundEffect collectedSound;

    public LifeUp(Level level, int x, int y, Vector2 position) {
      this.level = level;
      tileX = x;
      tileY = y;
      this.position = position;

      this.LoadContent();

      OnCollectMessage = "Life Up";
    }

    public void LoadContent() {
      texture = Level.Content.Load<Texture2D>("Sprites/LifeUp");
      icon = Level.Content.Load<Texture2D>("Sprites/LifeUp");
      origin = new Vector2(texture.Width / 2.0f, texture.Height / 2.0f);
      // Reuses the HeartUp sound asset rather than a sound of its own.
      collectedSound = Level.Content.Load<SoundEffect>("Sounds/HeartUp");

      LoadMessageFont();
      LoadSparkleAnimation();
    }

    public override void OnCollected(Player collectedBy) {
      // Guards against repeated overlaps granting several lives from one pickup.
      if (isDisplayingOnCollectMessage) {
        return;
      }

      collectedSound.Play();
      Level.Player.Lives += 1;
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
