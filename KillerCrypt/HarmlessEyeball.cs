/*
 * Shows an eyeball that alternates between closed and open on timers and, while open, turns its
 * eye texture to face the centre of the player's bounding rectangle. The constructor loads the
 * textures, sets the bounds to the whole eye texture and picks a random first sleep length seeded
 * by tileX. It then poses the close-lid animation before the first frame. Update counts down the
 * timer for the current state and swaps the lid animation on each change. Draw renders the rotated
 * eye and then the lid over it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace KillerCrypt
{
    public class HarmlessEyeball : IUpdateable, IDrawnObject
    {
        /// <summary>
        /// Closed is the zero value, so the never-assigned eyeState field starts every eyeball
        /// closed.
        /// </summary>
        enum EyeState { Closed = 0, Open = 1};

        protected const float MaxCloseTime = 3.0f;
        /// <summary>
        /// This starting value is replaced in the constructor by a random 1 to 10 seconds; only
        /// later sleeps use MaxCloseTime.
        /// </summary>
        protected float closeTime = 3.0f;
        protected const float MaxOpenTime = 5.0f;
        /// <summary>
        /// Zero until the eye first opens, when it is reset to MaxOpenTime.
        /// </summary>
        protected float openTime = 0.0f;

        private EyeState eyeState;

        int tileX;
        int tileY;

        Level level;

        protected AnimationPlayer sprite;
        Animation openLidAnimation;
        Animation closeLidAnimation;
        Texture2D eyeTexture;
        Vector2 origin;
        Vector2 eyeballCenterPosition;
        Vector2 eyelidPosition;
        Rectangle localBounds;

        /// <summary>
        /// Held in degrees and converted to radians only in Draw.
        /// </summary>
        float currentRotation;

        public int TileX
        {
            get { return tileX; }
        }

        public int TileY
        {
            get { return tileY; }
        }

        public Level Level
        {
            get { return level; }
        }

        public Vector2 EyeballCenterPosition
        {
            get { return eyeballCenterPosition; }
        }
        public Vector2 EyelidPosition
        {
            get { return eyelidPosition; }
        }

        public Rectangle BoundingRectangle
        {
            get { return localBounds; }
        }

        public float CurrentRotation
        {
            get { return currentRotation; }
        }

        public HarmlessEyeball(Level level, int x, int y, Vector2 centerPosition, Vector2 bottomCenterPosition, String imgFileName)
        {
            this.level = level;
            tileX = x;
            tileY = y;

            this.eyeballCenterPosition = centerPosition;
            this.eyelidPosition = bottomCenterPosition;

            LoadContent(imgFileName);

            // Width and height equal the texture's, so left and top both work out to 0. A 32x32
            // texture gives Rectangle(0, 0, 32, 32).
            int width = eyeTexture.Width;
            int left = (eyeTexture.Width - width) / 2;

            int height = eyeTexture.Height;
            int top = eyeTexture.Height - height;

            localBounds = new Rectangle(left, top, width, height);

            //generate random time to sleep
            closeTime = Utilities.GetRandom(tileX, 1.0f, 10.0f);

            //align for sleeping, since have a random wake-time
            sprite.PlayAnimation(closeLidAnimation);
            // Starts the close animation at frame index 2 instead of frame 0, so it is not
            // replayed from its first frame at level start.
            sprite.FrameIndex = 2;
        }

        public void LoadContent(String spriteSet)
        {
            spriteSet = "Sprites/" + spriteSet + "/";

            eyeTexture = Level.Content.Load<Texture2D>(spriteSet + "GreenEye");
            // The texture centre is the pivot for rotation, so Draw places it exactly on
            // eyeballCenterPosition.
            this.origin = new Vector2(eyeTexture.Width / 2f, eyeTexture.Height / 2f);

            openLidAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "LidOpen"), 0.2f, false);
            closeLidAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "LidClose"), 0.2f, false);
        }

        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (eyeState == EyeState.Closed)
            {
                // Clamped at 0 so the timer never goes negative; the eye opens on the frame it
                // reaches 0.
                closeTime = Math.Max(0, closeTime - elapsed);

                if (closeTime <= 0)
                {
                    eyeState = EyeState.Open;
                    // Stays open 5 seconds, then closes for 3, so after the first random sleep the
                    // cycle is fixed.
                    openTime = MaxOpenTime;
                    sprite.PlayAnimation(openLidAnimation);
                }
            }
            else if (eyeState == EyeState.Open)
            {
                openTime = Math.Max(0, openTime - elapsed);

                if (openTime <= 0)
                {
                    eyeState = EyeState.Closed;
                    closeTime = MaxCloseTime;
                    sprite.PlayAnimation(closeLidAnimation);
                }

                // Checked again because the block above may have just closed the eye;
                // currentRotation then keeps its last value until the next opening.
                if (eyeState == EyeState.Open)
                {
                    //calculate direction

                    Point playerCenter = Level.Player.BoundingRectangle.Center;
                    Vector2 playerPosition = new Vector2(playerCenter.X, playerCenter.Y);

                    Vector2 direction = playerPosition - eyeballCenterPosition;

                    // Skips normalising when the player's centre sits exactly on the eye centre,
                    // since a zero vector has no direction.
                    if (direction != Vector2.Zero)
                    {
                        direction.Normalize();
                    }

                    currentRotation = Utilities.calculateAngleInDegrees(direction);
                }
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The eye is drawn before the lid so the lid animation covers it.
            spriteBatch.Draw(eyeTexture, EyeballCenterPosition, null, Color.White, MathHelper.ToRadians(currentRotation), origin, 1.0f, SpriteEffects.None, 0f);
            sprite.Draw(gameTime, spriteBatch, EyelidPosition, SpriteEffects.None);
        }
    }
}
