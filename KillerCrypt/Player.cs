/*
 * Drives the player character each frame. Update reads gamepad and keyboard into per-frame input
 * fields, then ApplyPhysics turns them into velocity and position. HandleCollisions then pushes
 * the player out of tiles, moving platforms and enemies, after which an animation is chosen and
 * the input fields are cleared. While a teleport is in progress, Update skips input and physics
 * and only advances DoTeleport until it finishes. Hits flow through OnHit, which lowers hit points
 * and starts kickback and a timed invulnerability blink, or calls OnKilled at zero. Draw depends
 * on state that Update leaves behind, such as wasCrouching and the attack flags, so it must run
 * after Update in each frame.
 */
namespace KillerCrypt
{
    using System;
    using System.Linq;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using KillerCrypt.Collectibles;
    using KillerCrypt.Collectibles.Weapons;

    public class Player : IUpdateable
    {
        #region Constants

        /// <summary>
        /// Seconds a message from DisplayMessage stays visible; UpdateMessageDisplay hides it once
        /// the accumulated time reaches this value, about 120 frames at 60 frames per second.
        /// </summary>
        protected const float MaxMessageDisplayTime = 2.0f;

        /// <summary>
        /// Horizontal acceleration in pixels per second squared at full input. At 60 frames per
        /// second one frame adds 2200 / 60 ≈ 36.7 to velocity.X before drag is applied.
        /// </summary>
        private const float MoveAcceleration = 2200.0f;
        /// <summary>
        /// Hard cap for velocity.X: 1.0 * 960 * 2 = 1920. With full input and 0.87 drag per frame
        /// at 60 frames per second, speed settles where v = 0.87 * (v + 36.7), about 245, so drag
        /// rather than this cap normally limits running; the cap still bounds anything added to
        /// velocity.X.
        /// </summary>
        private const float MaxMoveSpeed = MoveStickScale * 960.0f * 2;

        // Constants for controling horizontal movement
        private const float GroundDragFactor = 0.87f;
        /// <summary>
        /// Drag multiplies velocity.X once per frame rather than per second, so the slowdown per
        /// second depends on the frame rate; the two factors are equal, so air and ground handling
        /// match.
        /// </summary>
        private const float AirDragFactor = 0.87f;

        // Constants for controlling vertical movement
        private const float MaxJumpTime = 0.45f;
        /// <summary>
        /// Negative is upward in screen space. DoJump scales this by 1 - (jumpTime /
        /// MaxJumpTime)^JumpControlPower, so upward speed is strongest just after takeoff and falls
        /// to zero at MaxJumpTime.
        /// </summary>
        private const float JumpLaunchVelocity = -1550.0f;
        /// <summary>
        /// Added to velocity.Y every frame before the result is clamped to ±MaxFallSpeed; at 60
        /// frames per second that is +50 per frame.
        /// </summary>
        private const float GravityAcceleration = 3000.0f;
        /// <summary>
        /// The clamp applies only to the gravity step; DoJump and DoBounce overwrite velocity.Y
        /// afterward, so their launch speeds are not limited to 700.
        /// </summary>
        private const float MaxFallSpeed = 700.0f;
        /// <summary>
        /// Exponent of the jump curve. Halfway through the ascent (jumpTime 0.225) the factor is 1
        /// - 0.5^0.3 ≈ 0.19, giving about -291; one frame in (jumpTime ≈ 0.0167) it is about 0.63,
        /// giving about -973.
        /// </summary>
        private const float JumpControlPower = 0.30f;

        // Default constants for bouncing
        public const float DefaultMaxBounceTime = 0.3f;
        /// <summary>
        /// A bounce uses the same curve as a jump with these values: one frame in, 1 - (0.0167 /
        /// 0.3)^0.1 ≈ 0.25 gives about -753, and halfway (bounceTime 0.15) gives about -201.
        /// </summary>
        public const float DefaultBounceLaunchVelocity = -3000.0f;
        public const float DefaultBounceControlPower = 0.1f;

        // Constants for getting kicked back
        public const float MinKickbackVelocity = 40.0f;
        /// <summary>
        /// OnHit starts kickback at this speed, signed to point away from the hitter; DoKickback
        /// shrinks it every frame and stops it once its magnitude is at or below
        /// MinKickbackVelocity.
        /// </summary>
        public const float MaxKickbackVelocity = 160.0f;
        private const float KickbackDeccelerationFactor = 0.9f;

        /// <summary>
        /// DoActivate ends an activation once activateTime reaches this value; a horizontal
        /// teleport also sets activateTime to it so a held button is not read as a fresh
        /// activation.
        /// </summary>
        private const float MaxActivateTime = 0.4f; // must be same as activateAnimation duration
        private const float MaxTeleportTime = 0.35f; // must be same as teleportAnimation duration

        // Input configuration
        private const float MoveStickScale = 1.0f;
        /// <summary>
        /// Gamepad buttons for attack and jump; the keyboard equivalents (C for attack, Space or W
        /// for jump) are hard-coded in GetInput.
        /// </summary>
        private const Buttons AttackButton = Buttons.X;
        private const Buttons JumpButton = Buttons.A;
        private const int InitialStompStrength = 4;

        //Player's attack time between each swing
        private const float MaxAttackWaitTime = 0.20f;

        // Constants for blinking when player is getting hit
        private const float MaxInvulnerableBlinkTime = 0.08f;
        /// <summary>
        /// Total seconds of invulnerability after a hit. Because the tint toggles every
        /// MaxInvulnerableBlinkTime (0.08), that is 1.5 / 0.08 ≈ 18 toggles before
        /// ResetInvulnerability restores white.
        /// </summary>
        private const float MaxInvulnerableTime = 1.5f;
        #endregion

        #region Player State Variables

        // Player Properties
        private int lives = 5;
        /// <summary>
        /// currHitPoints starts at the maximum and Reset restores it to MaxHitPoints; OnHit lowers
        /// it through the CurrHitPoints setter, which ignores values out of range.
        /// </summary>
        private int currHitPoints = 3;
        private int maxHitPoints = 3;
        /// <summary>
        /// totalScore carries across stages, while ClearStageScore zeroes stageScore;
        /// AddScorePoints adds to both.
        /// </summary>
        private int totalScore;
        private int stageScore;

        /// <summary>
        /// Tint passed to the sprite draw; DoInvulnerabilityBlink toggles it between white and red,
        /// and ResetInvulnerability puts it back to white.
        /// </summary>
        Color color = Color.White;
        /// <summary>
        /// Set true here, in OnKilled and in InitForNewStage; within this class only the
        /// InitPlayerPosition property reads it.
        /// </summary>
        private bool initPlayerPosition = true;
        private int stompStrength = InitialStompStrength;
        /// <summary>
        /// direction follows input in GetInput and velocity in Draw, and it decides which side the
        /// weapons appear on; originalDirection changes only through the Direction setter.
        /// </summary>
        protected FaceDirection direction = FaceDirection.Left;
        protected FaceDirection originalDirection = FaceDirection.Left;

        // Animations
        private Animation idleAnimation;
        private Animation crouchAnimation;
        private Animation activateAnimation;           
        private Animation runAnimation;
        private Animation jumpAnimation;
        private Animation celebrateAnimation;
        private Animation teleportInAnimation;
        private Animation teleportOutAnimation;
        private Animation walkInAnimation;
        private Animation dieAnimation;
        private Animation hitAnimation;
        private Animation swingAnimation;
        private Animation lowSwingAnimation;
        private Animation throwAnimation;
        private Animation lowThrowAnimation;

        private SpriteEffects flip;
        /// <summary>
        /// Shows whichever Animation was last passed to PlayAnimation; several methods may call it
        /// during one Update, and the last call in the frame wins.
        /// </summary>
        private AnimationPlayer sprite;

        /// <summary>
        /// The melee weapon takes priority: DoAttack throws throwWeapon only when weapon is null.
        /// </summary>
        private IWeapon weapon;
        private IWeapon throwWeapon;
        private SoundEffect killedSound;
        private SoundEffect hitSound;
        private SoundEffect jumpSound;
        private SoundEffect throwSound;
        private SoundEffect lifeUpSound;

        private ICollectible carriedItem;
        private ICollectible lootBag;
        private int numOfCoins;
        private int numOfRelics;

        //Level of the Player
        private Level level;

        // Whether the player is Alive
        private bool isAlive;

        // Whether the player is standing on gruond
        private bool isOnGround;

