/*
 * Sets up one scene module. Initialize loads its textures, runs GeneralSetup and assigns drawing
 * values. Start sets the light, ambient light and fog for this scene.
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
    class Treasure : SceneModule
    {
        public Treasure(Game game) : base(game) { }

        public override void Initialize()
        {
            // Load scenery texture
            scenery = Game.Content.Load<Texture2D>("images/12");
            screen = Game.Content.Load<Texture2D>("images/12_2_screen");

            // Do generic scene setup
            GeneralSetup();

            ShadowBottom = false;
            objectThickness = 30;
            floatyAlpha = 0.5f;
        }

        /// <summary>
        /// This override does not call base.Start, so only the assignments below run when the scene
        /// starts.
        /// </summary>
        public override void Start()
        {
            // Set up light values
            light = new Vector3(1, 0.7f, 0.5f);
            ambientLight = new Vector3(0.7f, 0.5f, 0.3f);

            // ShadowBottom is assigned false again here, the same value Initialize gives it.
            ShadowBottom = false;
            FogColor = new Vector3((float)0.6, (float)0.3, 0);
            FogAmount = (float)0.6;
        }
    }
}
