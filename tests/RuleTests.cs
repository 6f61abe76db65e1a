/*
 * Checks the inventory and field rules with the player on cell (4, 1) or beside reserved cells:
 * where harvested crops go, what a tool or a full inventory blocks, how carrying treats reserved
 * cells, where seeds and weeds may spawn, and when a click must leave the field alone.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The rules, branches and error paths the gameplay rests on.
/// </summary>
public class RuleTests : FarmTest
{
    /// <summary>
    /// Callers first stand at (4, -1), so the crop placed here lies under the player when F is
    /// pressed.
    /// </summary>
    private void HarvestUnder(PlantType type)
    {
        Field.UpdateTile(4, 1, type);
        Press(KeyCode.F);
    }

    [Fact]
    public void HarvestFillsTheSelectedSlotThenStacksThenTheFirstFreeWeedsNeedTheScytheAndAFullInventoryLeavesTheCrop()
    {
        // The first Seed1 goes into the selected slot 2 and the second stacks there, then Seed2
        // and Seed3 go to slots 3 and 4. A weed stays put until the scythe in slot 1 is selected,
        // and then it fills slot 5. With all six slots full, PlantWater stays on the tile and the
        // full-inventory message is logged.
        StandAt(4f, -1f);
        Press(KeyCode.Alpha3);
        HarvestUnder(PlantType.Seed1);
        HarvestUnder(PlantType.Seed1);
        HarvestUnder(PlantType.Seed2);
        HarvestUnder(PlantType.Seed3);
        Assert.Equal("Seed1 x2", Scene.DescribeSlot(2));
        Assert.Equal("Seed2 x1", Scene.DescribeSlot(3));
        Assert.Equal("Seed3 x1", Scene.DescribeSlot(4));

        HarvestUnder(PlantType.Weed);
        Assert.Equal(PlantType.Weed, Field.GetPlantType(4, 1));
        Scene.Inventory.PickUpScythe();
        Press(KeyCode.Alpha2);
        Press(KeyCode.F);
        Assert.Equal("Weed x1", Scene.DescribeSlot(5));

        var log = Logged(() => HarvestUnder(PlantType.PlantWater));
        Assert.Equal(PlantType.PlantWater, Field.GetPlantType(4, 1));
        Assert.Contains("INVENTORY IS FULL", log);
    }

    [Fact]
    public void PlantingTakesOneFromTheSelectedStackAndNeverATool()
    {
        StandAt(4f, -1f);
        Press(KeyCode.Alpha3);
        HarvestUnder(PlantType.Seed1);
        HarvestUnder(PlantType.Seed1);
        // With the hoe selected, F plants nothing and the hoe stays. With slot 2 selected, F
        // plants one Seed1 and leaves one in the stack.
        Press(KeyCode.Alpha1);
        Press(KeyCode.F);
        Assert.Equal(PlantType.Empty, Field.GetPlantType(4, 1));
        Assert.Equal("Hoe x1", Scene.DescribeSlot(0));

        Press(KeyCode.Alpha3);
        Press(KeyCode.F);
        Assert.Equal(PlantType.Seed1, Field.GetPlantType(4, 1));
        Assert.Equal("Seed1 x1", Scene.DescribeSlot(2));
    }

    [Fact]
    public void CarriersSkipReservedCellsAndProbeTheTileAheadOnlyWhenTheOneUnderIsReserved()
    {
        // Cell (2, 1) under the player is reserved, so F and X act on the cell ahead. At yaw 90
        // the player faces +x, which is cell (3, 1).
        StandAt(2f, -1f);
        Scene.Player.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        Field.UpdateTile(3, 1, PlantType.Seed1);
        Press(KeyCode.F);
        Assert.Equal(PlantType.Empty, Field.GetPlantType(3, 1));
        Field.UpdateTile(3, 1, PlantType.Seed2);
        Press(KeyCode.X);
        Assert.Equal(PlantType.Empty, Field.GetPlantType(3, 1));

        // At yaw 270 the cell ahead is (1, 1), which is also reserved. X keeps carrying, and there
        // are still 17 Ground cells.
        Scene.Player.transform.rotation = Quaternion.Euler(0f, 270f, 0f);
        Press(KeyCode.X);
        Assert.True(Scene.CarryVisual.gameObject.activeSelf);
        Assert.Equal(17, CellsOf(t => t == PlantType.Ground).Length);

        // Cell (4, 1) is not reserved, so X drops the carried Seed2 there and leaves the Seed3
        // ahead on (5, 1).
        Scene.Player.transform.position = new Vector3(4f, 0f, -1f);
        Scene.Player.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        Field.UpdateTile(5, 1, PlantType.Seed3);
        Press(KeyCode.X);
        Assert.Equal(PlantType.Seed2, Field.GetPlantType(4, 1));
        Assert.Equal(PlantType.Seed3, Field.GetPlantType(5, 1));
    }

    [Fact]
    public void SeedsAndWeedsNeverLandOnReservedCellsAndWeedsNeverReachTheFrontRows()
    {
        // Over 3100 frames, every Ground cell must stay reserved, weeds must stay in rows 2 to 5
        // and seeds in rows 0 and 1. The weed at (4, 2) must never overrun the Seed1 in front of
        // it.
        Run(1);
        Field.UpdateTile(4, 2, PlantType.Weed);
        Field.UpdateTile(4, 1, PlantType.Seed1);
        Run(3100);
        Assert.All(CellsOf(t => t == PlantType.Ground), c => Assert.True(IsReserved(c.x, c.y)));
        Assert.Equal(17, CellsOf(t => t == PlantType.Ground).Length);
        Assert.All(CellsOf(t => t == PlantType.Weed), c => Assert.True(c.y >= 2));
        Assert.All(CellsOf(t => t >= PlantType.Seed1 && t <= PlantType.Seed3), c => Assert.True(c.y <= 1));
        Assert.Equal(PlantType.Seed1, Field.GetPlantType(4, 1));
    }

    [Fact]
    public void AWeedTickWithNoEmptyCellLogsThatThereIsNoRoom()
    {
        // Seeds fill every empty cell in rows 2 to 5, so a weed spawn within 620 frames has no
        // room and logs the no-room message.
        Run(1);
        foreach (var (x, y) in CellsOf(t => t == PlantType.Empty))
            if (y >= 2)
                Field.UpdateTile(x, y, PlantType.Seed1);
        Assert.Contains("Сорняку некуда расти", Logged(() => Run(620)));
    }

    [Fact]
    public void AClickBeyondReachOrWithTheRingOpenLeavesTheFieldAlone()
    {
        // A click near the bottom of the screen must not harvest the Seed2 four rows away. With
        // the ring opened by Tab, a center click must leave the Seed1 under the player.
        StandAt(4f, -1f);
        Field.UpdateTile(4, 1, PlantType.Seed1);
        Field.UpdateTile(4, 5, PlantType.Seed2);
        Click(960f, 100f);
        Assert.Equal(PlantType.Seed2, Field.GetPlantType(4, 5));

        Press(KeyCode.Tab);
        Click(960f, 540f);
        Assert.Equal(PlantType.Seed1, Field.GetPlantType(4, 1));
    }
}
