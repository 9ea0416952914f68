/*
 * Implements a stationary enemy that repeatedly plays a fire animation as a wind-up and then
 * shoots a fireball horizontally in the direction it faces. It has no movement of its own but
 * still falls each frame through the base class HandleFalling. Update runs two timers in sequence:
 * randomFiringWaitTime counts the idle gap and releaseFireWaitTime the wind-up before
 * FireProjectile runs. IsOnScreen is set from outside and only decides whether the fireball sound
 * plays.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace KillerCrypt
{
    public class Sentry : BaseEnemy, IEnemy, IUpdateable, ISteppable, IUpdateableOffScreen
    {
        protected const float FiringMaxWaitTime = 1.0f;
        private const float MaxReleaseFireWaitTime = 0.5f;

        private Animation fireAnimation;
        private Animation deadAnimation;
        private Animation idleAnimation;

        private float randomFiringWaitTime;
        private float releaseFireWaitTime;

        private SoundEffect fireballSound;

        private bool isOnScreen = false;
        public bool IsOnScreen
        {
            get { return isOnScreen; }
            set { isOnScreen = value; }
        }

        /// <summary>
        /// Constructs a new Sentry.
        /// </summary>
        public Sentry(Level level, int x, int y, Vector2 position, string spriteSet)
        {
            this.level = level;
            tileX = x;
            tileY = y;
            hitPoints = 50;

            this.position = position;
            origin = new Vector2(position.X, position.Y);

            // The sentry cannot be stomped and has zero speed, so falling is its only movement.
            isStompable = false;
            isImpervious = true;
            Speed = 0.0f;

            // The first wind-up starts after one second of updates.
            randomFiringWaitTime = 1;

            LoadContent(spriteSet);
        }

        public void LoadContent(string spriteSet)
        {
            spriteSet = "Sprites/" + spriteSet + "/";
            fireAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Fire"), 0.06f, false);
            deadAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Dead"), 0.1f, false);
            idleAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Idle"), 0.15f, true);

            hitSound = Level.Content.Load<SoundEffect>("Sounds/EnemyHit");
            fireballSound = Level.Content.Load<SoundEffect>("Sounds/Fireball");

            Texture2D projectileTexture = Level.Content.Load<Texture2D>("Sprites/Projectiles/Fire");

            sprite.PlayAnimation(idleAnimation);

            #region Calculate Bounds within texture size
            // Bounds are 60% of the frame width, centred, and 80% of its height resting on the
            // frame bottom: a 64×64 frame gives width 38, left 13, height 51 and top 13.
            int width = (int)(idleAnimation.FrameWidth * 0.6f);
            int left = (idleAnimation.FrameWidth - width) / 2;
            int height = (int)(idleAnimation.FrameHeight * 0.8);
            int top = idleAnimation.FrameHeight - height;

            localBounds = new Rectangle(left, top, width, height);
            #endregion
        }

        public override void Update(GameTime gameTime)
        {
            float elapsedTime = ((float)gameTime.ElapsedGameTime.TotalSeconds);

            // A dead sentry only shows its death animation and runs FallAndRotate; it neither
            // fires nor calls HandleFalling.
            if (isDead)
            {
                sprite.PlayAnimation(deadAnimation);
                FallAndRotate(elapsedTime);
                return;
            }

            randomFiringWaitTime -= elapsedTime;

            // the enemy fires in 1 second intervals
            if (randomFiringWaitTime <= 0)
            {
                // On the first frame after the idle gap runs out, the fire animation starts and
                // the wind-up is set to 0.5 seconds, which is then decreased in the same frame.
                if (releaseFireWaitTime <= 0.0f)
                {
                    sprite.PlayAnimation(fireAnimation);
                    releaseFireWaitTime = MaxReleaseFireWaitTime;
                }

                // wait for the sprite to animate a little before firing the projectile
                releaseFireWaitTime -= elapsedTime;
                // After the shot the idle gap restarts at 1 second, so shots come about every 1.5
                // seconds: 1 second idle plus 0.5 seconds of wind-up.
                if (releaseFireWaitTime <= 0.0f)
                {
                    FireProjectile();

                    sprite.PlayAnimation(idleAnimation);
                    randomFiringWaitTime = FiringMaxWaitTime;
                }
            }

            #region Forcefully falling if screen scrolls
            // previousBottom records the bottom edge before this frame's fall.
            previousBottom = BoundingRectangle.Bottom;

            Vector2 previousPosition = new Vector2(position.X, position.Y);

            // Horizontal velocity is cleared so only falling can move the sentry.
            currVelocity.X = 0;

            HandleFalling(elapsedTime);
            // currVelocity becomes the displacement over this frame, not a per-second rate.
            currVelocity = position - previousPosition;
            #endregion
        }

        /// <summary>
        /// Fires the projectile. 
        /// </summary>
        private void FireProjectile()
        {
            #region Setup positioning of projectile
            Point projectileRenderCoordinates = BoundingRectangle.Center;
            // yOffSet is added to X: the fireball starts a quarter of the bounds width from the
            // centre, on the facing side.
            int yOffSet = (BoundingRectangle.Width / 4);
            int distToTarget = 200;

            // Facing left negates both the start offset and the 200-pixel aim distance; centre
            // (100, 50) with width 40 spawns at (110, 50) aiming at (300, 50) facing right, and at
            // (90, 50) aiming at (-100, 50) facing left.
            if (direction == FaceDirection.Left)
            {
                yOffSet = -yOffSet;
                distToTarget = -distToTarget;
            }

            Point projectileTarget = new Point(projectileRenderCoordinates.X + distToTarget,
                projectileRenderCoordinates.Y);
            #endregion

            // The target is level with the start point, so the fireball flies horizontally, at
            // speed 350.
            Level.Projectiles.Add(new Projectile(Level,
                new Vector2(projectileRenderCoordinates.X + yOffSet, projectileRenderCoordinates.Y),
                new Vector2(projectileTarget.X, projectileTarget.Y),
                false, 0.0f, "Sprites/Projectiles/Fire", Color.White, ProjectileType.HarmfulToPlayer, 350f));

            // The fireball is launched even off screen; only the sound depends on IsOnScreen.
            if (isOnScreen)
                fireballSound.Play();
        }
    }
}
