/*
 * Implements a boss that alternates between two attack phases: flying to a fixed spot near the
 * right edge of the level and releasing a stream of bat projectiles, and charging into the player
 * several times with pauses between charges. Update starts the boss music once, plays the death
 * animation and ends the level when dead, waits out the base class movement delay and then
 * dispatches on currAction. Each phase keeps its own counters, calls SwitchAction when done and
 * resets them for the next round, and Reset returns both phases to the start of a firing round.
 * Movement in both phases adds up distance travelled and compares it with a target distance
 * instead of checking the final position.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace KillerCrypt
{
    public class Vampire : BaseEnemy, IEnemy, IUpdateable, ISteppable, IUpdateableOffScreen
    {
        private enum Action
        {
            /// <summary>
            /// The two actions are -1 and 1 so SwitchAction can swap them by negation.
            /// </summary>
            MoveAndFire = -1,
            ChargeIntoPlayer = 1
        }

        private Animation hoverAnimation;
        private Animation coverAnimation;
        private Animation openFlapAnimation;
        private Animation deadAnimation;

        private Song bossMusic;
        private SoundEffect laugh, rushLaugh;
        private SoundEffect batFlap;

        private bool isPlayingMusic;

        private const float MoveSpeed = 256.0f;
        private float currMoveSpeed = MoveSpeed;

        private float distanceMoved = 0;
        /// <summary>
        /// targetMoveDistance and distanceMoved are shared by both phases; each phase sets them
        /// when it picks a new straight path.
        /// </summary>
        private float targetMoveDistance = 0;
        Vector2 moveDirection = new Vector2();

        private Action currAction = Action.MoveAndFire;

        private const float MaxFirePauseTime = 0.25f; // time vampire opens its trench coat b4 firing
        private float firePauseTime = MaxFirePauseTime;
        private bool isFiring;

        private const float BatSpeed = 360f; // speed on the bats

        /// <summary>
        /// bool stating we're in position to begin firing
        /// </summary>
        private bool isMovingInPosition;

        /// <summary>
        /// the maximum number of bats we'll fire at the player
        /// </summary>
        private const int MaxBatCount = 24;

        /// <summary>
        /// the current count of bats fired at the player
        /// </summary>
        private int batCount;

        /// <summary>
        /// Vertical offset added to the bat target, cycled by FireProjectile.
        /// </summary>
        private int targetYOffSet = 0;
        private Vector2 firingPosition;

        private const float ChargeSpeed = 440.0f;
        private const float MaxChargePauseTime = 1.5f; // time paused before each charge into the player
        private float chargePauseTime = MaxChargePauseTime;

        /// <summary>
        /// total number of times the vampire will charge into
        /// the player
        /// </summary>
        private const int MaxChargeIntoPlayerCount = 5;
        /// <summary>
        /// Counts the charges aimed so far in the current round.
        /// </summary>
        private int chargeIntoPlayerCount;

        private bool isOnScreen = false;
        public bool IsOnScreen
        {
            get { return isOnScreen; }
            set { isOnScreen = value; }
        }

        public Vampire(Level level, int x, int y, Vector2 position, string spriteSet)
        {
            this.level = level;
            tileX = x;
            tileY = y;

            this.position = position;
            origin = new Vector2(position.X, position.Y);
            // Fifty hit points, a 3000-point score and a delayTime of 5 seconds for the base class
            // DelayMovement check in Update.
            hitPoints = 50;
            scorePoints = 3000;
            delayTime = 5.0f;
            Speed = MoveSpeed;

            LoadContent(spriteSet);
            // LoadContent must come first because the frame width comes from hoverAnimation. The
            // firing spot is one frame width from the right edge, halfway down: 40 tiles of 40
            // pixels and a 64-pixel frame give X = 1536, and 15 tiles high gives Y = (15 / 2) × 40
            // = 280 by integer division.
            int playerFiringZone = (this.Level.WidthInTiles * Tile.Width) - hoverAnimation.FrameWidth;
            int playerFiringZoneYPos = (this.Level.HeightInTiles / 2) * Tile.Height;
            firingPosition = new Vector2(playerFiringZone, playerFiringZoneYPos);
        }

        public override void Die()
        {
            // Death stops the media player, ending the boss track.
            base.Die();

            // Stop the music
            MediaPlayer.Stop();
        }

        public void LoadContent(string spriteSet)
        {
            spriteSet = "Sprites/" + spriteSet + "/";
            hoverAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Hover"), 0.1f, true);
            coverAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Cover"), 0.15f, true);
            openFlapAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "OpenFlap"), 0.3f, true);
            // The death animation uses MaxFlashTime from the base class as its frame time and does
            // not loop, which lets Update wait for its last frame.
            deadAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Die"), MaxFlashTime, false);
            sprite.PlayAnimation(hoverAnimation);

            // Loads the bat texture before the first bat is fired.
            Level.Content.Load<Texture2D>("Sprites/Projectiles/Bat");

            hitSound = Level.Content.Load<SoundEffect>("Sounds/EnemyHit");
            laugh = Level.Content.Load<SoundEffect>("Sounds/VampireLaugh1");
            rushLaugh = Level.Content.Load<SoundEffect>("Sounds/VampireLaugh2");
            batFlap = Level.Content.Load<SoundEffect>("Sounds/batflap");
            bossMusic = Level.Content.Load<Song>("Music/Mistake the Getaway");

            #region Calculate Bounds within texture size
            // Bounds are the central half of the frame's width and 80% of its height, resting on
            // the frame bottom.
            int width = (int)(hoverAnimation.FrameWidth * 0.5);
            int left = (hoverAnimation.FrameWidth - width) / 2;
            int height = (int)(hoverAnimation.FrameHeight * 0.8);
            int top = hoverAnimation.FrameHeight - height;

            localBounds = new Rectangle(left, top, width, height);
            #endregion
        }

        public override void Update(GameTime gameTime)
        {
            // starting the boss music if not already started
            if (!isPlayingMusic)
            {
                // The music starts on the first update, even if the boss is already dead or still
                // delayed.
                MediaPlayer.Play(bossMusic);
                isPlayingMusic = true;
            }

            if (isDead)
            {
                sprite.PlayAnimation(deadAnimation);
                // waiting for the animation to finish before advancing to next level
                if (sprite.IsLastFrame)
                {
                    Level.OnExitReached();
                }
                return;
            }

            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Nothing else happens while the base class DelayMovement returns true.
            if (DelayMovement(elapsedTime))
            {
                return;
            }

            switch (currAction)
            {
                // Any value other than the two actions throws.
                default:
                    throw new ArgumentException("Vampire's current action is not a known action.");
                case Action.MoveAndFire:
                    MoveandFire(elapsedTime);
                    break;
                case Action.ChargeIntoPlayer:
                    FlyIntoPlayer(elapsedTime);
                    break;
            }
        }

        /// <summary>
        /// Moves into a postition and fires from behind its jacket
        /// </summary>
        private void MoveandFire(float elapsedTime)
        {
            if (isFiring)
            {
                // Open up the cape and lock in the sprite
                #region Open the cape and fire
                sprite.PlayAnimation(openFlapAnimation);
                // While firing, one bat is released each time the 0.25-second pause runs out;
                // batCount climbs from 0 to 25 over 25 bats, and on the next pause 25 >
                // MaxBatCount switches to charging, so a volley lasts 26 pauses, about 6.5
                // seconds.
                if (firePauseTime > 0.0f)
                {
                    firePauseTime -= elapsedTime;
                    if (firePauseTime <= 0.0f)
                    {
                        if (batCount > MaxBatCount)
                        {
                            // Clearing isMovingInPosition makes the next firing round recompute
                            // its path to the firing spot.
                            SwitchAction();

                            // Reset variables
                            batCount = 0;
                            isFiring = false;
                            firePauseTime = MaxFirePauseTime;
                            isMovingInPosition = false;
                        }
                        else // fire bats at player
                        {
                            FireProjectile();

                            batCount += 1;
                            firePauseTime = MaxFirePauseTime;
                        }
                    }
                }
                #endregion
            }
            else
            {
                // The path is computed once per round: the unit direction and straight-line
                // distance from the bounds centre to the firing spot.
                if (!isMovingInPosition)
                {
                    #region Determine new coordinates and the direction the Vampire will face
                    // The vampire will move to the firing position
                    Point vampireCenter = BoundingRectangle.Center;

                    moveDirection = firingPosition
                        - new Vector2(vampireCenter.X, vampireCenter.Y);

                    // A zero X counts as facing left.
                    if (moveDirection.X > 0)
                    {
                        direction = FaceDirection.Right;
                    }
                    else
                    {
                        direction = FaceDirection.Left;
                    }

                    targetMoveDistance = moveDirection.Length();
                    distanceMoved = 0;
                    if (moveDirection != Vector2.Zero)
                        moveDirection.Normalize();

                    isMovingInPosition = true;
                    #endregion
                }

                sprite.PlayAnimation(coverAnimation);
                // Each frame moves MoveSpeed × elapsed pixels, about 4.3 pixels at 1/60 second per
                // frame, so the vampire can pass the target distance by up to one step.
                Vector2 newOrientation = position + (moveDirection * MoveSpeed *
                    elapsedTime);

                distanceMoved += (newOrientation - position).Length();

                position = newOrientation;

                // once the vampire has reached its firing position begin firing
                if (distanceMoved >= targetMoveDistance)
                {
                    #region Begin Firing
                    // Reaching the spot always turns the vampire to face left before firing; if it
                    // starts on the spot the target distance is 0 and firing begins on the first
                    // frame.
                    direction = FaceDirection.Left;
                    firePauseTime = MaxFirePauseTime;
                    isFiring = true;
                    laugh.Play();
                    #endregion
                }
            }
        }

        /// <summary>
        /// Charges into the player
        /// </summary>
        private void FlyIntoPlayer(float elapsedTime)
        {
            // Each charge begins with a 1.5-second pause in the cover animation; when the pause
            // ends the vampire aims at the player's top centre, counts the charge and laughs.
            if (chargePauseTime > 0.0f)
            {
                #region Setup charge into player attack
                sprite.PlayAnimation(coverAnimation);
                chargePauseTime -= elapsedTime;
                if (chargePauseTime <= 0.0f)
                {
                    #region Determine vampire faces and where he's charging to
                    Point vampireCenter = BoundingRectangle.Center;
                    Point playerCenter = Level.Player.BoundingRectangle.Center;
                    moveDirection = new Vector2(playerCenter.X, Level.Player.BoundingRectangle.Top) -
                        new Vector2(vampireCenter.X, vampireCenter.Y);

                    currMoveSpeed = 64.0f; // starting slow
                    if (moveDirection.X > 0)
                    {
                        direction = FaceDirection.Right;
                    }
                    else
                    {
                        direction = FaceDirection.Left;
                    }

                    // The target distance adds one frame width, so the charge carries on past the
                    // point it aimed at.
                    targetMoveDistance = moveDirection.Length() + hoverAnimation.FrameWidth;
                    distanceMoved = 0;
                    if (moveDirection != Vector2.Zero)
                        moveDirection.Normalize();
                    #endregion

                    chargeIntoPlayerCount += 1;
                    sprite.PlayAnimation(hoverAnimation);

                    rushLaugh.Play();
                }
                #endregion
            }
            else
            {
                // switch to the firing position once the charges are done
                if (chargeIntoPlayerCount > MaxChargeIntoPlayerCount)
                {
                    // The count rises when a charge is aimed, so after five charges the sixth
                    // pause ends with a count of 6, which switches back to firing without
                    // charging.
                    SwitchAction();
                    chargeIntoPlayerCount = 0;
                    chargePauseTime = MaxChargePauseTime;
                }
                else
                {
                    #region Charge Into Player
                    // if the vampire reaches an already calculated position then
                    // go there and wait then start another cycle
                    if (distanceMoved >= targetMoveDistance)
                    {
                        // A finished charge restarts the pause, and the end of that pause aims the
                        // next charge.
                        chargePauseTime = MaxChargePauseTime;
                        return;
                    }

                    #region Calculate New Position
                    // Speed rises by 25 per frame, not per second, from 64 toward 440: the first
                    // frame moves at 89 and the cap is reached on the 16th frame.
                    currMoveSpeed = Math.Min(ChargeSpeed, currMoveSpeed += 25);

                    Vector2 newPosition = position + (moveDirection * currMoveSpeed
                        * elapsedTime);

                    // distanceMoved sums the length of each step along a straight line, so it
                    // equals the distance from where the charge began.
                    distanceMoved += (newPosition - position).Length();

                    position = newPosition;
                    #endregion
                    #endregion
                }
            }
        }

        /// <summary>
        /// Reset the vampire boss
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            // Restores the phase, counters and timers of both attacks so the boss starts again
            // with a firing round that recomputes its path.
            chargeIntoPlayerCount = 0;
            chargePauseTime = MaxChargePauseTime;
            currMoveSpeed = MoveSpeed;
            currAction = Action.MoveAndFire;
            batCount = 0;
            isFiring = false;
            firePauseTime = MaxFirePauseTime;
            isMovingInPosition = false;
        }

        /// <summary>
        /// Switch Actions
        /// </summary>
        private void SwitchAction()
        {
            currAction = (Action)(-(int)currAction);
        }

        /// <summary>
        /// The Y offset cycles through four values: with a 64-pixel-tall player it goes 0 → 64 →
        /// 128 → -64 → 0, so successive bats aim 64, 128, -64 and 0 pixels from the player's
        /// centre.
        /// </summary>
        private void FireProjectile()
        {
            // Changing the target's Y offset every shot so bats aim at
            // varying heights
            if (targetYOffSet <= this.Level.Player.BoundingRectangle.Height)
                targetYOffSet += this.Level.Player.BoundingRectangle.Height;
            else
                targetYOffSet = -this.Level.Player.BoundingRectangle.Height;

            #region Determining Rendering Points
            // Bats leave from the left edge of the bounds, a quarter of its height above the
            // centre, whichever way the vampire faces.
            Point projectileRenderCoordinates = new Point(
                BoundingRectangle.Center.X - BoundingRectangle.Width / 2,
                BoundingRectangle.Center.Y - BoundingRectangle.Height / 4);
            Point target = Level.Player.BoundingRectangle.Center;
            #endregion

            // Bats fly at BatSpeed toward the offset target.
            Level.Projectiles.Add(new Projectile(Level,
                new Vector2(projectileRenderCoordinates.X, projectileRenderCoordinates.Y),
                new Vector2(target.X, target.Y + targetYOffSet),
                    false, 0.0f, "Sprites/Projectiles/Bat", Color.White, ProjectileType.HarmfulToPlayer, BatSpeed));

            batFlap.Play();
        }
    }
}
