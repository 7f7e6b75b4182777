using System.Collections.Concurrent;
using System.Reflection;
using ObraDex.Entities;
using Xunit;

namespace ObraDex.Tests;

/// <summary>
/// One ScreenSaver for the whole run, on a thread of its own: its GL context belongs to the
/// thread that made it, and the sprite library and Graphics.Current are static, so every test
/// works on this one game through Run.
/// </summary>
public sealed class GameThread : IDisposable
{
    private readonly BlockingCollection<Action> _work = new();
    private readonly Thread _thread;

    public GameThread()
    {
        _thread = new Thread(() => { foreach (Action action in _work.GetConsumingEnumerable()) action(); });
        _thread.Start();
        Run(() =>
        {
            Game = new ScreenSaver();
            Game.RunOneFrame();
        });
    }

    public ScreenSaver Game { get; private set; }

    public Tank Tank => Field<Tank>(Game, "_tank");

    public T Run<T>(Func<T> work)
    {
        var done = new TaskCompletionSource<T>();
        _work.Add(() =>
        {
            try { done.SetResult(work()); }
            catch (Exception e) { done.SetException(e); }
        });
        return done.Task.GetAwaiter().GetResult();
    }

    public void Run(Action work) => Run(() => { work(); return 0; });

    /// <summary>The private state the jobs leave behind, read as it stands.</summary>
    public static T Field<T>(object owner, string name) =>
        (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

    public static void SetField(object owner, string name, object value) =>
        owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(owner, value);

    public void Dispose()
    {
        Run(() => Game.Dispose());
        _work.CompleteAdding();
        _thread.Join();
    }
}

[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<GameThread>
{
}
