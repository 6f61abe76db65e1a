using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each thing the game does, in the order shared/JOBS.md lists them.
/// </summary>
public class GameplayTests : FarmTest
{
    [Fact]
    public void CameraEasesAfterThePlayerSnapsWhenFarAndTurnsWithQAndE()
    {
        Run(1);
        var rig = Scene.CameraRig.transform;
        // One frame after the player moves, the rig should have covered only part of the way,
        // landing between 1.1 and 1.5 on x. The jump to x = 20 below is far enough that the rig
        // should snap exactly.
        Scene.Player.transform.position = new Vector3(4f, 0f, -1f);
        Run(1);
        Assert.InRange(rig.position.x, 1.1f, 1.5f);
        Scene.Player.transform.position = new Vector3(20f, 0f, -1f);
        Run(1);
        Assert.Equal(new Vector3(20f, 0f, -1f), rig.position);

        // Q held for 60 frames gives 100 degrees, and E held for 90 frames takes off 150, ending
        // at 310 (that is -50). Both keys therefore turn at the same 5/3 degrees per frame. Each
        // idle run of 60 frames lets the turn settle before the check.
        Run(60, KeyCode.Q);
        Run(60);
        Assert.Equal(100f, rig.eulerAngles.y, 0);
        Run(90, KeyCode.E);
        Run(60);
        Assert.Equal(310f, rig.eulerAngles.y, 0);
    }

    [Fact]
    public void BillboardTakesTheCameraYawPlusTheTilt()
    {
        // At 5/3 degrees per frame, 45 frames of Q give a yaw of 75. The sprite must copy that yaw
        // and add a fixed 45-degree tilt on x.
        Run(45, KeyCode.Q);
        Run(60);
        var angles = Scene.PlayerSprite.transform.eulerAngles;
        Assert.Equal(45f, angles.x, 1);
        Assert.Equal(Scene.CameraRig.transform.eulerAngles.y, angles.y, 1);
        Assert.Equal(75f, angles.y, 0);
    }

    [Fact]
    public void FieldBuildsTheGridWithReservedCellsAndRegeneratingKeepsDataInBounds()
    {
        Run(1);
        // Reserved cells are the 3x3 block at x, y <= 2 and the 4x2 block at x >= 6, y <= 1, which
        // makes 17 cells. They read as Ground and have no tile object. Every other cell starts
        // Empty, with its tile at (x, 0, -y).
        for (int x = 0; x < 10; x++)
        {
            for (int y = 0; y < 6; y++)
            {
                Assert.Equal(IsReserved(x, y) ? PlantType.Ground : PlantType.Empty, Field.GetPlantType(x, y));
                Assert.Equal(IsReserved(x, y), Field.tilesGO[x, y] == null);
                if (!IsReserved(x, y))
                    Assert.Equal(new Vector3(x, 0f, -y), Field.tilesGO[x, y].transform.position);
            }
        }

        // Shrinking to 6x4 keeps (4, 3) in bounds, so its weed must survive regeneration. Of the
        // 24 cells, only the 3x3 reserved block still fits, which leaves 15 tile behaviours.
        Field.UpdateTile(4, 3, PlantType.Weed);
        FarmScene.Set(Field, "fieldWidth", 6);
        FarmScene.Set(Field, "fieldHeight", 4);
        Field.GenerateField();
        Assert.Equal(PlantType.Weed, Field.GetPlantType(4, 3));
        Assert.Equal(6, Field.tileInfos.GetLength(0));
        Assert.Equal(6 * 4 - 9, Field.GetComponentsInChildren<TileBehaviour>().Length);
    }

    [Fact]
    public void ASeedAppearsEveryThirdTickInAnEmptyCellOfTheFrontRows()
    {
        // No seed is expected by frame 175, one by frame 190 and a second by frame 373, which fits
        // one new seed about every 180 frames.
        Run(175);
        Assert.Empty(CellsOf(t => t >= PlantType.Seed1 && t <= PlantType.Seed3));
        Run(15);
        var seeds = CellsOf(t => t >= PlantType.Seed1 && t <= PlantType.Seed3);
        Assert.Single(seeds);
        // The front rows are y = 0 and y = 1, minus the reserved cells.
        Assert.True(seeds[0].y <= 1 && !IsReserved(seeds[0].x, seeds[0].y));
        Run(183);
        Assert.Equal(2, CellsOf(t => t >= PlantType.Seed1 && t <= PlantType.Seed3).Length);
    }

