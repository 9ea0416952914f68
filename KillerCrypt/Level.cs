/*
 * Builds one playable area from a comma-separated tile file plus a metadata object, then updates
 * and draws it every frame. The constructor loads tiles first and applies metadata afterwards,
 * because LoadLevelMetaData finds the platforms, traps, teleports, signs and enemies that tile
 * loading put into this level's lists by their tile coordinates, and links activators to the
 * blocks they drive. Update moves platforms and dynamic tiles before the player, then handles
 * interactions, collectibles, enemies and projectiles. Draw scrolls the camera and paints in three
 * sprite batches from background to foreground. Leaving the map or using a teleport or checkpoint
 * only records NextLevel, NextLevelStartLocation and the changeLevel flag.
 */
using KillerCrypt.Collectibles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;

namespace KillerCrypt
{
    public class Level : IDisposable, IUpdateable
    {
        /// <summary>
        /// Where the player is placed on entering an area. ChangeToAdjacentLevel picks the side
        /// opposite the edge the player crossed, and AdjustPlayerLocation turns the value into a
        /// position. PlayersCurrentPosition has no case in AdjustPlayerLocation, so it leaves the
        /// player where it is.
        /// </summary>
        public enum LevelStartingLocation
        {
            Default,
            LeftSide,
            RightSide,
            OnTop,
            OnBottom,
            PlayersCurrentPosition
        }

        /// <summary>
        /// A marker point that lies outside any tile grid, because tile indices start at 0.
        /// </summary>
        public static readonly Point InvalidPosition = new Point(-1, -1);
        /// <summary>
        /// Index of the last slot in layers drawn behind the world. Draw paints slots 0 up to this
        /// value before any tiles, and only slots above it after everything else.
        /// </summary>
        private const int EntityLayer = 3;

        private const int PointsPerSecond = 5;

        /// <summary>
        /// Supplies the viewport size that UpdateEnemies uses to decide which enemies are on
        /// screen.
        /// </summary>
        private GraphicsDeviceManager graphics;

        /// <summary>
        /// Indexed as [x, y], column first: LoadTiles fills tiles[x, y] from row y, column x of the
        /// map file.
        /// </summary>
        private Tile[,] tiles;
        public Tile[,] Tiles
        { get { return tiles; } }

        /// <summary>
        /// Set together with NextLevel by ChangeToAdjacentLevel, ChangeToLevel and TeleportPlayer.
        /// </summary>
        public LevelStartingLocation NextLevelStartLocation;

        /// <summary>
        /// Four parallax slots filled by the constructor. An empty metadata name leaves its slot
        /// null, and both layer loops in Draw skip null slots.
        /// </summary>
        private Layer[] layers;
        /// <summary>
        /// Both masks are full textures drawn at screen position (0, 0) without the camera
        /// transform, so they stay fixed on screen while the world scrolls.
        /// </summary>
        private Texture2D maskLayer;
        private Texture2D foregroundMaskLayer;

        public string Stage { get; set; }
        public string TileSet { get; set; }
        public string LevelToRight { get; set; }
        public string LevelToLeft { get; set; }
        public string LevelAbove { get; set; }
        public string LevelBelow { get; set; }
        public string NextLevel { get; set; }
        public string LevelIdentifier { get; set; }

        private Player player;
        public Player Player
        {
            get { return player; }
            set { this.player = value; }
        }

        public List<IInteractive> InteractiveObjects
        { get { return this.interactiveObjects; } }

        public List<ICollectible> Collectibles
        { get { return this.collectibles; } }

        public List<IEnemy> Enemies
        { get { return this.enemies; } }

        public List<MovingPlatform> MovingPlatforms
        { get { return this.movingPlatforms; } }

        public List<IUpdateable> DynamicTiles
        { get { return this.dynamicTiles; } }

        public List<StaticTile> StaticTiles
        { get { return this.staticTiles; } }

        public List<StaticTile> ForegroundTiles
        { get { return this.foregroundTiles; } }

        public List<Projectile> Projectiles
        { get { return this.projectiles; } }

        /// <summary>
        /// Filled during tile loading through the loader, which holds this Level. LoadLevelMetaData
        /// searches them by tile coordinates. Update removes collected, dead or disposable entries
        /// while walking them by index.
        /// </summary>
        private List<IInteractive> interactiveObjects = new List<IInteractive>();
        private List<ICollectible> collectibles = new List<ICollectible>();
        private List<IEnemy> enemies = new List<IEnemy>();
        private List<MovingPlatform> movingPlatforms = new List<MovingPlatform>();
        private List<IUpdateable> dynamicTiles = new List<IUpdateable>();
        private List<StaticTile> staticTiles = new List<StaticTile>();
        private List<StaticTile> foregroundTiles = new List<StaticTile>();
        private List<Projectile> projectiles = new List<Projectile>();

        /// <summary>
        /// Position the player is reset to for the Default start and in StartNewLife.
        /// </summary>
        private Vector2 start;
        public Vector2 Start
        {
            get { return start; }
            set { this.start = value; }
        }

        /// <summary>
        /// Zero-sized until set. Update tests the living player's bounding rectangle against it
        /// every frame to detect the end of the area.
        /// </summary>
        private Rectangle exit = new Rectangle(0, 0, 0, 0);
        public Rectangle Exit
        {
            get { return exit; }
            set { this.exit = value; }
        }


        /// <summary>
        /// Top-left corner of the view in world pixels. ScrollCamera sets it during Draw, so the
        /// enemy culling in Update uses the camera from the previous drawn frame.
        /// </summary>
        private float cameraXPosition = 0.0f;
        public float CameraXPosition
        {
            get { return cameraXPosition; }
        }

        private float cameraYPosition = 0.0f;
        public float CameraYPosition
        {
            get { return cameraYPosition; }
        }
        
        public float CoinHudOffset { get; set; }

        /// <summary>
        /// A fixed seed produces the same number sequence on every run.
        /// </summary>
        private Random random = new Random(354668);

        // Level size in tiles
        public int WidthInTiles { get { return tiles.GetLength(0); } }
        public int HeightInTiles { get { return tiles.GetLength(1); } }

        // Level size in pixels
        private int totalWidth = 0;
        /// <summary>
        /// Pixel sizes computed in LoadTiles as tile count times tile size. TotalHeight also
        /// decides when a dead enemy has fallen out of the world.
        /// </summary>
        public int TotalWidth
        { get { return totalWidth; } set { totalWidth = value; } }
       
        private int totalHeight = 0;
        public int TotalHeight
        { get { return totalHeight; } set { totalHeight = value; } }

        /// <summary>
        /// Set by OnExitReached. While it is true, Update returns at once, so the whole area stops.
        /// </summary>
        private bool reachedExit;
        public bool ReachedExit
        {
            get { return reachedExit; }
        }

        /// <summary>
        /// Guard for ChangeToAdjacentLevel: once set, further edge crossings are ignored until
        /// Reset or the setter clears it.
        /// </summary>
        private bool changeLevel;
        public bool ChangeLevel
        {
            get { return changeLevel; } 
            set { changeLevel = value; }
        }

