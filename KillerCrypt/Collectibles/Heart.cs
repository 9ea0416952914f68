/*
 * A pickup that, on collection, plays a sound, adds one to the player's current hit points and
 * then shows its on-collect message in place of its texture. The isDisplayingOnCollectMessage flag
 * does both jobs: it switches what Draw renders and makes later collection calls do nothing. The
 * sparkle is drawn in either state.
 */
namespace KillerCrypt.Collectibles {
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Audio;
  using Microsoft.Xna.Framework.Graphics;

  public class Heart : BaseCollectible, KillerCrypt.IUpdateable {
    private Texture2D texture;
    private Vector2 origin;
    private SoundEffect collectedSound;
    public readonly Color color = Color.White;

    public Heart(Level level, int x, int y, Vector2 position) {
      this.level = level;
      tileX = x;
      tileY = y;
      this.position = position;

      this.LoadContent();

      OnCollectMessage = "Heart Up";
    }

    public void LoadContent() {
      texture = Level.Content.Load<Texture2D>("Sprites/Heart");
      icon = Level.Content.Load<Texture2D>("Sprites/Heart");
      origin = new Vector2(texture.Width / 2.0f, texture.Height / 2.0f);
      collectedSound = Level.Content.Load<SoundEffect>("Sounds/HeartUp");

      LoadMessageFont();
      LoadSparkleAnimation();
    }

    public override void OnCollected(Player collectedBy) {
      // Without this guard, each further overlap while the message shows would add another hit
      // point, so one heart would give several.
      if (isDisplayingOnCollectMessage) {
        return;
      }

      collectedSound.Play();
      Level.Player.CurrHitPoints += 1;
      isDisplayingOnCollectMessage = true;
    }

    public override void Draw(GameTime gameTime, SpriteBatch spriteBatch) {
      if (isDisplayingOnCollectMessage) {
        this.DrawOnCollectMessage(gameTime, spriteBatch);
      } else {
        // The centred origin draws the texture centred on Position.
        spriteBatch.Draw(texture, Position, null, Color, 0.0f, origin, 1.0f, SpriteEffects.None, 0.0f);
      }

      this.DrawSparkle(gameTime, spriteBatch);
    }
  }
}
