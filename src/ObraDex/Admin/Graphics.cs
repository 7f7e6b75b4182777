using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObraDex.Admin;

/// <summary>
/// The one graphics state every part draws with: the device, the shared sprite batch, the fonts
/// and sprites by name, and the screen's size.
/// </summary>
public class Graphics
{
    public static Graphics Current { get; } = new();

    public GraphicsDeviceManager GraphicsDM { get; set; }
    public GraphicsDevice Device { get; private set; }
    public SpriteBatch SpriteB { get; set; }
    public Dictionary<string, SpriteFont> Fonts { get; set; }
    public Dictionary<string, Texture2D> SpritesByName { get; } = new();

    public int ScreenWidth { get; private set; }
    public int ScreenHeight { get; private set; }
    public float ScreenMidX => ScreenWidth / 2f;

    /// <summary>Sizes the back buffer to the display and, with fullScreen, covers the whole of
    ///  it with no border.</summary>
    public void Init(GraphicsDevice device, GameWindow window, bool fullScreen)
    {
        Device = device;
        DisplayMode display = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode;
        GraphicsDM.PreferredBackBufferWidth = display.Width;
        GraphicsDM.PreferredBackBufferHeight = display.Height;
        GraphicsDM.IsFullScreen = fullScreen;
        window.IsBorderless = fullScreen;
        GraphicsDM.ApplyChanges();

        ScreenWidth = device.PresentationParameters.BackBufferWidth;
        ScreenHeight = device.PresentationParameters.BackBufferHeight;
    }
}