        // Position of the Player relative to the bottom center of the current level.
        private Vector2 position;
        /// <summary>
        /// Bottom edge of the bounds before this frame's move. HandleCollisions lands the player on
        /// a tile, platform or enemy only if this was at or above the object's top, which keeps
        /// side and underside contacts from counting as landings.
        /// </summary>
        private float previousBottom;
        /// <summary>
        /// In pixels per second; ApplyPhysics multiplies it by the elapsed seconds before adding it
        /// to the position.
        /// </summary>
        private Vector2 velocity;

        /// <summary>
        /// Owned by this instance: the constructor creates it with root "Content" and Dispose
        /// disposes it, so every asset that LoadContent loads lives and dies with the player.
        /// </summary>
        private ContentManager content;
        #endregion

        #region DisplayMessage

        /// <summary>
        /// A bool that indicates if a message should be displayed.
        /// </summary>
        protected bool isDisplayingMessage;

        /// <summary>
        /// Keeps track of how long message should be displayed.
        /// </summary>
        protected float messageDisplayTime;

        protected SpriteFont messageFont;
        /// <summary>
        /// Recomputed on every DrawMessage call, so the text follows the player while it is shown.
        /// </summary>
        Vector2 messagePosition;
        #endregion

        /// <summary>
        /// A bool that determines if the player has taken a hit and 
        /// should do the hit animations
        /// </summary>
        private bool isHit;

        /// <summary>
        /// The amount of kickback velocity that will be applyed to the player
        /// once it gets hit
        /// </summary>
        private float kickbackVelocity;

        /// <summary>
        /// The platform or rideable enemy under the player. ApplyPhysics carries the player along
        /// with it when it is an IMovingPlatform, and HandleCollisions clears it at the end of each
        /// pass unless a moving platform or rideable enemy was landed on during that pass.
        /// </summary>
        private IUpdateablePlatform currUpdateablePlatform;

        // Essentially the user input
        private float movement;
        /// <summary>
        /// Per-frame input flags: GetInput sets them, and at its end Update resets movement,
        /// isJumping, isActivating and isCrouching to their defaults.
        /// </summary>
        private bool isJumping;
        //Bool that lets the player know the user is bouncing
        private bool isBouncing;
        //Bool that is used to simulate a bounce buffer
        private bool wasBouncing;
        /// <summary>
        /// Previous frame's isJumping; DoJump starts a new jump only when this is false, so holding
        /// the button through a landing does not jump again.
        /// </summary>
        private bool wasJumping;
        private float jumpTime;
        /// <summary>
        /// Seconds into the current bounce ascent; zero means no ascent is in progress.
        /// </summary>
        private float bounceTime;

        // Custom bounce variables
        private float maxBounceTime = DefaultMaxBounceTime;
        private float bounceLaunchVelocity = DefaultBounceLaunchVelocity;
        /// <summary>
        /// Set by ForceBounce and kept for later bounces until the next ForceBounce call replaces
        /// them.
        /// </summary>
        private float bounceControlPower = DefaultBounceControlPower;

        private bool isCrouching;
        /// <summary>
        /// Copy of isCrouching taken in Update before the input is cleared, so Draw can still
        /// choose the low swing drawing.
        /// </summary>
        private bool wasCrouching;

        // User input
        private bool isAttacking;
        //The amount of time a player could attack
        private float currAttackWaitTime;
        /// <summary>
        /// True from the last frame of the swing animation until the attack wait runs out. While it
        /// is set, HandleCollisions hits every live enemy that the weapon bounds overlap, and Draw
        /// draws the strike.
        /// </summary>
        private bool isStrikingWeapon;
        /// <summary>
        /// Cleared when an attack starts and set again in GetInput only once the attack button is
        /// released, so each press gives one attack.
        /// </summary>
        private bool allowAttack = true;

        //Indicates whether or not the player is invulnerable
        private bool isInvulnerable;
        //Amount of time the player indefinately stays invulnurable
        private float invulnerableTime;
        //Amount of time the player blinks to indicate an obj (or enemy) hit it
        private float invulnerableBlinkTime;

        //Bool for player activating something
        private bool isActivating;
        //Determine if its the first time activating
        private bool isInitialActivation;
        /// <summary>
        /// Seconds the activate input has been held on the ground. Zero marks the start of a press,
        /// which is how DoActivate detects the initial activation.
        /// </summary>
        private float activateTime;

        //Bool that indicates that the player is in a teleporter
        private bool isTeleporting;
        //Bool that indicates if the player has teleported
        private bool hasTeleported;

        //The current teleport the player is in
        private Teleport currTeleport;

        //The current checkpoint the player is in
        private CheckPoint checkpoint;

        //To simulate a bounding rectangle 
        private Rectangle localBounds;

        /// <summary>
        /// The namespace that the Game uses to handle contant
        /// </summary>
        public ContentManager Content
        {
            get { return content; }
        }

        /// <summary>
        /// The current platform the player is standing on
        /// </summary>
        public IUpdateablePlatform CurrUpdateablePlatform
        {
            get { return currUpdateablePlatform; }
            set { currUpdateablePlatform = value; }
        }

        /// <summary>
        /// Bool indicating whether or not this is initial activation
        /// </summary>
        public bool IsInitialActivation
        {
            get { return isInitialActivation; }
        }

        /// <summary>
        /// Bool that tells whether or not the player is in the middle of a teleportation
        /// </summary>
        public bool IsTeleporting
        {
            get { return isTeleporting; }
        }

        /// <summary>
        /// The current checkpoint the player has reached
        /// </summary>
        public CheckPoint CheckPoint
        {
            get { return checkpoint; }
            set { checkpoint = value; }
        }

        /// <summary>
        /// Gets a rectangle which bounds this player in world space.
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get
            {
                // Position minus the sprite origin gives the frame's top-left corner, then
                // localBounds narrows it to the body; values are rounded so collision works on
                // whole pixels.
                int left = (int)Math.Round(Position.X - sprite.Origin.X) +
                    localBounds.X;

                //The maximum value crouching can reach
                if (isCrouching)
                {
                    // Crouching keeps the left edge and width but uses only the lower half of the
                    // current animation frame. For a frame 64 high, top is the frame top + 32 and
                    // height is 32, so the box shrinks from the top.
                    int crouchTop = (int)Math.Round(Position.Y - sprite.Origin.Y) +
                                        sprite.Animation.FrameHeight / 2;

                    return new Rectangle(left, crouchTop, localBounds.Width, sprite.Animation.FrameHeight / 2);
                }
                else
                {
                    // Standing uses the box computed in LoadContent from the idle frame, whatever
                    // animation is currently playing.
                    int top = (int)Math.Round(Position.Y - sprite.Origin.Y) +
                    localBounds.Y;

                    return new Rectangle(left, top, localBounds.Width, localBounds.Height);
                }
            }
        }

        /// <summary>
        /// amount of lives the player has
        /// </summary>
        public int Lives
        {
            set { lives = value; }
            get { return lives; }
        }

        /// <summary>
        /// Gets and sets the amount of hit points an entity has
        /// </summary>
        public int CurrHitPoints
        {
            get { return currHitPoints; }
            set
            {
                // Values below zero or above MaxHitPoints are ignored and the old value stays;
                // with a maximum of 3, setting 4 or -1 changes nothing.
                if (value >= 0 && value <= MaxHitPoints)
                {
                    currHitPoints = value;
                }
            }
        }

        /// <summary>
        /// Gets the maximum amount of hit points the player can have.
        /// </summary>
        public int MaxHitPoints
        {
            get { return maxHitPoints; }
            // Changing the maximum does not adjust currHitPoints; Reset copies the maximum in on
            // the next respawn.
            set { maxHitPoints = value; }
        }

        /// <summary>
        /// The player's total score
        /// </summary>
        public int TotalScore
        {
            set { totalScore = value; }
            get { return totalScore; }
        }

        /// <summary>
        /// Gets the stage's score for the player
        /// </summary>
        public int StageScore
        {
            get { return stageScore; }
        }

        /// <summary>
        /// gets and sets the current weapon the player has
        /// </summary>
        public IWeapon Weapon
        {
            get { return weapon; }
            set { weapon = value; }
        }

        /// <summary>
        /// gets and sets the player's throwable weapon
        /// </summary>
        public IWeapon ThrownWeapon
        {
            get { return throwWeapon; }
            set { throwWeapon = value; }
        }

        /// <summary>
        /// The collectible the player is currently carrying
        /// </summary>
        public ICollectible CarriedItem
        {
            get { return carriedItem; }
            set { carriedItem = value; }
        }

        /// <summary>
        /// The collectible bag that contains the player's items
        /// </summary>
        public ICollectible LootBag
        {
            get { return lootBag; }
            set { lootBag = value; }
        }

