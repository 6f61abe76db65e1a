/*
 * Builds the whole farm by hand. It resets the engine loop and makes the prefab objects (plant,
 * tile and UI slot) under an inactive holder. It then makes the field service, the player with its
 * movement, animation and carrying scripts, the camera rig, the inventory ring, and the scythe and
 * teleport trigger boxes. Private serialized fields are written by name through Set. The returned
 * FarmScene keeps the parts that the example and the tests read or drive, and DescribeSlot turns
 * one ring slot back into text. Calling Build again first empties the earlier scene, because it
 * starts with EngineLoop.Reset.
 */
using System.Collections.Generic;
using System.Reflection;
using _modules._PlayerMovement;
using _modules.CameraMovement;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the part of the engine's scene and prefab files: makes the farm's objects, adds the
/// scripts and fills their serialized fields, as the engine's loader does. The program and the
/// tests both start from here.
/// </summary>
public class FarmScene
{
    /// <summary>
    /// Build assigns every one of these fields, so none is null once it returns.
    /// </summary>
    public FieldService Field;
    public GameObject Player;
    public PlayerMovement Movement;
    public PlayerAnimation Animation;
    public Animator Animator;
    public SpriteRenderer PlayerSprite;
    public PlantBehaviour CarryVisual;
    public InventoryService Inventory;
    public CircleSlots Ring;
    public CameraPlayerMovement CameraRig;
    public ScythePickUp Scythe;
    public Teleport PadA, PadB;

    /// <summary>
    /// Sprite names of the types that are drawn; the art is blank placeholders.
    /// </summary>
    public static readonly Dictionary<PlantType, string> SpriteNames = new Dictionary<PlantType, string>
    {
        { PlantType.Weed, "Weed" }, { PlantType.Seed1, "Seed1" }, { PlantType.Seed2, "Seed2" },
        { PlantType.Seed3, "Seed3" }, { PlantType.Hoe, "Hoe" }, { PlantType.Scythe, "Scythe" },
    };

