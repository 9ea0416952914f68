using System;

namespace KillerCrypt
{
    /// <summary>
    /// The Movement direction type. It is either left-right (horizontal) or up-down (vertical).
    /// </summary>
    public enum MovementDirectionType
    {
        /// <summary>
        /// The enemy moves only in the horizontal direction (left or right).
        /// </summary>
        Horizontal = 1,

        /// <summary>
        /// The platform moves only in the vertical direction (up or down).
        /// </summary>
        Vertical = -1
    }

    /// <summary>
    /// The movement direction. left or right -- up or down.
    /// </summary>
    public enum MovementDirection
    {
        /// <summary>
        /// The enemy is facing the left (same as up).
        /// </summary>
        LeftOrUp = -1,
        
        /// <summary>
        /// The enemy is facing the right (same as down).
        /// </summary>
        RightOrDown = 1
    }

    /// <summary>
    /// The direction a character is facing.
    /// </summary>
    public enum FaceDirection
    {
        /// <summary>
        /// The values -1 and 1 allow direction to be used directly as a sign when multiplied by
        /// speed.
        /// </summary>
        Left = -1,
        Right = 1
    }

    /// <summary>
    /// The Type of Projectile
    /// </summary>
    public enum ProjectileType
    {
        /// <summary>
        /// The Projectile is Harmful to the Player
        /// </summary>
        HarmfulToPlayer = 0,
        
        /// <summary>
        /// The Projectile is Harmful to Enemies
        /// </summary>
        HarmfulToEnemy = 1,
        
        /// <summary>
        /// The Projectile is Harmful to all
        /// </summary>
        HarmfulToAll = 2,

        /// <summary>
        /// The Projectile is Harmful to None
        /// </summary>
        HarmfulToNone = 3
    }
    
    /// <summary>
    /// Enumerates possible Coin Door Lock types.
    /// </summary>
    public enum DoorLockType
    {
        /// <summary>
        /// Opened by switch click.
        /// </summary>
        Switch = 1,
        /// <summary>
        /// Opened by key retrieval.
        /// </summary>
        Key = 2,
        /// <summary>
        /// Opened by death of an enemy.
        /// </summary>
        Enemy = 3,
        /// <summary>
        /// Opened by obtaining a specific number of coins.
        /// </summary>
        TwentyFiveCoin = 4,
        /// <summary>
        /// FiftyCoin and SeventyFiveCoin are coin-count locks like TwentyFiveCoin.
        /// </summary>
        FiftyCoin = 5,
        SeventyFiveCoin = 6
    }

    /// <summary>
    /// Enumerates possible Teleport types.
    /// </summary>
    public enum TeleportType
    {
        /// <summary>
        /// Teleports to a designated location to the same level.
        /// </summary>
        Teleport = 0,
        /// <summary>
        /// Teleports the player from one level to a new one
        /// </summary>
        Entrance = 1,
        /// <summary>
        /// Opens when player touches it
        /// </summary>
        BossDoor = 2
    }
    
    /// <summary>
    /// Enumerates the types of collision that can occur when a ContactItem is hit.
    /// </summary>
    public enum CollisionType
    {
        /// <summary>
        /// No collision has occurred, the player is free to proceed.
        /// </summary>
        None = 0,
        /// <summary>
        /// The item has been blocked, the player will bounce away or be stopped.
        /// </summary>
        Blocked = 1,
        /// <summary>
        /// The item has been hit, the item will remove itself from the level.
        /// </summary>
        Hit = 2
    }

    /// <summary>
    /// Enumerates the different states a collision circle or rectangle box can be in contact with a tile
    /// </summary>
    public enum TileCollision
    {
        /// <summary>
        /// A passable tile is one which does not hinder player motion at all.
        /// </summary>
        Passable = 0,

        /// <summary>
        /// An impassable tile is one which does not allow the player to move through
        /// it at all. It is completely solid.
        /// </summary>
        Impassable = 1,

        /// <summary>
        /// A platform tile is one which behaves like a passable tile except when the
        /// player is above it. A player can jump up through a platform as well as move
        /// past it to the left and right, but can not fall down through the top of it.
        /// </summary>
        Platform = 2
    }


    /// <summary>
    /// Enumerates the different effects that a tile can have.
    /// </summary>
    public enum TileCollisionEffect
    {
        /// <summary>
        /// Aside from colliding, no effect takes place.
        /// </summary>
        None = 0,
        /// <summary>
        /// The player falls to his inevitable death, taking a life away.
        /// </summary>
        Harmful = 1,

        /// <summary>
        /// The player dies and loses a life.
        /// </summary>
        OutOfBounds = 2
    }

    /// <summary>
    /// Enumerates the different gamestates when PlatformerGame is ran
    /// </summary>
    public enum GameState
    {
        /// <summary>
        /// First screen to be displayed is the title screen
        /// </summary>
        TitleScreen = 0,
        /// <summary>
        /// Second screen to be displayed is the Intro screen
        /// </summary>
        Intro = 1,
        /// <summary>
        /// Third screen to be displayed is level play
        /// </summary>
        PlayGame = 2,
        /// <summary>
        /// Screen to be displayed when menu button is pressed
        /// </summary>
        HowToPlay = 3,
        /// <summary>
        /// Screen to be displayed when credits button is pressed
        /// </summary>
        CreditsScreen = 4,
        /// <summary>
        /// LoadingScreen and Ending follow the same numbering as the earlier states.
        /// </summary>
        LoadingScreen = 5,
        Ending = 6
    }

    /// <summary>
    /// Inactive is 1 and Active is -1, so flipping between them is a sign change.
    /// </summary>
    public enum ActiveState
    {
        /// <summary>
        /// Not Activated
        /// </summary>
        Inactive = 1,
        /// <summary>
        /// Already Activated
        /// </summary>
        Active = -1
    }

    
}
