/*
 * Checks game rules without a scene: hex facing and adjacency on an offset grid, the PathFind
 * search, armour, damage, durability, potion effects on turn time and the frame-driven timer. The
 * helpers build worlds and players directly.
 */
using System.Collections.Generic;
using PathFind;
using UnityEngine;
using Xunit;

public class RulesTests {
    [Fact]
    public void HexFacingAndNeighboursFollowTheColumnParity() {
        // Facing is in degrees: 0 points towards y+1, 180 towards y-1, and positive angles lie on
        // the x+1 side. In an even column the side neighbours sit at rows y and y+1, so from (2,2)
        // the cell (3,3) is at 60 and (3,2) at 120.
        Vector2i even = new Vector2i(2, 2);
        Assert.Equal(0, even.HexAngle(new Vector2i(2, 3), even.x));
        Assert.Equal(60, even.HexAngle(new Vector2i(3, 3), even.x));
        Assert.Equal(120, even.HexAngle(new Vector2i(3, 2), even.x));
        Assert.Equal(180, even.HexAngle(new Vector2i(2, 1), even.x));
        Assert.Equal(-120, even.HexAngle(new Vector2i(1, 2), even.x));
        Assert.Equal(-60, even.HexAngle(new Vector2i(1, 3), even.x));
        Vector2i odd = new Vector2i(3, 2);
        // In an odd column they shift to rows y-1 and y: from (3,2), the cell (4,2) is at 60 and
        // (4,1) at 120.
        Assert.Equal(60, odd.HexAngle(new Vector2i(4, 2), odd.x));
        Assert.Equal(120, odd.HexAngle(new Vector2i(4, 1), odd.x));
        Assert.Equal(-120, Vector2i.HexAngle(odd, new Vector2i(2, 1), odd.x));
        // Parity comes from the third argument, not from the origin: the offset (1,0) from Zero
        // with an odd column still gives 60.
        Assert.Equal(60, Vector2i.Zero.HexAngle(new Vector2i(4, 2) - odd, odd.x));

        Assert.True(even.IsHexNeighbor(new Vector2i(3, 3)));
        Assert.False(even.IsHexNeighbor(new Vector2i(3, 1)));
        Assert.True(odd.IsHexNeighbor(new Vector2i(4, 1)));
        Assert.False(odd.IsHexNeighbor(new Vector2i(4, 3)));
        Assert.False(odd.IsHexNeighbor(odd));
    }

    /// <summary>
    /// Walks the linked SearchNodes into cells: index 0 is the start, the last is the goal, and
    /// null means no path.
    /// </summary>
    static List<Vector2i> Path(World world, Vector2i from, Vector2i to) {
        SearchNode node = PathFinder.FindPath(world, new Point3D(from.x, from.y, 0), new Point3D(to.x, to.y, 0));
        if (node == null) return null;
        List<Vector2i> path = new List<Vector2i>();
        for (; node != null; node = node.next) path.Add(new Vector2i(node.position.X, node.position.Y));
        return path;
    }

    [Fact]
    public void APathGoesAroundAWallAndThereIsNoneThroughAClosedOne() {
        World world = new World(new Vector2i(5, 5));
        // Blocking (2,0) to (2,3) leaves (2,4) as the only gap in that column, so the path has to
        // pass through it. Blocking that gap too leaves no path.
        for (int j = 0; j < 4; j++) world.MarkPosition(new Vector2i(2, j), true);
        List<Vector2i> path = Path(world, new Vector2i(0, 1), new Vector2i(4, 1));
        Assert.Contains(new Vector2i(2, 4), path);
        Assert.Equal(new Vector2i(4, 1), path[path.Count - 1]);
        for (int j = 0; j < 4; j++) Assert.DoesNotContain(new Vector2i(2, j), path);
        Assert.False(world.PositionIsFree(new Point3D(5, 0, 0)));

        world.MarkPosition(new Vector2i(2, 4), true);
        Assert.Null(Path(world, new Vector2i(0, 1), new Vector2i(4, 1)));
    }

