using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using KillerCrypt;

namespace KillerCrypt.Collectibles
{
    /// <summary>
    /// A chest that opens once, then makes its hidden collectible bob upward and adds it to the
    /// level when it settles.
    /// </summary>
    public class Chest : IInteractive, IUpdateable
    {

        // The animation this chest uses, when it opens
        private Animation openAnimation;

        // The animation this chest uses, when it closes
        private Animation closedAnimation;

        // The origin for th sprite, for drawing and rendering relative offsets.
        private Vector2 origin;

        // the current state of the chest
        private ChestState chestState = ChestState.Closed;

        // The sound effect to play when the chest is opened.
        private SoundEffect openSound;

        // The animation player, to hard set the animation being rendered to us in the current frame
        protected AnimationPlayer sprite;
        
        // The level this chest is being drawn on.
        private Level level;
        
        // Gets the level this chest is loaded in.
        public Level Level
        {
            // Read by LoadContent, so level must be assigned before content is loaded.
            get { return level; }
        }

        // The position of this chest in world space
        private Vector2 position;

        // Gets the position of this chest in world space
        public Vector2 Position
        {
            get { return position; }
        }

        // rendering the fact that the collectible object is popping out of the chest (initially false).
        private bool isPopping;

        // a cache of the collectible for this chest, so we know what we'll get when we open it.
        private ICollectible collectible;

        // the vertical offset of the collectible while it pops out of the chest
        private float collectibleVelocityY;

        // the current vertical position of the popping collectible
        private float currCollectibleY;

        // the amount of time the popout is wobbling for.
        private float popTime;

        // Makes sure that the bounding rectangle of a chest is correct!
        // It is:
        // => Not relative to the Vector2.Zero position of the map, but world space
        // => Local bounds to account for bounding rectangles not being accurate to what is drawn.
        private Rectangle localBounds;

        /// <summary>
        /// Gets the collectible that comes out of this chest when it opens.
        /// </summary>
        public ICollectible Collectible
        {
            // Null once the popped item has been handed back to the level's collectible list.
            get { return this.collectible; }
        }

        /// <summary>
        /// Gets bounding box of the chest relative to where the world offset is.
        /// </summary>
        public Rectangle BoundingRectangle
        {
            // Shifts by the bottom-centre origin to reach the sprite's top-left corner, then
            // applies the inset local bounds.
            get {
                int left = (int)Math.Round(this.Position.X - this.origin.X) +
                        this.localBounds.X;
                int top = (int)Math.Round(this.Position.Y - this.origin.Y) +
                        this.localBounds.Y;

                return new Rectangle(left, top, this.localBounds.Width,
                        this.localBounds.Height);
            }
        }

        
        /// <summary>
        /// Constructs a new chest, for the player to open.
        /// </summary>
        public Chest(Level level, int x, int y, Vector2 positionParam, string textureFileName)
        {
            // LoadContent reads Level.Content, and the origin reads closedAnimation, so these
            // three steps must keep this order.
            this.level = level;
            this.position = positionParam;
            this.LoadContent(textureFileName);
            this.origin = new Vector2(
                this.closedAnimation.FrameWidth / 2.0f,
                this.closedAnimation.FrameHeight);

            // This objects state is what is provided.
            this.chestState = ChestState.Closed;

            // The game doesn't actually know what the collectible is for this chest yet, so try and get it.
            for (int i = 0; i < this.Level.Collectibles.Count; ++i)
            {
                // Takes the collectible on the chest's tile out of the level, so it is neither
                // drawn nor picked up until the chest opens.
                ICollectible c = this.Level.Collectibles[i];
                if (c.TileX == x && c.TileY == y)
                {
                    // RemoveAt shifts the next item into index i and ++i then skips it, so a
                    // second match lying next to this one is not checked.
                    this.collectible = c;
                    this.Level.Collectibles.RemoveAt(i);
                }
            }

            // If the map didn't know the collectible for this chest, it'll be a coin!
            if ( this.collectible == null )
            {
                // The fallback is a coin with the argument 10, placed at the chest's own position.
                this.collectible = new Coin(level, x, y, this.position, 10);
            }

            // The chest starts on its looping closed clip.
            this.sprite.PlayAnimation( this.closedAnimation );

        } // end of Chest ctor