    [Fact]
    public void AWeedAppearsEveryTenthTickAndOverrunsTheCropBesideIt()
    {
        Run(1);
        Field.UpdateTile(4, 3, PlantType.Weed);
        Field.UpdateTile(5, 3, PlantType.Seed2);
        // After 591 frames only the placed weed exists. By frame 621, a new spawn plus the overrun
        // seed at (5, 3) make three weeds.
        Run(590);
        Assert.Single(CellsOf(t => t == PlantType.Weed));
        Run(30);
        Assert.Equal(PlantType.Weed, Field.GetPlantType(5, 3));
        var weeds = CellsOf(t => t == PlantType.Weed);
        Assert.Equal(3, weeds.Length);
        // The new weed must sit in rows 2 to 5, either on the border or orthogonally beside (4, 3)
        // or (5, 3). For example, (3, 3) gives 1.5 + 0 = 1.5 and passes, while the diagonal (3, 2)
        // gives 1.5 + 1 = 2.5 and fails.
        var grown = weeds.Single(c => c != (4, 3) && c != (5, 3));
        bool border = grown.y == 5 || grown.x == 0 || grown.x == 9;
        bool besideWeed = Math.Abs(grown.x - 4.5) + Math.Abs(grown.y - 3) <= 1.5;
        Assert.True(grown.y >= 2 && (border || besideWeed));
    }

    [Fact]
    public void ATileShowsItsPlantsTextureAndNothingOnceEmptied()
    {
        Run(1);
        Field.UpdateTile(4, 3, PlantType.Seed2);
        Field.UpdateTile(5, 3, PlantType.Weed);
        Run(1);
        // Keeping this reference from before the tile is emptied makes the last check look at the
        // same tile object.
        var tile = Field.tilesGO[4, 3];
        Assert.Equal("Seed2", tile.GetComponentInChildren<Renderer>().material.mainTexture.name);
        Assert.Equal("Weed", Field.tilesGO[5, 3].GetComponentInChildren<Renderer>().material.mainTexture.name);
        Field.UpdateTile(4, 3, PlantType.Empty);
        Run(1);
        Assert.Null(tile.GetComponentInChildren<PlantBehaviour>());
    }

    [Fact]
    public void RingDrawsWedgesAndIconsGrowsTheHoveredIconAndReportsClicks()
    {
        Run(1);
        Press(KeyCode.Tab);
        var images = Scene.Ring.GetComponentsInChildren<Image>();
        // Six wedges of 59/360 each fill 354 degrees, which leaves a one-degree gap in each
        // 60-degree sector.
        Assert.Equal(6, images.Count(i => Math.Abs(i.fillAmount - 59f / 360f) < 1e-4f));
        Assert.Equal(6, Scene.Ring.GetSlotComps().Count(c => c != null));
        // Selecting slot index 2 should show a wider 69-degree indicator, turned to 245 degrees
        // about z.
        Press(KeyCode.Alpha3);
        var indicator = images.Single(i => Math.Abs(i.fillAmount - 69f / 360f) < 1e-4f);
        Assert.Equal(245f, indicator.rectTransform.localRotation.eulerAngles.z, 1);

        // (1060, 541) is 100 pixels right of the center and should hover icon 1, scaling it to
        // 1.3. Moving to (100, 100) must return every icon to scale 1.
        Input.mousePosition = new Vector3(1060f, 541f, 0f);
        Run(1);
        var scales = Scene.Ring.GetSlotComps().Select(c => c.transform.localScale.x).ToArray();
        Assert.Equal(new[] { 1f, 1.3f, 1f, 1f, 1f, 1f }, scales);
        Input.mousePosition = new Vector3(100f, 100f, 0f);
        Run(1);
        Assert.All(Scene.Ring.GetSlotComps(), c => Assert.Equal(1f, c.transform.localScale.x));

        int clicked = -1;
        Scene.Ring.OnSlotClicked += i => clicked = i;
        // (911, 454) is 49 pixels left of and 86 below the center, and should report slot 3.
        Click(911f, 454f);
        Assert.Equal(3, clicked);
    }

