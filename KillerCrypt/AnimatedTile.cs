using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace KillerCrypt
{
    /// <summary>
    /// A scenery tile that plays one looping clip, optionally flipped vertically.
    /// </summary>
    public class AnimatedTile : IUpdateable, IDrawnObject
    {
        // the animated sprite parameters
        private Animation animation;
        /// <summary>
        /// A struct held in a field, so calls made through this.sprite change this tile's own copy
        /// of the player state.
        /// </summary>
        private AnimationPlayer sprite;

        // the flip side information we can use to invert this upsidedown.
        private SpriteEffects spriteEffect = SpriteEffects.None;
        
        // The level object that this animated tile will belong to
        private Level level;

        // The positioning and sizing in the game world
        private Vector2 position;
        /// <summary>
        /// Computed once in the constructor from the frame size and not recomputed later.
        /// </summary>
        private Rectangle boundingRectangle;
        
        // Gets the level object this animated tile belongs to
        public Level Level
        {
            get { return level; }
        }
        
        // Gets the default position of this animated tile, in the game world.
        public Vector2 Position
        { 
            get { return position; } 
        }

        /// <summary>
        /// Gets bounding box of current frame of animation in world's space
        /// </summary>
        public Rectangle BoundingRectangle 
        {
            get { return boundingRectangle; }
        }

        /// <summary>
        /// Constructs a new animated tile.
        /// </summary>
        public AnimatedTile(Level level, Vector2 positionParam, 
                        string animationFileName, float animationSpeed, 
                        bool flipUpsideDown)
        {
            // Must be set before LoadContent, which loads through Level.Content.
            this.level = level;
            this.position = positionParam;

            // Must run before the bounds are computed, since those read this.animation's frame
            // size.
            LoadContent(animationFileName, animationSpeed);
            this.boundingRectangle = new Rectangle(
                (int)System.Math.Round(this.position.X),
                (int)System.Math.Round(this.position.Y),
                this.animation.FrameWidth,
                this.animation.FrameHeight );

            // Only changes how the sprite is drawn; the bounding rectangle stays the same.
            if ( flipUpsideDown )
                spriteEffect = SpriteEffects.FlipVertically;
        }


        // Loads the animation name's game content and prepares its animation
        public void LoadContent(string animationFileName, float animationSpeed)
        {
            // Load the animation texture
            this.animation = new Animation(
                this.Level.Content.Load<Texture2D>("Sprites/" + animationFileName),                        
                animationSpeed, true);

            // The animation player starts with no clip, so it needs one here before any Draw.
            this.sprite.PlayAnimation(this.animation);
        }
        
        /// <summary>
        /// On a given game loop, keep the tile's animation playing.
        /// </summary>
        /// <param name="gameTime">the given game time of this game loop</param>
        /// <returns>nothing</returns>
        public void Update(GameTime gameTime)
        {
            // Passes the same clip each time, which PlayAnimation ignores, so this does not
            // restart the animation; frames advance in Draw.
            this.sprite.PlayAnimation(this.animation);
        }
        
        /// <summary>
        /// Draws the animated sprite in the game world.
        /// </summary>
        /// <param name="gameTime">the given game time of this game loop</param>
        /// <param name="spriteBatch">the supplied drawing engine for xna</param>
        /// <returns>nothing</returns>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Draw the tile, flipped if requested.
            this.sprite.Draw(gameTime, spriteBatch, 
                this.Position, spriteEffect);
        }

    } // end of AnimatedTile class
}