        /// <summary>
        /// Built with a reference to this Level before LoadTiles, which calls its LoadTile for
        /// every cell of the map.
        /// </summary>
        private LevelObjectLoader levelObjectLoader;

        private int numeberOfCoins;
        public int NumberOfCoins
        {
            get { return numeberOfCoins; }
            set { this.numeberOfCoins = value; }
        }    

        private int numberOfRelics;
        public int NumberOfRelics
        {
            get { return numberOfRelics; }
            set { this.numberOfRelics = value; }
        }

        private int numberOfCollectedRelics;
        public int NumberOfCollectedRelics
        {
            get { return numberOfCollectedRelics; }
            set { this.numberOfCollectedRelics = value; }
        }

        private ContentManager content;
        public ContentManager Content
        {
            get { return content; }
            set { this.content = value; }
        }

        private SoundEffect exitReachedSound;

        /// <summary>
        /// Order matters here. The player is tied to this level before LoadTiles, because LoadTiles
        /// throws when Player is null. Metadata is applied only after the tiles exist, because it
        /// searches the objects created from them.
        /// </summary>
        public Level(IServiceProvider serviceProvider, string stage, string tileSet, string path, LevelMetaData levelMetaData,
            ContentManager levelContent, GraphicsDeviceManager graphicsMgr, Player player)
        {
            content = levelContent;
            this.Stage = stage;
            this.TileSet = tileSet;
            this.graphics = graphicsMgr;
            this.LevelIdentifier = levelMetaData.LevelIdentifier;
            this.levelObjectLoader = new LevelObjectLoader(this);
            player.Level = this;
            this.player = player;

            // Sizes tiles, totalWidth and totalHeight. Everything below that reads the map
            // dimensions or looks up tiles depends on this step.
            this.LoadTiles(path);

            // StartNewLife sets InitPlayerPosition while it positions the player itself. Otherwise
            // a new area resets the player to Start.
            if (!player.InitPlayerPosition)
            {
                this.AdjustPlayerLocation(player, LevelStartingLocation.Default);
            }

            this.LoadLevelMetaData(levelMetaData);

            // preload the texture
            this.content.Load<Texture2D>(@"Sprites/Projectiles/Pop");
            this.content.Load<Texture2D>(@"Sprites/Projectiles/Hit");

            #region Load Layers
            // Load the layers
            this.layers = new Layer[4];

            if (!String.IsNullOrEmpty(levelMetaData.SlowBackgroundLayer))
            {
                this.layers[0] = new Layer(this.Content, @"Backgrounds/" + levelMetaData.SlowBackgroundLayer, 0.1f);
            }

            if (!String.IsNullOrEmpty(levelMetaData.BackgroundLayer))
            {
                this.layers[1] = new Layer(this.Content, @"Backgrounds/" + levelMetaData.BackgroundLayer, 0.2f);
            }

            if (!String.IsNullOrEmpty(levelMetaData.MiddleLayer))
            {
                this.layers[2] = new Layer(this.Content, @"Backgrounds/" + levelMetaData.MiddleLayer, 0.5f);
            }

            if (!String.IsNullOrEmpty(levelMetaData.VerticalScrollLayer))
            {
                this.layers[3] = new Layer(this.Content, @"Backgrounds/" + levelMetaData.VerticalScrollLayer, 1.0f, true);                
            }

            if (!String.IsNullOrEmpty(levelMetaData.MaskLayer))
            {
                this.maskLayer = this.content.Load<Texture2D>(@"Backgrounds/" + levelMetaData.MaskLayer);
            }

            if (!String.IsNullOrEmpty(levelMetaData.ForegroundMaskLayer))
            {
                this.foregroundMaskLayer = this.content.Load<Texture2D>(@"Backgrounds/" + levelMetaData.ForegroundMaskLayer);
            }
            #endregion

            // Loaded through the same content manager, so Dispose releases it together with the
            // layers and textures.
            this.exitReachedSound = this.Content.Load<SoundEffect>(@"Sounds/StageCleared");
        }
        
        /// <summary>
        /// Returns objects to their starting state for a retry without reloading the map. It clears
        /// the pending area change, resets collectibles, resettable dynamic tiles, platforms and
        /// enemies, and discards live projectiles. Only objects still in their lists are reset.
        /// </summary>
        public void Reset()
        {
            this.ChangeLevel = false;
            this.ResetLevelObjects();
            this.ResetEnemies();
            this.projectiles.Clear();
        }

        private void ResetEnemies()
        {
            foreach (IEnemy enemy in this.enemies)
            {
                enemy.Reset();
            }
        }

        /// <summary>
        /// Only dynamic tiles that also implement IResetable are reset; the others keep their
        /// current state.
        /// </summary>
        private void ResetLevelObjects()
        {
            foreach (ICollectible collectible in this.collectibles)
            {
                collectible.Reset();
            }

            foreach (IUpdateable dynamicTile in this.dynamicTiles)
            {
                if (dynamicTile is IResetable)
                {
                    ((IResetable)dynamicTile).Reset();
                }
            }

            foreach (MovingPlatform movingPlatform in this.movingPlatforms)
            {
                movingPlatform.Reset();
            }
        }

        /// <summary>
        /// Places the player on entering the area. Each side case sets one axis and keeps the other
        /// from the player's previous state, while Default resets the player to Start. Example with
        /// a 20-tile-wide map and 40-pixel tiles: RightSide gives x = 800 - 20 - 1 = 779, which is
        /// half a tile plus one pixel inside the right edge. LeftSide gives x = 20 + 1 = 21.
        /// </summary>
        public void AdjustPlayerLocation(Player player, LevelStartingLocation startingLocation)
        {
            if (startingLocation == LevelStartingLocation.RightSide)
            {
                // We traveled left so we start at the far right side, but maintain the Y position
                float newX = (this.WidthInTiles * Tile.Width) - (Tile.Width / 2) - 1;
                player.Position = new Vector2(newX, player.PreviousBottom);
            }

            if (startingLocation == LevelStartingLocation.LeftSide)
            {
                // We traveled right so we start at the far left side, and maintain the Y position
                float newX = (Tile.Width / 2) + 1;
                player.Position = new Vector2(newX, player.PreviousBottom);
            }

            // With 40-pixel tiles, OnTop gives y = 40 + 20 + 1 = 61, which is one and a half tiles
            // plus a pixel below the top of the map.
            if (startingLocation == LevelStartingLocation.OnTop)
            {
                // We traveled down so we start near the top, but maintain the X position
                float newY = (Tile.Height) + (Tile.Height / 2) + 1;
                player.Position = new Vector2(player.Position.X, newY);
            }

            // With 12 rows of 40 pixels, OnBottom gives y = 480 - 20 - 1 = 459, half a tile plus
            // one pixel above the bottom edge.
            if (startingLocation == LevelStartingLocation.OnBottom)
            {
                // We traveled up so we start at the bottom, but maintain the X position
                float newY = (this.HeightInTiles * Tile.Height) - (Tile.Height / 2) - 1;
                player.Position = new Vector2(player.Position.X, newY);
            }

            if (startingLocation == LevelStartingLocation.Default)
            {
                player.Reset(this.start);
            }
        }

