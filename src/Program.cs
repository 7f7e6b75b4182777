/*
 * Entry point: builds the screensaver game, runs it until it exits, then disposes it.
 */
using ObraDex.Admin;

internal class Program
{
    private static void Main(string[] args)
    {
        using (var game = new ObraDex.ScreenSaver()) game.Run();
    }
}
