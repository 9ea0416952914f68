using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace KillerCrypt
{
    /// <summary>
    /// Stores position and bounding box of a single tile
    /// </summary>
    public class StaticTile : IDrawnObject
    {
        #region Declare Global Variables

        Texture2D texture;
        Vector2 origin;

        Level level;

        /// <summary>
        /// Gets the level that this tile belongs to.
        /// </summary>
        public Level Level
        {
            get { return level; }
        }

        private Vector2 position;
        /// <summary>
        /// Gets the current position of this tile.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
        }

        Rectangle boundingRectangle;
        /// <summary>
        /// Get the current bounding rectangle of this tile.  The bounding
        /// rectangle represents a tile's collision.
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get { return boundingRectangle; }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Constructs a new tile.
        /// </summary>
        public StaticTile(Level level, Vector2 positionParam, string textureFile)
        {
            this.level = level;
            this.position = positionParam;

            // Load the texture for this tile.
            LoadContent(textureFile);

             // The origin is at the bottom centre, so the tile's position is the midpoint of its
             // bottom edge, and textures of any height stand on the same baseline.
             origin = new Vector2(texture.Width / 2.0f, texture.Height);

            // Calculate this tile's collision rectangle
            boundingRectangle = new Rectangle(
                (int)Math.Round(position.X - origin.X),
                (int)Math.Round(position.Y - origin.Y),
                texture.Width,
                texture.Height);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Loads the texture that is used for this tile.
        /// </summary>
        public void LoadContent(string textureFile)
        {
            // Loaded through the level's content manager, so the texture's lifetime is the
            // level's.
            texture = Level.Content.Load<Texture2D>(textureFile);
        }

        #endregion

        #region Drawing

        /// <summary>
        /// Called to draw this item.
        /// </summary>
        /// <param name="gameTime">GameTime reference from XNA.</param>
        /// <param name="spriteBatch">SpriteBatch reference from XNA.</param>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(texture, Position, null, Color.White, 0.0f, origin, 1.0f, SpriteEffects.None, 0.0f);
        }
        #endregion
    }
}
