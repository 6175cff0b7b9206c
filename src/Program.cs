using Microsoft.Xna.Framework;

namespace ZenreZo
{
#if WINDOWS || XBOX
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (Game game = Game1.Instance)
            {
                game.Run();
            }
        }
    }
#endif
}
