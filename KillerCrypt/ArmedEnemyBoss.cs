/*
 * Runs a melee boss as a state machine on top of BaseEnemy's patrol. Each update it either taunts,
 * patrols and turns toward the player, winds up a swing when the player is close and in sight, or
 * finishes a swing. Several timers gate each other: attackWaitTime is the cooldown between swings,
 * turnaroundWaitTime limits how often it turns, attackTime spans one swing and laughTime spans a
 * taunt. WeaponBoundingRectangle moves the weapon rectangles that LoadContent measures from the
 * frame size into world space, and Update tests that box against the player whenever the boss is
 * not laughing. The boss music starts on the first Update and stops in Die.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace KillerCrypt
{
    public class ArmedEnemyBoss : BaseEnemy, IEnemy
    {
        #region Fields

        private const float MoveSpeed = 128f;

        /// <summary>
        /// Seconds that must pass after a turn before the boss may turn toward the player again.
        /// </summary>
        protected const float MaxTurnaroundWaitTime = 2f;
        /// <summary>
        /// Cooldown in seconds between swings. It restarts when the weapon becomes live, not when
        /// the swing begins.
        /// </summary>
        protected const float MaxAttackWaitTime = 1.8f;

        /// <summary>
        /// Length in seconds of one swing, from starting the attack strip until the boss can act
        /// normally again.
        /// </summary>
        protected const float MaxAttackTime = 1f;
        /// <summary>
        /// Seconds a taunt lasts. During it Update skips movement, turning and every weapon check.
        /// </summary>
        protected const float MaxLaughtTime = 1f;
        Animation runAnimation;
        Animation idleAnimation;
        Animation deadAnimation;
        Animation attackAnimation;
        Animation laughAnimation;

        Song bossMusic;
        SoundEffect laughSound;

        private bool isPlayingMusic;
       
        /// <summary>
        /// True only during the striking part of a swing. It is set when the attack strip reaches
        /// its last frame, and it switches WeaponBoundingRectangle to the attack-frame box.
        /// </summary>
        protected bool isAttacking;
        protected float attackTime;

        /// <summary>
        /// Requests a taunt on the next update that is not mid-swing. It is set at construction and
        /// whenever the player is hit.
        /// </summary>
        protected bool beginLaughing;
        protected bool isLaughing;
        protected float laughTime;

        protected float turnaroundWaitTime = MaxTurnaroundWaitTime;
        protected float attackWaitTime = MaxAttackWaitTime;

        /// <summary>
        /// Both rectangles are in frame-local pixels measured from the frame's top-left corner;
        /// WeaponBoundingRectangle offsets them by Position minus the sprite origin.
        /// </summary>
        protected Rectangle idleWeaponBounds;
        protected Rectangle attackFrameWeaponBounds;

        /// <summary>
        /// Largest gap between the boss's front edge and the player at which a swing may begin.
        /// </summary>
        private int strikingDistance;
        #endregion

        #region Properties

        private Rectangle WeaponBoundingRectangle
        {
            get
            {
                int left;
                int top;
                // The attack-frame box applies only from frame index 3 on, so the early wind-up
                // frames still use the idle box.
                if (this.isAttacking && sprite.FrameIndex >= 3)
                {
                    // The striking box hugs the frame edge the boss faces. Facing left it sits at
                    // the frame's left edge; facing right it is shifted by frame width minus box
                    // width, which is 178 for a 200-pixel frame and a 22-pixel box.
                    if (this.direction == FaceDirection.Left)
                    {
                        left = (int)Math.Round(
                           this.Position.X - this.sprite.Origin.X);
                    }
                    else
                    {
                        left = (int)Math.Round(
                           this.Position.X - this.sprite.Origin.X) +
                           (this.attackAnimation.FrameWidth - this.attackFrameWeaponBounds.Width);
                    }
                    top = (int)Math.Round(
                        this.Position.Y - this.sprite.Origin.Y) +
                        this.attackFrameWeaponBounds.Y;

                    return new Rectangle(left, top,
                        attackFrameWeaponBounds.Width, attackFrameWeaponBounds.Height);
                }
                else
                {
                    // Outside a strike the idle box keeps the same offset whichever way the boss
                    // faces.
                    left = (int)Math.Round(
                        this.Position.X - this.sprite.Origin.X) +
                        this.idleWeaponBounds.X;
                    top = (int)Math.Round(
                        this.Position.Y - this.sprite.Origin.Y) +
                        this.idleWeaponBounds.Y;

                    return new Rectangle(left, top,
                        idleWeaponBounds.Width, idleWeaponBounds.Height);
                }
            }
        }

        #endregion

        #region Initialization

        public ArmedEnemyBoss(Level level, int x, int y, Vector2 position, string spriteSet, 
                              int hitPoints, bool isStompable)
        {
            this.level = level;

            tileX = x;
            tileY = y;
            this.position = position;
            origin = new Vector2(position.X, position.Y);
  
            this.isStompable = isStompable;
            this.hitPoints = hitPoints;
            this.scorePoints = 2000;
            this.Speed = MoveSpeed;

            // LoadContent must run first because strikingDistance reads the loaded idle strip and
            // localBounds. With a 200-pixel idle frame the body is 40 wide, so strikingDistance is
            // (200 - 40) / 2 = 80, the space between the body edge and the frame edge.
            this.LoadContent(spriteSet);
            this.strikingDistance = (this.idleAnimation.FrameWidth - 
                    this.localBounds.Width) / 2;

            // Starting true makes the boss taunt on its first living update.
            this.beginLaughing = true;
        }

        public void LoadContent(string spriteSet)
        {
            spriteSet = "Sprites/" + spriteSet + "/";
            runAnimation = new Animation(this.Level.Content.Load<Texture2D>(spriteSet + "Run"), 0.1f, true);
            deadAnimation = new Animation(this.Level.Content.Load<Texture2D>(spriteSet + "Dead"), 0.05f, false);
            idleAnimation = new Animation(this.Level.Content.Load<Texture2D>(spriteSet + "Idle"), 0.15f, true);
            attackAnimation = new Animation(this.Level.Content.Load<Texture2D>(spriteSet + "Attack"), 0.05f, false);
            laughAnimation = new Animation(this.Level.Content.Load<Texture2D>(spriteSet + "Laugh"), 0.08f, true);

            hitSound = this.Level.Content.Load<SoundEffect>("Sounds/EnemyHit");
            laughSound = this.Level.Content.Load<SoundEffect>("Sounds/ScytheBossLaugh");
            dieSound = this.Level.Content.Load<SoundEffect>("Sounds/ScytheBossDeath");

            bossMusic = this.Level.Content.Load<Song>("Music/Mistake the Getaway");

            // Playing the idle strip here gives the sprite an animation before the first Update.
            sprite.PlayAnimation(idleAnimation);

            // Body box: 20% of the frame width, centred, covering the bottom 48% of the frame. A
            // 200-pixel square frame gives width 40, left 80, height 96 and top 104.
            int width = (int)(idleAnimation.FrameWidth * 0.2);
            int left = (idleAnimation.FrameWidth - width) / 2;
            int height = (int)(idleAnimation.FrameHeight * 0.48);
            int top = idleAnimation.FrameHeight - height;
            localBounds = new Rectangle(left, top, width, height);

            // Idle weapon box: 35% of the frame wide and 11% high, starting 27% down, with its
            // left at the body box's left edge. With 200-pixel frames it is (80, 54, 70, 22).
            width = (int)(attackAnimation.FrameWidth * 0.35);
            left = (idleAnimation.FrameWidth - localBounds.Width) / 2;
            height = (int)(attackAnimation.FrameHeight * 0.11);
            top = (int)(attackAnimation.FrameHeight * 0.27);
            idleWeaponBounds = new Rectangle(left, top, width, height);

            // Striking box: a narrow, tall strip at the frame's left, 11% wide and 35% high,
            // starting 54% down. With 200-pixel frames it is (0, 108, 22, 70).
            width = (int)(attackAnimation.FrameWidth * 0.11);
            left = 0;
            height = (int)(attackAnimation.FrameHeight * 0.35);
            top = (int)(attackAnimation.FrameHeight * 0.54);
            attackFrameWeaponBounds = new Rectangle(left, top, width, height);
        }

        #endregion

        #region Update

        public override void Update(GameTime gameTime)
        {

            // The flag makes the music start once, on the first Update, instead of restarting
            // MediaPlayer every frame.
            if (!this.isPlayingMusic)
            {
                MediaPlayer.Play(bossMusic);
                this.isPlayingMusic = true;
            }

            if (isDead)
            {
                sprite.PlayAnimation(deadAnimation);
            }
            else
            {
                float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

                // The swing cooldown counts down in every living state, including while laughing,
                // and is clamped at zero.
                this.attackWaitTime = Math.Max(0f, this.attackWaitTime - elapsed);

                
                // While laughing nothing else happens until laughTime passes MaxLaughtTime. The
                // timer then resets for the next taunt.
                if (this.isLaughing)
                {
                    this.laughTime += elapsed;
                    if (this.laughTime > MaxLaughtTime)
                    {
                        this.isLaughing = false;
                        this.laughTime = 0f;
                    }
                }
                else
                {
                    this.turnaroundWaitTime = Math.Max(0f, this.turnaroundWaitTime - elapsed);

                    // attackTime above zero means a swing is under way; it was set to
                    // MaxAttackTime when the swing started.
                    if (this.attackTime > 0f)
                    {
                        this.attackTime = Math.Max(0f, this.attackTime - elapsed);

                        // The attack strip does not loop, so its last frame marks the strike. The
                        // weapon goes live there, and the cooldown restarts from that moment.
                        if (!this.isAttacking && this.sprite.IsLastFrame)
                        {
                            this.isAttacking = true;
                            this.attackWaitTime = MaxAttackWaitTime;
                        }
                        //If in attack mode, check to see if the player gets hit
                        if (isAttacking)
                        {
                            // A hit during the swing queues a taunt, which plays once the swing
                            // has ended.
                            if (this.Level.Player.BoundingRectangle.Intersects(
                                this.WeaponBoundingRectangle))
                            {
                                CollisionType buzz = this.Level.Player.OnHit(this, this.BoundingRectangle.Center.X);
                                if (buzz == CollisionType.Hit)
                                {
                                    this.beginLaughing = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Between swings the idle weapon box still hurts the player on contact.
                        if (this.Level.Player.BoundingRectangle.Intersects(
                            this.WeaponBoundingRectangle))
                        {
                            CollisionType buzz = this.Level.Player.OnHit(this, this.BoundingRectangle.Center.X);
                            if (buzz == CollisionType.Hit)
                            {
                                this.beginLaughing = true;
                            }
                        }

                        // A queued taunt takes priority over turning and attacking on this update.
                        if (this.beginLaughing)
                        {
                            this.beginLaughing = false;
                            this.isLaughing = true;
                            sprite.PlayAnimation(this.laughAnimation);
                            laughSound.Play();
                        }
                        else
                        {

                            // Clearing the flag here returns the weapon to the idle box once a
                            // swing is over.
                            this.isAttacking = false;

                            // Turn toward the player only when the player is behind the boss and
                            // the turnaround cooldown has run out.
                            if ((this.direction == FaceDirection.Left &&
                                 this.Level.Player.Position.X > this.Position.X) ||
                                (this.direction == FaceDirection.Right &&
                                 this.Level.Player.Position.X < this.Position.X))
                            {
                                if (this.turnaroundWaitTime <= 0f)
                                {
                                    // Negating the underlying value swaps Left and Right, which
                                    // relies on the two enum values being opposites. The
                                    // turnaround cooldown restarts with the turn.
                                    this.direction = (FaceDirection)(-(int)this.direction);
                                    this.turnaroundWaitTime = MaxTurnaroundWaitTime;
                                }
                            }


                            // This local is separate from the isAttacking field; it only decides
                            // whether a swing starts on this update.
                            bool isAttacking = false;
                            int distance;
                            // Distance runs from the boss's front edge to the player's nearer
                            // edge, as an absolute value. Facing left, with the boss's left edge
                            // at 300 and the player's right edge at 260, it is 40, within a
                            // strikingDistance of 80.
                            if (this.direction == FaceDirection.Left)
                            {
                                distance = Math.Abs(this.Level.Player.BoundingRectangle.Right -
                                    this.BoundingRectangle.Left);
                            }
                            else
                            {
                                distance = Math.Abs(this.Level.Player.BoundingRectangle.Left -
                                    this.BoundingRectangle.Right);
                            }
                            // A swing needs all three conditions: the cooldown is finished, the
                            // player is in sight, and the player is within reach.
                            if (this.attackWaitTime <= 0f && IsPlayerInSight() &&
                                distance <= strikingDistance)
                            {
                                isAttacking = true;
                            }

                            if (isAttacking)
                            {
                                // The weapon is not live yet when a swing starts. Reset restarts
                                // the non-looping attack strip from its first frame, so its last
                                // frame is reached again.
                                this.attackTime = MaxAttackTime;
                                this.isAttacking = false;
                                this.sprite.PlayAnimation(this.attackAnimation);
                                this.sprite.Reset();
                            }
                            else
                            {
                                // Remembered so that a turn made by the patrol can restart the
                                // turnaround cooldown below.
                                FaceDirection previousDirection = this.direction;

                                MoveLeftAndRight(gameTime, elapsed);
                                
                                // The idle pose shows while the patrol is pausing (waitTime or
                                // delayTime above zero); otherwise the run strip plays.
                                if (this.waitTime > 0f || this.delayTime > 0f)
                                {
                                    sprite.PlayAnimation(this.idleAnimation);
                                }
                                else
                                {
                                    this.sprite.PlayAnimation(this.runAnimation);
                                    // Without this restart the boss could turn back toward the
                                    // player right after the patrol reversed it.
                                    if (this.direction != previousDirection)
                                    {
                                        this.turnaroundWaitTime = MaxTurnaroundWaitTime;
                                    }                             
                                }
                            }
                        }
                    }
                }
            }
        }

        public override void Die()
        {
            // Stops the boss music after the base death handling.
            base.Die();
            MediaPlayer.Stop();
        }


        #endregion

        
    }
}
