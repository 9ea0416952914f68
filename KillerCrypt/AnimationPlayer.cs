using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace KillerCrypt
{
    /// <summary>
    /// A struct for playing an animated texture by specifying the frame width
    /// and retrieving the appropriate rectangle out of that texture.
    /// </summary>
    public struct AnimationPlayer
    {
        // current animation clip
        private Animation animation;

        /// <summary>
        /// Null until PlayAnimation is first called; every Draw overload throws while it is still
        /// null.
        /// </summary>
        public Animation Animation
        {
            get { return this.animation; }
        }

        // current frame index
        private int frameIndex;

        /// <summary>
        /// The setter does not clamp, so a value outside 0 to FrameCount - 1 selects a source
        /// rectangle past the texture strip.
        /// </summary>
        public int FrameIndex
        {
            get { return this.frameIndex; }
            set { frameIndex = value; }
        }

        /// <summary>
        /// Reads Animation, so calling this before any PlayAnimation dereferences a null clip.
        /// </summary>
        public bool IsLastFrame
        {
            get { return frameIndex == this.Animation.FrameCount - 1; }
        }

        // whether animation is paused
        private bool isPaused;

        public bool IsPaused
        {
            get { return this.isPaused; }
            set { this.isPaused = value; }
        }

        // timer controlling speed of animation playback
        private float time;

        // sprite origin determined by frame width and height
        public Vector2 Origin
        {
            // Bottom-centre origin: a 64 by 48 frame gives (32, 48), so the position passed to
            // Draw is where the sprite's feet rest.
            get { 
                return new Vector2(
                    this.Animation.FrameWidth / 2.0f,
                    this.Animation.FrameHeight );
            }
        }

        /// <summary>
        /// Plays an animation clip. When we move onto different animation,
        /// we reset both the time and frame index of the sprite's animation
        /// </summary>
        /// <param name="animation">the animation clip to set</param>
        public void PlayAnimation(Animation animation)
        {
            // Returning early keeps the frame index and timer running, so calling this every
            // update with the same clip does not restart it.
            if (this.Animation == animation)
                return; // no change, so return

            this.animation = animation;
            // Both counters must reset together, or the new clip starts partway through a frame or
            // at an index it may not have.
            this.frameIndex = 0;
            this.time = 0.0f;
        }

        /// <summary>
        /// Resets the current animation clip.
        /// </summary>
        public void Reset() 
        {
            // Keeps the current clip; only playback restarts from the first frame.
            this.frameIndex = 0;
            this.time = 0.0f;
        }

        /// <summary>
        /// Draws the current frame of the animation we're playing at the given position, 
        /// using the sprite's origin
        /// </summary>
        /// <param name="gameTime">the game time of this object</param>
        /// <param name="spriteBatch">the batch to push this draw onto</param>
        /// <param name="position">the position in the world to draw at</param>
        /// <param name="spriteEffects">any piece of extra information in the frame 
        ///     derived which we may need in order to correctly draw this sprite</param>
        /// <returns>nothing</returns>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position,
                    SpriteEffects spriteEffects)
        {
            // Every Draw overload forwards to the seven-argument one below, which also advances
            // the animation, so each draw call moves time on.
            Draw(gameTime, spriteBatch, position, 0.0f, 
                spriteEffects, this.Origin, Color.White);
        }

        /// <summary>
        /// Draws the current frame of the animation we're playing at the given position, 
        /// using the sprite's origin
        /// </summary>
        /// <param name="gameTime">the game time of this object</param>
        /// <param name="spriteBatch">the batch to push this draw onto</param>
        /// <param name="position">the position in the world to draw at</param>
        /// <param name="rotation">the rotation at which to draw</param>
        /// <param name="spriteEffects">any piece of extra information in the frame 
        ///     derived which we may need in order to correctly draw this sprite</param>
        /// <returns>nothing</returns>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position,
                    float rotation, SpriteEffects spriteEffects)
        {
            Draw(gameTime, spriteBatch, position, rotation, 
                spriteEffects, this.Origin, Color.White);
        }

        /// <summary>
        /// Draws the current frame of the animation we're playing at the given position, 
        /// around the given origin
        /// </summary>
        /// <param name="gameTime">the game time of this object</param>
        /// <param name="spriteBatch">the batch to push this draw onto</param>
        /// <param name="position">the position in the world to draw at</param>
        /// <param name="rotation">the rotation at which to draw</param>
        /// <param name="origin">the origin around which to do the rotation</param>
        /// <param name="spriteEffects">any piece of extra information in the frame 
        ///     derived which we may need in order to correctly draw this sprite</param>
        /// <returns>nothing</returns>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position,
                    float rotation, Vector2 origin, SpriteEffects spriteEffects)
        {
            Draw(gameTime, spriteBatch, position, rotation,
                spriteEffects, origin, Color.White);
        }

        /// <summary>
        /// Draws the current frame of the animation we're playing at the given position, 
        /// using the sprite's origin
        /// </summary>
        /// <param name="gameTime">the game time of this object</param>
        /// <param name="spriteBatch">the batch to push this draw onto</param>
        /// <param name="position">the position in the world to draw at</param>
        /// <param name="spriteEffects">any piece of extra information in the frame 
        ///     derived which we may need in order to correctly draw this sprite</param>
        /// <param name="color">The color to tint this animation, as a factor of this colors's strength.</param>
        /// <returns>nothing</returns>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position,
                    SpriteEffects spriteEffects, Color color)
        {
            Draw(gameTime, spriteBatch, position, 0.0f,
                spriteEffects, this.Origin, color);
        }
        
        /// <summary>
        /// Draws the current frame of the animation we're playing at the given position, 
        /// using the sprite's origin
        /// </summary>
        /// <param name="gameTime">the game time of this object</param>
        /// <param name="spriteBatch">the batch to push this draw onto</param>
        /// <param name="position">the position in the world to draw at</param>
        /// <param name="rotation">the rotation at which to draw</param>
        /// <param name="spriteEffects">any piece of extra information in the frame 
        ///     derived which we may need in order to correctly draw this sprite</param>
        /// <param name="color">The color to tint this animation, as a factor of this colors's strength.</param>
        /// <returns>nothing</returns>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position,
                    float rotation, SpriteEffects spriteEffects, Color color)
        {
            Draw(gameTime, spriteBatch, position, rotation,
                spriteEffects, this.Origin, color);
        }

        /// <summary>
        /// Draws the current frame of the animation we're playing at the given position, 
        /// around the given origin
        /// </summary>
        /// <param name="gameTime">the game time of this object</param>
        /// <param name="spriteBatch">the batch to push this draw onto</param>
        /// <param name="position">the position in the world to draw at</param>
        /// <param name="rotation">the rotation at which to draw</param>
        /// <param name="spriteEffects">any piece of extra information in the frame 
        ///     derived which we may need in order to correctly draw this sprite</param>
        /// <param name="origin">the origin around which to do the rotation</param>
        /// <param name="color">The color to tint this animation, as a factor of this colors's strength.</param>
        /// <returns>nothing</returns>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position,
                    float rotation, SpriteEffects spriteEffects, Vector2 origin, Color color)
        {
            // Checked before the time step so a player with no clip fails with a clear message
            // rather than a null reference.
            if (this.Animation == null)
                throw new NotSupportedException("No animation is currently playing.");

            // Time keeps accumulating while paused, so on unpausing the loop below may advance
            // several frames at once.
            time += (float)gameTime.ElapsedGameTime.TotalSeconds;
            // A loop rather than an if, so a long frame catches up: FrameTime 0.1 and 0.35 s
            // elapsed steps three frames and leaves 0.05.
            while (!isPaused && time > this.Animation.FrameTime)
            {
                time -= this.Animation.FrameTime;
                
                // Looping clips wrap to frame 0; the others stop and hold on the last frame.
                if(this.Animation.IsLooping)
                    frameIndex = (frameIndex + 1) % this.Animation.FrameCount;
                else
                    frameIndex = MathHelper.Min(
                        frameIndex + 1, 
                        this.Animation.FrameCount - 1);
            }

            // Frames are laid side by side and taken as squares of the texture height, so frame 3
            // of a 32-pixel-high strip starts at x = 96.
            Rectangle frame = new Rectangle(
                FrameIndex * this.Animation.Texture.Height,
                0,
                this.Animation.Texture.Height,
                this.Animation.Texture.Height );

            // Draw the current frame
            spriteBatch.Draw(this.Animation.Texture, position, frame, color, rotation, 
                origin, 1.0f, spriteEffects, 0.0f);
        }
        
    } // end of AnimationPlayer class
}
