/*
 * Declares a field service that reads and writes each grid tile's PlantType by coordinates and
 * maps types to sprites, a view that shows or hides one sprite, and the PlantType codes they
 * exchange.
 */
using UnityEngine;

namespace FarmModule.Interface
{
    public interface IFieldService
    {
        int FieldWidth { get; }
        int FieldHeight { get; }
    
        PlantType GetPlantType(int x, int y);
        void UpdateTile(int x, int y, PlantType type);
        Sprite GetSprite(PlantType type);
    }
    public interface IPlantView
    {
        void SetSprite(Sprite sprite);
        void SetActive(bool active);
    }
}
public enum PlantType
{
    None = 0,
    NotExisting = 1,
    Weed = 2,

    SeedGreenPlant = 10,
    SeedWater = 11,
    SeedFire = 12,

    // Names the field and inventory scripts use for the values above.
    Empty = None,
    Default = None,
    Ground = NotExisting,
    Obstacle = NotExisting,
    Grass = Weed,
    Seed1 = SeedGreenPlant,
    Seed2 = SeedWater,
    Seed3 = SeedFire,

    /// <summary>
    /// Grown plants at 20 to 22 follow the same order as the seeds at 10 to 12.
    /// </summary>
    PlantGreenPlant = 20,
    PlantWater = 21,
    PlantFire = 22,
    
    Hand = 100,
    /// <summary>
    /// Hoe shares Hand's value 100, so the two compare equal.
    /// </summary>
    Hoe = Hand,

    Scythe = 101
}
