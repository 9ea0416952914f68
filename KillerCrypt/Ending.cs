/*
 * Runs the end-of-game screen. The constructor loads a celebrating player animation, seventeen
 * named enemy animation pairs, a font and looping music into a content manager of its own, which
 * Dispose unloads. Update drives three timers: after five seconds the B key or gamepad B button
 * sets IsBackSelected, and after three seconds a cast roll starts in which each enemy walks in
 * from the left, pauses at the horizontal center, then walks off the right edge before the next
 * begins. Draw lays out the score text and, for the expanded ending, the cast, and sets the center
 * point Update steers toward.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace KillerCrypt
{
    /// <summary>
    /// Pairs a cast member's on-screen name with the animation used while it moves and the one used
    /// while it stands at the center of the screen.
    /// </summary>
    class AnimationPair
    {
        private string name;
        private Animation moveAnimation;
        private Animation idleAnimation;

        public AnimationPair(string name, 
                             Animation moveAnimation, 
                             Animation idleAnimation)
        {
            this.name = name;
            this.moveAnimation = moveAnimation;
            this.idleAnimation = idleAnimation;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public Animation MoveAnimation
        {
            get { return moveAnimation; }
            set { moveAnimation = value; }
        }

        public Animation IdleAnimation
        {
            get { return idleAnimation; }
            set { idleAnimation = value; }
        }
    }

    public class Ending : IUpdateable, IDisposable
    {
        #region Constants

        /// <summary>
        /// Distance per second a cast member travels; Update multiplies it by elapsed seconds and
        /// compares the result with viewport-based positions, so it is in screen pixels per second.
        /// </summary>
        private const float CastMoveSpeed = 200.0f;
        /// <summary>
        /// Seconds before the player may leave the screen.
        /// </summary>
        private const float MinDisplayTime = 5.0f;
        /// <summary>
        /// Seconds after the screen opens before the cast roll begins.
        /// </summary>
        private const float MinCastDelayTime = 3.0f;
        /// <summary>
        /// Seconds each cast member rests at the center; Update restores this value after every
        /// member leaves.
        /// </summary>
        private const float MinCastDisplayTime = 2.0f;

        #endregion

        /// <summary>
        /// Used only to build ReturnText; HandleInput checks the B key and button directly, so
        /// changing this string alone changes only the prompt.
        /// </summary>
        private const string continueButton = "B";

        #region Fields
        // Resources
        ContentManager content;
        SpriteFont endingFont;

        // Animations
        AnimationPlayer playerSprite;
        AnimationPlayer enemySprite;
        Animation celebrateAnimation;
        /// <summary>
        /// Only X is read or written; it restarts at 0, the left edge, for each member.
        /// </summary>
        Vector2 currCastPosition = new Vector2(0, 0);
        /// <summary>
        /// Update reads only its X, both as the point where a member stops and, doubled, as the
        /// right edge where it leaves.
        /// </summary>
        Vector2 centerPosition = new Vector2(0, 0);
        AnimationPair[] castAnimations;
        /// <summary>
        /// Index of the member on screen; after the last one it equals the array length, by which
        /// time displayCast is false so Draw never indexes with it.
        /// </summary>
        int currAnimationPairIndex = 0;
        /// <summary>
        /// Null until Update first moves a cast member; Draw skips the enemy while it is null.
        /// </summary>
        Animation currCastAnimation = null;

        private static string ShortEndingMessage =
            "Collect all Relics for the True Ending.";

        private static string ExpandedEndingMessage =
            "You found all of the Relics!";

        private static string CastMessage =
            "CAST";

        private static string ReturnText =
            "Press '" + continueButton + "' to return to the Main Menu.";

        /// <summary>
        /// The {0} placeholder receives totalScore in Draw through String.Format.
        /// </summary>
        private static string EndingText =
        "Congratulations!\r\n" + 
        "You Beat the Game!!\r\n" +
        "\r\n" +
        "Your Score Total: {0}\r\n";

        private bool isBackSelected = false;
        /// <summary>
        /// Turned on by Update once displayTime runs out, and off again by HandleInput when B is
        /// pressed.
        /// </summary>
        private bool allowBackSelection = false;
        private bool showExpandedEnding = false;
        /// <summary>
        /// Counts down from MinDisplayTime in Update and is clamped at zero.
        /// </summary>
        private float displayTime = MinDisplayTime;
        private float castDelayTime = MinCastDelayTime;
        private float castDisplayTime = MinCastDisplayTime;
        private bool displayCast = false;
        /// <summary>
        /// Once true, the cast delay timer stops running, so displayCast cannot be switched back on
        /// and the roll plays only once.
        /// </summary>
        private bool reachedEndOfCast = false;

        private int totalScore = 0;
        #endregion

        #region Properties

        public ContentManager Content
        {
            get { return content; }
            set { content = value; }
        }

        public bool IsBackSelected
        {
            get { return isBackSelected; }
        }

        public bool ShowExpandedEnding
        {
            get { return showExpandedEnding; }
        }

        public bool DisplayCast
        {
            get { return displayCast; }
        }
        #endregion 

        #region Initialization

        public Ending(IServiceProvider serviceProvider,
                      bool showExpandedEnding,
                      int totalScore)
        {
            // showExpandedEnding chooses between the cast-roll layout and the short relic message;
            // totalScore is used only for the score text.
            this.showExpandedEnding = showExpandedEnding;
            this.totalScore = totalScore;

            // Create a new content manager to load content used just by this screen.
            Content = new ContentManager(serviceProvider, "Content");
            // Everything loaded through this screen's manager is released together by Dispose,
            // without touching other managers.
            celebrateAnimation = new Animation(
                Content.Load<Texture2D>("Sprites/Player/Celebrate"), 0.25f, false);
            // The celebrate animation is started once here; Draw only draws it afterward.
            playerSprite.PlayAnimation(celebrateAnimation);

            // Build up the Cast Animations
            castAnimations = new AnimationPair[17];

            // Jelly - Walk, Idle
            Animation walkAnimation = new Animation(
                Content.Load<Texture2D>("Sprites/Enemies/Jelly/Walk"), 
                0.15f, true);
            Animation idleAnimation = new Animation(
                Content.Load<Texture2D>("Sprites/Enemies/Jelly/Idle"),
                0.10f, true);
            // Array order is cast order. Each pair's name is printed under the member in Draw, its
            // first animation plays while moving and its second while paused at the center.
            castAnimations[0] = new AnimationPair("Jelly", walkAnimation, idleAnimation);

            // Hedgehog - Walk, Idle
            walkAnimation = new Animation(
                Content.Load<Texture2D>("Sprites/Enemies/Hedgehog/Walk"), 
                0.2f, true);
            idleAnimation = new Animation(
                Content.Load<Texture2D>("Sprites/Enemies/Hedgehog/Idle"),
                0.2f, true);
            castAnimations[1] = new AnimationPair("Spikes", walkAnimation, idleAnimation);

            // Wolf - Walk, Idle
            walkAnimation = new Animation(
                Content.Load<Texture2D>("Sprites/Enemies/Wolf/Walk"), 
                0.15f, true);
            idleAnimation = new Animation(
                Content.Load<Texture2D>("Sprites/Enemies/Wolf/Idle"),
                0.15f, true);
            castAnimations[2] = new AnimationPair("Wolf", walkAnimation, idleAnimation);

            // Spider - Ceiling, Webbing
            walkAnimation = new Animation(
                Content.Load<Texture2D>("Sprites/Enemies/Spider/Idle"), 
                0.1f, false);
            idleAnimation = new Animation(
                Content.Load<Texture2D>("Sprites/Enemies/Spider/Retreat"),
                0.08f, true);
            castAnimations[3] = new AnimationPair("Spidey", walkAnimation, idleAnimation);

            // Skeleton - Run, Idle
            walkAnimation = new Animation(
                Content.Load<Texture2D>("Sprites/Enemies/Skeleton/Run"),
                0.1f, true);
            idleAnimation = new Animation(
                Content.Load<Texture2D>("Sprites/Enemies/Skeleton/Idle"),
                0.15f, true);
            castAnimations[4] = new AnimationPair("Skeleton", walkAnimation, idleAnimation);

            // Bat - Fly
            walkAnimation = new Animation(
                Content.Load<Texture2D>("Sprites/Enemies/FlyingBat/Fly"),
                0.08f, true);
            // The same animation is passed twice, so this member looks the same walking and
            // paused; several later entries do the same.
            castAnimations[5] = new AnimationPair("Bat", walkAnimation, walkAnimation);

            // Spinner - Static
            walkAnimation = new Animation(
                Content.Load<Texture2D>("Sprites/Enemies/Spinner/Static"),
                0.1f, false);
            castAnimations[6] = new AnimationPair("Spinner", walkAnimation, walkAnimation);

            // Snail - Run, Idle
            walkAnimation = new Animation(
                Content.Load<Texture2D>("Sprites/Enemies/Snail/Walk"),
                0.1f, true);
            idleAnimation = new Animation(
                Content.Load<Texture2D>("Sprites/Enemies/Snail/Idle"),
                0.15f, true);
            castAnimations[7] = new AnimationPair("Snail", walkAnimation, idleAnimation);

            // Ghost - Float
            walkAnimation = new Animation(
                Content.Load<Texture2D>("Sprites/Enemies/Ghost/Float"),
                0.1f, true);
            castAnimations[8] = new AnimationPair("Ghost", walkAnimation, walkAnimation);

            // Sentry 
            walkAnimation = new Animation(
                Content.Load<Texture2D>("Sprites/Enemies/Sentry/Idle"),
                0.1f, false);
            idleAnimation = new Animation(
                Content.Load<Texture2D>("Sprites/Enemies/Sentry/Fire"),
                0.06f, false);
            castAnimations[9] = new AnimationPair("Gargoyle", walkAnimation, walkAnimation);

            // Pumpkin  - will have to be float
            walkAnimation = new Animation(
                Content.Load<Texture2D>("Sprites/Enemies/Pumpkin/Walk"),
                0.08f, true);
            castAnimations[10] = new AnimationPair("Pumpkin (Cut from game)", walkAnimation, walkAnimation);

            // Skeleton Elite - Run, Idle
            walkAnimation = new Animation(
                Content.Load<Texture2D>("Sprites/Enemies/SkeletonElite/Run"),
                0.1f, true);
            idleAnimation = new Animation(
                Content.Load<Texture2D>("Sprites/Enemies/SkeletonElite/Idle"),
                0.15f, true);
            castAnimations[11] = new AnimationPair("Skeleton Guardian", walkAnimation, idleAnimation);

            // Eyeball
            walkAnimation = new Animation(
                Content.Load<Texture2D>("Sprites/Enemies/Eyeball/Eyeball"),
                0.1f, false);
            castAnimations[12] = new AnimationPair("Evil eye", walkAnimation, walkAnimation);

            // Brain
            walkAnimation = new Animation(
                Content.Load<Texture2D>("Sprites/Enemies/Brain/Float"),
                0.1f, true);
            castAnimations[13] = new AnimationPair("Brainiac", walkAnimation, walkAnimation);

            // Beholder - Float
            walkAnimation = new Animation(
                Content.Load<Texture2D>("Sprites/Enemies/Beholder/Float"),
                0.1f, true);
            castAnimations[14] = new AnimationPair("Xanathar", walkAnimation, walkAnimation);

            // Skellington - Run, Laugh
            walkAnimation = new Animation(
                Content.Load<Texture2D>("Sprites/Enemies/SkeletonPunk/Run"),
                0.1f, true);
            idleAnimation = new Animation(
                Content.Load<Texture2D>("Sprites/Enemies/SkeletonPunk/Laugh"),
                0.08f, true);
            castAnimations[15] = new AnimationPair("Mr. Bones", walkAnimation, idleAnimation);

            // Vampire - Cover Up, Hover
            walkAnimation = new Animation(
                Content.Load<Texture2D>("Sprites/Enemies/Vampire/Cover"),
                0.1f, true);
            idleAnimation = new Animation(
                Content.Load<Texture2D>("Sprites/Enemies/Vampire/Hover"),
                0.15f, true);
            castAnimations[16] = new AnimationPair("Vlad", walkAnimation, idleAnimation);

            endingFont = Content.Load<SpriteFont>("Fonts/Hud");

            // The music loops for as long as it is not stopped elsewhere, and the song is loaded
            // through this screen's own content manager.
            MediaPlayer.IsRepeating = true;
            MediaPlayer.Play(Content.Load<Song>("Music/Half Bit"));
        }

        #endregion Initialization

        #region Update

        /// <summary>
        /// Handles input for leaving the ending screen.
        /// </summary>
        private void HandleInput()
        {
            // Check for input
            KeyboardState keyboardState = Keyboard.GetState();
            GamePadState gamePadState = GamePad.GetState(ActivePlayerIndex.ActiveIndex);

            // B is ignored until the display timer in Update has set allowBackSelection.
            if (allowBackSelection)
            {
                if (keyboardState.IsKeyDown(Keys.B) || gamePadState.IsButtonDown(Buttons.B))
                {
                    // No code in this class clears isBackSelected; callers see it through
                    // IsBackSelected.
                    isBackSelected = true;
                    allowBackSelection = false;
                }
            }
        }

        public void Dispose()
        {
            // Unloads every asset loaded through this screen's manager, including the cast
            // textures, the font and the song.
            Content.Unload();
        }

        public void Update(GameTime gameTime)
        {
            // Input is read before the timers advance, so on the update in which displayTime
            // reaches zero B is not yet accepted; it takes effect from the next update.
            HandleInput();

            float timeElapsedInSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // To allow the user to "bail out" of this screen
            // require some time to pass
            if (displayTime >= 0.0f)
            {
                // Clamping keeps the timer at zero rather than negative: with 0.2 s left and a
                // 0.25 s frame it becomes 0 and back selection opens.
                displayTime = Math.Max(0.0f, displayTime - timeElapsedInSeconds);
                if (displayTime <= 0.0f)
                {
                    allowBackSelection = true;
                }
            }

            // Have waited for a little while
            if (castDelayTime >= 0.0f && !reachedEndOfCast)
            {
                // At 60 updates per second this reaches zero after about 180 updates, three
                // seconds in, and the roll starts.
                castDelayTime = Math.Max(0.0f, castDelayTime - timeElapsedInSeconds);
                if (castDelayTime <= 0.0f)
                {
                    displayCast = true;
                }
            }

            // Each member goes through three phases: it moves in until X reaches the center, rests
            // there for castDisplayTime, then moves out until X passes twice the center, the
            // viewport's right edge. Example: at 1280 wide the center is 640, so a member takes
            // 3.2 s in at 200 px/s, rests 2 s and takes 3.2 s out, about 8.4 s each and roughly
            // 143 s for all 17.
            if (displayCast && !reachedEndOfCast)
            {
                if (currCastPosition.X < centerPosition.X)
                {
                    currCastPosition.X += CastMoveSpeed * timeElapsedInSeconds;
                    currCastAnimation = castAnimations[currAnimationPairIndex].MoveAnimation;
                    enemySprite.PlayAnimation(currCastAnimation);
                }

                // This check runs in the same update as the step above, so the frame that carries
                // X past the center already starts the rest and switches to the idle animation.
                if (currCastPosition.X >= centerPosition.X)
                {
                    // If we've arrived at the destination, delay a bit
                    if (castDisplayTime > 0.0f)
                    {
                        castDisplayTime = Math.Max(0.0f, castDisplayTime - timeElapsedInSeconds);

                        currCastAnimation = castAnimations[currAnimationPairIndex].IdleAnimation;
                        enemySprite.PlayAnimation(currCastAnimation);
                    }
                    else
                    {
                        // After the rest, X keeps rising past the center, so the first check no
                        // longer fires and only this branch moves the member.
                        currCastPosition.X += CastMoveSpeed * timeElapsedInSeconds;
                        currCastAnimation = castAnimations[currAnimationPairIndex].MoveAnimation;
                        enemySprite.PlayAnimation(currCastAnimation);

                        if (currCastPosition.X > 2 * centerPosition.X)
                        {
                            // Move onto the next
                            currAnimationPairIndex++;

                            // Back to the left edge, with the rest time restored for the next
                            // member.
                            currCastPosition.X = 0;
                            castDisplayTime = MinCastDisplayTime;

                            // After the 17th member leaves, both flags change in this step, so
                            // neither Update nor Draw uses the out-of-range index.
                            if (currAnimationPairIndex >= castAnimations.Count())
                            {
                                // Stop running the Cast
                                displayCast = false;
                                reachedEndOfCast = true;
                            }
                        }
                    }
                }
            }
        }

        #endregion Update

        #region Draw

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();

            // linesToSkip divides the viewport height to set where the score text starts: a
            // quarter of the way down for the short ending, a sixth for the expanded one. Because
            // Height and linesToSkip are both ints the division truncates; 720 high gives 180 or
            // 120.
            int linesToSkip = 4;
            if (showExpandedEnding)
            {
                linesToSkip = 6;
            }

            float halfHeight = spriteBatch.GraphicsDevice.Viewport.Height / linesToSkip;
            int halfWidth = spriteBatch.GraphicsDevice.Viewport.Width / 2;
            

            // Center coordinates for where to have
            // the enemies display before the game's end
            centerPosition = new Vector2(
                spriteBatch.GraphicsDevice.Viewport.Width / 2,
                spriteBatch.GraphicsDevice.Viewport.Height / 4
                );

            
            string endingText = String.Format(EndingText, totalScore);
            Vector2 textSize = endingFont.MeasureString(endingText);

            // Subtracting half the measured width centers the text on the viewport, with the half
            // width truncated to whole pixels.
            float x = halfWidth - (int)(textSize.X / 2);
            
            Vector2 position = new Vector2(x, halfHeight);

            spriteBatch.DrawString(
                endingFont, 
                endingText, 
                position, 
                Color.White);
            
            // The celebrating player is placed half a frame width past the right end of the text
            // and one frame height below the text's top.
            position = new Vector2(
                x + textSize.X + (celebrateAnimation.FrameWidth / 2),
                halfHeight + celebrateAnimation.FrameHeight);

            playerSprite.Draw(gameTime, spriteBatch, position, SpriteEffects.None);

            // Moves down by the text's height plus a sixteenth of the viewport height (45 px at
            // 720 high) before the next line.
            halfHeight += textSize.Y + spriteBatch.GraphicsDevice.Viewport.Height / 16;

            if (showExpandedEnding)
            {
                textSize = endingFont.MeasureString(ExpandedEndingMessage);
                x = halfWidth - (int)(textSize.X / 2);
                position = new Vector2(x, halfHeight);

                spriteBatch.DrawString(endingFont,
                                       ExpandedEndingMessage,
                                       position,
                                       Color.White);

                if (displayCast)
                {
                    // Also want to draw the Cast - or at least the currently Cast
                    halfHeight += spriteBatch.GraphicsDevice.Viewport.Height / 16;
                    textSize = endingFont.MeasureString(CastMessage);
                    x = halfWidth - (int)(textSize.X / 2);
                    position = new Vector2(x, halfHeight);

                    spriteBatch.DrawString(endingFont,
                                           CastMessage,
                                           position,
                                           Color.White);

                    halfHeight += spriteBatch.GraphicsDevice.Viewport.Height / 8;

                    // Draw the enemy
                    halfHeight += spriteBatch.GraphicsDevice.Viewport.Height / 16;

                    // Skips the enemy if Update has not yet chosen an animation.
                    if (currCastAnimation != null)
                    {
                        // X comes from Update while Y follows the running layout height; the
                        // sprite is mirrored horizontally.
                        enemySprite.Draw(gameTime,
                                         spriteBatch,
                                         new Vector2(currCastPosition.X, halfHeight),
                                         SpriteEffects.FlipHorizontally);
                    }

                    halfHeight += spriteBatch.GraphicsDevice.Viewport.Height / 32;

                    // The member's name is centered a thirty-second of the viewport height below
                    // the sprite's line.
                    textSize = endingFont.MeasureString(castAnimations[currAnimationPairIndex].Name);
                    x = halfWidth - (int)(textSize.X / 2);
                    position = new Vector2(x, halfHeight);

                    spriteBatch.DrawString(endingFont,
                                         castAnimations[currAnimationPairIndex].Name,
                                         position,
                                         Color.White);
                }
                else
                {
                    // If not displaying the cast, still need to skip lines
                    halfHeight += spriteBatch.GraphicsDevice.Viewport.Height / 16;
                    // These steps add the same amounts as the cast branch, 1/16 + 1/8 + 1/16 +
                    // 1/32 of the height (45 + 90 + 45 + 22 = 202 px at 720 high), so the return
                    // prompt sits at the same height whether or not a member is showing.
                    halfHeight += spriteBatch.GraphicsDevice.Viewport.Height / 8;

                    halfHeight += spriteBatch.GraphicsDevice.Viewport.Height / 16;

                    halfHeight += spriteBatch.GraphicsDevice.Viewport.Height / 32;
                }
            }
            else
            {
                textSize = endingFont.MeasureString(ShortEndingMessage);
                x = halfWidth - (int)(textSize.X / 2);
                position = new Vector2(x, halfHeight);

                spriteBatch.DrawString(endingFont,
                                       ShortEndingMessage,
                                       position,
                                       Color.White);
            }

            // The return prompt appears only once input is accepted, an eighth of the viewport
            // height below the last line, in red.
            if (allowBackSelection)
            {
                Vector2 returnSize = endingFont.MeasureString(ReturnText);

                halfHeight += spriteBatch.GraphicsDevice.Viewport.Height / 8;
                x = halfWidth - (int)(returnSize.X / 2);
                position = new Vector2(x, halfHeight);

                spriteBatch.DrawString(endingFont,
                                       ReturnText,
                                       position,
                                       Color.Red);
            }

            spriteBatch.End();
        }

        #endregion Draw
    }
}
