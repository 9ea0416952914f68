#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using KillerCrypt.Collectibles;
using KillerCrypt.Collectibles.Weapons;
#endregion

namespace KillerCrypt
{
    /// <summary>
    /// Loads in our level tiles and assigns each tile an appropriate value.
    /// </summary>
    public class LevelObjectLoader
    {
        #region Fields
        // These are our Level object's creator
        Level level;
        // Used for loading a random tile file
        Random random = new Random(354668);
        #endregion

        #region Constructor
        /// <summary>
        /// LevelObjectLoader Constructor
        /// </summary>
        /// <param name="level">Our Level object.</param>
        public LevelObjectLoader(Level level)
        {
            // Set Level values
            this.level = level;
        }
        #endregion

        #region Tile Loaders
        /// <summary>
        /// Loads a tile with a given character representation.
        /// </summary>
        /// <param name="tileType">The character code for the tile type to load.</param>
        /// <param name="x">The tile's X location in the grid.</param>
        /// <param name="y">The tile's Y location in the grid.</param>
        /// <returns>The tile to make at the specified x/y location.</returns>
        public Tile LoadTile(string tileType, int x, int y)
        {
            // Exact, case-sensitive string match on the whole code: a code with stray whitespace
            // or a different case falls to the default and throws. Codes of different lengths are
            // distinct, so "#-" and "#-:" never collide.
            switch (tileType)
            {
                // NULL TILE
                case ".":
                    // Empty cell: no texture, passable. Marker tiles such as the start point also
                    // return this shape.
                    return new Tile(null, TileCollision.Passable);

                // FULLY BLOCKED TILES
                case "##":
                    // Wall textures are looked up per tile set, so every tile set must provide
                    // each of these asset names or the content load throws.
                    return LoadTile(level.TileSet + "/Wall", TileCollision.Impassable);
                case "#-":
                    return LoadTile(level.TileSet + "/WallTopPlain", TileCollision.Impassable);
                // The ":" suffix marks the "Over" variant of a piece; the collision stays the same
                // as the plain version.
                case "#-:":
                    return LoadTile(level.TileSet + "/WallTopPlainOver", TileCollision.Impassable);
                case "T#":
                    return LoadTile(level.TileSet + "/WallTopLeftPlain", TileCollision.Impassable);
                case "T#:":
                    return LoadTile(level.TileSet + "/WallTopLeftPlainOver", TileCollision.Impassable);
                case "#T":
                    return LoadTile(level.TileSet + "/WallTopRightPlain", TileCollision.Impassable);
                case "#T:":
                    return LoadTile(level.TileSet + "/WallTopRightPlainOver", TileCollision.Impassable);
                case "{#":
                    return LoadTile(level.TileSet + "/WallLeft", TileCollision.Impassable);
                case "#}":
                    return LoadTile(level.TileSet + "/WallRight", TileCollision.Impassable);
                case "{#:":
                    return LoadTile(level.TileSet + "/WallLeftOver", TileCollision.Impassable);
                case "#}:":
                    return LoadTile(level.TileSet + "/WallRightOver", TileCollision.Impassable);
                case "|#":
                    return LoadTile(level.TileSet + "/WallCol", TileCollision.Impassable);
                case "|#-":
                    return LoadTile(level.TileSet + "/WallColTop", TileCollision.Impassable);
                case "#=":
                    return LoadTile(level.TileSet + "/WallRow", TileCollision.Impassable);
                case "[#":
                    return LoadTile(level.TileSet + "/WallRowLeft", TileCollision.Impassable);
                case "#]":
                    return LoadTile(level.TileSet + "/WallRowRight", TileCollision.Impassable);
                case "#_":
                    return LoadTile(level.TileSet + "/WallB", TileCollision.Impassable);
                case "#_:":
                    return LoadTile(level.TileSet + "/WallBOver", TileCollision.Impassable);
                case "#/":
                    return LoadTile(level.TileSet + "/WallBRight", TileCollision.Impassable);
                case "#/:":
                    return LoadTile(level.TileSet + "/WallBRightOver", TileCollision.Impassable);
                case "\\#":
                    return LoadTile(level.TileSet + "/WallBLeft", TileCollision.Impassable);
                case "\\#:":
                    return LoadTile(level.TileSet + "/WallBLeftOver", TileCollision.Impassable);
                case "#+":
                    return LoadTile(level.TileSet + "/WallTop", TileCollision.Impassable);
                case "T#+":
                    return LoadTile(level.TileSet + "/WallTopLeft", TileCollision.Impassable);
                case "#T+":
                    return LoadTile(level.TileSet + "/WallTopRight", TileCollision.Impassable);
                case "T#+:":
                    return LoadTile(level.TileSet + "/WallTopLeftOver", TileCollision.Impassable);
                case "#T+:":
                    return LoadTile(level.TileSet + "/WallTopRightOver", TileCollision.Impassable);

                // PARTIALLY BLOCKED TILES
                case "::":
                    // "::" and the side and column pieces are passable background. Only the pieces
                    // with a top edge are Platform, which can be stood on from above.
                    return LoadTile(level.TileSet + "/Pass", TileCollision.Passable);
                case ":-":
                    return LoadTile(level.TileSet + "/PassTop", TileCollision.Platform);
                case "T:":
                    return LoadTile(level.TileSet + "/PassTopLeft", TileCollision.Platform);
                case "T::":
                    return LoadTile(level.TileSet + "/PassTopLeftOver", TileCollision.Platform);
                case ":T":
                    return LoadTile(level.TileSet + "/PassTopRight", TileCollision.Platform);
                case ":T:":
                    return LoadTile(level.TileSet + "/PassTopRightOver", TileCollision.Platform);
                case "[:]":
                    return LoadTile(level.TileSet + "/Platform", TileCollision.Platform);
                case "|:":
                    return LoadTile(level.TileSet + "/PassCol", TileCollision.Passable);
                case "|:-":
                    return LoadTile(level.TileSet + "/PassColTop", TileCollision.Platform);
                case "{:":
                    return LoadTile(level.TileSet + "/PassLeft", TileCollision.Passable);
                case ":{:":
                    return LoadTile(level.TileSet + "/PassLeftOver", TileCollision.Passable);
                case ":}":
                    return LoadTile(level.TileSet + "/PassRight", TileCollision.Passable);
                case ":}:":
                    return LoadTile(level.TileSet + "/PassRightOver", TileCollision.Passable);
                case "\\:":
                    return LoadTile(level.TileSet + "/PassBLeft", TileCollision.Passable);
                case ":/":
                    return LoadTile(level.TileSet + "/PassBRight", TileCollision.Passable);
                case ":_":
                    return LoadTile(level.TileSet + "/PassTopNoB", TileCollision.Platform);
                case "[:":
                    return LoadTile(level.TileSet + "/PassTopLeftNoB", TileCollision.Platform);
                case "[::":
                    return LoadTile(level.TileSet + "/PassTopLeftNoBOver", TileCollision.Platform);
                case ":]":
                    return LoadTile(level.TileSet + "/PassTopRightNoB", TileCollision.Platform);
                case ":]:":
                    return LoadTile(level.TileSet + "/PassTopRightNoBOver", TileCollision.Platform);

                // STATIC LEVEL PIECES
                case "S1":
                    return LoadTile(level.TileSet + "/S1", TileCollision.Passable);
                case "S2":
                    return LoadTile(level.TileSet + "/S2", TileCollision.Passable);
                case "S9":
                    return LoadTile(level.TileSet + "/S9", TileCollision.Passable);
                case "S3":
                    return LoadTile(level.TileSet + "/S3", TileCollision.Platform);
                case "S7":
                    return LoadTile(level.TileSet + "/S7", TileCollision.Platform);
                case "S4":
                    // These S pieces are drawn through StaticTiles and leave a passable,
                    // textureless cell. The S pieces loaded through LoadTile instead carry their
                    // own texture and collision.
                    return LoadStaticTile(x, y, (level.TileSet + "/S4"));
                case "S5":
                    return LoadStaticTile(x, y, (level.TileSet + "/S5"));
                case "S6":
                    return LoadStaticTile(x, y, (level.TileSet + "/S6"));
                case "S8":
                    return LoadStaticTile(x, y, (level.TileSet + "/S8"));
                case "S10":
                    return LoadStaticTile(x, y, (level.TileSet + "/S10"));
                case "S11":
                    return LoadTile(level.TileSet + "/S11", TileCollision.Passable);
                case "S12":
                    return LoadTile(level.TileSet + "/S12", TileCollision.Passable);
                case "S13":
                    return LoadTile(level.TileSet + "/S13", TileCollision.Passable);
                case "S14":
                    return LoadStaticTile(x, y, (level.TileSet + "/S14"));
                case "S15":
                    return LoadStaticTile(x, y, (level.TileSet + "/S15"));
                case "S15U":
                    return LoadStaticTile(x, y, (level.TileSet + "/S15U"));
                case "S16":
                    return LoadStaticTile(x, y, (level.TileSet + "/S16"));
                case "S17":
                    return LoadStaticTile(x, y, (level.TileSet + "/S17"));
                case "S18":
                    return LoadTile(level.TileSet + "/S18", TileCollision.Passable);
                case "S19":
                    return LoadTile(level.TileSet + "/S19", TileCollision.Passable);
                case "S20":
                    return LoadStaticTile(x, y, (level.TileSet + "/S20"));
                
                // FOREGROUND PIECES
                case "F1":
                    // Foreground pieces go into ForegroundTiles, not StaticTiles. That is the only
                    // difference from LoadStaticTile.
                    return LoadForegroundTile(x, y, (level.TileSet + "/F1"));
                case "F2":
                    return LoadForegroundTile(x, y, (level.TileSet + "/F2"));
                case "F3":
                    return LoadForegroundTile(x, y, (level.TileSet + "/F3"));
                case "F4":
                    return LoadForegroundTile(x, y, (level.TileSet + "/F4"));
                case "F5":
                    return LoadForegroundTile(x, y, (level.TileSet + "/F5"));
                case "F6":
                    return LoadForegroundTile(x, y, (level.TileSet + "/F6"));
                case "F7":
                    return LoadForegroundTile(x, y, (level.TileSet + "/F7"));

                // ANIMATED LEVEL PIECES
                case "A1":
                    // Torch assets are shared across tile sets. A2 is looked up per tile set.
                    return LoadAnimatedTile(x, y, "Torch", 0.08f, false);
                case "A1U":
                    return LoadAnimatedTile(x, y, "Torch", 0.08f, true);
                case "A2":
                    return LoadAnimatedTile(x, y, (level.TileSet + "/A2"), 0.1f, false);
                case "Ae":
                    return LoadEyeball(x, y, "Enemies/Eyeball");
                case "AI1":
                    // Both states share AI0 as their first image and differ only in the second.
                    return LoadActivatedImage(x, y, "Tiles/" + level.TileSet + "/AI0", "Tiles/" + level.TileSet + "/AI1");
                case "AI2":
                    return LoadActivatedImage(x, y, "Tiles/" + level.TileSet + "/AI0", "Tiles/" + level.TileSet + "/AI2");

                // AMBUSH TRAPS
                case "!^":
                    return LoadAlternatingTrap(x, y, "Spikes", false, true, false, false);
                case "!V":
                    return LoadAlternatingTrap(x, y, "Spikes/Downward", false, true, false, false);
                case "!>":
                    return LoadAlternatingTrap(x, y, "Spikes/SidewaysRight", false, true, false, false);
                case "!*":
                    return LoadAlternatingTrap(x, y, "VanishingBlocks", false, false, true, false);
                case "!*a":
                    // The "a" suffix turns on switchDriven; otherwise it is identical to "!*".
                    return LoadAlternatingTrap(x, y, "VanishingBlocks", true, false, true, false);

                // Moving platforms are added to MovingPlatforms, not DynamicTiles, and their grid
                // cell stays passable.
                case "<>":
                    return LoadMovingPlatform(x, y, level.TileSet + "/Platform", MovementDirectionType.Horizontal);
                case "^v":
                    return LoadMovingPlatform(x, y, level.TileSet + "/Platform", MovementDirectionType.Vertical);
                case "!b":
                    return LoadBreakawayPlatform(x, y, "BreakAwayPlatform");
                case "!x":
                    return LoadBreakableBlock(x, y, level.TileSet + "/BrokenWall");
                case "{!x":
                    return LoadBreakableBlock(x, y, level.TileSet + "/BrokenWallLeft");
                case "!x}":
                    return LoadBreakableBlock(x, y, level.TileSet + "/BrokenWallRight");
                case "!@":
                    return LoadSpring(x, y, "Spring");

                case "!f":
                    return LoadAlternatingTrapDoor(x, y, "TrapDoor", false, true);
                case "!fa":
                    // "!fa" starts open, "!fac" starts closed; both are switch driven. Plain "!f"
                    // starts open and is not switch driven.
                    return LoadAlternatingTrapDoor(x, y, "TrapDoor", true, true);
                case "!fac":
                    return LoadAlternatingTrapDoor(x, y, "TrapDoor", true, false);
                case "!h":
                    return LoadHiddenBlock(x, y, "VanishingBlocks");

                case "!r1":
                    return LoadRotatorBlock(x, y, "RotatorWheel1");
                case "!r2":
                    return LoadRotatorBlock(x, y, "RotatorWheel2");
                case "!r3":
                    return LoadRotatorBlock(x, y, "RotatorWheel3");
                case "!r5":
                    return LoadRotatorBlock(x, y, "RotatorWheel5");

                case "!A":
                    return LoadSwitch(x, y, "Switch");

                // MISC BLOCKS
                case "!c":
                    return LoadColorBlock(x, y);

                case "!s":
                    return LoadSign(x, y, "Sign", false);
                case "!sh":
                    return LoadSign(x, y, "Sign", true);

                // CHECK POINT AND BOSS DOOR
                case "!P":
                    return LoadCheckPoint(x, y);
                case "!PB":
                    return LoadBossCheckPoint(x, y, level.TileSet + "/BossDoorCheckPoint");

                // TELEPORTS AND ENTRANCES
                case "%":
                    // "%" and "%w" produce identical white teleports.
                    return LoadTeleport(x, y, "Sprites/Teleports/Teleport", TeleportType.Teleport, Color.White);
                case "%w":
                    return LoadTeleport(x, y, "Sprites/Teleports/Teleport", TeleportType.Teleport, Color.White);
                case "%b":
                    return LoadTeleport(x, y, "Sprites/Teleports/Teleport", TeleportType.Teleport, Color.AliceBlue);
                case "%r":
                    return LoadTeleport(x, y, "Sprites/Teleports/Teleport", TeleportType.Teleport, Color.Red);
                case "%y":
                    return LoadTeleport(x, y, "Sprites/Teleports/Teleport", TeleportType.Teleport, Color.Yellow);
                case "%c":
                    return LoadTeleport(x, y, "Sprites/Teleports/Teleport", TeleportType.Teleport, Color.Cyan);
                case "%g":
                    return LoadTeleport(x, y, "Sprites/Teleports/Teleport", TeleportType.Teleport, Color.LimeGreen);
                case "%p":
                    return LoadTeleport(x, y, "Sprites/Teleports/Teleport", TeleportType.Teleport, Color.Plum);
                case "%E":
                    // Entrance and boss door art are per tile set and take the full "Tiles/" path
                    // here, because LoadTeleport does not add a prefix.
                    return LoadTeleport(x, y, ("Tiles/" + level.TileSet + "/EntranceBlend"), TeleportType.Entrance, Color.White);
                case "%E:":
                    return LoadTeleport(x, y, ("Tiles/" + level.TileSet + "/Entrance"), TeleportType.Entrance, Color.White);
                case "%EB":
                    return LoadTeleport(x, y, ("Tiles/" + level.TileSet + "/BossDoor"), TeleportType.BossDoor, Color.White);

                // DOORS
                case "Dk":
                    return LoadDoor(x, y, "Door", DoorLockType.Key);
                case "De":
                    return LoadDoor(x, y, "Door", DoorLockType.Enemy);
                case "Ds":
                    return LoadDoor(x, y, "Door", DoorLockType.Switch);
                case "D25":
                    return LoadDoor(x, y, "Door", DoorLockType.TwentyFiveCoin);
                case "D50":
                    return LoadDoor(x, y, "Door", DoorLockType.FiftyCoin);
                case "D75":
                    return LoadDoor(x, y, "Door", DoorLockType.SeventyFiveCoin);

                // NON/PUNY ENEMIES
                case "eE":
                    return LoadEnemy(x, y, "Enemies/Skeleton");
                case "eT":
                    return LoadThrowingEnemy(x, y, "Enemies/Skeleton");

                // ARMED ENEMIES
                case "eA":
                    return LoadArmedEnemy(x, y, "Enemies/SkeletonElite");

                // SMALL/HIDDEN ENEMIES
                case "eW":
                    return LoadChasingEnemy(x, y, "Enemies/Wolf", true);
                case "ex":
                    return LoadSmallEnemy(x, y, "Enemies/Hedgehog", false);
                case "exb":
                    return LoadSmallEnemy(x, y, "Enemies/BlueHedgehog", false);
                case "eC":
                    return LoadCarrierEnemy(x, y, "Enemies/Snail");

                // FLOATING/FLYING ENEMIES
                case "eJ":
                    return LoadJellyEnemy(x, y, "Enemies/Jelly");
                case "eF":
                    return LoadFlyingEnemy(x, y, "Enemies/FlyingBat2");

                // DROP TRAP ENEMIES
                case "eV":
                    return LoadDroppingEnemy(x, y, "Enemies/Spider", true);

                // GHOST/BRAIN ENEMIES
                case "eG":
                    // The ghost is invulnerable, with 1 hit point, no firing and a 0 wait. The
                    // brain has 4 hit points and fires orange-red every 3 max.
                    return LoadFloatingEnemy(x, y, "Enemies/Ghost", 1, false, false,
                        false, 0.0f, Color.White, true, false, false);
                case "eB":
                    return LoadFloatingEnemy(x, y, "Enemies/Brain", 4, true, true,
                        true, 3f, Color.OrangeRed, false, false, true);

                // SENTRY ENEMIES
                case "eS":
                    return LoadSentry(x, y, "Enemies/Sentry");

                // EVIL EYE ENEMIES
                case "eY":
                    return LoadEvilEye(x, y, "Enemies/Eyeball");

                // SPINNING ENEMIES
                case "e^0":
                    return LoadSpinnerEnemy(x, y, "Enemies/Spinner", MovementDirectionType.Vertical, 0);
                case "e^2":
                    return LoadSpinnerEnemy(x, y, "Enemies/Spinner", MovementDirectionType.Vertical, 2);
                case "e^3":
                    return LoadSpinnerEnemy(x, y, "Enemies/Spinner", MovementDirectionType.Vertical, 3);
                case "e<2":
                    return LoadSpinnerEnemy(x, y, "Enemies/Spinner", MovementDirectionType.Horizontal, 2);
                case "e<3":
                    return LoadSpinnerEnemy(x, y, "Enemies/Spinner", MovementDirectionType.Horizontal, 3);

                // INSTANT HARMFUL TILES
                case "^^":
                    // These harmful spikes use shared textures, not tile-set ones, and are also
                    // impassable.
                    return LoadTile("SpikesUp", TileCollision.Impassable, TileCollisionEffect.Harmful);
                case "VV":
                    return LoadTile("SpikesDown", TileCollision.Impassable, TileCollisionEffect.Harmful);
                case "<<":
                    return LoadTile("SpikesLeft", TileCollision.Impassable, TileCollisionEffect.Harmful);
                case ">>":
                    return LoadTile("SpikesRight", TileCollision.Impassable, TileCollisionEffect.Harmful);
                case "**":
                    return LoadTile("SpikesSmallUpDown", TileCollision.Impassable, TileCollisionEffect.Harmful);

                // BOSS ENEMIES
                case "e!B":
                    // The boss floater has 50 hit points, fires every 1 max, and has the isBoss
                    // flag set.
                    return LoadFloatingEnemy(x, y, "Enemies/Beholder", 50, true, true,
                        true, 1f, Color.MediumSpringGreen, false, true, false);
                case "e!S":
                    return LoadArmedEnemyBoss(x, y, "Enemies/SkeletonPunk");
                case "e!V":
                    return LoadVampireBoss(x, y, "Enemies/Vampire");

                // EXIT AND STARTING LOCATION TILES
                case "X":
                    return LoadExitTile(x, y);
                case "1":
                    return LoadStartTile(x, y);

                // COLLECTIBLE ITEM TILES
                case "i1":
                    return LoadLifeUp(x, y);
                case "iH":
                    return LoadHeart(x, y);
                case "iHU":
                    return LoadHeartUp(x, y);

                // TREASURE CHEST
                case "iTC":
                    return LoadChest(x, y);

                // COINS
                case "$":
                    // "$" and "C" are interchangeable codes for the same 1-value coin, and the
                    // same holds for the other "$" and "C" pairs.
                    return LoadCoin(x, y, 1);
                case "C":
                    return LoadCoin(x, y, 1);
                case "$5":
                    return LoadCoin(x, y, 10);
                case "C5":
                    return LoadCoin(x, y, 10);
                case "$20":
                    // "$20" and "C20" currently load the same value, 10, as "$5"; the number in
                    // the code does not set the amount.
                    return LoadCoin(x, y, 10);
                case "C20":
                    return LoadCoin(x, y, 10);

                // OTHER COLLECTIBLES
                case "iK":
                    return LoadKey(x, y);
                case "iM":
                    return LoadMorningLight(x, y);
                case "iR1":
                    return LoadRelic(x, y, "Relic1", 200);
                case "iR2":
                    return LoadRelic(x, y, "Relic2", 200);
                case "iR3":
                    return LoadRelic(x, y, "Relic3", 200);

                // MAIN WEAPONS
                case "wD":
                    return LoadDagger(x, y);
                case "wA":
                    return LoadAxe(x, y);
                case "wG":
                    return LoadGoldenAxe(x, y);
                case "wM":
                    return LoadSword(x, y);

                // Every map code must be listed above. An unknown code stops the whole level load,
                // and the message reports the grid position and the level.
                default:
                    throw new NotSupportedException(String.Format("Unsupported tile type character '{0}' at position {1}, {2}, " +
                        "while loading level {3}.", tileType, x, y, level.LevelIdentifier));
            }
        }
        #endregion

