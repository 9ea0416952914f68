namespace KillerCrypt
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // The using block disposes the game and its content once Run returns.
            using (PlatformerGame game = new PlatformerGame())
            {
                game.Run();
            }
        }
    }
}
