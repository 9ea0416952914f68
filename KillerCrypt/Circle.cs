#region File Description
//-----------------------------------------------------------------------------
// Circle.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

#endregion

namespace KillerCrypt
{
    /// <summary>
    /// Circle used for collision against rectangles, such as collectible bounds and tiles.
    /// </summary>
    public struct Circle
    {
        /// <summary>
        /// Position of the Circle!
        /// </summary>
        public Vector2 Center;

        /// <summary>
        /// Radius for the Circle its self.
        /// </summary>
        public float Radius;

        /// <summary>
        /// Constructs a new Circle.
        /// </summary>
        public Circle(Vector2 position, float radius)
        {
            Center = position;
            Radius = radius;
        }
        
        public bool Intersects(Rectangle rectangle)
        {
            // Clamping the centre to the rectangle finds the closest point on it to the circle.
            Vector2 v = new Vector2(MathHelper.Clamp(Center.X, rectangle.Left, rectangle.Right),
                MathHelper.Clamp(Center.Y, rectangle.Top, rectangle.Bottom));

            Vector2 direction = Center - v;
            float distanceSquared = direction.LengthSquared();

            // Strict less-than means touching only at the edge is not a hit; a centre inside the
            // rectangle gives a zero distance and counts.
            return (distanceSquared < (Radius * Radius));
        }
    }
}
