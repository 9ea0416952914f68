/*
 * Drives an enemy that patrols until it sees the player, then runs in its facing direction at a
 * higher speed until a wall or a drop ahead stops it. isChasing is the only mode switch. Update
 * either hands movement to BaseEnemy's MoveLeftAndRight, or runs the chase branch, which moves the
 * position directly and rechecks sight every MaxCheckForPlayerWaitTime seconds. Draw pauses the
 * sprite while the player is dead or the level exit is reached, and mirrors it when the direction
 * value is positive.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace KillerCrypt
{
    public class Chaser : BaseEnemy, IEnemy
    {
        #region Fields

        /// <summary>
        /// Seconds between sight checks while chasing; the chase can only end at one of these
        /// checks.
        /// </summary>
        protected const float MaxCheckForPlayerWaitTime = 2.5f;
        /// <summary>
        /// The chase speed is added to position per second of elapsed time, while MoveSpeed goes to
        /// the base Speed for patrolling.
        /// </summary>
        private const float ChaseSpeed = 256f;
        private const float MoveSpeed = 96f;

        Animation runAnimation;
        Animation walkAnimation;
        Animation deadAnimation;
        Animation idleAnimation;

        private SoundEffect growlSound;

        protected float checkForPlayerWaitTime = 0f;

        private bool isChasing = false;

        #endregion

        #region Constructors

        public Chaser(Level level, int x, int y, Vector2 position, string spriteSet, bool isStompable)
        {
            this.level = level;

            tileX = x;
            tileY = y;
            this.position = position;
            origin = new Vector2(position.X, position.Y);
            this.isStompable = isStompable;
            
            Speed = MoveSpeed;
            hitPoints = 3;
            // LoadContent runs after Speed and hitPoints are set, and it must finish before any
            // Update or Draw because both use the loaded strips.
            LoadContent(spriteSet);
        }

        public void LoadContent(string spriteSet)
        {
            spriteSet = "Sprites/" + spriteSet + "/";
            runAnimation = new Animation(this.Level.Content.Load<Texture2D>(spriteSet + "Run"), 0.07f, true);
            walkAnimation = new Animation(this.Level.Content.Load<Texture2D>(spriteSet + "Walk"), 0.15f, true);           
            deadAnimation = new Animation(this.Level.Content.Load<Texture2D>(spriteSet + "Dead"), 0.1f, false);            
            
            //Assume this will always be a Wolf
            idleAnimation = new Animation(this.Level.Content.Load<Texture2D>(spriteSet + "Idle"), 0.15f, true);

            dieSound = this.Level.Content.Load<SoundEffect>("Sounds/WolfHurt");
            growlSound = this.Level.Content.Load<SoundEffect>("Sounds/WolfGrowlLoud");
            hitSound = this.Level.Content.Load<SoundEffect>("Sounds/EnemyHit");
            
            sprite.PlayAnimation(idleAnimation);

            // Body box: 90% of the frame width, centred, covering the bottom half of the frame. A
            // 100-pixel frame gives (5, 50, 90, 50).
            int width = (int)(idleAnimation.FrameWidth * 0.9);
            int left = (idleAnimation.FrameWidth - width) / 2;
            int height = (int)(idleAnimation.FrameHeight * 0.5);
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
                sprite.PlayAnimation(deadAnimation);
            }
            else
            {
                if (!isChasing)
                {
                    MoveLeftAndRight(gameTime, elapsed);
                    // While patrolling, the idle strip plays whenever the patrol is pausing.
                    if (this.waitTime > 0f)
                    {
                        sprite.PlayAnimation(this.idleAnimation);
                    }
                    else
                    {
                        sprite.PlayAnimation(this.walkAnimation);
                    }

                    //If player is close, then chase
                    if (IsPlayerInSight())
                    {
                        // A chase starts with a full sight-check timer and a growl.
                        isChasing = true;
                        this.checkForPlayerWaitTime = MaxCheckForPlayerWaitTime;
                        growlSound.Play();
                    }
                }
                else
                {
                    //Advance chase, decide when to stop and look around
                    float tileX = Position.X + localBounds.Width / 2 * (int)direction;
                    // tileX is the x of the body's front edge, because half the box width is added
                    // in the facing direction. currentX is that column stepped back once, so
                    // currentX + direction below is the column holding the front edge. Facing +1
                    // at Position.X 100 with a 90-wide box and 40-pixel tiles: 100 + 45 = 145,
                    // floor(145 / 40) = 3, currentX is 2, and column 3 is tested.
                    int currentX = (int)Math.Floor(tileX / Tile.Width) - (int)direction;
                    int currentY = (int)Math.Floor(Position.Y / Tile.Height);
                    // The chaser stops and idles when the front column has an impassable tile one
                    // row above Position's row, or a passable tile in Position's row. Otherwise it
                    // runs forward by ChaseSpeed times elapsed, about 4.3 pixels at 1/60 of a
                    // second.
                    if (this.Level.GetCollision(currentX + (int)direction, currentY - 1) == TileCollision.Impassable ||
                        this.Level.GetCollision(currentX + (int)direction, currentY) == TileCollision.Passable)
                    {
                        sprite.PlayAnimation(idleAnimation);
                    }
                    else
                    {
                        Vector2 dist = new Vector2((int)direction * ChaseSpeed * elapsed, 0);
                        position += dist;
                        sprite.PlayAnimation(runAnimation);
                    }

                    // The timer only reaches zero at a check. If the player is still in sight it
                    // refills; otherwise the chase ends, and the next update patrols again.
                    if (this.checkForPlayerWaitTime > 0f)
                    {
                        this.checkForPlayerWaitTime = Math.Max(0f,
                                this.checkForPlayerWaitTime - elapsed);
                        if (this.checkForPlayerWaitTime <= 0f)
                        {
                            if (IsPlayerInSight())
                            {
                                this.checkForPlayerWaitTime = MaxCheckForPlayerWaitTime;
                            }
                            else
                            {
                                isChasing = false;
                            }
                        }
                    }
                }
            }
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            FlashRed(gameTime);

            // The animation freezes while the player is dead or the level exit has been reached,
            // and resumes otherwise.
            if (!this.Level.Player.IsAlive || this.Level.ReachedExit)
            {
                sprite.IsPaused = true;
            }
            else
            {
                sprite.IsPaused = false;
            }

            // A positive direction value mirrors the sprite, so the unflipped strips are drawn
            // facing the other way.
            SpriteEffects flip = ((int)direction) > 0 ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
            this.sprite.Draw(gameTime, spriteBatch, Position, 
                MathHelper.ToRadians(this.currentRotation), flip, color);
        }

        #endregion
    }
}
