/*
 * An enemy that cannot be stomped: it oscillates along one axis about its starting point on a sine
 * wave, spins at rotationSpeed, and hurts the player on contact while alive. The constructor loads
 * its outer animation and center texture first, then uses the frame size to raise the start point
 * by half a frame and to set a centered rotation origin. Draw rotates the outer animation around
 * that origin and overlays the unrotated center sprite on the same point.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace KillerCrypt
{
    public class Spinner : BaseEnemy, 
        IEnemy, 
        IUpdateable, 
        ISteppable,
        IUpdateableOffScreen
    {
        /// <summary>
        /// Swing amplitude in frames: 0.5 means half the frame size to either side, before
        /// bounceMultiplier scales it.
        /// </summary>
        private const float BounceHeight = 0.5f;
        /// <summary>
        /// Radians per second of the sine phase, so one full swing takes 2π/3, about 2.09 seconds.
        /// </summary>
        private const float BounceRate = 3.0f;
        /// <summary>
        /// Phase offset in radians added to the sine argument.
        /// </summary>
        private const float BounceSync = -0.75f;

        private float bounce;
        private double totalElapsedSeconds;

        private int bounceMultiplier = 1;
        private Vector2 basePosition;
        private Animation outerAnimation;
        private Texture2D centerSprite;
        /// <summary>
        /// Seeded with the same constant on every construction, so every Spinner gets the same
        /// Speed value.
        /// </summary>
        private float random = new Random(100).Next();

        private bool isOnScreen;

        public bool IsOnScreen
        {
            get { return isOnScreen; }
            set { isOnScreen = value; }
        }

        private MovementDirectionType movementDirectionType =
            MovementDirectionType.Vertical;

        public MovementDirectionType MovementDirectionType
        {
            get { return movementDirectionType; }
            set { movementDirectionType = value; }
        }

        public override Rectangle BoundingRectangle
        {
            get
            {
                // position minus origin is the frame's top-left corner; adding localBounds' offset
                // gives the smaller hit box.
                int left = (int)Math.Round(
                    position.X - origin.X) + localBounds.X;

                int top = (int)Math.Round(
                    position.Y - origin.Y) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        public Vector2 UpperLeftPosition
        {
            get
            {
                // Centers the center texture on Position, matching the outer frame's centered
                // origin.
                return new Vector2(
                        this.Position.X - (centerSprite.Width / 2f),
                        this.Position.Y - (centerSprite.Height / 2f));
            }
        }

        public Spinner(Level level, int x, int y, Vector2 position,
                       string spriteSet,
                       MovementDirectionType movementDirectionType,
                       int bounceMultiplier,
                       float? rotationSpeed)
        {
            this.level = level;
            tileX = x;
            tileY = y;

            // Without a value, rotationSpeed keeps whatever the base class gave it.
            if (rotationSpeed.HasValue)
            {
                this.rotationSpeed = rotationSpeed.Value;
            }

            this.movementDirectionType = movementDirectionType;
            this.bounceMultiplier = bounceMultiplier;

            isStompable = false;
            isImpervious = true;

            this.Speed = random;

            LoadContent(spriteSet);

            // The given position is treated as the sprite's bottom; lifting by half a frame height
            // puts Position at the frame center, which the origin below matches. A 64 px frame at
            // Y 400 ends up at 368.
            position.Y = position.Y - (outerAnimation.FrameHeight / 2f);

            // basePosition stays fixed; Update adds the sine offset to it each frame.
            basePosition = new Vector2(position.X, position.Y);

            this.position = new Vector2(position.X, position.Y);

            origin = new Vector2((float)outerAnimation.FrameWidth / 2,
                                      (float)outerAnimation.FrameHeight / 2);
        }

        public void LoadContent(string spriteSet)
        {
            spriteSet = "Sprites/" + spriteSet + "/";

            outerAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Outer"), 1.0f, false);
            
            centerSprite = Level.Content.Load<Texture2D>(spriteSet + "Center");

            // The hit box is 85% of the frame and centered: a 64 px frame gives a 54 px width with
            // a 5 px inset on each side.
            int width = (int)(outerAnimation.FrameWidth * 0.85f);
            int left = (outerAnimation.FrameWidth - width) / 2;

            int height = (int)(outerAnimation.FrameHeight * 0.85f);
            int top = ((outerAnimation.FrameHeight - height) / 2);

            localBounds = new Rectangle(left, top, width, height);

            sprite.PlayAnimation(outerAnimation);
        }

        public override void SteppedOnBy(Player player)
        {
            // Can't step on it, need to run by it and not get hit
            if (!isDead)
            {
                player.OnHit(this, this.BoundingRectangle.Center.X);
            }
        }

        public override void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Spinners don't really care where they are positioned, so 
            // don't need to go the route of others to scale the bounce
            // time - just do it straight out
            totalElapsedSeconds += elapsed;

            if (movementDirectionType == MovementDirectionType.Horizontal)
            {
                // Theta depends only on total time since creation, so the swing is the same at any
                // frame rate. With FrameHeight 64 and multiplier 2 the offset spans ±64 px; the
                // integer value of Direction also scales it, and a negative value reverses the
                // swing.
                double theta = totalElapsedSeconds * BounceRate + BounceSync;
                bounce = (float)Math.Sin(theta) *
                    (int)Direction * BounceHeight * bounceMultiplier * outerAnimation.FrameWidth;

                Position = basePosition + new Vector2(bounce, 0);
            }
            else
            {
                double theta = totalElapsedSeconds * BounceRate + BounceSync;
                bounce = (float)Math.Sin(theta) *
                    (int) Direction * BounceHeight * bounceMultiplier * outerAnimation.FrameHeight;

                Position = basePosition + new Vector2(0, bounce);
            }

            // Draw converts currentRotation with ToRadians, so rotationSpeed is in degrees per
            // second.
            currentRotation += rotationSpeed * elapsed;
        }

        override public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            FlashRed(gameTime);

            // Stop running the idle animation when the level is finished
            if (!this.Level.Player.IsAlive ||
                 this.Level.ReachedExit)
            {
                sprite.IsPaused = true;
            }
            else
            {
                sprite.IsPaused = false;
            }

            sprite.Draw(gameTime, spriteBatch, Position, 
                        MathHelper.ToRadians(currentRotation), 
                        SpriteEffects.None, origin, color);

            // Drawn after the outer ring and without rotation, so the center stays upright on top.
            spriteBatch.Draw(centerSprite, UpperLeftPosition, color);
        }
    }
}
