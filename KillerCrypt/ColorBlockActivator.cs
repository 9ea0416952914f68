/*
 * Links every color block in the level to a set of activateable objects. The constructor collects
 * the ColorBlock tiles found in level.DynamicTiles and loads a chime. Each Update checks whether
 * any block is still Off. The first time none is, it plays the chime, calls Activate on every
 * assigned object, locks the blocks on and blocks further activation. ActivateableObjects must
 * therefore be filled before the blocks are all turned on.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace KillerCrypt
{
    /// <summary>
    /// Activator for color blocks that activates its objects when all the color blocks are active.
    /// </summary>
    public class ColorBlockActivator : IActivator
    {
        #region Private Fields

        private List<ColorBlock> colorBlocks = new List<ColorBlock>();
        private SoundEffect activateSound;
        private Level level;
        /// <summary>
        /// Set to false after activation; a caller can also clear it to hold off activation.
        /// </summary>
        private bool allowActivate = true;
        private List<IActivateable> activateableObjects = new List<IActivateable>();
        /// <summary>
        /// Makes sure the activation runs at most once, together with allowActivate.
        /// </summary>
        private bool hasActivated;

        #endregion

        #region Public Properties

        public List<ColorBlock> ColorBlocks
        {
            get { return colorBlocks; }
            set { colorBlocks = value; }
        }

        public bool AllowActivate { get { return allowActivate; } set { allowActivate = value; } }

        public Level Level
        {
            get { return level; }
        }

        public List<IActivateable> ActivateableObjects
        {
            get { return activateableObjects; }
            set { activateableObjects = value; }
        }

        #endregion

        public ColorBlockActivator(Level level)
        {
            this.level = level;

            // Only blocks that exist when the activator is built are tracked; null entries are
            // skipped.
            foreach (IUpdateable dynamicTile in level.DynamicTiles)
            {
                if (dynamicTile != null && dynamicTile is ColorBlock)
                {
                    this.colorBlocks.Add((ColorBlock)dynamicTile);
                }
            }
            activateSound = level.Content.Load<SoundEffect>("Sounds/EchoedChime");
        }

        public void Update(GameTime gameTime)
        {
            // With no blocks the loop below would pass trivially, so an empty list never
            // activates.
            if (colorBlocks.Count == 0 || !allowActivate)
            {
                return;
            }

            // A single block in the Off state is enough to block activation.
            var canActivate = true;
            foreach (ColorBlock colorBlock in colorBlocks)
            {
                if (colorBlock.State == ColorBlock.ColorBlockState.Off)
                {
                    canActivate = false;
                }
            }
            if (!this.hasActivated)
            {
                if (canActivate)
                {
                    this.hasActivated = true;
                    activateSound.Play();
                    foreach (IActivateable activateable in activateableObjects)
                    {
                        if (activateable != null)
                        {
                            // The activator passes itself, so the target can tell what activated
                            // it.
                            activateable.Activate(this);
                        }
                        else
                        {
                            // Null entries are logged and skipped; the remaining objects are still
                            // activated.
                            Console.WriteLine("No Activateable object assigned to this ColorBlock Activator");
                        }
                    }
                    foreach (ColorBlock colorBlock in colorBlocks)
                    {
                        // Locks every block on, so turning one off afterward can't undo the
                        // result.
                        colorBlock.SetAlwaysOn();
                    }
                    allowActivate = false;
                }
            }
        }
    }
}
