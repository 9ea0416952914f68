/*
 * Draws one scrolling background image as two copies side by side, whose horizontal position
 * repeats every texture width of scrolled distance. The constructor fills both slots with the same
 * image, and Draw picks each slot by its copy index modulo two.
 */
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace KillerCrypt
{
    public class LayerBKP
    {

        public Texture2D[] Textures { get; private set; }
        public float ScrollRate { get; private set; }

        public LayerBKP(ContentManager content, string imagePath, float scrollRate)
        {
            Textures = new Texture2D[2];
            for (int i = 0; i < 2; ++i)
            {
                Textures[i] = content.Load<Texture2D>(imagePath);
            }
            ScrollRate = scrollRate;
        }

        //Draws the layer with correct scrolling.
        public void Draw(SpriteBatch spriteBatch, float cameraXPosition)
        {
            int width = Textures[0].Width;
            // Calculate the horizontal offset based on the modulo operation
            float offset = cameraXPosition * ScrollRate;
            //Modulo this equals to something between 0 and width
            int left = (int)Math.Floor(offset / width);
            int right = left + 1;
            // For example, camera x 500, ScrollRate 0.5 and width 400 give an offset of 250, left
            // 0 and right 1. The offset becomes (0.625 - 0) * -400 = -250, so the copies are drawn
            // at -250 and 150.
            offset = ((offset / width) - left) * -width;

            spriteBatch.Draw(Textures[left % Textures.Length], 
                             new Vector2(offset, 0), Color.White);
            spriteBatch.Draw(Textures[right % Textures.Length], 
                             new Vector2(offset + width, 0), Color.White);

        }
    }
}
