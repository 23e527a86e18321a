// The start. Unity is the host of these scripts and no registry serves it, so this short program does the engine's
// part: it runs the [RuntimeInitializeOnLoadMethod] methods, creates what the startup scene holds (the StartupScene
// object with its throbber and disclaimer children), runs frames at 60 a second, hands each typed line to the input
// stand-in for the next frame (a key name, a mouse button or a Rewired action), and prints the log, with the factory
// simulation's tick every 5 seconds while a game runs.
// Usage: dotnet run --project host [-- --frames N]   (stops after N frames, when input ends, or when the game quits)
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Host
{
    public static int Main(string[] args)
    {
        int frames = 0;
        for (int i = 0; i < args.Length - 1; i++)
            if (args[i] == "--frames") frames = int.Parse(args[i + 1]);

        var typed = new BlockingCollection<string>();
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) typed.Add(line.Trim());
            typed.CompleteAdding();
        }) { IsBackground = true };
        reader.Start();

        var assembly = typeof(StartupScene).Assembly;
        EngineLoop.RunInitializeOnLoadMethods(assembly, RuntimeInitializeLoadType.SubsystemRegistration,
            RuntimeInitializeLoadType.AfterAssembliesLoaded, RuntimeInitializeLoadType.BeforeSplashScreen,
            RuntimeInitializeLoadType.BeforeSceneLoad);
        CreateStartupScene();
        EngineLoop.RunInitializeOnLoadMethods(assembly, RuntimeInitializeLoadType.AfterSceneLoad);

        var clock = Stopwatch.StartNew();
        for (int frame = 1; frames == 0 || frame <= frames; frame++)
        {
            if (typed.TryTake(out var line) && line.Length > 0)
            {
                Console.WriteLine("> " + line);
                InputQueue.Press(line);
            }
            EngineLoop.RunFrame();
            if (frame % 300 == 0 && FactorySimManager._instance != null && FactorySimManager._instance.enabled)
                Console.WriteLine("[Host] frame " + frame + ": the factory simulation is at tick " + MachineManager.instance.curTick);
            if (Application.quitRequested) break;
            if (frames == 0 && typed.IsCompleted) break;
            var wait = (int)(frame * 1000L / 60 - clock.ElapsedMilliseconds);
            if (wait > 0) Thread.Sleep(wait);
        }
        Console.WriteLine("[Host] stopped after " + Time.frameCount + " frames");
        return 0;
    }

    /// <summary>What the startup scene holds: the StartupScene object and its two child transforms.</summary>
    public static StartupScene CreateStartupScene()
    {
        var root = new GameObject("StartupScene");
        root.SetActive(false);
        var throbber = new GameObject("Throbber").transform;
        throbber.SetParent(root.transform);
        var disclaimer = new GameObject("GamePreviewDisclaimer").transform;
        disclaimer.SetParent(root.transform);
        var startup = root.AddComponent<StartupScene>();
        startup.throbber = throbber;
        startup.gamePreviewDisclaimer = disclaimer;
        startup.disclaimerShowTime = 3f;
        root.SetActive(true);
        return startup;
    }
}
