/*
 * Sets up one scene module. Initialize loads its scenery and screen textures before the shared
 * GeneralSetup, then assigns this scene's shadow, thickness and alpha values. Start runs the base
 * start-up first and then turns the fog off.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Aquarium
{
    class MoreCoral : SceneModule
    {
        public MoreCoral(Game game) : base(game) { }

        public override void Initialize()
        {
            // Load scenery texture
            scenery = Game.Content.Load<Texture2D>("images/2_2");
            screen = Game.Content.Load<Texture2D>("images/2_2_screen");

            // Do generic scene setup
            GeneralSetup();

            ShadowBottom = false;
            objectThickness = 20;
            floatyAlpha = 0.5f;
        }

        public override void Start()
        {
            base.Start();
            // This is assigned after base.Start, so a fog amount of zero takes the place of any
            // value the base start-up sets.
            FogAmount = 0;
        }
    }
}
