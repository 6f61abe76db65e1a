/// <summary>
/// Serializable tile record: a plant type, with energy and soil quality defaulting to 1.
/// </summary>
[System.Serializable]
public class TileInfo
{
    public PlantType plantType;
    public float Energy = 1f;
    public float SoilQuality = 1f;
}
