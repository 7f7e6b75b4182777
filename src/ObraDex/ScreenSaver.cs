using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ObraDex;

/// <summary>
/// A calm, living ocean aquarium, screensaver style. Any keyboard key or a mere
/// twitch of the mouse sends it away again.
/// </summary>
public class ScreenSaver : Microsoft.Xna.Framework.Game
{
    private KeyboardState _currentKeyboardState;
    private KeyboardState _previousKeyboardState;
    private MouseState _currentMouseState;
    private MouseState _previousMouseState;

    /// <summary>Runs a few frames before accepting exit input - stray key repeats
    /// and spurious mouse events on launch would otherwise bail immediately.</summary>
    private int loadFrames = 0;
    private const int LOAD_FRAMES_THRESH = 10;

    /// <summary>Caps the simulation step so a stalled frame cannot make things
    /// lurch.</summary>
    private const float MAX_STEP_SECONDS = 1f / 15f;

    private Entities.Tank _tank;

    protected bool RunSetup { get; set; }

    public ScreenSaver()
    {
        Admin.Graphics.Current.GraphicsDM = new GraphicsDeviceManager(this);
        Content.RootDirectory = "Content";
        IsMouseVisible = false;

        // The step is variable, so every Update scales motion by the real elapsed time.
        IsFixedTimeStep = false;

        RunSetup = true;
    }

    protected override void Initialize()
    {
        Admin.Graphics.Current.Init(GraphicsDevice, Window, true);
        base.Initialize();
    }

    protected override void LoadContent()
    {
        Admin.Graphics.Current.SpriteB = new SpriteBatch(Admin.Graphics.Current.GraphicsDM.GraphicsDevice);

        Admin.ProcTexture.Init(Admin.Graphics.Current.Device);
        Admin.SpriteLibrary.Load(Content);

        Admin.Graphics.Current.Fonts = new Dictionary<string, SpriteFont>();
        Admin.Graphics.Current.Fonts.Add("arial-48", Content.Load<SpriteFont>("Fonts/arial_48"));
        Admin.Graphics.Current.Fonts.Add("arial-72", Content.Load<SpriteFont>("Fonts/arial_72"));
        Admin.Graphics.Current.Fonts.Add("arial-96", Content.Load<SpriteFont>("Fonts/arial_96"));
        Admin.Graphics.Current.Fonts.Add("arial-144", Content.Load<SpriteFont>("Fonts/arial_144"));
    }

    protected override void Update(GameTime gameTime)
    {
        CheckInput();
        // Setup runs inside the first Update, after LoadContent, so the tank is built only once
        // textures and the screen size are ready.
        if (RunSetup) Setup();

        // Clamping to MAX_STEP_SECONDS means a 0.5 s stall advances the tank by only about 0.067
        // s, so bodies slow down for a frame instead of jumping.
        float elapsed = Math.Min((float)gameTime.ElapsedGameTime.TotalSeconds, MAX_STEP_SECONDS);

        _tank.Update(elapsed);

        base.Update(gameTime);
    }

    protected override void Draw(GameTime gameTime)
    {
        // Draw can run before the first Update has built the tank; the clear falls back to black
        // until then.
        GraphicsDevice.Clear(_tank == null ? Color.Black : _tank.Theme.DeepWater);

        DrawBackground();

        base.Draw(gameTime);
    }

    /// <summary>Builds the tank before the first frame is drawn.</summary>
    protected void Setup()
    {
        _tank = new Entities.Tank();
        _tank.Build();
        RunSetup = false;
    }

    protected void DrawBackground()
    {
        if (_tank == null) return;
        _tank.Draw();
    }

    /// <summary>Any key, or a real mouse move, ends the screensaver. Nothing is a
    /// button here - the aquarium accepts no input of its own.</summary>
    protected void CheckInput()
    {
        loadFrames++;

        _previousKeyboardState = _currentKeyboardState;
        _currentKeyboardState = Keyboard.GetState();

        _previousMouseState = _currentMouseState;
        _currentMouseState = Mouse.GetState();

        // Both states are still recorded during the first frames, so by the time the check begins
        // the previous state is a real reading, not the default.
        if (loadFrames >= LOAD_FRAMES_THRESH)
        {
            // Only a key going down on this frame counts, so a key already held from the previous
            // frame does not trigger a second Exit, nor hide another key pressed over it.
            if (_currentKeyboardState.GetPressedKeys().Any(_previousKeyboardState.IsKeyUp))
            {
                Exit();
            }

            var mouseNow = new Vector2(_currentMouseState.Position.X, _currentMouseState.Position.Y);
            var mouseBefore = new Vector2(_previousMouseState.Position.X, _previousMouseState.Position.Y);
            // Even a one-pixel move ends the screensaver; a zero distance between two unchanged
            // positions never does.
            if (Admin.Global.ApproxDist(mouseNow, mouseBefore) >= 1) Exit();
        }
    }
}
