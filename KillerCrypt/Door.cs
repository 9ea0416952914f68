/*
 * Implements a two-tile door that blocks the player until it is unlocked by a carried key, a coin
 * total, a call from an activator, or, for enemy locks, by every enemy in the level being dead.
 * The constructor stores the tile coordinates and loads textures and sounds for the lock type, and
 * the closed frame's size then fixes the collision bounds. Every unlocking path goes through
 * ChangeDoorState, which flips the door state, edits the level's tile collision for the door's two
 * tiles and swaps the animation. OnCollision handles key and coin locks, Update polls enemy locks,
 * and Activate toggles the door whatever its lock.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using KillerCrypt.Collectibles;

namespace KillerCrypt
{
    public class Door : IActivateable, ICollideable, IUpdateable, IDrawnObject
    {
        // used with door that has an enemy lock
        protected const float MaxWaitTime = 0.5f;
        protected AnimationPlayer sprite;

        private Animation openAnimation;
        private Animation closedAnimation;

        private int tileX;
        private int tileY;

        private SoundEffect openSound;
        private SoundEffect activateSound;

        /// <summary>
        /// Open and Closed are +1 and -1 so that ChangeDoorState can toggle the state by negating
        /// its integer value.
        /// </summary>
        public enum DoorState
        {
            Open = 1,
            Closed = -1
        }

        private DoorState lockedDoorState = DoorState.Closed;
        private DoorLockType lockType = DoorLockType.Key;
        private bool activatorDriven = true;
        /// <summary>
        /// Countdown in seconds to the next enemy check; once the door opens it stays at or below
        /// zero, so Update stops polling.
        /// </summary>
        protected float waitTime = MaxWaitTime;

        public bool ActivatorDriven
        {
            get { return activatorDriven; }
            set { activatorDriven = value; }
        }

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

        private Rectangle localBounds;
        public Rectangle BoundingRectangle
        {
            get
            {
                // The rectangle uses the rounded position and only the width and height of
                // localBounds, so it starts exactly where the sprite is drawn.
                int left = (int)Math.Round(Position.X);
                int top = (int)Math.Round(Position.Y);

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        /// <summary>
        /// Constructs a new Door.
        /// </summary>
        public Door(Level level, int x, int y, Vector2 positionParam, string spriteSet, DoorLockType lockType)
        {
            this.level = level;
            this.lockType = lockType;
            tileX = x;
            tileY = y;

            position = positionParam;

            // LoadContent must run before localBounds is built, because the bounds take their size
            // from the closed animation's frame.
            LoadContent(spriteSet);

            localBounds = new Rectangle(0, 0, closedAnimation.FrameWidth, closedAnimation.FrameHeight);
        }

        public void LoadContent(string spriteSet)
        {
            string lockTypeImg = "";

            // Maps the lock type to a name prefix; with a sprite set "Stone" and a key lock the
            // textures become Sprites/Stone/KeyDoorOpen and Sprites/Stone/KeyDoorClosed. Lock
            // types not listed use the Switch images.
            switch (lockType)
            {
                case DoorLockType.Key:
                    lockTypeImg = "Key";
                    break;
                case DoorLockType.Enemy:
                    lockTypeImg = "Enemy";
                    break;
                case DoorLockType.Switch:
                    lockTypeImg = "Switch";
                    break;
                case DoorLockType.TwentyFiveCoin:
                    lockTypeImg = "25Coin";
                    break;
                case DoorLockType.FiftyCoin:
                    lockTypeImg = "50Coin";
                    break;
                case DoorLockType.SeventyFiveCoin:
                    lockTypeImg = "75Coin";
                    break;
                default:
                    lockTypeImg = "Switch";
                    break;
            }

            spriteSet = "Sprites/" + spriteSet + "/" + lockTypeImg;
            openAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "DoorOpen"), 0.08f, false);
            closedAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "DoorClosed"), 1f, false);
            openSound = Level.Content.Load<SoundEffect>("Sounds/OpenDoor");
            activateSound = level.Content.Load<SoundEffect>("Sounds/EchoedChime");
            sprite.PlayAnimation(closedAnimation);
        }

        private void ChangeDoorState()
        {
            // Negating the state turns Closed (-1) into Open (1) and back, so each call flips the
            // door regardless of its lock type.
            lockedDoorState = (DoorState)(-(int)lockedDoorState);
            if (lockedDoorState == DoorState.Open)
            {
                // The door covers its own tile and the tile directly above it, so tileY must be at
                // least 1 for the upper row to exist.
                level.Tiles[tileX, tileY].Collision = TileCollision.Passable;
                level.Tiles[tileX, tileY - 1].Collision = TileCollision.Passable;

                sprite.PlayAnimation(openAnimation);
            }
            else
            {
                level.Tiles[tileX, tileY].Collision = TileCollision.Impassable;
                level.Tiles[tileX, tileY - 1].Collision = TileCollision.Impassable;

                sprite.PlayAnimation(closedAnimation);
            }
            // The same door sound plays whether the door opens or closes.
            openSound.Play();
        }

        public void OnCollision(Player player)
        {
            // An open door ignores further collisions, so keys and coins are only checked while it
            // is closed.
            if (lockedDoorState == DoorState.Open)
            {
                return;
            }

            // A key lock consumes the carried Key by clearing CarriedItem before the door opens.
            if (lockType == DoorLockType.Key && player.CarriedItem != null && player.CarriedItem is Key)
            {
                player.CarriedItem = null;
                ChangeDoorState();
                activateSound.Play();
            }
            else if (lockType == DoorLockType.TwentyFiveCoin && player.NumOfCoins >= 25)
            {
                // Coin locks only compare the player's coin count with 25, 50 or 75 and do not
                // reduce it here; a player holding 60 coins opens the 25 and 50 doors but not the
                // 75 one.
                ChangeDoorState();
                activateSound.Play();
            }
            else if (lockType == DoorLockType.FiftyCoin && player.NumOfCoins >= 50)
            {
                ChangeDoorState();
                activateSound.Play();
            }
            else if (lockType == DoorLockType.SeventyFiveCoin && player.NumOfCoins >= 75)
            {
                ChangeDoorState();
                activateSound.Play();
            }
        }

        /// <summary>
        /// Projectiles have no effect on a door.
        /// </summary>
        public void OnCollision(Projectile collidedBy)
        {
        }

        public void Activate(IActivator activator)
        {
            // Activation toggles the door whatever its lock type, so a second activation closes it
            // again.
            ChangeDoorState();
        }

        /// <summary>
        /// Updates the door.
        /// </summary>
        public void Update(GameTime elapsedTime)
        {
            #region Handle Enemy Unlocking Door
            // Enemy locks check the level's enemies every MaxWaitTime seconds; an empty enemy list
            // counts as all dead, so such a door opens at the first check, 0.5 seconds in.
            if (lockType == DoorLockType.Enemy && waitTime > 0)
            {
                waitTime -= (float)elapsedTime.ElapsedGameTime.TotalSeconds;

                if (waitTime <= 0.0f)
                {
                    bool enemiesAreDead = true;

                    foreach (IEnemy enemy in Level.Enemies)
                    {
                        if (!enemy.IsDead)
                        {
                            enemiesAreDead = false;
                            break;
                        }
                    }

                    if (enemiesAreDead)
                    {
                        ChangeDoorState(); // open door
                    }
                    else
                    {
                        // Any living enemy restarts the 0.5-second countdown to the next check.
                        waitTime = MaxWaitTime;
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Draws the door.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            sprite.Draw(gameTime, spriteBatch, Position, SpriteEffects.None);
        }
    }
}
