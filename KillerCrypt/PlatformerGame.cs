#region Using Statements
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace KillerCrypt
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class PlatformerGame : Microsoft.Xna.Framework.Game
    {
        #region Properties and variable delcarations

        /// <summary>
        /// The amount of time that the "LoadingScreen" will be displayed.
        /// </summary>
        private const float MinLoadDisplayTime = 1.0f;

        /// <summary>
        /// The ending name
        /// </summary>
        private const string EndingName = "Ending";

        /// <summary>
        /// The target frame rate.
        /// </summary>
        private const int TargetFrameRate = 60;

        /// <summary>
        /// The backbuffer width.
        /// </summary>
        private const int BackBufferWidth = 1280;

        /// <summary>
        /// The backbuffer height.
        /// </summary>
        private const int BackBufferHeight = 720;

        /// <summary>
        /// The gamepad button used to continue.
        /// </summary>
        private const Buttons ContinueButton = Buttons.A;

        /// <summary>
        /// The max you died overlay display time
        /// </summary>
        protected const float MaxYouDiedOverlayDisplayTime = 2f;

        /// <summary>
        /// The max game over overlay display time
        /// </summary>
        protected const float MaxGameOverOverlayDisplayTime = 5F;

        /// <summary>
        /// The save file name
        /// </summary>
        private const string saveFileName = "killercrypt.sav";

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        GameState gameState;

        private ContentManager levelContent;

        private bool showPressStart = true;
        private TitleScreen titleScreen;
        private Texture2D loadScreen;
        private Ending ending;
        private Intro intro;
        private Texture2D itemBox;
        private Texture2D heart;
        private Texture2D emptyHeart;
        private PauseOverlay pauseOverlay = new PauseOverlay();

        private Level currLevel;
        private StageMetaData currStageMetaData;
        private float loadDisplayTime = MinLoadDisplayTime;
        private bool needToLoadLevel = true;
        private bool wasContinuePressed;
        private bool isPaused;
        private bool allowPauseUnpause;
        private int currNumberOfRelics;
        private int currNumberOfCollectedRelics = 0;

        private SoundEffect stageSummaryChime;

        private readonly Color HudTextColor = Color.White;
        private readonly string INITIAL_STAGE = "Stage1";

        String currStageName;
        TimeSpan currDrawStageNameTime = TimeSpan.FromSeconds(0);
        StageSummary currStageSummary = new StageSummary();

        /// <summary>
        /// The player
        /// </summary>
        Player player;
        /// <summary>
        /// The hud font
        /// </summary>
        SpriteFont hudFont;
        /// <summary>
        /// The stage name font
        /// </summary>
        SpriteFont stageNameFont;
        /// <summary>
        /// The stage cleared overlay
        /// </summary>
        Texture2D stageClearOverlay;
        /// <summary>
        /// The game over overlay
        /// </summary>
        Texture2D gameOverOverlay;
        /// <summary>
        /// The died overlay
        /// </summary>
        Texture2D diedOverlay;
        /// <summary>
        /// The paused overlay
        /// </summary>
        Texture2D pausedOverlay;
        /// <summary>
        /// The display time
        /// </summary>
        protected float displayTime;
        /// <summary>
        /// The warning time
        /// </summary>
        static readonly TimeSpan WarningTime = TimeSpan.FromSeconds(30);
        /// <summary>
        /// The maximum draw stage name time
        /// </summary>
        static readonly TimeSpan MaxDrawStageNameTime = TimeSpan.FromSeconds(4);
        /// <summary>
        /// The allow return to title screen
        /// </summary>
        private bool allowReturnToTitleScreen;

        object stateobj;
        private static bool GameSaveRequested = false;
        private static SaveGameData saveData;

        StorageDevice device;
        IAsyncResult result;

        /// <summary>
        /// Gets or sets the level content.
        /// </summary>
        /// <value>
        /// The level content.
        /// </value>
        public ContentManager LevelContent
        {
            get { return levelContent; }
            set { levelContent = value; }
        }

        GamePadState gamepadState;
        KeyboardState keyboardState;
        Dictionary<string, Level> currLevelSet = new Dictionary<string, Level>();

        #endregion

        #region Initialization

        /// <summary>
        /// Constructs a new PlatformerGame.
        /// </summary>
        public PlatformerGame()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = BackBufferWidth;
            graphics.PreferredBackBufferHeight = BackBufferHeight;
            Content.RootDirectory = "Content";

            // Create the components.
            Components.Add(new GamerServicesComponent(this));

            // See Game for more information.
            TargetElapsedTime = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / TargetFrameRate);
        }

        /// <summary>
        /// Loads graphics content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch object.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            // Load Various Content

            // Load the screens
            loadScreen = Content.Load<Texture2D>("Backgrounds\\TitleScreenPlain");

            stageSummaryChime = Content.Load<SoundEffect>("Sounds\\StageSummaryChime");

            // Load the fonts
            hudFont = Content.Load<SpriteFont>("Fonts/Hud");
            stageNameFont = Content.Load<SpriteFont>("Fonts/StageName");

            // Load the overlays
            stageClearOverlay = Content.Load<Texture2D>("Overlays/stage_cleared");
            gameOverOverlay = Content.Load<Texture2D>("Overlays/game_over");
            diedOverlay = Content.Load<Texture2D>("Overlays/you_died");
            pausedOverlay = Content.Load<Texture2D>("Overlays/paused");

            // Load items
            itemBox = Content.Load<Texture2D>("Hud/Box");
            heart = Content.Load<Texture2D>("Sprites/HudHeart");
            emptyHeart = Content.Load<Texture2D>("Sprites/EmptyHeart");
        }

        private void CheckGameSaveDevice()
        {

            // Runs every title-screen frame, but the static flag keeps the selector from being
            // shown more than once; it is cleared only if BeginShowSelector throws, which lets a
            // later frame try again.
            if (!Guide.IsVisible && !GameSaveRequested)
            {
                try
                {
                    GameSaveRequested = true;
                    stateobj = "Get Save Device for Player";
                    StorageDevice.BeginShowSelector(GetDevice, stateobj);
                }
                catch
                {
                    GameSaveRequested = false;
                    device = null;
                }
            }

        }

        /// <summary>
        /// Completion callback for BeginShowSelector; device stays null if the player cancels, and
        /// then no save data is loaded and Continue is never offered.
        /// </summary>
        private void GetDevice(IAsyncResult result)
        {
            
            device = StorageDevice.EndShowSelector(result);
            if ((device != null) && (device.IsConnected))
            {
                // Load the Save data
                LoadSaveData(device);
            }

        }

        /// <summary>
        /// Saves the game.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="saveData">The save data.</param>
        private static void SaveGame(StorageDevice device, SaveGameData saveData)
        {
            // Returns without writing unless the storage selector has been requested at least
            // once, which happens only from the title screen.
            if (!GameSaveRequested) return;

            // Make sure device is valid
            if ((device == null) || (!device.IsConnected))
            {
                device = null;
                System.Console.WriteLine("No save device set.");
                return;
            }

            try
            {
                IAsyncResult saveresult = device.BeginOpenContainer("KillerCrypt", null, null);

                // Wait for the WaitHandle to become signaled.
                saveresult.AsyncWaitHandle.WaitOne();

                using StorageContainer container = device.EndOpenContainer(saveresult);

                // Open a file
                using Stream file = container.OpenFile(saveFileName, FileMode.Create);

                // Convert the object to XML data and put it in the stream
                XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));
                serializer.Serialize(file, saveData);

                // Close the file
                file.Close();

                // Dispose the container, to commit changes
                container.Dispose();

            }
            catch (Exception)
            { 
            }                        
        }

        /// <summary>
        /// Loads the save data.
        /// </summary>
        /// <param name="device">The device.</param>
        private static void LoadSaveData(StorageDevice device)
        {
            // Make sure device is valid
            if ((device == null) || (!device.IsConnected))
            {
                device = null;
                System.Console.WriteLine("No save device set.");
                return;
            }

            try
            {
                // Open a storage container
                IAsyncResult result = device.BeginOpenContainer("KillerCrypt", null, null);

                // Wait for the WaitHandle to become signaled.
                result.AsyncWaitHandle.WaitOne();
                using StorageContainer container = device.EndOpenContainer(result);

                if (!container.FileExists(saveFileName))
                {
                    System.Console.WriteLine("No save found.");
                    container.Dispose();
                    return;
                }

                // Open the file
                using Stream file = container.OpenFile(saveFileName, FileMode.Open, FileAccess.Read);

                // Convert the XML data back into an object
                XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));
                // saveData is static and read by the title screen to decide whether to offer
                // Continue; if deserialization throws, it keeps its earlier value.
                saveData = (SaveGameData)serializer.Deserialize(file);

                // Close the file
                file.Close();

                // Dispose the container
                container.Dispose();
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Changes the state.
        /// </summary>
        /// <param name="newGameState">New state of the game.</param>
        public void ChangeState(GameState newGameState)
        {
            // Every transition must go to a different state; asking for the current one throws, so
            // callers must not request the same state twice in a row.
            if (gameState == newGameState)
            {
                throw new System.ArgumentException("New Game State should not match previous Game State.");
            }

            switch (newGameState)
            {
                case GameState.PlayGame:
                    gameState = newGameState;
                    break;
                case GameState.LoadingScreen:
                    // Leaving the intro disposes it here; ResetLoadingScreenVars makes
                    // UpdateLoadingScreen load a level and wait the full MinLoadDisplayTime again.
                    if (intro != null)
                    {
                        intro.Dispose();
                        intro = null;
                    }
                    ResetLoadingScreenVars();
                    gameState = newGameState;
                    break;
                case GameState.Intro:
                    gameState = newGameState;
                    if (intro != null)
                    {
                        intro.Dispose();
                        intro = null;
                    }
                    intro = new Intro(Services);
                    break;
                // DisposeCurrentLevels sets currLevel to null, so the next LoadingScreen takes the
                // new-game or continue path rather than NextStage. The title screen is rebuilt
                // with showPressStart false.
                case GameState.TitleScreen:                                          
                    DisposeCurrentLevels();
                    if (ending != null)
                    {
                        ending.Dispose();
                        ending = null;
                    }
                    gameState = newGameState;
                    if (titleScreen != null)
                    {
                        titleScreen.Dispose();
                        titleScreen = null;
                    }
                    titleScreen = new TitleScreen(Services, this, false);
                    break;
                case GameState.Ending:

                    // Compute the numbers
                    currNumberOfRelics += GetRelicCountForCurrentStage();
                    currNumberOfCollectedRelics += GetCollectedRelicCountForCurrentStage();

                    // See if the player got them all
                    bool gotAllRelics = false;
                    if (currNumberOfCollectedRelics == currNumberOfRelics)
                    {
                        gotAllRelics = true;
                    }

                    // Dispose
                    DisposeCurrentLevels();

                    gameState = newGameState;
                    // player must already exist here; Ending is only reached from play, after a
                    // stage has been loaded.
                    ending = new Ending(Services, gotAllRelics, player.TotalScore);
                    break;
                default:
                    throw new System.Exception("Invalid Game State found.");
            }
        }

        /// <summary>
        /// Updates the game state.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        protected override void Update(GameTime gameTime)
        {
            switch (gameState)
            {
                case GameState.TitleScreen:
                    UpdateTitleScreen(gameTime);
                    break;
                case GameState.Intro:
                    UpdateIntro(gameTime);
                    break;
                case GameState.LoadingScreen:
                    UpdateLoadingScreen(gameTime);
                    break;
                case GameState.PlayGame:
                    UpdatePlayGame(gameTime);
                    break;
                case GameState.Ending:
                    UpdateEnding(gameTime);
                    break;
                default:
                    throw new System.Exception("Invalid Game State found.");
            }
        }

        /// <summary>
        /// Updates the title screen state.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        protected void UpdateTitleScreen(GameTime gameTime)
        {
            if (titleScreen == null)
            {
                titleScreen = new TitleScreen(Services, this, showPressStart);
                showPressStart = false;
            }

            // ChangeState disposes nothing on the title screen here; UpdateLoadingScreen still
            // reads IsContinueSelected from it on its first frame and disposes it there.
            if (titleScreen.IsStartSelected || titleScreen.IsContinueSelected)
            {
                if (titleScreen.IsStartSelected)
                {
                    ChangeState(GameState.Intro);
                }
                else
                {
                    ChangeState(GameState.LoadingScreen);
                }
            }

            if (titleScreen.IsExitSelected)
            {
                Exit();
            }

            // Still runs in the frame the state changes, because titleScreen has not been disposed
            // yet.
            titleScreen.Update(gameTime);


            // Update the Save Device
            CheckGameSaveDevice();

            // Show the continue option in the title screen if there is save data
            if (!titleScreen.ShowContinue)
            {
                if (saveData != null) titleScreen.ShowContinue = true;
            }
        }

        /// <summary>
        /// Updates the Ending screen.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        protected void UpdateEnding(GameTime gameTime)
        {
            if (ending == null)
            {
                ending = new Ending(Services, false, 0);
            }

            ending.Update(gameTime);

            if (ending.IsBackSelected)
            {
                ChangeState(GameState.TitleScreen);
            }
        }

        /// <summary>
        /// Updates the intro screen.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        protected void UpdateIntro(GameTime gameTime)
        {
            if (intro == null)
            {
                intro = new Intro(Services);
            }

            intro.Update(gameTime);

            if (intro.IsFinished)
            {
                ChangeState(GameState.LoadingScreen);
            }
        }

        /// <summary>
        /// Updates the loading screen.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        protected void UpdateLoadingScreen(GameTime gameTime)
        {
            float delta = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Counts down to 0 and stays there; MinLoadDisplayTime of 1.0 at 60 fps is about 60
            // frames of loading screen.
            if (loadDisplayTime >= 0)
            {
                loadDisplayTime = Math.Max(0, loadDisplayTime - delta);
            }

            // The level is loaded once, on the first loading-screen frame, even though the screen
            // itself stays up for the whole display time.
            if (needToLoadLevel)
            {
                bool isContinue = false;
                if (titleScreen != null)
                {
                    isContinue = titleScreen.IsContinueSelected;
                    titleScreen.Dispose();
                    titleScreen = null;
                }

                // Continue is only known while titleScreen is alive; a non-null currLevel means
                // play came from a finished stage, so the next stage in the metadata is loaded and
                // the game is saved.
                if (isContinue)
                {
                    LoadGameFromSaveData();
                }
                else if (currLevel == null)
                {
                    // Loads the first level and starts the game
                    LoadInitialLevel();
                }
                else
                {
                    LoadStage(currStageMetaData.NextStage, true);
                }

                needToLoadLevel = false;
            }

            if (loadDisplayTime <= 0)
            {
                // Transition to game.
                ChangeState(GameState.PlayGame);
            }
        }

        /// <summary>
        /// Resets the loading screen vars.
        /// </summary>
        private void ResetLoadingScreenVars()
        {
            loadDisplayTime = MinLoadDisplayTime;
            needToLoadLevel = true;
        }

        /// <summary>
        /// Updates the play game state.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        protected void UpdatePlayGame(GameTime gameTime)
        {
            // HandleInput can change gameState to TitleScreen, Ending or LoadingScreen and dispose
            // the levels, so the level must not be updated after that.
            HandleInput();

            if (gameState != GameState.PlayGame)
            {
                return;
            }

            // While paused, the level is not updated while the pause menu holds no choice;
            // freezing the picture comes from DrawGame giving a zero GameTime.
            if (isPaused)
            {
                // Check to see if choice was chosen
                pauseOverlay.Update();
                if (pauseOverlay.GetSelectedOption() == PauseOverlay.SelectedPauseOption.None)
                {
                    return;
                }
                else if (pauseOverlay.GetSelectedOption() == PauseOverlay.SelectedPauseOption.QuitGame)
                {
                    ChangeState(GameState.TitleScreen);
                    // Clears the pause here because ChangeState does not, and a new game would
                    // otherwise start paused.
                    isPaused = false;
                    allowPauseUnpause = true;
                    return;
                }
            }
            // If the ChangeLevel flag is set in the level then switch to the new level.
            if (currLevel.ChangeLevel)
            {
                SwitchToLevel(currLevel.NextLevel);
            }

            currLevel.Update(gameTime);
            base.Update(gameTime);
        }

        /// <summary>
        /// Loads the initial level.
        /// </summary>
        private void LoadInitialLevel()
        {
            if (player != null)
            {
                player.Dispose();
            }
            player = new Player(Services, null, new Vector2(0));
            currNumberOfRelics = 0;
            currNumberOfCollectedRelics = 0;

            LoadStage(INITIAL_STAGE, false);
        }

        /// <summary>
        /// Loads the game from save data.
        /// </summary>
        private void LoadGameFromSaveData()
        {
            // Check if save data is valid
            if (saveData == null || String.IsNullOrEmpty(saveData.Stage) || saveData.Lives <= 0)
            {
                // Either save data is not available or it is an expired save file
                // Load the initial level
                LoadInitialLevel();
            }
            else
            {
                // Check if previous player 
                if (player != null)
                {
                    player.Dispose();
                }
                player = new Player(Services, null, new Vector2(0));

                // Only lives, score, max hit points and relic totals are restored; coins, weapons
                // and items start fresh.
                player.Lives = saveData.Lives;
                player.TotalScore = saveData.Score;
                player.MaxHitPoints = saveData.MaxHitPoints;
                currNumberOfRelics = saveData.TotalRelics;
                currNumberOfCollectedRelics = saveData.TotalCollectedRelics;

                LoadStage(saveData.Stage, false);
            }
        }

        /// <summary>
        /// Handles the input from the keyboard.
        /// </summary>
        private void HandleInput()
        {
            GamePadState prevState = gamepadState;
            KeyboardState prevKeyboardState = keyboardState;

            keyboardState = Keyboard.GetState();
            // ActivePlayerIndex.ActiveIndex picks which pad is read; keyboard and pad are both
            // checked every frame.
            gamepadState = GamePad.GetState(ActivePlayerIndex.ActiveIndex);


            // True only on the frame Space or A goes from up to down, so holding it does not
            // repeat.
            bool isContinuePressed = keyboardState.IsKeyDown(Keys.Space) && prevKeyboardState.IsKeyUp(Keys.Space) ||
                                     gamepadState.IsButtonDown(ContinueButton) && prevState.IsButtonUp(ContinueButton);
            
            if (gameState == GameState.PlayGame)
            {               
                if (allowPauseUnpause)
                {

                    // P or Start toggles pause once, then allowPauseUnpause blocks further toggles
                    // until Start and P are released.
                    if (keyboardState.IsKeyDown(Keys.P) || gamepadState.IsButtonDown(Buttons.Start))
                    {
                        isPaused = !isPaused;
                        allowPauseUnpause = false;
                        if (isPaused)
                            pauseOverlay.ResetPauseOverlay();
                    }
                }
            }

            // Allow resume only after the Start button and P are let go
            if (gamepadState.IsButtonUp(Buttons.Start) && keyboardState.IsKeyUp(Keys.P)) allowPauseUnpause = true;



            // CHEAT CODE: While paused, LB+DPad Up+Y or M+Q gives the player an extra life
            if (isPaused &&
                    ((gamepadState.Buttons.LeftShoulder == ButtonState.Pressed &&
                     gamepadState.DPad.Up == ButtonState.Pressed &&
                     gamepadState.Buttons.Y == ButtonState.Pressed &&
                     prevState.Buttons.Y == ButtonState.Released
                     )
                || (keyboardState.IsKeyDown(Keys.M) && keyboardState.IsKeyDown(Keys.Q) && prevKeyboardState.IsKeyUp(Keys.Q))))
            {
                // Lives are capped at 100 and max hit points at 10.
                if (player.Lives < 100)
                    player.Lives++;
            }

            
            // CHEAT CODE: While paused, LB+DPad Right+Y or M+W gives the player an extra hit point and full health
            if (isPaused &&
                    ((gamepadState.Buttons.LeftShoulder == ButtonState.Pressed &&
                     gamepadState.DPad.Right == ButtonState.Pressed &&
                     gamepadState.Buttons.Y == ButtonState.Pressed &&
                     prevState.Buttons.Y == ButtonState.Released
                     )
                || (keyboardState.IsKeyDown(Keys.M) && keyboardState.IsKeyDown(Keys.W) && prevKeyboardState.IsKeyUp(Keys.W))))
            {
                if (player.MaxHitPoints < 10)
                {
                    player.MaxHitPoints++;
                    player.CurrHitPoints = player.MaxHitPoints;
                }
            }

            // CHEAT CODE: While paused, LB+DPad Down+Y or M+R ends the level
            if (isPaused &&
                    ((gamepadState.Buttons.LeftShoulder == ButtonState.Pressed &&
                     gamepadState.DPad.Down == ButtonState.Pressed &&
                     gamepadState.Buttons.Y == ButtonState.Pressed &&
                     prevState.Buttons.Y == ButtonState.Released
                     )
                ||( keyboardState.IsKeyDown(Keys.M) && keyboardState.IsKeyDown(Keys.R) && prevKeyboardState.IsKeyUp(Keys.R))))
            {
                // Cheat end level
                currLevel.OnExitReached();
            }

            // wasContinuePressed and isContinuePressed are both edge-triggered, so one press does
            // at most one of the actions below.
            if (!wasContinuePressed)
            {
                if (isContinuePressed)
                {
                    // allowReturnToTitleScreen is only set by DrawStatus after the game-over
                    // overlay time runs out, so Jump is ignored while the overlay counts down.
                    if (currLevel.Player.Lives == 0 && allowReturnToTitleScreen)
                    {
                        // Return to title screen if there are no lives left remaining.
                        allowReturnToTitleScreen = false;
                        ChangeState(GameState.TitleScreen);
                    }
                    else if (currLevel.ReachedExit && currStageSummary.IsFinishedDisplayingSummary)
                    {
                        // Reset Stage Summary
                        currStageSummary.Reset();

                        // A NextStage equal to "Ending" marks the last stage.
                        if (EndingName.Equals(currStageMetaData.NextStage))
                        {
                            // Show congratulations if there are no more stages
                            ChangeState(GameState.Ending);
                        }
                        else
                        {
                            // Move on to the next stage
                            ChangeState(GameState.LoadingScreen);
                        }
                    }
                }
            }

            wasContinuePressed = isContinuePressed;
        }

        /// <summary>
        /// Disposes the current levels.
        /// </summary>
        private void DisposeCurrentLevels()
        {
            // Disposes every level and then the shared level ContentManager; levelContent keeps
            // pointing at the disposed manager until LoadStage makes a new one.
            foreach (Level level in currLevelSet.Values)
            {
                level.Dispose();
            }
            currLevelSet.Clear();

            currLevel = null;

            if (levelContent != null)
            {
                levelContent.Dispose();
            }
        }

        /// <summary>
        /// Loads the levels for the specified stage.
        /// </summary>
        /// <param name="stage">The stage.</param>
        private void LoadStage(string stage, bool saveGame)
        {

            // Compute the numbers
            currNumberOfRelics += GetRelicCountForCurrentStage();
            // These running totals are added before DisposeCurrentLevels clears currLevelSet, so
            // the stage being left is counted. On the first load the set is empty and both sums
            // add 0.
            currNumberOfCollectedRelics += GetCollectedRelicCountForCurrentStage();

            // Save before unloading the levels
            if (saveGame)
            {
                // Get the save info
                SaveGameData data = new SaveGameData();
                data.Stage = stage;
                data.Lives = player.Lives;
                data.MaxHitPoints = player.MaxHitPoints;
                data.Score = player.TotalScore;
                data.TotalRelics = currNumberOfRelics;
                data.TotalCollectedRelics = currNumberOfCollectedRelics;
                
                // Save the info in XML
                SaveGame(device, data);

                // The in-memory copy is replaced even when SaveGame returned early or failed, so
                // Continue in this session uses these values whether or not the file was written.
                saveData = data;
            }

            DisposeCurrentLevels();
            // Each stage gets its own ContentManager so its level assets can be released together
            // by DisposeCurrentLevels.
            levelContent = new ContentManager(Services, "Content");

            // For stage "Stage1" this loads "Stages/Stage1/Stage1".
            string stageMetaDataPath = string.Format("Stages/{0}/{0}", stage);
            currStageMetaData = Content.Load<StageMetaData>(stageMetaDataPath);

            foreach (String currLevelString in currStageMetaData.Levels)
            {
                // Every level of the stage is loaded up front and keyed by name, so SwitchToLevel
                // only looks levels up; a name missing from Levels makes that lookup throw
                // KeyNotFoundException.
                currLevelSet[currLevelString] = LoadLevel(stage, currStageMetaData.TileSet, currLevelString);
                
            }

            // Start the music for the level
            string musicFileName = currStageMetaData.MusicFileName;
            MediaPlayer.IsRepeating = true;
            MediaPlayer.Play(Content.Load<Song>("Music/" + musicFileName));
            MediaPlayer.Volume = 0.5F;
            
            // Resets the player for the stage before SwitchToLevel places it in the first level.
            player.InitForNewStage();
            
            SwitchToLevel(currStageMetaData.InitialLevel);
            currStageName = stage;
            // Adds four seconds to whatever is left, so the stage name shows for
            // MaxDrawStageNameTime plus any remainder.
            currDrawStageNameTime = currDrawStageNameTime.Add(MaxDrawStageNameTime);
        }

        /// <summary>
        /// Loads a new level.
        /// </summary>
        /// <returns>The new instance of the level</returns>
        private Level LoadLevel(string stage, string tileSet, string level)
        {
            // Level "A" of stage "Stage1" reads metadata from "Stages/Stage1/LevelA" and its
            // layout from "Content/Stages/Stage1/A.csv".
            string levelMetaDataPath = string.Format("Stages/{0}/Level{1}", stage, level);
            LevelMetaData levelMetaData = Content.Load<LevelMetaData>(levelMetaDataPath);

            string levelLayoutPath = string.Format("Content/Stages/{0}/{1}.csv", stage, level);

            #region File Paths

            // The CSV layout is read from disk relative to the working directory, not through the
            // content pipeline, so a missing file throws.
            if (File.Exists(levelLayoutPath))
            {
                return new Level(Services, stage, tileSet, levelLayoutPath, levelMetaData, LevelContent, graphics, player);
            }

            #endregion

            throw new Exception("Level Layout Path not found.");
        }

        /// <summary>
        /// Switches to level.
        /// </summary>
        /// <param name="levelId">The level identifier.</param>
        private void SwitchToLevel(string levelId)
        {
            if (currLevel != null)
            {
                // Read before currLevel is replaced, because the entry point comes from the level
                // being left.
                Level.LevelStartingLocation saveLocation = currLevel.NextLevelStartLocation;

                // Keep same level if no future level specified.
                if (levelId == null)
                    levelId = currLevel.LevelIdentifier;

                currLevel = currLevelSet[levelId];
                player.Level = currLevel;
                currLevel.AdjustPlayerLocation(player, saveLocation);
            }
            else
            {
                currLevel = currLevelSet[levelId];
                player.Level = currLevel;

                currLevel.AdjustPlayerLocation(player, Level.LevelStartingLocation.Default);
            }

            // Every switch resets the target level, including a return to one already visited.
            currLevel.Reset();
        }

        private void ReloadCurrentLevel()
        {
            currLevel.Reset();
            currLevel.AdjustPlayerLocation(player, Level.LevelStartingLocation.Default);
        }

        /// <summary>
        /// Draws the game based on the model.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        protected override void Draw(GameTime gameTime)
        {          
            graphics.GraphicsDevice.Clear(Color.Black);

            switch (gameState)
            {
                case GameState.TitleScreen:
                    DrawTitleScreen(gameTime);
                    break;
                case GameState.Intro:
                    DrawIntro(gameTime);
                    break;
                case GameState.LoadingScreen:
                    DrawLoadingScreen(gameTime);
                    break;
                case GameState.PlayGame:
                    DrawGame(gameTime);
                    break;
                case GameState.Ending:
                    DrawEnding(gameTime);
                    break;
                default:
                    throw new System.Exception("Invalid Game State found.");
            }

            base.Draw(gameTime);
        }

        /// <summary>
        /// Draws the title screen.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        private void DrawTitleScreen(GameTime gameTime)
        {            
            titleScreen.Draw(gameTime, spriteBatch);
        }

        /// <summary>
        /// Draws the ending.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        private void DrawEnding(GameTime gameTime)
        {
            ending.Draw(gameTime, spriteBatch);
        }

        /// <summary>
        /// Draws the intro.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        private void DrawIntro(GameTime gameTime)
        {
            intro.Draw(gameTime, spriteBatch);
        }

        /// <summary>
        /// Draws the game.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        private void DrawGame(GameTime gameTime)
        {
            // To pause the game, set the elapsed time to 0, so 
            // the player level and all entities appear frozen
            if (isPaused)
                gameTime = new GameTime();

            currLevel.Draw(gameTime, spriteBatch);


            // The title will display for 4 seconds when a new stage starts.
            if (!String.IsNullOrEmpty(currStageName) && currDrawStageNameTime > TimeSpan.Zero)
            {
                // Keep on counting down till counter reaches 0.
                currDrawStageNameTime = currDrawStageNameTime.Subtract(gameTime.ElapsedGameTime);

                DrawStageName();
            }

            DrawHud(gameTime);
        }

        /// <summary>
        /// Draws the name of the stage.
        /// </summary>
        private void DrawStageName()
        {
            spriteBatch.Begin();
            Rectangle titleSafeArea = GraphicsDevice.Viewport.TitleSafeArea;
            Vector2 center = new Vector2(titleSafeArea.X + titleSafeArea.Width / 2.0f, titleSafeArea.Y + titleSafeArea.Height / 2.0f);

            Vector2 stageSize = stageNameFont.MeasureString(currStageName);
            // Half sizes are truncated to whole pixels before centering.
            float stageNameX = center.X - (int)(stageSize.X / 2);
            float stageNameY = center.Y - (int)(stageSize.Y / 2);

            Vector2 stageNamePos = new Vector2(stageNameX, stageNameY);
            DrawShadowedString(stageNameFont, currStageName, stageNamePos, Color.Yellow);
            spriteBatch.End();
        }

        /// <summary>
        /// Draws the loading screen.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        private void DrawLoadingScreen(GameTime gameTime)
        {
            spriteBatch.Begin();

            spriteBatch.Draw(loadScreen, new Vector2(0, 0), Color.White);
            
            Rectangle titleSafeArea = GraphicsDevice.Viewport.TitleSafeArea;
            Vector2 center = new Vector2(titleSafeArea.X + titleSafeArea.Width / 2.0f, titleSafeArea.Y + titleSafeArea.Height / 2.0f);
            

            string msg = "Loading Stage";
            Vector2 msgSize = stageNameFont.MeasureString(msg);
            float msgX = center.X - (msgSize.X / 2);
            float msgY = center.Y - (msgSize.Y / 2);
            DrawShadowedString(stageNameFont, msg, new Vector2(msgX, msgY), Color.Red);

            spriteBatch.End();
        }

        /// <summary>
        /// Draws the heads-up display.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        private void DrawHud(GameTime gameTime)
        {
            spriteBatch.Begin();

            Rectangle titleSafeArea = GraphicsDevice.Viewport.TitleSafeArea;
            Vector2 hudLocation = new Vector2(titleSafeArea.X, titleSafeArea.Y);
            Vector2 center = new Vector2(titleSafeArea.X + titleSafeArea.Width / 2.0f, titleSafeArea.Y + titleSafeArea.Height / 2.0f);

            #region Score
            // Score
            string scoreText = "SCORE: " + currLevel.Player.TotalScore.ToString();
            DrawShadowedString(hudFont, scoreText, hudLocation, HudTextColor);
            #endregion

            float totalHeight = hudFont.MeasureString(scoreText).Y;
            float verticalMargin = totalHeight * 1.2f;

            // Lives
            #region Lives
            string livesText = "LIVES: " + currLevel.Player.Lives+" ";
            DrawShadowedString(hudFont, livesText, hudLocation + new Vector2(0.0f, verticalMargin), HudTextColor);
            int numberPassed = 0;
            // Full hearts are drawn for current hit points, then empty ones up to the maximum, in
            // one row after the lives text. With 2 of 4 hit points: two full, then two empty.
            for (int i = 0; i < currLevel.Player.CurrHitPoints; i++)
            {
                spriteBatch.Draw(heart,
                                 hudLocation + new Vector2(hudFont.MeasureString(livesText).X + numberPassed, verticalMargin),
                                 Color.White);
                numberPassed += heart.Width;
            }
            for (int i = currLevel.Player.CurrHitPoints; i < currLevel.Player.MaxHitPoints; i++)
            {
                spriteBatch.Draw(emptyHeart,
                                 hudLocation + new Vector2(hudFont.MeasureString(livesText).X + numberPassed, verticalMargin),
                                 Color.White);
                numberPassed += emptyHeart.Width;
            }
            #endregion

            float heightOfHeart = hudFont.MeasureString(livesText).Y;
            verticalMargin = verticalMargin + (heightOfHeart * 1.2f);

            // coins
            #region coins
            string coinsText = "Coins: " + currLevel.Player.NumOfCoins;
            DrawShadowedString(hudFont, coinsText, hudLocation + new Vector2(0.0f, verticalMargin), HudTextColor);
            float height = hudFont.MeasureString(coinsText).Y;

            // Hands the level the HUD height under the coin line.
            currLevel.CoinHudOffset = verticalMargin + height;

            verticalMargin = verticalMargin + (height * 1.2f);            
            #endregion

            // Weapon
            #region weapon
            if (player.Weapon != null)
            {
                // Draw the box for holding the weapon
                spriteBatch.Draw(itemBox, hudLocation + new Vector2(0.0f, verticalMargin), Color.White);
                // Now draw the icon for the weapon
                spriteBatch.Draw(player.Weapon.Icon, hudLocation + new Vector2(0.0f, verticalMargin), Color.White);

                DrawShadowedString(hudFont, " " + player.Weapon.Name, hudLocation + new Vector2(itemBox.Width, verticalMargin), HudTextColor);
                verticalMargin = verticalMargin + (itemBox.Height * 1.2f);
            }
            #endregion

            // Thrown Weapon
            #region thrown Weapon
            if (player.ThrownWeapon != null)
            {
                // Draw the box for holding the weapon
                spriteBatch.Draw(itemBox, hudLocation + new Vector2(0.0f, verticalMargin), Color.White);
                // Now draw the icon for the weapon
                spriteBatch.Draw(player.ThrownWeapon.Icon, hudLocation + new Vector2(0.0f, verticalMargin), Color.White);

                string throwngWeaponText = String.Format("{0} x{1} ", player.ThrownWeapon.Name, player.ThrownWeapon.Count);
                DrawShadowedString(hudFont, throwngWeaponText, hudLocation + new Vector2(itemBox.Width, verticalMargin), HudTextColor);
                verticalMargin = verticalMargin + (itemBox.Height * 1.2f);
            }
            #endregion

            // inventory
            #region inventory
            if (player.CarriedItem != null)
            {
                // Draw the box for holding the item
                spriteBatch.Draw(itemBox, hudLocation + new Vector2(0.0f, verticalMargin), Color.White);
                // Now draw the icon for the item
                spriteBatch.Draw(player.CarriedItem.Icon, hudLocation + new Vector2(0.0f, verticalMargin), player.CarriedItem.Color);

                DrawShadowedString(hudFont, " " + player.CarriedItem.Name , hudLocation + new Vector2(itemBox.Width, verticalMargin), HudTextColor);
                verticalMargin = verticalMargin + (itemBox.Height * 1.2f);
            }
            #endregion
            
            DrawStatus(spriteBatch, gameTime, center);

            spriteBatch.End();
        }

        /// <summary>
        /// Draws the status.
        /// </summary>
        /// <param name="spriteBatch">The sprite batch.</param>
        /// <param name="gameTime">The game time.</param>
        /// <param name="center">The center.</param>
        private void DrawStatus(SpriteBatch spriteBatch, GameTime gameTime, Vector2 center)
        {
            #region "Show overlays"

            // Determine info text.
            // If paused, show options of pause overlay
            // Else show an overlay.
            Texture2D status = null;
            if (isPaused)
            {
                status = pausedOverlay;
            }
            else if (currLevel.ReachedExit)
            {
                status = stageClearOverlay;
            }
            else if (!currLevel.Player.IsAlive)
            {
                if (currLevel.Player.Lives == 0)
                {
                    status = gameOverOverlay;
                    // displayTime of 0 means no overlay timer is running; the game-over song
                    // starts once, and the check on allowReturnToTitleScreen keeps it from
                    // restarting after the timer ends.
                    if (displayTime == 0 && !allowReturnToTitleScreen)
                    {
                        displayTime = MaxGameOverOverlayDisplayTime;
                        MediaPlayer.Play(Content.Load<Song>("Music/GameOver"));
                    }
                }
                else
                {
                    status = diedOverlay;
                    if (displayTime == 0)
                        displayTime = MaxYouDiedOverlayDisplayTime;
                }

                // The overlay timer runs in Draw and uses draw-time elapsed seconds. When it ends
                // with lives left a new life starts; with none, Jump may return to the menu.
                displayTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (displayTime <= 0f)
                {
                    displayTime = 0f;
                    if (currLevel.Player.Lives == 0) allowReturnToTitleScreen = true;
                    else currLevel.StartNewLife();
                }
            }

            // Draw the overlay
            if (status != null)
            {
                Vector2 statusSize = new Vector2(status.Width, status.Height);
                spriteBatch.Draw(status, center - (statusSize / 2f), Color.White);
            }

            #endregion

            if (isPaused)
            {
                List<MenuOption> pauseOptions = pauseOverlay.GetCurrentMenuOptions();

                // Draw the text on the pause overlay                
                float currY = center.Y;

                // Compute overlay text width
                string text = pauseOverlay.GetCurrentPauseMessage();
                float measuredWidth = hudFont.MeasureString(text).X;
                // Pause text and each option are placed one eighth of the overlay height apart,
                // starting that far below centre.
                float topMargin = pausedOverlay.Height / 8f;

                // Draw overlay text
                currY += topMargin;
                Vector2 currLocation = new Vector2(center.X - (measuredWidth / 2), currY);
                DrawShadowedString(hudFont, text, currLocation, Color.White);

                bool isHighlighted;
                String prefix, itemText;
                float textWidth, prefixWidth, currX;
                Color textColor;
                // Draw overlay text
                foreach (MenuOption currOption in pauseOptions)
                {
                    // Highlight the option
                    isHighlighted = currOption.IsHighlighted;
                    prefix = (isHighlighted) ? "> " : "";
                    textColor = (isHighlighted) ? Color.Yellow : Color.White;
                    
                    // Get required letter details
                    itemText = currOption.DisplayText;
                    textWidth = hudFont.MeasureString(itemText).X;
                    prefixWidth = hudFont.MeasureString(prefix).X;
                    // Centres the option text and pushes the "> " prefix into the left margin, so
                    // highlighting doesn't shift the text.
                    currX = (center.X - (textWidth / 2)) - prefixWidth;
                    currY += topMargin;
                    currLocation = new Vector2(currX, currY);
                    
                    // Draw the letter
                    DrawShadowedString(hudFont, prefix + itemText, currLocation, textColor);
                }

            }
            else if (status == stageClearOverlay)
            {
                // The summary advances in Draw, which sets which rows show and when the chime
                // plays.
                currStageSummary.UpdateStageSummary(gameTime);
                // Columns sit an eighth of the overlay width in from each edge; values are
                // right-aligned to rightX.
                float leftX = center.X - stageClearOverlay.Width / 2f + stageClearOverlay.Width / 8f;
                float rightX = center.X + stageClearOverlay.Width / 2f - stageClearOverlay.Width / 8f;
                float currY = center.Y;

                string str;
                Vector2 location;
                
                float strWidth=0;

                // Draw coins
                if (currStageSummary.DisplayCoinsCollected)
                {
                    str = "Coins Collected";
                    location = new Vector2(leftX, currY);
                    DrawShadowedString(hudFont, str, location, Color.White);

                    str = player.NumOfCoins.ToString();
                    strWidth = hudFont.MeasureString(str).X;
                    location = new Vector2(rightX - strWidth, currY);
                    DrawShadowedString(hudFont, str, location, Color.White);
                    currY += hudFont.MeasureString(str).Y * 1.2f;
                }

                // Draw relics
                if (currStageSummary.DisplayRelicsCollected)
                {
                    // Reads the live levels, so this shows the current stage only, not the running
                    // totals.
                    int totalRelicsForCurrentStage = GetRelicCountForCurrentStage();
                    int collectedRelicsForCurrentStage = GetCollectedRelicCountForCurrentStage();

                    // Show the summary of relic collection
                    str = "Relics Collected";
                    location = new Vector2(leftX, currY);
                    DrawShadowedString(hudFont, str, location, Color.White);

                    str = string.Format("{0} / {1}", collectedRelicsForCurrentStage, totalRelicsForCurrentStage);
                    strWidth = hudFont.MeasureString(str).X;
                    location = new Vector2(rightX - strWidth, currY);
                    DrawShadowedString(hudFont, str, location, Color.White);

                    currY += hudFont.MeasureString(str).Y * 1.2f;
                }

                // Stage score
                if (currStageSummary.DisplayStageScore)
                {
                    str = "Stage Score:";
                    location = new Vector2(leftX, currY);
                    DrawShadowedString(hudFont, str, location, Color.White);

                    str = player.StageScore.ToString();
                    strWidth = hudFont.MeasureString(str).X;
                    location = new Vector2(rightX - strWidth, currY);
                    DrawShadowedString(hudFont, str, location, Color.White);

                    currY += hudFont.MeasureString(str).Y * 1.2f;
                }

                if (currStageSummary.DisplayTotalScore)
                {
                    str = "Total Score:";
                    location = new Vector2(leftX, currY);
                    DrawShadowedString(hudFont, str, location, Color.White);

                    str = player.TotalScore.ToString();
                    strWidth = hudFont.MeasureString(str).X;
                    location = new Vector2(rightX - strWidth, currY);
                    DrawShadowedString(hudFont, str, location, Color.White);

                    currY += hudFont.MeasureString(str).Y * 2;
                }

                if (currStageSummary.DisplayProceedToNextStage)
                {
                    str = "Press Jump to Save and Continue";
                    strWidth = hudFont.MeasureString(str).X;
                    location = new Vector2(center.X - (strWidth / 2.0f), currY);
                    DrawShadowedString(hudFont, str, location, Color.Yellow);
                }

                if (currStageSummary.PlaySound)
                {
                    stageSummaryChime.Play();
                }

            }
            else if (!currLevel.Player.IsAlive && currLevel.Player.Lives == 0 && allowReturnToTitleScreen)
            {
                // Change return to title screen text
                string str = "Press Jump to Return to Main Menu";
                float strWidth = hudFont.MeasureString(str).X;
                float sY = center.Y + gameOverOverlay.Height / 2f - gameOverOverlay.Height / 8f;
                Vector2 location = new Vector2(center.X - (strWidth / 2.0f), sY);
                DrawShadowedString(hudFont, str, location, Color.Yellow);
            }
        }

        private int GetCoinCountForCurrentStage()
        {
            int totalCoins = 0;
            foreach (Level currLevel in currLevelSet.Values)
            {
                totalCoins += currLevel.NumberOfCoins;
            }

            return totalCoins;
        }

        /// <summary>
        /// Sums relic totals over every level currently in currLevelSet, so the result depends on
        /// when it is called: LoadStage and the Ending transition call it before
        /// DisposeCurrentLevels to fold the finishing stage into the running totals, and once the
        /// set is cleared it returns 0.
        /// </summary>
        private int GetRelicCountForCurrentStage()
        {
            int totalRelics = 0;
            foreach (Level currLevel in currLevelSet.Values)
            {
                totalRelics += currLevel.NumberOfRelics;
            }

            return totalRelics;
        }

        private int GetCollectedRelicCountForCurrentStage()
        {
            int totalCollectedRelics = 0;
            foreach (Level currLevel in currLevelSet.Values)
            {
                totalCollectedRelics += currLevel.NumberOfCollectedRelics;
            }

            return totalCollectedRelics;
        }

        /// <summary>
        /// Draws the shadowed string.
        /// </summary>
        /// <param name="font">The font.</param>
        /// <param name="value">The value.</param>
        /// <param name="position">The position.</param>
        /// <param name="color">The color.</param>
        private void DrawShadowedString(SpriteFont font, string value, Vector2 position, Color color)
        {
            // Black copy one pixel down-right first, then the coloured text over it, giving a
            // shadow.
            spriteBatch.DrawString(font, value, position + new Vector2(1.0f, 1.0f), Color.Black);
            spriteBatch.DrawString(font, value, position, color);
        }
                
        #endregion

    }
}