    public static FarmScene Build()
    {
        // Clears every object, the started set, time and input, so the scripts of an earlier scene
        // do not keep running next to this one.
        EngineLoop.Reset();
        var scene = new FarmScene();
        // Prefabs sit under an inactive holder, so only their copies run.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        // Each entry of SpriteNames gives one pair whose 16x16 blank sprite carries the type's
        // name, so the name alone tells which type a shown sprite stands for. Empty and Ground get
        // no pair.
        var pairs = new List<PlantsPrefabsSO.PlantPair>();
        foreach (var pair in SpriteNames)
            pairs.Add(new PlantsPrefabsSO.PlantPair { plantType = pair.Key, sprite = Placeholder(pair.Value) });
        var plants = ScriptableObject.CreateInstance<PlantsPrefabsSO>();
        // plantPairs is filled by name because it is not public. If no field of that name exists,
        // GetField returns null and SetValue throws.
        Set(plants, "plantPairs", pairs);
        plants.plantPrefab = MakePlant("Plant", prefabs.transform);

        var tile = new GameObject("Tile", typeof(TileBehaviour), typeof(BoxCollider));
        tile.transform.SetParent(prefabs.transform, false);
        // A 1 x 0.1 x 1 box gives each tile copy a thin click target one unit square.
        tile.GetComponent<BoxCollider>().size = new Vector3(1f, 0.1f, 1f);

        scene.Field = new GameObject("Field").AddComponent<FieldService>();
        // The field gets both prefabs now, before its Start runs on the first Frame after Build.
        scene.Field.plantsPrefabsSO = plants;
        Set(scene.Field, "tilePrefab", tile.GetComponent<TileBehaviour>());
        // Clicks on the reserved cells, which have no tile, hit this.
        var ground = new GameObject("Ground", typeof(BoxCollider));
        // Centred at x 4.5 and z -2.5 with size 10 x 6, the box spans x -0.5 to 9.5, z -5.5 to 0.5
        // and y -0.1 to 0.
        ground.transform.position = new Vector3(4.5f, -0.05f, -2.5f);
        ground.GetComponent<BoxCollider>().size = new Vector3(10f, 0.1f, 6f);

        // The engine loop calls Start and Update in creation order of objects and then in the
        // order components sit on each object, so these player scripts run in the order listed
        // here.
        var player = scene.Player = new GameObject("Player", typeof(CharacterController), typeof(PlayerMovement),
            typeof(Animator), typeof(PlayerAnimation), typeof(PlayerPlantCarierToInventory), typeof(PlayerPlantCarierHoldAbove));
        // The layer the click ray passes through.
        player.layer = 6;
        player.transform.position = new Vector3(1f, 0f, -1f);
        scene.Movement = player.GetComponent<PlayerMovement>();
        scene.Animator = player.GetComponent<Animator>();
        scene.Animation = player.GetComponent<PlayerAnimation>();
        // Nothing else wires these private references, so they must point at this player's own
        // Animator and movement script.
        Set(scene.Animation, "_animator", scene.Animator);
        Set(scene.Animation, "_playerMovement", scene.Movement);
        // The drawn body is a child sprite, so flipping or turning it toward the camera leaves the
        // player's own transform alone.
        var body = new GameObject("Sprite", typeof(SpriteRenderer), typeof(RendererDirectionFlip), typeof(BillboardCam));
        body.transform.SetParent(player.transform, false);
        scene.PlayerSprite = body.GetComponent<SpriteRenderer>();
        scene.PlayerSprite.sprite = Placeholder("Player");
        Set(body.GetComponent<RendererDirectionFlip>(), "_spriteRenderer", scene.PlayerSprite);
        Set(body.GetComponent<RendererDirectionFlip>(), "_playerMovement", scene.Movement);
        // The carried plant is a child 1.5 units above the player, so it follows the player. Init
        // hands it, together with the field, to the script that shows it.
        scene.CarryVisual = MakePlant("CarryVisual", player.transform);
        scene.CarryVisual.transform.localPosition = new Vector3(0f, 1.5f, 0f);
        player.GetComponent<PlayerPlantCarierHoldAbove>().Init(scene.Field, scene.CarryVisual);

        var rig = new GameObject("CameraRig", typeof(CameraPlayerMovement));
        // The rig starts on the player. The camera is 6 up and 6 behind, tilted 45 degrees down,
        // and its forward (0, -0.71, 0.71) from (0, 6, -6) meets the rig's origin after 6 units on
        // each axis.
        rig.transform.position = player.transform.position;
        scene.CameraRig = rig.GetComponent<CameraPlayerMovement>();
        Set(scene.CameraRig, "target", player.transform);
        var camera = new GameObject("Main Camera", typeof(Camera));
        camera.transform.SetParent(rig.transform, false);
        camera.transform.localPosition = new Vector3(0f, 6f, -6f);
        camera.transform.localRotation = Quaternion.Euler(45f, 0f, 0f);

        var canvas = new GameObject("Canvas", typeof(RectTransform));
        var inventory = new GameObject("Inventory", typeof(RectTransform), typeof(InventoryService));
        inventory.transform.SetParent(canvas.transform, false);
        scene.Inventory = inventory.GetComponent<InventoryService>();
        var ring = new GameObject("Ring", typeof(RectTransform), typeof(CircleSlots));
        ring.transform.SetParent(inventory.transform, false);
        // The centre of the 1920x1080 screen.
        ring.transform.localPosition = new Vector3(960f, 540f, 0f);
        scene.Ring = ring.GetComponent<CircleSlots>();
        // The wedge prefab is a 260-unit square Image. The slot prefab is a 60-unit square that
        // holds a 48-unit icon Image and a 24-unit count text, and both are wired into the slot's
        // private fields below.
        scene.Ring._circlePrefab = UiObject("Wedge", prefabs.transform, 260f).AddComponent<Image>();
        scene.Ring._slotIconPrefab = UiObject("Slot", prefabs.transform, 60f).AddComponent<InventorySlotComp>();
        var icon = UiObject("Icon", scene.Ring._slotIconPrefab.transform, 48f).AddComponent<Image>();
        var count = UiObject("Count", scene.Ring._slotIconPrefab.transform, 24f).AddComponent<TextMeshProUGUI>();
        Set(scene.Ring._slotIconPrefab, "backgroundImage", icon);
        Set(scene.Ring._slotIconPrefab, "countText", count);
        Set(scene.Inventory, "circleSlots", scene.Ring);
        Set(scene.Inventory, "_fieldService", scene.Field);

        // The carrying script and the inventory share the same field service, so both see the same
        // cells.
        var carier = player.GetComponent<PlayerPlantCarierToInventory>();
        Set(carier, "_fieldService", scene.Field);
        carier._inventory = scene.Inventory;

        // Each trigger box gets one script. The two pads name each other as their way out, so
        // either one leads to the other.
        scene.Scythe = TriggerBox("Scythe", new Vector3(1f, 0f, 2f)).AddComponent<ScythePickUp>();
        scene.PadA = TriggerBox("PadA", new Vector3(-2f, 0f, -1f)).AddComponent<Teleport>();
        scene.PadB = TriggerBox("PadB", new Vector3(12f, 0f, -4f)).AddComponent<Teleport>();
        scene.PadA.outTeleport = scene.PadB;
        scene.PadB.outTeleport = scene.PadA;
        return scene;
    }