    [Fact]
    public void KeysSelectAndWrapTabTogglesTheRingAndARingClickSelectsAndCloses()
    {
        Run(1);
        // The hoe starts in slot 0 and the selection starts at the last slot, index 5. X should
        // wrap forward to 0 and Z back to 5.
        Assert.Equal("Hoe x1", Scene.DescribeSlot(0));
        Assert.Equal(5, Scene.Inventory.SelectedSlot);
        Press(KeyCode.X);
        Assert.Equal(0, Scene.Inventory.SelectedSlot);
        Press(KeyCode.Z);
        Assert.Equal(5, Scene.Inventory.SelectedSlot);
        // Number keys are one-based, so Alpha3 selects index 2.
        Press(KeyCode.Alpha3);
        Assert.Equal(2, Scene.Inventory.SelectedSlot);

        Assert.False(Scene.Inventory.IsOpen);
        Press(KeyCode.Tab);
        Assert.True(Scene.Inventory.IsOpen);
        // The same ring click as in the ring test should select slot 3 and close the ring.
        Click(911f, 454f);
        Assert.Equal(3, Scene.Inventory.SelectedSlot);
        Assert.False(Scene.Inventory.IsOpen);
    }

    [Fact]
    public void FHarvestsAndPlantsBackAndAClickWithinReachDoesTheSame()
    {
        // Slot 5 is selected and empty, so the first F harvests into it and the second F plants
        // the crop back, emptying the slot again.
        StandAt(4f, -1f);
        Field.UpdateTile(4, 1, PlantType.Seed3);
        Press(KeyCode.F);
        Assert.Equal(PlantType.Empty, Field.GetPlantType(4, 1));
        Assert.Equal("Seed3 x1", Scene.DescribeSlot(5));
        Press(KeyCode.F);
        Assert.Equal(PlantType.Seed3, Field.GetPlantType(4, 1));
        Assert.Equal("empty", Scene.DescribeSlot(5));

        // StandAt moved the rig onto the player, so a screen-center click should reach cell (4, 1)
        // and harvest it again.
        Click(960f, 540f);
        Assert.Equal(PlantType.Empty, Field.GetPlantType(4, 1));
        Assert.Equal("Seed3 x1", Scene.DescribeSlot(5));
    }

    [Fact]
    public void XLiftsPlantsAndSwapsACrop()
    {
        StandAt(4f, -1f);
        // X lifts the crop off the tile and shows it on the carry visual, identified by texture
        // name.
        Field.UpdateTile(4, 1, PlantType.Seed1);
        Press(KeyCode.X);
        Assert.Equal(PlantType.Empty, Field.GetPlantType(4, 1));
        Assert.True(Scene.CarryVisual.gameObject.activeSelf);
        Assert.Equal("Seed1", Scene.CarryVisual.GetComponentInChildren<Renderer>().material.mainTexture.name);

        // With a crop already carried, X swaps the carried crop and the tile's crop.
        Field.UpdateTile(4, 1, PlantType.Seed3);
        Press(KeyCode.X);
        Assert.Equal(PlantType.Seed1, Field.GetPlantType(4, 1));
        Assert.Equal("Seed3", Scene.CarryVisual.GetComponentInChildren<Renderer>().material.mainTexture.name);

        // On an empty tile, X puts the carried crop down and hides the visual.
        Field.UpdateTile(4, 1, PlantType.Empty);
        Press(KeyCode.X);
        Assert.Equal(PlantType.Seed3, Field.GetPlantType(4, 1));
        Assert.False(Scene.CarryVisual.gameObject.activeSelf);
    }

