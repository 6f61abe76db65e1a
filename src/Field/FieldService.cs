/*
 * Owns the farm grid: a width-by-height array of tile data and a parallel array of tile views,
 * both built by GenerateField at Start. Update runs a tick of about one second, and each tick
 * calls seed spawning and then weed growth. Both of those read tileInfos directly and write
 * through UpdateTile, so the data and the view change together. Two corner regions are kept as
 * bare Ground with no view object.
 */
using FarmModule.Interface;
using UnityEngine;

public class FieldService : MonoBehaviour, IFieldService
{
    [SerializeField] public PlantsPrefabsSO plantsPrefabsSO;
    [SerializeField] private int fieldWidth = 10, fieldHeight = 6;
    [SerializeField] private TileBehaviour tilePrefab;

    public TileInfo[,] tileInfos;
    public TileBehaviour[,] tilesGO;

    public int FieldWidth => fieldWidth;

    public int FieldHeight => fieldHeight;

    private ITickLogic seedSpawn;
    private ITickLogic weedSpawnGrow;

    private float tickSeconds = 1f;
    private float lastTick;

    public FieldService()
    {
        seedSpawn = new SeedSpawn(this);
        weedSpawnGrow = new WeedSpawnGrow(this);
    }
    private void Start() => GenerateField();
    private void Update()
    {
        // lastTick starts at 0, so the first tick fires once game time passes one second, and a
        // long frame still yields only one tick.
        if (Time.time - lastTick > tickSeconds)
        {
            lastTick = Time.time;
            Tick();
        }
    }

    private void Tick()
    {
        seedSpawn.Tick();
        weedSpawnGrow.Tick();
    }
    public void GenerateField()
    {
        if (tilesGO != null)
            foreach (var go in tilesGO)
                if (go != null)
                    DestroyImmediate(go.gameObject);

        // The old data is kept so that regenerating after a resize keeps each cell that still fits
        // inside the new bounds.
        var prevTileInfos = tileInfos;

        tileInfos = new TileInfo[fieldWidth, fieldHeight];
        tilesGO = new TileBehaviour[fieldWidth, fieldHeight];

        for (int x = 0; x < fieldWidth; x++)
        {
            for (int y = 0; y < fieldHeight; y++)
            {
                // The bounds are fixed numbers. With the defaults, the first zone is columns 0-2
                // of rows 0-2 and the second is columns 6-9 of rows 0-1. These cells are always
                // reset to Ground and get no view, so their tilesGO entry stays null.
                bool isSpawnZoneFirst = x <= 2 && y <= 2;
                bool isSpawnZoneSecond = x >= 6 && y <= 1;
                if (isSpawnZoneFirst || isSpawnZoneSecond)
                {
                    tileInfos[x, y] = new TileInfo
                    {
                        plantType = PlantType.Ground,
                        Energy = 0f,
                        SoilQuality = 0f
                    };

                    tilesGO[x, y] = null;
                    continue;
                }

                if (prevTileInfos != null && x < prevTileInfos.GetLength(0) && y < prevTileInfos.GetLength(1) && prevTileInfos[x, y] != null)
                {
                    tileInfos[x, y] = prevTileInfos[x, y];
                }
                else
                {
                    tileInfos[x, y] = new TileInfo
                    {
                        plantType = PlantType.Empty,
                        Energy = 1f,
                        SoilQuality = 1f
                    };
                }

                // Rows are laid out along negative z, so tile (2, 3) sits at the parent position
                // plus (2, 0, -3).
                var tile = Instantiate(tilePrefab, transform.position + new Vector3(x, 0, -y), Quaternion.identity, transform);
                tile.Init(this, plantsPrefabsSO, x, y);
                tilesGO[x, y] = tile;
            }
        }

    }

    /// <summary>
    /// Coordinates outside the grid throw. The view refresh is skipped for spawn-zone cells, whose
    /// view is null.
    /// </summary>
    public void UpdateTile(int x, int y, PlantType type)
    {
        tileInfos[x, y].plantType = type;
        tilesGO[x, y]?.RefreshPlant();
    }

    public PlantType GetPlantType(int x, int y)
    {
        return tileInfos[x, y].plantType;
    }

    public Sprite GetSprite(PlantType type)
    {
        return plantsPrefabsSO.GetSprite(type);
    }
}