        /// <summary>
        /// Getter and setter for the number of coins that the 
        /// player has collected.
        /// </summary>
        public int NumOfCoins
        {
            get { return numOfCoins; }
            set
            {
                // Grants one life only when the count crosses from below 100 to 100 or more. Going
                // from 99 to 101 grants a life, while 150 to 160 does not; resetting to 0 and
                // crossing again grants another.
                if (numOfCoins < 100 && value >= 100)
                {
                    Lives += 1;
                    lifeUpSound.Play();
                    DisplayMessage("100 coin Life Up!");
                }
                numOfCoins = value;
            }
        }

        /// <summary>
        /// Getter and setter for the number of relics that the 
        /// player has collected.
        /// </summary>
        public int NumOfRelics
        {
            get { return numOfRelics; }
            set { numOfRelics = value; }
        }

        /// <summary>
        /// Get or set the current level for the player. The player will update
        /// himself throughout the current level
        /// </summary>
        public Level Level
        {
            get { return level; }
            set { level = value; }
        }

        /// <summary>
        /// Gets whether or not the player is alive.
        /// </summary>
        public bool IsAlive
        {
            get { return isAlive; }
        }

        /// <summary>
        /// Gets whether or not the player is on the ground
        /// </summary>
        public bool IsOnGround
        {
            get { return isOnGround; }
        }

        /// <summary>
        /// Gets or sets the player's position.
        /// </summary>
        public Vector2 Position
        {
            set { position = value; }
            get { return position; }
        }

        /// <summary>
        /// Bool indicating whether or not this is the initial position for the player
        /// </summary>
        public bool InitPlayerPosition
        {
            get { return initPlayerPosition; }
            set { initPlayerPosition = value; }
        }

        /// <summary>
        /// This is the old bottom of the player
        /// </summary>
        public float PreviousBottom
        {
            set { previousBottom = value; }
            get { return previousBottom; }
        }

        /// <summary>
        /// The strength of the player's stomp
        /// </summary>
        public int StompStrength
        {
            set { stompStrength = value; }
            get { return stompStrength; }
        }

        /// <summary>
        /// Set and get the direction the player is facing
        /// </summary>
        public FaceDirection Direction
        {
            get { return direction; }
            set
            {
                // Setting the direction from outside also records it as originalDirection, whereas
                // input and Draw change only direction.
                direction = value;
                originalDirection = value;
            }
        }


        /// <summary>
        /// gets and sets the velocity for the player
        /// </summary>
        public Vector2 Velocity
        {
            get { return velocity; }
            set { velocity = value; }
        }
        #region Player Methods

        /// <summary>
        /// Constructors
        /// </summary>
        /// <param name="position"></param>
        public Player(IServiceProvider serviceProvider, Level level, Vector2 position)
        {
            // Each player gets its own ContentManager over the shared service provider, so Dispose
            // unloads only the player's assets.
            content = new ContentManager(serviceProvider, "Content");

            this.level = level;
            // LoadContent must run before Reset, because Reset starts idleAnimation, which
            // LoadContent creates.
            LoadContent();
            Reset(position);
        }

        /// <summary>
        /// Loads various content for the player and adjusts it's bounds.
        /// </summary>
        public void LoadContent()
        {
            // Load animated textures.

            idleAnimation = new Animation(Content.Load<Texture2D>("Sprites/Player/Idle"), 0.20f, true);
            activateAnimation = new Animation(Content.Load<Texture2D>("Sprites/Player/Activate"), 0.1f, false);
            crouchAnimation = new Animation(Content.Load<Texture2D>("Sprites/Player/Crouch"), 0.1f, false);
            runAnimation = new Animation(Content.Load<Texture2D>("Sprites/Player/Run"), 0.08f, true);
            jumpAnimation = new Animation(Content.Load<Texture2D>("Sprites/Player/Jump"), 0.1f, false);
            celebrateAnimation = new Animation(Content.Load<Texture2D>("Sprites/Player/Celebrate"), 0.1f, false);
            teleportInAnimation = new Animation(Content.Load<Texture2D>("Sprites/Player/TeleportIn"), 0.05f, false);
            teleportOutAnimation = new Animation(Content.Load<Texture2D>("Sprites/Player/TeleportOut"), 0.05f, false);
            walkInAnimation = new Animation(Content.Load<Texture2D>("Sprites/Player/WalkIn"), 0.07f, false);
            dieAnimation = new Animation(Content.Load<Texture2D>("Sprites/Player/Die"), 0.1f, false);
            hitAnimation = new Animation(Content.Load<Texture2D>("Sprites/Player/Hurt"), 0.1f, false);

            throwAnimation = new Animation(Content.Load<Texture2D>("Sprites/Player/Throw"), 0.07f, false);
            lowThrowAnimation = new Animation(Content.Load<Texture2D>("Sprites/Player/LowThrow"), 0.07f, false);

            swingAnimation = new Animation(Content.Load<Texture2D>("Sprites/Player/Swing"), 0.07f, false);
            lowSwingAnimation = new Animation(Content.Load<Texture2D>("Sprites/Player/LowSwing"), 0.07f, false);

            //Calculate bounds within texture size.            
            int width = (int)(idleAnimation.FrameWidth * 0.35);
            // The collision box is 35% of the idle frame width and centered; its height is 80% of
            // that same width, anchored to the frame bottom. For a 64 by 64 frame this gives width
            // 22, left 21, height 51 and top 13.
            int left = (idleAnimation.FrameWidth - width) / 2;
            int height = (int)(idleAnimation.FrameWidth * 0.8);
            int top = idleAnimation.FrameHeight - height;

            // localBounds is in frame-local pixels; BoundingRectangle adds it to the world-space
            // frame corner each time the property is read.
            localBounds = new Rectangle(left, top, width, height);

            // Load sounds
            hitSound = Content.Load<SoundEffect>("Sounds/PlayerHit");
            killedSound = Content.Load<SoundEffect>("Sounds/PlayerDie");
            jumpSound = Content.Load<SoundEffect>("Sounds/PlayerJump");
            throwSound = Content.Load<SoundEffect>("Sounds/PlayerThrow");
            lifeUpSound = Content.Load<SoundEffect>("Sounds/HeartUp");


            messageFont = Content.Load<SpriteFont>("Fonts/Sign");
        }
        #endregion
        #region DisplayMessage

        /// <summary>
        /// Message displayed info
        /// </summary>
        private string message = "";


        /// <summary>
        /// A method that can generically display any message we want
        /// in the level.
        /// 
        /// </summary>
        /// 
        /// <param name="newMessage">The message to display for however long</param>
        protected void DisplayMessage(string newMessage)
        {
            // Replaces any message still showing and restarts its timer, so the new text gets the
            // full MaxMessageDisplayTime.
            message = newMessage;

            isDisplayingMessage = true;
            messageDisplayTime = 0;
        }

        /// <summary>
        /// This method determines how long the message will display for.
        /// If a message has been displaying too long, we simply turn
        /// off displaying the message
        /// </summary>
        /// <param name="gameTime">The game time to clock the message time</param>
        protected void UpdateMessageDisplay(GameTime gameTime)
        {
            // Is display message never set to true
            if (!isDisplayingMessage)
                return;

            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Time accumulates only while a message is shown; Update calls this first every frame,
            // including during teleports.
            messageDisplayTime += elapsed;

            // If it has been dislayed long enough,
            // Set it to false and reset time to 0
            // for next time.
            if (messageDisplayTime >= MaxMessageDisplayTime)
            {
                isDisplayingMessage = false;
                messageDisplayTime = 0;
            }
        }
        #endregion
        #region Player Methods cont.

        /// <summary>
        /// Unloads the player content from memory
        /// </summary>
        public void Dispose()
        {
            // Unloads everything this player's ContentManager loaded; the animations, sounds and
            // font must not be used afterward.
            Content.Dispose();
        }

        /// <summary>
        /// Resets the player to life.
        /// </summary>
        public void Reset(Vector2 position)
        {

            // A reached checkpoint overrides the position passed in; InitForNewStage clears the
            // checkpoint, so a new stage starts at the given spot.
            if (checkpoint != null)
            {
                Position = checkpoint.Position;
            }
            else
            {
                Position = position;
            }

            // Only movement, life, hit points, animation and the message are restored. Lives,
            // scores, weapons, invulnerability and any kickback in progress are left as they were.
            Velocity = Vector2.Zero;
            isAlive = true;
            currHitPoints = MaxHitPoints;
            sprite.PlayAnimation(idleAnimation);

            isDisplayingMessage = false;
        }

        /// <summary>
        /// To be used by various collectibles that confer 
        /// temporary invulnerability
        /// </summary>
        public void ResetInvulnerability()
        {
            // Clears all invulnerability state at once and sets the tint back to white, so a blink
            // cycle never leaves the player red.
            isInvulnerable = false;
            invulnerableTime = 0;
            invulnerableBlinkTime = 0;
            color = Color.White;
        }

