#region File Description
//-----------------------------------------------------------------------------
// PlatformerInterfaces.cs
//
// Generic interfaces for the platformer game objects.
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using KillerCrypt.Collectibles.Weapons;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace KillerCrypt
{
    #region IDrawnObject
    /// <summary>
    /// All Objects that are drawn on the screen must implement this interface
    /// </summary>
    public interface IDrawnObject
    {
        /// <summary>
        /// Draws the object and also begins spritebatch
        /// </summary>
        /// <param name="gameTime">The game time</param>
        /// <param name="spriteBatch">The sprite batch</param>
        void Draw(GameTime gameTime, SpriteBatch spriteBatch);

        /// <summary>
        /// The bounding rectangle of the drawing object.
        /// </summary>
        Rectangle BoundingRectangle { get; }
    }
    #endregion

    #region IUpdateable
    /// <summary>
    /// All Objects that require methods ran at a specified update time must implement this interface
    /// </summary>
    public interface IUpdateable
    {
        /// <summary>
        /// Updates the Object.
        /// </summary>
        /// <param name="elapsedTime">The game time</param>
        void Update(GameTime elapsedTime);
    }
    #endregion

    #region IResetable
    /// <summary>
    /// This allows for the player to die and reset the level
    /// </summary>
    public interface IResetable
    {
        /// <summary>
        /// Method to reset the object
        /// </summary>
        void Reset();
    }
    #endregion

    #region IUpdateablePlatform
    /// <summary>
    /// Anything that is a IUpdateablePlatform must be updatable
    /// </summary>
    public interface IUpdateablePlatform : IUpdateable
    {
        /// <summary>
        /// Position in the world
        /// </summary>
        Vector2 Position{get; }
    }
    #endregion

    #region IUpdateableOffScreen
    /// <summary>
    /// Allow the object to be updatable, even when it isnt seen
    /// </summary>
    public interface IUpdateableOffScreen
    {
        /// <summary>
        /// Determines if the object is on the screen
        /// </summary>
        bool IsOnScreen { get; set; }
    }
    #endregion

    #region ISteppable
    /// <summary>
    /// This interface is what allows the object to be stepped onto by player and call a method
    /// </summary>
    public interface ISteppable
    {
        /// <summary>
        /// Method for when the Player Steps on Object
        /// </summary>
        /// <param name="player">The Player</param>
        void SteppedOnBy(Player player);
    }
    #endregion

    #region IInteractive
    /// <summary>
    /// Allows the Object (player) to interact with a method.
    /// </summary>
    public interface IInteractive
    {
        /// <summary>
        /// The bounding Rectangle
        /// </summary>
        Rectangle BoundingRectangle { get; }

        /// <summary>
        /// Method for when the Player Interacts with Object
        /// </summary>
        /// <param name="player">The Player</param>
        void OnInteract(Player player);
        
        /// <summary>
        /// Draws the Object
        /// </summary>
        /// <param name="gameTime">The game time</param>
        /// <param name="spriteBatch">The sprite batch</param>
        void Draw(GameTime gameTime, SpriteBatch spriteBatch);
    }
    #endregion

    #region IActivator
    /// <summary>
    /// This interface allows the object to "activate" another object.
    /// </summary>
    public interface IActivator : IUpdateable
    {
        /// <summary>
        /// The list of objects that can be activated.
        /// </summary>
        List<IActivateable> ActivateableObjects { get; }

        /// <summary>
        /// Allows the Object to Activate another Object
        /// </summary>
        bool AllowActivate { get; set; }
    }

    /// <summary>
    /// Object that is activated by an "IActivator"
    /// </summary>
    public interface IActivateable
    {
        /// <summary>
        /// Method for when Activator is activated
        /// </summary>
        /// <param name="activator">The object that is activatiing (IActivator)</param>
        void Activate(IActivator activator);

        /// <summary>
        /// Determines if the object is controlled by an Action
        /// </summary>
        bool ActivatorDriven { get; set; }
    }
    #endregion

    #region ICollideable
    /// <summary>
    /// Allows for an object to collide with another kind of object.
    /// </summary>
    public interface ICollideable
    {
        /// <summary>
        /// Collides the Object with player
        /// </summary>
        /// <param name="collidedBy">The Player</param>
        void OnCollision(Player collidedBy);

        /// <summary>
        /// Collides the Object with a Projectile
        /// </summary>
        /// <param name="collidedBy">The Projectile</param>
        void OnCollision(Projectile collidedBy);
    }
    #endregion

    #region IMovingPlatform
    /// <summary>
    /// Interface allowing for platforms (including fun disappearing) to be collidable with player, and move.
    /// </summary>
    public interface IMovingPlatform : IUpdateablePlatform, IUpdateable, IResetable
    {
        /// <summary>
        /// The amount Velocity changes the Object
        /// </summary>
        Vector2 CurrVelocity { get; }

        /// <summary>
        /// The Bounding Rectangle
        /// </summary>
        Rectangle BoundingRectangle { get; }

        /// <summary>
        /// The amount of time before object makes an update
        /// </summary>
        float DelayTime { get; set; }
    }
    #endregion
    
    #region ITimeDelayed
    /// <summary>
    /// This is an interface to delay the object
    /// </summary>
    public interface ITimeDelayed
    {
        /// <summary>
        /// The amount of time before object makes an update
        /// </summary>
        float DelayTime { get; set; }
    }
    #endregion
        
    #region IAlternating
    /// <summary>
    /// This is an interface to allow both Alternating Platforms, and Crumbling Platforms, to 
    /// Alternate backa and forth correcty
    /// </summary>
    public interface IAlternating
    {
        /// <summary>
        /// The amount of time the object is deactivated
        /// </summary>
        float DeactiveTime { get; set; }
    }
    #endregion

    #region IEnemy
    /// <summary>
    /// This interface allows for basic enemy behavior
    /// </summary>
    public interface IEnemy
    {
        /// <summary>
        /// The Bounding Rectangle for the Enemy
        /// </summary>
        Rectangle BoundingRectangle { get;}

        /// <summary>
        /// The Tile X position in the level
        /// </summary>
        int TileX { get; }

        /// <summary>
        /// The Tile Y position in the Level
        /// </summary>
        int TileY { get;}

        /// <summary>
        /// If Enemy is dead.
        /// </summary>
        bool IsDead { get; }
        
        /// <summary>
        /// If enemy is harmfil to the Player
        /// </summary>
        bool IsHarmful { get; }

        /// <summary>
        /// If the Enemy walks off ledges
        /// </summary>
        bool WalksOffLedges { get; }

        /// <summary>
        /// The Point Value, for when the Enemy is killed
        /// </summary>
        int ScorePoints { get; }

        /// <summary>
        /// The amount of delay time an enemy has
        /// </summary>
        float DelayTime{ get; set;}

        /// <summary>
        /// The Original amount of delay the object has
        /// </summary>
        float OriginalDelayTime { get; set; }

        /// <summary>
        /// The Speed of the enemy
        /// </summary>
        float Speed { get; set; }

        /// <summary>
        /// Method for when enemy is hit by player
        /// </summary>
        /// <param name="strength">The damage the Enmey takes</param>
        /// <param name="hitter">The object hitting</param>
        /// <returns>The CollisionType for the enemy hit</returns>
        CollisionType OnHit(int strength, object hitter);

        /// <summary>
        /// The enemy dies.
        /// </summary>
        void Die();

        /// <summary>
        /// Enemy is facing the specified direction
        /// </summary>
        FaceDirection Direction{ get; set;}

        /// <summary>
        /// Resets the Object.
        /// </summary>
        void Reset();

        /// <summary>
        /// Updates the Enemy
        /// </summary>
        /// <param name="elapsedTime">The game time</param>
        void Update(GameTime elapsedTime);

        /// <summary>
        /// Draws the enemy
        /// </summary>
        /// <param name="gameTime">The game time</param>
        /// <param name="spriteBatch">The sprite batch</param>
        void Draw(GameTime gameTime, SpriteBatch spriteBatch);
    }
    #endregion
}

