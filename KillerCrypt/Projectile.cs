/*
 * Moves a projectile in a straight line from its origin toward a destination point and optionally
 * spins it. Each update it tests itself against the player or the enemies, depending on
 * ProjectileType, and then against the level's tiles. A hit switches it to a short breaking phase
 * with a pop or hit strip, after which IsDisposable turns true; leaving the map sets IsDisposable
 * at once. Draw stops drawing it once IsDisposable is set.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;

namespace KillerCrypt
{
    public class Projectile : IUpdateable
    {

        #region Properties

        private const float MoveSpeed = 256f;

        private Animation fireAnimation;
        private Animation breakAnimation;
        private Animation hitAnimation;
        protected AnimationPlayer sprite;

        private Vector2 direction;
        private Vector2 origin;

        private bool rotates;
        private float rotationSpeed, rotationInDegrees;

        private Color color;
        private SpriteEffects spriteEffects;

        private bool isBreaking;
        /// <summary>
        /// Seconds the pop or hit strip shows before the projectile becomes disposable.
        /// </summary>
        private float MaxBreakTime = 0.2f;
        private float breakingTime;

        private Level level;
        public Level Level
        {
            get { return level; }
        }

        private Vector2 position;
        public Vector2 Position
        {
            get { return position; }
        }

        private ProjectileType projectileType;
        public ProjectileType ProjectileType
        {
            get { return projectileType; }
        }

        private bool isDisposable;
        public bool IsDisposable
        {
            get { return isDisposable; }
        }

        /// <summary>
        /// The radius is a fixed 6.4 pixels around Position, so collisions ignore the sprite's
        /// size.
        /// </summary>
        public Circle BoundingCircle
        {
            get { return new Circle(new Vector2(this.Position.X, this.Position.Y), 6.4f); }
        }

        public Rectangle BoundingRectangle
        {
            get
            {
                // Square around the circle, truncated to integers: a projectile at (100, 50) gives
                // (93, 43, 12, 12).
                return new Rectangle((int)(this.BoundingCircle.Center.X - this.BoundingCircle.Radius),
                    (int)(this.BoundingCircle.Center.Y - this.BoundingCircle.Radius),
                    (int)(this.BoundingCircle.Radius * 2),
                    (int)(this.BoundingCircle.Radius * 2));
            }
        }


        #endregion

        #region Constructors/Initialization

        public Projectile(Level level, Vector2 originPosition, Vector2 destinationPosition, bool rotates,
            float rotationSpeed, string spriteSet, Color color, ProjectileType projectileType) : 
            this(level, originPosition, destinationPosition, rotates, rotationSpeed, spriteSet, color, projectileType, MoveSpeed) { }

        /// <summary>
        /// Starts at MoveSpeed; the nine-argument constructor overwrites it, and the eight-argument
        /// one passes MoveSpeed.
        /// </summary>
        private float speed = MoveSpeed;

        public Projectile(Level level, Vector2 originPosition, Vector2 destinationPosition, bool rotates, 
            float rotationSpeed, string spriteSet, Color color, ProjectileType projectileType, float speed)
        {
            this.level = level;
            this.position = originPosition;
            this.rotates = rotates;
            this.rotationSpeed = rotationSpeed;

            this.projectileType = projectileType;
            this.speed = speed;
            this.color = color;

            // Only the direction is kept, not the destination, so the projectile flies past that
            // point. Normalizing makes speed independent of the distance. When the two points are
            // the same, the zero vector is left as it is and the projectile never moves.
            direction = (destinationPosition - originPosition);
            if (this.direction != Vector2.Zero)
                this.direction.Normalize();

            // The starting rotation comes from the flight direction.
            rotationInDegrees = Utilities.calculateAngleInDegrees(this.direction);

            // LoadContent must follow, because Update and Draw play the strips it loads.
            LoadContent(spriteSet);
        }


        public void LoadContent(string spritePath)
        {
            fireAnimation = new Animation(this.Level.Content.Load<Texture2D>(spritePath), 0.07f, true);
            breakAnimation = new Animation(this.Level.Content.Load<Texture2D>("Sprites/Projectiles/Pop"), 0.05f, false);
            hitAnimation = new Animation(this.Level.Content.Load<Texture2D>("Sprites/Projectiles/Hit"), 0.05f, false);

            // The centre of a frame, so rotation pivots about the middle.
            origin = new Vector2(fireAnimation.FrameWidth / 2f, fireAnimation.FrameHeight / 2f);

            this.sprite.PlayAnimation(fireAnimation);
        }

        #endregion

        #region Updating

        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            #region Handle Breaking Transition

            // During the break phase the projectile neither moves nor collides. After MaxBreakTime
            // (0.2 seconds) it is marked disposable.
            if (isBreaking)
            {
                breakingTime += elapsed;
                if (breakingTime >= MaxBreakTime)
                {
                    isDisposable = true;
                }
                return;
            }

            #endregion

            // Moves speed pixels per second along the unit direction: at 256 and 1/60 of a second
            // that is about 4.3 pixels.
            position += direction * speed * elapsed;

            #region Calculate Rotation

            // Flying right (positive X) draws unflipped and spins one way. Any other X, including
            // zero, flips the sprite and spins the other way.
            if (direction.X > 0)
            {
                this.spriteEffects = SpriteEffects.None;
                if (this.rotates)
                    rotationInDegrees += rotationSpeed * elapsed;
            }
            else
            {
                this.spriteEffects = SpriteEffects.FlipHorizontally;
                if (this.rotates)
                    rotationInDegrees -= rotationSpeed * elapsed;              
            }

            #endregion

            CollisionType collision = HandleCollisions();

            // Blocked plays the pop strip and Hit plays the hit strip, and either starts the break
            // phase. Any other result leaves the projectile flying.
            switch (collision)
            {
                case CollisionType.Blocked:
                    sprite.PlayAnimation(breakAnimation);
                    isBreaking = true;
                    break;
                case CollisionType.Hit:
                    sprite.PlayAnimation(hitAnimation);
                    isBreaking = true;
                    break;
                default:
                    break;
            }           
        }

        private CollisionType HandleCollisions()
        {

            // A player-harmful projectile returns whatever Player.OnHit reports, passing no
            // attacker, and skips the enemy and tile checks on that update.
            if (this.projectileType == ProjectileType.HarmfulToPlayer && 
                this.BoundingCircle.Intersects(this.Level.Player.BoundingRectangle))
            {
                return this.Level.Player.OnHit(null, (int)this.BoundingCircle.Center.X);
            }

            #region Projectile/Enemy Collision

            if (this.projectileType == ProjectileType.HarmfulToEnemy)
            {
                //check this against every enemy
                foreach (IEnemy enemy in level.Enemies)
                {
                    // A hit counts on an overlap or when the projectile's box lies fully inside
                    // the enemy's. The first living enemy hit ends the search, so one projectile
                    // deals 1 damage to at most one enemy.
                    if (!enemy.IsDead &&
                        (this.BoundingCircle.Intersects(enemy.BoundingRectangle) ||
                        enemy.BoundingRectangle.Contains(this.BoundingRectangle)))
                    {
                        return enemy.OnHit(1, this);
                    }
                }
            }

            #endregion

            #region Handle Collision with Level

            //Deal with the projectile going off the map:
            if (this.BoundingCircle.Center.X < 0 ||
                this.BoundingCircle.Center.X >= this.Level.WidthInTiles * Tile.Width ||
                this.BoundingCircle.Center.Y < 0 ||
                this.BoundingCircle.Center.Y >= this.Level.HeightInTiles * Tile.Height)
            {
                // Off the map the projectile becomes disposable at once, with no break animation,
                // and None is returned.
                isDisposable = true;
                return CollisionType.None;
            }

            Rectangle boundingBox = new Rectangle(
                (int)(this.BoundingCircle.Center.X - this.BoundingCircle.Radius),
                (int)(this.BoundingCircle.Center.Y - this.BoundingCircle.Radius), 
                (int)(this.BoundingCircle.Radius * 2),
                (int)(this.BoundingCircle.Radius * 2));

            //Check every tile within the bounds of the projectile's 
            //bounding rectangle.
            int leftTile = (int)Math.Floor((float)(
                this.BoundingCircle.Center.X - this.BoundingCircle.Radius) / Tile.Width);
            // The tile span covered by the box uses floor on the low side and ceiling minus one on
            // the high side. Centre x 100, radius 6.4 and 40-pixel tiles give floor(93.6 / 40) = 2
            // and ceil(106.4 / 40) - 1 = 2, a single column.
            int rightTile = (int)Math.Ceiling((float)(this.BoundingCircle.Center.X + 
                this.BoundingCircle.Radius) / Tile.Width) - 1;

            int topTile = (int)Math.Floor((float)(this.BoundingCircle.Center.Y - this.BoundingCircle.Radius) / Tile.Height);
            int bottomTile = (int)Math.Ceiling((float)(this.BoundingCircle.Center.Y + this.BoundingCircle.Radius) / Tile.Height) - 1;

            CollisionType collision = CollisionType.None;
            // For each potentially colliding tile... 
            for (int y = topTile; y <= bottomTile; ++y)
            {
                for (int x = leftTile; x <= rightTile; ++x)
                {

                    // If this tile is collidable,
                    TileCollision tileCollision = this.Level.GetCollision(x, y, this);
                    TileCollisionEffect tileCollisionEffect = this.Level.GetCollisionEffect(x, y);

                    // Out-of-bounds tiles and passable tiles are skipped.
                    if (tileCollisionEffect != TileCollisionEffect.OutOfBounds && tileCollision != TileCollision.Passable)
                    {
                        // Determine collision depth (with direction) and magnitude.
                        Rectangle tileBounds = this.Level.GetBounds(x, y);
                        Vector2 depth = RectangleExtensions.GetIntersectionDepth(boundingBox, tileBounds);

                        if (depth != Vector2.Zero)
                        {
                            float absDepthX = Math.Abs(depth.X);
                            float absDepthY = Math.Abs(depth.Y);

                            // Only impassable tiles block. The loop keeps going after the first
                            // one, so every overlapping impassable tile that is collideable gets
                            // OnCollision.
                            if (tileCollision == TileCollision.Impassable)
                            {
                                collision = CollisionType.Blocked;
                                ICollideable tile = this.Level.GetCollideableTile(x, y);
                                if (tile != null)
                                {
                                    tile.OnCollision(this);
                                }
                            }
                        }
                    }
                }
            }
            return collision;
            #endregion
        }

        #endregion

        #region Drawing

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Nothing is drawn once the projectile is disposable.
            if (!isDisposable)
                sprite.Draw(gameTime, spriteBatch,this.Position,
                    MathHelper.ToRadians(rotationInDegrees), this.spriteEffects,origin, color);
        }

        #endregion
    }
}
