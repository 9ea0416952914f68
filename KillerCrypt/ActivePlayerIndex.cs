/*
 * Stores one static PlayerIndex that all callers share through ActiveIndex; instances hold no
 * state of their own.
 */
using Microsoft.Xna.Framework;

namespace KillerCrypt
{
    public class ActivePlayerIndex
    {
        static PlayerIndex activeIndex;
        public static PlayerIndex ActiveIndex
        {
            get { return activeIndex; }
            set { activeIndex = value; }
        }

        public ActivePlayerIndex()
        {
        }
    }
}
