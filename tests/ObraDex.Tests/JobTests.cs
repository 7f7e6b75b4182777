/*
 * Checks the program's three jobs end to end: the shared game's first frame builds a full-screen
 * tank with the expected population and draws a varied picture, further frames move most creatures
 * and particles, and a separately launched program exits on a key press or a small mouse move. The
 * first two tests run their checks on the collection's one GameThread through Run and read the
 * tank's private lists with Field. The third starts ObraDex.dll as its own process and drives it
 * with xdotool, so it needs a display that xdotool can reach.
 */
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObraDex.Admin;
using ObraDex.Entities;
using Xunit;
using static ObraDex.Tests.GameThread;

namespace ObraDex.Tests;

/// <summary>The three jobs, each from the program's own start.</summary>
[Collection("game")]
public class JobTests
{
    private readonly GameThread _game;

    public JobTests(GameThread game) => _game = game;

    [Fact]
    public void ShowsAFullScreenTankOnARandomTheme()
    {
        _game.Run(() =>
        {
            DisplayMode display = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode;
            Assert.True(Graphics.Current.GraphicsDM.IsFullScreen);
            Assert.Equal((display.Width, display.Height), (Graphics.Current.ScreenWidth, Graphics.Current.ScreenHeight));

            Tank tank = _game.Tank;
            Assert.NotNull(tank.Theme);
            Assert.Equal(2, Field<List<School>>(tank, "_schools").Count);
            // The three sums are the far, mid and near layer counts that RuleTests checks layer by
            // layer; schooling members are left out because they are counted through the two
            // schools.
            Assert.Equal(20 + 24 + 11, Field<List<Creature>>(tank, "_creatures").Count(c => !c.Schooling));
            Assert.Equal((20, 11, 3, 14, 46 + 110), (Field<List<Prop>>(tank, "_backFoliage").Count,
                Field<List<Prop>>(tank, "_frontFoliage").Count, Field<List<Prop>>(tank, "_silhouettes").Count,
                Field<List<Prop>>(tank, "_decor").Count, Field<List<Particle>>(tank, "_particles").Count));

            // The frame itself: water shading down into sand, with the scene over it.
            GraphicsDevice device = Graphics.Current.Device;
            // Drawing into a screen-sized off-screen target lets the pixels be read back with
            // GetData; setting the target to null afterwards returns drawing to the back buffer
            // for later frames.
            using var target = new RenderTarget2D(device, Graphics.Current.ScreenWidth, Graphics.Current.ScreenHeight);
            device.SetRenderTarget(target);
            device.Clear(Color.Black);
            tank.Draw();
            device.SetRenderTarget(null);
            var pixels = new Color[target.Width * target.Height];
            target.GetData(pixels);
            // A black clear or a single flat fill would give far fewer than 1000 distinct colours,
            // so passing shows a varied picture was drawn.
            Assert.True(pixels.Distinct().Count() > 1000);
        });
    }

    [Fact]
    public void KeepsTheTankMovingFromFrameToFrame()
    {
        _game.Run(() =>
        {
            Tank tank = _game.Tank;
            List<Creature> creatures = Field<List<Creature>>(tank, "_creatures");
            List<Particle> particles = Field<List<Particle>>(tank, "_particles");
            // The snapshots are keyed by the object itself, so each later comparison is against
            // that same creature's or particle's own earlier value.
            var creaturesBefore = creatures.ToDictionary(c => c, c => c.Position);
            var particlesBefore = particles.ToDictionary(p => p, p => p.Ypos);

            for (int frame = 0; frame < 15; frame++)
            {
                // The sleep lets real time pass between RunOneFrame calls, so the frames are not
                // squeezed together with almost no elapsed time to move by.
                Thread.Sleep(20);
                _game.Game.RunOneFrame();
            }

            // More than half, rather than all, must have moved, so a few that stand still in these
            // frames don't fail the test.
            Assert.True(creaturesBefore.Count(pair => pair.Key.Position != pair.Value) > creaturesBefore.Count / 2);
            Assert.True(particlesBefore.Count(pair => pair.Key.Ypos != pair.Value) > particlesBefore.Count / 2);
        });
    }

    [Fact]
    public void AKeyOrAMouseMoveEndsTheScreensaver()
    {
        // Read from the Graphics the fixture's game set up, giving the display size the launched
        // window must match.
        int width = Graphics.Current.ScreenWidth, height = Graphics.Current.ScreenHeight;
        // Each string follows the window id in an xdotool command: a space key held for 0.3
        // seconds, or a relative mouse move of 3 pixels right, with "--" keeping the numbers from
        // being read as options.
        foreach (string input in new[] { "keydown space sleep 0.3 keyup space", "mousemove_relative -- 3 0" })
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "ObraDex.dll"))
            {
                WorkingDirectory = AppContext.BaseDirectory
            };
            using Process saver = Process.Start(start);
            try
            {
                // With --sync, xdotool waits until a visible window of that process exists; the
                // first line of its output is taken as the window id.
                string window = Xdotool($"search --sync --onlyvisible --pid {saver.Id}").Split('\n')[0];
                // The first frames ignore input, and the window covers the display.
                Thread.Sleep(4000);
                Assert.False(saver.HasExited);
                string geometry = Xdotool($"getwindowgeometry --shell {window}");
                Assert.Contains($"WIDTH={width}\n", geometry);
                Assert.Contains($"HEIGHT={height}\n", geometry);

                Xdotool($"windowactivate --sync {window} {input}");
                // The input string is the failure message, naming which input did not end the
                // program.
                Assert.True(saver.WaitForExit(10000), input);
                Assert.Equal(0, saver.ExitCode);
            }
            finally
            {
                // Killing a program that ignored the input keeps it from outliving the test.
                if (!saver.HasExited) saver.Kill();
            }
        }
    }

    private static string Xdotool(string arguments)
    {
        var start = new ProcessStartInfo("xdotool", arguments) { RedirectStandardOutput = true };
        using Process xdotool = Process.Start(start);
        // Reading starts before the wait, so a full output pipe cannot stop xdotool from exiting.
        Task<string> output = xdotool.StandardOutput.ReadToEndAsync();
        // A window that never shows must fail the test, not hang it.
        if (!xdotool.WaitForExit(30000)) xdotool.Kill();
        return output.Result;
    }
}
