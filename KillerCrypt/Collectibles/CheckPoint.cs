using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using KillerCrypt;

namespace KillerCrypt.Collectibles
{
    /// <summary>
    /// A checkpoint that switches on once when the player touches it and becomes the player's saved
    /// checkpoint.
    /// </summary>
    public class CheckPoint : IInteractive, IUpdateable, IDrawnObject
    {

        // The animation that is playing, when not checkpointed
        private Animation offAnimation;

        // the animate when the point is checkpointed
        private Animation onAnimation;

        // The sprite animation that defines a lot of the information that we
        // need in order to have the correct position as well as other relevant
        // graphical attributes
        private AnimationPlayer sprite;

        // the current state that the checkpoint is in.
        protected CheckPointState checkpointState = CheckPointState.Off;

        // Sound to play when it is activated
        private SoundEffect acivateSound;

        // Gets the level that this checkpoint belongs to
        protected Level level;

        // Gets the current position in the level space
        protected Vector2 position;

        // Gets the current bounding rectangle that this checkpoint has, 
        // after adjusting it to respect the 'local bounds' applied
        protected Rectangle boundingRectangle;


        /// <summary>
        /// Gets the level that this item belongs to
        /// </summary>
        public Level Level
        {
            // LoadContent reads Content through this property, so level must be assigned first.
            get { return this.level; }
        }

        /// <summary>
        /// Gets the position of this checkpoint in the level space, relative to the
        /// 'zero' point on the flipped Y - rendering model.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
        }

        /// <summary>
        /// Gets the bounding rectangle of this checkpoint, adjusting it to respect the 'local bounds'
        /// that have been given to it.
        /// </summary>
        public Rectangle BoundingRectangle
        {
            // Set only by the public constructor; the protected constructor leaves it empty for a
            // derived class to fill in.
            get { return this.boundingRectangle; }
        }

        /// <summary>
        /// Constructs an empty checkpoint, for derived classes to set up.
        /// </summary>
        protected CheckPoint() {}

        /// <summary>
        /// Realises a new object for checkpointing reasons, that has all the components
        /// for correct drawing set-up. There is a local bounds
        /// to the object at which it may respect more preciesly for accurate collision
        /// detection.
        /// </summary>
        /// <param name="level">the level object this checkpoint is to be dawn in.</param>
        /// <param name="positionParam">the position in the world that this check point is at.</param>
        public CheckPoint(Level level, Vector2 positionParam)
        {
            // Level and position must be set before LoadContent and the bounds below, which both
            // read them.
            this.level = level;
            this.position = positionParam;

            // Load the assets that we need for this obejct
            this.LoadContent();

            // Define the local bounds of the object, just like a bounding rectangle
            int left = (int)(this.offAnimation.FrameWidth * 0.25);
            // A narrow column: 25% of a 64-wide frame gives width 16 and a left inset of 24.
            int localLeft = (this.offAnimation.FrameWidth - left) / 2;

            int height = (int)(this.offAnimation.FrameHeight * 0.9);
            // Sits on the bottom edge: 90% of a 64-high frame gives 57 high and a top inset of 7.
            int localTop = (this.offAnimation.FrameHeight - height);

            Rectangle localBounds = new Rectangle(localLeft, localTop, left, height);

            // Define the bounding rectangle of the object. This accounts
            // for the localBounds object, so that the rendring engine can
            // calculate the proper object bounds and as a result the proper
            // collision detection regions.
            int localLeftSpace = (int)Math.Round(this.Position.X - this.sprite.Origin.X) + localBounds.X;
            // Relies on LoadContent having already given the sprite a clip, because Origin reads
            // that clip's frame size.
            int localTopSpace = (int)Math.Round(this.Position.Y - this.sprite.Origin.Y) + localBounds.Y;

            this.boundingRectangle = new Rectangle(
                localLeftSpace, localTopSpace,
                localBounds.Width, localBounds.Height);

        } // end of constructor
        
        /// <summary>
        /// A helper method for the constructor, just loading all the game content
        /// work.
        /// </summary>
        /// <returns>void</returns>
        protected void LoadContent()
        {            
            // Load the animation for when the checkpoint is on
            this.onAnimation = new Animation(
                this.Level.Content.Load<Texture2D>("Sprites/CheckPoint/CheckPointOn"),
                0.15f, false);

            // Load the animation for when the checkpoint is off
            this.offAnimation = new Animation(
                this.Level.Content.Load<Texture2D>("Sprites/CheckPoint/CheckPointOff"),
                0.15f, true);

            // Load the activation sound effect
            this.acivateSound = this.Level.Content.Load<SoundEffect>("Sounds/EchoedChime");
            // Starting the off clip here also gives the sprite the origin that the constructor's
            // bounds depend on.
            this.sprite.PlayAnimation(this.offAnimation);

        } // end of LoadContent method
        
        /// <summary>
        /// For an object that can be interactable with the player.
        /// </summary>
        /// <param name="player">A copy of the player object</param>
        /// <returns>void</returns>
        public virtual void OnInteract(Player player)
        {
            // If it is off, turn it on.
            if (this.checkpointState == CheckPointState.Off)
            {
                // Play the correct checkepointing animation
                this.acivateSound.Play();
                // The on clip does not loop, so it stays on its last frame.
                this.sprite.PlayAnimation(this.onAnimation);
                // Setting On makes both this method and Update ignore later contacts.
                this.checkpointState = CheckPointState.On;

                // Tell our level object that the player has checkpiointed.
                this.Level.Player.CheckPoint = this;

            } // end of if for off state
        } // end of OnInteract method

        /// <summary>
        /// Updates the animation playing for the check point that was
        /// previously determined the current state of the check point
        /// and the players position relative to it.
        /// </summary>
        /// <param name="gameTime">the game time of our previous loop</param>
        /// <returns>void</returns>
        public void Update(GameTime gameTime)
        {
            // Handle the case that is already checkpointed
            if (this.checkpointState == CheckPointState.On)
                return; 

            // If the player bounding rectangle is, at least on the edge, 
            // intersecting the checkpoint rectangle, then just let the
            // player know that they have checkpointed.
            if ( this.Level.Player.BoundingRectangle.Intersects(this.BoundingRectangle) ||
                this.Level.Player.BoundingRectangle.Contains(this.BoundingRectangle) )
            {
                // Fires the first frame the boxes touch; the On state then keeps it from firing
                // again.
                this.OnInteract(this.Level.Player);
            } // end of flip activations

        } // end of Update method
        
        /// <summary>
        /// A custom draw method that just allows the animation and sprites of the checkpoint
        /// to be drawn.
        /// </summary>
        /// <param name="gameTime">the game time of the last game loop</param>
        /// <param name="spriteBatch">the batching system for sprites</param>
        /// <returns>void</returns>
        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Just draw the checkpoint on the screen.
            sprite.Draw(gameTime, spriteBatch, this.Position, SpriteEffects.None);
        }

        // An enumeration that specifies the basic states that the checkpoint 
        // may be in.
        public enum CheckPointState
        {
            /// <summary>
            /// Off is zero, so it matches the field's starting value.
            /// </summary>
            Off = 0,
            On = 1
        }

    } // end of CheckPoint class
}
