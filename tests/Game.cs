using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the example's scenes through the stand-in's frame loop with typed commands, and keeps what was logged.
public abstract class Game : IDisposable
{
    readonly TextWriter console = Console.Out;
    /// <summary>
    /// Both are saved so Dispose can restore the output and the culture that some tests switch to
    /// de-DE.
    /// </summary>
    readonly CultureInfo culture = CultureInfo.CurrentCulture;
    protected readonly StringWriter log = new StringWriter();

    protected Game()
    {
        Console.SetOut(log);
        UnityEngine.Random.InitState(1);
    }

    public void Dispose() { Console.SetOut(console); CultureInfo.CurrentCulture = culture; }

    protected static void Open(string scene)
    {
        Scenes.Open(scene);
        Engine.Frame();
    }

    protected static void Do(params string[] commands)
    {
        foreach (string command in commands) Program.Execute(command);
    }

    protected static string Shown => string.Join("\n", Engine.Show());
    protected static Robot Player => Object.FindObjectsOfType<Robot>().First(r => r.friend);
    protected static Robot Enemy => Object.FindObjectsOfType<Robot>().First(r => !r.friend);
    protected static Action Deck(int i) => Object.FindObjectOfType<Deck>().actions[i];
    protected static Action Prefab(string name) => (Action)Scenes.Prefabs[name];

    protected static ActionSlot SlotAt(float x) => Object.FindObjectsOfType<ActionSlot>().First(s => s.mutable && s.transform.position.x == x);
    /// <summary>
    /// The implicit bool also rules out a destroyed action, which then reads as null.
    /// </summary>
    protected static string SlotName(float x) => SlotAt(x).getAction() is Action a && a ? a.Name : null;

    // Runs frames until the condition holds (at most the given number).
    protected static void WaitFor(Func<bool> condition, int frames = 3000)
    {
        for (int i = 0; i < frames && !condition(); i++) Engine.Frame();
        // The check comes after the loop, so a condition never reached fails the test.
        Assert.True(condition());
    }

    // Clicks the deck actions in these deck slots into the stack's first free slots.
    protected static void FillStack(params int[] deckSlots)
    {
        // Deck slot i sits at x = -5 + 2i on the row at y -4.5. Slot 0 is at -5 and slot 2 is at
        // -1.
        foreach (int slot in deckSlots) Do($"click {-5 + 2 * slot} -4.5");
    }
}