        /// <summary>
        /// Applies per-object settings to what tile loading created. Each metadata entry is matched
        /// by TileX and TileY against the right list, and a missing match is only written to the
        /// console, never thrown. The sections run in a fixed order. Activators must come before
        /// alternating traps, because LoadActivateableObjects sets ActivatorDriven to true, and the
        /// trap section may then override it with an explicit value.
        /// </summary>
        private void LoadLevelMetaData(LevelMetaData levelMetaData)
        {
            this.LevelToRight = levelMetaData.LevelToRight;
            this.LevelToLeft = levelMetaData.LevelToLeft;
            this.LevelAbove = levelMetaData.LevelAbove;
            this.LevelBelow = levelMetaData.LevelBelow;

            // Load Chests First
            foreach (ChestMetaData chestMetaData in levelMetaData.Chests)
            {
                levelObjectLoader.LoadChest(chestMetaData.TileX, chestMetaData.TileY);
            }

            // Load coins second
            foreach (CoinMetaData coinMetaData in levelMetaData.Coins)
            {
                // TileX and TileY are nullable here and are read with Value, which throws
                // InvalidOperationException if either is missing.
                levelObjectLoader.LoadCoin(coinMetaData.TileX.Value, coinMetaData.TileY.Value, coinMetaData.MonetaryValue);
            }

            // Now we need to process activators and map the list of objects to the activator.
            #region Activators
            foreach (ActivatorMetaData activatorMetaData in levelMetaData.Activators)
            {
                if ("ColorBlockActivator".Equals(activatorMetaData.ActivatorType))
                {
                    ColorBlockActivator colorActivator = new ColorBlockActivator(this);
                    colorActivator.ActivateableObjects.AddRange(this.LoadActivateableObjects(activatorMetaData, levelMetaData));
                    this.dynamicTiles.Add(colorActivator);
                }
                else if ("RotatorBlockActivator".Equals(activatorMetaData.ActivatorType))
                {
                    RotatorBlockActivator rotatorActivator = new RotatorBlockActivator(this);
                    rotatorActivator.ActivateableObjects.AddRange(this.LoadActivateableObjects(activatorMetaData, levelMetaData));
                    this.dynamicTiles.Add(rotatorActivator);
                }
                else if ("Switch".Equals(activatorMetaData.ActivatorType))
                {
                    // Coordinates off the map return null, which fails the IActivator test and
                    // falls through to the console message.
                    IUpdateable switchTile = this.GetUpdateableTile(activatorMetaData.TileX.Value, activatorMetaData.TileY.Value);

                    if (switchTile is IActivator)
                    {
                        ((IActivator)switchTile).ActivateableObjects.AddRange(this.LoadActivateableObjects(activatorMetaData, levelMetaData));
                    }
                    else
                    {
                        Console.WriteLine(string.Format("Activator not found at (X, Y) {0}, {1} for level {2}",
                            activatorMetaData.TileX, activatorMetaData.TileY, levelMetaData.LevelIdentifier));
                    }
                }
            }
            #endregion

            #region AlternatingTraps
            foreach (AlternatingTrapMetaData alternatingTrapMetaData in levelMetaData.AlternatingTraps)
            {
                bool isFound = false;

                // There is no break, so every AlternatingTrap at the same coordinates receives the
                // settings.
                foreach (IUpdateable updateableTile in this.dynamicTiles)
                {
                    if (updateableTile is AlternatingTrap &&
                        ((AlternatingTrap)updateableTile).TileX == alternatingTrapMetaData.TileX &&
                        ((AlternatingTrap)updateableTile).TileY == alternatingTrapMetaData.TileY)
                    {
                        isFound = true;

                        // ActivatorDriven is overwritten only when the metadata gives it. A trap
                        // linked by an activator above therefore stays activator-driven unless the
                        // entry says otherwise.
                        if (alternatingTrapMetaData.ActivatorDriven != null)
                        {
                            ((AlternatingTrap)updateableTile).ActivatorDriven = alternatingTrapMetaData.ActivatorDriven.Value;
                        }

                        ((AlternatingTrap)updateableTile).DelayTime = alternatingTrapMetaData.DelayTime;
                        ((AlternatingTrap)updateableTile).DeactiveTime = alternatingTrapMetaData.DeactiveTime;
                        ((AlternatingTrap)updateableTile).ActiveTime = alternatingTrapMetaData.ActiveTime;
                    }
                }

                if (isFound == false)
                {
                    // Log a message here indicating that we couldn't find the associated object
                    Console.WriteLine(string.Format("No AlternatingTrap found for metadata entry, for (X, Y) {0},{1} for level {2} ", 
                        alternatingTrapMetaData.TileX, alternatingTrapMetaData.TileY, levelMetaData.LevelIdentifier));
                }
            }
            #endregion

            #region MovingPlatform
            foreach (MovingPlatformMetaData movingPlatformMetaData in levelMetaData.MovingPlatforms)
            {
                bool isFound = false;

                // Unlike the trap search, this loop stops at the first platform found on the tile.
                foreach (MovingPlatform movingPlatform in this.movingPlatforms)
                {
                    if (movingPlatform.TileX == movingPlatformMetaData.TileX &&
                        movingPlatform.TileY == movingPlatformMetaData.TileY)
                    {
                        isFound = true;

                        // A MovementType of 1 means horizontal and any other value means vertical.
                        // A Direction of -1 means left or up and any other value means right or
                        // down. Null fields keep the platform's existing values.
                        if(movingPlatformMetaData.MovementType != null)
                        {
                            if(movingPlatformMetaData.MovementType.Value == 1)
                            {
                                movingPlatform.MovementDirectionType = MovementDirectionType.Horizontal;
                            }
                            else
                            {
                                movingPlatform.MovementDirectionType = MovementDirectionType.Vertical;
                            }
                        }

                        if(movingPlatformMetaData.Direction != null)
                        {
                            if(movingPlatformMetaData.Direction.Value == -1)
                            {
                                movingPlatform.Direction = MovementDirection.LeftOrUp;
                            }
                            else
                            {
                                movingPlatform.Direction = MovementDirection.RightOrDown;
                            }
                        }

                        if(movingPlatformMetaData.Speed != null)
                        {
                            movingPlatform.MoveSpeed = (float)movingPlatformMetaData.Speed.Value;
                        }

                        if(movingPlatformMetaData.Distance != null)
                        {
                            movingPlatform.Distance = movingPlatformMetaData.Distance.Value;
                        }

                        if(movingPlatformMetaData.DelayTime != null)
                        {
                            movingPlatform.OriginalDelayTime = (float)movingPlatformMetaData.DelayTime.Value;
                        }

                        break;
                    }
                }

                if (isFound == false)
                {
                    // Log a message here indicating that we couldn't find the associated object
                    Console.WriteLine(string.Format("No moving platform found for metadata entry, for (X, Y) {0},{1} for level {2} ",
                        movingPlatformMetaData.TileX, movingPlatformMetaData.TileY, levelMetaData.LevelIdentifier));
                }
            }
            #endregion

            #region Teleport
            foreach (TeleportMetaData teleportMetaData in levelMetaData.Teleports)
            {
                bool isFound = false;

                // Destination tile coordinates are stored as given; nothing here checks them
                // against any map.
                foreach (IInteractive interactiveObject in this.interactiveObjects)
                {
                    if (interactiveObject is Teleport)
                    {
                        if (((Teleport)interactiveObject).TileX == teleportMetaData.TileX &&
                            ((Teleport)interactiveObject).TileY == teleportMetaData.TileY)
                        {
                            isFound = true;

                            ((Teleport)interactiveObject).LevelDestination = teleportMetaData.DestinationLevel;
                            ((Teleport)interactiveObject).TileXDestination = teleportMetaData.DestinationX;
                            ((Teleport)interactiveObject).TileYDestination = teleportMetaData.DestinationY;
                        }
                    }
                }

                if (isFound == false)
                {
                    // Log a message here indicating that we couldn't find the associated object
                    Console.WriteLine(string.Format("No teleport found for metadata entry, for (X, Y) {0},{1} for level {2} ",
                        teleportMetaData.TileX, teleportMetaData.TileY, levelMetaData.LevelIdentifier));
                }
            }
            #endregion

            #region Rotator Blocks
            foreach (RotatorBlockMetaData rotatorBlockMetaData in levelMetaData.RotatorBlocks)
            {
                bool isFound = false;

                foreach (IInteractive interactiveObject in this.interactiveObjects)
                {
                    if (interactiveObject is RotatorBlock)
                    {
                        if (((RotatorBlock)interactiveObject).TileX == rotatorBlockMetaData.TileX &&
                            ((RotatorBlock)interactiveObject).TileY == rotatorBlockMetaData.TileY)
                        {
                            isFound = true;

                            ((RotatorBlock)interactiveObject).TargetRotation = rotatorBlockMetaData.TargetRotation;
                        }
                    }
                }

                if (isFound == false)
                {
                    // Log a message here indicating that we couldn't find the associated object
                    Console.WriteLine(string.Format("No rotator block found for metadata entry, for (X, Y) {0},{1} for level {2} ",
                        rotatorBlockMetaData.TileX, rotatorBlockMetaData.TileY, levelMetaData.LevelIdentifier));
                }
            }
            #endregion

            // Enemies
            #region Enemies
            foreach (EnemyMetaData enemyMetaData in levelMetaData.Enemies)
            {
                bool isFound = false;

                // Matches across all enemy types by TileX and TileY only, and every match receives
                // the settings.
                foreach (IEnemy enemy in this.Enemies)
                {
                    if (enemy.TileX == enemyMetaData.TileX &&
                        enemy.TileY == enemyMetaData.TileY)
                    {
                        isFound = true;
                        if (enemyMetaData.DelayTime != null)
                        {
                            enemy.OriginalDelayTime = enemyMetaData.DelayTime.Value;
                        }

                        if (enemyMetaData.Direction != null)
                        {
                            // The integer is cast straight to FaceDirection, so it is taken as
                            // that enum's underlying value without a range check.
                            enemy.Direction = (FaceDirection)enemyMetaData.Direction.Value;
                        }

                        if (enemyMetaData.Speed != null)
                        {
                            enemy.Speed = enemyMetaData.Speed.Value;
                        }
                    }
                }

                if (isFound == false)
                {
                    // Log a message here indicating that we couldn't find the associated object
                    Console.WriteLine(string.Format("No enemy found for metadata entry, for (X, Y) {0},{1} for level {2} ",
                        enemyMetaData.TileX, enemyMetaData.TileY, levelMetaData.LevelIdentifier));
                }
            }
            #endregion

            // Signs
            #region Signs
            foreach (SignMetaData signMetaData in levelMetaData.Signs)
            {
                bool isFound = false;

                foreach (IInteractive interactiveObject in this.interactiveObjects)
                {
                    if (interactiveObject is KillerCrypt.Collectibles.Sign)
                    {
                        if (((KillerCrypt.Collectibles.Sign)interactiveObject).TileX == signMetaData.TileX &&
                            ((KillerCrypt.Collectibles.Sign)interactiveObject).TileY == signMetaData.TileY)
                        {
                            isFound = true;

                            ((KillerCrypt.Collectibles.Sign)interactiveObject).Message = signMetaData.Message;
                        }
                    }
                }

                if (isFound == false)
                {
                    // Log a message here indicating that we couldn't find the associated object
                    Console.WriteLine(string.Format("No sign found for metadata entry, for (X, Y) {0},{1} for level {2} ",
                        signMetaData.TileX, signMetaData.TileY, levelMetaData.LevelIdentifier));
                }
            }
            #endregion
        }

