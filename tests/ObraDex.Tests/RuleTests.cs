/*
 * Checks the smaller rules the jobs depend on: the ranges of Ran's draws, that random picks reach
 * the last theme and the last animation frame, the order in which a tank refills, that a school
 * leaves with its pilot, and that every behaviour takes an aged-out creature off screen. Tests
 * that build tanks or creatures run on the shared GameThread through Run, each tank a fresh one
 * rather than the game's own, and SetField sets private fields such as _spawnCooldown to drive
 * timing directly.
 */
using ObraDex.Admin;
using ObraDex.Behaviors;
using ObraDex.Entities;
using Xunit;
using static ObraDex.Tests.GameThread;

namespace ObraDex.Tests;

/// <summary>The rules the jobs rest on.</summary>
[Collection("game")]
public class RuleTests
{
    private readonly GameThread _game;

    public RuleTests(GameThread game) => _game = game;

    [Fact]
    public void RanStaysInItsRanges()
    {
        var whole = Enumerable.Range(0, 2000).Select(_ => Ran.Current.Next(7, 13)).ToHashSet();
        // With 2000 draws over six values every one all but surely appears, and the exact set
        // shows 7 included and 13 excluded.
        Assert.Equal(new[] { 7, 8, 9, 10, 11, 12 }, whole.Order());

        var floats = Enumerable.Range(0, 2000).Select(_ => Ran.Current.Next(-0.34f, 0.34f)).ToList();
        Assert.All(floats, f => Assert.InRange(f, -0.34f, 0.34f));
        // Reaching beyond -0.3 and 0.3 shows the draws spread across the whole range.
        Assert.True(floats.Min() < -0.3f && floats.Max() > 0.3f);

        Assert.Equal(new[] { -1, 1 }, Enumerable.Range(0, 200).Select(_ => Ran.Current.Sign()).ToHashSet().Order());
        Assert.Equal(new[] { "a", "b", "c" }, Enumerable.Range(0, 200).Select(_ => Ran.Current.Pick(new[] { "a", "b", "c" })).ToHashSet().Order());
        // A probability of 0.25 over 4000 tries expects 1000; the 800 to 1200 window leaves room
        // for chance.
        Assert.InRange(Enumerable.Range(0, 4000).Count(_ => Ran.Current.Chance(0.25f)), 800, 1200);
        // Degrees 0 to 360 come back as radians 0 to 2π.
        Assert.All(Enumerable.Range(0, 200).Select(_ => Ran.Current.NextAngleRadians(0f, 360f)), a => Assert.InRange(a, 0f, MathF.PI * 2f));
    }

    [Fact]
    public void RandomPicksReachTheLastThemeAndTheLastFrame()
    {
        // Across 600 picks, a pick range that stopped one short of the last theme would never name
        // it.
        Assert.Contains("Reef Shallow", Enumerable.Range(0, 600).Select(_ => Palette.NextTheme().Name));

        Species twoFrames = SpriteLibrary.AllSpecies.First(s => s.Frames.Length == 2);
        // Each new Creature starts on a randomly picked frame, so over 100 creatures frame index 1
        // of a two-frame species must turn up.
        Assert.Contains(twoFrames.Frames[1], Enumerable.Range(0, 100).Select(_ => new Creature(twoFrames).CurrentFrame));
    }

