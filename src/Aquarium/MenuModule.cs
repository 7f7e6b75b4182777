/*
 * Runs the in-game menu and the controls used while the menu is hidden. Each Update polls four
 * gamepads and the keyboard, keeping the previous frame's states so that presses count only on the
 * frame they begin. A modal overlay (no account, then time limit) takes all input first. Otherwise
 * the hidden menu feeds fish or scares them, and the visible menu moves a selection over the items
 * and acts on it by name. Item 0 is never selectable, and items 1 to 6 stand for fish types 0 to 5
 * in the game's fish pool. Initialize must run before Update or Draw, which the owner calls
 * separately.
 */
using System;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace Aquarium
{
	public class MenuModule : GameComponent
	{
		Aquarium game;

		/// <summary>
		/// Items 1 to 6 are fish types, followed by scene, random, controls, purchase and exit; the
		/// purchase item is dropped once outside trial mode, leaving eleven.
		/// </summary>
		int itemCount = 12;
		List<MenuItem> menuItems;
		/// <summary>
		/// Index into menuItems of the highlighted item, kept between 1 and the last index by the
		/// selection methods.
		/// </summary>
		int selected;

		public GamePadState[] current;
		public GamePadState[] previous;
		public KeyboardState currentKeys;
		public KeyboardState previousKeys;

		/// <summary>
		/// While either overlay flag is set, Update handles only that overlay's buttons and Draw
		/// shows only its texture.
		/// </summary>
		bool noAccountVisible = false;
		Texture2D noAccountTexture;

		bool timeLimitVisible = false;
		Texture2D timeLimitTexture;

		public Model[] Numbers;
		public bool MaxFish = false;

		Texture2D dark;

		SoundEffect splash, ding, tap, click, shaker;
		SoundEffectInstance soundInstance;

		public bool Visible = false;

		public MenuModule(Game game)
			: base(game)
		{
			this.game = (Aquarium)game;
		}
		public void PlaySplash()
		{
			if (soundInstance == null || soundInstance.State == SoundState.Stopped)
				soundInstance = splash.Play(.5f);
		}
		/// <summary>
		/// FishCount[which] is both the number of active fish of that type and the pool slot of the
		/// next one, so active fish always fill slots 0 to count-1. At the per-type or total cap,
		/// nothing is added and a ding plays.
		/// </summary>
		private void AddFish(int which)
		{
			if (game.FishCount[which] < game.MaxFish && game.ActiveFish.Count < game.MaxTotalFish)
			{
				game.Fishes[which, game.FishCount[which]].DropIn();
				game.ActiveFish.Add(game.Fishes[which, game.FishCount[which]]);
				game.FishCount[which]++;
				if (game.ActiveFish.Count >= game.MaxTotalFish)
					MaxFish = true;
				PlaySplash();
			}
			else
			{
				soundInstance = ding.Play();
			}
		}
		/// <summary>
		/// Removes the most recently added fish of the type (slot count-1), keeping the slots
		/// contiguous. At zero, it does nothing and plays no sound.
		/// </summary>
		private void RemoveFish(int which)
		{
			if (game.FishCount[which] > 0)
			{
				game.FishCount[which]--;
				game.ActiveFish.Remove(game.Fishes[which, game.FishCount[which]]);
				if (game.ActiveFish.Count < game.MaxTotalFish)
					MaxFish = false;
			}
		}
		public override void Initialize()
		{
			Effect numberEffect = Game.Content.Load<Effect>("effects/menu");
			Numbers = new Model[10];
			for (int i = 0; i < 10; i++)
			{
				Numbers[i] = Game.Content.Load<Model>("models/menu/"+i);

				// Every part of each digit model is switched to the menu effect, replacing the
				// effect it was loaded with.
				foreach (var mesh in Numbers[i].Meshes)
					foreach (var part in mesh.MeshParts)
						part.Effect = numberEffect;
			}
			noAccountTexture = Game.Content.Load<Texture2D>("textures/noAccount");
			timeLimitTexture = Game.Content.Load<Texture2D>("textures/timeLimit");

			menuItems = new List<MenuItem>();
			for (int i = 0; i < itemCount; i++)
			{
				menuItems.Add(new MenuItem(game, this));
			}
			menuItems[0].Initialize("logo", 0, true, true);
			menuItems[1].Initialize("butterfly", 1, false, false);
			menuItems[2].Initialize("neon", 2, false, false);
			menuItems[3].Initialize("clown", 3, false, false);
			menuItems[4].Initialize("fire", 4, false, false);
			menuItems[5].Initialize("gold", 5, false, false);
			menuItems[6].Initialize("tagpole", 6, false, false);
			menuItems[7].Initialize("scene", 7, true, false);
			menuItems[8].Initialize("random", 8, true, false);
			menuItems[9].Initialize("controls", 9, true, false);
			menuItems[10].Initialize("purchase", 10, true, false);
			menuItems[11].Initialize("exit", 11, true, false);

			// The item counts start out matching the game's per-type counts; menu item i shows
			// fish type i-1.
			for (int i = 1; i < 7; i++)
			{
				menuItems[i].Count = game.FishCount[i - 1];
			}

			selected = 1;
			menuItems[selected].Select();

			current = new GamePadState[4];
			previous = new GamePadState[4];
			currentKeys = new KeyboardState();
			previousKeys = new KeyboardState();

			dark = game.Content.Load<Texture2D>("images/dark");

			splash = game.Content.Load<SoundEffect>("sounds/splash");
			ding = game.Content.Load<SoundEffect>("sounds/ding");
			tap = game.Content.Load<SoundEffect>("sounds/tap");
			click = game.Content.Load<SoundEffect>("sounds/click");
			shaker = game.Content.Load<SoundEffect>("sounds/shaker");

			base.Initialize();
		}

		private void UpdateControls()
		{
			// Shifting current into previous before polling is what JustPressed compares against.
			// Calling this more than once per frame would erase the edge.
			for (int i = 0; i < 4; i++)
			{
				previous[i] = current[i];
				current[i] = GamePad.GetState((PlayerIndex)i);
			}
			previousKeys = currentKeys;
			currentKeys = Keyboard.GetState();
		}
		/// <summary>
		/// With no break, when several pads press in the same frame the highest index wins; -1
		/// means no pad.
		/// </summary>
		private int WhoJustPressed(Buttons button)
		{
			int who = -1;
			for (int i = 0; i < 4; i++)
			{
				if (current[i].IsButtonDown(button) && !previous[i].IsButtonDown(button))
					who = i;
			}
			return who;
		}
		/// <summary>
		/// The keyboard counts as player 0.
		/// </summary>
		private int WhoJustPressed(Keys key)
		{
			int who = -1;
			if (currentKeys.IsKeyDown(key) && !previousKeys.IsKeyDown(key))
				who = 0;
			return who;
		}
		private bool JustPressed(Buttons button)
		{
			return (WhoJustPressed(button) != -1);
		}
		private bool JustPressed(Keys key)
		{
			return (WhoJustPressed(key) != -1);
		}
		private bool JustPressedUp()
		{
			for (int i = 0; i < 4; i++)
			{
				if (JustPressedDirection(current[i].ThumbSticks.Left.Y, previous[i].ThumbSticks.Left.Y, 1)) return true;
				if (JustPressedDirection(current[i].ThumbSticks.Right.Y, previous[i].ThumbSticks.Right.Y, 1)) return true;
			}
			return false;
		}
		private bool JustPressedDown()
		{
			for (int i = 0; i < 4; i++)
			{
				if (JustPressedDirection(current[i].ThumbSticks.Left.Y, previous[i].ThumbSticks.Left.Y, -1)) return true;
				if (JustPressedDirection(current[i].ThumbSticks.Right.Y, previous[i].ThumbSticks.Right.Y, -1)) return true;
			}
			return false;
		}
		private bool JustPressedLeft()
		{
			for (int i = 0; i < 4; i++)
			{
				if (JustPressedDirection(current[i].ThumbSticks.Left.X, previous[i].ThumbSticks.Left.X, -1)) return true;
				if (JustPressedDirection(current[i].ThumbSticks.Right.X, previous[i].ThumbSticks.Right.X, -1)) return true;
			}
			return false;
		}
		private bool JustPressedRight()
		{
			for (int i = 0; i < 4; i++)
			{
				if (JustPressedDirection(current[i].ThumbSticks.Left.X, previous[i].ThumbSticks.Left.X, 1)) return true;
				if (JustPressedDirection(current[i].ThumbSticks.Right.X, previous[i].ThumbSticks.Right.X, 1)) return true;
			}
			return false;
		}
		/// <summary>
		/// True only on the frame the axis crosses 0.5 in direction dir. For example, with dir 1, a
		/// move from 0.2 to 0.8 fires, and holding at 0.8 next frame does not. With dir -1, -0.2 to
		/// -0.8 gives 0.2 then 0.8, so it fires.
		/// </summary>
		private bool JustPressedDirection(float newValue, float oldValue, int dir)
		{
			if (oldValue * dir < .5f && newValue * dir > .5f)
				return true;
			return false;
		}
		/// <summary>
		/// Below 6, the step is two: 1 goes to 3, 5 goes to 7, while 6 goes to 7 and 7 goes to 8.
		/// Going past the end clamps to the last item with no click.
		/// </summary>
		private void SelectionDown()
		{
			menuItems[selected].DeSelect();
			if (selected < 6) selected++;
			selected++;
			if (selected >= menuItems.Count)
				selected = menuItems.Count - 1;
			else
				click.Play();
			menuItems[selected].Select();
		}
		/// <summary>
		/// Below 7 the step back is two (3 to 1, 8 to 7, 7 to 5). Item 2 is left alone, because two
		/// steps would clamp it to 1. A result of 0 or less clamps to 1 without a click.
		/// </summary>
		private void SelectionUp()
		{
			if (selected != 2)
			{
				menuItems[selected].DeSelect();
				if (selected < 7) selected--;
				selected--;
				if (selected <= 0)
					selected = 1;
				else
					click.Play();
				menuItems[selected].Select();
			}
		}
		/// <summary>
		/// Moves one step, never onto the logo at 0 and never past the last item; a clamped move
		/// plays no click.
		/// </summary>
		private void SelectionLeft()
		{
			menuItems[selected].DeSelect();
			selected--;
			if (selected <= 0)
				selected = 1;
			else
				click.Play();
			menuItems[selected].Select();
		}
		private void SelectionRight()
		{
			menuItems[selected].DeSelect();
			selected++;
			if (selected >= menuItems.Count)
				selected = menuItems.Count - 1;
			else
				click.Play();
			menuItems[selected].Select();
		}
		private void Hit(int which, bool primary)
		{
			string name = menuItems[which].Name;
			// The switch dispatches on the name rather than the index because removing the
			// purchase item shifts later indexes. The default branch handles fish items, adding on
			// a primary press and removing otherwise.
			switch (name)
			{
				case "random":
					game.Randomize();
					PlaySplash();
					for (int i = 1; i < 7; i++)
					{
						menuItems[i].Count = game.FishCount[i - 1];
					}
					// Randomize can change every count, so the item counts and the cap flag are
					// both rebuilt from the game.
					if (game.ActiveFish.Count < game.MaxTotalFish)
						MaxFish = false;
					else
						MaxFish = true;
					break;
				case "exit":
					game.Exit();
					break;
				case "purchase":
					// A keyboard press reports no pad, so the purchase falls back to player 0.
					int player = WhoJustPressed(Buttons.A);
					if (player == -1)
						player = 0;
					PurchaseCheck(player);
					break;
				case "controls":
					game.ControlScreen = true;
					break;
				case "scene":
					// Scenes cycle with wraparound. The new scene is started and every active fish
					// is dropped in again.
					game.ActiveScene++;
					PlaySplash();
					if (game.ActiveScene >= game.Scenes.Length) 
						game.ActiveScene = 0;
					game.Scene = game.Scenes[game.ActiveScene];
					game.Scene.Start();
					for (int i = 0; i < game.ActiveFish.Count; i++)
						game.ActiveFish[i].DropIn();
					break;
				default:
					if (primary) 
					{
						AddFish(which-1);
						menuItems[which].Count = game.FishCount[which - 1];
					}
					else
					{
						RemoveFish(which-1);
						menuItems[which].Count = game.FishCount[which - 1];
					}
					break;
			}
		}
		/// <summary>
		/// The marketplace opens only for a signed-in gamer on that pad who is on Live and may
		/// purchase content; in any other case the no-account overlay appears. If the guide is
		/// already open, nothing is shown but the check still counts as passed.
		/// </summary>
		private void PurchaseCheck(int player)
		{
			PlayerIndex who = (PlayerIndex)player;
			bool failed = true;
			SignedInGamer gamer = Gamer.SignedInGamers[who];
			if (gamer != null)
			{
				if (gamer.IsSignedInToLive)
				{
					if (gamer.Privileges.AllowPurchaseContent)
					{
						if (!Guide.IsVisible)
							Guide.ShowMarketplace(gamer.PlayerIndex);
						failed = false;
					}
				}
			}
			if (failed)
			{
				noAccountVisible = true;
			}
		}
		public override void Update(GameTime gameTime)
		{
			// Outside trial mode, the purchase item is removed once; afterwards index 10 holds
			// exit, so the test fails. A selection at 10 or above moves down one to stay in range.
			if (!Guide.IsTrialMode && menuItems[10].Name == "purchase")
			{
				menuItems.RemoveAt(10);
				if (selected >= 10) selected--;
			}
			UpdateControls();

			// Only A, B, Back or Space closes this overlay.
			if (noAccountVisible)
			{
				if (JustPressed(Buttons.A) || JustPressed(Buttons.B) || JustPressed(Buttons.Back) || JustPressed(Keys.Space))
					noAccountVisible = false;
			}
			else if (timeLimitVisible)
			{
				// During the trial time limit, X offers purchase and B quits. Leaving trial mode
				// clears the overlay.
				if (Guide.IsTrialMode)
				{
					if (JustPressed(Buttons.X))
					{
						int player = WhoJustPressed(Buttons.X);
						if (player == -1)
							player = 0;
						PurchaseCheck(player);
					}
					if (JustPressed(Buttons.B))
						game.Exit();
				}
				else timeLimitVisible = false;
			}
			else
			{
				foreach (MenuItem item in menuItems)
					item.Update(gameTime);
				// Each toggle is checked separately, so two toggle inputs in one frame cancel out.
				// The branch below reads the new Visible value, which means the opening press can
				// also reach the menu actions.
				if (JustPressed(Buttons.Back))
					InvertMenu();
				if (JustPressed(Buttons.Start))
					InvertMenu();
				if (JustPressed(Buttons.B))
					InvertMenu();
				if (JustPressed(Keys.Escape))
					InvertMenu();

				if (!Visible)
				{
					// With the menu hidden, A or Enter feeds the scene, and Y or Space scares all
					// fish.
					if (JustPressed(Buttons.A) || JustPressed(Keys.Enter))
					{
						game.Scene.Feed();
						shaker.Play();
					}
					if (JustPressed(Buttons.Y))
						Tap();
					if (JustPressed(Keys.Space))
						Tap();
				}
				else
				{
					// Keyboard and stick are checked separately, so both in one frame move the
					// selection twice.
					if (JustPressed(Keys.Down))
						SelectionDown();
					if (JustPressedDown())
						SelectionDown();
					if (JustPressed(Keys.Up))
						SelectionUp();
					if (JustPressedUp())
						SelectionUp();
					if (JustPressed(Keys.Left))
						SelectionLeft();
					if (JustPressedLeft())
						SelectionLeft();
					if (JustPressed(Keys.Right))
						SelectionRight();
					if (JustPressedRight())
						SelectionRight();
					if (JustPressed(Keys.Space))
						Hit(selected, true);
					if (JustPressed(Keys.RightAlt))
						Hit(selected, false);
					if (JustPressed(Buttons.A))
						Hit(selected, true);
					if (JustPressed(Buttons.X))
						Hit(selected, false);
					if (JustPressed(Buttons.Y))
						Hit(selected, false);
					// The D-pad and page keys add or remove only while a fish item is selected.
					if (selected < 7)
					{
						if (JustPressed(Buttons.DPadUp))
							Hit(selected, true);
						if (JustPressed(Buttons.DPadDown))
							Hit(selected, false);
						if (JustPressed(Keys.PageUp))
							Hit(selected, true);
						if (JustPressed(Keys.PageDown))
							Hit(selected, false);
					}
					base.Update(gameTime);
				}
			}
		}
		private void Tap()
		{
			tap.Play();
			for (int i = 0; i < game.ActiveFish.Count; i++)
			{
				Fish fish = game.ActiveFish[i];
				fish.Scare();
			}
		}
		private void InvertMenu()
		{
			Visible = !Visible;
			if (Visible)
				Come();
			else
				Leave();
		}
		/// <summary>
		/// Items enter first, and then the current one is highlighted again, since Leave cleared
		/// it.
		/// </summary>
		private void Come()
		{
			Visible = true;
			foreach (MenuItem item in menuItems)
				item.Come();
			menuItems[selected].Select();
		}
		/// <summary>
		/// The highlight is cleared before the items leave, which Come relies on when it restores
		/// it.
		/// </summary>
		private void Leave()
		{
			Visible = false;
			menuItems[selected].DeSelect();
			foreach (MenuItem item in menuItems)
				item.Leave();
		}
		/// <summary>
		/// Turns on the time-limit overlay, which then takes all input until it is cleared in
		/// Update.
		/// </summary>
		public void ShowTimeLimit()
		{
			timeLimitVisible = true;
		}
		public void Draw()
		{
			// These render states are set on every call so that the digit models and items draw
			// with depth testing, blending and no culling.
			Game.GraphicsDevice.RenderState.DepthBufferEnable = true;
			Game.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;
			Game.GraphicsDevice.RenderState.AlphaBlendEnable = true;
			Game.GraphicsDevice.RenderState.CullMode = CullMode.None;

			if (Visible)
			{
				game.SpriteBatch.Begin();
				// When the menu is open, a black quad at alpha 100 dims the whole screen behind
				// it.
				game.SpriteBatch.Draw(dark, new Rectangle(0, 0, game.Width, game.Height), new Color((byte)0, (byte)0, (byte)0, (byte)100));
				game.SpriteBatch.End();
			}

			if (noAccountVisible)
			{
				game.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
				// Integer centring: on a 1280-wide screen, a 640-wide texture starts at x 320.
				Vector2 position = new Vector2((game.Width - noAccountTexture.Width) / 2, (game.Height - noAccountTexture.Height) / 2);
				game.SpriteBatch.Draw(noAccountTexture, position, Color.White);
				game.SpriteBatch.End();
			}
			else if (timeLimitVisible)
			{
				game.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
				Vector2 position = new Vector2((game.Width - timeLimitTexture.Width) / 2, (game.Height - timeLimitTexture.Height) / 2);
				game.SpriteBatch.Draw(timeLimitTexture, position, Color.White);
				game.SpriteBatch.End();
			}
			else foreach (MenuItem item in menuItems) item.Draw();
		}
	}
}