        /// <summary>
        /// Resolves each listed tile to its updateable object, keeps those that implement
        /// IActivateable and marks them ActivatorDriven. Null entries are skipped silently. Off-map
        /// or non-activateable tiles are logged and skipped. A tile listed twice is added twice.
        /// </summary>
        private IList<IActivateable> LoadActivateableObjects(ActivatorMetaData activatorMetaData, LevelMetaData levelMetaData)
        {
            IList<IActivateable> activateableObjects = new List<IActivateable>();

            foreach (ActivateableMetaData blockMetaData in activatorMetaData.ActivateableObjects)
            {
                if (blockMetaData != null)
                {
                    IUpdateable updateableTile = this.GetUpdateableTile(blockMetaData.TileX, blockMetaData.TileY);
                    if (updateableTile != null && updateableTile is IActivateable)
                    {
                        activateableObjects.Add((IActivateable)updateableTile);
                        ((IActivateable)updateableTile).ActivatorDriven = true;
                    }
                    else
                    {
                        // Log a message here indicating that we couldn't find the associated object
                        Console.WriteLine(string.Format("No activateable object for metadata entry, for (X, Y) {0},{1} for level {2} ",
                            blockMetaData.TileX, blockMetaData.TileY, levelMetaData.LevelIdentifier));
                    }
                }
            }

            return activateableObjects;
        }

