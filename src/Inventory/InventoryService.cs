/*
 * Holds the player's slot list and keeps it in step with the slot UI, which is either the radial
 * ring or a plain parent of slot components. Start builds one InventorySlot per UI component and
 * seeds slot 0 with a hoe, plus slot 1 with a scythe once it has been picked up. Pickup and
 * placement treat those two indices as tool slots and skip them. Keyboard input each frame changes
 * the selection and toggles the UI, while other components call PickUpTile, TakeFromSelected,
 * PickUpScythe and IsScytheSelected. Each change to a slot's contents is followed by
 * UpdateDrawing, which repaints all components from the list.
 */
using System.Collections.Generic;
using FarmModule.Interface;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

public class InventoryService : SerializedMonoBehaviour
{
    [SerializeField] private Transform slotsParent;
    [SerializeField] private CircleSlots circleSlots;
    [OdinSerialize] private IFieldService _fieldService;
    public RectTransform SelecedSlotRect;
    private bool _scytheIsPickedUp = false;

    private void Start()
    {
        inventory = new List<InventorySlot>();

        IEnumerable<InventorySlotComp> comps;

        if (circleSlots != null)
        {
            circleSlots.DrawSlots();
            comps = circleSlots.GetSlotComps(); 
            // Removing the handler before adding it keeps it from being attached twice.
            circleSlots.OnSlotClicked -= OnCircleSlotClicked; 
            circleSlots.OnSlotClicked += OnCircleSlotClicked;
        }
        else
        {
            comps = slotsParent.GetComponentsInChildren<InventorySlotComp>();
        }

        foreach (var comp in comps)
        {
            if (comp.rectTransform == null)
                comp.rectTransform = comp.GetComponent<RectTransform>();
            inventory.Add(new InventorySlot
            {
                comp = comp,
            });
        }

        // Slots are structs, so a whole new value is stored rather than editing a copy.
        if (inventory.Count > 0)
            inventory[0] = new InventorySlot
                { plantType = PlantType.Hoe, amount = 1, comp = inventory[0].comp };

        if (inventory.Count > 1 && _scytheIsPickedUp)
            inventory[1] = new InventorySlot
                { plantType = PlantType.Scythe, amount = 1, comp = inventory[1].comp };

        SelectSlot();
        UpdateDrawing();
        // Flips the UI's active state, so a UI that starts active is hidden once setup finishes.
        ToggleInventory();
    }

    private void Update()
    {
        SlotSelectionLogic();
        if (Input.GetKeyDown(KeyCode.Tab))
            ToggleInventory();
    }

    public bool IsOpen
    {
        get
        {
            var go = circleSlots != null ? circleSlots.gameObject : slotsParent?.gameObject;
            return go != null && go.activeSelf;
        }
    }

    private void ToggleInventory()
    {
        var go = circleSlots != null ? circleSlots.gameObject : slotsParent?.gameObject;
        if (go != null) go.SetActive(!go.activeSelf);
    }

    private void OnCircleSlotClicked(int index)
    {
        // Choosing a slot in the ring also closes the ring.
        SelectedSlot = index;
        SelectSlot();
        ToggleInventory();
    }

    private void OnDestroy()
    {
        if (circleSlots != null)
            circleSlots.OnSlotClicked -= OnCircleSlotClicked;
    }

    public void SlotSelectionLogic()
    {
        // Keys 1 to 9 map to indices 0 to 8. SelectSlot wraps an index past the end to 0, so with
        // six slots key 8 selects slot 0.
        for (int i = 0; i < 9; i++)
        {
            if (Input.GetKeyDown(KeyCode.Alpha1 + i))
            {
                SelectedSlot = i;
                SelectSlot();
                return;
            }
        }

        int dir = 0;
        if (Input.GetKeyDown(KeyCode.Z)) dir = -1;
        if (Input.GetKeyDown(KeyCode.X)) dir = +1;

        if (dir != 0)
        {
            // Z steps back and X steps forward; SelectSlot wraps both ends.
            SelectedSlot += dir;
            SelectSlot();
        }
    }

