/*
 * Drives the title screen as a small state machine: Update reads input only while no selection is
 * pending, and Draw renders whichever of the four modes is current. Picking a menu option starts a
 * one-second blink timer. The blink timer is shared by the press-start prompt and the menu, and
 * only when it runs out does the highlighted option's value take effect. How To Play and Credits
 * switch the screen mode, while Continue, Start and Exit only set flags that the owner reads
 * through the read-only properties. The current and previous keyboard and gamepad states are kept
 * in fields so that presses can be told apart from held buttons. The active pad is the one chosen
 * on the press-start screen.
 */
using System;
using System.Collections.Generic;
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
    /// Owns its own ContentManager, so every texture, font and sound loaded here is released
    /// together by Dispose.
    /// </summary>
    public class TitleScreen : IUpdateable, IDisposable
    {
        /// <summary>
        /// Static initializers may read returnButton and startButton even though those are declared
        /// later, because both are compile-time constants; this gives "Press B to return to the
        /// Main Menu" and "Press Start".
        /// </summary>
        private static string ReturnText = String.Format("Press {0} to return to the Main Menu", returnButton);
        private static string PressStartText = String.Format("Press {0}", startButton);
        /// <summary>
        /// Length of the blink after a selection, in seconds; Update compares currBlinkTime against
        /// it before acting on the choice.
        /// </summary>
        private const float MaxBlinkTime = 1f;//time in seconds (set >= to 1 second to see menu selection before display changes
        private const string activateButton = "Up";
        private const string crouchButton = "Down";
        private const string throwButton = "X";//attack/throw weapon
        private const string jumpButton = "A";//confirm/jump
        private const string returnButton = "B";//back
        private const string startButton = "Start";
        private ContentManager content;//Content mgr (loads content)
        private SoundEffect selectedSound;//Sound playback when menu option selected
        private SoundEffect changeSound;//Sound playback when menu selection changes
        private string selectedValue;//value of last menu option selected
        private bool isStartSelected;//Start option selected flag
        private bool isContinueSelected;//Continue option selected flag
        /// <summary>
        /// Set from outside through ShowContinue; the setter also inserts the Continue option into
        /// the menu.
        /// </summary>
        private bool showContinue;//Display Continue option in menu (true if previously saved game exists)
        private bool isExitSelected;//Exit option selected flag
        private SpriteFont menuFont;//Font used in menu options
        private SpriteFont infoMedFont;//Font used in info text
        private SpriteFont infoSmallFont;//Font used in info text
        private Texture2D background;//Texture (background/bitmap) used in Title Screen

        /// <summary>
        /// Menu is the starting mode unless the constructor is asked to show the press-start prompt
        /// first.
        /// </summary>
        private TitleScreenMode titleScreenMode = TitleScreenMode.Menu;//Title screen display mode
        /// <summary>
        /// Must stay in step with the single option whose IsHighlighted is true, because
        /// ChangeMenuOption clears the flag at this index before moving it.
        /// </summary>
        private int currIndex = 0;//Index pointer to currently highlited menu option - list[index]
        private bool isMenuOptionSelected = false;//Menu option selected flag
        private bool isPressStartSelected = false;//Start option selected flag
        private float currBlinkTime = 0f;//Current blink time
        private bool isBackSelected = false;//Back option selected flag
        /// <summary>
        /// Lets B act once per hold: HandleInfoScreenInput clears this when B is taken and sets it
        /// again on a later frame.
        /// </summary>
        private bool allowBackSelection = true;//Flag to allow previously held button to be released before "back" logic actually executes
        //Controller/Input
        private KeyboardState keyboardState;
        private GamePadState gamepadState;
        private GamePadState previousGamePadState;
        private KeyboardState prevKeyboardState;
        //Used to tweak position of analog sticks for movement
        private float MovementScale = 1.0f;
        //Focusable Menu Options
        private List<MenuOption> menuOptions = new List<MenuOption>();
        /// <summary>
        /// Edge gate for Up and Down, which are read as held states: the first frame of a hold
        /// moves the highlight, and later frames are ignored until a frame with no direction sets
        /// this back to true.
        /// </summary>
        private bool allowMenuChange = true;
        //Text Options
        private List<InfoSection> howToPlayTextSections = new List<InfoSection>();
        private List<InfoSection> creditsTextSections = new List<InfoSection>();
        
        //local classes
        private class InfoSection
        {
            private string header;
            public string Header
            {
                get { return header; }
                set { header = value; }
            }
            private List<string> lines = new List<string>();
            public List<string> Lines
            {
                get { return lines; }
                set { lines = value; }
            }
            /// <summary>
            /// Keeps the caller's list object itself, so later changes to that list show up in the
            /// section.
            /// </summary>
            public InfoSection(string header,List<string> lines)
            {
                this.header = header;
                this.lines = lines;
            }   
        }          
        //properties

        public string SelectedValue
        {
            get { return selectedValue; }
            set { selectedValue = value; }
        }

        public bool IsStartSelected
        {
            get { return isStartSelected; }
        }

        public bool IsContinueSelected
        {
            get { return isContinueSelected; }
        }

        public bool ShowContinue
        {
            get { return showContinue; }
            // Only a true value changes the menu; the Continue option is inserted at most once
            // because AdjustMenuForContinue checks for it first.
            set { showContinue = value; AdjustMenuForContinue(); }
        }

        public bool IsExitSelected
        {
            get { return isExitSelected; }
        }

        public bool IsBackSelected
        {
            get { return isBackSelected; }
        }

        public ContentManager Content
        {
            get { return content; }
            set { content = value; }
        }
        /// <summary>
        /// Type of screen title will display.
        /// TitleScreenMode.PressStart
        /// TitleScreenMode.Menu
        /// TitleScreenMode.HowToPlay
        /// TitleScreenMode.Credits
        /// </summary>
        private enum TitleScreenMode
        { 
            PressStart,
            Menu,
            HowToPlay,
            Credits
        }
        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <param name="game"></param>
        public TitleScreen(IServiceProvider serviceProvider, PlatformerGame game, bool showPressStart)
        {

            // The "Content" root applies to every asset path below, so "Fonts/MenuOption" is read
            // from Content/Fonts.
            content = new ContentManager(serviceProvider, "Content");
            //graphics
            background   = content.Load<Texture2D>(@"Backgrounds\TitleScreen");
            menuFont     = content.Load<SpriteFont>("Fonts/MenuOption");
            infoMedFont = content.Load<SpriteFont>("Fonts/InfoMed");
            infoSmallFont = content.Load<SpriteFont>("Fonts/InfoSmall");
            //sounds
            selectedSound = content.Load<SoundEffect>("Sounds/EchoedChime");
            changeSound = content.Load<SoundEffect>(@"Sounds/Change");
            //Screen Mode
            if (showPressStart)
            {
                // With the prompt shown, Update ignores the menu until Start or Space has been
                // pressed and the blink has run its course.
                isPressStartSelected = false;
                titleScreenMode = TitleScreenMode.PressStart;
            }

            //Init menu options
            InitializeMenuOptions();
            //music
            MediaPlayer.IsRepeating = true;
            // The song loops until something else stops the MediaPlayer, because IsRepeating is
            // set just before Play.
            MediaPlayer.Play(content.Load<Song>("Music/Final Count_Edit"));
            //controller/keyboard
            keyboardState = Keyboard.GetState();
            // Seeds the current states so that the first HandleMenuInput call has a previous frame
            // to compare against; until HandlePressStartInput picks a pad, this reads whatever
            // ActiveIndex already holds.
            gamepadState = GamePad.GetState(ActivePlayerIndex.ActiveIndex);

            //Create How To Play
            List<String> controlsList = new List<string>();
                // The button names come from the same constants that build ReturnText and
                // PressStartText, so a change to a constant updates both the prompts and this help
                // text.
                controlsList.Add(string.Format("Press {0} To jump",jumpButton));
                controlsList.Add(string.Format("Press {0} To crouch",crouchButton));
                controlsList.Add(string.Format("Press {0} To: read signs, activate switches, open chests, enter doorways and teleports",activateButton));
                controlsList.Add(string.Format("Press {0} to throw weapons", throwButton));
            InfoSection controlsSection = new InfoSection("Controls",controlsList);
            howToPlayTextSections.Add(controlsSection);

            List<string> tipsList = new List<string>();
                tipsList.Add("Collecting 100 coins earns a free life");
                tipsList.Add("Find a 'Heart Up' to increase life hearts");
                tipsList.Add("Most enemies can be jumped on (unless they look harmful)");
                tipsList.Add("Find all relics for the true ending");
                tipsList.Add("Progress is automatically saved after completing a level");
                tipsList.Add("Note: If the storage device is not selected or removed during gameplay, progress will not be saved.");
            InfoSection tipsSection = new InfoSection("Game Tips",tipsList);
            howToPlayTextSections.Add(tipsSection);

            //Create Credits
            List<string> gameCreditsList = new  List<string>();
                gameCreditsList.Add("Robin Prinenex");
            InfoSection gameCreditsSection = new InfoSection("Programming / Design / Graphics / Sound and Music Editing", gameCreditsList);
            creditsTextSections.Add(gameCreditsSection);

            List<string> musicCreditsList = new List<string>();
                musicCreditsList.Add("Tracks:BlockMan, Dragon And Toast, Enter the Party, Exotics, Final Count, Half Bit,");
                musicCreditsList.Add("Hand Balance Redux, Mistake the Getaway, Quinns Song-The Dance Begins, Variations on Egmont");
            InfoSection musicCreditsSection = new InfoSection("Music: All tracks by Kevin MacLeod (incompetech.com)", musicCreditsList);
            creditsTextSections.Add(musicCreditsSection);

            List<string> soundEffectsCreditsList = new List<string>();
                soundEffectsCreditsList.Add("This game uses these sounds from freesound.org:");
                soundEffectsCreditsList.Add("(Please note that most sounds were edited by Robin Prinenex)");
                soundEffectsCreditsList.Add("'14' by fxcontrib01, 'flapping-sound' by fxcontrib02, 'Swoosh_5' by fxcontrib03, 'Grunts' by fxcontrib04, ");
                soundEffectsCreditsList.Add("'sf3_sfx_menu_select_L', 'sf3_sfx_menu_validate' by fxcontrib05, '1UP' by fxcontrib06, 'cf_FX_batch_jingle_glock_N_kloing' by fxcontrib07, ");
                soundEffectsCreditsList.Add("'gulping-liquid' by fxcontrib08, 'F01B' by fxcontrib09, 'Filth_squash' by fxcontrib10, 'phaser' by fxcontrib11, 'cinderblockmove' by fxcontrib12, ");
                soundEffectsCreditsList.Add("'punches' by fxcontrib13, 'JM_FX_Fireball_01' by fxcontrib14, 'water_splash_18' by fxcontrib15, 'buttonchime02up' by fxcontrib16, ");
                soundEffectsCreditsList.Add("'Stein_Aufschlag_mit_langem_Decay_03' by fxcontrib17, 'deathb', 'deathd', 'painb' by fxcontrib18, 'dog-growl' by fxcontrib19, ");
                soundEffectsCreditsList.Add("'dorm_door_opening' by fxcontrib20, 'Swishes' by fxcontrib21, 'ORGAN_BRASS_END_IN_G_001' by fxcontrib22, 'Boink_v3' by fxcontrib23, ");
                soundEffectsCreditsList.Add("'btn072', 'port', 'teleport' by fxcontrib24, 'foley_cable_whoosh_air_001' by fxcontrib25.example,");
                soundEffectsCreditsList.Add("'Evil_Laughs_Demonic_Echos' by fxcontrib26, 'Fisher_Price3 ' by fxcontrib27");
            InfoSection soundEffectsCreditsSection = new InfoSection("Sound Effects",soundEffectsCreditsList);
            creditsTextSections.Add(soundEffectsCreditsSection);

            List<string> specialThanksCreditsList = new List<string>();
                specialThanksCreditsList.Add("My wife Dana, son Milo, and daughter Ivy");
                specialThanksCreditsList.Add("The Testers Pat, Nora, and Leo Prinenex ;) ");
            InfoSection specialThanksCreditsSection = new InfoSection("Special Thanks",specialThanksCreditsList);
            creditsTextSections.Add(specialThanksCreditsSection);


        }
        /// <summary>
        /// Handles input according to current screen
        /// </summary>
        private void HandleInput()
        {
            //Screen options
            switch (titleScreenMode)
            { 
                case TitleScreenMode.PressStart:
                    HandlePressStartInput();
                    break;

                case TitleScreenMode.Menu:
                    HandleMenuInput();
                    break;

                case TitleScreenMode.Credits:
                    HandleInfoScreenInput();
                    break;

                case TitleScreenMode.HowToPlay:
                    HandleInfoScreenInput();
                    break;

                // Unreachable with the current enum values, since all four are listed; it falls
                // back to menu input.
                default:
                    HandleMenuInput();
                    break;

            }   
        
        }
        /// <summary>
        /// Conditionally add "continue" menu option to menu options/menu list
        /// if prior game exists
        /// </summary>
        private void AdjustMenuForContinue()
        {
            // A false value leaves the menu unchanged.
            if (showContinue)
            {
                bool optionAlreadyExists = false;
                // Looks up the option by MenuValue rather than display text, so repeated calls
                // with true do not add a second Continue entry.
                foreach (MenuOption mo in menuOptions)
                {
                    if (mo.MenuValue.Equals("Continue"))
                    {
                        optionAlreadyExists = true;
                        break;
                    }
                }
                if (!optionAlreadyExists)
                {
                    // The new option is highlighted at index 0, and currIndex is not touched, so
                    // with the initial currIndex of 0 the highlight index now points at Continue
                    // instead of New Game.
                    menuOptions.Insert(0, new MenuOption("Continue", "Continue",true));
                    // Clears the highlight from every other option, so only the new Continue entry
                    // stays highlighted.
                    foreach (MenuOption m in menuOptions)
                    {
                        if (!m.MenuValue.Equals("Continue"))
                        {
                            m.IsHighlighted = false;
                        }
                    }

                }
            }
        }
        /// <summary>
        /// handle player input for main menu
        /// </summary>
        private void HandleMenuInput()
        {
            // The old current states become the previous ones before fresh states are read;
            // comparing the two finds the single frame in which Space or A goes down.
            previousGamePadState = gamepadState;
            prevKeyboardState = keyboardState;
            keyboardState = Keyboard.GetState();
            gamepadState = GamePad.GetState(ActivePlayerIndex.ActiveIndex);

            // Stick Y is positive when pushed up, so a value of 0.5 or more counts as Up and -0.5
            // or less counts as Down below.
            float movement = gamepadState.ThumbSticks.Left.Y * MovementScale;

            // Confirm is tested first and returns at once, so a direction held on the same frame
            // is ignored; once isMenuOptionSelected is true, Update stops calling HandleInput
            // until the blink ends.
            if ((keyboardState.IsKeyDown(Keys.Space) &&
                prevKeyboardState.IsKeyUp(Keys.Space)) ||
                (gamepadState.IsButtonDown(Buttons.A) &&
                previousGamePadState.IsButtonUp(Buttons.A)))
            {
                //see currently hlight option also
                isMenuOptionSelected = true;
                selectedSound.Play();
                return;
            }

            // Up key
            else if (keyboardState.IsKeyDown(Keys.Up) || movement >= .5 || gamepadState.IsButtonDown(Buttons.DPadUp))
            {
                // ChangeMenuOption still sees the old allowMenuChange value, so only the first
                // frame of a hold moves the highlight; clearing the flag afterwards blocks the
                // rest of the hold.
                ChangeMenuOption(MovementDirection.LeftOrUp);
                allowMenuChange = false;
            }
            // Down key
            else if (keyboardState.IsKeyDown(Keys.Down) || movement <= -.5 || gamepadState.IsButtonDown(Buttons.DPadDown))
            {
                ChangeMenuOption(MovementDirection.RightOrDown);
                allowMenuChange = false;
            }
            else
            {
                // Any frame with no direction held re-arms movement, so the next Up or Down press
                // moves the highlight again.
                allowMenuChange = true;
            }

        }
        private void HandlePressStartInput()
        {
            // The pad loop returns as soon as it finds a match, so the keyboard is checked only
            // when no connected pad is holding Start.
            bool playerFound = true;

            //game pad
            // PlayerIndex is stepped through its integer value; the pad that first presses Start
            // becomes the active player for every later input read.
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i = ((PlayerIndex)(((int)i) + 1)))
            {
                // Start is read as a held state, not as a fresh press, so a pad that is already
                // holding Start is taken on the first frame it is polled.
                GamePadState gps = GamePad.GetState(i);
                if (gps.IsConnected)
                {
                    if (gps.IsButtonDown(Buttons.Start))
                    {
                        ActivePlayerIndex.ActiveIndex = i;
                        isPressStartSelected = true;
                        selectedSound.Play();
                        return;
                    }
                }
            }
            //else set keyboard as default
            if (playerFound)
            {
                // These are the same fields HandleMenuInput uses, so a Space press made here is
                // still recorded as down when the menu starts; holding Space into the menu
                // therefore does not count as a new confirm.
                prevKeyboardState = keyboardState;
                keyboardState = Keyboard.GetState();
                if (keyboardState.IsKeyDown(Keys.Space) && prevKeyboardState.IsKeyUp(Keys.Space))
                {
                    isPressStartSelected = true;
                    selectedSound.Play();
                    ActivePlayerIndex.ActiveIndex = PlayerIndex.One;
                }
            }
        }
        private void HandleInfoScreenInput()
        {
            // A back press recorded on the previous call takes effect here, one frame later, and
            // re-arms the B gate for the next visit.
            if (isBackSelected)
            {
                titleScreenMode = TitleScreenMode.Menu;
                isBackSelected = false;
                allowBackSelection = true;
            }
            else
            {
                // B is read as a held state from local snapshots, and the shared previous-state
                // fields are left untouched.
                KeyboardState kbs = Keyboard.GetState();
                GamePadState gps = GamePad.GetState(ActivePlayerIndex.ActiveIndex);

                // Once B has been taken, the gate is closed for that frame, and the next call
                // returns to the menu through the branch above.
                if (allowBackSelection)
                {
                    if (kbs.IsKeyDown(Keys.B) || gps.IsButtonDown(Buttons.B))
                    {
                        isBackSelected = true;
                        allowBackSelection = false;
                        selectedSound.Play();
                    }
                }
                else
                {
                    allowBackSelection = true;
                }
            }
        }
        /// <summary>
        /// change current menu option based on user input
        /// </summary>
        /// <param name="direction"></param>
        private void ChangeMenuOption(MovementDirection direction)
        {
            // When a direction is held, HandleMenuInput clears this flag after the first call, so
            // a held key moves only one step.
            if (!allowMenuChange)
            {
                return;
            }

            // At the top of the list an Up press leaves the index where it is: with four options
            // and currIndex 0, the index stays 0, and Down stops at index 3 the same way.
            if (direction == MovementDirection.LeftOrUp && currIndex > 0)
            {
                menuOptions[currIndex].IsHighlighted = false;
                currIndex -= 1;
                menuOptions[currIndex].IsHighlighted = true;

            }
            else if (direction == MovementDirection.RightOrDown && currIndex + 1 < this.menuOptions.Count)
            {
                menuOptions[currIndex].IsHighlighted = false;
                currIndex += 1;
                menuOptions[currIndex].IsHighlighted = true;
            }
            // Plays on every permitted move attempt, including an attempt at either end of the
            // list where the highlight does not move.
            changeSound.Play();
        }
        /// <summary>
        /// create normal focusable menu options to player
        /// </summary>
        private void InitializeMenuOptions()
        {
            //note: first item highlited on startup is (TOP) first one added in this block
            this.menuOptions.Add(new MenuOption("New Game", startButton, true));
            // Apart from New Game, each option uses its display text as its value; New Game uses
            // startButton, "Start", which is the case Update matches.
            this.menuOptions.Add(new MenuOption("How To Play", "How To Play", false));
            this.menuOptions.Add(new MenuOption("Credits", "Credits", false));
            this.menuOptions.Add(new MenuOption("Exit", "Exit", false));
        }

        /// <summary>
        /// Cleanup entities in Menu System
        /// </summary>
        public void Dispose()
        {
            // Releases every asset loaded through Content, which is the manager made in the
            // constructor unless the setter has replaced it.
            Content.Unload();
        }

        /// <summary>
        /// Update state of Screen in menu system
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(GameTime gameTime)
        {
            //TitleScreenMode items bypass "option selected" logic


            switch (titleScreenMode)
            { 
                // Handled here rather than in HandleInput, so that once Start is taken, input
                // stops while the prompt blinks for MaxBlinkTime before the menu appears.
                case TitleScreenMode.PressStart:
                    if (isPressStartSelected == false)
                    {
                        HandlePressStartInput();
                    }
                    else
                    {
                        // With a frame time of 1/60 s, 60 frames bring currBlinkTime to 1.0 and
                        // meet MaxBlinkTime; the reset to zero lets the menu blink start from zero
                        // later.
                        currBlinkTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                        if (currBlinkTime >= MaxBlinkTime)
                        {
                            titleScreenMode = TitleScreenMode.Menu;
                            currBlinkTime = 0f;
                        }
                    }
                    break;

                default:
                    //menu/other screens
                    if (isMenuOptionSelected == false)
                    {
                        this.HandleInput();
                    }
                    else
                    {
                        // This runs while a choice is pending; HandleInput is skipped, so the
                        // highlighted option cannot change while it blinks.
                        currBlinkTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                        if (currBlinkTime >= MaxBlinkTime)
                        {
                            // The value is taken from whichever option has IsHighlighted set, not
                            // from currIndex, so the highlight flags decide what is chosen.
                            foreach (MenuOption mo in menuOptions)
                            {
                                if (mo.IsHighlighted)
                                {
                                    this.SelectedValue = mo.MenuValue;
                                    // Matches MenuValue, the same field AdjustMenuForContinue
                                    // searches by, rather than the display text.
                                    switch (mo.MenuValue)
                                    {
                                        case "Continue":
                                            isContinueSelected = true;
                                            break;
                                        // Matches New Game, whose value is startButton, "Start".
                                        case "Start": 
                                            this.isStartSelected = true;
                                            break;
                                        case "How To Play":
                                            this.titleScreenMode = TitleScreenMode.HowToPlay;
                                            // Clearing the pending selection lets HandleInput run
                                            // again, and it now sends input to
                                            // HandleInfoScreenInput for the new mode.
                                            isMenuOptionSelected = false;
                                            break;
                                        case "Credits":
                                            this.titleScreenMode = TitleScreenMode.Credits;
                                            isMenuOptionSelected = false;
                                            break;
                                        case "Exit":
                                            this.isExitSelected = true;
                                            break;
                                        default:
                                            // Any MenuValue without a case here throws an
                                            // exception once the blink finishes, so a new menu
                                            // option needs a matching case.
                                            throw new Exception("Invalid Menu Option Selected.");
                                    }
                                    // For Continue, Start and Exit, isMenuOptionSelected stays
                                    // true, so input stays paused and this block runs again each
                                    // time another MaxBlinkTime passes, setting the same flag
                                    // again.
                                    currBlinkTime = 0f;
                                }
                            }
                        }
                    }
                    break;

            }


        }
        /// <summary>
        /// Draw Screen based on current mode
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="spriteBatch"></param>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Drawing reads only the mode and flags set by Update; each Draw method calls Begin
            // and End on the batch itself.
            switch (titleScreenMode)
            {
                case TitleScreenMode.PressStart:
                    DrawPressStart(gameTime, spriteBatch);
                    break;
                case TitleScreenMode.Menu:
                    DrawMenu(gameTime, spriteBatch);
                    break;
                case TitleScreenMode.Credits:
                    DrawCredits(gameTime, spriteBatch);
                    break;
                case TitleScreenMode.HowToPlay:
                    DrawHowToPlay(gameTime, spriteBatch);
                    break;
                default:
                    DrawMenu(gameTime, spriteBatch);
                    break;
            }
        }

        public void DrawMenu(GameTime gameTime, SpriteBatch spriteBatch)
        {
            //Blend colors (sets up alpha)
            spriteBatch.Begin();
            //Background
            spriteBatch.Draw(this.background, new Vector2(0, 0), Color.White);
            //Display items
            float nextY = spriteBatch.GraphicsDevice.Viewport.Height / 8 * 5;
            // Viewport.Height and Viewport.Width are ints, so the starting Y above is found by
            // integer division: a 720-pixel height gives 720 / 8 = 90, then 90 * 5 = 450.
            int centerX = spriteBatch.GraphicsDevice.Viewport.Width / 2;
            foreach (MenuOption menuOption in menuOptions)
            {
                Color color = Color.DarkRed;
                String prefix = "";
                if (menuOption.IsHighlighted)
                {
                    // Flips colour every tenth of a second while a choice is pending: at a blink
                    // time of 0.05 s, (int)(0.5) is 0, which is even, so the text is white; at
                    // 0.15 s the value is 1, so it is red.
                    if (isMenuOptionSelected && (int)(currBlinkTime * 10f) % 2 == 0)
                    {
                        color = Color.White;//highlight on and highlight flag on
                    }
                    else
                    {
                        color = Color.Red;//highlighted           
                    }
                    prefix = ">  ";
                }
                String displayValue = menuOption.DisplayText;
                Vector2 measureString = menuFont.MeasureString(displayValue);
                Vector2 measurePrefix = menuFont.MeasureString(prefix);
                // The option text itself stays centred, and the ">  " prefix hangs to its left:
                // with centerX 640, a text width of 200 and a prefix width of 40, X is 640 - 100 -
                // 40 = 500.
                float menuItemX = centerX - (int)(measureString.X / 2) - measurePrefix.X;
                Vector2 menuItemPosition = new Vector2(menuItemX, nextY);
                // Rows advance by 1.2 times the text height, so options of different lengths keep
                // the same spacing.
                spriteBatch.DrawString(menuFont, prefix + displayValue, menuItemPosition, color);
                //next row position
                nextY += (measureString.Y * 1.2f);//1.2 fudge factor pads for addl
            }
            spriteBatch.End();

        }
        public void DrawPressStart(GameTime gameTime, SpriteBatch spriteBatch)
        {
            //Blend colors (sets up alpha)
            spriteBatch.Begin();
            //Background
            spriteBatch.Draw(this.background, new Vector2(0, 0), Color.White);

            //Display items
            float nextY = spriteBatch.GraphicsDevice.Viewport.Height / 8 * 6;
            int centerX = spriteBatch.GraphicsDevice.Viewport.Width / 2;

            Color color = Color.Red;
            // Same tenth-of-a-second blink as the menu, driven by the timer that Update advances
            // once Start has been pressed.
            if (isPressStartSelected && (int)(currBlinkTime * 10f) % 2 == 0)
            {
                color = Color.White;//highlight on and highlight flag on
            }
            else
            {
                color = Color.Red;//highlighted           
            }

            String displayValue = PressStartText;
            Vector2 measureString = menuFont.MeasureString(displayValue);
            // Centred horizontally; the int cast drops half-pixels, so a text width of 301 gives
            // 640 - 150 = 490.
            float menuItemX = centerX - (int)(measureString.X / 2);
            Vector2 menuItemPosition = new Vector2(menuItemX, nextY);
            spriteBatch.DrawString(menuFont, displayValue, menuItemPosition, color);
            spriteBatch.End();

        }

        public void DrawCredits(GameTime gameTime, SpriteBatch spriteBatch)
        {
            //Blend colors (sets up alpha)
            spriteBatch.Begin();
            //Background
            spriteBatch.Draw(this.background, new Vector2(0, 0), Color.Gray);
            //Display items
            float nextY = spriteBatch.GraphicsDevice.Viewport.Height / 8;
            // Credits start higher than How To Play, at an eighth of the height (90 on a 720-pixel
            // screen), to fit the longer list.
            int centerX = spriteBatch.GraphicsDevice.Viewport.Width / 2;
            foreach (InfoSection iSection in creditsTextSections)
            {
                Vector2 measureString = infoMedFont.MeasureString(iSection.Header);
                float menuItemX = centerX - (int)(measureString.X / 2);
                Vector2 menuItemPosition = new Vector2(menuItemX, nextY);

                spriteBatch.DrawString(infoMedFont, iSection.Header, menuItemPosition, Color.White);
                // Each row advances by 7/6 of its height: a 24-pixel header moves nextY down by
                // 28.
                nextY += measureString.Y + (measureString.Y / 6);
                foreach (String line in iSection.Lines)
                {
                    measureString = infoSmallFont.MeasureString(line);
                    menuItemX = centerX - (int)(measureString.X / 2);
                    menuItemPosition = new Vector2(menuItemX, nextY);

                    spriteBatch.DrawString(infoSmallFont, line, menuItemPosition, Color.LightGray);
                    //next row position
                    nextY += (measureString.Y + (measureString.Y / 6));
                }
                // Integer division gives the gap between sections: 720 / 64 = 11 pixels.
                nextY += (spriteBatch.GraphicsDevice.Viewport.Height/64);
            }
            // The return prompt sits directly below the last section, so adding lines pushes it
            // further down and may push it past the bottom of the screen.
            Vector2 measureReturnText = menuFont.MeasureString(ReturnText);
            float returnMenuItemX = centerX - (int)(measureReturnText.X / 2);
            Vector2 returnMenuItemPosition = new Vector2(returnMenuItemX, nextY);
            spriteBatch.DrawString(menuFont, ReturnText, returnMenuItemPosition, Color.Red);

            spriteBatch.End();

        }

        public void DrawHowToPlay(GameTime gameTime, SpriteBatch spriteBatch)
        {
            //Blend colors (sets up alpha)
            spriteBatch.Begin();
            //Background
            spriteBatch.Draw(this.background, new Vector2(0, 0), Color.Gray);
            //Display items
            float nextY = spriteBatch.GraphicsDevice.Viewport.Height / 6;
            int centerX = spriteBatch.GraphicsDevice.Viewport.Width / 2;
            // Same layout as the credits, with looser spacing: it starts at a sixth of the height
            // (120 on a 720-pixel screen), and rows advance by 1.25 times their height.
            foreach (InfoSection iSection in howToPlayTextSections)
            {
                Vector2 measureString = infoMedFont.MeasureString(iSection.Header);
                float menuItemX = centerX - (int)(measureString.X / 2);
                Vector2 menuItemPosition = new Vector2(menuItemX, nextY);

                spriteBatch.DrawString(infoMedFont, iSection.Header, menuItemPosition, Color.White);
                // A 24-pixel header moves nextY down by 24 + 6 = 30.
                nextY += measureString.Y + (measureString.Y/4);
                foreach (String line in iSection.Lines)
                {
                    measureString = infoSmallFont.MeasureString(line);
                    menuItemX = centerX - (int)(measureString.X / 2);
                    menuItemPosition = new Vector2(menuItemX, nextY);

                    spriteBatch.DrawString(infoSmallFont, line, menuItemPosition, Color.LightGray);
                    //next row position
                    nextY += (measureString.Y + (measureString.Y/4));
                }
                // Sections are separated by 720 / 16 = 45 pixels on a 720-pixel screen, four times
                // the credits gap.
                nextY += (spriteBatch.GraphicsDevice.Viewport.Height/16);
            }

            Vector2 measureReturnText = menuFont.MeasureString(ReturnText);
            float returnMenuItemX = centerX - (int)(measureReturnText.X / 2);
            Vector2 returnMenuItemPosition = new Vector2(returnMenuItemX, nextY);
            spriteBatch.DrawString(menuFont, ReturnText, returnMenuItemPosition, Color.Red);

            spriteBatch.End();

        }

    }
}
