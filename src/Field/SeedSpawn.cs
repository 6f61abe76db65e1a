/*
 * On every third field tick, places one randomly chosen seed type on a random Empty cell in the
 * top two rows.
 */
using System.Collections.Generic;
using UnityEngine;

public class SeedSpawn : ITickLogic
{
    private FieldService fieldService;
    private int tickCounter = 0;
    private int TicksToSpawn = 3;

    private static readonly PlantType[] seeds =
{
        PlantType.Seed1,
        PlantType.Seed2,
        PlantType.Seed3
    };
    public SeedSpawn(FieldService fieldService)
    {
        this.fieldService = fieldService;
    }

    public void Tick()
    {
        if (!IsTimeToSpawn())
            return;

        var emptyCells = CollectEmptySpawnCells();

        if (emptyCells.Count == 0)
            return;

        SpawnRandomSeedInRandomCell(emptyCells);
    }

    /// <summary>
    /// Counts calls and resets the count, so with TicksToSpawn at 3 this returns true on calls 3,
    /// 6, 9 and so on.
    /// </summary>
    private bool IsTimeToSpawn()
    {
        tickCounter++;

        if (tickCounter < TicksToSpawn)
        {
            return false;
        }

        tickCounter = 0;
        return true;
    }

    private List<(int, int)> CollectEmptySpawnCells()
    {
        int fieldWidth = fieldService.tileInfos.GetLength(0);
        var emptyCells = new List<(int, int)>();

        for (int x = 0; x < fieldWidth; x++)
        {
            // Only rows 0 and 1 are searched. With the defaults, columns 0-2 and 6-9 there are
            // Ground spawn zones, so only columns 3-5 can qualify.
            for (int y = 0; y < 2; y++)
            {
                if (fieldService.tileInfos[x, y].plantType == PlantType.Empty)
                {
                    emptyCells.Add((x, y));
                }
            }
        }

        return emptyCells;
    }

    private void SpawnRandomSeedInRandomCell(List<(int, int)> emptyCells)
    {
        // Random.Range with int arguments excludes the upper bound, so every list index and every
        // seed type can be picked.
        var randomCell = emptyCells[Random.Range(0, emptyCells.Count)];
        PlantType randomSeedType = seeds[Random.Range(0, seeds.Length)];
        fieldService.UpdateTile(randomCell.Item1, randomCell.Item2, randomSeedType);
    }
}