        /// <summary>
        /// Reads the map as comma-separated tile codes, one row per line. The first line fixes the
        /// width, and any line of a different length throws, naming its 1-based line number. An
        /// empty file makes the first ReadLine return null, so the width calculation throws
        /// NullReferenceException. Example: rows "a,b,c" and "d,e,f" give width 3 and height 2, and
        /// tiles[2, 1] is built from "f".
        /// </summary>
        private void LoadTiles(string path)
        {
            // Load the level and ensure all of the lines are the same length.
            int width;

            List<string[]> lines = new List<string[]>();
            using (StreamReader reader = new StreamReader(path))
            {
                string line = reader.ReadLine();
                width = line.Split(',').Length;
                while (line != null)
                {
                    // This local shadows the tiles field only inside the loop; after the using
                    // block, tiles again refers to the field.
                    string[] tiles = line.Split(',');
                    lines.Add(tiles);
                  
                    if (tiles.Length != width)
                        throw new Exception(String.Format("The length of line {0} is different from all preceeding lines.", lines.Count));
                    
                    line = reader.ReadLine();
                }
            }

            this.tiles = new Tile[width, lines.Count];
            this.totalWidth = this.WidthInTiles * Tile.Width;
            this.totalHeight = this.HeightInTiles * Tile.Height;

            // Loop over every tile position,            
            for (int y = 0; y < this.HeightInTiles; ++y)
            {
                for (int x = 0; x < this.WidthInTiles; ++x)
                {
                    // Load each tile.
                    string tileType = lines[y][x];

                    // The loader also receives the cell's coordinates, which LoadLevelMetaData
                    // later uses to match metadata to the objects created here.
                    tiles[x, y] = levelObjectLoader.LoadTile(tileType, x, y);
                }
            }
            
            // Player was assigned in the constructor before loading, so this throws only when that
            // reference is null.
            if (this.Player == null)
                throw new NotSupportedException("A level must have a starting point.");
        }

        /// <summary>
        /// Unloads everything loaded through content at once, including layers, masks, the
        /// preloaded projectile textures and the exit sound.
        /// </summary>
        public void Dispose()
        {
            this.Content.Unload();
        }

        public TileCollision GetCollision(int x, int y)
        {
            return this.GetCollision(x, y, null);
        }

        /// <summary>
        /// Cells outside the map are answered without indexing tiles. The side edges block
        /// everything except a Player, so only the player can walk off the left or right. Above and
        /// below are open to all, so anything can jump over the top or fall out of the bottom.
        /// Passing null as originObject treats the caller as a non-player.
        /// </summary>
        public TileCollision GetCollision(int x, int y, object originObject)
        {
            // Prevent escaping at the left, except for the player
            if (x < 0)
            {
                if(originObject != null && originObject is Player)
                {
                    return TileCollision.Passable;
                }
                return TileCollision.Impassable;
            }

            // Prevent escaping at the right, except for the player
            if (x >= this.WidthInTiles)
            {
                if(originObject != null && originObject is Player)
                {
                    return TileCollision.Passable;
                }
                return TileCollision.Impassable;
            }

            // Allow jumping past the level top and falling through bottom
            if (y < 0 || y >= this.HeightInTiles)
            {
                return TileCollision.Passable;
            }

            return this.tiles[x, y].Collision;
        }

        /// <summary>
        /// Anything off the sides is always OutOfBounds. Vertically, one extra row of slack is
        /// allowed on each side. With 12 rows, y = -1 or y = 12 gives None, while y = -2 or y = 13
        /// gives OutOfBounds.
        /// </summary>
        public TileCollisionEffect GetCollisionEffect(int x, int y)
        {
            if (x < 0 || x >= this.WidthInTiles)
            {
                return TileCollisionEffect.OutOfBounds;
            }

            if (y < 0 || y >= this.HeightInTiles)
            {
                if (y < 0 - 1 || y >= this.HeightInTiles + 1)
                {
                    return TileCollisionEffect.OutOfBounds;
                }

                return TileCollisionEffect.None;
            }

            return this.tiles[x, y].CollisionEffect;
        }

        /// <summary>
        /// Returns null instead of throwing for off-map coordinates, so callers can probe
        /// neighbouring cells without bounds checks.
        /// </summary>
        public IUpdateable GetUpdateableTile(int x, int y)
        {
            if (x < 0 || x >= this.WidthInTiles || y < 0 || y >= this.HeightInTiles)
            {
                return null;
            }

            return this.tiles[x, y].UpdateableObject;
        }

        /// <summary>
        /// Same bounds rule as GetUpdateableTile, returning the cell's collideable object or null.
        /// </summary>
        public ICollideable GetCollideableTile(int x, int y)
        {
            if (x < 0 || x >= this.WidthInTiles || y < 0 || y >= this.HeightInTiles)
            {
                return null;
            }

            return this.tiles[x, y].CollideableObject;
        }

        /// <summary>
        /// Picks the neighbouring area from tile coordinates just off the map and records where to
        /// enter it. The checks are independent and the vertical ones run last. For a corner such
        /// as x = -1, y = -1, NextLevel therefore ends up as LevelAbove with an OnBottom start.
        /// Coordinates inside the map match no case and leave NextLevel as it was.
        /// </summary>
        public void ChangeToAdjacentLevel(int x, int y)
        {
            if (this.changeLevel == true)
            {
                return;
            }

            if (x < 0)
            {
                // We hit the left edge
                this.NextLevel = this.LevelToLeft;
                this.NextLevelStartLocation = LevelStartingLocation.RightSide;
            }

            if (x >= this.WidthInTiles)
            {
                // We hit the right edge
                this.NextLevel = this.LevelToRight;
                this.NextLevelStartLocation = LevelStartingLocation.LeftSide;
            }

            if (y < 0)
            {
                // We hit the top edge
                this.NextLevel = this.LevelAbove;
                this.NextLevelStartLocation = LevelStartingLocation.OnBottom;
            }

            if (y >= this.HeightInTiles)
            {
                // We hit the bottom edge
                this.NextLevel = this.LevelBelow;
                this.NextLevelStartLocation = LevelStartingLocation.OnTop;
            }

            if (String.IsNullOrEmpty(this.NextLevel))
            {
                // The user went off the map and there is no level to deliver them to.  Kill the player and
                // put them back at the start of this level.
                this.player.OnKilled(null);
            }
            else
            {
                // Only the flag is set here; nothing in this method loads NextLevel.
                this.changeLevel = true;
            }
        }

        /// <summary>
        /// A destination equal to this level's identifier is ignored, so pointing at the current
        /// area changes nothing. Otherwise the player keeps its current position for the next area.
        /// TeleportPlayer below performs exactly the same steps.
        /// </summary>
        public void ChangeToLevel(string destinationLevel)
        {
            if (this.LevelIdentifier.Equals(destinationLevel) == false)
            {
                this.changeLevel = true;
                this.NextLevelStartLocation = LevelStartingLocation.PlayersCurrentPosition;
                this.NextLevel = destinationLevel;
            }
        }

        public void TeleportPlayer(string destinationLevel)
        {
            if (this.LevelIdentifier.Equals(destinationLevel) == false)
            {
                this.changeLevel = true;
                this.NextLevelStartLocation = LevelStartingLocation.PlayersCurrentPosition;
                this.NextLevel = destinationLevel;
            }
        }

        /// <summary>
        /// Pixel rectangle of a tile cell. With 40-pixel tiles, cell (2, 3) gives (80, 120, 40,
        /// 40).
        /// </summary>
        public Rectangle GetBounds(int x, int y)
        {
            return new Rectangle(x * Tile.Width, y * Tile.Height, Tile.Width, Tile.Height);
        }
        
