/*
 * Builds and runs one randomised aquarium scene. Build picks a theme and a pixel scale and creates
 * the seabed before anything that is placed on it, then fills the prop, particle, school and
 * creature lists. Update advances everything, drops finished schools and creatures, and lets
 * Replenish add at most one school or creature each time its cooldown runs out. Draw uses four
 * SpriteBatch passes, and inside the scene pass the order of calls sets the layering: far
 * creatures behind the sand and near creatures in front of the front foliage. The layer number
 * does two jobs, choosing where a creature is drawn and which population target it counts toward.
 */
using System.Collections.Generic;
using ObraDex.Admin;
using ObraDex.Behaviors;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObraDex.Entities;

/// <summary>
/// The aquarium: a dark water column you look into. A backdrop with light furthest off, the
/// sandy seabed and the life on it (foliage, creatures, decor) in the middle, then plants in the front that
/// sway in the current, big silhouetted plants at the edges and the particles (bubbles and floating motes).
/// </summary>
public class Tank
{
    private const int LAYER_FAR = 0;
    private const int LAYER_MID = 1;
    private const int LAYER_NEAR = 2;
    /// <summary>
    /// Target counts used both by Build and by Replenish; creatures flagged as Schooling are left
    /// out of these counts.
    /// </summary>
    private const int FAR_POPULATION = 20;
    private const int MID_POPULATION = 24;
    private const int NEAR_POPULATION = 11;
    private const int SCHOOL_POPULATION = 2;
    private const int BACK_FOLIAGE_COUNT = 20;
    private const int FRONT_FOLIAGE_COUNT = 11;
    private const int SILHOUETTE_COUNT = 3;
    private const int DECOR_COUNT = 14;
    private const int BUBBLE_COUNT = 46;
    private const int MOTE_COUNT = 110;
    /// <summary>
    /// Pixel scale is screen height / 200, so a 1080 px screen gives 5.4, which multiplies every
    /// unit height.
    /// </summary>
    private const float PIXEL_SCALE_DIVISOR = 200f;

    private readonly List<Prop> _backFoliage = new();
    private readonly List<Prop> _decor = new();
    private readonly List<Prop> _frontFoliage = new();
    private readonly List<Prop> _silhouettes = new();
    private readonly List<Creature> _creatures = new();
    private readonly List<School> _schools = new();
    private readonly List<Particle> _particles = new();

    private OceanTheme _theme;
    private Backdrop _backdrop;
    private Seabed _seabed;
    private float _pixelScale;
    /// <summary>
    /// Starts at zero, so the first Update's Replenish runs its population checks straight away.
    /// </summary>
    private float _spawnCooldown;

    public OceanTheme Theme => _theme;

    /// <summary>
    /// The pixel scale and the seabed must exist before foliage, decor and particles, because those
    /// read _pixelScale and _seabed.
    /// </summary>
    public void Build()
    {
        _theme = Palette.NextTheme();
        _pixelScale = Graphics.Current.ScreenHeight / PIXEL_SCALE_DIVISOR;
        _seabed = new Seabed(_theme);
        _backdrop = new Backdrop(_theme);
        PlantFoliage();
        ScatterDecor();
        SeedParticles();
        for (int i = 0; i < SCHOOL_POPULATION; i++) SpawnSchool(prime: true);
        for (int i = 0; i < FAR_POPULATION; i++) SpawnCreature(LAYER_FAR, prime: true);
        for (int i = 0; i < MID_POPULATION; i++) SpawnCreature(LAYER_MID, prime: true);
        for (int i = 0; i < NEAR_POPULATION; i++) SpawnCreature(LAYER_NEAR, prime: true);
    }

    public void Update(float elapsed)
    {
        _backdrop.Update(elapsed);
        foreach (School school in _schools) school.Update(elapsed);
        // Walks backward so RemoveAt does not skip the next school; members stay in _creatures
        // until their own Finished flag is set.
        for (int i = _schools.Count - 1; i >= 0; i--)
        {
            if (!_schools[i].Finished) continue;
            _schools[i].Disband();
            _schools.RemoveAt(i);
        }
        foreach (Creature creature in _creatures) creature.Update(elapsed);
        // Removal happens after the foreach, because changing a list during foreach throws.
        _creatures.RemoveAll(creature => creature.Finished);
        UpdateProps(_backFoliage, elapsed);
        UpdateProps(_decor, elapsed);
        UpdateProps(_frontFoliage, elapsed);
        UpdateProps(_silhouettes, elapsed);
        foreach (Particle particle in _particles) particle.Update(elapsed);
        Replenish(elapsed);
    }

