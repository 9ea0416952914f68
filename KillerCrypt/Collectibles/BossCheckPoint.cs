#region File Description
//-----------------------------------------------------------------------------
// Boss Check Point 
// Description: Saves the boss stage when checkpoint is activated
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace KillerCrypt.Collectibles
{
    /// <summary>
    /// Checkpoint for the boss stage; its bounding rectangle is fixed once in the constructor, so
    /// moving Position later leaves collision at the old spot.
    /// </summary>
    public class BossCheckPoint : CheckPoint, IInteractive, IUpdateable, IDrawnObject
    {
        #region Fields
        Texture2D texture;
        Vector2 origin;
        #endregion

        #region Initialization

        /// <summary>
        /// Constructs a new CheckPoint.
        /// </summary>
        public BossCheckPoint(Level level, Vector2 positionParam, string fileName)
        {
            this.level = level;

            position = positionParam;

            // Must run before origin and bounds are computed, since both read the texture size.
            LoadContent(fileName);

            // Origin is bottom-centre, so Position marks where the checkpoint stands; e.g. a 64x96
            // texture at (200,300) gives bounds left 168, top 204.
            origin = new Vector2(texture.Width / 2.0f, texture.Height);
            Rectangle localBounds = new Rectangle(0, 0, texture.Width, texture.Height);
            int left = (int)Math.Round(Position.X - origin.X) + localBounds.X;
            int top = (int)Math.Round(Position.Y - origin.Y) + localBounds.Y;

            boundingRectangle = new Rectangle(left, top, localBounds.Width, localBounds.Height);
        }

        /// <summary>
        /// Loads the checkpoint content.
        /// </summary>
        public void LoadContent(string fileName)
        {
            texture = Level.Content.Load<Texture2D>("Tiles/" + fileName);
        }
        #endregion

        #region Update and collect of the Collectible
        /// <summary>
        /// Collection of the Checkpoint, only saves the Checkpoint state
        /// </summary>
        /// <param name="player">The Player</param>
        public override void OnInteract(Player player)
        {
            // Only the first interaction registers this checkpoint; touching it again while On
            // leaves the player's checkpoint unchanged.
            if (checkpointState == CheckPointState.Off)
            {
                checkpointState = CheckPointState.On;
                // Sets the checkpoint on Level.Player rather than the player argument passed in.
                Level.Player.CheckPoint = this;
            }
        }
        #endregion

        #region Draw
        /// <summary>
        /// Draws the Checkpoint
        /// </summary>
        /// <param name="gameTime">The game time</param>
        /// <param name="spriteBatch">The sprite batch</param>
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Uses the same bottom-centre origin as the bounds so the sprite and its collision
            // rectangle line up.
            spriteBatch.Draw(texture, Position, null, Color.White, 0.0f, origin, 1.0f, SpriteEffects.None, 0.0f);
        }
        #endregion
    }
}
