/*
 * A plain record of a saved stage, score, lives, hit points and relic counts.
 */
namespace KillerCrypt
{
    public class SaveGameData
    {
        public string Stage;

        public int Score;

        public int Lives;
        
        public int MaxHitPoints;

        public int TotalRelics;

        public int TotalCollectedRelics;
    }
}