    /// <summary>
    /// What slot i of the ring shows: its icon's sprite name and count, or "empty".
    /// </summary>
    public string DescribeSlot(int i)
    {
        // Takes the first Image and the first TMP_Text among the slot's direct children, which
        // with the slot prefab's layout are the icon and the count. A slot with no Image child
        // makes icon.enabled throw.
        var slot = Ring.GetSlotComps()[i];
        Image icon = null;
        TMP_Text count = null;
        foreach (Transform child in slot.transform)
        {
            icon ??= child.GetComponent<Image>();
            count ??= child.GetComponent<TMP_Text>();
        }
        // A disabled icon reads as empty. For example, an enabled icon with sprite Seed1 and count
        // text 3 gives "Seed1 x3", and an enabled icon with no sprite gives "default icon x"
        // followed by the count.
        return !icon.enabled ? "empty" : $"{(icon.sprite != null ? icon.sprite.name : "default icon")} x{count.text}";
    }

    /// <summary>
    /// The texture and the sprite both get the name, so it can be read back from either one.
    /// </summary>
    private static Sprite Placeholder(string name) => new Sprite(new Texture2D(16, 16) { name = name }) { name = name };

    private static PlantBehaviour MakePlant(string name, Transform parent)
    {
        // A plant is a root holding a Quad child 0.5 up that faces the camera. Set fills the
        // plant's private quad field with that child's renderer.
        var plant = new GameObject(name).AddComponent<PlantBehaviour>();
        plant.transform.SetParent(parent, false);
        var quad = new GameObject("Quad", typeof(Renderer), typeof(BillboardCam));
        quad.transform.SetParent(plant.transform, false);
        quad.transform.localPosition = new Vector3(0f, 0.5f, 0f);
        Set(plant, "quad", quad.GetComponent<Renderer>());
        return plant;
    }

    private static GameObject UiObject(string name, Transform parent, float size)
    {
        // Asking for a RectTransform in the constructor is what makes the cast below valid;
        // sizeDelta then makes the object a size x size square.
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        ((RectTransform)go.transform).sizeDelta = new Vector2(size, size);
        return go;
    }

    private static GameObject TriggerBox(string name, Vector3 position)
    {
        // A 1 x 2 x 1 trigger centred on the given position. The engine loop sends OnTriggerEnter
        // to its scripts when a character controller's position enters it.
        var go = new GameObject(name, typeof(BoxCollider));
        go.transform.position = position;
        var box = go.GetComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(1f, 2f, 1f);
        return go;
    }

    /// <summary>
    /// Fills a serialized field by name, private ones too, as the engine's loader does.
    /// </summary>
    public static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
}
