/*
 * Static angle and random-number helpers for 2D vectors in screen space.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace KillerCrypt
{
    public class Utilities
    {
        /// <summary>
        /// Takes the unsigned angle from the acos of the clamped dot product, negative when
        /// destVector has the smaller normalised X; a zero vector gives 90°.
        /// </summary>
        public static float calculateAngleInDegrees(Vector2 fromVector, Vector2 destVector)
        {
            if (fromVector != Vector2.Zero)
                fromVector.Normalize();

            if (destVector != Vector2.Zero)
                destVector.Normalize();

            float diffAngle = MathHelper.ToDegrees((float)Math.Acos(MathHelper.Clamp(Vector2.Dot(fromVector, destVector), -1.0f, 1.0f)));

            if (destVector.X < fromVector.X)
            {
                return -diffAngle;
            }
            else
            {
                return diffAngle;
            }
        }

        /// <summary>
        /// Measured from straight up, with Y growing downwards: (1,0) gives 90 and (-1,0) gives
        /// -90.
        /// </summary>
        public static float calculateAngleInDegrees(Vector2 direction)
        {
            return calculateAngleInDegrees(-Vector2.UnitY, direction);
        }

        public static float RadianAngleBetween2DOriginTarget(Vector2 aOrigin, Vector2 aTarget)
        {
            return (float)-Math.Atan2(aTarget.X - aOrigin.X, aTarget.Y - aOrigin.Y);
        }

        public static float GetRandom(int seed, float min, float max)
        {
            // A fresh Random per call means a given seed always returns the same value.
            Random rand = new Random(seed);
            return Math.Max(min, rand.Next((int)max));
        }
    }
}
