/*
 * A rideable enemy that walks back and forth, never hurts the player and cannot be killed by
 * attacks. Update hands movement to the inherited MoveLeftAndRight and, once dead, hands falling
 * to HandleFalling. It shows the idle animation while the inherited waitTime is positive and the
 * walk animation otherwise. Stepping on it does nothing, and Draw freezes the animation while the
 * player is dead or the exit has been reached.
 */
namespace KillerCrypt {
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Graphics;

  public class Carrier : BaseEnemy, IEnemy, ISteppable, IMovingPlatform, IUpdateablePlatform, IUpdateable, IResetable {
    private const float MoveSpeed = 64.0f;

    private Animation moveAnimation;
    private Animation idleAnimation;
    private Animation deadAnimation;

    public Carrier(Level level, int x, int y, Vector2 position, string spriteSet) {
      this.level = level;
      tileX = x;
      tileY = y;
      this.position = position;
      origin = new Vector2(position.X, position.Y);

      // Carriers can be ridden and never hurt the player
      isHarmful = false;
      walksOffLedges = true;
      // The inherited movement code reads Speed, in pixels per second.
      Speed = MoveSpeed;

      LoadContent(spriteSet);
    }

    public void LoadContent(string spriteSet) {
      // Load animations.
      spriteSet = "Sprites/" + spriteSet + "/";
      moveAnimation = new Animation(this.Level.Content.Load<Texture2D>(spriteSet + "Walk"), 0.1f, true);
      deadAnimation = new Animation(this.Level.Content.Load<Texture2D>(spriteSet + "Dead"), 0.05f, false);
      idleAnimation = new Animation(this.Level.Content.Load<Texture2D>(spriteSet + "Idle"), 0.15f, true);
      sprite.PlayAnimation(moveAnimation);

      isInvulnerable = true;

      // Calculate bounds within texture size.
      int width = (int)(idleAnimation.FrameWidth * 0.75);
      // The box is 75% of the frame width, centred, and 65% of its height, flush with the bottom:
      // a 64x64 frame gives left 8, width 48, top 23 and height 41.
      int left = (idleAnimation.FrameWidth - width) / 2;
      int height = (int)(idleAnimation.FrameHeight * 0.65);
      int top = idleAnimation.FrameHeight - height;
      localBounds = new Rectangle(left, top, width, height);
    }

    public override void Update(GameTime gameTime) {
      float elapsedSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

      // A dead carrier only falls; it neither moves sideways nor switches animation.
      if (isDead) {
        HandleFalling(elapsedSeconds);
        return;
      }

      MoveLeftAndRight(gameTime, elapsedSeconds);

      // PlayAnimation runs every frame, so the animation follows waitTime frame by frame.
      if (waitTime > 0) {
        sprite.PlayAnimation(idleAnimation);
      } else {
        sprite.PlayAnimation(moveAnimation);
      }
    }

    /// <summary>
    /// The empty override means stepping on a carrier neither hurts nor stops it, so the player can
    /// ride it.
    /// </summary>
    public override void SteppedOnBy(Player player) {
    }

    public override void Draw(GameTime gameTime, SpriteBatch spriteBatch) {
      // Stop running when the game is paused or before turning around.
      if (!Level.Player.IsAlive || Level.ReachedExit) {
        sprite.IsPaused = true;
      } else {
        sprite.IsPaused = false;
      }

      // Draw facing the way the carrier is moving.
      SpriteEffects flip = direction > 0 ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
      // FlipHorizontally is used when direction is positive, so the art is drawn unflipped when
      // moving in the negative direction.
      sprite.Draw(gameTime, spriteBatch, Position, flip);
    }
  }
}
