// The start: builds the farm scene, runs the engine loop on typed lines and prints what a player
// would see. One command a line:
//   [N] [KEY ...]  run N frames (default 1) with those keys held; an empty line is one idle frame
//   mouse X Y      move the pointer to screen pixel X Y (one frame)
//   click X Y      pointer to X Y, button 0 pressed for one frame and released on the next
//   print          print the state (printed once more at the end of the input)
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

var scene = FarmScene.Build();
// The first frame starts the scripts, as the scene shows before anything is typed.
EngineLoop.Frame();
string line;
int frames = 1;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    string command = words.Length > 0 ? words[0].ToLowerInvariant() : "";
    if (command == "print")
    {
        Print(scene);
    }
    else if (command == "mouse" || command == "click")
    {
        if (words.Length < 3 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
            || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
        {
            Console.WriteLine($"{command} needs X and Y in screen pixels");
            continue;
        }
        Input.Hold();
        Input.mousePosition = new Vector3(x, y, 0f);
        Input.HoldMouseButton(command == "click");
        EngineLoop.Frame();
        if (command == "click")
        {
            Input.HoldMouseButton(false);
            EngineLoop.Frame();
        }
    }
    else
    {
        bool counted = words.Length > 0 && int.TryParse(words[0], out frames);
        var keys = new List<KeyCode>();
        for (int i = counted ? 1 : 0; i < words.Length; i++)
        {
            if (char.IsLetter(words[i][0]) && Enum.TryParse(words[i], true, out KeyCode key) && Enum.IsDefined(key))
                keys.Add(key);
            else
                Console.WriteLine($"unknown word skipped: {words[i]}");
        }
        Input.Hold(keys.ToArray());
        EngineLoop.Run(counted ? frames : 1);
    }
}
Print(scene);

static void Print(FarmScene scene)
{
    Console.WriteLine($"--- time {Time.time:F2} s");
    Console.WriteLine("field, row 0 on top (. Empty, # Ground, w Weed, 1 2 3 Seed1-3):");
    for (int y = 0; y < scene.Field.FieldHeight; y++)
    {
        var row = "";
        for (int x = 0; x < scene.Field.FieldWidth; x++)
            row += Letter(scene.Field.GetPlantType(x, y));
        Console.WriteLine("  " + row);
    }

    Console.WriteLine($"inventory: ring {(scene.Inventory.IsOpen ? "open" : "closed")}, selected slot {scene.Inventory.SelectedSlot}");
    var slots = scene.Ring.GetSlotComps();
    for (int i = 0; i < slots.Count; i++)
        Console.WriteLine($"  slot {i}: {scene.DescribeSlot(i)}, icon scale {slots[i].transform.localScale.x:F2}");

    var carried = scene.CarryVisual.gameObject.activeSelf ? scene.CarryVisual.GetComponentInChildren<Renderer>().material.mainTexture?.name : "nothing";
    Console.WriteLine($"carrying: {carried}");
    var player = scene.Player.transform;
    Console.WriteLine($"player: position {player.position}, facing {player.eulerAngles.y:F0}, CurrentSpeed {scene.Movement.CurrentSpeed:F2}, "
        + $"IsRunning {scene.Movement.IsRunning}, sprite flipX {scene.PlayerSprite.flipX}");
    Console.WriteLine($"animator: Speed {scene.Animator.GetFloat("Speed"):F2}, IsRunning {scene.Animator.GetBool("IsRunning")}, "
        + $"Attack {scene.Animator.GetBool("Attack")}");
    Console.WriteLine($"camera rig: position {scene.CameraRig.transform.position}, yaw {scene.CameraRig.transform.eulerAngles.y:F1}");
    Console.WriteLine($"billboard rotation: {scene.PlayerSprite.transform.eulerAngles}");
    Console.WriteLine($"scythe: {(scene.Scythe != null ? "at " + scene.Scythe.transform.position : "picked up")}");
    Console.WriteLine($"pads: {scene.PadA.name} at {scene.PadA.transform.position}, {scene.PadB.name} at {scene.PadB.transform.position}");
}

static char Letter(PlantType type) => type switch
{
    PlantType.Empty => '.',
    PlantType.Ground => '#',
    PlantType.Weed => 'w',
    PlantType.Seed1 => '1',
    PlantType.Seed2 => '2',
    PlantType.Seed3 => '3',
    _ => '?',
};