    [Fact]
    public void ReplenishRefillsSchoolsFirstThenFarMidAndNear()
    {
        _game.Run(() =>
        {
            var tank = new Tank();
            tank.Build();
            List<Creature> creatures = Field<List<Creature>>(tank, "_creatures");
            List<School> schools = Field<List<School>>(tank, "_schools");
            (int, int, int, int) Population() => (schools.Count,
                creatures.Count(c => !c.Schooling && c.Layer == 0),
                creatures.Count(c => !c.Schooling && c.Layer == 1),
                creatures.Count(c => !c.Schooling && c.Layer == 2));
            void Expire()
            {
                // Zeroing the cooldown makes the next Update due to spawn, with zero elapsed time
                // passed in.
                SetField(tank, "_spawnCooldown", 0f);
                tank.Update(0f);
            }

            Assert.Equal((2, 20, 24, 11), Population());
            // Finishing one pilot and one free creature in each layer leaves four gaps to refill.
            schools[0].Pilot.Finished = true;
            creatures.First(c => !c.Schooling && c.Layer == 2).Finished = true;
            creatures.First(c => !c.Schooling && c.Layer == 1).Finished = true;
            creatures.First(c => !c.Schooling && c.Layer == 0).Finished = true;

            // One spawn per expiry: the missing school, then the farthest short layer.
            Expire();
            // The first expiry removes the finished creatures and replaces only the school, so
            // each free layer is one short; the next three refill layers 0, 1 and 2 in turn.
            Assert.Equal((2, 19, 23, 10), Population());
            Expire();
            Assert.Equal((2, 20, 23, 10), Population());
            Expire();
            Assert.Equal((2, 20, 24, 10), Population());
            Expire();
            Assert.Equal((2, 20, 24, 11), Population());
            Expire();
            Assert.Equal((2, 20, 24, 11), Population());
            // With nothing missing the fifth expiry spawns nothing, and the cooldown stands at 1.5
            // after that update.
            Assert.Equal(1.5f, Field<float>(tank, "_spawnCooldown"));
        });
    }

    [Fact]
    public void ASchoolDisbandsWithItsPilot()
    {
        _game.Run(() =>
        {
            var tank = new Tank();
            tank.Build();
            List<Creature> creatures = Field<List<Creature>>(tank, "_creatures");
            List<School> schools = Field<List<School>>(tank, "_schools");
            School leaving = schools[0], staying = schools[1];
            // A long cooldown keeps any spawn out of this update, so the lists show only the
            // disbanding.
            SetField(tank, "_spawnCooldown", 100f);

            leaving.Pilot.Finished = true;
            tank.Update(0.1f);

            Assert.Equal(new[] { staying }, schools);
            Assert.All(leaving.Members, member => Assert.True(member.Finished));
            // Every member of the leaving school is marked finished and gone from the creature
            // list, while the other school's members all remain.
            Assert.DoesNotContain(creatures, leaving.Members.Contains);
            Assert.All(staying.Members, member => Assert.Contains(member, creatures));
        });
    }

    [Fact]
    public void EveryBehaviourSendsAnAgedOutCreatureOffScreen()
    {
        _game.Run(() =>
        {
            // BottomCrawlBehavior needs a seabed, built here from a random theme.
            var seabed = new Seabed(Palette.NextTheme());
            Behavior[] behaviors =
            {
                new WanderBehavior(), new DartBehavior(), new CircleBehavior(), new HoverBehavior(), new RiseSinkBehavior(),
                new SurfaceDiveBehavior(), new DriftBehavior(), new CrossScreenBehavior(), new CorkscrewBehavior(),
                new BottomCrawlBehavior(seabed)
            };
            foreach (Behavior behavior in behaviors)
            {
                var creature = new Creature(SpriteLibrary.AllSpecies[0])
                {
                    Scale = 4f, SpeedScale = 1f, MinY = 100f, MaxY = 600f, Behavior = behavior
                };
                behavior.Attach(creature);
                // LifeSpan is set after Attach, so any value Attach gives it is overwritten with 5
                // seconds.
                creature.LifeSpan = 5f;
                // The cap of 50000 steps of 0.1 seconds, 5000 seconds in all, keeps a creature
                // that never finishes from hanging the test.
                for (int step = 0; step < 50000 && !creature.Finished; step++) creature.Update(0.1f);

                Assert.True(creature.Finished, behavior.GetType().Name);
                // Off screen means past either side edge, whichever way the behaviour sent it.
                Assert.True(creature.Xpos < 0 || creature.Xpos > Graphics.Current.ScreenWidth, behavior.GetType().Name);
            }
        });
    }
}