    [Fact]
    public void FromACellDiagonalToTheGoalTheFirstStepIsAFreeNeighbourAndNeverTheGoalsCell() {
        World world = new World(new Vector2i(6, 6));
        // Both end cells are occupied, yet a path is found. From (4,2), the cell (3,1) is two
        // steps away, and only (3,2) and (4,1) touch both, so the first step must be one of them.
        Vector2i goal = new Vector2i(3, 1), from = new Vector2i(4, 2);
        world.MarkPosition(goal, true);
        world.MarkPosition(from, true);
        Vector2i step = Path(world, from, goal)[1];
        Assert.NotEqual(goal, step);
        Assert.True(from.IsHexNeighbor(step) && step.IsHexNeighbor(goal));
        Assert.True(world.PositionIsFree(new Point3D(step.x, step.y, 0)));
    }

    /// <summary>
    /// Resets the engine, runs a frame and reloads the item database before equipping one armour
    /// piece. Players it returns differ only in that piece.
    /// </summary>
    static Player Armoured(int bodyPart, int defence, int absorption) {
        Engine.Reset();
        Engine.Frame();
        VirtualItemDB.LoadItemDB();
        Player player = new Player();
        int[] slot = { bodyPart };
        Item item = new Item(new ItemTemplate("piece", 50, slot, 100, 0, 100, ItemTemplate.ItemBasicType.Armor) { Defence = defence, DamageAbsorption = absorption });
        player.SelfInventory.EquipItem(item);
        return player;
    }

    [Fact]
    public void TheRightForearmGuardsTheRightHandAndTheRightLegArmourAbsorbsOnTheRightLeg() {
        int bare = Armoured(Inventory.LForearm, 0, 0).GetDefence(3);
        Assert.Equal(bare, Armoured(Inventory.LForearm, 40, 0).GetDefence(3));
        Assert.True(Armoured(Inventory.RForearm, 40, 0).GetDefence(3) > bare);

        // The seed fixes the absorption rolls. Over 40 hits on part 4, the right-leg piece absorbs
        // something and the left-leg piece nothing.
        UnityEngine.Random.seed = 3;
        Player rightLeg = Armoured(Inventory.RLeg, 0, 30);
        Player leftLeg = Armoured(Inventory.LLeg, 0, 30);
        int right = 0, left = 0;
        for (int i = 0; i < 40; i++) {
            right += rightLeg.GetAbsorb(4);
            left += leftLeg.GetAbsorb(4);
        }
        Assert.True(right > 0);
        Assert.Equal(0, left);
    }

    [Fact]
    public void DamageGrowsWithStrengthWithinTheWeaponsRange() {
        Player player = Armoured(Inventory.Body, 0, 0);
        Item sword = new Item(VirtualItemDB.GetItem(1));
        player.SelfInventory.EquipItem(sword);
        player.Strength = 5;
        // At strength 5, every roll stays within the sword's range scaled by 1.5.
        for (int i = 0; i < 20; i++) Assert.InRange(player.Damage, (int)(sword.DamageMin * 1.5f), (int)(sword.DamageMax * 1.5f));
        Assert.Equal("52 - 75", player.DamageToString());
    }

    [Fact]
    public void AnItemOfZeroDurabilityKeepsItsDamageDefenceAndAbsorption() {
        Item piece = new Item(new ItemTemplate("piece", 50, new[] { Inventory.Body }, 100, 0, 0, ItemTemplate.ItemBasicType.Armor) { Defence = 40, DamageAbsorption = 30 });
        Assert.Equal(60, piece.DamageMax);
        Assert.Equal(40, piece.Defence());
        Assert.Equal(30, piece.DamageAbsorption);
    }

    [Fact]
    public void TheSpeedPotionShortensTurnsAndTheDefencePotionLengthensThem() {
        Player player = new Player();
        player.Speed = 10;
        // At speed 10 a turn takes 270. Effect 1 at 100 cuts it by 46 to 224, and effect 2 at 100
        // adds 46 to give 316.
        Assert.Equal(270, player.SpeedTime);
        player.Effects[1] = 100;
        Assert.Equal(224, player.SpeedTime);
        player.Effects[1] = 0;
        player.Effects[2] = 100;
        Assert.Equal(316, player.SpeedTime);
    }

    [Fact]
    public void ATimerFiresOnceAfterItsDelay() {
        Engine.Reset();
        int fired = 0;
        new UnityTimer.Timer(() => fired++, 0.5f);
        // Fourteen frames stay short of the half-second delay; after 30 more, the timer has fired
        // exactly once.
        for (int i = 0; i < 14; i++) Engine.Frame();
        Assert.Equal(0, fired);
        for (int i = 0; i < 30; i++) Engine.Frame();
        Assert.Equal(1, fired);
    }
}