        /// <summary>
        /// Handles player input, updates physics, and reacts to 
        /// various changes
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(GameTime gameTime)
        {
            // Message timing runs before the teleport check so messages still expire while the
            // player is teleporting.
            UpdateMessageDisplay(gameTime);

            if (isTeleporting)
            {
                // During a teleport the rest of Update, including input, physics and collisions,
                // is skipped until DoTeleport clears isTeleporting.
                DoTeleport(gameTime);
                return;
            }


            GetInput();
            // Physics runs after input so this frame's movement, jump and attack flags are used.
            // It runs before DoActivate so activation sees IsOnGround from this frame's
            // collisions.
            ApplyPhysics(gameTime);

            DoActivate(gameTime);
            // Blinking runs after physics, so a hit taken during this frame's collisions starts
            // its timer on the same frame.
            DoInvulnerabilityBlink(gameTime);

            if (isHit)
            {
                // The hurt animation overrides every other choice while kickback is active;
                // DoKickback clears isHit.
                sprite.PlayAnimation(hitAnimation);
            }
            else
            {
                // Attack animations set in DoAttack and the jump animation in the air are left
                // untouched; only a grounded, living, non-attacking player gets crouch, activate,
                // run or idle here.
                if (!isAttacking && IsAlive && IsOnGround)
                {
                    if (isCrouching)
                    {
                        sprite.PlayAnimation(crouchAnimation);
                    }
                    else if (isActivating)
                    {
                        sprite.PlayAnimation(activateAnimation);
                    }
                    else
                    {
                        float platformVelocity = 0;
                        // The platform's horizontal speed is subtracted before deciding on the run
                        // animation. With platform speed 3 and Velocity.X 2, 2 - 3 - 0.02 is
                        // negative, so idle plays.
                        if (currUpdateablePlatform != null && currUpdateablePlatform is IMovingPlatform)
                        {
                            platformVelocity = Math.Abs(((IMovingPlatform)CurrUpdateablePlatform).CurrVelocity.X);
                        }

                        if (Math.Abs(Velocity.X) - platformVelocity - .02f > 0)
                        {
                            sprite.PlayAnimation(runAnimation);
                        }
                        else
                        {
                            sprite.PlayAnimation(idleAnimation);
                        }

                    }

                }
            }

            // Saved before isCrouching is cleared below, because Draw runs after Update and needs
            // to know whether this frame's swing was low.
            wasCrouching = isCrouching;
            // Clear input.
            movement = 0.0f;
            // A flag that GetInput does not set again next frame stays false. isAttacking is not
            // cleared here, because DoAttack ends attacks on its own timer.
            isJumping = false;
            isActivating = false;
            isCrouching = false;
        }


        /// <summary>
        /// The Handles User input to determine how the player moves
        /// </summary>
        private void GetInput()
        {
            // Both devices are read every frame and combined, and the keyboard arrows or A and D
            // override the analog stick. A stick value under 0.23 in either direction counts as no
            // movement.
            GamePadState gamePadState = GamePad.GetState(ActivePlayerIndex.ActiveIndex);
            KeyboardState keyboardState = Keyboard.GetState();

            // Get analog horizontal movement.
            movement = gamePadState.ThumbSticks.Left.X * MoveStickScale;

            // Ignore small movements to prevent running in place.
            if (Math.Abs(movement) < 0.23f)
                movement = 0.0f;

            // Face the current direction
            if (movement < 0)
                direction = FaceDirection.Left;
            else if (movement > 0)
                direction = FaceDirection.Right;

            // If any digital horizontal movement input is found, override the analog movement.
            if (gamePadState.IsButtonDown(Buttons.DPadLeft) ||
                keyboardState.IsKeyDown(Keys.Left) ||
                keyboardState.IsKeyDown(Keys.A))
            {
                // Digital input gives full speed. Left is checked first, so holding left and right
                // together moves left.
                movement = -1.0f;
                direction = FaceDirection.Left;
            }

            else if (gamePadState.IsButtonDown(Buttons.DPadRight) ||
                     keyboardState.IsKeyDown(Keys.Right) ||
                     keyboardState.IsKeyDown(Keys.D))
            {
                movement = 1.0f;
                direction = FaceDirection.Right;
            }

            //Determines if player is trying to activate/crouch
            isCrouching = (gamePadState.IsButtonDown(Buttons.DPadDown) || gamePadState.ThumbSticks.Left.Y <= -0.5f ||
                            keyboardState.IsKeyDown(Keys.Down) || keyboardState.IsKeyDown(Keys.S)) &&
                           movement == 0 && !(keyboardState.IsKeyDown(Keys.Left)) && !(gamePadState.IsButtonDown(Buttons.DPadLeft)) && !keyboardState.IsKeyDown(Keys.Right) && !(gamePadState.IsButtonDown(Buttons.DPadRight));

            // Crouch (down) and activation (up) both require no horizontal input at all, from the
            // stick or the keys. The stick counts as down or up at ±0.5 on its Y axis.
            isActivating = (gamePadState.IsButtonDown(Buttons.DPadUp) || gamePadState.ThumbSticks.Left.Y >= 0.5f ||
                            keyboardState.IsKeyDown(Keys.Up) || keyboardState.IsKeyDown(Keys.W)) &&
                            movement == 0 && !keyboardState.IsKeyDown(Keys.Left) && !(gamePadState.IsButtonDown(Buttons.DPadLeft)) && !keyboardState.IsKeyDown(Keys.Right) && !(gamePadState.IsButtonDown(Buttons.DPadRight));


            // Check if the player wants to jump.
            isJumping =
                gamePadState.IsButtonDown(JumpButton) ||
                keyboardState.IsKeyDown(Keys.Space) || keyboardState.IsKeyDown(Keys.W);

            //Check to see if the player attacks
            if (allowAttack)
            {
                // A press starts an attack only while allowAttack is true; SwingWeapon and
                // ThrowWeapon clear it.
                if (gamePadState.IsButtonDown(AttackButton) ||
                    keyboardState.IsKeyDown(Keys.C))
                {
                    isAttacking = true;
                }
            }
            // allowAttack comes back only when the button is released, so holding it down never
            // repeats the attack.
            if (!gamePadState.IsButtonDown(AttackButton) &&
                !keyboardState.IsKeyDown(Keys.C))
            {
                allowAttack = true;
            }
        }

        /// <summary>
        /// adds score points to the player's score during the level and 
        /// overall score
        /// </summary>
        /// <param name="scorePoints"></param>
        public void AddScorePoints(int scorePoints)
        {
            stageScore += scorePoints;
            totalScore += scorePoints;
        }

        /// <summary>
        /// Clears the player's stage score
        /// </summary>
        public void ClearStageScore()
        {
            stageScore = 0;
        }

        /// <summary>
        /// Updates the player's position and velocity over time.
        /// </summary>
        /// <param name="gameTime"></param>
        public void ApplyPhysics(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // A moving platform carries the player by adding its CurrVelocity to Position
            // directly, without multiplying by elapsed, before the frame's own movement.
            if (currUpdateablePlatform != null && currUpdateablePlatform is IMovingPlatform)
            {
                Position += ((IMovingPlatform)CurrUpdateablePlatform).CurrVelocity;
            }


            Vector2 previousPosition = Position;
            // Captured before any movement this frame; HandleCollisions compares it with tile and
            // platform tops to decide whether the player came down onto them.
            previousBottom = BoundingRectangle.Bottom;

            // Player accelerates toward movement.
            velocity.X += movement * MoveAcceleration * elapsed;

            // Gravity is added and clamped first, then DoJump and DoBounce may replace velocity.Y
            // outright. The bounce runs second, so an active bounce wins over a jump in the same
            // frame.
            velocity.Y = MathHelper.Clamp(velocity.Y + GravityAcceleration * elapsed,
                            -MaxFallSpeed, MaxFallSpeed);
            velocity.Y = DoJump(velocity.Y, gameTime);
            velocity.Y = DoBounce(velocity.Y, gameTime);
            // Kickback adds its decaying speed before drag, so drag also damps the push.
            velocity.X = DoKickback(velocity.X, gameTime);

            // Apply pseudo-drag horizontally.
            if (IsOnGround)
            {
                velocity.X *= GroundDragFactor;
            }
            else
            {
                velocity.X *= AirDragFactor;
            }

            // DoAttack positions the melee weapon from the bounds as they are before this frame's
            // move.
            if (isAttacking)
            {
                DoAttack(gameTime);
            }

            // Grounded attacks halve horizontal speed each frame, on top of drag.
            if (isAttacking && isOnGround && velocity.X != 0)
            {
                velocity.X = velocity.X / 2;
            }
            // The clamp comes after drag and the attack slowdown, so input and kickback together
            // never exceed ±1920.
            velocity.X = MathHelper.Clamp(velocity.X, -MaxMoveSpeed, MaxMoveSpeed);

            Position += velocity * elapsed;
            // Position is rounded to whole pixels every frame. From a whole-pixel start, a step
            // under half a pixel rounds back to the same spot, and the checks below then zero that
            // velocity component.
            Position = new Vector2((float)Math.Round(Position.X), (float)Math.Round(Position.Y));


            // If the player is now colliding with the level, separate them.
            HandleCollisions();

            // If the collision stopped us from moving, reset the velocity to zero.
            if (Position.X == previousPosition.X)
                velocity.X = 0;

            // While standing, gravity's one-pixel step is pushed back by the ground, so Position.Y
            // matches and velocity.Y resets to zero, which keeps falling speed from building up.
            if (Position.Y == previousPosition.Y)
                velocity.Y = 0;
        }


