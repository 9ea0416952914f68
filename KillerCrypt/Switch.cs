/*
 * An on/off switch the player interacts with: OnInteract toggles its state, plays a sound and
 * activates every linked object. A linked object that starts running sets AllowActivate to false,
 * which blocks further interaction. Setting it back to true flips the state again, so the switch
 * returns to its previous look. Reset puts the switch back to Off and interactive without playing
 * a sound.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace KillerCrypt
{
    public class Switch : IInteractive, IActivator, IUpdateable, IResetable
    {
        /// <summary>
        /// The two values are each other's negatives, so negating the integer toggles the state.
        /// </summary>
        public enum SwitchState
        {
            On = 1,
            Off = -1
        }

        private SwitchState switchState = SwitchState.Off;

        private bool allowActivate = true;

        private Texture2D onTexture;

        private Texture2D offTexture;

        private Vector2 origin;

        private SoundEffect switchOnOffSound;

        private List<IActivateable> activateableObjects = new List<IActivateable>();

        #region IInteractive Implementation

        private Level level;
        public Level Level
        {
            get { return this.level; }
        }

        public bool AllowActivate
        {
            get { return this.allowActivate; }
            set
            {
                // Toggles only on a change from false to true. With two linked platforms, each
                // sets false on activation; the first to finish sets true and flips the switch
                // back, and the second finds it already true and changes nothing.
                if (this.allowActivate == false && this.allowActivate != value)
                {
                    this.SwitchActivatorState();
                }

                this.allowActivate = value;
            }
        }
        #endregion

        public List<IActivateable> ActivateableObjects
        {
            get
            {
                return this.activateableObjects;
            }
            set
            {
                this.activateableObjects = value;
            }
        }

        private Vector2 position;
        public Vector2 Position
        {
            get { return this.position; }
        }

        private Rectangle localBounds;
        public Rectangle BoundingRectangle
        {
            get
            {
                // Position is the texture centre, the origin used in Draw, so Position minus
                // origin is the texture's top-left corner, and localBounds is offset from there.
                int left = (int)Math.Round(this.Position.X - this.origin.X) + this.localBounds.X;
                int top = (int)Math.Round(this.Position.Y - this.origin.Y) + this.localBounds.Y;

                return new Rectangle(left, top, this.localBounds.Width, this.localBounds.Height);
            }
        }

        public Switch(Level level, Vector2 positionParam, string textureFileName)
        {
            this.level = level;
            this.position = positionParam;

            this.LoadContent(textureFileName);
            
            // The hit area is the middle 60% of the width and the bottom 80% of the height: a
            // 40×40 texture gives left 8, top 8, 24 wide and 32 high.
            int width = (int)(this.onTexture.Width * 0.6);
            int left = (this.onTexture.Width - width) / 2;
            int height = (int)(this.onTexture.Height * 0.8);
            int top = this.onTexture.Height - height;

            this.localBounds = new Rectangle(left, top, width, height);
        }

        public void LoadContent(string textureFileName)
        {
            this.onTexture = this.Level.Content.Load<Texture2D>("Tiles/" + textureFileName + "On");
            this.offTexture = this.Level.Content.Load<Texture2D>("Tiles/" + textureFileName + "Off");
            this.switchOnOffSound = this.Level.Content.Load<SoundEffect>("Sounds/SwitchOnOff");

            this.origin = new Vector2(this.onTexture.Width / 2f, this.onTexture.Height / 2f);
        }

        private void SwitchActivatorState()
        {
            this.switchState = (SwitchState)(-(int)this.switchState);
            this.switchOnOffSound.Play();
        }

        public void OnInteract(Player player)
        {
            // Ignored while a linked object is still running.
            if (this.allowActivate == false)
            {
                return;
            }

            this.SwitchActivatorState();

            foreach (IActivateable activateableObject in this.activateableObjects)
            {
                if (activateableObject != null)
                {
                    activateableObject.Activate(this);
                }
                else
                {
                    // A null entry is logged and skipped, and the remaining objects are still
                    // activated.
                    Console.WriteLine("No Activateable object assigned to this ColorBlock Activator");
                }
            }
        }

        public void Reset()
        {
            // Sets the fields directly, bypassing the AllowActivate setter, so no toggle or sound
            // happens.
            this.switchState = SwitchState.Off;
            this.allowActivate = true;
        }

        public void Update(GameTime gameTime)
        {

        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            Texture2D currTexture = (this.switchState == SwitchState.On) ? this.onTexture : this.offTexture;

            spriteBatch.Draw(currTexture, this.Position, null, Color.White, 0.0f, this.origin, 1.0f, SpriteEffects.None, 0.0f);
        }
    }
}