    [Fact]
    public void WalkingIntoTheScythePutsItInSlotOne()
    {
        // Walking forward for 60 frames plus one more should pick up the scythe into slot 1 and
        // remove its scene object.
        Run(60, KeyCode.W);
        Run(1);
        Assert.Equal("Scythe x1", Scene.DescribeSlot(1));
        Assert.True(Scene.Scythe == null);
    }

    [Fact]
    public void WalkingFollowsTheCameraYawShiftRunsAndGravityHoldsTheGround()
    {
        // The UpArrow check below shows 30 frames at speed 3 covering 1.5 units, which means 1/60
        // second per frame. Holding Shift doubles the speed to 6.
        Run(30, KeyCode.W);
        Assert.Equal(new Vector3(1f, 0f, 0.5f), PlayerPosition);
        Assert.Equal(3f, Scene.Movement.CurrentSpeed, 2);
        Run(30, KeyCode.W, KeyCode.LeftShift);
        Assert.True(Scene.Movement.IsRunning);
        Assert.Equal(6f, Scene.Movement.CurrentSpeed, 2);

        // 54 frames of Q at 5/3 degrees per frame turn the camera 90 degrees, and 120 idle frames
        // let it settle. Forward input then moves the player along the turned axis and faces it at
        // yaw 90.
        Run(54, KeyCode.Q);
        Run(120);
        var start = PlayerPosition;
        Run(30, KeyCode.UpArrow);
        Assert.Equal(start + Quaternion.Euler(0f, 90f, 0f) * new Vector3(0f, 0f, 1.5f), PlayerPosition);
        Assert.Equal(90f, Scene.Player.transform.eulerAngles.y, 0);

        Scene.Player.transform.position = new Vector3(1f, 1f, -1f);
        Run(30);
        Assert.Equal(0f, PlayerPosition.y);
    }

    [Fact]
    public void APadSendsThePlayerToItsPairWhichIgnoresItForASecond()
    {
        // Walking left for 52 frames reaches a pad that sends the player to about x = 12, z = -4.
        // Stepping off and back within 24 frames must not send the player anywhere, because the
        // pair ignores the player for a second. After 60 idle frames, the same step sends the
        // player to about x = -2.5, z = -1.
        Run(52, KeyCode.A);
        Assert.InRange(PlayerPosition.x, 11.5f, 12.5f);
        Assert.Equal(-4f, PlayerPosition.z);
        Run(12, KeyCode.D);
        Run(12, KeyCode.A);
        Assert.InRange(PlayerPosition.x, 11.5f, 12.5f);
        Run(60);
        Run(12, KeyCode.D);
        Run(12, KeyCode.A);
        Assert.InRange(PlayerPosition.x, -3f, -2f);
        Assert.Equal(-1f, PlayerPosition.z);
    }

    [Fact]
    public void AnimatorFollowsTheMovementAndTriggerAttackSetsAttack()
    {
        // Running right shows speed 6 and IsRunning, and a single frame without input clears both.
        Run(10, KeyCode.D, KeyCode.LeftShift);
        Assert.Equal(6f, Scene.Animator.GetFloat("Speed"), 2);
        Assert.True(Scene.Animator.GetBool("IsRunning"));
        Run(1);
        Assert.Equal(0f, Scene.Animator.GetFloat("Speed"));
        Assert.False(Scene.Animator.GetBool("IsRunning"));
        Assert.False(Scene.Animator.GetBool("Attack"));
        Scene.Animation.TriggerAttack();
        Assert.True(Scene.Animator.GetBool("Attack"));
    }

    [Fact]
    public void TheSpriteFlipsWhenMovingLeftAndKeepsItWithoutHorizontalInput()
    {
        // A sets flipX, W alone leaves it set, and D clears it.
        Run(2, KeyCode.A);
        Assert.True(Scene.PlayerSprite.flipX);
        Run(2, KeyCode.W);
        Assert.True(Scene.PlayerSprite.flipX);
        Run(2, KeyCode.D);
        Assert.False(Scene.PlayerSprite.flipX);
    }
}
