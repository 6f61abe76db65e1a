using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene, one clock and one input state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh example scene for each test, driven by the frame loop and typed keys.
/// </summary>
public abstract class FarmTest
{
    protected readonly FarmScene Scene = FarmScene.Build();
    protected FieldService Field => Scene.Field;
    protected Vector3 PlayerPosition => Scene.Player.transform.position;

    protected static void Run(int frames, params KeyCode[] keys)
    {
        Input.Hold(keys);
        EngineLoop.Run(frames);
    }

    protected static void Press(KeyCode key)
    {
        Run(1, key);
        Run(1);
    }

    protected static void Click(float x, float y)
    {
        Input.mousePosition = new Vector3(x, y, 0f);
        Input.HoldMouseButton(true);
        Run(1);
        Input.HoldMouseButton(false);
        Run(1);
    }

    /// <summary>
    /// Puts the player, and the camera above it, at x/z before the first frame.
    /// </summary>
    protected void StandAt(float x, float z)
    {
        Scene.Player.transform.position = new Vector3(x, 0f, z);
        Scene.CameraRig.transform.position = new Vector3(x, 0f, z);
        Run(1);
    }

    protected static string Logged(Action act)
    {
        var original = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { act(); }
        finally { Console.SetOut(original); }
        return log.ToString();
    }

    protected static bool IsReserved(int x, int y) => x <= 2 && y <= 2 || x >= 6 && y <= 1;

    protected (int x, int y)[] CellsOf(Func<PlantType, bool> match) =>
        (from x in Enumerable.Range(0, Field.FieldWidth) from y in Enumerable.Range(0, Field.FieldHeight)
         where match(Field.GetPlantType(x, y)) select (x, y)).ToArray();
}