        /// <summary>
        /// Allows the player to pickup the weapon     
        /// </summary>
        /// <param name="newWeapon"></param>
        public void CollectWeapon(IWeapon newWeapon)
        {
            // Thrown weapons with the same Name stack, so collecting another adds its Count to the
            // held one; a different thrown weapon replaces the old one. A melee weapon always
            // replaces the current one.
            if (newWeapon.IsThrown)
            {
                if (throwWeapon != null && throwWeapon.Name.Equals(newWeapon.Name))
                    throwWeapon.Count += newWeapon.Count;
                else
                    throwWeapon = newWeapon;
            }
            else
            {
                weapon = newWeapon;
            }
        }

        /// <summary>
        /// Perform actions for doors
        /// </summary>
        /// <param name="gameTime"></param>
        private void DoActivate(GameTime gameTime)
        {
            // Cleared every frame so IsInitialActivation is true for at most one frame per press.
            isInitialActivation = false;

            // In the air a held button neither advances nor resets activateTime; only releasing it
            // does.
            if (isActivating)
            {
                if (IsOnGround)
                {
                    // determine if initial activation
                    if (activateTime == 0.0f)
                        isInitialActivation = true;
                    else
                        isInitialActivation = false;

                    // activateTime is zero only on the first grounded frame of a press, so that
                    // frame alone reports an initial activation. After MaxActivateTime the flag
                    // drops for this frame, but the time keeps growing while the button is held.
                    activateTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    if (activateTime >= MaxActivateTime)
                        isActivating = false;
                }
            }
            else
            {
                isActivating = false;
                activateTime = 0.0f;
            }
        }

        /// <summary>
        /// Used to make the player attack
        /// </summary>
        /// <param name="gameTime"></param>
        private void DoAttack(GameTime gameTime)
        {
            // The first call of an attack starts a swing or throw and sets a 0.2 second wait;
            // later calls count the wait down and end the attack when it reaches zero, about 12
            // frames at 60 frames per second.
            if (isAttacking)
            {
                if (currAttackWaitTime > 0)
                {
                    currAttackWaitTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;

                    if (currAttackWaitTime <= 0)
                    {
                        // Ending the attack also ends the strike, so enemy hits and strike drawing
                        // stop at the same moment.
                        isAttacking = false;
                        isStrikingWeapon = false;

                        // reset the attack animation so it does not linger, this prevents a bug
                        // that was previously used to throw multiple projectiles
                        sprite.Reset();
                    }
                }
                else if (allowAttack)
                {
                    //If the player has a melee weapon, he will use it to attack. Otherwise,
                    //let the player throw!
                    if (weapon != null)
                    {
                        SwingWeapon();
                    }
                    else if (throwWeapon != null && (throwWeapon.Count != 0))
                    {
                        ThrowWeapon();
                    }
                    else
                    {
                        // With nothing to attack with, or an empty throw stack, the attack is
                        // dropped at once and no wait is set.
                        isAttacking = false;
                        return;
                    }

                    currAttackWaitTime = MaxAttackWaitTime;
                }

                //If the player is still attacking and he has a melee weapon, 
                //animate that weapon!
                if (isAttacking)
                {
                    // SwingWeapon runs on every frame of the wait. It keeps the weapon beside the
                    // player and sets isStrikingWeapon once the swing animation reaches its last
                    // frame.
                    if (weapon != null)
                    {
                        SwingWeapon();
                    }
                }
            }
        }

        /// <summary>
        /// Animate swinging a weapon
        /// </summary>
        private void SwingWeapon()
        {
            float verticalOffset = -0.15f;
            if (isCrouching)
            {
                sprite.PlayAnimation(lowSwingAnimation);
                verticalOffset = -0.15f;
            }
            else
            {
                sprite.PlayAnimation(swingAnimation);
            }

            // The offset is a fraction of the box height measured from its center. For a 51-pixel
            // box centered at y 300, centerY = 300 + (int)(-7.65) = 293.
            int centerY = BoundingRectangle.Center.Y + (int)(BoundingRectangle.Height * verticalOffset);
            float xPos = 0;

            //This makes sure that the spear does not go overboard past the player
            float horozontalOffset = weapon.SwingAnimation.FrameWidth * 0.09f;

            // The weapon sits outside the box on the facing side, pulled back by 9% of its swing
            // frame width. Facing left with box left 100, texture width 40 and swing frame width
            // 100, xPos = 100 - 40 + 9 = 69.
            if (direction == FaceDirection.Left)
                xPos = BoundingRectangle.Left - weapon.Texture.Width + horozontalOffset;
            else
                xPos = BoundingRectangle.Right + weapon.Texture.Width - horozontalOffset;


            weapon.Position = new Vector2(xPos, centerY);


            // set an a weapon for striking
            if (sprite.IsLastFrame)
                isStrikingWeapon = true;

            //Player should not be able to spam the attack         
            allowAttack = false;
        }

        /// <summary>
        /// Make the player attack by throwing a weapon
        /// </summary>
        private void ThrowWeapon()
        {
            if (isCrouching)
            {
                sprite.PlayAnimation(lowThrowAnimation);
            }
            else
                sprite.PlayAnimation(throwAnimation);

            // The spawn point is a quarter of the box width ahead of center and the same amount
            // above it. The target is 100 pixels further in the facing direction at that height,
            // giving a level throw. For center (200, 300), width 22 and facing left, the spawn is
            // (195, 295) and the target is (100, 295).
            Point center = BoundingRectangle.Center;

            int rightMod = BoundingRectangle.Width / 4;
            int verticalPos = center.Y - BoundingRectangle.Width / 4;
            int velocityMod = 100;

            if (direction == FaceDirection.Left)
            {
                rightMod = -rightMod;
                velocityMod = -velocityMod;
            }

            Point trajectory = new Point(center.X + velocityMod, verticalPos);
            // The projectile is added to the level's list and marked harmful to enemies; its
            // rotation, texture and speed come from the thrown weapon.
            Level.Projectiles.Add(new Projectile(Level, new Vector2(center.X + rightMod, verticalPos),
                                                        new Vector2(trajectory.X, trajectory.Y), throwWeapon.Rotates, 600,
                                                 throwWeapon.TexturePath, Color.White,
                                                 ProjectileType.HarmfulToEnemy, throwWeapon.ThrowSpeed));

            throwSound.Play();
            // One throw uses up one weapon from the stack, and DoAttack refuses to throw once
            // Count reaches 0.
            throwWeapon.Count -= 1;
            allowAttack = false;
        }

        /// <summary>
        /// Initialize the Player for a new level
        /// </summary>
        public void InitForNewStage()
        {
            // Set through the property so the coin life-up check runs, which never fires when the
            // new value is 0.
            NumOfCoins = 0;
            NumOfRelics = 0;
            ClearStageScore();

            ThrownWeapon = null;
            Weapon = null;
            InitPlayerPosition = true;
            // Clearing the checkpoint makes the next Reset use the position it is given.
            CheckPoint = null;
            isDisplayingMessage = false;
        }

        /// <summary>
        /// Have player interact with an object
        /// </summary>
        /// <param name="interactiveObject"></param>
        public void InteractWith(IInteractive interactiveObject)
        {
            // Clearing it first means anything that checks IsInitialActivation after this call
            // sees false until the next fresh press.
            isInitialActivation = false;
            interactiveObject.OnInteract(this);
        }