namespace KillerCrypt.Collectibles
{
    #region ICollectible
    /// <summary>
    /// Any object taht can be collected by the player should implement this interface.
    /// </summary>
    public interface ICollectible
    {
        /// <summary>
        /// Points given if collected
        /// </summary>
        int PointValue { get; set; }

        /// <summary>
        /// BoundingCircle of the Object.
        /// </summary>
        Circle BoundingCircle { get; }

        /// <summary>
        /// BoundingRectangle of the Object.
        /// </summary>
        Rectangle BoundingRectangle { get; }

        /// <summary>
        /// Color of the Object
        /// </summary>
        Color Color { get; }

        /// <summary>
        /// Icon to be displayed in the HUD if applicable
        /// </summary>
        Texture2D Icon { get; }

        /// <summary>
        /// The position of the Object
        /// </summary>
        Vector2 Position { get; set; }

        /// <summary>
        /// The tileX position in the Level
        /// </summary>
        int TileX { get; }

        /// <summary>
        /// The tileY position in the Level
        /// </summary>
        int TileY { get; }

        /// <summary>
        /// The Name gets called is the Item is Picked up.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Collects the Object
        /// </summary>
        /// <param name="player">The player who collected it</param>
        void OnCollected(Player player);

        /// <summary>
        /// Determines if the Object has been collected
        /// </summary>
        bool IsCollected { get; }

        /// <summary>
        /// Resets the Object
        /// </summary>
        void Reset();

        /// <summary>
        /// Draws the Object
        /// </summary>
        /// <param name="gameTime">The game time</param>
        /// <param name="spriteBatch">The sprite batch</param>
        void Draw(GameTime gameTime, SpriteBatch spriteBatch);
    }
    #endregion
}
