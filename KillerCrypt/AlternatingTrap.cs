using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace KillerCrypt
{
    //Trap that goes from hidden to active state and back based on time
    //can switch between harmful and platform active states
    //can be driven by an activator
    public class AlternatingTrap : IActivateable, IAlternating, IUpdateable, IDrawnObject, ITimeDelayed
    {
        /// <summary>
        /// Seconds the tile stays harmful after the deactivate animation starts.
        /// </summary>
        private const float MaxDeactiveDelayTime = 0.15f;

        Animation activateAnimation;
        Animation hiddenAnimation;
        Animation deactivateAnimation;

        protected AnimationPlayer sprite;

        SpriteEffects flip;

        ActiveState activeState = ActiveState.Inactive;

        //how often does the trap attack?
        float deactiveTime = 1.5f;
        float activeTime = 1.5f;

        //how long to delay before starting active (optional)
        float currTimeDelay;
        float delayTime;

        float waitTime = 1.5f;

        //if activator driven, has it been activated?
        bool isActivated = false;

        private int tileX;
        public int TileX
        {
            get { return tileX; }
        }
        private int tileY;
        public int TileY
        {
            get { return tileY; }
        }

        private bool activatorDriven;
        public bool ActivatorDriven
        {
            get { return activatorDriven; }
            set { activatorDriven = value; }
        }
        IActivator activator;

        bool isHarmfulWhenActive;
        bool isPlatformWhenActive;

        public float DelayTime
        {
            get { return delayTime; }
            set { delayTime = value; currTimeDelay = delayTime; }
        }

        float deactiveDelayTime;

        public float DeactiveTime
        {
            get { return deactiveTime; }
            // The trap starts inactive, so this also sets the first wait.
            set { deactiveTime = value; waitTime = value; }
        }

        public float ActiveTime
        {
            get { return activeTime; }
            set { activeTime = value; }
        }

        private Level level;
        public Level Level
        {
            get { return level; }
        }

        Vector2 position;

        public Vector2 Position
        {
            get { return position; }
        }

        Rectangle boundingRectangle;

        public Rectangle BoundingRectangle
        {
            get { return boundingRectangle; }
        }

        public AlternatingTrap(Level level, int x, int y, Vector2 positionParam, String spriteSet, bool activatorDriven, bool isHarmfulWhenActive, bool isPlatformWhenActive, bool flipUpsideDown)
        {
            this.level = level;
            this.activatorDriven = activatorDriven;
            this.isHarmfulWhenActive = isHarmfulWhenActive;
            this.isPlatformWhenActive = isPlatformWhenActive;

            //change the default activeState if activator driven
            if (activatorDriven)
            {
                // Same value as the field default; LoadContent also resets it, so every trap
                // starts Inactive.
                activeState = ActiveState.Inactive;
            }

            tileX = x;
            tileY = y;
            position = positionParam;

            if (flipUpsideDown)
            {
                flip = SpriteEffects.FlipVertically;
            }

            LoadContent(spriteSet);
            boundingRectangle = new Rectangle((int)Math.Round(position.X), 
                (int)Math.Round(position.Y), hiddenAnimation.FrameWidth, hiddenAnimation.FrameHeight);
        }

        public void LoadContent(String spriteSet)
        {
            spriteSet = "Sprites/" + spriteSet + "/";

            activateAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Activate"), 0.05f, false);
            hiddenAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Hidden"), 0.2f, false);
            deactivateAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Deactivate"), 0.05f, false);

            sprite.PlayAnimation(hiddenAnimation);

            //activatorDriven traps start out in deactive state
            //by setting the value to inactive, all cannons that are activated with the same switch will start at the same time
            activeState = ActiveState.Inactive;
            // The first timed cycle waits deactiveTime before activating.
            waitTime = deactiveTime;
        }

        public void Update(GameTime gameTime)
        {
            if (!activatorDriven)
            {
                float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

                //handle delay for triggering cannons
                //waits out the delay before starting to fire
                if (currTimeDelay > 0)
                {
                    // Timed traps wait out delayTime once before their first cycle; the delay is
                    // not refilled afterwards.
                    currTimeDelay = Math.Max(0, currTimeDelay - elapsed);
                    return;
                }

                waitTime = Math.Max(0, waitTime - elapsed);

                //if we aren't active then start being active, if we are active then stop being active
                if (waitTime <= 0)
                {
                    // When activating, the animation and tile state change together; when
                    // deactivating, only the animation and timer change here and the tile stays
                    // dangerous until deactiveDelayTime runs out below.
                    SwitchActiveStateAnimationAndTime();

                    if (activeState == ActiveState.Inactive)
                    {
                        SwitchActiveState();
                    }
                }

                //hard-coded amount of time the trap stays on for, prevents player from getting hit if they stand directly beneath it
                if (activeState == ActiveState.Active && deactiveDelayTime > 0)
                {
                    deactiveDelayTime = Math.Max(0, deactiveDelayTime - elapsed);

                    if (deactiveDelayTime <= 0)
                    {
                        SwitchActiveState();
                    }
                }
            }
            else
            {
                if (isActivated)
                {
                    if (activeState != ActiveState.Active)
                    {
                        float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

                        // Activator traps wait delayTime on every activation, since Activate
                        // refills currTimeDelay.
                        if (currTimeDelay > 0)
                        {
                            currTimeDelay = Math.Max(0, currTimeDelay - elapsed);
                            return;
                        }

                        // Activation takes effect at once; the trap then stays active for
                        // activeTime seconds.
                        SwitchActiveStateAnimationAndTime();
                        SwitchActiveState();
                    }
                    else
                    {
                        float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
                        waitTime = Math.Max(0, waitTime - elapsed);

                        if (waitTime <= 0)
                        {
                            SwitchActiveStateAnimationAndTime();
                            SwitchActiveState();
                            // The switch is re-armed only after the trap has gone back to hidden,
                            // so it cannot be retriggered mid-cycle.
                            activator.AllowActivate = true;
                            isActivated = false;
                        }
                    }
                }
            }
        }

        //switches the animation and sets the new wait time
        //also removes the delay to make the trap not harmful
        private void SwitchActiveStateAnimationAndTime()
        {
            if (activeState == ActiveState.Inactive)
            {
                sprite.PlayAnimation(activateAnimation);
                waitTime = activeTime;
            }
            else
            {
                sprite.PlayAnimation(deactivateAnimation);
                waitTime = deactiveTime;
                //allows the cannon to show its animation, before removing the danger (so the player isnt hit if they stand right below it)
                deactiveDelayTime = MaxDeactiveDelayTime;
            }
        }

        //switch between active/deactive state
        private void SwitchActiveState()
        {
            if (activeState == ActiveState.Inactive)
            {
                if (isHarmfulWhenActive)
                {
                    // Both flags may be set, making the tile harmful and standable at once.
                    level.Tiles[tileX, tileY].CollisionEffect = TileCollisionEffect.Harmful;
                }

                if (isPlatformWhenActive)
                {
                    level.Tiles[tileX, tileY].Collision = TileCollision.Platform;
                }
            }
            else
            {
                // Clears any harmful effect even if this trap did not set one.
                level.Tiles[tileX, tileY].CollisionEffect = TileCollisionEffect.None;

                if (isPlatformWhenActive)
                {
                    level.Tiles[tileX, tileY].Collision = TileCollision.Passable;
                }
            }

            // Flips state by negating its integer value, so ActiveState must define Active and
            // Inactive as opposite signs.
            activeState = (ActiveState)(-(int)activeState);
        }

        public void Activate(IActivator activator)
        {
            this.activator = activator;
            // Locks the activator until this trap finishes its active period.
            this.activator.AllowActivate = false;
            currTimeDelay = delayTime;
            isActivated = true;
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            sprite.Draw(gameTime, spriteBatch, Position, flip);
        }
    }
}
