/*
 * A trapdoor tile that flips between open and closed, either on its own timer or once per call to
 * Activate when it is activator driven. Each flip negates the enum value and rewrites the
 * collision of its tile in the level's tile grid: Open makes the tile passable and Closed makes it
 * a platform. Draw picks the texture that matches the current state. The constructor loads the
 * textures before building the bounding rectangle, because the rectangle takes its size from the
 * open texture.
 */
namespace KillerCrypt {
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Graphics;
  using System;

  public class AlternatingTrapDoor : IActivateable, IAlternating , IUpdateablePlatform, IUpdateable, IDrawnObject {
    /// <summary>
    /// The values are +1 and -1 so that negating the integer value toggles the state.
    /// </summary>
    public enum TrapDoorState { Open = 1, Closed = -1 }
    
    private TrapDoorState trapDoorState = TrapDoorState.Open;

    private Texture2D openTexture;
    private Texture2D closedTexture;

    private int tileX;
    private int tileY;
    private Vector2 origin;
    private bool activatorDriven;

    /// <summary>
    /// Period between timed flips, in seconds; waitTime below is the countdown toward the next
    /// flip.
    /// </summary>
    private float intervalTime = 0.8f;
    private float waitTime = 0.8f;

    private Level level;

    private Vector2 position;
    private Rectangle boundingRectangle;

    public bool ActivatorDriven {
      get {
        return activatorDriven;
      }
      set {
        this.activatorDriven = value;
      }
    }

    public float DeactiveTime {
      get {
        return intervalTime;
      }
      set {
        this.intervalTime = value;
        // Resetting the countdown as well means a newly set interval takes effect from the next
        // frame.
        this.waitTime = value;
      }
    }
    
    public Level Level {
      get { return level; }
    }

    public Vector2 Position {
      get { return position; }
    }

    public Rectangle BoundingRectangle {
      get { return boundingRectangle; }
    }

    public AlternatingTrapDoor(Level level, int x, int y, Vector2 positionParam, string platformFileName, bool activatorDriven, bool isOpen) {
      this.level = level;
      this.activatorDriven = activatorDriven;
      
      // inital state of the trapdoor
      if (isOpen) {
        this.trapDoorState = TrapDoorState.Open;
      } else {
        this.trapDoorState = TrapDoorState.Closed;
      }

      tileX = x;
      tileY = y;
      position = positionParam;
      LoadContent(platformFileName);
      this.boundingRectangle = new Rectangle(
        (int)Math.Round(position.X), (int)Math.Round(position.Y),
        openTexture.Width, openTexture.Height);
    }

    public void LoadContent(string platformFileName) {
      openTexture = Level.Content.Load<Texture2D>("Tiles/" + platformFileName + "Open");
      closedTexture = Level.Content.Load<Texture2D>("Tiles/" + platformFileName + "Closed");

      origin = new Vector2(openTexture.Width / 2.0f, openTexture.Height / 2.0f);
    }

    public void Update(GameTime gameTime) {
      // Activator-driven doors skip the timer entirely, so their state changes only through
      // Activate.
      if (!this.activatorDriven) {
        float elapsedSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

        // The countdown is clamped at zero and any overshoot is dropped: with a 0.8 interval and
        // two 0.5 frames it goes 0.8, 0.3, 0, flips, and restarts at a full 0.8.
        this.waitTime = Math.Max(0, this.waitTime - elapsedSeconds);
        if (this.waitTime <= 0) {
          SwitchTrapDoorState();
          this.waitTime = intervalTime;
        }
      } 
    }

    private void SwitchTrapDoorState() {
      // For example Open (1) becomes -1, which is Closed.
      trapDoorState = (TrapDoorState)(-(int)trapDoorState);

      if (trapDoorState == TrapDoorState.Open) {
        level.Tiles[tileX, tileY].Collision = TileCollision.Passable;

      } else {
        level.Tiles[tileX, tileY].Collision = TileCollision.Platform;
      }
    }

    public void Activate(IActivator activator) {
      SwitchTrapDoorState();
    }

    /// <summary>
    /// Draws the platform on screen.
    /// </summary>
    /// <param name="gameTime">Time passed since the last call to Update.</param>
    /// <param name="spriteBatch">Used to draw the sprites.</param>
    public void Draw(GameTime gameTime, SpriteBatch spriteBatch) {
      // Choose texture depending  on state of the trapdoor
      Texture2D drawTexture =
        trapDoorState == TrapDoorState.Open ? openTexture : closedTexture;

      spriteBatch.Draw(drawTexture, Position, null, Color.White, 0.0f, origin, 1.0f, SpriteEffects.None, 0.0f);
    }
  }
}
