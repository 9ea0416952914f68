/*
 * Shows one texture until it is activated, then switches to a second texture and plays a one-shot
 * pop animation over it. The constructor calls LoadContent before building the bounding rectangle,
 * because that rectangle is sized from the first texture. Activate starts the pop animation and
 * sets both flags. Update then counts popTime down in game seconds and clears isPopping at zero.
 * Draw picks the texture from the activated flag and draws the pop on top only while isPopping
 * holds.
 */
using System;
using System.Linq;
using KillerCrypt.Collectibles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace KillerCrypt
{
    public class ActivatedImage : IActivateable, IUpdateable, IDrawnObject
    {

        #region Private Fields
        private Texture2D firstTexture;
        private Texture2D secondTexture;
        private Vector2 origin;

        // Animations
        private Animation popAnimation;
        private AnimationPlayer sprite;
        #endregion

        #region Public Properties

        public bool ActivatorDriven { get { return activatorDriven; } set { activatorDriven = value; } }

        public Level Level
        {
            get { return level; }
        }
        Level level;

        /// <summary>
        /// Gets the position of this object.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
        }
        Vector2 position;

        /// <summary>
        /// Gets the bounding rectangle of this object.
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get { return boundingRectangle; }
        }
        Rectangle boundingRectangle;

        #endregion

        #region Private Fields

        private bool isPopping;
        private bool activated;
        /// <summary>
        /// Seconds of pop overlay left after activation; Update lowers it only once activated is
        /// set.
        /// </summary>
        private float popTime = 0.6f;
        private bool activatorDriven = true;

        private const float MinPopTime = 0.6f;

        #endregion

        public ActivatedImage(Level level, Vector2 positionParam, string firstTexturePath, string secondTexturePath)
        {
            this.level = level;
            this.position = positionParam;

            LoadContent(firstTexturePath, secondTexturePath);
            // The rounded Position is the rectangle's top-left corner, sized to the first texture,
            // so firstTexture must already be loaded here.
            boundingRectangle = new Rectangle((int)Math.Round(position.X), (int)Math.Round(position.Y), firstTexture.Width, firstTexture.Height);
        }

        public void LoadContent(string firstTexturePath, string secondTexturePath)
        {
            firstTexture = Level.Content.Load<Texture2D>(firstTexturePath);
            secondTexture = Level.Content.Load<Texture2D>(secondTexturePath);

            // The pop animation does not loop, so it stops on its last frame rather than repeating
            // while it is still drawn.
            popAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/LargePop"), 0.15f, false);
            // Bottom-centre origin, so Draw puts the texture's bottom middle at Position; for
            // example a 32x48 texture gives origin (16, 48).
            origin = new Vector2(firstTexture.Width / 2.0f, firstTexture.Height);
        }

        public void Activate(IActivator activator)
        {
            // The pop animation starts before the flags are set; Draw shows it only while
            // isPopping stays true.
            sprite.PlayAnimation(popAnimation);
            this.activated = true;
            this.isPopping = true;
        }

        public void Update(GameTime gameTime)
        {
            if (activated)
            {
                float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
                // Clamped at zero so the countdown never goes negative; at 60 frames per second
                // (about 0.0167 s each) the 0.6 s run ends after about 36 updates.
                popTime = Math.Max(0, popTime - elapsed);
                if (popTime <= 0f)
                {
                    isPopping = false;
                }
            }
            
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Before activation the first texture is shown, and after it the second, with no
            // blending between them.
            Texture2D drawnTexture = activated ? secondTexture : firstTexture;
            spriteBatch.Draw(drawnTexture, Position, null, Color.White, 0.0f, origin, 1.0f, SpriteEffects.None, 0.0f);

            if (isPopping)
            {
                // Drawn after the base texture, so the pop appears over it at the same Position.
                sprite.Draw(gameTime, spriteBatch, Position, SpriteEffects.None);
            }
        }
    }
}
