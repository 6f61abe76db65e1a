/*
 * The view for one grid cell. It stores its coordinates, reads its state from the field's shared
 * tileInfos array, and shows a plant child for any type other than Empty or Ground.
 */
using UnityEngine;

public class TileBehaviour : MonoBehaviour
{
    private FieldService _service;
    private PlantsPrefabsSO _so;
    private PlantBehaviour _plant;

    public int X { get; private set; }
    public int Y { get; private set; }

    public TileInfo Data
    {
        // Null when the tile has not been initialised or the field has no data yet.
        get => _service?.tileInfos?[X, Y];
        set { if (_service?.tileInfos != null) _service.tileInfos[X, Y] = value; }
    }

    public void Init(FieldService service, PlantsPrefabsSO so, int x, int y)
    {
        _service = service; _so = so; X = x; Y = y;
    }


    public void RefreshPlant()
    {
        PlantType type = Data?.plantType ?? PlantType.Empty;
        bool isVisible = type != PlantType.Empty && type != PlantType.Ground;

        if (!isVisible)
        {
            if (_plant != null) Destroy(_plant.gameObject);
            _plant = null;
            return;
        }

        // One plant instance is created on demand and reused, and after that only its sprite
        // changes. Init must run first, since _so supplies the prefab.
        if (_plant == null)
            _plant = Instantiate(_so.plantPrefab, transform).GetComponent<PlantBehaviour>();

        _plant.SetSprite(_so.GetSprite(type));
    }
}
