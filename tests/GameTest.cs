using System;
using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test loads the start's scene and runs it until the garage is open.</summary>
public abstract class GameTest {
    protected readonly StringWriter Log = new StringWriter();

    protected GameTest () {
        Scene.Build();
        Console.SetOut(Log);
        Engine.Frames(30);
    }

    protected static PE_Garage Garage => Object.FindObjectOfType<PE_Garage>();
    protected static PE_ParkingManager PM => Object.FindObjectOfType<PE_ParkingManager>();
    protected static PE_GameManager GM => Object.FindObjectOfType<PE_GameManager>();
    protected static GameObject Find (string name) => Scene.Find(name);
    protected static bool Shown (string name) => Find(name).activeInHierarchy;
    protected int Count (string text) => Log.ToString().Split(text).Length - 1;

    /// <summary>Starts a level and drives into each of its spots in turn.</summary>
    protected static void Play (int level, params string[] spots) {
        PM.StartLevel(level);
        Engine.Frames(1);
        foreach (string spot in spots) {
            Engine.TriggerEnter(Find(spot), (level == 2 ? Find("StartCar") : PM.PlayerCar.gameObject));
        }
        Engine.Frames(15);
    }
}