        /// <summary>
        /// A dead player only gets physics, so it can keep falling while everything else stays
        /// still. After the exit is reached, nothing updates. Platforms and dynamic tiles move
        /// before the player, so the player's update sees their positions for this frame. The exit
        /// test runs last, after enemies and projectiles have had their chance to kill the player.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (this.player.IsAlive == false)
            {
                this.player.ApplyPhysics(gameTime);
                return;
            }

            if (this.ReachedExit == true)
            {
                // Don't update on the last level
                return;
            }

            this.UpdateMovingPlatforms(gameTime);
            this.UpdateDynamicTiles(gameTime);

            this.player.Update(gameTime);
            this.UpdateInteractiveObjects(gameTime);
            this.UpdateCollectibles(gameTime);
            this.UpdateEnemies(gameTime);
            this.UpdateProjectiles(gameTime);

            if (this.player.IsAlive == true)
            {
                if (this.player.BoundingRectangle.Intersects(this.exit))
                {
                    this.OnExitReached();
                }
            }
        }

        /// <summary>
        /// Every object is updated. Interaction also needs the player on the ground, with
        /// IsInitialActivation true and its box touching the object. The Contains test also covers
        /// an object lying wholly inside the player's box.
        /// </summary>
        private void UpdateInteractiveObjects(GameTime gameTime)
        {
            for (int i = 0; i < this.interactiveObjects.Count; ++i)
            {
                IInteractive interactiveObject = this.interactiveObjects[i];
                if (interactiveObject is IUpdateable)
                {
                    ((IUpdateable)interactiveObject).Update(gameTime);
                }

                if (this.player.IsOnGround == true)
                {
                    if (this.player.IsInitialActivation == true)
                    {
                        Rectangle playerBoundingRectangle = this.player.BoundingRectangle;

                        if (playerBoundingRectangle.Intersects(interactiveObject.BoundingRectangle) ||
                        (this.player.BoundingRectangle.Contains(interactiveObject.BoundingRectangle)))
                        {
                            this.player.InteractWith(interactiveObject);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A collectible counts as touched when its bounding circle intersects the player's box, or
        /// when its centre lies strictly inside that box. Once an item is collected, it is removed
        /// and the method returns. So at most one item leaves the list per frame, and the items
        /// after it wait until the next frame to update.
        /// </summary>
        private void UpdateCollectibles(GameTime gameTime)
        {
            for (int i = 0; i < this.collectibles.Count; ++i)
            {
                ICollectible collectible = this.collectibles[i];
                if (collectible is IUpdateable)
                {
                    ((IUpdateable)collectible).Update(gameTime);
                }

                if (collectible.BoundingCircle.Intersects(this.player.BoundingRectangle) ||
                    ((collectible.BoundingCircle.Center.X > this.player.BoundingRectangle.X && collectible.BoundingCircle.Center.X < this.player.BoundingRectangle.X + this.player.BoundingRectangle.Width) &&
                     (collectible.BoundingCircle.Center.Y > this.player.BoundingRectangle.Y && collectible.BoundingCircle.Center.Y < this.player.BoundingRectangle.Y + this.player.BoundingRectangle.Height)))
                {
                    this.OnItemCollected(collectible, this.player);
                }

                if (collectible.IsCollected == true)
                {
                    this.collectibles.RemoveAt(i--);
                    return;
                }
            }
        }

        /// <summary>
        /// Enemies that do not implement IUpdateableOffScreen are skipped entirely while their box
        /// is wholly outside the view, so they neither move nor get removed off screen.
        /// IUpdateableOffScreen enemies are always updated and are told whether they are visible.
        /// The camera values used come from the last Draw.
        /// </summary>
        private void UpdateEnemies(GameTime gameTime)
        {
            for (int i = 0; i < this.enemies.Count; ++i)
            {
                IEnemy enemy = this.enemies[i];
                Rectangle enemyRectangle = enemy.BoundingRectangle;

                // If the enemie's is off screen, then don't bother updating them
                if ((enemy is IUpdateableOffScreen) == false)
                {
                    // Each test rules out one side: wholly left of, right of, above or below the
                    // view rectangle in world pixels.
                    if (enemy.BoundingRectangle.Right < this.cameraXPosition)
                    {
                        continue;
                    }

                    if (enemy.BoundingRectangle.Left > this.cameraXPosition + this.graphics.GraphicsDevice.Viewport.Width)
                    {
                        continue;
                    }

                    if (enemy.BoundingRectangle.Bottom < this.cameraYPosition)
                    {
                        continue;
                    }

                    if (enemy.BoundingRectangle.Top > this.cameraYPosition + this.graphics.GraphicsDevice.Viewport.Height)
                    {
                        continue;
                    }
                }
                

                if (enemy is IUpdateableOffScreen)
                {

                    // Same overlap test as the culling in Draw: touching edges count as on screen.
                    if (enemy.BoundingRectangle.Right >= this.cameraXPosition &&
                        enemy.BoundingRectangle.Left <= this.cameraXPosition + this.graphics.GraphicsDevice.Viewport.Width &&
                        enemy.BoundingRectangle.Bottom >= this.cameraYPosition &&
                        enemy.BoundingRectangle.Top <= this.cameraYPosition + this.graphics.GraphicsDevice.Viewport.Height)
                    {
                        ((IUpdateableOffScreen)enemy).IsOnScreen = true;
                    }
                    else
                    {
                        ((IUpdateableOffScreen)enemy).IsOnScreen = false;
                    } 
                }

                enemy.Update(gameTime);

                // Dead enemies stay in the list, and are still drawn when visible, until they drop
                // below the map or, for a Floater, leave the view.
                if (enemy.IsDead == true)
                {
                    bool remove = false;

                    // TotalHeight is the map's pixel height, so this means the enemy's top edge
                    // has passed below the last row.
                    if (enemy.BoundingRectangle.Top > this.TotalHeight)
                    {
                        // The enemy fell out of the world
                        remove = true;
                    }
                    else if (enemy is Floater)
                    {
                        // Floaters might fly off the screen
                        if (enemy.BoundingRectangle.Right < this.cameraXPosition ||
                            enemy.BoundingRectangle.Left > this.cameraXPosition + this.graphics.GraphicsDevice.Viewport.Width ||
                            enemy.BoundingRectangle.Bottom < this.cameraYPosition ||
                            enemy.BoundingRectangle.Top > this.cameraYPosition + this.graphics.GraphicsDevice.Viewport.Height)
                        {
                            remove = true;
                        }
                    }

                    if (remove == true)
                    {
                        // Decrementing i makes the next pass look at the element that slid into
                        // this slot, so no entry is skipped.
                        this.enemies.RemoveAt(i--);
                    }
                }
            }
        }

        private void UpdateDynamicTiles(GameTime gameTime)
        {
            foreach (IUpdateable dynamicTile in this.dynamicTiles)
            {
                dynamicTile.Update(gameTime);
            }
        }

        private void UpdateMovingPlatforms(GameTime gameTime)
        {
            foreach (MovingPlatform movingPlatform in movingPlatforms)
            {
                movingPlatform.Update(gameTime);
            }
        }

        /// <summary>
        /// Each projectile updates first and is removed in the same pass once it reports
        /// IsDisposable, so it is never drawn after that.
        /// </summary>
        private void UpdateProjectiles(GameTime gameTime)
        {
            for(int i = 0; i < this.projectiles.Count; ++i)
            {
                Projectile projectile = this.projectiles[i];
                projectile.Update(gameTime);
                if(projectile.IsDisposable)
                {
                    this.projectiles.RemoveAt(i--);
                }
            }
        }

        private void OnItemCollected(ICollectible item, Player collectedBy)
        {
            item.OnCollected(collectedBy);
        }

        private void OnPlayerKilled(IEnemy killedBy)
        {
            this.player.OnKilled(killedBy);
        }

        /// <summary>
        /// Stops background music only when it is playing or paused, then plays the clear sound.
        /// Setting reachedExit makes every later Update return at once.
        /// </summary>
        public void OnExitReached()
        {
            this.player.OnReachedExit();

            // Stop the background music
            if (MediaPlayer.State == MediaState.Playing || MediaPlayer.State == MediaState.Paused)
            {
                MediaPlayer.Stop();
            }

            this.exitReachedSound.Play();           

            this.reachedExit = true;
        }

        /// <summary>
        /// Resets this area and puts the player back at Start, then asks to move to the
        /// checkpoint's area if the player has one. If the checkpoint lies in this area,
        /// ChangeToLevel ignores the request and the player stays at Start. InitPlayerPosition is
        /// true only while this runs.
        /// </summary>
        public void StartNewLife()
        {
            this.Reset();

            this.player.InitPlayerPosition = true;
            this.player.Reset(this.start);
            if (this.player.CheckPoint != null)
            {
                // Don't just set the player's level since this level might still have active lasers, arrows, enemies, etc.
                // Just teleport the player to the check points level.
                this.ChangeToLevel(this.player.CheckPoint.Level.LevelIdentifier);
            }

            this.player.InitPlayerPosition = false;
        }

        /// <summary>
        /// Draws in three batches. First the background layers and the mask in screen space, then
        /// the world with the camera translation, then the foreground mask and any layers above
        /// EntityLayer in screen space again. The world batch uses immediate sort mode, so its call
        /// order is the stacking order.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Scroll the camera position based on Player's position
            this.ScrollCamera(spriteBatch.GraphicsDevice.Viewport);

            // Create the camera transform.
            Matrix cameraTransform = Matrix.CreateTranslation(-this.cameraXPosition, -this.cameraYPosition, 0.0f);
            spriteBatch.Begin();

            #region DrawLayers
            // Draw each layer
            for (int i = 0; i <= Level.EntityLayer; i++)
            {
                if (this.layers[i] != null)
                {
                    this.layers[i].Draw(spriteBatch, this.cameraXPosition, this.cameraYPosition);
                }
            }

            // Draw any mask layer
            if (this.maskLayer != null)
            {
                spriteBatch.Draw(this.maskLayer, new Vector2(0, 0), Color.White);
            }
            #endregion

            spriteBatch.End();

            // The camera matrix and LinearClamp sampling apply to every world sprite drawn until
            // the matching End.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, SamplerState.LinearClamp, 
                DepthStencilState.None, RasterizerState.CullCounterClockwise, null, cameraTransform);

            this.DrawPassableTiles(spriteBatch);            

            foreach (MovingPlatform movingPlatform in this.movingPlatforms)
            {
                movingPlatform.Draw(gameTime, spriteBatch);
            }

            foreach (IUpdateable updateable in this.dynamicTiles)
            {
                if (updateable is IDrawnObject)
                {
                    ((IDrawnObject)updateable).Draw(gameTime, spriteBatch);
                }
            }

            // Draw static tiles
            foreach (StaticTile staticTile in this.staticTiles)
            {
                // Only render static tiles that are visible
                if (staticTile.BoundingRectangle.Right >= this.cameraXPosition &&
                    staticTile.BoundingRectangle.Left <= this.cameraXPosition + spriteBatch.GraphicsDevice.Viewport.Width &&
                    staticTile.BoundingRectangle.Bottom >= this.cameraYPosition &&
                    staticTile.BoundingRectangle.Top <= this.cameraYPosition + spriteBatch.GraphicsDevice.Viewport.Height)
                {
                    staticTile.Draw(gameTime, spriteBatch);
                }               
            }

            // Draw interactive tiles
            foreach (IInteractive interactiveObject in this.interactiveObjects)
            {
                // Only render interactive objects that are visible
                if (interactiveObject.BoundingRectangle.Right >= this.cameraXPosition &&
                    interactiveObject.BoundingRectangle.Left <= this.cameraXPosition + spriteBatch.GraphicsDevice.Viewport.Width &&
                    interactiveObject.BoundingRectangle.Bottom >= this.cameraYPosition &&
                    interactiveObject.BoundingRectangle.Top <= this.cameraYPosition + spriteBatch.GraphicsDevice.Viewport.Height)
                {
                    interactiveObject.Draw(gameTime, spriteBatch);
                }
            }

            // Draw character
            this.player.Draw(gameTime, spriteBatch);

            // Draw enemies
            foreach (IEnemy enemy in this.enemies)
            {
                // Only render enemies that are visible
                if (enemy.BoundingRectangle.Right >= this.cameraXPosition &&
                    enemy.BoundingRectangle.Left <= this.cameraXPosition + spriteBatch.GraphicsDevice.Viewport.Width &&
                    enemy.BoundingRectangle.Bottom >= this.cameraYPosition &&
                    enemy.BoundingRectangle.Top <= this.cameraYPosition + spriteBatch.GraphicsDevice.Viewport.Height)
                {
                    enemy.Draw(gameTime, spriteBatch);
                }
            } 

            // Draw impassable tiles
            this.DrawImpassableTiles(spriteBatch);

            // Draw collectibles
            foreach (ICollectible collectible in this.collectibles)
            {
                // Only render collectibles that are visible
                if (collectible.BoundingRectangle.Right >= this.cameraXPosition &&
                    collectible.BoundingRectangle.Left <= this.cameraXPosition + spriteBatch.GraphicsDevice.Viewport.Width &&
                    collectible.BoundingRectangle.Bottom >= this.cameraYPosition &&
                    collectible.BoundingRectangle.Top <= this.cameraYPosition + spriteBatch.GraphicsDevice.Viewport.Height)
                {
                    collectible.Draw(gameTime, spriteBatch);
                }
            }

            // Draw projectiles
            foreach (Projectile projectile in this.projectiles)
            {
                // Projectiles use their circle: the square from centre minus radius to centre plus
                // radius is tested against the view.
                if (projectile.BoundingCircle.Center.X + projectile.BoundingCircle.Radius >= this.cameraXPosition &&
                    projectile.BoundingCircle.Center.X - projectile.BoundingCircle.Radius <= this.cameraXPosition + spriteBatch.GraphicsDevice.Viewport.Width &&
                    projectile.BoundingCircle.Center.Y + projectile.BoundingCircle.Radius >= this.cameraYPosition &&
                    projectile.BoundingCircle.Center.Y - projectile.BoundingCircle.Radius <= this.cameraYPosition + spriteBatch.GraphicsDevice.Viewport.Height)
                {
                    projectile.Draw(gameTime, spriteBatch);
                }
            }

            #region Draw Foreground Tile Layer
            // Draw static tiles in the foreground
            foreach (StaticTile staticTile in this.foregroundTiles)
            {
                // Only render static tiles that are visible
                if (staticTile.BoundingRectangle.Right >= this.cameraXPosition &&
                    staticTile.BoundingRectangle.Left <= this.cameraXPosition + spriteBatch.GraphicsDevice.Viewport.Width &&
                    staticTile.BoundingRectangle.Bottom >= this.cameraYPosition &&
                    staticTile.BoundingRectangle.Top <= this.cameraYPosition + spriteBatch.GraphicsDevice.Viewport.Height)
                {
                    staticTile.Draw(gameTime, spriteBatch);
                }
            }
            #endregion
            
            spriteBatch.End();            

            // A plain Begin, with no camera transform, so the foreground mask and layers are
            // placed in screen space.
            spriteBatch.Begin();

            #region Draw Foreground Layers and Masks
            // Draw any foreground mask layer
            if(this.foregroundMaskLayer != null)
            {
                spriteBatch.Draw(this.foregroundMaskLayer, new Vector2(0, 0), Color.White);
            }

            // Draw foreground layers
            for (int i = Level.EntityLayer + 1; i < this.layers.Length; i++)
            {
                if (this.layers[i] != null)
                {
                    this.layers[i].Draw(spriteBatch, this.cameraXPosition, this.cameraYPosition);
                }
            }
            #endregion

            spriteBatch.End();            
        }
        
        /// <summary>
        /// Draws only the tile columns and rows the camera can see. With the camera at x = 130,
        /// 40-pixel tiles and an 800-pixel view, left = 3 and right = 3 + 20 = 23. The extra column
        /// covers the partly visible tile at the right edge. Right and bottom are clamped to the
        /// last index. Impassable tiles are left for DrawImpassableTiles, which runs after the
        /// characters.
        /// </summary>
        private void DrawPassableTiles(SpriteBatch spriteBatch)
        {
            int left = (int)Math.Floor(this.cameraXPosition / Tile.Width);
            int right = left + spriteBatch.GraphicsDevice.Viewport.Width / Tile.Width;
            right = Math.Min(right, this.WidthInTiles - 1);
            int top = (int)Math.Floor(this.cameraYPosition / Tile.Height);
            int bottom = top + spriteBatch.GraphicsDevice.Viewport.Height / Tile.Height;
            bottom = Math.Min(bottom, this.HeightInTiles - 1);

            // Draw passible tiles
            for (int y = top; y <= bottom; y++)
            {
                for (int x = left; x <= right; x++)
                {
                    // Don't draw impassible tiles just yet since the player would be draw on top of them!
                    if (this.tiles[x, y].Collision != TileCollision.Impassable)
                    {
                        Texture2D texture = this.tiles[x, y].Texture;
                        if (texture != null)
                        {
                            // Cell coordinates times Tile.Size give the tile's top-left corner in
                            // world pixels.
                            var bounds = new Vector2(x, y) * Tile.Size;
                            spriteBatch.Draw(texture, bounds, Color.White);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same visible range as DrawPassableTiles with the opposite collision filter, so
        /// each tile is drawn in exactly one of the two passes.
        /// </summary>
        private void DrawImpassableTiles(SpriteBatch spriteBatch)
        {
            int left = (int)Math.Floor(this.cameraXPosition / Tile.Width);
            int right = left + spriteBatch.GraphicsDevice.Viewport.Width / Tile.Width;
            right = Math.Min(right, this.WidthInTiles - 1);
            int top = (int)Math.Floor(this.cameraYPosition / Tile.Height);
            int bottom = top + spriteBatch.GraphicsDevice.Viewport.Height / Tile.Height;
            bottom = Math.Min(bottom, this.HeightInTiles - 1);

            // Draw impassible tiles
            for (int y = top; y <= bottom; y++)
            {
                for (int x = left; x <= right; x++)
                {                    
                    if (this.tiles[x, y].Collision == TileCollision.Impassable)
                    {
                        Texture2D texture = this.tiles[x, y].Texture;
                        if (texture != null)
                        {
                            var bounds = new Vector2(x, y) * Tile.Size;
                            spriteBatch.Draw(texture, bounds, Color.White);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves the camera only when the player leaves a dead zone in the middle of the view. The
        /// margins take 45% of the width on each side, leaving the middle 10%, and 35% of the
        /// height above and below, leaving 30%. Example: with an 800-pixel view and the camera at
        /// 0, the zone runs from 360 to 440, so a player at x = 500 moves the camera by 60 to 60.
        /// </summary>
        private void ScrollCamera(Viewport viewport)
        {
            float marginWidth = viewport.Width * 0.45f;
            float leftMargin = this.cameraXPosition + marginWidth;
            float rightMargin = this.cameraXPosition + viewport.Width - marginWidth;

            float marginHeight = viewport.Height * 0.35f;
            float topMargin = this.cameraYPosition + marginHeight;
            float bottomMargin = this.cameraYPosition + viewport.Height - marginHeight;

            // Calculate cameraWidthMovement.
            float cameraWidthMovementAmount = 0.0f;
            if (this.player.Position.X < leftMargin)
            {
                cameraWidthMovementAmount = this.player.Position.X - leftMargin;
            }
            else if (this.player.Position.X > rightMargin)
            {
                cameraWidthMovementAmount = this.player.Position.X - rightMargin;
            }

            // Calculate cameraHeightMovementAmount.
            float cameraHeightMovementAmount = 0.0f;
            if (this.player.Position.Y < topMargin)
            {
                cameraHeightMovementAmount = this.player.Position.Y - topMargin;
            }
            else if (this.player.Position.Y > bottomMargin)
            {
                cameraHeightMovementAmount = this.player.Position.Y - bottomMargin;
            }

            // The largest camera position that still fills the view with map. A map 1000 pixels
            // wide in an 800-pixel view gives 200.
            float maximumCameraPositionX = Tile.Width * this.WidthInTiles - viewport.Width;
            float maximumCameraPositionY = Tile.Height * this.HeightInTiles - viewport.Height;

            // Clamping keeps the view from showing past the map's right or bottom edge, and keeps
            // the camera from going below 0.
            this.cameraXPosition = MathHelper.Clamp(this.cameraXPosition + cameraWidthMovementAmount, 0.0f, maximumCameraPositionX);
            this.cameraYPosition = MathHelper.Clamp(this.cameraYPosition + cameraHeightMovementAmount, 0.0f, maximumCameraPositionY);
        }
    }
}
