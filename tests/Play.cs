// Runs the game as the example does: Game.Start builds scene 0, commands are typed as a user types them.
using System;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    protected Play()
    {
        Game.Start();
    }

    // No script threw while the test ran.
    public void Dispose()
    {
        Assert.Empty(Host.Errors);
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Commands.Run(command);
        }
    }

    protected static void StartLevel()
    {
        Run("call Menu Menu IsReady true", "call Menu Menu StartGame", "wait 0.5");
    }

    protected static T Get<T>(string path)
    {
        return Host.Find(path).GetComponent<T>();
    }

    protected static bool Printed(string text)
    {
        return Host.Lines.Any(line => line.Contains(text));
    }
}
