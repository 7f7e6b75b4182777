using System.Collections.Generic;

namespace ObraDex.Entities;

/// <summary>
/// Creatures the tank co-ordinates instead of letting wander: a pilot fish with
/// its own behaviour, and the members that go with it.
/// </summary>
public class School
{
    public School(Creature pilot, Behaviors.Behavior pilotBehavior)
    {
        Pilot = pilot;
        // This replaces any behaviour the pilot already had.
        Pilot.Behavior = pilotBehavior;
        Members = new List<Creature>();
    }

    public Creature Pilot { get; private set; } = null;
    public List<Creature> Members { get; private set; } = null;

    /// <summary>
    /// A school is finished when its pilot is; members are not checked.
    /// </summary>
    public bool Finished { get { return Pilot.Finished; } }

    public void Update(float elapsed)
    {
        // Only the pilot is updated here; members must be updated elsewhere.
        Pilot.Update(elapsed);
    }

    /// <summary>Retires every member at once.</summary>
    public void Disband()
    {
        foreach (var member in Members) member.Finished = true;
    }
}
