/*
 * Plain data classes describing game stages and the levels inside them, with no behaviour of their
 * own. A stage names its levels by string identifier. Each level carries layer names, links to
 * neighbouring levels and one list per kind of placed object, each object positioned by tile
 * coordinates. Many fields are Nullable so that an absent value can be told apart from zero, while
 * plain int and float fields read 0 when never set.
 */
using System;
using System.Collections.Generic;

namespace KillerCrypt
{
    public class StageMetaData
    {
        public string StageIdentifier { get; set; }
        public string MusicFileName { get; set; }
        public string TileSet { get; set; }
        public string NextStage { get; set; }
        public string InitialLevel { get; set; }
        /// <summary>
        /// Levels holds identifiers as strings, not LevelMetaData objects, and has no initializer,
        /// so it stays null until assigned.
        /// </summary>
        public List<String> Levels { get; set; }
    }

    public class LevelMetaData
    {
        public string LevelIdentifier { get; set; }
        public string SlowBackgroundLayer { get; set; }
        public string BackgroundLayer { get; set; }
        public string MiddleLayer { get; set; }
        public string VerticalScrollLayer { get; set; }
        public string MaskLayer { get; set; }
        public string ForegroundMaskLayer { get; set; }
        /// <summary>
        /// The four neighbour links are plain strings rather than references, so nothing in these
        /// classes checks that they name an existing level.
        /// </summary>
        public string LevelToRight { get; set; }
        public string LevelToLeft { get; set; }
        public string LevelAbove { get; set; }
        public string LevelBelow { get; set; }
        /// <summary>
        /// None of these lists is initialized, so a level with no chests, coins and so on may hold
        /// null rather than an empty list.
        /// </summary>
        public List<ChestMetaData> Chests { get; set; }
        public List<CoinMetaData> Coins { get; set; }
        public List<ActivatorMetaData> Activators { get; set; }
        public List<MovingPlatformMetaData> MovingPlatforms { get; set; }
        public List<TeleportMetaData> Teleports { get; set; }
        public List<RotatorBlockMetaData> RotatorBlocks { get; set; }
        public List<SignMetaData> Signs { get; set; }
        public List<EnemyMetaData> Enemies { get; set; }
        public List<AlternatingTrapMetaData> AlternatingTraps { get; set; }
    }

    public class ChestMetaData
    {
        public int TileX { get; set; }
        public int TileY { get; set; }
    }

    public class ActivatorMetaData
    {
        public string ActivatorType { get; set; }
        /// <summary>
        /// Nullable coordinates let a missing position be told apart from tile 0, unlike the int
        /// coordinates of ActivateableMetaData.
        /// </summary>
        public Nullable<int> TileX { get; set; }
        public Nullable<int> TileY { get; set; }
        public List<ActivateableMetaData> ActivateableObjects { get; set; }
    }

    public class ActivateableMetaData
    {
        /// <summary>
        /// Targets are identified only by their tile position, not by any identifier or type.
        /// </summary>
        public int TileX { get; set; }
        public int TileY { get; set; }
    }
    public class AlternatingTrapMetaData
    {
        public Nullable<int> TileX { get; set; }
        public Nullable<int> TileY { get; set; }
        /// <summary>
        /// Nullable&lt;bool&gt; gives three states: null when unset, otherwise true or false.
        /// </summary>
        public Nullable<bool> ActivatorDriven { get; set; }
        public float DelayTime { get; set; }
        public float DeactiveTime { get; set; }
        public float ActiveTime { get; set; }
    }


    public class CoinMetaData
    {
        public Nullable<int> TileX { get; set; }
        public Nullable<int> TileY { get; set; }
        public int MonetaryValue { get; set; }
    }

    public class MovingPlatformMetaData
    {
        public int TileX { get; set; }
        public int TileY { get; set; }
        /// <summary>
        /// Direction and MovementType are bare integers; no mapping of their values is defined in
        /// these classes.
        /// </summary>
        public Nullable<int> Direction { get; set; }
        public Nullable<int> MovementType { get; set; }
        public Nullable<double> Speed { get; set; }
        public Nullable<int> Distance { get; set; }
        public Nullable<float> DelayTime { get; set; }
    }

    public class TeleportMetaData
    {
        public int TileX { get; set; }
        public int TileY { get; set; }
        /// <summary>
        /// DestinationLevel is a level identifier string, while DestinationX and DestinationY are
        /// plain ints that read 0 when unset.
        /// </summary>
        public string DestinationLevel { get; set; }
        public int DestinationX { get; set; }
        public int DestinationY { get; set; }
    }

    public class RotatorBlockMetaData
    {
        public int TileX { get; set; }
        public int TileY { get; set; }
        public float TargetRotation { get; set; }

    }
    
    public class SignMetaData
    {
        public int TileX { get; set; }
        public int TileY { get; set; }
        public string Message { get; set; }
    }

    public class EnemyMetaData
    {
        public int TileX { get; set; }
        public int TileY { get; set; }
        /// <summary>
        /// Speed is a float here, while MovingPlatformMetaData stores its Speed as a double.
        /// </summary>
        public Nullable<int> Direction { get; set; }
        public Nullable<float> DelayTime { get; set; }
        public Nullable<float> Speed { get; set; }
    }
}
