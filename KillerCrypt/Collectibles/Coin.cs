using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace KillerCrypt.Collectibles
{
    public class Coin : BaseCollectible
    {
        //normal gold, blue, red
        public readonly Color color = Color.Gold;

        /// <summary>
        /// Coin value added to the player's coin count on pickup; the constructor also uses it to
        /// pick colour and points.
        /// </summary>
        protected int monetaryValue = 1;
        
        public int MonetaryValue
        {
            get { return monetaryValue; }
            set { monetaryValue = value; }
        }

        /// <summary>
        /// Gets a circle which bounds this coin in world space.
        /// </summary>
        public override Circle BoundingCircle
        {
            get
            {
                // Radius is fixed and does not come from the sprite frame size.
                return new Circle(this.Position, 21.333334f);
            }
        }

        const float BounceHeight = 0.18f;
        const float BounceRate = 3.0f;
        const float BounceSync = -0.75f;
        const float MoveSpeed = 720f;

        
        // Animations
        private Animation coinAnimation;

        // Positional Data
        private Vector2 origin;
        private SoundEffect collectedSound;

        //move coin to stats bar timer
        float distanceMoved = 0f;
        float targetMoveDistance = 0f;
        Vector2 moveDirection = new Vector2();
        bool isMoving = false;

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="level"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public Coin(Level level, int x, int y, Vector2 position, int monetaryValue)
        {
            this.level = level;
            this.tileX = x;
            this.tileY = y;
            this.position = position;
            this.MonetaryValue = monetaryValue;

            // Only 1, 10 and 20 have set colours and points; any other value draws black and
            // scores zero points, though it still adds its money value.
            switch (monetaryValue)
            {
                case 1:
                    this.color = Color.Gold;
                    this.pointValue = 5;
                    break;
                 case 10:
                    this.color = Color.CornflowerBlue;
                    this.pointValue = 50;
                    break;
                case 20:
                    this.color = Color.Coral;
                    this.pointValue = 50;
                    break;
                default:
                    this.color = Color.Black;
                    this.pointValue = 0;
                    break;
            }
            // The fields written here, bar color, belong to BaseCollectible.
            this.sparkle = false;



            LoadContent();

            sprite.PlayAnimation(coinAnimation);
        }

        /// <summary>
        /// Loads a particular coin gem texture and sets up animations.
        /// </summary>
        public void LoadContent()
        {
            coinAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Coin"), 0.1f, true);

            origin = new Vector2(coinAnimation.FrameWidth / 2.0f, coinAnimation.FrameHeight / 2.0f);

            collectedSound = Level.Content.Load<SoundEffect>("Sounds/CoinCollected");
        }

        public override void Update(GameTime gameTime)
        {
            
            // A coin only moves after OnCollected; once isCollected is set it freezes in place.
            if (this.isCollected || !isMoving)
            {
                return;
            }
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // calculate tile position based on the side we are moving towards
            Vector2 coinPosition = new Vector2(this.BoundingCircle.Center.X, this.BoundingCircle.Center.Y);
            // Target is recomputed every frame so the coin follows the score display while the
            // camera scrolls.
            Vector2 moveTowardsPoint = new Vector2(level.CameraXPosition, level.CameraYPosition + level.CoinHudOffset);

            //calc move direction, target distance
            moveDirection = moveTowardsPoint - coinPosition;
            targetMoveDistance = moveDirection.Length();

            //adjust position
            distanceMoved = 0f;
            // Normalising the zero vector would yield NaN, so it is skipped when the coin already
            // sits on the target.
            if (moveDirection != Vector2.Zero)
            {
                moveDirection.Normalize();
            }
            Vector2 moveAmount = position + moveDirection * MoveSpeed * elapsed;
            distanceMoved += (moveAmount - position).Length();

            //move coin
            position = moveAmount;

            // Finishes when this frame's step covers the remaining distance; at 720 px/s and 1/60
            // s a step is 12 px, so the coin may overshoot by under a step.
            if (Math.Abs(distanceMoved) >= Math.Abs(targetMoveDistance))
            {
                //coin is collected, signal that this coins hit it's target move distance
                this.isCollected = true;
            }
        }
        /// <summary>
        /// Called when this coin is collected by the player.
        /// </summary>
        /// <param name="collectedBy">
        /// The Player who collected this Coin.
        /// </param>
        public override void OnCollected(Player collectedBy)
        {
            // Money and points are granted once, on first contact; later calls during the flight
            // do nothing.
            if (isMoving)
            {
                return;
            }
            collectedSound.Play();
            collectedBy.NumOfCoins += this.MonetaryValue;
            level.Player.AddScorePoints(PointValue);
            isMoving = true;
            
        }

        public override void Reset()
        {
            //mainly just used at the end of level
            if (this.isMoving)
            {
                // A coin still in flight is marked collected so it does not carry into the next
                // state; untouched coins are left as they are.
                this.isCollected = true;
            }
        }
        /// <summary>
        /// Draws a coin using it's current position and animation.
        /// </summary>
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            sprite.Draw(gameTime, spriteBatch, Position, SpriteEffects.None, this.color);
        }
    }
}
