using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace KillerCrypt
{
    /// <summary>
    /// One parallax background layer tiled to fill the screen, moving at ScrollRate times the
    /// camera speed.
    /// </summary>
    public class Layer
    {

        /// <summary>
        /// Draw reads this field, and the IncludeVerticalScrolling property reports it.
        /// </summary>
        private bool includeVerticalScrolling;

        public Texture2D Texture { get; private set; }
        public float ScrollRate { get; private set; }
        public bool IncludeVerticalScrolling { get { return includeVerticalScrolling; } }

        public Layer(ContentManager content, string imagePath, float scrollRate)
            : this(content, imagePath, scrollRate, false)
        {
        }

        public Layer(ContentManager content, string imagePath, 
                     float scrollRate, bool includeVerticalScrolling)
        {
            Texture = content.Load<Texture2D>(imagePath);
            this.includeVerticalScrolling = includeVerticalScrolling;
            ScrollRate = scrollRate;
        }

        //Draws the layer with correct scrolling.
        public void Draw(SpriteBatch spriteBatch, float cameraXPosition, float camerYPosition)
        {
            int width = Texture.Width;
            int height;
            if (this.includeVerticalScrolling)
            {
                height = Texture.Height;
                //Assume our level is wider than the background
                // Calculate the horizontal offset based on a modulo operation
                float horizontalOffset = cameraXPosition * ScrollRate;
                // Floor keeps the wrap correct for negative offsets: width 800, offset 1000 gives
                // xModPos 1 and a draw position of -200.
                int xModPos = (int)Math.Floor(horizontalOffset / width);
                horizontalOffset = (horizontalOffset / width - xModPos) * -width;
                // Vertical scrolling wraps the same way as horizontal, so the texture also repeats
                // downward.
                float verticalOffset = camerYPosition * ScrollRate;
                int yModPos = (int)Math.Floor(verticalOffset / height);
                verticalOffset = (verticalOffset / height - yModPos) * -height;
                // Draw four copies, to fill the screen
                spriteBatch.Draw(Texture, new Vector2(horizontalOffset, verticalOffset), Color.White);
                // The copy one width to the right covers the gap left after the first copy is
                // shifted left by up to one width; this fills the screen only if it is no wider
                // than the texture.
                spriteBatch.Draw(Texture, new Vector2(horizontalOffset + width, verticalOffset), Color.White);
                spriteBatch.Draw(Texture, new Vector2(horizontalOffset, verticalOffset + height), Color.White);
                // Four copies cover both axes since each can be shifted by up to a full texture
                // size.
                spriteBatch.Draw(Texture, new Vector2(horizontalOffset + width, verticalOffset + height), Color.White);
            }
            else
            {
                // Calculate the offset based on a modulo operation
                float horizontalOffset = cameraXPosition * ScrollRate;
                int xModPos = (int)Math.Floor(horizontalOffset / width);
                horizontalOffset = (horizontalOffset / width - xModPos) * -width;
                // Draw two copies, to fill the screen
                spriteBatch.Draw(Texture, new Vector2(horizontalOffset, 0), Color.White);
                spriteBatch.Draw(Texture, new Vector2(horizontalOffset + width, 0), Color.White);
            }
        }
    }
}
