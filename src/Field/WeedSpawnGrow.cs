/*
 * On every tenth field tick, grows weeds. It gathers Empty candidate cells from the field border
 * and from cells next to existing weeds in row 2 and below, then turns one random candidate into a
 * Weed. While gathering, any plant next to a weed is overrun at once. If no candidate is found, it
 * only logs a message.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeedSpawnGrow : ITickLogic
{
    private FieldService fieldService;
    private int tickCounter = 0;
    private int TicksToActivate = 10;
    public WeedSpawnGrow(FieldService fieldService)
    {
        this.fieldService = fieldService;
    }

    public void Tick()
    {
        if (!IsTimeToActivate())
            return;

        var emptyCells = CollectEmptyCells();

        if (emptyCells.Count == 0)
        {
            // This is reached even when plants were overrun in the same pass, because overruns add
            // no candidates.
            OnNoSpaceToGrow();
            return;
        }

        SpawnWeedInRandomCell(emptyCells);
    }

    private bool IsTimeToActivate()
    {
        tickCounter++;

        if (tickCounter < TicksToActivate)
        {
            return false;
        }

        tickCounter = 0;
        return true;
    }

    /// <summary>
    /// The border pass and the neighbour pass can add the same cell more than once. A cell listed
    /// twice is twice as likely to be picked in SpawnWeedInRandomCell.
    /// </summary>
    private List<(int, int)> CollectEmptyCells()
    {
        var emptyCells = new List<(int, int)>();

        CollectEmptyBorderCells(emptyCells);
        CollectEmptyCellsNearWeed(emptyCells);

        return emptyCells;
    }

    private void CollectEmptyBorderCells(List<(int, int)> emptyCells)
    {
        int fieldWidth = fieldService.tileInfos.GetLength(0);
        int fieldHeight = fieldService.tileInfos.GetLength(1);

        for (int x = 0; x < fieldWidth; x++)
        {
            for (int y = 0; y < fieldHeight; y++)
            {
                // The border is the last row plus the first and last columns; row 0 is not
                // included. With the defaults, those columns are Ground in rows 0-1, so only their
                // lower cells can qualify.
                bool isBorder = y == fieldHeight - 1 || x == 0 || x == fieldWidth - 1;

                if (isBorder && fieldService.tileInfos[x, y].plantType == PlantType.Empty)
                {
                    emptyCells.Add((x, y));
                }
            }
        }
    }

    private void CollectEmptyCellsNearWeed(List<(int, int)> emptyCells)
    {
        int fieldWidth = fieldService.tileInfos.GetLength(0);
        int fieldHeight = fieldService.tileInfos.GetLength(1);

        int[] directionsX = { 0, 0, 1, -1 };
        int[] directionsY = { 1, -1, 0, 0 };
        // Weeds are found before any spread, so crops overrun in this pass don't spread again.
        var weeds = new List<(int, int)>();

        for (int x = 0; x < fieldWidth; x++)
        {
            for (int y = 2; y < fieldHeight; y++)
            {
                if (fieldService.tileInfos[x, y].plantType == PlantType.Weed)
                {
                    weeds.Add((x, y));
                }
            }
        }

        foreach (var (x, y) in weeds)
            CollectEmptyNeighbors(x, y, directionsX, directionsY, emptyCells);
    }

    private void CollectEmptyNeighbors(int x, int y, int[] dx, int[] dy, List<(int, int)> emptyCells)
    {
        int fieldWidth = fieldService.tileInfos.GetLength(0);
        int fieldHeight = fieldService.tileInfos.GetLength(1);

        for (int i = 0; i < dx.Length; i++)
        {
            int newX = x + dx[i];
            int newY = y + dy[i];

            // Neighbours in rows 0 and 1 are skipped, so weeds never spread into the rows where
            // SeedSpawn places seeds.
            if (newX < 0 || newX >= fieldWidth || newY < 2 || newY >= fieldHeight)
                continue;

            var neighborType = fieldService.tileInfos[newX, newY].plantType;

            if (neighborType == PlantType.Empty)
            {
                emptyCells.Add((newX, newY));
            }
            else if (neighborType != PlantType.Weed && neighborType >= PlantType.Seed1)
            {
                // Any non-weed type declared at or after Seed1 in the enum is converted right
                // away, during collection rather than through the random pick. As a result, one
                // activation can overrun several plants.
                OnWeedSpreadOntoPlant(newX, newY, neighborType);
            }
        }
    }

    private void SpawnWeedInRandomCell(List<(int, int)> emptyCells)
    {
        var randomCell = emptyCells[Random.Range(0, emptyCells.Count)];
        fieldService.UpdateTile(randomCell.Item1, randomCell.Item2, PlantType.Weed);
    }

    private void OnWeedSpreadOntoPlant(int x, int y, PlantType existingType)
    {
        fieldService.UpdateTile(x, y, PlantType.Weed);
    }

    private void OnNoSpaceToGrow()
    {
        Debug.Log("Сорняку некуда расти ");
    }
}
