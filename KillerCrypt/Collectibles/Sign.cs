/*
 * A sign that shows its message above itself for five seconds after the player interacts with it,
 * drawn as white text over a black shadow. It can also show a looping d-pad animation with a hint
 * string, which disappears for good at the first interaction. Text positions are measured with the
 * loaded font and texture, so LoadContent must run before they are computed; the constructor calls
 * it before building the bounding box. Update only counts the display time down, and Draw renders
 * the sign, the message and the hint according to the two flags.
 */
namespace KillerCrypt.Collectibles {
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Audio;
  using Microsoft.Xna.Framework.Graphics;
  using System;

  public class Sign : IInteractive, KillerCrypt.IUpdateable {
    private const string HintMessage = "Press UP in front of the sign.";
    /// <summary>
    /// Display duration in seconds; OnInteract restarts the countdown from this value.
    /// </summary>
    private static readonly float MaxDisplayTime = 5.0f;

    private Texture2D texture;
    private Vector2 origin;
    private SpriteFont messageFont;
    protected AnimationPlayer sprite;
    private Animation dpadUpAnimation;
    private int tileX;
    private int tileY;
    private Level level;
    private bool showHint;
    /// <summary>
    /// Seconds left before the message hides; only counts down while displayMessage is set.
    /// </summary>
    private float displayTimeRemaining;
    private bool displayMessage;
    private bool allowActivate = true;
    private Vector2 position;
    private Vector2 dpadSpritePosition;

    private Vector2 messagePosition;
    private Vector2 hintMessagePosition;
    private string message = "Some message being displayed. \r\n Some more text displayed.";
    private Rectangle localBounds;

    public int TileX {
      get { return tileX; }
    }

    public int TileY {
      get { return tileY; }
    }

    public Level Level {
      get { return level; }
    }

    public bool AllowActivate {
      get { return allowActivate; }
      set { allowActivate = value; }
    }

    public bool ShowHint {
      get { return showHint; }
      set { showHint = value; }
    }

    public string Message {
      get { return message; }
      // The position is recomputed with messageFont and texture, which LoadContent loads, so the
      // new text is centred again as soon as it is set.
      set { message = value; CalculateMessagePosition(); }
    }

    public Vector2 Position {
      get { return position; }
    }

    public Vector2 DpadSpritePosition {
      get { return dpadSpritePosition; }
    }

    public Vector2 MessagePosition {
      get { return messagePosition; }
      set { messagePosition = value; }
    }

    public Vector2 HintMessagePosition {
      get { return hintMessagePosition; }
      set { hintMessagePosition = value; }
    }

    /// <summary>
    /// Gets a rectangle which bounds this Sign on top of the sign graphic.
    /// </summary>
    public Rectangle BoundingRectangle {
      get {
        // For a 40x50 texture at (100,200), origin is (20,25) and localBounds is (8,10,24,40),
        // giving a box at (88,185) that is 24 wide and 40 tall.
        int left = (int)Math.Round(Position.X - origin.X) + localBounds.X;
        int top = (int)Math.Round(Position.Y - origin.Y) + localBounds.Y;

        return new Rectangle(left, top, localBounds.Width, localBounds.Height);
      }
    }

    /// <summary>
    /// Delegates with showHint false, so signs built this way never show the hint.
    /// </summary>
    public Sign(Level level, int x, int y, Vector2 positionParam, string imgFileName) : this (level,x,y,positionParam,imgFileName,false) { }

    public Sign(Level level, int x, int y, Vector2 positionParam, string imgFileName, bool showHint) {
      this.level = level;
      tileX = x;
      tileY = y;
      this.position = positionParam;

      // Code to display the hint that when player us near enough online
      this.showHint = showHint;

      // Load images
      LoadContent(imgFileName);

      // Calculate bound for bounding box
      int width = (int)(texture.Width * 0.6);
      // Keeps the central 60% of the width and the bottom 80% of the height of the texture.
      int left = (texture.Width - width) / 2;
      int height = (int)(texture.Height * 0.8);
      int top = texture.Height - height;
      localBounds = new Rectangle(left, top, width, height);

      // Determine where on display to display hint sprite
      this.dpadSpritePosition = new Vector2(positionParam.X, positionParam.Y - texture.Width / 2);
    }

    public void LoadContent(string imgFileName) {
      texture = Level.Content.Load<Texture2D>("Tiles/" + imgFileName);
      origin = new Vector2(texture.Width / 2.0f, texture.Height / 2.0f);

      // load d-pad hint animation files
      this.dpadUpAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/DPadUp"), 0.3f, true);
      // Starts the looping hint animation even if the hint is off; Draw shows it only while
      // showHint is set.
      this.sprite.PlayAnimation(dpadUpAnimation);

      messageFont = Level.Content.Load<SpriteFont>("Fonts/Sign");

      // Ensure that messages are on the sign
      this.CalculateMessagePosition();

      // The hint position is computed only here, from the showHint value held at load time.
      if (this.showHint) {
        this.CalculateHintMessagePosition();
      }
    }

    /// <summary>
    /// Calculates a message position so that it is centered on the sign.
    /// </summary>
    private void CalculateMessagePosition() {
      // Places the text three texture heights above the sign's centre and centres it horizontally:
      // with height 50 and Position (100,200), top is 50; a 120-pixel-wide message gives left 40.
      float top = Position.Y - 3 * texture.Height;
      float messageWidthPixels = messageFont.MeasureString(message).X;
      float left = Position.X - (messageWidthPixels / 2.0f);

      messagePosition = new Vector2(left, top);
    }

    /// <summary>
    /// Calculates a message position so that it is centered on the sign.
    /// </summary>
    private void CalculateHintMessagePosition() {
      float top = Position.Y - 3 * texture.Height;
      // Same placement as the message, measured on the fixed hint text instead.
      float messageWidthPixels = messageFont.MeasureString(HintMessage).X;
      float left = Position.X - (messageWidthPixels / 2.0f);

      hintMessagePosition = new Vector2(left, top);
    }

    public void OnInteract(Player player) {
      displayMessage = true;
      // Interacting again while the message shows restarts the full five seconds.
      displayTimeRemaining = MaxDisplayTime;

      // If this was shown, hid the key post display
      this.showHint = false;
    }

    public void Update(GameTime gameTime) {
      if (displayMessage) {
        // Frame time is subtracted until the value reaches zero or below; it is not clamped
        // because OnInteract always resets it before the next display.
        displayTimeRemaining -= (float)gameTime.ElapsedGameTime.TotalSeconds;

        if (displayTimeRemaining <= 0) {
          displayMessage = false;
        }
      }
    }

    public void Draw(GameTime gameTime, SpriteBatch spriteBatch) {
      spriteBatch.Draw(texture, Position, null, Color.White, 0.0f, origin, 1.0f, SpriteEffects.None, 0.0f);

      if (displayMessage) {
        // The shadow is drawn first, one pixel down and right, so the white text lands on top of
        // it.
        spriteBatch.DrawString(messageFont, Message, MessagePosition + new Vector2(1,1), Color.Black);
        spriteBatch.DrawString(messageFont, Message, MessagePosition, Color.White);
      }

      if (showHint) {
        // The d-pad sprite sits above the sign, and the hint text follows with the same shadow
        // technique.
        this.sprite.Draw(gameTime, spriteBatch, this.DpadSpritePosition, SpriteEffects.None);

        spriteBatch.DrawString(messageFont, HintMessage, HintMessagePosition + new Vector2(1,1), Color.Black);
        spriteBatch.DrawString(messageFont, HintMessage, HintMessagePosition, Color.White);
      }
    }
  }
}
