/*
 * Sets up one scene module. Initialize loads its scenery and screen textures and runs the shared
 * GeneralSetup. It then adds three plants, each placed by a coordinate pair with its own scale
 * value, and finally assigns this scene's shadow, thickness and alpha values.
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
    class Rocks : SceneModule
    {
        public Rocks(Game game) : base(game) { }

        public override void Initialize()
        {
            // Load scenery texture
            scenery = Game.Content.Load<Texture2D>("images/8_2");
            screen = Game.Content.Load<Texture2D>("images/8_2_screen");

            // Do generic scene setup
            GeneralSetup();

            // Add plants (can do before Start because coordinates are relative)
            AddPlant(new Vector2(290, 360), "8_2_plant1", 0.55f);
            AddPlant(new Vector2(950, 190), "8_2_plant2", 0.74f);
            AddPlant(new Vector2(1470, 430), "8_2_plant3", 0.67f);

            // These three values are assigned after GeneralSetup and the plant calls, so they take
            // the place of anything those steps assigned to the same fields.
            ShadowBottom = false;
            objectThickness = 40;
            floatyAlpha = 0.6f;
        }
    }
}