    public void Draw()
    {
        SpriteBatch sb = Graphics.Current.SpriteB;
        // Water and vignette use linear sampling, the additive pass brightens the light, and the
        // scene pass uses point sampling so the sprites stay sharp.
        sb.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.LinearClamp);
        _backdrop.DrawWater();
        sb.End();
        sb.Begin(SpriteSortMode.Deferred, BlendState.Additive, SamplerState.LinearClamp);
        _backdrop.DrawLight();
        sb.End();
        sb.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp);
        DrawCreatures(LAYER_FAR);
        _seabed.Draw();
        DrawProps(_backFoliage);
        DrawProps(_decor);
        DrawCreatures(LAYER_MID);
        DrawProps(_frontFoliage);
        DrawCreatures(LAYER_NEAR);
        DrawProps(_silhouettes);
        foreach (Particle particle in _particles) particle.Draw();
        sb.End();
        sb.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.LinearClamp);
        _backdrop.DrawVignette();
        sb.End();
    }

    /// <summary>
    /// Back plants are smaller, shallowly buried, pulled 30 to 58% toward deep water and partly
    /// transparent; front plants are taller; silhouettes stand near the edges, biggest of all, with
    /// their tint replaced outright by a mostly deep-water colour.
    /// </summary>
    private void PlantFoliage()
    {
        for (int i = 0; i < BACK_FOLIAGE_COUNT; i++)
        {
            Prop plant = CreatePlant(SpriteLibrary.RandomPlant(), SpreadX(i, BACK_FOLIAGE_COUNT), Ran.Current.Next(0.75f, 1.15f), Ran.Current.Next(1f, 7f));
            plant.Tint = Palette.Modulate(plant.Tint, Color.Lerp(_theme.FoliageTint, _theme.DeepWater, Ran.Current.Next(0.3f, 0.58f)));
            plant.Alpha = Ran.Current.Next(0.78f, 0.92f);
            _backFoliage.Add(plant);
        }
        for (int i = 0; i < FRONT_FOLIAGE_COUNT; i++)
        {
            Prop plant = CreatePlant(SpriteLibrary.RandomTallPlant(), SpreadX(i, FRONT_FOLIAGE_COUNT), Ran.Current.Next(1.25f, 1.85f), Ran.Current.Next(2f, 10f));
            plant.Tint = Palette.Modulate(plant.Tint, _theme.FoliageTint);
            _frontFoliage.Add(plant);
        }
        for (int i = 0; i < SILHOUETTE_COUNT; i++)
        {
            Prop plant = CreatePlant(SpriteLibrary.RandomTallPlant(), EdgeX(), Ran.Current.Next(1.9f, 2.7f), Ran.Current.Next(10f, 30f));
            plant.Tint = Color.Lerp(_theme.FoliageTint, _theme.DeepWater, Ran.Current.Next(0.62f, 0.8f));
            plant.Alpha = Ran.Current.Next(0.88f, 1f);
            _silhouettes.Add(plant);
        }
    }

    /// <summary>
    /// Height in pixels is UnitHeight × sizeFactor × pixel scale: 20 × 1.5 × 5.4 = 162 px, so a 32
    /// px first frame gets a scale of about 5.06. Adding bury to Y sinks the base below the sand
    /// line.
    /// </summary>
    private Prop CreatePlant(Plant definition, float x, float sizeFactor, float bury)
    {
        Prop plant = new(definition.Frames, definition.FramesPerSecond, definition.SwayAmount);
        float height = definition.UnitHeight * sizeFactor * _pixelScale;
        plant.Scale = height / definition.Frames[0].Height;
        plant.Flipped = Ran.Current.Chance(0.5f);
        plant.Tint = Palette.CreatureTint(0.16f, 0.86f, 1.06f);
        plant.SetAbsolutePosition(x, _seabed.SurfaceYAt(x) + bury);
        return plant;
    }

    /// <summary>
    /// Decorations get zero sway and sit 1 to 6 px below the front surface at their X.
    /// </summary>
    private void ScatterDecor()
    {
        for (int i = 0; i < DECOR_COUNT; i++)
        {
            Decoration definition = SpriteLibrary.RandomDecoration();
            Prop decoration = new(definition.Frames, definition.FramesPerSecond, 0);
            float x = SpreadX(i, DECOR_COUNT);
            float height = definition.UnitHeight * Ran.Current.Next(0.8f, 1.25f) * _pixelScale;
            decoration.Scale = height / definition.Frames[0].Height;
            decoration.Flipped = Ran.Current.Chance(0.5f);
            decoration.Tint = Palette.Modulate(Palette.CreatureTint(0.14f, 0.88f, 1.05f), Color.Lerp(Color.White, _theme.MidWater, Ran.Current.Next(0.10f, 0.32f)));
            decoration.SetAbsolutePosition(x, _seabed.SurfaceYAt(x) + Ran.Current.Next(1f, 6f));
            _decor.Add(decoration);
        }
    }

    private void SeedParticles()
    {
        Texture2D ring = Graphics.Current.SpritesByName[SpriteLibrary.BubbleHollow];
        Texture2D filled = Graphics.Current.SpritesByName[SpriteLibrary.BubbleFilled];
        Color bubbleTint = Color.Lerp(Color.White, _theme.SurfaceWater, 0.25f);
        Color moteTint = Color.Lerp(Color.White, _theme.LightRay, 0.40f);
        for (int i = 0; i < BUBBLE_COUNT; i++)
        {
            // About 65% of bubbles use the hollow ring sprite; every particle is handed the
            // seabed.
            Particle bubble = new(Particle.ParticleKind.Bubble, Ran.Current.Chance(0.65f) ? ring : filled, _seabed);
            bubble.Tint = bubbleTint;
            _particles.Add(bubble);
        }
        for (int i = 0; i < MOTE_COUNT; i++)
        {
            Particle mote = new(Particle.ParticleKind.Mote, ProcTexture.Pixel, _seabed);
            mote.Tint = moteTint;
            _particles.Add(mote);
        }
    }

    /// <summary>
    /// Splits the width into count equal slots and places item index at 5 to 95% of its slot: width
    /// 1920 with count 20 gives 96 px slots, so item 3 lands between 292.8 and 379.2.
    /// </summary>
    private static float SpreadX(int index, int count)
    {
        float segment = (float)Graphics.Current.ScreenWidth / count;
        return index * segment + segment * Ran.Current.Next(0.05f, 0.95f);
    }

    /// <summary>
    /// Picks the left band (-2% to 19% of width) or the right band (81% to 102%) with equal chance;
    /// off-screen X values take the edge column's sand height through SurfaceYAt's clamp.
    /// </summary>
    private static float EdgeX()
    {
        float width = Graphics.Current.ScreenWidth;
        return Ran.Current.Chance(0.5f) ? Ran.Current.Next(-width * 0.02f, width * 0.19f) : Ran.Current.Next(width * 0.81f, width * 1.02f);
    }

    /// <summary>
    /// The depth drawn for the layer sets the creature's look; the band comes after ApplyLook,
    /// which has already set Scale, and the behaviour is chosen from the species' locomotion. Only
    /// creatures spawned during Build get a Prime value (2 to 26).
    /// </summary>
    private void SpawnCreature(int layer, bool prime)
    {
        float depth = DepthForLayer(layer);
        Species species = SpriteLibrary.RandomSpecies(PickLocomotion(layer));
        Creature creature = new(species) { Depth = depth, Layer = layer };
        ApplyLook(creature, depth);
        ApplyBand(creature, 0f);
        Behavior behavior = PickBehavior(species.Locomotion);
        creature.Behavior = behavior;
        behavior.Attach(creature);
        if (prime) behavior.Prime(creature, Ran.Current.Next(2f, 26f));
        _creatures.Add(creature);
    }

    /// <summary>
    /// The lead is never added to _creatures, so it is not drawn or counted; only the members are.
    /// The lead's band is narrowed by formationHeight on both sides so that members offset by up to
    /// that much stay inside the lead's band.
    /// </summary>
    private void SpawnSchool(bool prime)
    {
        Species species = SpriteLibrary.RandomSchoolingSpecies();
        int layer = Ran.Current.Chance(0.45f) ? LAYER_FAR : LAYER_MID;
        float baseDepth = DepthForLayer(layer);
        int count = Ran.Current.Next(6, 16);
        Creature lead = new(species) { Depth = baseDepth, Layer = layer };
        ApplyLook(lead, baseDepth);
        // Replaces the 75 to 240 lifespan that ApplyLook just gave the lead.
        lead.LifeSpan = Ran.Current.Next(50f, 150f);
        // Formation size grows with the sprite size and the member count: each member adds 14 px
        // of width and 5 px of height.
        float formationWidth = lead.SpriteWidth * Ran.Current.Next(3f, 6f) + count * 14f;
        float formationHeight = lead.SpriteHeight * Ran.Current.Next(1.2f, 2.4f) + count * 5f;
        ApplyBand(lead, formationHeight);
        Behavior leadBehavior = Ran.Current.Chance(0.6f) ? new CrossScreenBehavior() : new WanderBehavior();
        School school = new(lead, leadBehavior);
        leadBehavior.Attach(lead);
        if (prime) leadBehavior.Prime(lead, Ran.Current.Next(2f, 20f));
        for (int i = 0; i < count; i++)
        {
            // Schooling keeps members out of Replenish's layer counts, so schools never block
            // single-creature spawns.
            Creature member = new(species) { Depth = baseDepth, Layer = layer, Schooling = true };
            ApplyLook(member, baseDepth);
            ApplyBand(member, 0f);
            // The horizontal offset runs from half a formation width on one side to a full width
            // on the other, and the vertical offset spans ± formationHeight.
            Vector2 offset = new(Ran.Current.Next(-formationWidth * 0.5f, formationWidth), Ran.Current.Next(-formationHeight, formationHeight));
            SchoolBehavior memberBehavior = new(school, offset);
            member.Behavior = memberBehavior;
            memberBehavior.Attach(member);
            school.Members.Add(member);
            _creatures.Add(member);
        }
        _schools.Add(school);
    }

    /// <summary>
    /// Spawns at most one thing per expiry: a missing school first (next check in 2 to 7 s), then
    /// the first layer below target in far, mid, near order (0.4 to 2.6 s). When everything is full
    /// it checks again after 1.5 s.
    /// </summary>
    private void Replenish(float elapsed)
    {
        _spawnCooldown -= elapsed;
        if (_spawnCooldown > 0f) return;
        if (_schools.Count < SCHOOL_POPULATION)
        {
            SpawnSchool(prime: false);
            _spawnCooldown = Ran.Current.Next(2f, 7f);
            return;
        }
        int far = 0;
        int mid = 0;
        int near = 0;
        foreach (Creature creature in _creatures)
        {
            if (creature.Schooling) continue;
            if (creature.Layer == LAYER_FAR) far++;
            else if (creature.Layer == LAYER_MID) mid++;
            else near++;
        }
        if (far < FAR_POPULATION) SpawnCreature(LAYER_FAR, prime: false);
        else if (mid < MID_POPULATION) SpawnCreature(LAYER_MID, prime: false);
        else if (near < NEAR_POPULATION) SpawnCreature(LAYER_NEAR, prime: false);
        else { _spawnCooldown = 1.5f; return; }
        _spawnCooldown = Ran.Current.Next(0.4f, 2.6f);
    }

    private void ApplyLook(Creature creature, float depth)
    {
        // Depth 0 to 1 sets size, speed, tint and opacity: depth 0.2 gives a size factor of 0.55 +
        // 0.6 × 0.2 = 0.67, a speed factor of 0.72, a 32% water-tint blend and an alpha of 0.824,
        // so far creatures look smaller, slower and fainter.
        creature.Scale = _pixelScale * creature.Species.BaseScale * MathHelper.Lerp(0.55f, 1.15f, depth) * Ran.Current.Next(0.82f, 1.22f);
        creature.SpeedScale = creature.Species.SpeedFactor * MathHelper.Lerp(0.62f, 1.12f, depth) * Ran.Current.Next(0.85f, 1.18f);
        Color waterTint = Color.Lerp(_theme.MidWater, _theme.SurfaceWater, 0.35f);
        Color ownTint = Palette.CreatureTint(0.22f, 0.86f, 1.06f);
        creature.Tint = Color.Lerp(ownTint, waterTint, (1f - depth) * 0.40f);
        creature.Alpha = MathHelper.Lerp(0.78f, 1.0f, depth);
        creature.LifeSpan = Ran.Current.Next(75f, 240f);
    }

    /// <summary>
    /// Sets the vertical range a creature keeps to, chosen by locomotion. On a 1000 px screen with
    /// an average surface of 850, the default band is 80 to 826; a HalfHeight of 20 narrows it to
    /// 92 to 808.
    /// </summary>
    private void ApplyBand(Creature creature, float extraMargin)
    {
        float screenHeight = Graphics.Current.ScreenHeight;
        float average = _seabed.AverageSurfaceY;
        float minY;
        float maxY;
        switch (creature.Species.Locomotion)
        {
            case Locomotion.Drifter:
                minY = screenHeight * 0.05f;
                maxY = average - 30f;
                break;
            case Locomotion.Vertical:
                minY = screenHeight * 0.58f;
                maxY = average - 12f;
                break;
            case Locomotion.Mammal:
                minY = screenHeight * 0.05f;
                maxY = screenHeight * 0.55f;
                break;
            case Locomotion.Leviathan:
                minY = screenHeight * 0.1f;
                maxY = MathHelper.Min(screenHeight * 0.72f, average - 40f);
                break;
            case Locomotion.Crawler:
                minY = average - 60f;
                maxY = screenHeight;
                break;
            default:
                minY = screenHeight * 0.08f;
                maxY = average - 24f;
                break;
        }
        // Crawlers keep their raw band from 60 px above the average sand line down to the screen
        // bottom; the other kinds lose margins for half their height plus extraMargin.
        if (creature.Species.Locomotion != Locomotion.Crawler)
        {
            minY += creature.HalfHeight * 0.6f + extraMargin;
            maxY -= creature.HalfHeight * 0.9f + extraMargin;
            // A band squeezed past empty collapses to its midpoint, so MinY never exceeds MaxY.
            if (maxY < minY) maxY = minY = (minY + maxY) * 0.5f;
        }
        creature.MinY = minY;
        creature.MaxY = maxY;
    }

    /// <summary>
    /// The three depth ranges do not overlap, so depth order matches layer order.
    /// </summary>
    private static float DepthForLayer(int layer)
    {
        if (layer == LAYER_FAR) return Ran.Current.Next(0.02f, 0.33f);
        if (layer == LAYER_MID) return Ran.Current.Next(0.34f, 0.72f);
        return Ran.Current.Next(0.73f, 1.0f);
    }

    private static Locomotion PickLocomotion(int layer)
    {
        // Threshold ladder on the roll: the far layer can only yield Fish, Drifter, Leviathan or
        // Mammal, while mid and near can also yield Crawler and Vertical.
        int roll = Ran.Current.Next(1, 100);
        if (layer == LAYER_FAR)
        {
            if (roll <= 55) return Locomotion.Fish;
            if (roll <= 80) return Locomotion.Drifter;
            if (roll <= 94) return Locomotion.Leviathan;
            return Locomotion.Mammal;
        }
        if (roll <= 42) return Locomotion.Fish;
        if (roll <= 58) return Locomotion.Drifter;
        if (roll <= 76) return Locomotion.Crawler;
        if (roll <= 82) return Locomotion.Vertical;
        if (roll <= 92) return Locomotion.Mammal;
        return Locomotion.Leviathan;
    }

    /// <summary>
    /// Crawlers always crawl on the seabed; a locomotion with no case here (Fish, for one) falls
    /// through to the general ladder below. The roll is drawn even when the chosen case does not
    /// use it.
    /// </summary>
    private Behavior PickBehavior(Locomotion locomotion)
    {
        int roll = Ran.Current.Next(1, 100);
        switch (locomotion)
        {
            case Locomotion.Crawler:
                return new BottomCrawlBehavior(_seabed);
            case Locomotion.Vertical:
                return roll <= 75 ? new HoverBehavior() : new DriftBehavior();
            case Locomotion.Drifter:
                if (roll <= 45) return new DriftBehavior();
                if (roll <= 80) return new RiseSinkBehavior();
                return new WanderBehavior();
            case Locomotion.Mammal:
                if (roll <= 45) return new SurfaceDiveBehavior();
                if (roll <= 72) return new CrossScreenBehavior();
                return new CircleBehavior();
            case Locomotion.Leviathan:
                if (roll <= 58) return new CrossScreenBehavior();
                if (roll <= 78) return new CircleBehavior();
                return new WanderBehavior();
        }
        if (roll <= 24) return new CrossScreenBehavior();
        if (roll <= 48) return new WanderBehavior();
        if (roll <= 68) return new DartBehavior();
        if (roll <= 80) return new CircleBehavior();
        if (roll <= 91) return new CorkscrewBehavior();
        return new RiseSinkBehavior();
    }

    private static void UpdateProps(List<Prop> props, float elapsed)
    {
        foreach (Prop prop in props) prop.Update(elapsed);
    }

    private static void DrawProps(List<Prop> props)
    {
        foreach (Prop prop in props) prop.Draw();
    }

    /// <summary>
    /// Scans the whole list once per layer, so a school's members are drawn with the layer their
    /// school was given.
    /// </summary>
    private void DrawCreatures(int layer)
    {
        foreach (Creature creature in _creatures)
            if (creature.Layer == layer) creature.Draw();
    }
}
