/*
 * A fixed eye enemy that turns to face the player's centre each frame and fires an orb at the
 * player on a cooldown, but only while its angle lies in the allowed bands. It takes hit points
 * instead of being stompable and, once dead, falls and rotates through the inherited
 * FallAndRotate. Hit testing uses basePosition, the spawn centre, rather than position. The eye is
 * drawn rotated about its centre, and the socket texture, anchored at its bottom centre, is drawn
 * over it.
 */
namespace KillerCrypt {
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Audio;
  using Microsoft.Xna.Framework.Graphics;
  using System;

  public class EvilEye : BaseEnemy, IEnemy, IUpdateable {
    /// <summary>
    /// Cooldown in seconds restored after each shot; the first shot uses a separate randomised
    /// delay.
    /// </summary>
    protected const float MaxShootWaitTime = 3.0f;

    protected float shootWaitTime = EvilEye.MaxShootWaitTime;
    private Animation watchAnimation;
    private Texture2D eyeSocketTexture;
    private SoundEffect orbSound;
    private Vector2 eyeSocketPosition;
    private Vector2 basePosition;
    private Rectangle eyeSocketBounds;

    public Vector2 EyeSocketPosition {
      get { return eyeSocketPosition; }
    }

    public Vector2 UpperLeftPosition {
      // Converts the socket's bottom-centre anchor to a top-left corner: a 48x24 socket anchored
      // at (200,300) is drawn from (176,276).
      get { return new Vector2(this.eyeSocketPosition.X - this.eyeSocketTexture.Width / 2.0f, this.eyeSocketPosition.Y - this.eyeSocketTexture.Height); }
    }

    /// <summary>
    /// Gets a rectangle which bounds this enemy in world space.
    /// * Overriding
    /// </summary>
    public override Rectangle BoundingRectangle {
      get {
        // With a 40x40 frame, origin is (20,20) and localBounds is (2,2,36,36), so a base at
        // (100,100) gives a 36x36 box at (82,82).
        int left = (int)Math.Round(this.basePosition.X - origin.X) + localBounds.X;
        int top = (int)Math.Round(this.basePosition.Y - origin.Y) + localBounds.Y;

        return new Rectangle(left, top, localBounds.Width, localBounds.Height);
      }
    }

    public Rectangle EyeSocketBoundingRectangle {
      get { return eyeSocketBounds; }
    }

    /// <summary>
    /// LoadContent runs before origin is set because origin reads the frame size of watchAnimation.
    /// </summary>
    public EvilEye(Level level, int x, int y, Vector2 centerPosition, Vector2 bottomCenterPosition, string imgFileName) {
      this.level = level;
      tileX = x;
      tileY = y;

      // Override enemy defaults
      isStompable = false;
      hitPoints = 30;
      isInvulnerable = false;
      scorePoints = 300;

      // Load images
      LoadContent(imgFileName);

      // Set positions
      position = new Vector2(centerPosition.X, centerPosition.Y);
      basePosition = new Vector2(centerPosition.X, centerPosition.Y);
      eyeSocketPosition = new Vector2(bottomCenterPosition.X, bottomCenterPosition.Y);

      // A centred origin makes the eye rotate about its middle.
      origin = new Vector2(watchAnimation.FrameWidth / 2.0f, watchAnimation.FrameHeight / 2.0f);

      // The first shot delay comes from Utilities.GetRandom with tileX and the bounds 2.0 and 4.0;
      // every later shot resets to the fixed 3 seconds.
      shootWaitTime = Utilities.GetRandom(tileX, 2.0f, 4.0f);
    }

    public void LoadContent(string spriteSet) {
      // Load animations.
      spriteSet = "Sprites/" + spriteSet + "/";
      watchAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "PurpleEye"), 1.0f, false);
      eyeSocketTexture = Level.Content.Load<Texture2D>(spriteSet + "EyeSocket");

      // Load sounds
      orbSound = Level.Content.Load<SoundEffect>("Sounds/Orb");
      hitSound = Level.Content.Load<SoundEffect>("Sounds/EnemyHit");
      dieSound = Level.Content.Load<SoundEffect>("Sounds/EnemyDie");

      sprite.PlayAnimation(watchAnimation);

      // Calculate bounds within texture size.
      int width = (int)(watchAnimation.FrameWidth * 0.9f);
      int left = (watchAnimation.FrameWidth - width) / 2;
      int height = (int)(watchAnimation.FrameHeight * 0.9f);
      int top = (watchAnimation.FrameHeight - height) / 2;
      localBounds = new Rectangle(left, top, width, height);

      // Calculate bound for the eye socket
      width = eyeSocketTexture.Width;
      left = 0;
      height = eyeSocketTexture.Height;
      top = 0;
      // These bounds are local to the socket texture, with no world offset applied.
      eyeSocketBounds = new Rectangle(left, top, width, height);
    }

    public override void Update(GameTime gameTime) {
      float elapsedSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

      if (this.isDead) {
        this.FallAndRotate(elapsedSeconds);
      } else {
        Point playerPosition = Level.Player.BoundingRectangle.Center;
        Vector2 relativePosition = new Vector2(playerPosition.X, playerPosition.Y) - this.basePosition;

        // The guard skips normalizing when the player's centre coincides with the base, which
        // would divide by a zero length.
        if (relativePosition != Vector2.Zero) {
          relativePosition.Normalize();
        }

        this.currentRotation = Utilities.calculateAngleInDegrees(relativePosition);

        // The timer stays at zero while the angle is out of range, so the eye fires on the first
        // frame the angle enters a band.
        this.shootWaitTime = Math.Max(0, this.shootWaitTime - elapsedSeconds);
        if (this.shootWaitTime <= 0) {
          // only shoot up
          if ((this.currentRotation >= 90 && this.currentRotation <= 270) ||
              (this.currentRotation <= -90 && this.currentRotation >= -270)) {
            FireProjectile();
            this.shootWaitTime = MaxShootWaitTime;
          }
        }
      }
    }

    private void FireProjectile() {
      Point playerPosition = Level.Player.BoundingRectangle.Center;

      // The orb starts at the spawn centre and aims at the player's current centre, using the
      // inherited MaxFallSpeed.
      Level.Projectiles.Add(
        new Projectile(
          Level,
          this.basePosition,
          new Vector2(playerPosition.X, playerPosition.Y),
          true,
          MaxFallSpeed,
          "Sprites/Projectiles/Orb",
          Color.Lavender,
          ProjectileType.HarmfulToPlayer));

      orbSound.Play();
    }

    public override void Draw(GameTime gameTime, SpriteBatch spriteBatch) {
      FlashRed(gameTime);

      // The rotation is stored in degrees and converted to radians here; the socket is drawn after
      // the eye so it always appears in front.
      sprite.Draw(gameTime, spriteBatch, this.position,
        MathHelper.ToRadians(this.currentRotation), SpriteEffects.None, origin, this.color);

      spriteBatch.Draw(eyeSocketTexture, this.UpperLeftPosition, Color.White);
    }
  }
}