    /// <summary>
    /// Wraps the index so that -1 becomes the last slot and Count becomes 0. It then moves the
    /// highlight rect onto that slot and, when the ring is used, turns the ring's indicator.
    /// </summary>
    private void SelectSlot()
    {
        if (SelectedSlot < 0)
            SelectedSlot = inventory.Count - 1;
        if (SelectedSlot >= inventory.Count)
            SelectedSlot = 0;

        if (SelecedSlotRect != null)
            SelecedSlotRect.position = inventory[SelectedSlot].comp.rectTransform.position;
        if (circleSlots != null)
            circleSlots.SelectSlot(SelectedSlot);
    }

    private List<InventorySlot> inventory = new List<InventorySlot>();
    /// <summary>
    /// The first SelectSlot wraps a value of -1 to the last slot.
    /// </summary>
    public int SelectedSlot = -1;

    /// <summary>
    /// A value type: code that changes a slot copies it, edits the copy and writes it back to the
    /// list.
    /// </summary>
    public struct InventorySlot
    {
        public PlantType plantType;
        public int amount;
        public InventorySlotComp comp;
    }

    public void PickUpScythe()
    {
        if (_scytheIsPickedUp) return;
        _scytheIsPickedUp = true;
        // Without a second slot the flag is still set, but nothing is placed.
        if (inventory.Count > 1)
        {
            inventory[1] = new InventorySlot
                { plantType = PlantType.Scythe, amount = 1, comp = inventory[1].comp };
            UpdateDrawing();
        }
    }

    /// <summary>
    /// Returns true when the item was stored, trying three places in order. First it adds to an
    /// existing stack of the same type in slots 2 and up whose component is not flagged as a tool
    /// slot. Next it fills the selected slot if that slot is empty and at index 2 or higher. Last
    /// it uses the first empty slot from index 2. If none works it logs and returns false. Default
    /// and Obstacle are refused at once.
    /// </summary>
    public bool PickUpTile(PlantType type)
    {
        if (type == PlantType.Default || type == PlantType.Obstacle) return false;

        // stack same type in non-tool slots
        for (int i = 2; i < inventory.Count; i++)
        {
            var s = inventory[i];
            if (!s.comp.isToolSlot && s.plantType == type)
            {
                s.amount++;
                inventory[i] = s;
                UpdateDrawing();
                return true;
            }
        }

        // put in selected if empty non-tool
        if (TryPutInSlot(SelectedSlot, type)) return true;

        // put in first empty non-tool
        for (int i = 2; i < inventory.Count; i++)
        {
            if (TryPutInSlot(i, type)) return true;
        }

        OnInventoryFull();
        return false;
    }

    private bool IsTool(PlantType type)
    {
        return type == PlantType.Hoe || type == PlantType.Scythe;
    }

    private bool TryPutInSlot(int i, PlantType type)
    {
        // Indices 0 and 1 hold tools and never receive items.
        if (i < 2 || i >= inventory.Count) return false;
        var s = inventory[i];
        if (s.plantType != PlantType.Default) return false;

        s.plantType = type;
        s.amount = 1;
        inventory[i] = s;
        UpdateDrawing();
        return true;
    }

    private void OnInventoryFull()
    {
        Debug.Log("INVENTORY IS FULL! Can't pick up ");
    }

    public PlantType TakeFromSelected()
    {
        if (SelectedSlot < 0 || SelectedSlot >= inventory.Count)
            return PlantType.Default;

        var s = inventory[SelectedSlot];
        if (s.plantType == PlantType.Default || IsTool(s.plantType))
            return PlantType.Default;

        PlantType type = s.plantType;
        // Removes one item, and a slot that reaches 0 goes back to empty; for example amount 1
        // becomes 0 and the slot turns Default.
        s.amount--;
        if (s.amount <= 0)
        {
            s.plantType = PlantType.Default;
            s.amount = 0;
        }

        inventory[SelectedSlot] = s;
        UpdateDrawing();
        return type;
    }

    public void UpdateDrawing()
    {
        foreach (var item in inventory)
        {
            if (item.plantType == PlantType.Default)
            {
                item.comp.Clear();
            }
            else
            {
                // With no field service the sprite is null, and SetData then shows the slot's
                // default sprite.
                Sprite sprite = _fieldService?.GetSprite(item.plantType);
                item.comp.SetData(sprite, item.amount);
            }
        }
    }

    public bool IsScytheSelected()
    {
        if (SelectedSlot < 0 || SelectedSlot >= inventory.Count)
            return false;

        return inventory[SelectedSlot].plantType == PlantType.Scythe;
    }
}
