/*
 * Lets the player lift one crop off the field with the X key and carry it, shown above the player
 * through a plant view. With empty hands it takes the crop from the target tile and clears that
 * tile. While carrying, it puts the carried crop on the tile and picks up whatever crop was there,
 * so the two swap. If the tile had no crop, the visual is hidden.
 */
using FarmModule.Interface;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

public class PlayerPlantCarierHoldAbove : SerializedMonoBehaviour
{
    [OdinSerialize] private IFieldService _fieldService;
    [OdinSerialize] private IPlantView _carryVisual;

    private PlantType _carriedType;

    /// <summary>
    /// Assigns the services and hides the carry visual; the serialized fields can be set instead.
    /// </summary>
    public void Init(IFieldService fieldService, IPlantView carryVisual)
    {
        this._fieldService = fieldService;
        this._carryVisual  = carryVisual;
        _carryVisual.SetActive(false);
    }

    private void Update()
    {
        if (_fieldService == null) return;

        if (Input.GetKeyDown(KeyCode.X))
        {
            TryInteract();
            return;
        }
    }

    private void TryInteract()
    {
        if (!TryGetTargetTile(out int rx, out int ry)) return;

        PlantType tile = _fieldService.GetPlantType(rx, ry);
        bool hasCrop = tile != PlantType.Default && tile != PlantType.Obstacle;

        if (_carriedType == PlantType.Default)
        {
            if (!hasCrop) return;
            _carriedType = tile;
            _fieldService.UpdateTile(rx, ry, PlantType.Default);
            _carryVisual.SetSprite(_fieldService.GetSprite(_carriedType));
            _carryVisual.SetActive(true);
            return;
        }

        // Read before UpdateTile overwrites the tile, so the swap keeps the crop that was there.
        PlantType carriedNext = hasCrop ? tile : PlantType.Default;
        _fieldService.UpdateTile(rx, ry, _carriedType);
        _carriedType = carriedNext;

        if (_carriedType != PlantType.Default)
            _carryVisual.SetSprite(_fieldService.GetSprite(_carriedType));
        else
            _carryVisual.SetActive(false);
    }

    private bool TryGetTargetTile(out int rx, out int ry)
    {
        int width  = _fieldService.FieldWidth;
        int height = _fieldService.FieldHeight;

        // The tile under the player is tried first, then the one a unit ahead; tiles off the field
        // or holding an obstacle are skipped.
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
