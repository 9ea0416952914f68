#region File Description
//-----------------------------------------------------------------------------
// Intro.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using KillerCrypt.Collectibles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
#endregion

namespace KillerCrypt
{
    /// <summary>
    /// The Loading / Intro class. Holds the Sprites and text to be displayed before each level.
    /// </summary>
    public class Intro : IUpdateable, IDisposable
    {
        #region Constants and Fields

        /// <summary>
        /// Seconds the intro stays up before IsFinished turns true.
        /// </summary>
        private const float MinDisplayTime = 5.0f;
        private const string continueButton = "B";
        private const string IntroText = "An evil Vampire has awaken...    ...Find and defeat it!!";
        private const string RelicText = "Find and collect the relics along the way";

        // Provides access to content
        ContentManager content;
        SpriteFont introFont;

        /// <summary>
        /// AnimationPlayer fields are used without being constructed, so PlayAnimation runs on
        /// default instances.
        /// </summary>
        AnimationPlayer playerSprite;
        AnimationPlayer vampireSprite;

        Animation playerAnimation;
        Animation vampireAnimation;

        private float displayTime = 0.0f;
        private bool isFinished = false;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the manager that holds the content.
        /// </summary>
        public ContentManager Content
        {
            get { return content; }
            set { content = value; }
        }

        /// <summary>
        /// When intro is finsihed, LoadingScreen can continue to next screen to be displayed
        /// </summary>
        public bool IsFinished {
            get { return isFinished; }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Constructs a new instance of Intro and loads the content
        /// </summary>
        public Intro(IServiceProvider serviceProvider)
        {
            // Create a new content manager to load content used just by this level.
            Content = new ContentManager(serviceProvider, "Content");

            // Player run plays at 0.08 s per frame and the vampire at 0.15 s, both looping.
            playerAnimation = new Animation(Content.Load<Texture2D>("Sprites/Player/Run"), 0.08f, true);
            vampireAnimation = new Animation(Content.Load<Texture2D>("Sprites/Enemies/Vampire/Cover"), 0.15f, true);
            
            // Playing the animations here means the first Draw already has a current animation.
            playerSprite.PlayAnimation(playerAnimation);
            vampireSprite.PlayAnimation(vampireAnimation);

            introFont = Content.Load<SpriteFont>("Fonts/Hud");
        }

        /// <summary>
        /// Resets the Animation Players back to the first Animation
        /// </summary>
        public void Reset()
        {
            // Restarts both animations; displayTime and isFinished are left as they are, so a
            // finished intro stays finished.
            playerSprite.PlayAnimation(playerAnimation);
            vampireSprite.PlayAnimation(vampireAnimation);
        }
        #endregion

        #region Unload the content
        /// <summary>
        /// Unloads the content.
        /// </summary>
        public void Dispose()
        {
            // Unloads everything this content manager loaded, including the font, so Draw must not
            // be called after Dispose.
            Content.Unload();
        }
        #endregion

        #region Update and Draw
        /// <summary>
        /// Update the Intro timer
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // If intro is already finished, we won't do anything in Update
            if (displayTime < MinDisplayTime)
            {
                // Time only accumulates while under MinDisplayTime, so displayTime stops just past
                // 5 s and isFinished is set once.
                float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

                // Count up the time that has passed since the intro started.
                displayTime += elapsed;

                // If we pass the min display time
                if (displayTime >= MinDisplayTime)
                {
                    isFinished = true;
                }
            }
        }

        /// <summary>
        /// Draws the intro sprites and text
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Draw opens and closes its own batch, so the caller must not already be inside Begin.
            spriteBatch.Begin();

            // Center the text
            float y = spriteBatch.GraphicsDevice.Viewport.Height / 4;
            // cWidth is the horizontal centre; each text is shifted left by half its measured
            // width, e.g. 1280 wide and 600 px text gives x = 340.
            int cWidth = spriteBatch.GraphicsDevice.Viewport.Width / 2;
            Vector2 introSize = introFont.MeasureString(IntroText);
            float x = (float)cWidth - (int)(introSize.X / 2f);
            Vector2 position = new Vector2(x, y);

            // Draw Intro Text
            spriteBatch.DrawString(introFont, IntroText, position, Color.Yellow);

            // Sprites sit half way down the screen, a quarter width either side of centre: at 1280
            // wide, x = 320 and x = 960.
            y += (spriteBatch.GraphicsDevice.Viewport.Height / 4);
            x = (float)cWidth - (spriteBatch.GraphicsDevice.Viewport.Width / 4);
            position = new Vector2(x, y);

            // Draw player sprite
            playerSprite.Draw(gameTime, spriteBatch, position, SpriteEffects.FlipHorizontally);

            // Draw Vampire Sprite
            x = (float)cWidth + (spriteBatch.GraphicsDevice.Viewport.Width / 4);
            position = new Vector2(x, y);

            vampireSprite.Draw(gameTime, spriteBatch, position, SpriteEffects.None);

            // The relic line goes below the sprites by the intro line height plus twice its own
            // line height.
            Vector2 relicSize = introFont.MeasureString(RelicText);

            // Draw Relic Text
            y += (introSize.Y + (relicSize.Y * 2));
            x = (float)cWidth - (int)(relicSize.X / 2f);
            position = new Vector2(x, y);
            spriteBatch.DrawString(introFont, RelicText, position, Color.LightGray);

            spriteBatch.End();
        }
        #endregion
    }
}
