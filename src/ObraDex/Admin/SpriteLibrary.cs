/*
 * Builds and loads a fixed catalog of tank sprites: moving species, anchored plants and still
 * decorations. Each entry has a name, tuning numbers and the texture file names of its animation
 * frames. Load must run first. It fills the three catalog lists through BuildCatalog and sets
 * facing from two name lists. It then loads every distinct texture through the ContentManager into
 * Graphics.Current.SpritesByName and swaps each entry's frame names for those textures. Last it
 * builds the schooling, tall-plant and by-locomotion indexes, which the Random methods draw from
 * with Ran.Current.Pick, falling back to the full lists when an index is null or has no match.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ObraDex.Admin
{
    // The locomotion a species has when added to the tank.
    public enum Locomotion
    {
        /// <summary>
        /// Each catalog species takes exactly one of these. Load groups species by this value so
        /// RandomSpecies(Locomotion) can pick within a group.
        /// </summary>
        Fish,
        Drifter,
        Crawler,
        Vertical,
        Mammal,
        Leviathan
    }

    // Which way a sprite's artwork points before any mirroring.
    public enum Facing
    {
        /// <summary>
        /// ApplyFacing assigns only Right and Symmetric. Left is the enum's zero value, so a Facing
        /// field holds it unless something assigns another value.
        /// </summary>
        Left,
        Right,
        Symmetric
    }

    // Everything the tank can show, catalogued once. A Species is anything that moves: it swims, drifts, crawls,
    // bobs, or rides the tides. A Plant is anchored to the floor and sways. A Decoration is anchored but still.
    public static class SpriteLibrary
    {
        /// <summary>
        /// No catalog entry uses the bubble sprites. CollectSpriteNames adds both names so Load
        /// loads their textures along with the rest.
        /// </summary>
        public const string BubbleHollow = "bubble-tiny";
        public const string BubbleFilled = "bubble-tiny-fill";

        // World units the tank spans across its longest side.
        public const float TANK_UNITS = 200;

        // Minimum height in pixels of a plant's first frame for it to count as a tall plant.
        private const int TALL_PLANT_MIN_PIXELS = 16;

        /// <summary>
        /// Catalog lists, filled once by BuildCatalog through the Creature, Foliage and Decor
        /// helpers and never cleared. The public All properties expose these same lists, not
        /// copies.
        /// </summary>
        private static readonly List<Species> _species = new List<Species>();
        private static readonly List<Plant> _plants = new List<Plant>();
        private static readonly List<Decoration> _decorations = new List<Decoration>();

        /// <summary>
        /// Derived indexes built at the end of Load. They stay null until then, which is why the
        /// pickers that use them check for null before reading.
        /// </summary>
        private static List<Species> _schoolers;
        private static List<Plant> _tallPlants;
        private static Dictionary<Locomotion, List<Species>> _byLocomotion;

        // Every species available as an actor. Read-only view of the catalog.
        public static IReadOnlyList<Species> AllSpecies => _species;

        // Every foliage entry available as an actor. Read-only view of the catalog.
        public static IReadOnlyList<Plant> AllPlants => _plants;

        // Every decoration available as an actor. Read-only view of the catalog.
        public static IReadOnlyList<Decoration> AllDecorations => _decorations;

        // Species whose artwork faces right.
        private static readonly string[] FacesRight =
        {
            "halfbeak",
            "tuna",
            "wolffish",
            "pufferfish",
            "axolotl",
            "sunfish",
            "sunfish-fat",
            "sunfish-hero",
            "swordfish-green",
            "swordfish-grey",
            "thresher-fry",
            "blue-shark",
            "hammerhead",
            "thresher-shark",
            "goblin-shark",
            "thresher-16",
            "thresher-24",
            "humpback-whale",
            "great-whale",
            "grey-whale",
            "minke-whale",
            "whale-calf",
            "dolphin",
            "vaquita",
            "vaquita-sprint",
            "monk-seal",
            "elephant-seal",
            "seahorse-spotted",
            "seahorse-kuda",
            "seahorse-pixel",
            "sea-snail",
            "scaly-foot-snail",
            "nudibranch",
            "nudibranch-small"
        };

        // Species whose artwork has no left or right.
        private static readonly string[] FacesNowhere =
        {
            "cuttlefish",
            "seaturtle-fry",
            "zooplankton-fry",
            "moon-jelly",               // all jellies
            "jelly-medium",
            "jelly-tiny",
            "jelly-pixel",
            "spotted-jelly",
            "lions-mane-jelly",
            "nomura-jelly",
            "dumbo-octopus",            // octopus & squids
            "octopus-pixel",
            "octopus",
            "reef-octopus",
            "squid-pixel",
            "squid-violet",
            "squid-rose",
            "squid-reef",
            "vampire-squid",
            "reef-crab",                // all crabs
            "rock-crab",
            "yeti-crab",
            "tidepool-crab",
            "brown-crab",
            "pebble-crab",
            "sand-crab",
            "spider-crab",
            "reef-lobster",
            "anemone-shrimp",
            "sea-slug"
        };

        /// <summary>
        /// Graphics.Current must exist, since textures are stored in and read back from its
        /// SpritesByName. The steps run in a fixed order. Entries must exist before facing is set
        /// and names are collected, textures before Resolve, and frames before the tall-plant
        /// index, which reads frame heights.
        /// </summary>
        public static void Load(ContentManager content)
        {
            // On a second call this returns at once because species are already listed, so calling
            // Load again adds no duplicate entries.
            BuildCatalog();
            // Throws if either facing list names a species that BuildCatalog did not add, so a
            // misspelled name there stops loading.
            ApplyFacing();

            // Load each distinct file once; the library indexes share the same textures.
            foreach (string name in CollectSpriteNames())
            {
                // A name already present is neither loaded again nor added a second time, so a
                // repeated Load only re-resolves frames.
                if (!Graphics.Current.SpritesByName.ContainsKey(name))
                {
                    // The asset path is the sprite name under the Sprites folder;
                    // "32bit-fish-tuna-0" loads "Sprites/32bit-fish-tuna-0".
                    Graphics.Current.SpritesByName.Add(name, content.Load<Texture2D>("Sprites/" + name));
                }
            }

            foreach (Species species in _species)
            {
                // Resolve keeps name order, so frame i of an entry is always the texture named by
                // FrameNames[i].
                species.Frames = Resolve(species.FrameNames);
            }

            foreach (Plant plant in _plants)
            {
                plant.Frames = Resolve(plant.FrameNames);
            }

            foreach (Decoration decoration in _decorations)
            {
                decoration.Frames = Resolve(decoration.FrameNames);
            }

            // With the catalog as built, this holds 27 species, all of them Fish: the 16 minnow
            // grades, anchovy, pilot-fish, the three parrot fry, herring, pollock, sandlance,
            // sardine, halfbeak and tuna.
            _schoolers = _species.Where(s => s.Schools).ToList();
            // Every plant needs a first frame here, and each Foliage call passes at least one. A
            // first frame 16 pixels tall qualifies; one 15 pixels tall does not.
            _tallPlants = _plants.Where(p => p.Frames[0].Height >= TALL_PLANT_MIN_PIXELS).ToList();
            // GroupBy makes a key only for a locomotion that has at least one species, so a lookup
            // can miss and callers must handle that.
            _byLocomotion = _species.GroupBy(s => s.Locomotion).ToDictionary(g => g.Key, g => g.ToList());
        }

        // A random species of any kind.
        public static Species RandomSpecies()
        {
            // Reads the catalog list itself rather than an index, so it works as soon as
            // BuildCatalog has run.
            return Ran.Current.Pick(_species);
        }

        // A random species with a given locomotion.
        public static Species RandomSpecies(Locomotion locomotion)
        {
            // The null check covers calls made before Load, and TryGetValue covers a locomotion
            // with no species. Both fall back to any species, so asking for Vertical before Load
            // can return a tuna.
            if (_byLocomotion == null || !_byLocomotion.TryGetValue(locomotion, out var withLocomotion))
            {
                return RandomSpecies();
            }

            return Ran.Current.Pick(withLocomotion);
        }

        // A random species that moves in tight packed schools.
        public static Species RandomSchoolingSpecies()
        {
            // Falls back to any species, schooling or not, when the index is not built or is
            // empty.
            return _schoolers != null && _schoolers.Count > 0 ? Ran.Current.Pick(_schoolers) : RandomSpecies();
        }

        // A random floor plant.
        public static Plant RandomPlant()
        {
            return Ran.Current.Pick(_plants);
        }

        // A random floor plant tall enough to read as a stem rather than a tuft.
        public static Plant RandomTallPlant()
        {
            // Falls back to the whole plant list, so the result can be a short plant when Load has
            // not run or no plant reaches TALL_PLANT_MIN_PIXELS.
            return _tallPlants != null && _tallPlants.Count > 0 ? Ran.Current.Pick(_tallPlants) : RandomPlant();
        }

        // A random decoration.
        public static Decoration RandomDecoration()
        {
            return Ran.Current.Pick(_decorations);
        }

        /// <summary>
        /// Maps names to textures through SpritesByName, which Load has filled for every name
        /// CollectSpriteNames returned. An empty name array yields an empty frame array.
        /// </summary>
        private static Texture2D[] Resolve(string[] names)
        {
            var frames = new Texture2D[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                frames[i] = Graphics.Current.SpritesByName[names[i]];
            }

            return frames;
        }

        /// <summary>
        /// Gathers the frame names of all three catalog lists, plus both bubble names, into one set
        /// so a file used by several entries is loaded once.
        /// </summary>
        private static IEnumerable<string> CollectSpriteNames()
        {
            // With ordinal comparison, names that differ only in letter case count as different
            // files.
            var names = new HashSet<string>(StringComparer.Ordinal);
            foreach (Species species in _species)
            {
                foreach (string name in species.FrameNames)
                {
                    names.Add(name);
                }
            }

            foreach (Plant plant in _plants)
            {
                foreach (string name in plant.FrameNames)
                {
                    names.Add(name);
                }
            }

            foreach (Decoration decoration in _decorations)
            {
                foreach (string name in decoration.FrameNames)
                {
                    names.Add(name);
                }
            }

            names.Add(BubbleHollow);
            names.Add(BubbleFilled);
            return names;
        }

        /// <summary>
        /// Indexes species by name and then sets Facing from the two lists. Species named in
        /// neither list are left untouched: anglerfish keeps its facing, sunfish becomes Right and
        /// cuttlefish becomes Symmetric.
        /// </summary>
        private static void ApplyFacing()
        {
            var byName = new Dictionary<string, Species>(StringComparer.Ordinal);
            foreach (Species species in _species)
            {
                // Indexer assignment keeps only the last species of a repeated name, so only that
                // one would receive a facing.
                byName[species.Name] = species;
            }

            foreach (string name in FacesRight)
            {
                if (!byName.ContainsKey(name))
                {
                    throw new Exception($"Facing list names unknown species '{name}'");
                }

                byName[name].Facing = Facing.Right;
            }

            // Runs after the FacesRight loop, so a name placed in both lists would end up
            // Symmetric.
            foreach (string name in FacesNowhere)
            {
                if (!byName.ContainsKey(name))
                {
                    throw new Exception($"Facing list names unknown species '{name}'");
                }

                byName[name].Facing = Facing.Symmetric;
            }
        }

        /// <summary>
        /// Appends one species; frames is the ordered list of texture names that Load later
        /// resolves into Frames. Values are stored as given, with no checks.
        /// </summary>
        private static void Creature(string name, Locomotion locomotion, float baseScale, float speedFactor, float fps, bool schools, params string[] frames)
        {
            _species.Add(new Species
            {
                Name = name,
                Locomotion = locomotion,
                BaseScale = baseScale,
                SpeedFactor = speedFactor,
                FramesPerSecond = fps,
                Schools = schools,
                FrameNames = frames
            });
        }

        /// <summary>
        /// Works like Creature but for floor plants: unit height and sway amount take the place of
        /// scale, speed and schooling.
        /// </summary>
        private static void Foliage(string name, float unitHeight, float fps, float swayAmount, params string[] frames)
        {
            _plants.Add(new Plant
            {
                Name = name,
                UnitHeight = unitHeight,
                FramesPerSecond = fps,
                SwayAmount = swayAmount,
                FrameNames = frames
            });
        }

        /// <summary>
        /// Decorations store only a name, unit height, frame rate and frame names.
        /// </summary>
        private static void Decor(string name, float unitHeight, float fps, params string[] frames)
        {
            _decorations.Add(new Decoration
            {
                Name = name,
                UnitHeight = unitHeight,
                FramesPerSecond = fps,
                FrameNames = frames
            });
        }

        /// <summary>
        /// Declares the whole catalog as data, and call order sets list order. A species name must
        /// match its spelling in FacesRight or FacesNowhere exactly, or ApplyFacing throws.
        /// </summary>
        private static void BuildCatalog()
        {
            // Species are added first, so a non-empty species list means plants and decorations
            // are already in as well.
            if (_species.Count > 0)
            {
                return;
            }

            // --- Fish ---
            for (int grade = 0; grade < 16; grade++)
            {
                // Every minnow grade shares one size and speed; only the artwork differs, one file
                // per grade from 0 to 15.
                // Each grade needs its own name so that names stay unique for the facing lookup.
                Creature($"minnow-{grade}", Locomotion.Fish, 0.7f, 1.15f, 0, true, $"8bit-fish-basic-{grade}");
            }

            
            // Arguments are name, locomotion, base scale, speed factor, frames per second,
            // schools, then frame files. Single-frame entries such as this one pass 0 frames per
            // second.
            Creature("anchovy", Locomotion.Fish, 0.66f, 1.25f, 0, true, "8bit-fish-anchovy");
            Creature("pilot-fish", Locomotion.Fish, 0.66f, 1.15f, 0, true, "8bit-fish-pilot");
            Creature("parrot-fry-a", Locomotion.Fish, 0.72f, 1.00f, 0, true, "8bit-fish-parrot1");
            Creature("parrot-fry-b", Locomotion.Fish, 0.72f, 1.00f, 0, true, "8bit-fish-parrot2");
            Creature("parrot-fry-c", Locomotion.Fish, 0.72f, 1.00f, 0, true, "8bit-fish-parrot2a");
            Creature("striped-grunt", Locomotion.Fish, 0.75f, 1.00f, 0, false, "16bit-fish-bronze-striped-grunt");
            Creature("butterfish", Locomotion.Fish, 0.75f, 0.90f, 0, false, "16bit-fish-butter");
            Creature("gulf-croaker", Locomotion.Fish, 0.75f, 1.00f, 0, false, "16bit-fish-gulf-croaker");
            Creature("herring", Locomotion.Fish, 0.7f, 1.20f, 0, true, "16bit-fish-herring");
            Creature("pollock", Locomotion.Fish, 0.75f, 1.10f, 0, true, "16bit-fish-pollock");
            Creature("sandlance", Locomotion.Fish, 0.7f, 1.25f, 0, true, "16bit-fish-sandlance");
            Creature("sardine", Locomotion.Fish, 0.7f, 1.20f, 0, true, "16bit-fish-sardine");
            Creature("parrotfish-blue", Locomotion.Fish, 0.8f, 0.90f, 0, false, "16bit-fish-parrot1");
            Creature("parrotfish-green", Locomotion.Fish, 0.8f, 0.90f, 0, false, "16bit-fish-parrot2");
            Creature("parrotfish-teal", Locomotion.Fish, 0.8f, 0.90f, 0, false, "16bit-fish-parrotb");
            Creature("parrotfish-rose", Locomotion.Fish, 0.8f, 0.90f, 0, false, "16bit-fish-parrot2b");
            Creature("halfbeak", Locomotion.Fish, 0.85f, 1.15f, 0, true, "24bit-fish-halfbeak");
            // Multi-frame entries pass a nonzero rate; parrotfish cycles three files at 5.
            Creature("parrotfish", Locomotion.Fish, 0.95f, 0.90f, 5, false, "32bit-fish-parrot1", "32bit-fish-parrot2", "32bit-fish-parrot3");
            Creature("tuna", Locomotion.Fish, 1.00f, 1.40f, 6, true, "32bit-fish-tuna-0", "32bit-fish-tuna-1");
            Creature("wolffish", Locomotion.Fish, 1.00f, 0.80f, 5, false, "32bit-fish-atlanticWolf1", "32bit-fish-atlanticWolf2", "32bit-fish-atlanticWolf3");
            Creature("anglerfish", Locomotion.Fish, 0.95f, 0.55f, 4, false, "32bit-fish-angler-0", "32bit-fish-angler-1", "32bit-fish-angler-2", "32bit-fish-angler-3");
            Creature("pufferfish", Locomotion.Fish, 0.7f, 0.50f, 3, false, "8bit-pufferfish-0", "8bit-pufferfish-1");
            Creature("frogfish", Locomotion.Fish, 0.65f, 0.40f, 2, false, "8bit-frogfish-0", "8bit-frogfish-1");
            Creature("axolotl", Locomotion.Fish, 0.9f, 0.60f, 4f, false, "axolotl1", "axolotl2");
            Creature("sunfish", Locomotion.Fish, 0.9f, 0.45f, 2, false, "sunfish", "sunfish-ah");
            Creature("sunfish-fat", Locomotion.Fish, 1.02f, 0.40f, 2, false, "sunfish-fat", "sunfish-fat-ah");
            Creature("sunfish-hero", Locomotion.Fish, 1.12f, 0.40f, 0, false, "sunfish-hero");
            Creature("swordfish", Locomotion.Fish, 0.9f, 1.55f, 0, false, "16bit-swordfish");
            Creature("swordfish-long", Locomotion.Fish, 0.95f, 1.65f, 0, false, "16bit-swordfish-long");
            Creature("swordfish-green", Locomotion.Fish, 0.85f, 1.45f, 0, false, "16bit-swordfish-green");
            Creature("swordfish-grey", Locomotion.Fish, 1.00f, 1.45f, 0, false, "32bit-swordfish");
            Creature("thresher-fry", Locomotion.Fish, 0.80f, 1.05f, 0, false, "8bit-shark-thresher");
            // Cuttlefish moves as a Fish but is listed in FacesNowhere, so it ends up Symmetric.
            Creature("cuttlefish", Locomotion.Fish, 1.00f, 0.60f, 5, false, "32bit-cuttlefish1", "32bit-cuttlefish2", "32bit-cuttlefish3", "32bit-cuttlefish4", "32bit-cuttlefish5");
            // Locomotion comes from the argument, not the section header. Both small sea turtles
            // are Fish, while seaturtle and green-turtle below are Mammal and can come from
            // RandomSpecies(Locomotion.Mammal).
            Creature("seaturtle-small", Locomotion.Fish, 0.9f, 0.55f, 3, false, "16bit-seaturtle1", "16bit-seaturtle2");
            Creature("seaturtle-fry", Locomotion.Fish, 0.7f, 0.60f, 3, false, "8bit-seaturtle1", "8bit-seaturtle2");

            // --- Leviathans ---
            Creature("blue-shark", Locomotion.Leviathan, 1.26f, 0.85f, 7, false, "shark-blue-swimming-0", "shark-blue-swimming-1", "shark-blue-swimming-2", "shark-blue-swimming-3");
            // Hammerhead has the most frames of any catalog entry, eight at 10 per second.
            Creature("hammerhead", Locomotion.Leviathan, 1.32f, 0.80f, 10, false, "shark-hammerhead-swimming-0", "shark-hammerhead-swimming-1", "shark-hammerhead-swimming-2", "shark-hammerhead-swimming-3", "shark-hammerhead-swimming-4", "shark-hammerhead-swimming-5", "shark-hammerhead-swimming-6", "shark-hammerhead-swimming-7");
            Creature("thresher-shark", Locomotion.Leviathan, 1.24f, 0.90f, 6, false, "32bit-shark-thresher1", "32bit-shark-thresher2", "32bit-shark-thresher3", "32bit-shark-thresher4");
            Creature("goblin-shark", Locomotion.Leviathan, 1.20f, 0.75f, 6, false, "32bit-shark-goblin1", "32bit-shark-goblin2", "32bit-shark-goblin3", "32bit-shark-goblin4");
            Creature("thresher-16", Locomotion.Leviathan, 1.00f, 0.95f, 4, false, "16bit-shark-thresher1", "16bit-shark-thresher2");
            Creature("thresher-24", Locomotion.Leviathan, 1.10f, 0.95f, 4, false, "24bit-shark-thresher1", "24bit-shark-thresher2");
            // manta-ray and baiji are the only Leviathans in neither facing list.
            Creature("manta-ray", Locomotion.Leviathan, 1.24f, 0.50f, 0, false, "16bit-manta-ray");
            // humpback-whale has the largest base scale in the catalog, 1.55.
            Creature("humpback-whale", Locomotion.Leviathan, 1.55f, 0.35f, 0, false, "32bit-whale-humpback");
            Creature("baiji", Locomotion.Leviathan, 1.24f, 0.60f, 0, false, "32bit-baiji");
            Creature("great-whale", Locomotion.Leviathan, 1.50f, 0.40f, 4, false, "32bit-basic-whale1", "32bit-basic-whale2", "32bit-basic-whale3", "32bit-basic-whale4");
            Creature("grey-whale", Locomotion.Leviathan, 1.38f, 0.45f, 5, false, "24bit-basic-whale1", "24bit-basic-whale2", "24bit-basic-whale3", "24bit-basic-whale4", "24bit-basic-whale5");
            Creature("minke-whale", Locomotion.Leviathan, 1.24f, 0.50f, 4, false, "16bit-basic-whale1", "16bit-basic-whale2", "16bit-basic-whale3");
            Creature("whale-calf", Locomotion.Leviathan, 1.10f, 0.55f, 3, false, "8bit-basic-whale1", "8bit-basic-whale2");

            // --- Mammals ---
            Creature("dolphin", Locomotion.Mammal, 1.00f, 1.40f, 8, false, "16bit-dolphin-baby1", "16bit-dolphin-baby2", "16bit-dolphin-baby3", "16bit-dolphin-baby4");
            Creature("vaquita", Locomotion.Mammal, 1.10f, 1.20f, 7, false, "16bit-porpoise-vaquita-0", "16bit-porpoise-vaquita-1", "16bit-porpoise-vaquita-2");
            // vaquita-sprint shares vaquita's scale but has its own fast frames and a higher rate.
            // Its 1.70 speed factor is the highest in the catalog.
            Creature("vaquita-sprint", Locomotion.Mammal, 1.10f, 1.70f, 10, false, "16bit-porpoise-vaquita-fast-0", "16bit-porpoise-vaquita-fast-1", "16bit-porpoise-vaquita-fast-2");
            Creature("monk-seal", Locomotion.Mammal, 1.20f, 1.00f, 8, false, "32bit-seal-monk-0", "32bit-seal-monk-1", "32bit-seal-monk-2", "32bit-seal-monk-3", "32bit-seal-monk-4");
            Creature("elephant-seal", Locomotion.Mammal, 1.15f, 0.80f, 4, false, "16bit-seal-elephant-swim1", "16bit-seal-elephant-swim2");
            Creature("seaturtle", Locomotion.Mammal, 1.20f, 0.60f, 4, false, "32bit-seaturtle1", "32bit-seaturtle2", "32bit-seaturtle3", "32bit-seaturtle4");
            Creature("green-turtle", Locomotion.Mammal, 1.10f, 0.60f, 5, false, "24bit-seaturtle1", "24bit-seaturtle2", "24bit-seaturtle3", "24bit-seaturtle4", "24bit-seaturtle5", "24bit-seaturtle6");

            // --- Drifters ---
            Creature("moon-jelly", Locomotion.Drifter, 1.10f, 0.35f, 5, false, "jellyfish-large1", "jellyfish-large2", "jellyfish-large3", "jellyfish-large4");
            // Every Drifter from moon-jelly through vampire-squid, plus octopus and
            // zooplankton-fry, is in FacesNowhere. Tomopteris-worm, the krill, zooplankton and
            // copepod are not.
            Creature("jelly-medium", Locomotion.Drifter, 0.90f, 0.40f, 3, false, "jellyfish-medium1", "jellyfish-medium2");
            Creature("jelly-tiny", Locomotion.Drifter, 0.70f, 0.50f, 4, false, "jellyfish-tiny1", "jellyfish-tiny2");
            Creature("jelly-pixel", Locomotion.Drifter, 0.60f, 0.50f, 3, false, "8bit-jellyfish-0", "8bit-jellyfish-1");
            Creature("spotted-jelly", Locomotion.Drifter, 0.75f, 0.40f, 0, false, "16bit-jelly-spotted");
            Creature("lions-mane-jelly", Locomotion.Drifter, 0.95f, 0.35f, 0, false, "16bit-jellyfish-lion");
            Creature("nomura-jelly", Locomotion.Drifter, 0.85f, 0.40f, 0, false, "16bit-jellyfish-n");
            Creature("dumbo-octopus", Locomotion.Drifter, 1.00f, 0.40f, 4, false, "32bit-octopus-dumbo1", "32bit-octopus-dumbo2", "32bit-octopus-dumbo3", "32bit-octopus-dumbo4");
            Creature("octopus-pixel", Locomotion.Drifter, 0.80f, 0.45f, 3, false, "8bit-octopus-0", "8bit-octopus-1", "8bit-octopus-2");
            Creature("squid-pixel", Locomotion.Drifter, 0.75f, 0.70f, 6, false, "8bit-squid-0", "8bit-squid-1", "8bit-squid-2", "8bit-squid-3");
            Creature("squid-violet", Locomotion.Drifter, 0.90f, 0.60f, 0, false, "16bit-squid-c");
            Creature("squid-rose", Locomotion.Drifter, 0.90f, 0.60f, 0, false, "16bit-squid-g");
            Creature("squid-reef", Locomotion.Drifter, 0.90f, 0.60f, 0, false, "16bit-squid-reef");
            Creature("vampire-squid", Locomotion.Drifter, 0.95f, 0.50f, 4, false, "16bit-squid-vampire1", "16bit-squid-vampire2", "16bit-squid-vampire3");
            Creature("octopus", Locomotion.Drifter, 0.85f, 0.45f, 0, false, "16bit-octopus");
            Creature("tomopteris-worm", Locomotion.Drifter, 0.80f, 0.55f, 8, false, "worm-tomopteris-0", "worm-tomopteris-Sheet-1", "worm-tomopteris-Sheet-2", "worm-tomopteris-Sheet-3");
            Creature("krill-violet", Locomotion.Drifter, 0.62f, 0.60f, 0, false, "16bit-krill-2");
            Creature("krill-amber", Locomotion.Drifter, 0.62f, 0.60f, 0, false, "16bit-krill-3");
            Creature("krill-pink", Locomotion.Drifter, 0.56f, 0.70f, 0, false, "8bit-krill");
            Creature("krill-blue", Locomotion.Drifter, 0.56f, 0.70f, 0, false, "8bit-krill-1");
            Creature("zooplankton", Locomotion.Drifter, 0.58f, 0.50f, 0, false, "16bit-zoo-plankton");
            Creature("zooplankton-fry", Locomotion.Drifter, 0.50f, 0.55f, 0, false, "8bit-zoo-plankton-small");
            Creature("copepod", Locomotion.Drifter, 0.58f, 0.70f, 0, false, "16bit-corepod");

            // --- Vertical ---
            Creature("seahorse-spotted", Locomotion.Vertical, 0.90f, 0.35f, 3, false, "32bit-seahorse-hippocampus-gutulatus-0", "32bit-seahorse-hippocampus-gutulatus-1");
            Creature("seahorse-kuda", Locomotion.Vertical, 0.90f, 0.35f, 3, false, "32bit-seahorse-hippocampus-kuda-0", "32bit-seahorse-hippocampus-kuda-1");
            // With this entry Vertical holds three species, all seahorses, so
            // RandomSpecies(Locomotion.Vertical) returns one of them.
            Creature("seahorse-pixel", Locomotion.Vertical, 0.65f, 0.40f, 3, false, "8bit-seahorse-0", "8bit-seahorse-1");

            // --- Crawlers ---
            Creature("reef-crab", Locomotion.Crawler, 0.90f, 0.70f, 6, false, "crab-claws-sheet-0", "crab-claws-sheet-1", "crab-claws-sheet-2");
            Creature("rock-crab", Locomotion.Crawler, 0.85f, 0.80f, 6, false, "32bit-crab-walk-0", "32bit-crab-walk-1");
            Creature("yeti-crab", Locomotion.Crawler, 0.85f, 0.60f, 5, false, "32bit-crab-yeti-0", "32bit-crab-yeti-1");
            Creature("tidepool-crab", Locomotion.Crawler, 0.90f, 0.75f, 6, false, "tidepool-crab-Sheet-1", "tidepool-crab-Sheet-2");
            Creature("brown-crab", Locomotion.Crawler, 0.85f, 0.60f, 0, false, "tidepool-crab-brown");
            Creature("pebble-crab", Locomotion.Crawler, 0.60f, 0.90f, 0, false, "crab-tiny");
            Creature("sand-crab", Locomotion.Crawler, 0.70f, 0.70f, 0, false, "16bit-crab-delicious");
            Creature("spider-crab", Locomotion.Crawler, 0.85f, 0.50f, 0, false, "16bit-spider-crab");
            Creature("reef-lobster", Locomotion.Crawler, 0.80f, 0.60f, 0, false, "16bit-lobster-reef");
            Creature("anemone-shrimp", Locomotion.Crawler, 0.60f, 0.85f, 0, false, "16bit-shrimp-anemone");
            Creature("northern-prawn", Locomotion.Crawler, 0.60f, 0.90f, 0, false, "16bit-shrimp-northern-prawn");
            // The two snails have the lowest speed factors in the catalog, 0.18 and 0.16.
            Creature("sea-snail", Locomotion.Crawler, 0.80f, 0.18f, 2, false, "32bit-gastropod-general1", "32bit-gastropod-general2");
            Creature("scaly-foot-snail", Locomotion.Crawler, 0.80f, 0.16f, 2, false, "32bit-gastropod-scaly-foot1", "32bit-gastropod-scaly-foot2", "32bit-gastropod-scaly-foot3");
            Creature("nudibranch", Locomotion.Crawler, 0.75f, 0.25f, 3, false, "32bit-nudibranch-white1", "32bit-nudibranch-white2", "32bit-nudibranch-white3");
            Creature("nudibranch-small", Locomotion.Crawler, 0.60f, 0.30f, 0, false, "16bit-nudibranch");
            Creature("sea-slug", Locomotion.Crawler, 0.60f, 0.30f, 2, false, "8bit-seaslug-0", "8bit-seaslug-1");
            // reef-octopus is a Crawler while every other octopus is a Drifter. Like them, it is
            // listed in FacesNowhere.
            Creature("reef-octopus", Locomotion.Crawler, 0.85f, 0.40f, 0, false, "16bit-octopus-reef");

            // --- Foliage sprigs ---
            Foliage("blue-coral", 22.00f, 0f, 0.03f, "coral-blue-tall");
            // Foliage arguments are name, unit height, frames per second, sway amount, then frame
            // files.
            Foliage("pink-coral", 19.00f, 0f, 0.05f, "coral-pink-thin");
            Foliage("orange-coral", 15.00f, 0f, 0.03f, "coral-yellow-orange-wide");
            Foliage("red-algae", 18.00f, 0f, 0.07f, "algae-red");
            Foliage("algae", 13.00f, 0f, 0.08f, "8bit-algae");
            Foliage("seaweed", 19.00f, 0f, 0.11f, "8bit-seaweed");
            Foliage("eelgrass", 13.00f, 0f, 0.13f, "8bit-grass");
            Foliage("coral-fan", 12.00f, 0f, 0.03f, "8bit-coral");
            Foliage("coral-branch", 12.00f, 0f, 0.03f, "8bit-coral2");
            Foliage("brain-coral-small", 9.00f, 0f, 0.01f, "8bit-coral-brain-sm");
            Foliage("brain-coral", 12.00f, 0f, 0.01f, "16bit-coral-brain-big");
            // Only three plants have more than one frame and a nonzero rate: shoal-grass with four
            // frames at 4 per second, and turtle-grass and sea-anemone with two each.
            Foliage("shoal-grass", 16.00f, 4f, 0.09f, "16bit-grass-shoal1", "16bit-grass-shoal2", "16bit-grass-shoal3", "16bit-grass-shoal4");
            Foliage("turtle-grass", 15.00f, 3f, 0.10f, "16bit-grass-turtle1", "16bit-grass-turtle2");
            Foliage("hyacinth-plant", 17.00f, 0f, 0.06f, "24bit-flower-water-hyacinth-plant");
            Foliage("hyacinth-bloom", 11.00f, 0f, 0.07f, "16bit-flower-water-hyacinth");
            Foliage("hyacinth-bloom-violet", 11.00f, 0f, 0.07f, "16bit-flower-water-hyacinth2");
            Foliage("hyacinth-sprout", 8.00f, 0f, 0.08f, "8bit-flower-water-hyacinth-small");
            Foliage("mangrove-leaf", 10.00f, 0f, 0.12f, "8bit-leaf-mangrove");
            Foliage("sea-anemone", 11.00f, 2f, 0.06f, "8bit-sea-anemone-0", "8bit-sea-anemone-1");

            // Seastars and shells
            Decor("purple-starfish", 6.00f, 0, "8bit-starfish-purple");
            // Decor arguments are name, unit height, frames per second, then frame files.
            Decor("orange-starfish", 7.00f, 0, "16bit-seastar-orange1");
            Decor("orange-starfish-curled", 7.00f, 0, "16bit-seastar-orange2");
            Decor("sand-dollar", 5.00f, 0, "8bit-sand-dollar");
            Decor("sand-dollar-dark", 5.00f, 0, "8bit-sand-dollar-d");
            Decor("sand-dollar-pale", 5.00f, 0, "8bit-sand-dollar-l");
            Decor("sand-dollar-large", 6.00f, 0, "16bit-sand-dollar");
            Decor("sand-dollar-brown", 6.00f, 0, "16bit-sand-dolla-b");
            Decor("sand-dollar-cream", 6.00f, 0, "16bit-sand-dolla-l");
            Decor("clam", 6.00f, 0, "16bit-clam");
            Decor("pink-clam", 5.00f, 0, "8bit-clam-shell-pink");
            // pearl-clam is the only decoration with more than one frame and a nonzero rate: three
            // frames at 1.2 per second.
            Decor("pearl-clam", 6.00f, 1.2f, "8bit-clamshell-pearl-0", "8bit-clamshell-pearl-1", "8bit-clamshell-pearl-2");
        }
    }
}