        #region Tile Loader Methods
        
        /// <summary>
        /// Loads a level object and returns a new tile object containing the object's graphics
        /// and properties.
        /// </summary>
        /// <param name="name">The name of the tile file to open (without the file extension).</param>
        /// <param name="collision">The level object's collision value.</param>
        /// <returns>A new object representing a tile.</returns>
        private Tile LoadTile(string name, TileCollision collision)
        {
            // Get the tile using content manager.
            Texture2D texture = level.Content.Load<Texture2D>("Tiles/" + name);
            // Create a new tile containing the tile's contents and properties.
            return new Tile(texture, collision);
        }

        /// <summary>
        /// Loads a level object with a collision effect.
        /// </summary>
        /// <param name="name">The name of the tile file to open (without the file extension).</param>
        /// <param name="collision">The level object's collision value.</param>
        /// <param name="collisionEffect">The collision effect.</param>
        /// <returns>A new object representing a tile.</returns>
        private Tile LoadTile(string name, TileCollision collision, TileCollisionEffect collisionEffect)
        {
            // Get the tile using content manager.
            Texture2D texture = level.Content.Load<Texture2D>("Tiles/" + name);
            // Create a new tile containing the tile's contents and properties.
            return new Tile(texture, collision, collisionEffect);
        }

        /// <summary>
        /// Depending on a level's variation count, will pick a tile to use at random.
        /// </summary>
        /// <param name="level">Our Level object.</param>
        /// <param name="baseName">The tile's file name.</param>
        /// <param name="variationCount">The variation's count.</param>
        /// <param name="collision">Tile's collision type.</param>
        /// <returns>A new randomly chosen tile.</returns>
        private Tile LoadVarietyTile(Level level, string baseName, int variationCount, TileCollision collision)
        {
            // Random.Next(n) returns 0 through n - 1, so a count of 3 loads baseName + "0", "1" or
            // "2"; a count of 0 always yields 0, and a negative count throws. With the fixed seed,
            // the same sequence of calls picks the same variations on every run.
            int index = random.Next(variationCount);
            return LoadTile(baseName + index, collision);
        }

