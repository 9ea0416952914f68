/*
 * Describes one grid cell of a level: its texture, its TileCollision kind, an optional
 * TileCollisionEffect and an optional attached object. The constructors differ only in which extra
 * item they take. An attached object that implements both IUpdateable and ICollideable is stored
 * in both reference fields. Any field a constructor does not receive defaults to None or null.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace KillerCrypt
{
    /// <summary>
    /// Stores the appearance, collision behavior and attached objects of a tile.
    /// </summary>
    public struct Tile
    {
        public Texture2D Texture;
        public TileCollision Collision;
        public TileCollisionEffect CollisionEffect;
        public IUpdateable UpdateableObject;
        public ICollideable CollideableObject;

        /// <summary>
        /// Pixel size of one cell; DroppingEnemy multiplies its Distance by Height, so the default
        /// Distance of 4 gives a drop of 192 pixels.
        /// </summary>
        public const int Width = 64;
        public const int Height = 48;
        public static readonly Vector2 Size = new Vector2(Width, Height);

        /// <summary>
        /// Constructs a new tile.
        /// </summary>
        public Tile(Texture2D texture, TileCollision collision)
        {
            // Each constructor assigns all five fields, which a struct constructor must do before
            // it returns.
            this.Texture = texture;
            this.Collision = collision;
            this.CollisionEffect = TileCollisionEffect.None;
            this.UpdateableObject = null;
            this.CollideableObject = null;
        }

        /// <summary>
        /// Constructs a new tile.
        /// </summary>
        public Tile(Texture2D texture, TileCollision collision, IUpdateable updateableObject)
        {
            this.Texture = texture;
            this.Collision = collision;
            this.CollisionEffect = TileCollisionEffect.None;
            this.UpdateableObject = updateableObject;
            // The same instance also goes into CollideableObject, so it is both updated and
            // collision-tested through this tile.
            if (updateableObject is ICollideable)
            {
                this.CollideableObject = (ICollideable)updateableObject;
            }
            else
            {
                this.CollideableObject = null;
            }
        }

        /// <summary>
        /// Constructs a new tile.
        /// </summary>
        public Tile(Texture2D texture, TileCollision collision, ICollideable collideableObject)
        {
            this.Texture = texture;
            this.Collision = collision;
            this.CollisionEffect = TileCollisionEffect.None;
            this.CollideableObject = collideableObject;
            // Mirrors the updateable constructor: a collideable object that also updates fills
            // both fields.
            if (collideableObject is IUpdateable)
            {
                this.UpdateableObject = (IUpdateable)collideableObject;
            }
            else
            {
                this.UpdateableObject = null;
            }
        }

        /// <summary>
        /// Constructs a new tile.
        /// </summary>
        public Tile(Texture2D texture, TileCollision collision, TileCollisionEffect collisionEffect)
        {
            this.Texture = texture;
            this.Collision = collision;
            this.CollisionEffect = collisionEffect;
            this.UpdateableObject = null;
            this.CollideableObject = null;
        }
    }
}
