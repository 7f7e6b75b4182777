/*
 * Draws an aquarium in a 600 by 400 Small Basic graphics window, adds fish and seahorse images
 * that glide across it, and plays a sound file. Background pieces are painted straight onto the
 * window, so they stay fixed. Each moving creature is a shape that is created, scaled, placed and
 * then animated, in that order. Every image and the sound are loaded from the program's own
 * directory.
 */
using Microsoft.SmallBasic.Library;

internal sealed class _SmallBasicProgram
{
    /// <summary>
    /// The fields from conchpic to shellpic hold file paths; the fields from seahorse1pic on hold
    /// the shape names that Shapes.AddImage returns, which the later Zoom, Move and Animate calls
    /// need.
    /// </summary>
    private static Primitive conchpic;
    private static Primitive coral1pic;
    private static Primitive coral2pic;
    private static Primitive coral4pic;
    private static Primitive coral3pic;
    private static Primitive starfishpic;
    private static Primitive shellpic;
    private static Primitive seahorse1pic;
    private static Primitive seahorse2pic;
    private static Primitive neon1pic;
    private static Primitive neon2pic;
    private static Primitive goldfish1pic;
    private static Primitive grayfish1pic;

    internal static void _Main()
    {
        Internal.SmallBasicApplication.BeginProgram();
        GraphicsWindow.Show();
        GraphicsWindow.Title = "Aquarium";
        GraphicsWindow.BackgroundColor = "PaleTurquoise";
        GraphicsWindow.Width = 600;
        GraphicsWindow.Height = 400;
        // Background images are drawn in sequence, so a later one covers an earlier one where they
        // overlap: coral1 spans x 75 to 275 and covers part of the conch, which spans 0 to 150.
        conchpic = Microsoft.SmallBasic.Library.Program.Directory + "\\conch.gif";
        GraphicsWindow.DrawResizedImage(conchpic, 0, 250, 150, 150);
        coral1pic = Microsoft.SmallBasic.Library.Program.Directory + "\\coral1.gif";
        GraphicsWindow.DrawResizedImage(coral1pic, 75, 200, 200, 200);
        coral2pic = Microsoft.SmallBasic.Library.Program.Directory + "\\coral2.gif";
        GraphicsWindow.DrawResizedImage(coral2pic, 325, 250, 150, 150);
        coral4pic = Microsoft.SmallBasic.Library.Program.Directory + "\\coral4.gif";
        GraphicsWindow.DrawResizedImage(coral4pic, 250, 300, 120, 100);
        coral3pic = Microsoft.SmallBasic.Library.Program.Directory + "\\coral3.gif";
        GraphicsWindow.DrawResizedImage(coral3pic, 450, 250, 150, 150);
        starfishpic = Microsoft.SmallBasic.Library.Program.Directory + "\\starfish.gif";
        GraphicsWindow.DrawResizedImage(starfishpic, 425, 300, 100, 100);
        shellpic = Microsoft.SmallBasic.Library.Program.Directory + "\\shell.gif";
        GraphicsWindow.DrawResizedImage(shellpic, 525, 325, 100, 75);
        seahorse1pic = Shapes.AddImage(Microsoft.SmallBasic.Library.Program.Directory + "\\seahorse1.gif");
        Shapes.Zoom(seahorse1pic, 0.25, 0.25);
        Shapes.Move(seahorse1pic, 0, 100);
        // Animate slides the shape from its current spot to the target over the given
        // milliseconds, so this seahorse takes 25 seconds to drift from (0, 100) to (650, 200),
        // past the 600-pixel right edge.
        Shapes.Animate(seahorse1pic, 650, 200, 25000);
        seahorse2pic = Shapes.AddImage(Microsoft.SmallBasic.Library.Program.Directory + "\\seahorse2.gif");
        Shapes.Zoom(seahorse2pic, 0.5, 0.5);
        Shapes.Move(seahorse2pic, 600, 0);
        Shapes.Animate(seahorse2pic, -200, 0, 20000);
        neon1pic = Shapes.AddImage(Microsoft.SmallBasic.Library.Program.Directory + "\\neon1.gif");
        Shapes.Zoom(neon1pic, 0.5, 0.5);
        Shapes.Move(neon1pic, 0, 50);
        Shapes.Animate(neon1pic, 650, 100, 10000);
        neon2pic = Shapes.AddImage(Microsoft.SmallBasic.Library.Program.Directory + "\\neon2.gif");
        Shapes.Zoom(neon2pic, 0.5, 0.5);
        Shapes.Move(neon2pic, 650, 0);
        Shapes.Animate(neon2pic, -200, 100, 10000);
        goldfish1pic = Shapes.AddImage(Microsoft.SmallBasic.Library.Program.Directory + "\\goldfish1.gif");
        Shapes.Zoom(goldfish1pic, 0.5, 0.5);
        // Starting at x -100 puts the goldfish outside the window, so it swims in from the left
        // before it leaves at x 700.
        Shapes.Move(goldfish1pic, -100, 150);
        Shapes.Animate(goldfish1pic, 700, -100, 20000);
        grayfish1pic = Shapes.AddImage(Microsoft.SmallBasic.Library.Program.Directory + "\\grayfish1.gif");
        Shapes.Zoom(grayfish1pic, 1.25, 1.25);
        Shapes.Move(grayfish1pic, 800, 150);
        Shapes.Animate(grayfish1pic, -200, 350, 15000);
        Sound.Play(Microsoft.SmallBasic.Library.Program.Directory + "\\aquarium.mp3");
        // Waits for a key only if the text window is visible.
        TextWindow.PauseIfVisible();
        Internal.SmallBasicApplication.EndProgram();
    }

    public _SmallBasicProgram()
    {
    }
}