        /// <summary>
        /// Instantiates a new start player tile at a specified level tile point.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <returns>A new tile designated to be a start point.</returns>
        private Tile LoadStartTile(int x, int y)
        {
            // Set the starting point of our player.
            level.Start = level.GetBounds(x, y).GetBottomCenter();

            // If our PC has met an exit trigger, then reset the player's
            // appropriate tile start point
            if (level.Player.InitPlayerPosition)
            {
                level.Player.Reset(level.Start);
                level.Player.InitPlayerPosition = false; 
            }

            // Return the null tile.
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Instantiates an exit tile at a specific location on the level grid
        /// and returns a new exit tile.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <returns>A new tile of type exit.</returns>
        private Tile LoadExitTile(int x, int y)
        {
            // Set the exit tile
            level.Exit = level.GetBounds(x, y);
            // Load and return the tile
            return LoadTile("Exit", TileCollision.Passable);
        }

        /// <summary>
        /// Loads a standard enemy character.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="spriteSet">The file location of the enemy sprite set.</param>
        /// <returns>A new tile containing an Enemy object.</returns>
        private Tile LoadEnemy(int x, int y, string spriteSet)
        {
            // Ground-based enemies are anchored at the bottom center of their cell. The tile stays
            // empty and passable, so the enemy never blocks the grid.
            Vector2 position = level.GetBounds(x, y).GetBottomCenter();
            level.Enemies.Add(new Enemy(level, x, y, position, spriteSet, true));
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Loads a spinner enemy.
        /// </summary>
        /// <param name="x">The level tile X locatin.</param>
        /// <param name="y">The level tile Y locatin.</param>
        /// <param name="spriteSet">The spinner's sprite set.</param>
        /// <param name="movementDirectionType">The enemy character's movement direction.</param>
        /// <param name="bounceMultiplier">The multiplier for when the enemy charcter bounces
        /// off of a character in the game.</param>
        /// <returns>A new spinner enemy.</returns>
        private Tile LoadSpinnerEnemy(int x, int y, string spriteSet, 
            MovementDirectionType movementDirectionType, int bounceMultiplier)
        {
            Vector2 position = level.GetBounds(x, y).GetBottomCenter();
            level.Enemies.Add(new Spinner(level, x, y, position, spriteSet, 
                movementDirectionType, bounceMultiplier, 400f));
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Loads an armed enemy at a given level tile.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="spriteSet">The file location of the armed enemy's sprite set.</param>
        /// <returns>A new tile containing an Enemy object.</returns>
        private Tile LoadArmedEnemy(int x, int y, string spriteSet)
        {
            Vector2 position = level.GetBounds(x, y).GetBottomCenter();
            level.Enemies.Add(new ArmedEnemy(level, x, y, position, spriteSet, false));
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Loads a boss armed enemy character.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="spriteSet">The file location of the armed enemy boss's sprite set.</param>
        /// <returns>A new tile containing an ArmedEnemyBoss.</returns>
        private Tile LoadArmedEnemyBoss(int x, int y, string spriteSet)
        {
            Vector2 position = level.GetBounds(x, y).GetBottomCenter();
            level.Enemies.Add(new ArmedEnemyBoss(level, x, y, position, spriteSet, 40, true));
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Loads a vampire boss enemy at a given level tile.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="spriteSet">The file location of the vampire boss's sprite set.</param>
        /// <returns>A new tile containing an Enemy object.</returns>
        private Tile LoadVampireBoss(int x, int y, string spriteSet)
        {
            Vector2 position = level.GetBounds(x, y).GetBottomCenter();
            level.Enemies.Add(new Vampire(level, x, y, position, spriteSet));
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Loads a puny enemy at a given level tile.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="spriteSet">The puny enemy's sprite set.</param>
        /// <returns>A new puny enemy as a new tile, added to the appropriate enemy list.</returns>
        private Tile LoadThrowingEnemy(int x, int y, string spriteSet)
        {
            Vector2 position = level.GetBounds(x, y).GetBottomCenter();
            level.Enemies.Add(new ThrowingEnemy(level, x, y, position, spriteSet));
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Small characters, such as the hedgehog, move much faster than the standard
        /// enemy and are more difficult to dodge inbetween tiles, making
        /// them more dangerous at higher levels.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="spriteSet">The small character's sprite set.</param>
        /// <param name="stompable">If true, this character can be stompable.</param>
        /// <returns>A new small character as a new tile, added to the enemy list.</returns>
        private Tile LoadSmallEnemy(int x, int y, string spriteSet, bool stompable)
        {
            Vector2 position = level.GetBounds(x, y).GetBottomCenter();
            level.Enemies.Add(new SmallEnemy(level, x, y, position, spriteSet, stompable));
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Carrier enemies carry puny enemies within their shell. They also move much slower.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="spriteSet">The carrier enemy's sprite set.</param>
        /// <returns>A new carrier enemy, represented by the specified tile.</returns>
        private Tile LoadCarrierEnemy(int x, int y, string spriteSet)
        {
            Vector2 position = level.GetBounds(x, y).GetBottomCenter();
            level.Enemies.Add(new Carrier(level, x, y, position, spriteSet));
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Chasing enemies are more difficult to avoid, especially when located in tunnels,
        /// making them more dangerous at higher levels.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="spriteSet">The chasing enemy's sprite set.</param>
        /// <param name="stompable">If true, the chasing enemy character can be stomped on.</param>
        /// <returns>A new chasing enemy character as a new tile added to the enemy list.</returns>
        private Tile LoadChasingEnemy(int x, int y, string spriteSet, bool stompable)
        {
            Vector2 position = level.GetBounds(x, y).GetBottomCenter();
            level.Enemies.Add(new Chaser(level, x, y, position, spriteSet, stompable));
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Jelly-based enemies cannot be stomped, making them more dangerous as well.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="spriteSet">The jelly enemy's sprite set.</param>
        /// <returns>A new jelly enemy represented as a new tile and added to the 
        /// enemy list.</returns>
        private Tile LoadJellyEnemy(int x, int y, string spriteSet)
        {
            Vector2 position = level.GetBounds(x, y).GetBottomCenter();
            level.Enemies.Add(new Jelly(level, x, y, position, spriteSet));
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Floating enemies float around the level and can grow in hit points, making them somewhat
        /// more difficult to kill.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="spriteSet">The floating enemy's sprite set.</param>
        /// <param name="hitPoints">The floating enemy's number of hit points.</param>
        /// <param name="isAlwaysFollowing">A float enemy is almost always (truly) following or not.</param>
        /// <param name="isStompable">A floating enemy can be stompable.</param>
        /// <param name="firesProjectiles">Floating enemy fires upward projectiles.</param>
        /// <param name="maxFiringWaitTime">Max time before enemy fires a projectile.</param>
        /// <param name="projectileColor">The projectile's fired color.</param>
        /// <param name="isInvulnerable">Floating enemy never dies.</param>
        /// <param name="isBoss">Floating enemy is a boss character.</param>
        /// <param name="isBrain">Floating enemy is a brain.</param>
        /// <returns>A new floating enemy added to the enemy list.</returns>
        private Tile LoadFloatingEnemy(int x, int y, string spriteSet, int hitPoints, bool isAlwaysFollowing, 
            bool isStompable, bool firesProjectiles, float maxFiringWaitTime, Color projectileColor, 
            bool isInvulnerable, bool isBoss, bool isBrain)
        {
            Vector2 position = level.GetBounds(x, y).GetBottomCenter();
            level.Enemies.Add(new Floater(level, x, y, position, spriteSet, hitPoints, 
                isAlwaysFollowing, isStompable, firesProjectiles, maxFiringWaitTime, projectileColor, 
                isInvulnerable, isBoss, isBrain));
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Loads an evil eye enemy at a given level tile.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="spriteSet">The file location of the evil eye's sprite set.</param>
        /// <returns>A new evil eye instance added to the enemy list.</returns>
        private Tile LoadEvilEye(int x, int y, string spriteSet)
        {
            // Floating objects use the cell's center instead of its bottom. The bottom center is
            // passed separately as the pickup position.
            Point ptCenter = level.GetBounds(x, y).Center;
            Vector2 position = new Vector2(ptCenter.X, ptCenter.Y);
            Vector2 pickupPosition = level.GetBounds(x, y).GetBottomCenter();
            level.Enemies.Add(new EvilEye(level, x, y, position, pickupPosition, spriteSet));
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Loads a sound emitting flying enemy at a specified level tile.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="spriteSet">The flying enemy's sprite set.</param>
        /// <returns>A new tile containing a FlyingEnemy object.</returns>
        private Tile LoadFlyingEnemy(int x, int y, string spriteSet)
        {
            Vector2 position = level.GetBounds(x, y).GetBottomCenter();
            level.Enemies.Add(new FlyingEnemy(level, x, y, position, spriteSet));
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Used to instaniate a dropping enemy, such as a spider, at a given level tile.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="spriteSet">The dropping enemy's sprite set.</param>
        /// <returns>A new tile containing a DroppingEnemy object.</returns>
        private Tile LoadDroppingEnemy(int x, int y, string spriteSet, bool includeTrail)
        {
            Vector2 position = level.GetBounds(x, y).GetBottomCenter();
            level.Enemies.Add(new DroppingEnemy(level, x, y, position, spriteSet, includeTrail));
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Used to instaniate a sentry enemy at a given tile location.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="spriteSet">The sentry enemy's sprite set.</param>
        /// <returns>A new tile containing an Sentry object.</returns>
        private Tile LoadSentry(int x, int y, string spriteSet)
        {
            Vector2 position = level.GetBounds(x, y).GetBottomCenter();
            level.Enemies.Add(new Sentry(level, x, y, position, spriteSet));
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Alternating traps are platforms that, when a player touches, will switch
        /// their type for a short duration of time. If the player is standing on top
        /// of these traps when they switch over into spikes, the player loses a life,
        /// otherwise, the player can simply move around the trap or jump off of it, saving
        /// their life.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="spriteSet">The alternating trap's sprite set.</param>
        /// <param name="switchDriven">The trap can be switch driven.</param>
        /// <param name="isHarmfulWhenActive">The trap is harmful when active.</param>
        /// <param name="isPlatformWhenActive">The trap can act as a platform when active.</param>
        /// <param name="flippedUpsideDown">The trap is flipped upside down.</param>
        /// <returns>A new alternating trap tile.</returns>
        private Tile LoadAlternatingTrap(int x, int y, string spriteSet, bool switchDriven,
            bool isHarmfulWhenActive, bool isPlatformWhenActive, bool flippedUpsideDown)
        {
            Vector2 position = level.GetBounds(x, y).GetBottomCenter();
            AlternatingTrap trap = new AlternatingTrap(level, x, y, position, 
                spriteSet, switchDriven, isHarmfulWhenActive, isPlatformWhenActive, flippedUpsideDown);
            level.DynamicTiles.Add(trap);
            // The cell itself starts passable with no texture. The trap, held both here and in
            // DynamicTiles, supplies drawing and its active behavior.
            return new Tile(null, TileCollision.Passable, trap);
        }

        /// <summary>
        /// Loads a trapped door that acts as a platform. When a player steps on it, the platform
        /// opens below the player, causing them to fall unless they jump off and grab a ledge.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="platformFileName">The name of the trap door file.</param>
        /// <param name="switchDriven">Whether or not the door is switch driven.</param>
        /// <param name="isOpen">Door is open by default.</param>
        /// <returns>Returns a new collection of tile objects, representing our current player's level tile.</returns>
        private Tile LoadAlternatingTrapDoor(int x, int y, string platformFileName, bool switchDriven, bool isOpen)
        {
            Point ptCenter = level.GetBounds(x, y).Center;
            Vector2 position = new Vector2(ptCenter.X, ptCenter.Y);
            AlternatingTrapDoor trapDoor = new AlternatingTrapDoor(level, x, y, position, platformFileName, switchDriven, isOpen);
            level.DynamicTiles.Add(trapDoor);
            // The collision on the grid cell must agree with the trap door's starting state. An
            // open door starts passable and a closed one impassable; the door object passed along
            // is what later changes the cell.
            return new Tile(null, isOpen ? TileCollision.Passable : TileCollision.Impassable, trapDoor);
        }

        /// <summary>
        /// Loads an object, commonly a switch, that has two states.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="image1FileName">The name of the image file for the object's first state.</param>
        /// <param name="image2FileName">The name of the image file for the object's second state.</param>
        /// <returns>Returns a new collection of tile objects, representing our current level tile.</returns>
        private Tile LoadActivatedImage(int x, int y, string image1FileName, string image2FileName)
        {
            Vector2 position = level.GetBounds(x, y).GetBottomCenter();
            ActivatedImage image = new ActivatedImage(level, position, image1FileName, image2FileName);
            level.DynamicTiles.Add(image);
            return new Tile(null, TileCollision.Passable, image);
        }

        /// <summary>
        /// This is used to create a base animated file, such as a torch, an eyeball or other
        /// miscellaneous tile that draws correctly above all other elements.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="animationFileName">The animated object's file name.</param>
        /// <param name="animationSpeed">The speed at which the animation will play.</param>
        /// <returns>Returns a new collection of tile objects, representing our current player's level tile.</returns>
        private Tile LoadAnimatedTile(int x, int y, string animationFileName, 
            float animationSpeed, bool flipUpsideDown)
        {
            Vector2 position = level.GetBounds(x, y).GetBottomCenter();
            AnimatedTile torch = new AnimatedTile(level, position, animationFileName, 
                animationSpeed, flipUpsideDown);
            level.DynamicTiles.Add(torch);
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Instantiates a new harmless eyeball at a specified level tile.
        /// Harmless eyeballs do not deal with spawning other entities.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="animationFileName">The eyeball's sprite set.</param>
        /// <returns>Returns a new tile instance, representing our harmless eyeball.</returns>
        private Tile LoadEyeball(int x, int y, string animationFileName)
        {
            Point ptCenter = level.GetBounds(x, y).Center;
            Vector2 position = new Vector2(ptCenter.X, ptCenter.Y);
            Vector2 pickupPosition = level.GetBounds(x, y).GetBottomCenter();
            HarmlessEyeball eyeball = new HarmlessEyeball(level, x, y, position, 
                pickupPosition, animationFileName);
            level.DynamicTiles.Add(eyeball);
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Instantiates a new player check point at a given tile coordinate.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <returns>Returns a new tile containing a check point object.</returns>
        private Tile LoadCheckPoint(int x, int y)
        {
            Vector2 position = level.GetBounds(x, y).GetBottomCenter();
            CheckPoint checkPoint = new CheckPoint(level, position);
            level.DynamicTiles.Add(checkPoint);
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Instantiates a boss check point at a given tile coordinate.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="fileName">The boss door sprite set's file name.</param>
        /// <returns>Returns a new tile containing a BossCheckPoint object.</returns>
        private Tile LoadBossCheckPoint(int x, int y, string fileName)
        {
            Vector2 position = level.GetBounds(x, y).GetBottomCenter();
            BossCheckPoint bossCheckPoint = new BossCheckPoint(level, position, fileName);
            level.DynamicTiles.Add(bossCheckPoint);
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Tiles that do not perform actions or contain timers but are made from sprite sets.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="staticFileName">The static tile's file name.</param>
        /// <returns>Returns a new non-moving/non-animating tile object that exists in maps.</returns>
        private Tile LoadStaticTile(int x, int y, string staticFileName)
        {
            Vector2 position = level.GetBounds(x, y).GetBottomCenter();
            // The "Tiles/" prefix is added here because StaticTile loads from the path it is
            // given.
            StaticTile staticTile = new StaticTile(level, position, "Tiles/" + staticFileName);
            level.StaticTiles.Add(staticTile);
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Tiles that do not perform actions or contain timers but are made from sprite sets.
        /// Foreground tiles are also always rendered over characters, unlike the static tiles.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="staticFileName">The static tile's file name.</param>
        /// <returns>Returns a new non-moving/non-animating tile object that exists in maps.</returns>
        private Tile LoadForegroundTile(int x, int y, string staticFileName)
        {
            Vector2 position = level.GetBounds(x, y).GetBottomCenter();
            StaticTile staticTile = new StaticTile(level, position, "Tiles/" + staticFileName);
            level.ForegroundTiles.Add(staticTile);
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Loads a locked door from a file name. Multiple types of doors exist in the game
        /// designed for each type of lock present in the game.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="spriteSet">The file name for the door sprite.</param>
        /// <param name="lockType">The type of lock on the door.</param>
        /// <returns>Returns a new tile containing door and lock objects.</returns>
        private Tile LoadDoor(int x, int y, string spriteSet, DoorLockType lockType)
        {
            Vector2 position = level.GetBounds(x, y).GetBottomCenter();
            Door door = new Door(level, x, y, position, spriteSet, lockType);
            level.DynamicTiles.Add(door);

            // Add a new tile directly above this door as an inaccessible tile so that the door
            // is not traversable.
            level.Tiles[x, y - 1] = new Tile(null, TileCollision.Impassable, (IUpdateable)door);
            // Both the door's own cell and the cell above share the same door object, so the door
            // blocks two tiles of height, and whatever clears the door has to clear both cells.
            return new Tile(null, TileCollision.Impassable, (IUpdateable)door);
        }

        /// <summary>
        /// Loads a new platform with the specified image.
        /// The platform disappears after the player has landed on it for a short period of time.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="platformFileName">The name of the platform file.</param>
        /// <returns>Returns a new platform at the given level coordinates.</returns>
        private Tile LoadBreakawayPlatform(int x, int y, string platformFileName)
        {
            Point ptCenter = level.GetBounds(x, y).Center;
            Vector2 position = new Vector2(ptCenter.X, ptCenter.Y);
            BreakawayPlatform platform = new BreakawayPlatform(level, x, y, position, platformFileName);
            level.DynamicTiles.Add(platform);
            return new Tile(null, TileCollision.Platform, platform);
        }

        /// <summary>
        /// Breakable blocks fulfill the role of any normal wall or object that the player is able to 
        /// knock a hole in with their consumable power, an axe.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="blockFileName">The breakable block's sprite file name.</param>
        /// <returns>Returns a new breakable block at the specified position.</returns>
        private Tile LoadBreakableBlock(int x, int y, string blockFileName)
        {
            Point ptCenter = level.GetBounds(x, y).Center;
            Vector2 position = new Vector2(ptCenter.X, ptCenter.Y);
            BreakableBlock breakableBlock = new BreakableBlock(level, x, y, position, blockFileName);
            level.DynamicTiles.Add(breakableBlock);
            return new Tile(null, TileCollision.Impassable, (IUpdateable)breakableBlock);
        }

        /// <summary>
        /// Color blocks fulfill the role of any normal wall or object that the player is able to 
        /// remove by shooting their projectile weapon at.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <returns>Returns a new color block at the specified position.</returns>
        private Tile LoadColorBlock(int x, int y)
        {
            Point ptCenter = level.GetBounds(x, y).Center;
            Vector2 position = new Vector2(ptCenter.X, ptCenter.Y);
            ColorBlock colorBlock = new ColorBlock(level, position);
            level.DynamicTiles.Add(colorBlock);
            return new Tile(null, TileCollision.Platform, colorBlock);
        }

        /// <summary>
        /// Loads a hidden block at a specified tile level grid point.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="spriteSet">The hidden block's file sprite set.</param>
        /// <returns>Returns a new hidden block tile.</returns>
        private Tile LoadHiddenBlock(int x, int y, string spriteSet)
        {
            Vector2 position = level.GetBounds(x, y).GetBottomCenter();
            HiddenBlock hiddenBlock = new HiddenBlock(level, position, spriteSet);
            level.DynamicTiles.Add(hiddenBlock);
            return new Tile(null, TileCollision.Platform, hiddenBlock);
        }

        /// <summary>
        /// Loads a rotating block at a given level tile coordinate.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="imgFileName">The rotator block's image file name.</param>
        /// <returns>Returns a new tile instance of a rotating block.</returns>
        private Tile LoadRotatorBlock(int x, int y, string imgFileName)
        {
            Point ptCenter = level.GetBounds(x, y).Center;
            Vector2 position = new Vector2(ptCenter.X, ptCenter.Y);
            RotatorBlock rotatorBlock = new RotatorBlock(level, x, y, position, imgFileName);
            level.DynamicTiles.Add(rotatorBlock);
            // The rotator is registered in both lists, so it is updated or drawn there and is also
            // reachable for interaction.
            level.InteractiveObjects.Add(rotatorBlock);
            return new Tile(null, TileCollision.Passable, rotatorBlock);
        }

        /// <summary>
        /// Loads a spring platform from the level at the specified position.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="platformFileName">The spring's platform file name.</param>
        /// <returns>Returns a new spring platform at the given level coordinates.</returns>
        private Tile LoadSpring(int x, int y, string platformFileName)
        {
            Vector2 position = level.GetBounds(x, y).GetBottomCenter();
            Spring spring = new Spring(level, position, platformFileName);
            level.DynamicTiles.Add(spring);
            return new Tile(null, TileCollision.Platform, spring);
        }

        /// <summary>
        /// Loads a Switch at a certain grid position. Usually uses the file name 'Switch'.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="switchFileName">The file name of the switch.</param>
        /// <returns>Returns a new tile representing a switch.</returns>
        private Tile LoadSwitch(int x, int y, string switchFileName)
        {
            Point ptCenter = level.GetBounds(x, y).Center;
            Vector2 position = new Vector2(ptCenter.X, ptCenter.Y);
            Switch switchTile = new Switch(level, position, switchFileName);
            // The switch is only interactive and is not placed in DynamicTiles.
            level.InteractiveObjects.Add(switchTile);
            return new Tile(null, TileCollision.Passable, switchTile);
        }

        /// <summary>
        /// Loads a sign at a certain grid position. Usually uses the file name 'Sign'.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="signFileName">The file name of the sign.</param>
        /// <param name="showHint">Should render the level hint when the player interacts with the sign.</param>
        /// <returns>Returns a new tile representing a sign.</returns>
        private Tile LoadSign(int x, int y, string signFileName, bool showHint)
        {
            Point ptCenter = level.GetBounds(x, y).Center;
            Vector2 position = new Vector2(ptCenter.X, ptCenter.Y);
            KillerCrypt.Collectibles.Sign sign = new KillerCrypt.Collectibles.Sign(level, x, y, position, signFileName, showHint);
            level.InteractiveObjects.Add(sign);
            return new Tile(null, TileCollision.Passable, sign);
        }

        /// <summary>
        /// Loads a teleport gate and color to the level grid at a given location.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="teleportFilename">The teleport file name.</param>
        /// <param name="teleportType">The teleport's game function type.</param>
        /// <param name="color">The color of the teleport.</param>
        /// <returns>Returns a new tile instance of a teleport gate.</returns>
        private Tile LoadTeleport(int x, int y, string teleportFilename, 
            TeleportType teleportType, Color color)
        {
            Vector2 position = level.GetBounds(x, y).GetBottomCenter();
            Teleport teleport = new Teleport(level, x, y, position, teleportFilename, teleportType, color);
            level.InteractiveObjects.Add(teleport);
            // The teleport is not attached to the tile, so the grid cell carries nothing of it.
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Loads a platform from the level at the specified position.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="platformFileName">The name of the platform file.</param>
        /// <returns>Returns a new platform at the given level coordinates.</returns>
        private Tile LoadMovingPlatform(int x, int y, string platformFileName, 
            MovementDirectionType movementDirectionType)
        {
            Point ptCenter = level.GetBounds(x, y).Center;
            Vector2 position = new Vector2(ptCenter.X, ptCenter.Y);
            MovingPlatform platform = new MovingPlatform(level, x, y, position, 
                platformFileName, movementDirectionType);
            level.MovingPlatforms.Add(platform);
            return new Tile(null, TileCollision.Passable, platform);
        }
        #endregion

        #region Collectible Item Loaders

        /// <summary>
        /// Instantiates a new chest tile.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <returns>Returns a new tile with the containing chest.</returns>
        public Tile LoadChest(int x, int y)
        {
            Vector2 position = level.GetBounds(x, y).GetBottomCenter();
            KillerCrypt.Collectibles.Chest chest = new KillerCrypt.Collectibles.Chest(level, x, y, position, "Chest");
            level.InteractiveObjects.Add(chest);
            return new Tile(null, TileCollision.Passable, chest);
        }

        /// <summary>
        /// Instantiates a new coin gem at the specified level tile.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="monetaryValue">The coin's monetary value (normal and surprise, or random gem).</param>
        /// <returns>Returns a new loaded coin at the specified level coordinates.</returns>
        public Tile LoadCoin(int x, int y, int monetaryValue)
        {
            Point ptCenter = level.GetBounds(x, y).Center;
            Vector2 position = new Vector2(ptCenter.X, ptCenter.Y);
            level.Collectibles.Add(new KillerCrypt.Collectibles.Coin(level, x, y, position, monetaryValue));
            // NumberOfCoins totals value, not pickups: a "$5" tile adds 10, so a map with two "$"
            // and one "$5" adds 12.
            level.NumberOfCoins += monetaryValue;
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Loads a Key and sets an empty tile white space at the associated position.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <returns>Returns a Key and a new blank tile at the given level coordinates.</returns>
        private Tile LoadKey(int x, int y)
        {
            Point ptCenter = level.GetBounds(x, y).Center;
            Vector2 position = new Vector2(ptCenter.X, ptCenter.Y);
            level.Collectibles.Add(new KillerCrypt.Collectibles.Key(level, x, y, position));
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Loads a Life Up and sets an empty tile white space at the associated position.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <returns>Returns a Life Up and a new blank tile at the given level coordinates.</returns>
        private Tile LoadLifeUp(int x, int y)
        {
            Point ptCenter = level.GetBounds(x, y).Center;
            Vector2 position = new Vector2(ptCenter.X, ptCenter.Y);
            level.Collectibles.Add(new KillerCrypt.Collectibles.LifeUp(level, x, y, position));
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Loads a Relic and sets an empty tile white space at the associated position.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <param name="fileName">The relic's filename.</param>
        /// <param name="pointValue">The score value added by picking up the relic.</param>
        /// <returns>Returns a Relic and a new blank tile at the given level coordinates.</returns>
        private Tile LoadRelic(int x, int y, string fileName, int pointValue)
        {
            Point ptCenter = level.GetBounds(x, y).Center;
            Vector2 position = new Vector2(ptCenter.X, ptCenter.Y);
            level.Collectibles.Add(new KillerCrypt.Collectibles.Relic(level, x, y, position,fileName, pointValue));
            // Counts relic tiles, one per relic regardless of pointValue, so this total can be
            // compared against relics collected.
            level.NumberOfRelics += 1;
            return new Tile(null, TileCollision.Passable);
        }
        
        /// <summary>
        /// Loads a Heart and sets an empty tile white space at the associated position.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <returns>Returns a Heart and a new blank tile at the given level coordinates.</returns>
        private Tile LoadHeart(int x, int y)
        {
            Point ptCenter = level.GetBounds(x, y).Center;
            Vector2 position = new Vector2(ptCenter.X, ptCenter.Y);
            level.Collectibles.Add(new KillerCrypt.Collectibles.Heart(level, x, y, position));
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Loads a Heart Up and sets an empty tile white space at the associated position.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <returns>Returns a Heart Up and a new blank tile at the given level coordinates.</returns>
        private Tile LoadHeartUp(int x, int y)
        {
            Point ptCenter = level.GetBounds(x, y).Center;
            Vector2 position = new Vector2(ptCenter.X, ptCenter.Y);
            level.Collectibles.Add(new KillerCrypt.Collectibles.HeartUp(level, x, y, position));
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Loads a Morning Light and sets an empty tile white space at the associated position.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <returns>Returns a Morning Light and a new blank tile at the given level coordinates.</returns>
        private Tile LoadMorningLight(int x, int y)
        {
            Point ptCenter = level.GetBounds(x, y).Center;
            Vector2 position = new Vector2(ptCenter.X, ptCenter.Y);
            level.Collectibles.Add(new KillerCrypt.Collectibles.MorningLight(level, x, y, position));
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Loads an Axe and sets an empty tile white space at the associated position.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <returns>Returns an Axe and a new blank tile at the given level coordinates.</returns>
        private Tile LoadAxe(int x, int y)
        {
            Point ptCenter = level.GetBounds(x, y).Center;
            Vector2 position = new Vector2(ptCenter.X, ptCenter.Y);
            // 10 is passed to every weapon pickup except the sword, whose constructor takes no
            // such value.
            level.Collectibles.Add(new KillerCrypt.Collectibles.Weapons.Axe(level, x, y, position, 10));
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Loads a Dagger and sets an empty tile white space at the associated position.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <returns>Returns a Dagger and a new blank tile at the given level coordinates.</returns>
        private Tile LoadDagger(int x, int y)
        {
            Point ptCenter = level.GetBounds(x, y).Center;
            Vector2 position = new Vector2(ptCenter.X, ptCenter.Y);
            level.Collectibles.Add(new KillerCrypt.Collectibles.Weapons.Dagger(level, x, y, position, 10));
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Loads a Golden Axe and sets an empty tile white space at the associated position.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <returns>Returns a Golden Axe and a new blank tile at the given level coordinates.</returns>
        private Tile LoadGoldenAxe(int x, int y)
        {
            Point ptCenter = level.GetBounds(x, y).Center;
            Vector2 position = new Vector2(ptCenter.X, ptCenter.Y);
            level.Collectibles.Add(new KillerCrypt.Collectibles.Weapons.GoldenAxe(level, x, y, position, 10));
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Loads a Sword and sets an empty tile white space at the associated position.
        /// </summary>
        /// <param name="x">The level tile X location.</param>
        /// <param name="y">The level tile Y location.</param>
        /// <returns>Returns a Sword and a new blank tile at the given level coordinates.</returns>
        private Tile LoadSword(int x, int y)
        {
            Point ptCenter = level.GetBounds(x, y).Center;
            Vector2 position = new Vector2(ptCenter.X, ptCenter.Y);
            level.Collectibles.Add(new KillerCrypt.Collectibles.Weapons.Sword(level, x, y, position));
            return new Tile(null, TileCollision.Passable);
        }
        #endregion
    }
}
