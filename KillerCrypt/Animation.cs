/*
 * Holds one horizontal strip of frames with its per-frame time and looping flag, and works out
 * frame size and frame count from the texture's dimensions. The enemy and projectile classes build
 * one per strip and pass it to sprite.PlayAnimation.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace KillerCrypt
{
    public class Animation
    {

        private Texture2D texture;
        /// <summary>
        /// Seconds each frame stays on screen, for example 0.1 for an enemy's run strip.
        /// </summary>
        private float frameTime;
        private bool isLooping;

        /// <summary>
        /// All frames in the animation arranged horizontally.
        /// </summary>
        public Texture2D Texture
        {
            get { return this.texture; }
        }

        public float FrameTime
        {
            get { return this.frameTime; }
        }

        public bool IsLooping
        {
            get { return this.isLooping; }
        }

        public int FrameCount
        {
            // Integer division: a strip 640 pixels wide and 64 high gives 640 / 64 = 10 frames,
            // and a partial frame at the end is dropped.
            get { return this.Texture.Width / FrameWidth; }
        }

        public int FrameWidth
        {
            // Assume square frames.
            get { return Texture.Height; }
        }

        public int FrameHeight
        {
            get { return Texture.Height; }
        }

        public Animation(Texture2D texture, float frameTime, bool isLooping)
        {
            this.texture = texture;
            this.frameTime = frameTime;
            this.isLooping = isLooping;
        }

        
    }
}