        /// <summary>
        /// Make the player jump
        /// </summary>
        /// <param name="velocityY"></param>
        /// <param name="gameTime"></param>
        /// <returns></returns>
        private float DoJump(float velocityY, GameTime gameTime)
        {

            // If the player wants to jump
            if (isJumping)
            {
                // Begin or continue a jump
                if ((!wasJumping && IsOnGround) || jumpTime > 0.0f)
                {
                    // A jump starts only from the ground with a newly pressed button and continues
                    // while jumpTime is positive and the button stays held; the sound plays only
                    // on the starting frame.
                    if (jumpTime == 0.0f)
                        jumpSound.Play();

                    jumpTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

                    // The hurt animation keeps priority over the jump animation.
                    if (!isHit)
                    {
                        sprite.PlayAnimation(jumpAnimation);
                    }
                }

                // If we are in the ascent of the jump
                if (0.0f < jumpTime && jumpTime <= MaxJumpTime)
                {
                    // Fully override the vertical velocity with a power curve that gives players more control over the top of the jump
                    velocityY = JumpLaunchVelocity * (1.0f - (float)Math.Pow((jumpTime / MaxJumpTime), JumpControlPower));
                }
                else
                {
                    // Reached the apex of the jump
                    jumpTime = 0.0f;
                }
            }
            else
            {
                // Continues not jumping or cancels a jump in progress
                jumpTime = 0.0f;
            }
            // Remembered for the next frame, so a button still held after the apex or after
            // landing cannot restart the jump until it is released. Releasing early zeroes
            // jumpTime, which leaves velocity.Y to gravity and cuts the jump short.
            wasJumping = isJumping;

            return velocityY;
        }

        /// <summary>
        /// Make the player bounce
        /// </summary>
        /// <param name="velocityY"></param>
        /// <param name="gameTime"></param>
        /// <returns></returns>
        private float DoBounce(float velocityY, GameTime gameTime)
        {

            // If the player wants to bounce
            if (isBouncing)
            {
                // Begin or continue a bounce
                if ((!wasBouncing) || bounceTime > 0.0f)
                {
                    // Unlike a jump, a bounce needs no ground contact and no button: ForceBounce
                    // clears wasBouncing, which lets the next DoBounce start a new ascent.
                    if (bounceTime == 0.0f)
                        jumpSound.Play();

                    bounceTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

                    // During a bounce, neither the hurt animation nor an attack animation is
                    // replaced by the jump animation.
                    if (!isHit && !isAttacking)
                    {
                        sprite.PlayAnimation(jumpAnimation);
                    }
                }

                // If we are in the ascent of the bounce
                if (0.0f < bounceTime && bounceTime <= maxBounceTime)
                {
                    // Fully override the vertical velocity with a power curve that gives players more control over the top of the bounce
                    velocityY = bounceLaunchVelocity * (1.0f - (float)Math.Pow((bounceTime / maxBounceTime), bounceControlPower));
                }
                else
                {
                    // Reached the apex of the bounce
                    bounceTime = 0.0f;
                }
            }
            else
            {
                // Continues not bouncing or cancels a bounce in progress
                bounceTime = 0.0f;
            }
            // After the ascent, bounceTime returns to 0 while isBouncing and wasBouncing stay
            // true, so no new bounce starts until ForceBounce clears wasBouncing again.
            wasBouncing = isBouncing;

            return velocityY;
        }

        /// <summary>
        /// Simulate the effect of kickback when player gets hit
        /// </summary>
        /// <param name="velocityX"></param>
        /// <param name="gameTime"></param>
        /// <returns></returns>
        private float DoKickback(float velocityX, GameTime gameTime)
        {
            if (isHit)
            {
                // Kickback decays by 0.87 per frame and ends once its magnitude is at or below 40.
                // From 160 it goes 139, 121, 105, 92, 80, 69, 60, 53, 46, 40, ending on the tenth
                // frame, which also clears isHit.
                kickbackVelocity *= 0.87f;
                if (MathHelper.Clamp(Math.Abs(kickbackVelocity), MinKickbackVelocity, MaxKickbackVelocity) <= MinKickbackVelocity)
                {
                    kickbackVelocity = 0;
                    isHit = false;
                }
            }

            // Added every frame, even when it is zero; velocity.X then gets drag and the clamp in
            // ApplyPhysics.
            velocityX += kickbackVelocity;
            return velocityX;
        }

        /// <summary>
        /// Make the player teleport to a new level
        /// </summary>
        /// <param name="gameTime"></param>
        private void DoTeleport(GameTime gameTime)
        {
            // In phase one, DoTeleport waits for the exit animation started by BeginTeleporting to
            // reach its last frame. It then moves the player to the bottom center of the
            // destination tile and has the level switch to the destination.
            if (!hasTeleported)
            {
                if (sprite.IsLastFrame)
                {
                    position = level.GetBounds(currTeleport.TileXDestination, currTeleport.TileYDestination).GetBottomCenter();
                    Level.TeleportPlayer(currTeleport.LevelDestination);
                    hasTeleported = true;
                }
            }
            else
            {
                // Phase two: a vertical teleport plays the arrival animation and finishes on its
                // last frame, while a horizontal one finishes on the next frame with idle.
                switch (currTeleport.TeleportType)
                {
                    case TeleportType.Teleport:
                        sprite.PlayAnimation(teleportInAnimation);
                        if (sprite.IsLastFrame)
                        {
                            isTeleporting = false;
                            // Clears the invulnerability that BeginTeleporting switched on, along
                            // with any left over from a hit.
                            ResetInvulnerability();
                        }
                        break;
                    case TeleportType.Entrance:
                    case TeleportType.BossDoor:
                        sprite.PlayAnimation(idleAnimation);
                        isTeleporting = false;
                        ResetInvulnerability();
                        // activateTime is set to its maximum so a still-held up input is not read
                        // as a fresh initial activation at the destination.
                        activateTime = MaxActivateTime;
                        break;
                }
            }
        }

        /// <summary>
        /// Animation for when player is hit and needs to blink for a little bit
        /// </summary>
        /// <param name="gameTime"></param>
        private void DoInvulnerabilityBlink(GameTime gameTime)
        {
            // Blinking and its timer are frozen during teleports, even though BeginTeleporting
            // sets isInvulnerable; DoTeleport clears invulnerability when it finishes.
            if (!isInvulnerable || isTeleporting)
                return;

            invulnerableBlinkTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
            invulnerableTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

            // At 1.5 seconds everything resets to white; until then the tint swaps every 0.08
            // seconds, about every fifth frame at 60 frames per second.
            if (invulnerableTime >= MaxInvulnerableTime)
            {
                ResetInvulnerability();
            }
            else if (invulnerableBlinkTime >= MaxInvulnerableBlinkTime)
            {
                invulnerableBlinkTime = 0;

                if (color == Color.White)
                    color = Color.Red;
                else
                    color = Color.White;
            }

        }

        /// <summary>
        /// Method to make the player bounce off objects
        /// </summary>
        /// <param name="newMaxBounceTime"></param>
        /// <param name="newBounceLaunchVelocity"></param>
        /// <param name="newBounceControlPower"></param>
        public void ForceBounce(float newMaxBounceTime, float newBounceLaunchVelocity, float newBounceControlPower)
        {
            // The new values stay in force for later bounces until another ForceBounce replaces
            // them; this method does not restore the defaults.
            maxBounceTime = newMaxBounceTime;
            bounceLaunchVelocity = newBounceLaunchVelocity;
            bounceControlPower = newBounceControlPower;
            // wasBouncing is cleared so DoBounce treats the next frame as the start of a bounce,
            // even if one just ended.
            wasBouncing = false;
            isBouncing = true;
        }

