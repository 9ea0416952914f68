/*
 * Runs a basic patrolling enemy. The constructor stores its placement and stats, and LoadContent
 * loads three strips and two sounds and sizes the body box from the idle frame. Update either
 * patrols through BaseEnemy's MoveLeftAndRight or, once dead, keeps falling and shows the death
 * strip. IsOnScreen is a plain flag kept for whichever code sets it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace KillerCrypt
{
    public class Enemy : BaseEnemy, IEnemy, IUpdateableOffScreen
    {
        #region Fields

        private const float MoveSpeed = 84f;

        Animation runAnimation;
        Animation idleAnimation;
        Animation deadAnimation;

        private bool isOnScreen;

        #endregion

        #region Properties

        public bool IsOnScreen
        {
            get { return isOnScreen; }
            set { isOnScreen = value; }
        }

        #endregion        

        #region Constructors/Initialization

        public Enemy(Level level, int x, int y, Vector2 position, string spriteSet, bool isStompable)
        {
            this.level = level;

            tileX = x;
            tileY = y;
            this.position = position;
            origin = new Vector2(position.X, position.Y);
            
            this.isStompable = isStompable;
            hitPoints = 4;
            scorePoints = 20;
            Speed = MoveSpeed;
            // LoadContent comes last, after Speed and the stats are set, and fills the strips
            // Update relies on.
            this.LoadContent(spriteSet);
        }

        public void LoadContent(string spriteSet)
        {
            spriteSet = "Sprites/" + spriteSet + "/";
            runAnimation = new Animation(this.Level.Content.Load<Texture2D>(spriteSet + "Run"), 0.1f, true);           
            deadAnimation = new Animation(this.Level.Content.Load<Texture2D>(spriteSet + "Dead"), 0.05f, false);            
            idleAnimation = new Animation(this.Level.Content.Load<Texture2D>(spriteSet + "Idle"), 0.15f, true);
            dieSound = this.Level.Content.Load<SoundEffect>("Sounds/SkeletonCrumble");
            hitSound = this.Level.Content.Load<SoundEffect>("Sounds/EnemyHit");
            sprite.PlayAnimation(idleAnimation);

            // Body box: 36% of the frame width, centred, covering the bottom 80% of the frame. A
            // 100-pixel frame gives (32, 20, 36, 80).
            int width = (int)(idleAnimation.FrameWidth * 0.36);
            int left = (idleAnimation.FrameWidth - width) / 2;
            int height = (int)(idleAnimation.FrameHeight * 0.8);
            int top = idleAnimation.FrameHeight - height;
            localBounds = new Rectangle(left, top, width, height);
        }

        #endregion

        #region Updating

        public override void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (isDead)
            {
                // Falling still runs after death, before the death strip is chosen.
                this.HandleFalling(elapsed);
                sprite.PlayAnimation(deadAnimation);
            }
            else
            {
                MoveLeftAndRight(gameTime, elapsed);

                // The idle pose shows while the patrol pauses, and the run strip while it moves.
                if (this.waitTime > 0f)
                {
                    sprite.PlayAnimation(this.idleAnimation);
                }
                else
                {
                    sprite.PlayAnimation(this.runAnimation);
                }

            }
        }

        #endregion
    }
}
