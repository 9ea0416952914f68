/*
 * An enemy that patrols back and forth and throws bone projectiles at the player. Each Update
 * counts down two cooldowns. It then either plays out a throw in progress and fires when the throw
 * animation reaches its last frame, or turns toward a player behind it after the turnaround delay.
 * Otherwise it starts a new throw when the cooldown is over and the player lies in the band ahead
 * of it, or else walks using MoveLeftAndRight. throwTime, thrown and the two wait timers carry
 * this state from one frame to the next.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace KillerCrypt
{
    public class ThrowingEnemy : BaseEnemy
    {
        // Animations
        private Animation runAnimation;
        private Animation idleAnimation;
        private Animation deadAnimation;
        private Animation throwAnimation;

        // Sounds
        private SoundEffect throwSound;

        // Physics state
        private const float MoveSpeed = 128.0f;

        /// <summary>
        /// While throwTime is above zero, Update stays in the throw branch and does nothing else.
        /// </summary>
        protected const float MaxThrowTime = 1.0f;
        protected float throwTime = 0;
        /// <summary>
        /// With this flag, one throw fires at most one projectile, however many Updates see the
        /// last frame.
        /// </summary>
        protected bool thrown = false;

        protected const float MaxTurnaroundWaitTime = 3.0f; // seconds
        protected const float MaxThrowWaitTime = 4.0f; // seconds

        /// <summary>
        /// Because both timers start at their maximum, a new enemy waits three seconds before its
        /// first turn and four before its first throw.
        /// </summary>
        protected float turnaroundWaitTime = ThrowingEnemy.MaxTurnaroundWaitTime;
        protected float throwWaitTime = ThrowingEnemy.MaxThrowWaitTime;

        public ThrowingEnemy(Level level, int x, int y, Vector2 position, string spriteSet)
        {            
            this.level = level;
            this.tileX = x;
            this.tileY = y;
            this.position = position;
            this.origin = new Vector2(position.X, position.Y);
            this.hitPoints = 4;
            this.scorePoints = 40;
            this.Speed = ThrowingEnemy.MoveSpeed;

            LoadContent(spriteSet);
        }

        /// <summary>
        /// Loads content for the enemy.
        /// </summary>
        public void LoadContent(string spriteSet)
        {
            spriteSet = "Sprites/" + spriteSet + "/";
            runAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Run"), 0.1f, true);
            deadAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Dead"), 0.05f, false);
            idleAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Idle"), 0.15f, true);
            throwAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Throw"), 0.3f, false);

            // Loading the bone texture here puts it in the content cache before any projectile
            // uses the same asset name.
            Level.Content.Load<Texture2D>("Sprites/Projectiles/Bone");

            this.throwSound = Level.Content.Load<SoundEffect>("Sounds/AltThrow");
            this.dieSound = Level.Content.Load<SoundEffect>("Sounds/SkeletonCrumble");
            this.hitSound = Level.Content.Load<SoundEffect>("Sounds/EnemyHit");

            sprite.PlayAnimation(idleAnimation);

            // Bounding rectangle
            int width = (int)(idleAnimation.FrameWidth * 0.36);
            int left = (idleAnimation.FrameWidth - width) / 2;
            int height = (int)(idleAnimation.FrameHeight * 0.7);
            int top = idleAnimation.FrameHeight - height;
            localBounds = new Rectangle(left, top, width, height);
        }

        /// <summary>
        /// Updates the skeleton based on its current state
        /// </summary>
        public override void Update(GameTime gameTime)
        {            
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // If the enemy is dead, just play the dead animation and return early.
            if (this.isDead)
            {
                // A dead enemy returns before the timers, so it never turns, throws or moves
                // again.
                sprite.PlayAnimation(deadAnimation);
                return;
            }

            // The cooldowns keep counting down during a throw too.
            this.throwWaitTime = Math.Max(0.0f, this.throwWaitTime - elapsedTime);
            this.turnaroundWaitTime = Math.Max(0.0f, this.turnaroundWaitTime - elapsedTime);
            
            // If the enemy is currently throwing, play the throw animation and
            // return early.
            if (this.throwTime > 0.0f)
            {
                this.throwTime = Math.Max(0.0f, this.throwTime - elapsedTime);
                this.sprite.PlayAnimation(this.throwAnimation);

                // If we've finished the throw animation, then we should fire a projectile
                if (!this.thrown && this.sprite.IsLastFrame)
                {
                    this.FireProjectile();
                    this.thrown = true;
                    // The cooldown restarts when the bone is released, so four seconds pass from
                    // one release to the next throw.
                    this.throwWaitTime = ThrowingEnemy.MaxThrowWaitTime;
                }

                // During a throw the enemy neither turns nor moves.
                return;
            }
            
            bool shouldThrow = false;            
            
            // If the player is behind the enemey, make him turn around after a delay
            if ( (this.direction == FaceDirection.Left && this.Level.Player.Position.X > this.Position.X) ||
                (this.direction == FaceDirection.Right && this.Level.Player.Position.X < this.Position.X)
               )
            {
                if (this.turnaroundWaitTime <= 0.0f)
                {
                    // Flip the left/right direction
                    this.direction = (FaceDirection)(-(int)this.direction);
                    // Resetting the delay stops the enemy from turning again for three seconds.
                    this.turnaroundWaitTime = ThrowingEnemy.MaxTurnaroundWaitTime;
                }
            }


            // IF the player is in the same direction that the thrower is moving, throw
            // Calculates the vector to the player and then uses that to calculate the angle.
            Point center = this.BoundingRectangle.Center;
            Point playerCenter = this.Level.Player.BoundingRectangle.Center;
            Vector2 toPlayer = new Vector2(playerCenter.X, playerCenter.Y) - new Vector2(center.X, center.Y);

            // A zero vector would give NaN when normalised, which happens when the two centres
            // meet.
            if (toPlayer != Vector2.Zero)
            {
                toPlayer.Normalize();
            }
            float angle = Utilities.calculateAngleInDegrees(toPlayer);

            // Don't throw projectiles too often 
            if (this.throwWaitTime <= 0.0f)
            {

                // Facing left, only angles strictly between -135 and -45 count; facing right, only
                // angles strictly between 45 and 135 do, so a value of exactly 45 is not enough.
                if ((this.direction == FaceDirection.Left && angle < -45 && angle > -135) ||
                    (this.direction == FaceDirection.Right && angle > 45 && angle < 135))
                {
                    shouldThrow = true;
                }

            }
            
            if (shouldThrow)
            {
                // Starting a throw clears thrown for the new throw and skips movement this frame;
                // the throw animation begins on the next Update.
                this.throwTime = ThrowingEnemy.MaxThrowTime;
                this.thrown = false;
                return;
            }




            // Otherwise, just update the position
            FaceDirection oldDirection = this.direction;
            // The old direction is kept so a turn made by MoveLeftAndRight can be detected below.
            this.MoveLeftAndRight(gameTime, elapsedTime);

            // Update animation
            if (this.waitTime > 0.0f || this.delayTime > 0.0f)
            {
                // The enemy stands idle while either base-class pause timer is still running.
                this.sprite.PlayAnimation(this.idleAnimation);
            }
            else
            {
                this.sprite.PlayAnimation(this.runAnimation);

                // If the monster changed directions, then he should pause before throwing
                if (this.direction != oldDirection)
                {
                    // After a turn on patrol, the turnaround delay restarts, so the enemy cannot
                    // swing straight back toward a player behind it.
                    this.turnaroundWaitTime = ThrowingEnemy.MaxTurnaroundWaitTime;
                }
            }
        }

        private void FireProjectile()
        {
            Point center = this.BoundingRectangle.Center;
            Point playerCenter = this.Level.Player.BoundingRectangle.Center;

            // The bone starts at the enemy's centre, is aimed at where the player's centre is at
            // this moment, and is added to the level's projectile list as harmful to the player.
            this.Level.Projectiles.Add(new Projectile(Level, new Vector2(center.X, center.Y), new Vector2(playerCenter.X, playerCenter.Y), true, MaxFallSpeed, "Sprites/Projectiles/Bone", Color.White, ProjectileType.HarmfulToPlayer));
        }
        
    }
}
