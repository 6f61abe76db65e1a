/*
 * Moves crops between the field and the inventory. F, Space or Return targets the tile under or
 * just ahead of the player. A left click targets the tile under the cursor, but only while the
 * inventory UI is closed and the hit lies within interactRadius of the player. On a crop tile the
 * crop goes into the inventory, and the tile is cleared only if the inventory accepted it. On an
 * empty tile, one item from the selected slot is planted.
 */
using FarmModule.Interface;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

public class PlayerPlantCarierToInventory : SerializedMonoBehaviour
{
    [OdinSerialize] private IFieldService _fieldService;
    [OdinSerialize] public InventoryService _inventory;
    [SerializeField] private float interactRadius = 3f;
    [SerializeField] private Camera _camera;

    private void Update()
    {
        if (_fieldService == null) return;

        if (Input.GetKeyDown(KeyCode.F) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
            TryInteract();
        if (Input.GetMouseButtonDown(0))
            TryInteractMouse();
    }

    private void TryInteractMouse()
    {
        if (_inventory != null && _inventory.IsOpen) return;

        Camera cam = _camera != null ? _camera : Camera.main;
        if (cam == null) return;

        Ray ray = cam.ScreenPointToRay(Input.mousePosition);
        // Every layer except layer 6 can be hit.
        const int interactableLayerMask = ~(1 << 6);
        if (!Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, interactableLayerMask)) return;

        Vector3 worldPos = hit.point;
        if (Vector3.Distance(transform.position, worldPos) > interactRadius) return;

        int rx = Mathf.RoundToInt(worldPos.x);
        // Field coordinates come from rounding world X and negated world Z, so a hit at (3.4, 0,
        // -1.6) maps to tile (3, 2).
        int ry = Mathf.RoundToInt(-worldPos.z);

        int width  = _fieldService.FieldWidth;
        int height = _fieldService.FieldHeight;

        if (rx < 0 || ry < 0 || rx >= width || ry >= height) return;
        if (_fieldService.GetPlantType(rx, ry) == PlantType.Obstacle) return;

        TryInteractAt(rx, ry);
    }

    private void TryInteract()
    {
        if (!TryGetTargetTile(out int rx, out int ry)) return;
        TryInteractAt(rx, ry);
    }

    private void TryInteractAt(int x, int y)
    {
        PlantType tile = _fieldService.GetPlantType(x, y);

        bool hasCrop = tile != PlantType.Default && tile != PlantType.Obstacle;

        if (hasCrop)
        {
            // Grass is collected only while the scythe is selected.
            if (tile == PlantType.Grass && !_inventory.IsScytheSelected()) return;

            if (_inventory.PickUpTile(tile))
                _fieldService.UpdateTile(x, y, PlantType.Default);
        }
        else
        {
            // Returns Default for an empty, tool or out-of-range slot, and the tile is then left
            // unchanged.
            PlantType selected = _inventory.TakeFromSelected();
            if (selected != PlantType.Default)
                _fieldService.UpdateTile(x, y, selected);
        }
    }

    private bool TryGetTargetTile(out int rx, out int ry)
    {
        int width  = _fieldService.FieldWidth;
        int height = _fieldService.FieldHeight;

        Vector3[] probes =
        {
            transform.position,
            transform.position + transform.forward,
        };

        foreach (var p in probes)
        {
            int rx2 = Mathf.RoundToInt(p.x);
            int ry2 = Mathf.RoundToInt(-p.z);
            if (rx2 < 0 || ry2 < 0 || rx2 >= width || ry2 >= height) continue;
            if (_fieldService.GetPlantType(rx2, ry2) == PlantType.Obstacle) continue;
            rx = rx2; ry = ry2;
            return true;
        }

        rx = ry = -1;
        return false;
    }
}
