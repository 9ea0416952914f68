/*
 * Drives an enemy that patrols through BaseEnemy's MoveLeftAndRight, turns to face the player
 * after a cooldown, and swings a weapon when the player is close and in sight. Three timers, all
 * counted down in Update in seconds, run this: turnaroundWaitTime limits how often it turns,
 * attackWaitTime spaces attacks, and attackTime is the length of one attack. An attack plays the
 * attack animation first. When its last frame is reached the hit phase starts: the weapon is
 * placed beside the body each frame and the player is hit whenever they overlap. While attackTime
 * is above zero, Update returns early, so the enemy neither turns nor moves. Draw shows the weapon
 * only during the hit phase, then the body through DrawEnemy. A dead enemy only falls and plays
 * its dead animation.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace KillerCrypt
{
    public class ArmedEnemy : BaseEnemy, IEnemy
    {
        #region Private Fields
        private const float MoveSpeed = 96.0f;
        /// <summary>
        /// These limits are in seconds, because Update subtracts the elapsed seconds from the
        /// timers built on them.
        /// </summary>
        protected const float MaxTurnaroundWaitTime = 2.5f;
        protected const float MaxAttackWaitTime = 2.5f;
        protected const float MaxAttackTime = 0.7f;

        // Animations
        private Animation runAnimation;
        private Animation idleAnimation;
        private Animation deadAnimation;
        private Animation attackAnimation;
        private Texture2D weaponTexture;

        /// <summary>
        /// True only during the hit phase, from the attack animation's last frame until attackTime
        /// runs out; Draw and the weapon hit test depend on it.
        /// </summary>
        protected bool isAttacking;
        /// <summary>
        /// Seconds left in the current attack; any value above zero means an attack is under way
        /// and movement is skipped.
        /// </summary>
        protected float attackTime;

        private Vector2 weaponPosition;
        private Vector2 weaponOrigin;

        /// <summary>
        /// Built the same way Draw places the weapon, with weaponPosition at the bottom centre; a
        /// 20x30 weapon at (100, 50) gives the rectangle (90, 20, 20, 30).
        /// </summary>
        private Rectangle WeaponBoundingRectangle
        {
            get
            {
                return new Rectangle((int)(weaponPosition.X - weaponOrigin.X), (int)(weaponPosition.Y - weaponOrigin.Y), weaponTexture.Width, weaponTexture.Height);
            }
        }

        #endregion

        protected float turnaroundWaitTime = MaxTurnaroundWaitTime;
        protected float attackWaitTime = MaxAttackWaitTime;
        /// <summary>
        /// Pulls the weapon 15 pixels back toward the body from the bounding edge it is placed
        /// against.
        /// </summary>
        private int weaponXOffSet = 15;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ArmedEnemy(Level level, int x, int y, Vector2 position, string spriteSet, bool isStompable)
        {
            this.level = level;
            this.tileX = x;
            this.tileY = y;
            this.position = position;
            this.origin = new Vector2(position.X, position.Y);
            this.isStompable = isStompable;

            hitPoints = 8;
            scorePoints = 100;
            Speed = MoveSpeed;
            LoadContent(spriteSet);
        }

        public void LoadContent(string spriteSet)
        {
            // Turns the sprite set name into a folder prefix, so each asset loads from
            // "Sprites/<set>/Run", ".../Dead" and so on.
            spriteSet = "Sprites/" + spriteSet + "/";

            runAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Run"), 0.1f, true);
            deadAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Dead"), 0.05f, false);
            idleAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Idle"), 0.15f, true);
            // The attack animation does not loop, so it stays on its last frame; Update watches
            // IsLastFrame to start the hit phase.
            attackAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Attack"), MaxFlashTime, false);
            weaponTexture = Level.Content.Load<Texture2D>(spriteSet + "Weapon");
            // Bottom-centre origin from integer halving, so an odd width loses half a pixel.
            weaponOrigin = new Vector2(weaponTexture.Width / 2, weaponTexture.Height);
            hitSound = Level.Content.Load<SoundEffect>("Sounds/EnemyHit");
            dieSound = Level.Content.Load<SoundEffect>("Sounds/SkeletonCrumble");

            // Start with the idle animation.
            sprite.PlayAnimation(idleAnimation);

            // Calculate bounds within texture size.
            int width = (int)(idleAnimation.FrameWidth * 0.36);
            int left = (idleAnimation.FrameWidth - width) / 2;
            int height = (int)(idleAnimation.FrameHeight * 0.7);
            int top = idleAnimation.FrameHeight - height;
            localBounds = new Rectangle(left, top, width, height);
        }
        
        public override void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // falling
            if (isDead)
            {
                // Once dead, only falling and the dead animation run; the timers and attacks stop.
                HandleFalling(elapsed);
                sprite.PlayAnimation(deadAnimation);
                return;
            }

            // Attacking
            attackWaitTime = Math.Max(0, attackWaitTime - elapsed);
            turnaroundWaitTime = Math.Max(0, turnaroundWaitTime - elapsed);

            // An attack in progress keeps the attack animation playing and returns before the
            // turning and movement code.
            if (attackTime > 0)
            {
                attackTime = Math.Max(0, attackTime - elapsed);
                sprite.PlayAnimation(attackAnimation);

                // Once the attack animation reaches its last frame, begin the hit frames.
                if (!isAttacking && sprite.IsLastFrame)
                {
                    isAttacking = true;
                    attackWaitTime = MaxAttackWaitTime;
                }

                // perform the hit frames of our attack.
                if (isAttacking)
                {
                    float weaponX = 0;
                    // When facing left, the weapon hangs off the left edge; otherwise it goes past
                    // the right edge by one weapon width, less weaponXOffSet in both cases.
                    if (direction == FaceDirection.Left)
                    {
                        weaponX = BoundingRectangle.Left - weaponTexture.Width + weaponXOffSet;
                    }
                    else
                    {
                        weaponX = BoundingRectangle.Right + weaponTexture.Width - weaponXOffSet;
                    }
                    // With the bottom-centre weapon origin, the weapon's bottom sits at the body's
                    // vertical centre.
                    weaponPosition = new Vector2(weaponX, BoundingRectangle.Center.Y);

                    // This is checked on every hit-phase frame, so the player can be hit on
                    // several frames of one attack; OnHit gets the enemy's centre X.
                    if (Level.Player.BoundingRectangle.Intersects(WeaponBoundingRectangle))
                    {
                        Level.Player.OnHit(this, BoundingRectangle.Center.X);
                    }
                }
                return;
            }
            // Reached only when attackTime is zero, which ends any hit phase.
            isAttacking = false;

            // Turn to face the player once the turnaround wait has passed.
            if (((direction == FaceDirection.Left) && Level.Player.Position.X > Position.X)
                || ((direction == FaceDirection.Right) && Level.Player.Position.X < Position.X))
            {
                if (turnaroundWaitTime <= 0)
                {
                    // Flips the facing by negating the enum's integer value.
                    direction = (FaceDirection)(-(int)direction);
                    turnaroundWaitTime = MaxTurnaroundWaitTime;
                }
            }

            bool shouldAttack = false;

            // Attack condition.
            if (attackWaitTime <= 0 && IsPlayerInSight() && (Math.Abs(Level.Player.BoundingRectangle.X - BoundingRectangle.X) <= weaponTexture.Width * 1.75))
            {
                shouldAttack = true;
            }

            // When the player is within close proximity, start the attack.
            if (shouldAttack)
            {
                // Starts a new attack. Reset restarts the animation, so IsLastFrame only comes
                // true after the whole wind-up has played.
                attackTime = MaxAttackTime;
                isAttacking = false;
                sprite.PlayAnimation(attackAnimation);
                sprite.Reset();
                return;
            }

            // Move according to our base behavior.
            FaceDirection moveDirection = direction;
            MoveLeftAndRight(gameTime, elapsed);

            // If we paused, play idle animation, otherwise play Run running animation.
            if (waitTime > 0 || delayTime > 0)
            {
                sprite.PlayAnimation(idleAnimation);
                return;
            }
            sprite.PlayAnimation(runAnimation);
            if (direction != moveDirection)
            {
                // A turn from patrol restarts the cooldown, so the enemy does not turn straight
                // back toward the player.
                turnaroundWaitTime = MaxTurnaroundWaitTime;
            }
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (isAttacking && !isDead)
            {
                // The weapon texture is flipped when facing right; the body is drawn afterward, so
                // it covers any overlap.
                SpriteEffects weaponFlip = direction == FaceDirection.Right ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
                spriteBatch.Draw(weaponTexture, weaponPosition, null, Color.White, 0.0f, weaponOrigin, 1.0f, weaponFlip, 0.0f);
            }
            DrawEnemy(gameTime, spriteBatch);
        }
    }
}
