using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace KillerCrypt
{
    /// <summary>
    /// A block that breaks when it is hit by a projectile.
    /// </summary>
    public class BreakableBlock : IUpdateablePlatform, ICollideable, IDrawnObject
    {            
        /// <summary>
        /// Stores the appearance of a cracked tile
        /// </summary>
        Texture2D crackedTexture;
        
        /// <summary>
        /// Stores the indexes of the tiles in the game level
        /// referring to this block
        /// </summary>
        int tileX, tileY;
             
        // Gets the texture origin for the brick
        Vector2 origin;

        // number of hits necessary to break this surface
        private int numHitsToBreak = 1;

        // Store the level that this block will be drawn in, and where it is
        // located in world space.
        private Level level;
        /// <summary>
        /// Used as the draw position, and the texture is drawn around its centre.
        /// </summary>
        private Vector2 position;
        /// <summary>
        /// Built from the position less the centre origin, so it covers the drawn texture.
        /// </summary>
        private Rectangle boundingRectangle;

        /// <summary>
        /// Gets the level that owns this breakable block
        /// </summary>
        public Level Level
        {
            get { return level; }
        }

        /// <summary>
        /// Gets the position in the world
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
        }

        /// <summary>
        /// Gets the bounding rectangle of the platform
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get { return boundingRectangle; }
        }

        /// <summary>
        /// x and y index the level's tile grid, which this block sets to passable once it breaks.
        /// </summary>
        public BreakableBlock(Level level, int x, int y, Vector2 positionParam, string spriteSet)
        {
            this.level = level;
            tileX = x;
            tileY = y;
            this.position = positionParam;

            // Must come before the bounds below, which read the texture size.
            LoadContent(spriteSet);

            // set bounds
            boundingRectangle = new Rectangle(
                    (int)System.Math.Round(position.X - origin.X),
                    (int)System.Math.Round(position.Y - origin.Y),
                    crackedTexture.Width,
                    crackedTexture.Height);
        }

        public void LoadContent(string blockFileName)
        {
            // Load textures
            crackedTexture = Level.Content.Load<Texture2D>("Tiles/" + blockFileName);
            // Centre origin, so Position is where the middle of the block is drawn.
            origin = new Vector2(crackedTexture.Width / 2.0f, crackedTexture.Height / 2.0f);
        }
        
        // the player colliding with the block has no effect.
        public void OnCollision(Player collidedBy) 
        { 
        }

        // When we collide with a projectile, look do the 'cracked' stuff
        public void OnCollision(Projectile projectile)
        {
            // Hits after the break keep counting down past zero, so the equality check below is
            // true only once and Draw treats any count at or below zero as broken.
            numHitsToBreak--;
            if (numHitsToBreak == 0) {
                // Once the tile is passable the level no longer treats it as solid; the block also
                // stops drawing.
                level.Tiles[tileX, tileY].Collision = KillerCrypt.TileCollision.Passable;
            }
        }

        /// <summary>
        /// Nothing changes over time; all state changes come from projectile hits.
        /// </summary>
        public void Update(GameTime gameTime) { }
        
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Draws only while hits are still needed to break it.
            if (numHitsToBreak <= 0) { return; }
            spriteBatch.Draw(crackedTexture, Position, null, Color.White, 0.0f, origin, 1.0f, SpriteEffects.None, 0.0f);
        }

    } // end of BreakableBlock class

} // end of KillerCrypt namespace
