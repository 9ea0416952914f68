/*
 * Drives the simplest enemy. While alive it only patrols through BaseEnemy's MoveLeftAndRight;
 * once dead it falls and plays its dead animation. LoadContent loads walk, dead and idle
 * animations from the sprite set folder, together with the death and hit sounds, and sizes a
 * collision box from the idle frame. IsOnScreen implements IUpdateableOffScreen and is a flag that
 * other code sets and reads; Update never uses it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace KillerCrypt
{
    public class SmallEnemy : BaseEnemy, IEnemy, IUpdateableOffScreen
    {

        #region Public Properties
        /// <summary>
        /// Gets or sets whether or not this enemy is visible onscreen.
        /// </summary>
        public bool IsOnScreen { get { return isOnScreen; } set { isOnScreen = value; } }
        #endregion

        #region Private Fields

        // Animations
        private Animation runAnimation;
        private Animation deadAnimation;
        private Animation idleAnimation;

        /// <summary>
        /// Backs IsOnScreen; this class only stores it.
        /// </summary>
        private bool isOnScreen;
        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public SmallEnemy(Level level, int x, int y, Vector2 position, string spriteSet, bool isStompable)
        {
            this.level = level;
            this.tileX = x;
            this.tileY = y;
            this.position = position;
            // The origin starts as a copy of the spawn position.
            this.origin = new Vector2(position.X, position.Y);
            this.isStompable = isStompable;
            this.LoadContent(spriteSet);
        }

        public void LoadContent(string spriteSet)
        {
            // Turns the sprite set name into a folder prefix, for example "Sprites/<set>/Walk".
            spriteSet = "Sprites/" + spriteSet + "/";

            // The walk and idle frame times reuse MaxFlashTime from the base class.
            runAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Walk"), MaxFlashTime, true);
            deadAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Dead"), 0.05f, false);
            idleAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Idle"), MaxFlashTime, true);

            dieSound = Level.Content.Load<SoundEffect>("Sounds/EnemyDie");
            hitSound = Level.Content.Load<SoundEffect>("Sounds/EnemyHit");

            // Start with the idle animation.
            sprite.PlayAnimation(idleAnimation);

            // Calculate bounds within texture size.
            int width = (int)(idleAnimation.FrameWidth * 0.85);
            int left = (idleAnimation.FrameWidth - width) / 2;
            int height = (int)(idleAnimation.FrameHeight * 0.55);
            int top = idleAnimation.FrameHeight - height;
            localBounds = new Rectangle(left, top, width, height);
        }
        
        public override void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // falling
            if (isDead)
            {
                // Once dead, only falling and the dead animation run; patrolling stops.
                HandleFalling(elapsed);
                sprite.PlayAnimation(deadAnimation);
                return;
            }

            // All living behaviour, including any pauses, comes from the base patrol routine.
            MoveLeftAndRight(gameTime, elapsed);
        }
        
    }
}
