/*
 * A block that shows its hidden animation until the player steps on it, then plays a one-shot
 * activate animation. Stepping is its only trigger; Update does nothing, and the block changes no
 * tile collision itself. The bounding rectangle is fixed at construction from the hidden frame
 * size, with its top-left corner at Position, so LoadContent has to run first.
 */
namespace KillerCrypt {
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Graphics;
  using System;

  public class HiddenBlock : IUpdateablePlatform, IUpdateable, ISteppable, IDrawnObject {
    private Animation activateAnimation;
    private Animation hiddenAnimation;
    protected AnimationPlayer sprite;
    private Level level;
    private Vector2 position;
    private Rectangle boundingRectangle;

    public Level Level {
      get { return level; }
    }

    public Vector2 Position {
      get { return position; }
    }

    public Rectangle BoundingRectangle {
      get { return boundingRectangle; }
    }

    public HiddenBlock(Level level, Vector2 positionParam, string spriteSet) {
      this.level = level;
      position = positionParam;

      LoadContent(spriteSet);

      // Reads hiddenAnimation, which exists only after LoadContent above has run.
      this.boundingRectangle = new Rectangle(
        (int)Math.Round(position.X), (int)Math.Round(position.Y),
        this.hiddenAnimation.FrameWidth, this.hiddenAnimation.FrameHeight);
    }

    public void LoadContent(string spriteSet) {
      spriteSet = "Sprites/" + spriteSet + "/";
      // Neither animation loops; the activate frames advance every 0.05 seconds.
      this.activateAnimation = new Animation(this.Level.Content.Load<Texture2D>(spriteSet + "Activate"), 0.05f, false);
      this.hiddenAnimation = new Animation(this.Level.Content.Load<Texture2D>(spriteSet + "Hidden"), 0.2f, false);
      this.sprite.PlayAnimation(this.hiddenAnimation);
    }

    public void Update(GameTime gameTime) {
      
    }

    public void SteppedOnBy(Player player) {
      // Switching the animation is the block's only response; no flag records that it has been
      // stepped on.
      this.sprite.PlayAnimation(this.activateAnimation);
    }

    public void Draw(GameTime gameTime, SpriteBatch spriteBatch) {
      // Drawing starts at Position with no explicit origin.
      sprite.Draw(gameTime, spriteBatch, Position, SpriteEffects.None);
    }
  }
}
