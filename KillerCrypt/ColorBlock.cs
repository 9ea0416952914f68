/*
 * A platform block that switches on when a player steps on it and switches off again after ten
 * seconds of game time without being stepped on. It stays on for good once SetAlwaysOn locks it.
 * SteppedOnBy restarts the countdown and Update drains it each frame, and each sound plays only on
 * a real change between off and on. Its world bounds take the on texture's size, centred on
 * Position.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace KillerCrypt
{
    public class ColorBlock : IUpdateablePlatform, IDrawnObject, ISteppable
    {
        public enum ColorBlockState
        {
            On = 1,
            Off = -1,
            LockeOn = 2,
        }
 
        // Textures
        private Texture2D onTexture;
        private Texture2D offTexture;
        private Vector2 origin;

        // Sounds
        private SoundEffect colorChangeSound;
        private SoundEffect powerDownSound;

        // Physics state
        private ColorBlockState state = ColorBlockState.Off;
        public ColorBlockState State
        {
            get { return state; }
        }

        /// <summary>
        /// Seconds left before the block turns off; SteppedOnBy sets it to MaxOnTime and Update
        /// counts it down to zero.
        /// </summary>
        private float onTime;

        private Level level;
        public Level Level
        {
            get { return level; }
        }

        private Vector2 position;
        public Vector2 Position
        {
            get { return position; }
        }

        private Rectangle localBounds;
        /// <summary>
        /// Gets a rectangle which bounds this block in world space.
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get
            {
                // Position is the centre, so subtracting the origin gives the top-left corner; for
                // example, Position (100, 60) with a 40x20 texture gives left 80 and top 50.
                int left = (int)Math.Round(Position.X - origin.X);
                int top = (int)Math.Round(Position.Y - origin.Y);

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        private Color OnColor = Color.GreenYellow;
        private Color OffColor = Color.Red;
        private float MaxOnTime = 10.0f; // 10s

        public ColorBlock(Level level, Vector2 positionParam)
        {
            this.level = level;
            this.position = positionParam;

            LoadContent();

            // This must follow LoadContent, which fills onTexture.
            localBounds = new Rectangle(0, 0, onTexture.Width, onTexture.Height);
        }

        public void LoadContent()
        {
            onTexture = Level.Content.Load<Texture2D>("Tiles/ColorBlockOn");
            offTexture = Level.Content.Load<Texture2D>("Tiles/ColorBlockOff");
            // Draw and BoundingRectangle use this centre origin, so the block is centred on
            // Position.
            origin = new Vector2(onTexture.Width / 2.0f, onTexture.Height / 2.0f);

            colorChangeSound = Level.Content.Load<SoundEffect>("Sounds/SoftDing");
            powerDownSound = Level.Content.Load<SoundEffect>("Sounds/PowerDown");
        }

        public void Update(GameTime gameTime)
        {
            // A locked block skips the timer, so it never powers down.
            if (this.state == ColorBlockState.LockeOn)
            {
                return;
            }

            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // The clamp keeps a long frame from taking the timer below zero.
            onTime = Math.Max(0.0f, this.onTime - elapsedTime);

            if (onTime <= 0.0f)
            {
                // The power-down sound plays only on the On to Off change, so Updates made while
                // the block is already Off are silent.
                if (state == ColorBlockState.On)
                {
                    this.powerDownSound.Play();
                }
                this.state = ColorBlockState.Off;
            }
        }

        public void SteppedOnBy(Player player)
        {
            if (this.state == ColorBlockState.LockeOn)
            {
                return;
            }

            // Every step, even on a block that is already On, restarts the full ten seconds.
            onTime = this.MaxOnTime;

            // The ding plays only when the block was Off, so repeated steps do not replay it.
            if (this.state == ColorBlockState.Off)
            {
                this.state = ColorBlockState.On;
                this.colorChangeSound.Play();
            }
        }

        public void SetAlwaysOn()
        {
            // No sound plays and onTime is left as it is, because Update and SteppedOnBy both
            // return at once for this state.
            state = ColorBlockState.LockeOn;
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // On and LockeOn both use the on texture.
            Texture2D texture = (state == ColorBlockState.Off) ? offTexture : onTexture;
            spriteBatch.Draw(texture, Position, null, Color.White, 0.0f, origin, 1.0f, SpriteEffects.None, 0.0f);
        }
    }
}