        /// <summary>
        /// Loads the animations and the sound for the chest.
        /// </summary>
        /// <returns>nothing</returns>
        public void LoadContent(string textureFileName)
        {
            // The file name argument is never used; every chest loads the same Open and Closed
            // assets.
            string beginPath = "Sprites/Chests/";

            // Load the open animation
            this.openAnimation = new Animation(
                this.Level.Content.Load<Texture2D>(beginPath + "Open"),
                0.1f, false);

            // Load the closed animation.
            this.closedAnimation = new Animation(
                this.Level.Content.Load<Texture2D>(beginPath + "Closed"),
                0.5f, true);

            // Load the sound given
            this.openSound = this.Level.Content.Load<SoundEffect>("Sounds/OpenChest");
            
            // Setup the 'bounding box' for the chest
            int left = (int)(this.closedAnimation.FrameWidth*0.8);
            // Centres the 80% width: a 40-wide frame gives width 32 and a left inset of 4.
            int localLeft = (this.closedAnimation.FrameWidth - left) / 2;

            int height = (int)(this.closedAnimation.FrameHeight*0.8);
            // The whole leftover height goes at the top, so the box sits on the frame's bottom
            // edge: 40 high gives height 32 and top inset 8.
            int localTop = (this.closedAnimation.FrameHeight - height);

            this.localBounds = new Rectangle(localLeft, localTop, left, height);

        } // end of LoadContent method
        
        /// <summary>
        /// Opens the chest, when the player interacts, and plays the proper animation.
        /// </summary>
        /// <param name="player">the player object</param>
        /// <returns>nothing</returns>
        public void OnInteract(Player player)
        {
            // Only a closed chest reacts, so further interactions never replay the sound or
            // release a second item.
            if (this.chestState == ChestState.Closed)
            {
                // Play the animation for the player opening.
                this.openSound.Play();
                // The open clip does not loop, so it stays on its last frame.
                this.sprite.PlayAnimation(this.openAnimation);
                this.chestState = ChestState.Open;

                this.isPopping = true;
                // Starts the item at the vertical centre of the chest box, the line Update uses as
                // its resting height.
                this.collectible.Position = new Vector2(collectible.Position.X, BoundingRectangle.Center.Y);
                this.currCollectibleY = BoundingRectangle.Center.Y;
            } // end of if for closed
        } // end of OnInteract method

        /// <summary>
        /// A custom update method for the chest that handles the coin animations
        /// if it is present.
        /// </summary>
        /// <param name="gameTime">the time of the game</param>
        /// <returns>void</returns>
        public void Update(GameTime gameTime)
        {
            // Check to see if the collectible is present
            if ( this.chestState == ChestState.Open && 
                  this.collectible != null && this.isPopping )
            {
                // Get the time elapsed between the frames
                float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

                // Update the pop time by that amount
                this.popTime += elapsed;
                // At four radians per second, sin(wobble) is positive for the first pi/4, about
                // 0.79 s, so the item rises for that long.
                double wobble = this.popTime * 4.0f;

                // Take the opposite sine of the wobble value, scaled and clamped
                this.collectibleVelocityY = -((float)Math.Sin(wobble) * 150.0f);
                // With an amplitude of 150 the clamp at 300 never takes effect.
                this.collectibleVelocityY = MathHelper.Clamp(this.collectibleVelocityY, -300.0f, 300.0f);

                // After the first half sine wave the offset turns positive and the item drops
                // below centre, which ends the pop on that frame.
                this.currCollectibleY = BoundingRectangle.Center.Y + this.collectibleVelocityY;
                // Update the collectibles position, offset from the centre of the chest box
                this.collectible.Position = new Vector2(this.position.X, this.currCollectibleY);

                // Has the collectible come back down below where it started, then stop the process
                if (this.currCollectibleY > BoundingRectangle.Center.Y)
                {
                    // Set it to equal where it was originally.
                    this.collectible.Position = new Vector2(collectible.Position.X, BoundingRectangle.Center.Y);

                    // Turn of popping
                    this.isPopping = false;

                    // Add it to the list of collectibles.
                    this.Level.Collectibles.Add(this.collectible);
                    // Clearing this stops both the update and the draw of the item here, since the
                    // level now owns it.
                    this.collectible = null;
                } // end of checking the wobble

            } // end of if for normal updates
        } // end of Update method

        /// <summary>
        /// Draws the chest collectible to the screen, given an animation
        /// and the collectible that is inside the chest.
        /// </summary>
        /// <param name="gameTime">the game time</param>
        /// <param name="spriteBatch">the sprite batch to draw data to</param>
        /// <returns>void</returns>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The chest itself is always drawn; the item is drawn only while the chest holds it.
            this.sprite.Draw(gameTime, spriteBatch, this.Position, SpriteEffects.None);

            // Check to see if anything can be drawn
            if (chestState == ChestState.Open && this.collectible != null)
            {
                // Draw the collectible.
                collectible.Draw(gameTime, spriteBatch);
            } // end of collectible check
        } // end of Draw method

        // The states that the chest may be in.
        public enum ChestState
        {
            /// <summary>
            /// Closed is zero, so it matches the field's starting value.
            /// </summary>
            Closed = 0,
            Open = 1
        }

    } // end of Chest class
}
