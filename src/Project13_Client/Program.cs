/*
 * Runs the GUI game loop until the window closes, then disposes the game.
 */
using Project13_Client.GuiManager;

namespace Project13_Client
{
    static class Program
    {
        static void Main()
        {
            using (var game = new GUI())
            {
                game.Run();
            }
        }
    }
}
