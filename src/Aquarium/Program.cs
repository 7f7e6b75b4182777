namespace Aquarium
{
    /// <summary>
    /// The main class.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // Create aquarium and run it
            using (Aquarium game = new Aquarium()) { game.Run(); }
        }
    }
}