        /// <summary>
        /// Detects and resolves all collisions between the player and his neighboring level.
        /// When a collision is detected, the player is pushed away along the appropriate
        /// direction, and his velocity is updated appropriately.
        /// </summary>
        private void HandleCollisions()
        {
            // Check collision with tiles around us
            Rectangle bounds = BoundingRectangle;
            // Tile range covered by the box. Right and bottom use Ceiling minus one so an edge
            // lying exactly on a tile border does not include the next tile: with 40-pixel tiles,
            // left 70 and right 92 give columns 1 to 2, and bottom 120 gives last row 2, not 3.
            int leftTile = (int)Math.Floor((float)bounds.Left / Tile.Width);
            int rightTile = (int)Math.Ceiling(((float)bounds.Right / Tile.Width)) - 1;
            int topTile = (int)Math.Floor((float)bounds.Top / Tile.Height);
            int bottomTile = (int)Math.Ceiling(((float)bounds.Bottom / Tile.Height)) - 1;

            // Reset flag to search for ground collision.
            isOnGround = false;

            // For each potentially colliding tile,
            int startX = leftTile;
            int endX = rightTile;
            int step = 1;
            bool scansLeftToRight = true;

            // isOnGround is rebuilt from scratch in this pass. When moving left the columns are
            // visited from right to left, otherwise from left to right; rows always go top to
            // bottom.
            if (Velocity.X < 0)
            {
                startX = rightTile;
                endX = leftTile;
                step = -1;
                scansLeftToRight = false;
            }

            for (int y = topTile; y <= bottomTile; ++y)
            {
                for (int x = startX; scansLeftToRight ? x <= endX : x >= endX; x += step)
                {
                    TileCollision collision = Level.GetCollision(x, y, this);
                    TileCollisionEffect collisionEffect = Level.GetCollisionEffect(x, y);
                    // Stepping into an out-of-bounds tile hands off to the adjacent level and
                    // returns at once. This skips the platform and enemy checks and leaves
                    // previousBottom and currUpdateablePlatform as they were.
                    if (collisionEffect == TileCollisionEffect.OutOfBounds)
                    {
                        Level.ChangeToAdjacentLevel(x, y);
                        return;
                    }
                    else if (collisionEffect == TileCollisionEffect.Harmful)
                    {
                        // A harmful tile hurts the player as if hit from the tile's center, so
                        // kickback points away from it. If the tile is not passable, it is still
                        // resolved as a solid tile below.
                        OnHit(null, Level.GetBounds(x, y).Center.X);
                    }

                    // If this tile is collidable,

                    if (collision != TileCollision.Passable)
                    {
                        // Determine collision depth (with direction) and magnitude.
                        Rectangle tileBounds = Level.GetBounds(x, y);
                        // A zero depth means the rectangles do not overlap. Otherwise, adding the
                        // depth to Position moves the player out along the chosen axis.
                        Vector2 depth = bounds.GetIntersectionDepth(tileBounds);

                        if (depth != Vector2.Zero)
                        {
                            float absDepthX = Math.Abs(depth.X);
                            float absDepthY = Math.Abs(depth.Y);

                            // Resolve the collision along the shallow axis.
                            if (absDepthY <= absDepthX || collision == TileCollision.Platform)
                            // Ignore platforms horizontal collisions
                            {
                                // Resolve the collision along the Y axis.
                                if (previousBottom <= tileBounds.Top)
                                {
                                    // A landing counts only when the bottom was at or above the
                                    // tile top before the move, so side overlaps and rising
                                    // through a platform do not set isOnGround. A tile whose
                                    // updateable object is a platform becomes
                                    // currUpdateablePlatform.
                                    isOnGround = true;
                                    IUpdateable updateableTile = Level.GetUpdateableTile(x, y);
                                    if (updateableTile != null && updateableTile is IUpdateablePlatform)
                                        currUpdateablePlatform = (IUpdateablePlatform)updateableTile;
                                }

                                // Perform further collisions with the new bounds.
                                if (collision == TileCollision.Impassable || IsOnGround) // Ignore platforms.
                                {
                                    // Platform tiles push the player up only once isOnGround is
                                    // true in this pass, so rising through one is not blocked,
                                    // while impassable tiles always push. The bounds are
                                    // recomputed so later tiles see the moved box.
                                    Position = new Vector2(Position.X, Position.Y + depth.Y);
                                    bounds = BoundingRectangle;
                                }
                            }
                            else if (collision == TileCollision.Impassable) // Ignore platforms.
                            {
                                // Resolve the collision along the X axis.
                                Position = new Vector2(Position.X + depth.X, Position.Y);

                                // Perform further collisions with the new bounds.
                                bounds = BoundingRectangle;
                            }

                            // A collideable object at the tile is notified on every overlapping
                            // frame, whichever axis was resolved.
                            ICollideable collideable = Level.GetCollideableTile(x, y);

                            if (collideable != null)
                                collideable.OnCollision(this);
                        }
                    }
                }
            }

            // Force the player to be on the ground if he is standing on a platform of a steppable enemy
            // and prevent the player from slipping off. This detection is performed here
            // and only in the y direction as I believe it is more efficient.
            if (isOnGround)
            {
                // This second pass runs for standing players not riding a MovingPlatform. It
                // probes the bottom row again with the box one pixel lower so steppable objects
                // under the feet get SteppedOnBy each frame. It reuses the first pass's column
                // range and bottom row, computed before any push-out.
                if (currUpdateablePlatform == null || currUpdateablePlatform != null && !(currUpdateablePlatform is MovingPlatform))
                {
                    leftTile = (int)Math.Floor((float)bounds.Left / Tile.Width);
                    rightTile = (int)Math.Ceiling(((float)bounds.Right / Tile.Width)) - 1;

                    for (int x = startX; scansLeftToRight ? x <= endX : x >= endX; x += step)
                    {
                        // Check tile below
                        Rectangle checkBounds = BoundingRectangle;
                        Rectangle playerBounds = new Rectangle(checkBounds.Left, (BoundingRectangle.Top + 1), BoundingRectangle.Width, BoundingRectangle.Height);
                        TileCollision belowCollision = Level.GetCollision(x, bottomTile);
                        TileCollisionEffect belowCollisionEffect = Level.GetCollisionEffect(x, bottomTile);
                        if (belowCollision != TileCollision.Passable)
                        {
                            // Determine collision depth (with direction) and magnitude.
                            Rectangle tileBounds = Level.GetBounds(x, bottomTile);
                            Vector2 depth = playerBounds.GetIntersectionDepth(tileBounds);

                            if (depth != Vector2.Zero)
                            {
                                float absDepthX = Math.Abs(depth.X);
                                float absDepthY = Math.Abs(depth.Y);

                                // Resolve the collision along the shallow axis.
                                if (absDepthY <= absDepthX || belowCollision == TileCollision.Platform) // Ignore platforms.
                                {
                                    // Uses the same landing test as the first pass; here it only
                                    // decides whether to notify ISteppable tiles, since isOnGround
                                    // is already true.
                                    if (previousBottom <= tileBounds.Top)
                                    {
                                        isOnGround = true;
                                        IUpdateable updateableTile = Level.GetUpdateableTile(x, bottomTile);
                                        // Force Steppable collision
                                        if (updateableTile != null && updateableTile is ISteppable)
                                        {
                                            ((ISteppable)updateableTile).SteppedOnBy(this);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }


            #region Platform Collision
            // Set when the player lands on a moving platform or a rideable enemy in this pass;
            // otherwise currUpdateablePlatform is cleared at the end.
            bool ignoreCurrPlatformCheck = false;
            // Check collision with platforms
            foreach (MovingPlatform platform in Level.MovingPlatforms)
            {
                Rectangle platformRectangle = platform.BoundingRectangle;

                // Determine collision depth (with direction) and magnitude.
                Vector2 depth = bounds.GetIntersectionDepth(platformRectangle);
                // Platforms only catch the player from above: the overlap must be shallower
                // vertically than horizontally and the previous bottom must be at or above the
                // platform top. Side and underside contact are ignored.
                if (depth != Vector2.Zero)
                {
                    float absDepthX = Math.Abs(depth.X);
                    float absDepthY = Math.Abs(depth.Y);

                    // Only perform collision along y axis as platform colliding on sides is not desired.
                    if (absDepthY <= absDepthX && previousBottom <= platformRectangle.Top)
                    {
                        isOnGround = true;

                        // Perform further collisions with the new bounds.
                        Position = new Vector2(Position.X, Position.Y + depth.Y);
                        bounds = BoundingRectangle;

                        // If several platforms qualify, the last one in Level.MovingPlatforms is
                        // kept as the one to ride.
                        currUpdateablePlatform = platform;
                        ignoreCurrPlatformCheck = true;
                    }
                }
            }
            #endregion
            #region Enemy Collision
            foreach (IEnemy enemy in Level.Enemies)
            {
                // Dead enemies are skipped entirely, for weapon strikes and for body contact.
                if (!enemy.IsDead)
                {
                    // Check if the enemy is in contact with the player's threatRange.
                    Rectangle enemyBounds = enemy.BoundingRectangle;

                    // Periform harm to enemy if striking weapon
                    if (isStrikingWeapon && weapon.BoundingRectangle.GetIntersectionDepth(enemyBounds) != Vector2.Zero)
                    {
                        // Called on every frame that the strike overlaps the enemy, with the
                        // weapon's Strength.
                        enemy.OnHit(weapon.Strength, weapon);
                    }

                    // Body contact uses the bounds after the tile and platform push-out.
                    Vector2 depth = bounds.GetIntersectionDepth(enemyBounds);

                    // Perform an action if the player has been hit and  has disconnect from
                    // the platform.
                    if (isAlive && depth != Vector2.Zero)
                    {
                        // A shallow vertical overlap counts as coming from above if the previous
                        // bottom was at or above the enemy top, or if the overlap is at most 15%
                        // of the enemy height together with the extra position checks; a 40-pixel
                        // enemy allows up to 6 pixels. Any other contact, including every mostly
                        // horizontal overlap, hurts the player.
                        float absDepthX = Math.Abs(depth.X);
                        float absDepthY = Math.Abs(depth.Y);

                        // Perform possible collision from bottom or back
                        if (absDepthY < absDepthX)
                        {
                            // Check on the bottom corners a little bit.
                            if ((((absDepthY / enemyBounds.Height) <= 0.15f) && bounds.Y < enemyBounds.Y && PreviousBottom < bounds.Y) ||
                                previousBottom <= enemyBounds.Top)
                            {
                                // If the player collides with the top of an enemy, we will extend
                                // the collision in onto the player and enemy so they will be resting
                                // on the top platform of the enemy.
                                if (enemy is ISteppable)
                                {
                                    ((ISteppable)enemy).SteppedOnBy(this);
                                    // Steppable enemies that are also an IMovingPlatform can be
                                    // ridden: the player is pushed out on top, marked as on the
                                    // ground and carried by the enemy in the next ApplyPhysics.
                                    if (enemy is IMovingPlatform)
                                    {
                                        isOnGround = true;

                                        // Perform further collisions with the new bounds.
                                        Position = new Vector2(Position.X, Position.Y + depth.Y);
                                        bounds = BoundingRectangle;

                                        currUpdateablePlatform = (IMovingPlatform)enemy;
                                        ignoreCurrPlatformCheck = true;
                                    }
                                }
                                else
                                    OnHit(enemy, enemy.BoundingRectangle.Center.X);
                            }
                            else
                                OnHit(enemy, enemy.BoundingRectangle.Center.X);
                        }
                        else // perform other collisions
                        {
                            OnHit(enemy, enemy.BoundingRectangle.Center.X);
                        }
                    }
                }
            }

            // Only a platform or rideable enemy landed on in this pass keeps
            // currUpdateablePlatform; a platform tile assigned in the tile pass does not keep it
            // past this point.
            if (!ignoreCurrPlatformCheck)
                currUpdateablePlatform = null;
            #endregion

            // Stores the final bottom after every push-out; ApplyPhysics overwrites it again
            // before the next move.
            previousBottom = bounds.Bottom;
        }

        /// <summary>
        /// Called when the player has been killed.
        /// Killed by an enemy that was passed in.
        /// 
        /// </summary>
        /// <param name="killedBy">
        /// The enemy who killed the player. This is null if killed
        /// by a hazard like lava
        /// </param>
        public void OnKilled(IEnemy killedBy)
        {
            // Lives drop only on the change from alive to dead, so repeated calls while dead only
            // restart the death animation.
            if (isAlive)
            {
                if (killedBy != null)
                {
                    killedSound.Play();
                }
                else
                {
                    killedSound.Play();
                }
                lives--;
            }

            isAlive = false;
            // InitPlayerPosition is raised on death, matching its value at construction and after
            // InitForNewStage.
            InitPlayerPosition = true;
            sprite.PlayAnimation(dieAnimation);
        }

        /// <summary>
        /// Applies a hit to the player, killing him or kicking him back
        /// </summary>
        /// <param name="enemy">The enemy that hit the player, or null for a hazard</param>
        /// <param name="hitterXPosition">The horizontal position of what hit the player</param>
        /// <returns>The kind of collision that occurred</returns>
        public CollisionType OnHit(IEnemy enemy, int? hitterXPosition)
        {
            CollisionType collisionType = CollisionType.None;

            // Contact with a non-harmful enemy is ignored and reported as None.
            if (enemy != null && !enemy.IsHarmful)
            {
                return CollisionType.None;
            }

            // While invulnerable, after an earlier hit or during a teleport, further hits do no
            // damage and return None.
            if (isAlive && !isInvulnerable)
            {
                // Goes through the setter, which ignores values below zero. With 1 point left, the
                // value becomes 0 and the player dies, and Hit is still returned.
                CurrHitPoints -= 1;
                collisionType = CollisionType.Hit;

                if (CurrHitPoints == 0)
                {
                    OnKilled(enemy);
                }
                else
                {
                    hitSound.Play();
                    isHit = true;
                    // Invulnerability starts only for hits the player survives;
                    // DoInvulnerabilityBlink ends it after 1.5 seconds.
                    isInvulnerable = true;

                    // Kickback points away from the hitter: a hitter to the right of the box
                    // center gives -160, otherwise +160. Without a hitter position it opposes
                    // rightward movement, so a player moving right gets -160 and one standing
                    // still or moving left gets +160.
                    kickbackVelocity = MaxKickbackVelocity;

                    // Kickback to be applied based on hit x position orientation
                    if (hitterXPosition != null)
                    {
                        if (hitterXPosition > BoundingRectangle.Center.X)
                        {
                            kickbackVelocity = -kickbackVelocity;
                        }
                    }
                    else if (Velocity.X > 0)
                    {
                        kickbackVelocity = -kickbackVelocity;
                    }
                }
            }
            return collisionType;
        }

        /// <summary>
        /// Called when the player has successfully finished the stage.
        /// </summary>
        public void OnReachedExit()
        {
            sprite.PlayAnimation(celebrateAnimation);
        }

        /// <summary>
        /// Start the teleportation process
        /// </summary>
        /// <param name="xTileDestination">The tile X to move the player to</param>
        /// <param name="yTileDestination">The tile Y to move the player to.</param>
        public void BeginTeleporting(int xTileDestination, int yTileDestination, Teleport teleport)
        {
            // Stops all motion, cancels activation and keeps the player invulnerable until
            // DoTeleport finishes.
            Velocity = Vector2.Zero;
            isActivating = false;
            isTeleporting = true;
            isInvulnerable = true;
            hasTeleported = false;
            currTeleport = teleport;

            // DoTeleport waits for the animation chosen here to end before moving the player; only
            // vertical teleports play the teleport's sound.
            switch (teleport.TeleportType)
            {
                case TeleportType.Teleport:
                    sprite.PlayAnimation(teleportOutAnimation);
                    teleport.PlaySound();
                    break;
                case TeleportType.Entrance:
                case TeleportType.BossDoor:
                    sprite.PlayAnimation(walkInAnimation);
                    break;
            }
        }

        /// <summary>
        /// Draws the animated player
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Flip the sprite to face the way we are moving.
            if (Velocity.X > 0)
            {
                // The unflipped texture faces left, so moving right flips it. With zero velocity
                // the previous flip and direction are kept.
                flip = SpriteEffects.FlipHorizontally;
                direction = FaceDirection.Right;
            }
            else if (Velocity.X < 0)
            {
                flip = SpriteEffects.None;
                direction = FaceDirection.Left;
            }

            // Draw that sprite.
            if (isStrikingWeapon)
            {
                // The strike is drawn before the player sprite so the player appears over it,
                // while the swing drawings come after.
                weapon.DrawStrike(gameTime, spriteBatch, flip);
            }

            sprite.Draw(gameTime, spriteBatch, Position, flip, color);

            // Only a melee weapon has a swing drawing here; the low or normal form follows the
            // crouch state saved in Update.
            if (weapon != null)
                if (isAttacking)
                    if (wasCrouching)
                        weapon.DrawLowSwing(gameTime, spriteBatch, Position, flip);
                    else
                        weapon.DrawSwing(gameTime, spriteBatch, Position, flip);

            // The message is drawn last so it appears above both the player and the weapon.
            if (isDisplayingMessage)
                DrawMessage(gameTime, spriteBatch);
        }

        /// <summary>
        /// This method does the work for drawing the current message
        /// above the player with a drop shadow.
        /// 
        /// </summary>
        /// <param name="gameTime">For drawing in a game.</param>
        /// <param name="spriteBatch">For drawing the message.</param>
        public virtual void DrawMessage(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The text is centered on Position.X and lifted above the box by twice its own height.
            // For text 120 by 20 at position (400, 600) with box height 51: x = 400 - 60 = 340, y
            // = 600 - 51 - 40 = 509.
            Vector2 dimensions = messageFont.MeasureString(message);
            float yDim = dimensions.Y * 2;
            float xDim = dimensions.X / 2;


            // Just a little bit ahead of the player and above
            messagePosition = new Vector2(Position.X - xDim, Position.Y - BoundingRectangle.Height - yDim);

            // Offset drop shadow by 1 pixel
            spriteBatch.DrawString(messageFont, message, messagePosition + new Vector2(1, 1), Color.Black);

            // Draw main text
            spriteBatch.DrawString(messageFont, message, messagePosition, Color.White);
        }
        #endregion
    }
}
